using System.Collections;
using System.Runtime.InteropServices;

namespace GarteTo.Charts
{
	/// <summary>
	/// Sorted map from argument values to the series values at each argument.
	/// </summary>
	[GarteTo.Framework.ExcludeDocumentation]
	[ComVisible(true)]
	public class ArgumentValuesMap
	{
		/// <summary>
		/// Gets the number of arguments in the map.
		/// </summary>
		public int Count
		{
			// Number of distinct arguments; adding an argument that is already present replaces
			// its entry and does not raise the count.
			get { return list.Count; }
		}
		/// <summary>
		/// Gets the argument at the specified position.
		/// </summary>
		public double GetArgument(int index)
		{
			// Keys are kept in ascending order, so index 0 is the smallest argument.
			return (double)list.GetKey(index);
		}
		/// <summary>
		/// Gets the series values stored for the argument.
		/// </summary>
		public SeriesValueInfoCollection GetSeriesValueInfos(double argument)
		{
			// The non-generic SortedList indexer returns null for a missing key, so this returns
			// null for an unknown argument.
			return (SeriesValueInfoCollection)list[argument];
		}
		/// <summary>
		/// Stores the series values for the argument.
		/// </summary>
		public void Add(double argument, SeriesValueInfoCollection seriesValueInfos)
		{
			// A null collection is ignored, so no argument is ever stored with a null value.
			if (seriesValueInfos != null)
			{
				// Indexer assignment overwrites an existing argument instead of throwing as
				// SortedList.Add would.
				list[argument] = seriesValueInfos;
			}
		}
		/// <summary>
		/// Checks whether the map contains the argument.
		/// </summary>
		public bool IsContainsArgument(double argument)
		{
			return list.ContainsKey(argument);
		}

		private SortedList list = new SortedList();
	}
}
