/*
 * Palette of twelve fixed colors handed to ColoredPalette by GetColors. Each call returns the same
 * array instance.
 */
using System.Runtime.InteropServices;

namespace GarteTo.Charts
{
	[ComVisible(true)]
	public class PaletteOrange : ColoredPalette
	{
		/// <summary>
		/// Each entry is an opaque RGB color with full red, and the list holds one color twice.
		/// </summary>
		private System.Drawing.Color[] colors = new System.Drawing.Color[]
			{
				System.Drawing.Color.FromArgb(255, 128, 0),
				System.Drawing.Color.FromArgb(255, 161, 87),
				System.Drawing.Color.FromArgb(255, 142, 29),
				System.Drawing.Color.FromArgb(255, 176, 116),
				System.Drawing.Color.FromArgb(255, 157, 58),
				System.Drawing.Color.FromArgb(255, 200, 145),
				System.Drawing.Color.FromArgb(255, 135, 15),
				System.Drawing.Color.FromArgb(255, 191, 131),
				System.Drawing.Color.FromArgb(255, 163, 73),
				System.Drawing.Color.FromArgb(255, 191, 131),
				System.Drawing.Color.FromArgb(255, 149, 44),
				System.Drawing.Color.FromArgb(255, 177, 102),
			};

		protected override System.Drawing.Color[] GetColors()
		{
			return colors;
		}
	}
}
