using System;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Localization;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;

namespace GarteTo.Charts 
{
	/// <summary>
    /// Represents the smart palette of colors for the <see cref="Chart"/>.
	/// </summary>
	[ComVisible(true)]
	public class PaletteGreen : ColoredPalette
	{
		/// <summary>
		/// Eighteen entries, so index 18 wraps back to Green. The lookup cycles by position, so
		/// repeated colours still occupy their own slots.
		/// </summary>
		Color[] colors = new Color[] {
			Color.Green,
			Color.Lime,
			Color.DarkGreen,
			Color.MediumSpringGreen, 
			Color.ForestGreen, 
			Color.LimeGreen, 
			Color.GreenYellow, 
			Color.SeaGreen, 
			Color.LawnGreen, 
			Color.DarkOliveGreen, 
			Color.DarkSeaGreen,
			Color.LightGreen,
			Color.MediumSeaGreen,
			Color.SpringGreen,
			Color.Olive,
			Color.PaleGreen,
			Color.SeaGreen,
			Color.MediumSpringGreen
		};

        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteGreen"/>  class.
        /// </summary>
		public PaletteGreen()
		{
		}

        /// <summary>
        /// Returns the array of colors.
        /// </summary>
        /// <returns>Array of colors.</returns>
		protected override Color[] GetColors()
		{
			// Returns the field itself, not a copy. Changing an element changes the colour for
			// every later lookup.
			return colors;
		}
	}
}
