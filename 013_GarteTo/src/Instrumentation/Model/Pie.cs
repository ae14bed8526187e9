/*
 * Draws a pie wedge by filling it and then outlining it with the start and sweep angles that
 * ArcBase normalizes, while hit testing stays with ArcBase.
 */
using GarteTo.Instrumentation.Model.Design;


using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Drawing;
using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;
using Geometry = GarteTo.Framework.Geometry;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Pie - represents pie-shape
	/// </summary>
	[ToolboxImage(typeof(Pie))]
	[ComVisible(true)]
	public class Pie : ArcBase
	{
		/// <summary>
		/// Passes Bounds.Location and Size directly, without the positive-rectangle step that
		/// ArcBase applies.
		/// </summary>
		protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
		{
			// The fill is drawn first so the outline drawn next stays on top of it.
			args.Stream.FillPie(fill, Bounds.Location, Size,
				StartAngle, SweepAngle);
			args.Stream.DrawPie(stroke, Bounds.Location, Size,
				StartAngle, SweepAngle);
		}
	}
}
