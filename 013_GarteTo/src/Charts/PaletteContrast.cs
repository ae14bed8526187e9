using System.Runtime.InteropServices;

using System.Drawing;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represents a contrast palette.
	/// </summary>
	[ComVisible(true)]
	public class PaletteContrast : ColoredPalette
	{
		/// <summary>
		/// To create new <see cref="PaletteContrast"/> object.
		/// </summary>
		public PaletteContrast() : base()
		{ 
		}

		/// <summary>
		/// GetColors hands out this same array on every call, so a caller that writes into it
		/// changes this palette's eleven colours.
		/// </summary>
		System.Drawing.Color[] colors = new Color[]
			{
				Color.Red, Color.Green, Color.Blue, Color.Orange, Color.Yellow, Color.Azure,
				Color.Navy, Color.Violet, Color.Lime, Color.Cyan, Color.Magenta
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
