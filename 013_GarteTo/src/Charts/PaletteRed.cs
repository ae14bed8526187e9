using System.Runtime.InteropServices;

using System.Drawing;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represents a red palette.
	/// </summary>
	[ComVisible(true)]
	public class PaletteRed : ColoredPalette
	{
		/// <summary>
		/// To create new <see cref="PaletteRed"/> object.
		/// </summary>
		public PaletteRed() : base()
		{
		}

		/// <summary>
		/// Ten shades; GetColors returns this same array instance on every call, so writes to it
		/// change the palette.
		/// </summary>
		System.Drawing.Color[] colors = new Color[]
			{
				Color.Red, Color.Coral, Color.Crimson, Color.Orange, Color.IndianRed,
				Color.OrangeRed, Color.DarkRed, Color.Tomato, Color.Firebrick, Color.LightSalmon
			};

		/// <summary>
		/// To return internal colors set.
		/// </summary>
		protected override System.Drawing.Color[] GetColors()
		{
			return colors;
		}
	}
}
