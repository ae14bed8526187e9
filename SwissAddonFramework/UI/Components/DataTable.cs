namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A data table of a form (the rows and columns a grid shows).
    /// </summary>
    public class DataTable
    {
        internal readonly SAPbouiCOM.DataTable table;

        internal DataTable(SAPbouiCOM.DataTable table)
        {
            this.table = table;
        }

        public DataColumns Columns { get { return new DataColumns(this); } }

        public DataRows Rows { get { return new DataRows(this); } }

        public string GetValue(string column, int row)
        {
            return System.Convert.ToString(table.GetValue(column, row));
        }

        public void SetValue(string column, int row, object value)
        {
            table.SetValue(column, row, value);
        }

        /// <summary>The result of the query (T-SQL, converted when the company database is HANA) becomes the table.</summary>
        public void ExecuteQuery(string query)
        {
            if (Global.DbType == Global.DATABASE.HANA)
                query = Utils.Hana.ConvertSqlQuery2HanaQuery(query);
            table.ExecuteQuery(query);
        }

        /// <summary>Drops every column and row.</summary>
        public void Clear()
        {
            table.Clear();
        }

        public void LoadFromXml(string xml)
        {
            table.LoadFromXML(xml);
        }
    }
}
