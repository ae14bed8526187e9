using System.Collections.Generic;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// The columns of a data table by uid; Add makes a new one.
    /// </summary>
    public class DataColumns : Dictionary<string, DataColumn>
    {
        private readonly DataTable table;

        internal DataColumns(DataTable table)
        {
            this.table = table;
            for (int i = 0; i < table.table.Columns.Count; i++)
                base.Add(table.table.Columns.Item(i).Name, new DataColumn(table, table.table.Columns.Item(i)));
        }

        public DataColumn Add(string uniqueID, DataColumn.DataColumnTypes type)
        {
            return Add(uniqueID, type, 254);
        }

        public DataColumn Add(string uniqueID, DataColumn.DataColumnTypes type, int size)
        {
            table.table.Columns.Add(uniqueID, (SAPbouiCOM.BoFieldsType)type, size);
            DataColumn c = new DataColumn(table, table.table.Columns.Item(uniqueID));
            base.Add(uniqueID, c);
            return c;
        }
    }
}
