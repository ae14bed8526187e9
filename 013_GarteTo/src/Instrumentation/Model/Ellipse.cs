using System.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GraphicsPath = System.Drawing.Drawing2D.GraphicsPath;
using GarteTo.Framework.Licensing;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents the Ellipse.
	/// </summary>
	[GarteTo.Framework.Drawing.ToolboxImage(typeof(Ellipse))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Ellipse : RectangleElement
	{
		#region Draw methods

		/// <summary>
		/// Draw the element.
		/// </summary>
		/// <param name="args">Arguments for paint.</param>
		/// <param name="fill">The <see cref="GarteTo.Framework.Drawing.Fill"/> for drawing the element.</param>
		/// <param name="stroke">The <see cref="GarteTo.Framework.Drawing.Stroke"/> for drawing the borders.</param>
		protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
		{
			args.Stream.FillEllipse(fill, Bounds);
			args.Stream.DrawEllipse(stroke, Bounds);
		}
		
		
		/// <summary>
		/// Performs the hit-testing of the element.
		/// </summary>
		/// <param name="point">The point for hit-testing.</param>
		/// <seealso cref="Selected"/>
		public override bool GetHitTest(Vector point)
		{
			double dx = Size.Width/2;
			double dy = Size.Height/2;
			// The point is turned back by -Angle and taken relative to the centre, so the ellipse
			// equation can use unrotated axes.
			var position = GeometryUtilities.RotateVector(point, Bounds.Center, Vector.ToRadians(-Angle)) - Bounds.Center;
			// Standard ellipse test, e.g. Size 200x100 and offset 50,25 give 0.25 + 0.25 = 0.5, a
			// hit; a zero width or height gives infinity or NaN, which never hits.
			var ellipseEval = position.X*position.X/dx/dx + position.Y*position.Y/dy/dy;
			return ellipseEval <= 1d;
		}
		#endregion
	}
}
