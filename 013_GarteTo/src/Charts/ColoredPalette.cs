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
	/// Represents simple palette of colors and appearances for the <b>Chart</b>.
	/// </summary>
	[ComVisible(true)]
	public abstract class ColoredPalette : SimplePalette
	{
		// Override to return array of colores. Length of array can be arbitrary.
		protected abstract Color[] GetColors();

		// Returns color from index.
		public override Color GetColor(int index)
		{
			Color[] colors = GetColors();
			// A palette with no colours yields Transparent for every index.
			if (colors == null || colors.Length == 0)
			{
				return Color.Transparent;
			}
			// Index must be non-negative. A negative index gives a negative remainder, which is
			// not a valid array index. For example, with 18 colours index 20 gives colour 2.
			return colors[index % colors.Length];
		}
	}
}
