using System.Data.Odbc;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.Data.Design;
using GarteTo.Framework.Localization;

namespace GarteTo.Reporting.Data
{
	/// <summary>
	/// Represent the data source, connecting to reports through an ODBC driver
	/// </summary>
	public class OdbcDataSource : SqlBaseDataSource
	{
		/// <summary>
		/// Fill data table with data 
		/// </summary>
		/// <param name="table">Data table to fill</param>
		public override void FillDataTable(System.Data.DataTable table)
		{
			// The adapter opens its own connection for Fill and closes it afterwards. Fill adds
			// rows to whatever the table already holds.
			using (var odbcDataAdapter = new OdbcDataAdapter(SelectQuery, ConnectionString))
				odbcDataAdapter.Fill(table);
		}

		/// <summary>
		/// Create a copy of the current instance.
		/// </summary>
		/// <returns>A new instance of the DataSourceObject.</returns>
		public override object Clone()
		{
			// Only Name, ConnectionString and SelectQuery are copied. Any new setting must also be
			// added here.
			var result = new OdbcDataSource();
			result.Name = Name;
			result.ConnectionString = ConnectionString;
			result.SelectQuery = SelectQuery;
			return result;
		}
	}
}
