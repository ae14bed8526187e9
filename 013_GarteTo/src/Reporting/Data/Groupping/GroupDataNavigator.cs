/*
 * Navigates the items of a Group and resolves field access on the current record. For an
 * ElementsGroup, Current and FirstRecord return each Element's Value instead of the element
 * itself. GetFieldNavigator dispatches on the record's type: DataRowView, DataRow, a nested Group
 * (through its FirstRecord), XPathNavigator, and otherwise a generic field lookup. Any failure
 * there surfaces as a data-source-empty exception.
 */
using System;
using System.Data;
using System.Xml.XPath;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Data;

namespace GarteTo.Reporting.Data.Groupping
{
    /// <summary>
    /// Provides data navigation over a group
    /// </summary>
    [GarteTo.Framework.ExcludeDocumentation]
    internal class GroupDataNavigator : ListNavigator
    {
        #region Private Fields
        /// <summary>
        /// Set once in the constructor; true only when the group is an ElementsGroup.
        /// </summary>
        bool unpack;
        #endregion

        #region Constructor
        
        /// <summary>
        /// Creates an instance of the GroupDataNavigator class
        /// </summary>
        /// <param name="group">A group to build a navigator for</param>
        public GroupDataNavigator(Group group) : base(group.Items)
        {
            // Element base.ValueType differs from real one, so we have to unpack real data with Element.Value
            unpack = group is ElementsGroup;
        }
        #endregion
     
        #region Public Properties

        /// <summary>
        /// Getting current value
        /// </summary>
        public override object Current
        {
            get 
            {
                if(base.Current == null)
                    return null;

                // The null check comes first, so an empty position yields null instead of a failed
                // cast.
                return unpack ? ((Element)base.Current).Value : base.Current;
            }
        }

        /// <summary>
        /// Gets the first record
        /// </summary>
        public override object FirstRecord
        {
            // Unpacks the first record the same way Current does.
            get { return unpack ? ((Element)base.FirstRecord).Value : base.FirstRecord; }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets an item navigator
        /// </summary>
        /// <param name="name">Name of the item navigator</param>
        /// <returns>An item navigator</returns>
        public override  DataNavigator GetFieldNavigator(string name)
        {            
            if (ValidRecord != null)
            {
                try{
                    object obj = ValidRecord;

                    // The row checks run before Group unwrapping. A nested group's first record
                    // therefore goes only through the XPath or generic path, even if it is a row.
                    if (obj is DataRowView)
                        return GetFieldNavigatorByDataRowView(name, (DataRowView)obj);
                    if (obj is DataRow)
                        return GetFieldNavigatorByDataRow(name, (DataRow)obj);

                    if (ValidRecord is Group)
                        obj = ((Group)ValidRecord).FirstRecord;

                    if (obj is XPathNavigator)
                        return XPathNodeDataNavigator.GetRecordFieldValue((XPathNavigator)obj, name);

                    return DataNavigator.CreateNavigator(DataNavigator.GetRecordFieldValue(name, obj));
                }
                catch (Exception ex){
                    // Every exception, including ones from inner navigators, is rethrown as a
                    // data-source-empty error with the original attached.
                    throw ReportingExceptionBuilder.DataSourceEmpty(name, ex);
                }
            }
            else
                throw ReportingExceptionBuilder.DataSourceEmpty(name, null);
        } 

        /// <summary>
        /// A child relation of that name takes priority over a column, and yields a navigator over
        /// a child DataView. A missing column throws ArgumentException, which becomes a
        /// NullNavigator, so an unknown field reads as empty rather than failing.
        /// </summary>
        private static DataNavigator GetFieldNavigatorByDataRowView(string name, DataRowView row)
        {
            DataRelation dataRelation = row.Row.Table.ChildRelations[name];
            if (dataRelation != null)
                return DataNavigator.CreateNavigator(row.CreateChildView(dataRelation));

            try{
                return new DataFieldNavigator(row.Row, name, row[name]);
            }
            catch (ArgumentException){
                return new NullNavigator();
            }
        }

        /// <summary>
        /// Same rule as the DataRowView case, but child rows come back as an array from
        /// GetChildRows.
        /// </summary>
        private static DataNavigator GetFieldNavigatorByDataRow(string name, DataRow row)
        {
            DataRelation dataRelation = row.Table.ChildRelations[name];
            if (dataRelation != null)
                return DataNavigator.CreateNavigator(row.GetChildRows(dataRelation));

            try{
                return new DataFieldNavigator(row, name, row[name]);
            }
            catch (ArgumentException){
                return new NullNavigator();
            }
        }
        #endregion
    }
}
