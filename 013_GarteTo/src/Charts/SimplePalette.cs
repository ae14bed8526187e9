/*
 * Gives palettes a line stroke and a marker shape for each series index by cycling through fixed
 * choices: nine line styles and five shapes.
 */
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
	public abstract class SimplePalette : Palette
	{
		// Returns the line stroke for the index.
		public override Stroke GetLineStroke(Color color, double width, int index)
		{
			// Indices 0 to 4 use the short dash settings 5, 2, 1; indices 5 to 8 repeat the
			// patterned styles with longer settings. For example, index 11 gives 11 % 9 = 2, a
			// dotted line. A negative index leaves a negative remainder and so falls to the solid
			// default.
			switch (index % 9)
			{
				case 0:
					return new SimpleStroke(LineStyle.Solid, color, width, 5, 2, 1);
				case 1:
					return new SimpleStroke(LineStyle.Dash, color, width, 5, 2, 1);
				case 2:
					return new SimpleStroke(LineStyle.Dot, color, width, 5, 2, 1);
				case 3:
					return new SimpleStroke(LineStyle.DashDot, color, width, 5, 2, 1);
				case 4:
					return new SimpleStroke(LineStyle.DashDotDot, color, width, 5, 2, 1);
				case 5:
					return new SimpleStroke(LineStyle.Dash, color, width, 10, 4, 1);
				case 6:
					return new SimpleStroke(LineStyle.Dot, color, width, 10, 10, 1);
				case 7:
					return new SimpleStroke(LineStyle.DashDot, color, width, 10, 4, 1);
				case 8:
					return new SimpleStroke(LineStyle.DashDotDot, color, width, 10, 4, 1);
				default:
					return new SimpleStroke(LineStyle.Solid, color, width, 5, 2, 1);
			}
		}

		// Returns the shape for the index.
		public override ShapeBase GetShape(int index)
		{
			// Index 7 gives 7 % 5 = 2, a cross. A negative index leaves a negative remainder and
			// returns null.
			switch (index % 5)
			{
				case 0:
					return new DiamondShape();
				case 1:
					return new TriangleShape();
				case 2:
					return new CrossShape();
				case 3:
					return new StarShape();
				case 4:
					return new EllipseShape();
				default:
					return null;
			}
		}
	}
}
