#region namespaces

using System.Data;
using System.Data.SqlClient;

#endregion

namespace GarteTo.Reporting.Data
{
	/// <summary>
	/// The <see cref="SqlDataSource"/> class uses a <see cref="SqlDataAdapter"/> to fill the datatable in the method <see cref="SqlDataSource.FillDataTable"/>.
	/// </summary>
    public class SqlDataSource : SqlBaseDataSource
	{
		/// <summary>
		/// This method is producing filling the datatable.
		/// </summary>
		/// <param name="table">
		/// </param>
		/// <seealso cref="DataSource.AfterFillDataTable"/>
		/// <seealso cref="DataSource.BeforeFillDataTable"/>
		/// <seealso cref="DataSource.FillingDataTable"/>
		/// <seealso cref="DataTable.Columns"/>
		public override void FillDataTable(DataTable table)
		{
			// Given a connection string, the adapter creates its own connection and opens and
			// closes it around Fill. Rows are added to the passed table, and any missing columns
			// are created.
			using (SqlDataAdapter adapter = new SqlDataAdapter(SelectQuery, ConnectionString))
			{
				adapter.Fill(table);
			}
		}
		
		/// <summary>
		/// Copying the <see cref="SqlDataSource"/>.
		/// </summary>
		/// <returns></returns>
	    public override object Clone()
	    {
			// Only the name, connection string and query are copied. Any other state takes its
			// defaults in the copy.
			SqlDataSource obj = new SqlDataSource();
			obj.Name = Name;
		    obj.ConnectionString = ConnectionString;
            obj.SelectQuery = SelectQuery;
			return obj;
	    }
	}
}
