/*
 * Turns report data into record cursors and resolves field paths against them. The data can be
 * DataSets, tables, views, row arrays, lists or single objects. CreateNavigator picks a concrete
 * navigator from the data's runtime type. GetFieldValue splits a path and walks it one name at a
 * time through GetFieldNavigator, which reads the field from the current or first record and wraps
 * that value in a new navigator. Child relations of DataRow and DataRowView come back as row
 * arrays or views, so navigation continues into related tables. Save and Restore return a
 * navigator to an earlier record by replaying MoveNext from the start.
 */
namespace GarteTo.Reporting.Data {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Reflection;
    using GarteTo.Reporting;
    using GarteTo.Reporting.Data.Groupping;

    /// <summary>
    /// Subclasses supply the cursor itself (Current, MoveNext, Reset, RecordNumber). This base adds
    /// field lookup, child discovery and position saving on top of those members.
    /// </summary>
    public abstract class  DataNavigator {

        private System.String name = String.Empty;
        private bool propogateMode;
        /// <summary>
        /// Position captured by Save and replayed by Restore.
        /// </summary>
        private int SavedRecordNumber;

        protected DataNavigator() { }

        public abstract IList GetList();
        public abstract bool IsFirstRecord { get; }
        public abstract Object Current { get; }
        public abstract void MoveNext();
        public abstract void Reset();
        public abstract bool HasMoreItems { get; }
        public abstract int RecordNumber { get; }
        public abstract Object FirstRecord { get; }


        /// <summary>
        /// The checks run in a fixed order. DataRow[] is tested before the general IEnumerable
        /// test, or an array of rows would become a plain ListNavigator. A DataTable is navigated
        /// through its DefaultView. Null yields a NullNavigator rather than an exception.
        /// </summary>
        public static DataNavigator CreateNavigator(Object dataObject) {
            if (dataObject == null)
                return new NullNavigator();

            if (dataObject is IDataSource)
                return (dataObject as IDataSource).GetDataNavigator();

            if (dataObject is DataSet)
                return new DataSetDataNavigator(dataObject);
            if (dataObject is DataView)
                return new DataTableDataNavigator(dataObject as DataView);
            if (dataObject is DataTable)
                return new DataTableDataNavigator((dataObject as DataTable).DefaultView);
            if (dataObject is DataRow[])
                return new DataRowsArrayDataNavigator(dataObject as DataRow[]);
            // A string would otherwise match IEnumerable; it falls through to
            // SingleObjectDataNavigator and is treated as one value.
            if (dataObject is IListSource || dataObject is IEnumerable)
                if (! (dataObject is string))// string is IEnumerable and we do not need check it
                    return new ListNavigator(dataObject);
            return new SingleObjectDataNavigator(dataObject);
        }

        public static DataNavigator CreateRangeNavigator(int recordsNumber) {
            return new RangeDataNavigator(recordsNumber);
        }
       
        /// <summary>
        /// Reads the field from ValidRecord and wraps the value with CreateNavigator. Any exception
        /// along the way, including a missing-field error from GetRecordFieldValue, is passed to
        /// DataSourceEmpty and that error is thrown instead. A null record throws the same error
        /// without an inner cause, so this base version never returns null.
        /// </summary>
        public virtual DataNavigator GetFieldNavigator(String name) {
            DataNavigator result;
            if (ValidRecord != null)
                try {
                    result = CreateNavigator(GetRecordFieldValue(name, ValidRecord));
                } catch (Exception e) {
                    throw ReportingExceptionBuilder.DataSourceEmpty(name, e);
                }
            else
                throw ReportingExceptionBuilder.DataSourceEmpty(name, null);
            return result;
        }

        /// <summary>
        /// Falls back to FirstRecord when Current is null, so field lookups and child discovery
        /// still have a record to read.
        /// </summary>
        public Object ValidRecord {
            get {
                if (this.Current != null)
                    return Current;
                else
                    return FirstRecord;
            }
        }

        /// <summary>
        /// For a DataRow, a child relation with this name wins over a column of the same name and
        /// yields the child DataRow[], which CreateNavigator turns into a row-array navigator.
        /// Without such a relation the column value is returned. DataRowView follows the same rule
        /// but yields a child DataView. Any other object is searched by component property, and
        /// null input returns null.
        /// </summary>
        public static object GetRecordFieldValue(string name, object obj) {
            if (obj == null)
                return null;

