using System.Collections;
using GarteTo.Reporting.Data;

namespace GarteTo.Reporting.Data
{
    /// <summary>
    /// Implements navigation by subdivisions with increment
    /// </summary>
    internal class RangeDataNavigator : DataNavigator
    {
        /// <summary>
        /// The number of subdivisions. GetList yields 1..recordsNumber, e.g. 3 gives {1, 2, 3}, and
        /// 0 gives an empty list.
        /// </summary>
        private int recordsNumber;
        private int current;
        /// <summary>
        /// Nothing assigns this, so it stays 0 and Reset always returns the counter to 0.
        /// </summary>
        private int startIndex;

        /// <summary>
        /// Creates an instance of the RangeDataNavigator
        /// </summary>
        /// <param name="recordsNumber"></param>
        public RangeDataNavigator (int recordsNumber)
        {
            this.recordsNumber = recordsNumber;
            Reset ();
        }

        /// <summary>
        /// Returns the list of all navigator items
        /// </summary>
        public override IList GetList ()
        {
            object[] rn = new object [recordsNumber];
            for (int i = 0; i < recordsNumber; i++)
                rn[i] = i + 1;
            return rn;
        }
        
        #region Navigation properties

        /// <summary>
        /// Gets the navigation object
        /// </summary>
        public override object Current
        {
            // The current item is the subdivision number itself, not an entry from GetList.
            get { return RecordNumber; }
        }

        /// <summary>
        /// Gets the first record. In this navigator "record" is the subdivision
        /// </summary>
        public override object FirstRecord
        {
            // One past the current record number.
            get { return RecordNumber + 1; }
        }

        /// <summary>
        /// Move to the next subdivision
        /// </summary>
        public override void MoveNext()
        {
            current++;
        }
        
        /// <summary>
        /// Returns the beginning of the counting
        /// </summary>
        public override void Reset()
        {
            current = startIndex;
        }

        /// <summary>
        /// Returns true if processes the first subdivision
        /// </summary>
        public override bool IsFirstRecord
        {
            // True only when the counter is 1, i.e. after exactly one MoveNext since Reset.
            get { return current == startIndex + 1; }
        }

        /// <summary>
        /// Returns true, if there are more records in a navigator
        /// </summary>
        public override bool HasMoreItems
        {
            // In both modes this equals RecordNumber < recordsNumber. For example, with 3 records
            // and no propagation it is true for counter values 0, 1 and 2.
            get { return PropogateMode ? (current + 1) < recordsNumber : current < recordsNumber; }
        }

        /// <summary>
        /// Returns the subdivision number
        /// </summary>
        public override int RecordNumber
        {
            // Propagate mode shifts the reported number up by one over the raw counter.
            get { return PropogateMode ? current + 1 : current; }
        }

        #endregion
    }
}
