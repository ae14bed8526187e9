using System;
using System.Collections;
using System.Collections.Generic;
using GarteTo.Framework;

namespace GarteTo.Reporting.Export.Tracing
{
    /// <summary>
	/// The collection of double values.
	/// </summary>
    [ExcludeDocumentation]
    public class DoubleCollection
    {
		/// <summary>
		/// The key is the value times 1000 truncated to long, and the list is sorted by it. For
		/// example, 1.2341 and 1.2349 both map to key 1234, and only the first one is stored.
		/// </summary>
		SortedList values = new SortedList();

		/// <summary>
		/// Adds a double value to the collection.
		/// </summary>
		/// <param name="value">The added value.</param>
		public double Add(double value)
		{
			// A second value with the same key is dropped. Add still returns its input either way.
			if (!values.ContainsKey(((long)(value * 1000))))
			{
				values.Add(((long)(value * 1000)), value);

			}

			return value;
		}

		/// <summary>
		/// Gets the number of values in the collection.
		/// </summary>
		public int Count
		{
			get { return values.Count; }
		}

		/// <summary>
		/// Determines whether values list contains specified value.
		/// </summary>
		/// <param name="value">The specified value.</param>
		/// <param name="delta">The acceptable delta.</param>
		public bool Contains(double value, double delta)
		{
			return IndexOf(value, delta) != -1;
		}

		/// <summary>
		/// Clears a collections.
		/// </summary>
		public void Clear()
		{
			values.Clear();
		}

		/// <summary>
		/// Gets an index of a specified value.
		/// </summary>
		/// <param name="value">The specified value</param>
		/// <param name="delta">The acceptable delta.</param>
		public int IndexOf(double value, double delta)
		{
			// Binary search over the sorted values, where a match lies within delta. The final
			// checks on the last two positions use a strict < delta. An empty collection returns
			// -1.
			int start = 0;
			int end = this.values.Count - 1;

			int middle = (start + end)/ 2;           // Compute mid point.
			while (Math.Abs(end - start) > 1)
			{
				if (this[middle] < value - delta)
				{
					start = middle;    // repeat search in top half.
				}
				else if (this[middle] > value + delta)
				{
					end = middle;    // repeat search in bottom half.
				}
				else
				{
					return middle;     // Found it. return position
				}
				middle = (start + end)/2;
			}
			if (start >= 0 && end >= 0)
			{
				if (Math.Abs(this[start] - value) < delta)
				{
					return start;
				}
				if (Math.Abs(this[end] - value) < delta)
				{
					return end;
				}
			}
			return -1;    // failed to find key
		}

		/// <summary>
		/// When there is no match within delta, returns the index of the first larger value, or
		/// Count when value exceeds every entry. Any other case gives 0.
		/// </summary>
		internal int GreaterIndexOf(double value, double delta)
		{
			int result = IndexOf(value, delta);
			if (result == -1)
			{
				int start = 0;
				int end = this.values.Count - 1;

				int middle = (start + end) / 2;           // Compute mid point.
				while (Math.Abs(end - start) > 1)
				{
					if (this[middle] < value)
					{
						start = middle;    // repeat search in top half.
					}
					else if (this[middle] > value)
					{
						end = middle;    // repeat search in bottom half.
					}
					middle = (start + end) / 2;
				}
				if (start >= 0 && end >= 0)
				{
					if (value > this[Count - 1])
					{
						return this.values.Count;
					}
					if (this[start] < value && this[end] > value)
					{
						return end;
					}
				}
				return 0;    // failed to find key
			}
			else
				return result;
		}

		/// <summary>
		/// When there is no match within delta, returns the index of the last smaller value, or
		/// Count - 1 when value exceeds every entry. Any other case gives -1.
		/// </summary>
		internal int LessIndexOf(double value, double delta)
		{
			int result = IndexOf(value, delta);
			if (result == -1)
			{
				int start = 0;
				int end = this.values.Count - 1;

				int middle = (start + end) / 2;           // Compute mid point.
				while (Math.Abs(end - start) > 1)
				{
					if (this[middle] < value)
					{
						start = middle;    // repeat search in top half.
					}
					else if (this[middle] > value)
					{
						end = middle;    // repeat search in bottom half.
					}
					middle = (start + end) / 2;
				}
				if (start >= 0 && end >= 0)
				{
					if (value > this[Count - 1])
					{
						return this.values.Count - 1;
					}
					if (this[start] < value && this[end] > value)
					{
						return start;
					}
				}
				return -1;    // failed to find key
			}
			else
				return result;

		}

		/// <summary>
		/// Gets a value on the specified index.
		/// </summary>
		/// <param name="index">The specified index.</param>
		public double this [int index]
		{
			get { return (double)this.values.GetByIndex(index); }
		}
	}
}