            DataRow dataRow = obj as System.Data.DataRow;
            if (dataRow != null) {
                DataRelation dr = dataRow.Table.ChildRelations[name];
                if (dr != null)
                    return dataRow.GetChildRows(dr);
                
                 try {
                    return dataRow[name];
                } catch (ArgumentException e) {
                    throw ReportingExceptionBuilder.CanNotFindField(name, e);                    
                }
            } 
            
            if (obj is DataRowView) {
                DataRow row = ((DataRowView)obj).Row;
                DataRelation dr = row.Table.ChildRelations[name];
                if (dr != null)
                    return ((DataRowView)obj).CreateChildView(dr);
                
                try {
                    return ((DataRowView)obj)[name];
                } catch (ArgumentException e) {
                    throw ReportingExceptionBuilder.CanNotFindField(name, e);
                }
            } 
            
            {
                PropertyDescriptorCollection pds = TypeDescriptor.GetProperties(obj);
                // The second argument makes the property lookup ignore case.
                PropertyDescriptor pd = pds.Find(name, true);
                if (pd == null)
                    throw ReportingExceptionBuilder.CanNotFindField(name);
                return pd.GetValue(obj);  
            } 
        }

        /// <summary>
        /// Each path segment turns the current navigator into the navigator for the next step, and
        /// the last navigator's ValidRecord is the result. Example: a path splitting into Customer
        /// and Address wraps this record's Customer value, reads its Address, and returns that
        /// Address object. A null navigator, as DataFieldNavigator can return, ends the walk with
        /// null.
        /// </summary>
        public Object GetFieldValue(string path) {
            DataNavigator curNavigator = this;
            foreach (string name in DataNavigationManager.StringToPath(path)) {
                curNavigator = curNavigator.GetFieldNavigator(name);
                if (curNavigator == null)
                    return null;
            }
            return curNavigator.ValidRecord;
        }
        public object this[string path] {
            get {
                return GetFieldValue(path);
            }
        }

        /// <summary>
        /// SingleObjectDataNavigator adds one to RecordNumber while this is set.
        /// </summary>
        public bool PropogateMode {
            get {
                return propogateMode;
            }
            set {
                propogateMode = value;
            }
        }
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        /// <summary>
        /// Builds one navigator per browsable property of a plain object, each named after its
        /// property. A null property value gets a TypeNavigator for the declared type, so the child
        /// still has a shape. DataRow, DataRowView and null records yield an empty array.
        /// </summary>
        public static DataNavigator[] GetRecordChildNavigators(object @record) {
            DataNavigator[] navigators;

            if (@record != null && !(@record is DataRow) && !(@record is DataRowView)) {
                PropertyDescriptorCollection recordDescriptors = TypeDescriptor.GetProperties(@record, new Attribute[] {BrowsableAttribute.Yes } );
                navigators = new DataNavigator[recordDescriptors.Count];
                int i = 0;
                foreach (PropertyDescriptor descriptor in recordDescriptors) {
                    object o = descriptor.GetValue(@record);
                    if (o != null)
                        navigators[i] = CreateNavigator(descriptor.GetValue(@record));
                    else
                        navigators[i] = new TypeNavigator(descriptor.PropertyType);
                    navigators[i++].Name = descriptor.Name;
                }
            } else
                navigators = new DataNavigator[] {};
            return navigators;
        }

        public virtual DataNavigator[] GetChildNavigators() {
            return GetRecordChildNavigators(this.ValidRecord);
        }
        /// <summary>
        /// Finds the per-item properties of a collection type. Typed arrays use their element type,
        /// and types with a typed int indexer use the indexer's return type. Anything else uses the
        /// type's own properties. Arrays and indexers of plain object carry no item shape, so they
        /// skip the first two branches.
        /// </summary>
        public static PropertyDescriptorCollection GetTypePropertiesDescriptors(Type type) {
            if (type.IsSubclassOf(typeof(Array)) && type.GetElementType() != typeof(object))
                return TypeDescriptor.GetProperties(type.GetElementType());

            PropertyInfo ii = type.GetProperty("Item", new Type[] { typeof(int) });
            if (ii != null && ii.PropertyType != typeof(object))
                return TypeDescriptor.GetProperties(ii.PropertyType);

            if (type.IsSubclassOf(typeof(IEnumerable)))
                return new PropertyDescriptorCollection(null);

            return TypeDescriptor.GetProperties(type);
        }
        /// <summary>
        /// Stores RecordNumber so Restore can come back here after the cursor advances.
        /// </summary>
        internal void Save() {
            SavedRecordNumber = RecordNumber;
        }

