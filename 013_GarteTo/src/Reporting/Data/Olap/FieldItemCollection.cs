using System;
using System.Collections;

namespace GarteTo.Reporting.Data.Olap
{
	/// <summary>
	/// The child items of a dimension item, kept in ascending order of their values (null first);
	/// a total item always goes last. Since a parent's index is its last child's, the index of an
	/// inner item is that of its total, where the cube adds the values of all the item's records.
	/// </summary>
	public class FieldItemCollection : CollectionBase
	{
		public FieldItem this[int index]
		{
			get { return (FieldItem)List[index]; }
		}

		/// <summary>
		/// The (non-total) item with the given value, or null.
		/// </summary>
		public FieldItem this[object value]
		{
			get
			{
				int index = Find(value);
				return index >= 0 ? this[index] : null;
			}
		}

		public void Add(FieldItem item)
		{
			if (item.IsTotal)
			{
				List.Add(item);
				return;
			}
			int index = Find(item.Value);
			List.Insert(index >= 0 ? index : ~index, item);
		}

		/// <summary>
		/// Binary search over the items before the total: the index of the value, or the
		/// complement of where it belongs.
		/// </summary>
		private int Find(object value)
		{
			int low = 0;
			int high = Count - 1;
			if (high >= 0 && this[high].IsTotal)
				high--;
			while (low <= high)
			{
				int middle = (low + high) / 2;
				int result = Compare(this[middle].Value, value);
				if (result == 0)
					return middle;
				if (result < 0)
					low = middle + 1;
				else
					high = middle - 1;
			}
			return ~low;
		}

		private static int Compare(object x, object y)
		{
			if (x is DBNull) x = null;
			if (y is DBNull) y = null;
			if (x == null || y == null)
				return x == null ? (y == null ? 0 : -1) : 1;
			if (x.GetType() == y.GetType() && x is IComparable)
				return ((IComparable)x).CompareTo(y);
			if (x is IConvertible && y is IConvertible && !(x is string) && !(y is string))
			{
				try { return Convert.ToDouble(x).CompareTo(Convert.ToDouble(y)); }
				catch (Exception) { }
			}
			return string.CompareOrdinal(x.ToString(), y.ToString());
		}
	}
}
