using System.Runtime.InteropServices;

using System.Drawing;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represents a purple palette.
	/// </summary>
	[ComVisible(true)]
	public class PalettePurple : ColoredPalette
	{
		/// <summary>
		/// To create new <see cref="PalettePurple"/> object.
		/// </summary>
		public PalettePurple() : base()
		{
		}

		#region Internal

		/// <summary>
		/// All twelve entries keep blue at 255 with equal red and green. Neighbouring entries
		/// alternate between darker and lighter shades, so adjacent entries contrast.
		/// </summary>
		System.Drawing.Color[] colors = new Color[]
			{
				Color.FromArgb(68, 68, 255),
				Color.FromArgb(158, 158, 255),
				Color.FromArgb(98, 98, 255),
				Color.FromArgb(188, 188, 255),
				Color.FromArgb(128, 128, 255),
				Color.FromArgb(218, 218, 255),
				Color.FromArgb(83, 83, 255),
				Color.FromArgb(173, 173, 255),
				Color.FromArgb(113, 113, 255),
				Color.FromArgb(233, 233, 255),
				Color.FromArgb(143, 143, 255),
				Color.FromArgb(203, 203, 255)
			};

		/// <summary>
		/// To return internal colors set.
		/// </summary>
		protected override System.Drawing.Color[] GetColors()
		{
			return colors;
		}
		
		#endregion

	}
}
