/*
 * Navigates an array of data rows and resolves a field name against the current row. A child
 * relation of that name gives a navigator over the child rows, a column gives a field navigator,
 * and any other name gives a null navigator.
 */
namespace GarteTo.Reporting.Data
{
    using System;
    using System.Data;
    
    internal class DataRowsArrayDataNavigator : ListNavigator
    {
        public DataRowsArrayDataNavigator(DataRow[] rows) : base(rows) { }
        
        public override DataNavigator GetFieldNavigator(string name)
        {
            DataRow dataRow = ValidRecord as DataRow;

            if (dataRow != null)
            {
                // Relations are checked before columns, so a relation and a column with the same
                // name resolve to the relation.
                DataRelation relation = dataRow.Table.ChildRelations[name];
                if (relation != null)
                {
                    return DataNavigator.CreateNavigator(dataRow.GetChildRows(relation));
                }

                try
                {
                    return new DataFieldNavigator(dataRow, name, dataRow[name]);
                }
                catch (ArgumentException)
                {
                    return new NullNavigator();
                }
            }
            else
            {
                // Without a current DataRow, the lookup falls back to the base list navigator.
                return base.GetFieldNavigator(name);
            }
        }

        public override bool IsFirstRecord
        {
            get { return base.IsFirstRecord; }
        }
    }
}
