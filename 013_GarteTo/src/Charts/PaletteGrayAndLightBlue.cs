/*
 * Two fixed color palettes for charts; each hands its own array to the ColoredPalette base through
 * GetColors.
 */
using System.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization; 
using GarteTo.Framework.Model;
using System.Runtime.InteropServices;

namespace GarteTo.Charts
{
	[ComVisible(true)]
	public class PaletteGray : ColoredPalette
	{
		/// <summary>
		/// Six shades of gray, returned as this same array on every call.
		/// </summary>
		private Color[] colors = new Color[] 
			{	
				System.Drawing.Color.Gray,
				System.Drawing.Color.DarkGray,
				System.Drawing.Color.DimGray,
				System.Drawing.Color.LightGray,
				System.Drawing.Color.LightSlateGray,
				System.Drawing.Color.Silver
			};
			
		public PaletteGray() 	{	}

		/// <summary>
		/// Returns the field itself, so a caller that changes entries of the returned array changes
		/// this palette.
		/// </summary>
		protected override Color[] GetColors()
		{
			return colors;
		}
	}

	[ComVisible(true)]
	public class PaletteLightBlue : ColoredPalette
	{
		
		/// <summary>
		/// Eleven opaque colors; FromArgb with three arguments sets alpha to 255.
		/// </summary>
		private Color[] colors = new Color[]  
			{
				System.Drawing.Color.FromArgb(0, 115, 230),
				System.Drawing.Color.FromArgb(93, 169, 245),
				System.Drawing.Color.FromArgb(31, 133, 235),
				System.Drawing.Color.FromArgb(124, 187, 250),
				System.Drawing.Color.FromArgb(62, 151, 240),
				System.Drawing.Color.FromArgb(155, 205, 255),
				System.Drawing.Color.FromArgb(15, 124, 232),
				System.Drawing.Color.FromArgb(108, 178, 247),
				System.Drawing.Color.FromArgb(46, 142, 237),
				System.Drawing.Color.FromArgb(139, 196, 252),
				System.Drawing.Color.FromArgb(77, 160, 242)
			};

		public PaletteLightBlue() {}

		protected override Color[] GetColors()
		{
			return colors;
		}
	}
}
