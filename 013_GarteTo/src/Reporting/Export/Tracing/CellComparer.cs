/*
 * Orders cells top to bottom, then left to right, treating two coordinates within accuracy of each
 * other as equal.
 */
using System.Collections.Generic;

namespace GarteTo.Reporting.Export.Tracing
{
	internal class CellComparer : System.Collections.IComparer
	{
		private double accuracy = 1;

		public CellComparer(double accuracy)
		{
			this.accuracy = accuracy;
		}
		
		#region IComparer Members

		int System.Collections.IComparer.Compare(object o1, object o2)
		{
			Cell c1 = o1 as Cell;
			Cell c2 = o2 as Cell;
			// With accuracy 1, tops 10 and 10.5 tie, so the lefts decide; if those are also within
			// 1, the result is 0.
			if (c1.Bounds.Top - c2.Bounds.Top > accuracy)
            {
				return 1;
			}
			if (c2.Bounds.Top - c1.Bounds.Top > accuracy)
			{
				return -1;				
			}
			if (c1.Bounds.Left - c2.Bounds.Left > accuracy)
			{
				return 1;
			}
			if (c2.Bounds.Left - c1.Bounds.Left > accuracy)
			{
				return -1;	
			}
			return 0;
		}

		#endregion
		
	}

	
}
