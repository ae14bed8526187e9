using System.Collections;
using System.Globalization;

namespace GarteTo.Charts
{
	/// <summary>
	/// Orders series values by their Sort objects with a current-culture Comparer, descending when asked.
	/// </summary>
	internal class SeriesValueBaseComparer : IComparer
	{
		private bool reverseSorting;
		private IComparer internalComparer = new Comparer(CultureInfo.CurrentCulture);

		public SeriesValueBaseComparer(bool reverseSorting)
		{
			this.reverseSorting = reverseSorting;
		}

		public int Compare(object x, object y)
		{
			SeriesValueBase vx = x as SeriesValueBase;
			SeriesValueBase vy = y as SeriesValueBase;
			if (vx == null || vy == null)
				return 0;
			int result = internalComparer.Compare(vx.Sort, vy.Sort);
			return reverseSorting ? -result : result;
		}
	}
}
