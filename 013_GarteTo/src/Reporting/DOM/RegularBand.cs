using System.Collections;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;


namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// RegularBand class represents regular band, it can have some other
	/// bands - child bands and it is data driven.
	/// </summary>
	public class RegularBand : RegularBandBase
	{
		/// <summary>
		/// Returns sorted bands by their Sort Priority and location.
		/// </summary>
		protected virtual IRegularBand[] GetSortedBands(ReportControlCollection controls)
		{	
			// Only IRegularBand children take part; other controls are dropped from the result.
			ArrayList bands = new ArrayList();

			foreach (ReportControl control in controls)
			{
				if (control is IRegularBand)
					bands.Add(control);
			}

			IRegularBand[] array = (IRegularBand[])(bands.ToArray(typeof(IRegularBand)));

			// Exchange sort: lower SortPriority first, then smaller Y; bands equal on both keys
			// may swap their relative order.
			for (int i = 0; i < array.Length; i++)
			{
				for (int j = i + 1;j < array.Length; j++)
				{
					if ( (array[i].SortPriority > array[j].SortPriority) ||
						 ((array[i].SortPriority == array[j].SortPriority) && 
							(((ReportControl)array[i]).Location.Y > ((ReportControl)array[j]).Location.Y))  )
					{
						IRegularBand temp = array[i];
						array[i] = array[j];
						array[j] = temp;
					}
				}
			}
			return array;
		}

		public RegularBand():base()
		{

		}
	
		
		
	}

}