        /// <summary>
        /// Acts only when the position differs. It resets, then calls MoveNext until RecordNumber
        /// equals the saved value, so it relies on MoveNext reaching that number. Example: a
        /// SingleObjectDataNavigator saved at 0 and moved to 1 is reset and stops at once at 0.
        /// </summary>
        internal void Restore() {
            if (RecordNumber != SavedRecordNumber) {
                Reset();
                while (RecordNumber != SavedRecordNumber)
                    MoveNext();
            }
        }
    }

    /// <summary>
    /// Presents one object as a one-record sequence. Current and FirstRecord always return it, and
    /// only the moved flag changes: false after Reset, true after MoveNext.
    /// </summary>
    internal class SingleObjectDataNavigator : DataNavigator {

        private object dataObject;
        private bool moved;
        public SingleObjectDataNavigator(Object dataObject) {
            this.dataObject = dataObject;
            Reset();
        }
        public Object DataObject {
            get {
                return dataObject;
            }
        }
        public override Object Current {
            get {
                return dataObject;
            }
        }

        public override object FirstRecord {
            get {
                return dataObject;
            }
        }

        public override void MoveNext() {
            moved = true;
        }
        public override void Reset() {
            moved = false;
        }
        public override bool HasMoreItems {
            get {
                return !moved;
            }
        }
        public override bool IsFirstRecord {
            get {
                return !moved;
            }
        }

        /// <summary>
        /// Gives 0 before MoveNext and 1 after it. PropogateMode adds one more, so a moved
        /// navigator in that mode reports 2.
        /// </summary>
        public override int RecordNumber {
            get {
                int result = 0;
                if (moved)
                    result++;
                if (PropogateMode)
                    result++;
                return result;
            }
        }

        /// <summary>
        /// Returns a new one-element array on each call.
        /// </summary>
        public override IList GetList() {
            return new object[] {dataObject};
        }
    }

    /// <summary>
    /// Wraps one column value of a DataRow and keeps the row, so a key column can be followed to
    /// the columns of its parent row.
    /// </summary>
    internal class DataFieldNavigator : SingleObjectDataNavigator {

        private DataRow dataRow;

        public DataFieldNavigator(DataRow row, string fieldName, object value) : base(value) {
            Name = fieldName;
            dataRow = row;
        }

        /// <summary>
        /// Searches the row's DataSet for a relation whose child side is this table with this
        /// navigator's Name as its only column. It then returns a navigator over the parent row's
        /// column named name. Example: field CustomerID related to a customers table, asked for
        /// Name, yields that customer's Name. Returns null if the table has no DataSet, no relation
        /// matches, or no parent row exists.
        /// </summary>
        public override DataNavigator GetFieldNavigator(String name) {
            DataRelation parentRelation = null;
            DataSet set = dataRow.Table.DataSet;
            if (set != null) {
                foreach (DataRelation relation in dataRow.Table.DataSet.Relations) {
                    if (relation.ChildTable == dataRow.Table && relation.ChildColumns.Length == 1 && relation.ChildColumns[0].ColumnName == Name) {
                        parentRelation = relation;
                        break;
                    }
                }
            }

            if (parentRelation != null) {
                DataRow parentRow = dataRow.GetParentRow(parentRelation);

                if ( parentRow != null)
                    return new DataFieldNavigator(parentRow, name, parentRow[name]);
                return null;
            }
            return null;
        }

        /// <summary>
        /// A single column value exposes no child navigators.
        /// </summary>
        public override DataNavigator[] GetChildNavigators() {
            return new DataNavigator[0];
        }
    }
}
