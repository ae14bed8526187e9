using System;
using System.Collections;
using GarteTo.Framework;
using GarteTo.Reporting.DOM;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Export.Tracing
{
    /// <summary>
    /// Implements a collection of cell objects that are added in a specified sequence
    /// </summary>
    [ExcludeDocumentation]
    public class CellCollection
    {
        #region Construction

        /// <summary>
        /// Cells are kept ordered by the comparer. Lookups use Less and ContentCell with the same
        /// accuracy, so both must agree with that ordering.
        /// </summary>
        public CellCollection(double accuracy)
        {
            this.accuracy = accuracy;
            cells = new SortedList(new CellComparer(this.accuracy));
        }

        /// <summary>
        /// accuracy is still used by lookups here, so the supplied comparer must order cells
        /// consistently with Less.
        /// </summary>
        public CellCollection(double accuracy, IComparer comparer)
        {
            this.accuracy = accuracy;
            cells = new SortedList(comparer);
        }

        public CellCollection()
        {
            accuracy = 0;
            cells = new SortedList(new CellComparer(accuracy));
        }

        #endregion
        
        public Cell Add(Cell value)
		{
			// A cell the comparer treats as equal to a stored key is not added, but it is still
			// returned.
			if (!cells.ContainsKey(value))
				cells.Add(value, value);
			return value;
		}
        
        public int Count { get { return cells.Count; } }

        /// <summary>
        /// Determines whether the specified object is contained in collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>True, if a specified object is contained otherwise false</returns>
        public bool Contains(Cell value)
        {
            
            return this.GetIndex(value) != -1;
        }
        public void Clear()
		{
			cells.Clear();
		}

        /// <summary>
        /// Finds an index of the cell <paramref name="value"/> in collection.
        /// </summary>
        /// <param name="value">Cell that should be found.</param>
        /// <returns>An index of specified cell or -1. if collection not contains given cell.</returns>
        /// <remarks>This method given acceptable result only if the cells doesn't stand against the
        /// inaccuracies, that characteristic to the physical sizes.</remarks>
        public int GetIndex(Cell value)
        {
            // Starts at the binary-search position, scans forward while cells begin above the
            // value's bottom, then scans backward.
            int index = GetFirstNearestIndex(value);

            int retIndex = index;

            while (retIndex < this.Count && this[retIndex].Bounds.Top < value.Bounds.Bottom)
            {
                if (this.ContentCell(this[retIndex].Bounds, value.Bounds))
                    return retIndex;
                retIndex ++;
            }

            retIndex = index - 1;
            bool topWayFlag = false;
            while(retIndex >= 0)
            {
                if (this[retIndex].Bounds.Bottom > value.Bounds.Top)
                    topWayFlag = true;

                if (this.ContentCell(this[retIndex].Bounds, value.Bounds))
                    return retIndex;

                retIndex --;
                // A drop in Left while stepping back marks a row boundary. Scanning continues into
                // the previous row only if the row just left held a cell reaching below the
                // value's top; otherwise it stops.
                if (retIndex >= 0 && this[retIndex].Bounds.Left > this[retIndex +1].Bounds.Left)
                {
                    if (topWayFlag)
                        topWayFlag = false;
                    else
                        break;
                }
            }

            return -1;
        }

        public int GetIndex(VectorRectangle value)
        {
            Cell ce = new Cell();
            // A non-null Control is required: Less returns false whenever either Control is null,
            // which would break the search.
            ce.Control = new ReportControl();
            ce.Bounds = value;

            return this.GetIndex(ce);
        }
        /// <summary>
        /// Indicates a place of insert of new key-value pairs.
        /// </summary>
        /// <param name="value1">Key of first key-value pair.</param>
        /// <param name="value2">Key of second key-value pair.</param>
        /// <returns>True if key of first key-value pair must be first, or false otherwise.</returns>
        private bool Less(Cell value1, Cell value2)
        {
	        // With a null Control, Less is false, so the search always moves to the upper half.
	        if (value1.Control == null || value2.Control == null)
                 return false;

            // Tops within accuracy count as the same row, which is then ordered by Left.
            if (value1.Bounds.Top - value2.Bounds.Top > accuracy)
                return false;
        
            if (value2.Bounds.Top - value1.Bounds.Top > accuracy)
                return true;

            if (value2.Bounds.Left - value1.Bounds.Left > accuracy)
                return true;
        
            return false;
        }

        private int GetFirstNearestIndex(Cell value)
        {
            // An empty collection gives 0 here, and GetIndex then returns -1 without indexing.
            int indexOne = 0;
            int indexTwo = this.Count - 1;
            int mid = (indexOne + indexTwo) / 2;

            while (Math.Abs(indexTwo - indexOne) > 1)
            {
                if (this.Less(value, this[mid]))
                {
                    indexTwo = mid;
                }
                else
                {
                    indexOne = mid;
                }
                mid = (indexOne + indexTwo) / 2;
            }

            // The loop ends with the indices at most 1 apart, and mid is the lower one.
            return mid;
        }

        /// <summary>
        /// Compares two cells.
        /// </summary>
        /// <param name="firstRect">Bounds of first cell that should compare.</param>
        /// <param name="secondRect">Bounds of second cell that should compare.</param>
        /// <returns>True, if first cell contains or equal to second cell otherwise false.</returns>
        private bool ContentCell(VectorRectangle firstRect, VectorRectangle secondRect)
        {
            // True when the rectangles overlap by more than accuracy on both axes; e.g. with
            // accuracy 0.5, [0, 10] and [9.6, 20] fail because 9.6 + 0.5 is not below 10.
            bool first = secondRect.Right - accuracy > firstRect.Left;
            bool second = secondRect.Left + accuracy < firstRect.Right;
            bool thirst = secondRect.Bottom - accuracy > firstRect.Top;
            bool fourth = secondRect.Top + accuracy < firstRect.Bottom;
            return first && second && thirst && fourth;
        }
        /// <summary>
        /// Indexer of collection.
        /// </summary>
        public Cell this[int index]
		{
			get { return (Cell)cells.GetByIndex(index); }
		}
        private double accuracy;
        private SortedList cells;
	}
}
