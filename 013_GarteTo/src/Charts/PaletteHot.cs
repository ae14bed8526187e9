/*
 * Palette of ten fixed named warm colors handed to ColoredPalette by GetColors. The same array
 * instance is returned on every call, so a change a caller makes to it stays visible.
 */
using System.Runtime.InteropServices;

namespace GarteTo.Charts
{
	[ComVisible(true)]
	public class PaletteHot : ColoredPalette
	{
		private System.Drawing.Color[] colors = new System.Drawing.Color[]
			{
				System.Drawing.Color.Orange,
				System.Drawing.Color.Magenta,
				System.Drawing.Color.OrangeRed,
				System.Drawing.Color.Gold,
				System.Drawing.Color.Pink,
				System.Drawing.Color.Red,
				System.Drawing.Color.PapayaWhip,
				System.Drawing.Color.Yellow,
				System.Drawing.Color.White,
				System.Drawing.Color.HotPink,
			};

		protected override System.Drawing.Color[] GetColors()
		{
			return colors;
		}
	}
}
