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
    /// Represents a black and white palette of appearances for the <see cref="Chart"/>.
	/// </summary>
	[ComVisible(true)]
	public class PaletteBlackAndWhite : SimplePalette
	{
		/// <summary>
		/// Returns a platette's color by its index.
		/// </summary>
		/// <param name="index">Palette's Color index.</param>
		/// <returns>Palette's Color.</returns>
		public override Color GetColor(int index)
		{
			// Every series gets the same colour, so fills and line strokes alone tell series
			// apart.
			return Color.Black;
		}

		/// <summary>
		/// Returns a platette's Fill by its index.
		/// </summary>
		/// <param name="index">Palette's Fill index.</param>
		/// <returns>Palette's Fill.</returns>
		public override Fill GetFill(int index)
		{
			Fill result = null;

			Color foreColor = Color.Black;
			Color backColor = Color.White;

			// Ten fills cycle: nine black-on-white hatches, then solid black for index 9. A
			// negative index also gets solid black.
			switch (index % 10)
			{
				case 0:
					result = new HatchFill(foreColor, backColor, HatchStyle.BackwardDiagonal);
					break;
				case 1:
					result = new HatchFill(foreColor, backColor, HatchStyle.DiagonalCross);
					break;
				case 2:
					result = new HatchFill(foreColor, backColor, HatchStyle.ForwardDiagonal);
					break;
				case 3:
					result = new HatchFill(foreColor, backColor, HatchStyle.Percent25);
					break;
				case 4:
					result = new HatchFill(foreColor, backColor, HatchStyle.Percent75);
					break;
				case 5:
					result = new HatchFill(foreColor, backColor, HatchStyle.ZigZag);
					break;
				case 6:
					result = new HatchFill(foreColor, backColor, HatchStyle.LargeCheckerBoard);
					break;
				case 7:
					result = new HatchFill(foreColor, backColor, HatchStyle.Sphere);
					break;
				case 8:
					result = new HatchFill(foreColor, backColor, HatchStyle.Plaid);
					break;
				case 9:
					result = new SolidFill(Color.Black);
					break;
				default:
					result = new SolidFill(Color.Black);
					break;
			}

			return result;
		}
	}
}
