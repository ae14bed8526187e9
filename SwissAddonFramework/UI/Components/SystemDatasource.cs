namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A DB data source of a form: the records of one table of the company database that the form's
    /// fields and matrix columns are bound to.
    /// </summary>
    public class SystemDatasource
    {
        private readonly SAPbouiCOM.DBDataSource source;

        internal SystemDatasource(SAPbouiCOM.DBDataSource source)
        {
            this.source = source;
        }

        public string TableName { get { return source.TableName; } }

        /// <summary>The form's DB data source of the table, null when the form has none.</summary>
        public static SystemDatasource GetFromUID(Form form, string tableName)
        {
            SystemDatasource result;
            return form.SystemDataSources.TryGetValue(tableName, out result) ? result : null;
        }

        /// <summary>A DB data source is known by its table's name.</summary>
        public string UniqueID { get { return source.TableName; } }

        /// <summary>The number of records.</summary>
        public int Size { get { return source.Size; } }

        public string GetValue(string column, int row)
        {
            return source.GetValue(column, row);
        }

        public string GetValue(int column, int row)
        {
            return source.GetValue(column, row);
        }

        public void SetValue(string column, int row, string value)
        {
            source.SetValue(column, row, value);
        }

        public void InsertRecord(int row)
        {
            source.InsertRecord(row);
        }

        public void RemoveRecord(int row)
        {
            source.RemoveRecord(row);
        }

        public void Clear()
        {
            source.Clear();
        }

        /// <summary>Reads the table's records.</summary>
        public void Query()
        {
            source.Query();
        }
    }
}
