using System;
using System.Data;
using System.Collections;

namespace GarteTo.Reporting.Data
{
    /// <summary>
    /// Provides data navigation over a DataView
    /// </summary>
    internal class DataTableDataNavigator : ListNavigator
    {
        private DataView dataView;
      
        /// <summary>
        /// A position of -1 sits before the first row, so the first MoveNext lands on row 0.
        /// </summary>
        private int startIndex = -1;


        /// <summary>
        /// Creates an instance of the DataViewDataNavigator class
        /// </summary>
        /// <param name="dataView">A DataView</param>
        public DataTableDataNavigator(DataView dataView)
        {
            this.dataView = dataView;
            SetObject (dataView);
            Reset ();
        }

        #region Public methods

        public override DataNavigator GetFieldNavigator(string name)
        {
            if (ValidRecord != null)
            {
                // The record is expected to be a DataRowView. Any other type becomes null here.
                DataRowView row = ValidRecord as DataRowView;
                // A child relation with this name takes priority over a column of the same name.
                DataRelation dataRelation = row.Row.Table.ChildRelations[name];
                if (dataRelation != null)
                    return DataNavigator.CreateNavigator(row.Row.GetChildRows(dataRelation));
    
                try
                {
                    return new DataFieldNavigator(row.Row, name, row[name]);
                }
                catch (ArgumentException)
                {
                    // DataRow's indexer throws ArgumentException for an unknown column. That maps
                    // to a NullNavigator instead of an error.
                    return new NullNavigator();
                }
            }
            else
                return base.GetFieldNavigator(name);
        }        
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a first record
        /// </summary>
        public override object FirstRecord
        {
            // The row one past RecordNumber, or null when that index is outside the view.
            get { return RecordNumber + 1 < dataView.Count && RecordNumber + 1 >= 0 ? dataView[RecordNumber + 1] : null; }
        }

        /// <summary>
        /// Gets a current value
        /// </summary>
        public override object Current
        {
            // An index outside the view returns null instead of throwing.
            get { return RecordNumber < dataView.Count && RecordNumber >= 0 ? dataView[RecordNumber] : null; }
        }

        /// <summary>
        /// Returns true if DataView has more rows
        /// </summary>
        public override bool HasMoreItems
        {
            // An empty view reports no items.
            get { return RecordNumber + 1 < dataView.Count; }
        }

        #endregion        
        
	    #region Protected methods
        /// <summary>
        /// No enumerator is created. The position is only the count index into dataView, set back
        /// to startIndex.
        /// </summary>
        protected override void CreateEnumerator()
        {
            count = startIndex;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Moves forward
        /// </summary>
        public override void MoveNext()
        {
            count++;
        }

        /// <summary>
        /// Returns next row in DataView
        /// </summary>
        public override void Reset()
        {
            count = startIndex;
        }

        /// <summary>
        /// Gets DataView
        /// </summary>
        /// <returns>A DataView</returns>
        public override IList GetList()
        {
            // Returns the live DataView, not a copy.
            return this.dataView;
        }
         

        #endregion
    	 /// <summary>
        /// Returns true if processes the first row of DataTable
        /// </summary>
		public override bool IsFirstRecord{ get{return this.count == this.startIndex + 1;}} 

    }
}
