using System.ComponentModel;
using System.Data;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Data
{
	/// <summary>
	/// Represent base class for SQL Data Sources
	/// </summary>
	public abstract class SqlBaseDataSource : DocumentDataSource
	{
		/// <summary>
		/// The empty default matches DefaultValue(""), so the property grid shows an unset
		/// connection string as the default value rather than as a change.
		/// </summary>
		private string connectionString = string.Empty;

		/// <summary>
		/// Gets or sets string used to open a data source.
		/// </summary>
		[
		XSerializable,
		ReportBindable,
		Category("Data"),
		DefaultValue(""),
		Editor(typeof(GarteTo.Reporting.DOM.Design.TextEditor), typeof(System.Drawing.Design.UITypeEditor)),
        LocalizableDescription("Reporting.Descriptions", "SqlBaseDataSource.ConnectionString", "Information used to connect to a data source.")
		]
		public string ConnectionString
		{
			get { return connectionString; }
			set { connectionString = value; }
		}

		private string selectQuery = string.Empty;
		
		/// <summary>
		/// Gets or sets SQL query by which will be fill data adapter
		/// </summary>
		[
		XSerializable,
        LocalizableDescription("Reporting.Descriptions", "SqlBaseDataSource.SelectQuery", "Determines SQL query for getting data")
		]
		[Editor(typeof(GarteTo.Reporting.Data.Design.SqlTextEditor), typeof(System.Drawing.Design.UITypeEditor)), 
		Category("Data"), 
		DefaultValue("")]
		public string SelectQuery
		{
			get { return selectQuery; }
			set { selectQuery = value; }
		}

		/// <summary>
		/// Returns object, which is used to navigate through the data stream.
		/// </summary>
		/// <returns>Data structure of the report.</returns>
		public override DataNavigator GetDataNavigator()
		{
			// Each call builds a new table named after this data source and fills it, so every
			// navigator request runs the query again instead of reusing earlier rows.
			var dataTable = new DataTable(Name);
			FillDataTable(dataTable);
			return DataNavigator.CreateNavigator(dataTable);
		}

		/// <summary>
		/// Fill data into data table
		/// </summary>
		/// <param name="table">Data table</param>
		public abstract void FillDataTable(DataTable table);
	}
}
