/*
 * Draws and hit-tests a ring sector: the part of an arc's elliptic sector outside a smaller
 * concentric ellipse whose size is a fraction of the outer one. InternalRadius holds that
 * fraction, clamped to 0..1. DrawContent builds one closed outline from the outer arc, a radial
 * edge, the inner arc run backwards and the other radial edge. GetHitTest accepts points that pass
 * the base arc test and fall outside a slightly enlarged inner ellipse.
 */
using System;
using System.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GraphicsPath = System.Drawing.Drawing2D.GraphicsPath;
using System.ComponentModel;
using GarteTo.Framework.Licensing;
using GarteTo.Framework.Serialization;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents the ring sector.
	/// </summary>
	[GarteTo.Framework.Drawing.ToolboxImage(typeof(RingSector))]
    [Designer(typeof(GarteTo.Instrumentation.Model.Design.RingSectorDesigner), typeof(GarteTo.Framework.Model.Design.ElementDesigner))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class RingSector : ArcBase
	{
		#region Variables

		/// <summary>
		/// Fraction of the outer size used for the inner ellipse; 0.5 puts the inner edge halfway
		/// from the center to the outer edge.
		/// </summary>
		private double internalRadius = 0.5;

		#endregion

		#region Properties

		/// <summary>
		/// Determines the internal radius of the ring.
		/// </summary>
		[LocalizableDescription("Instrumentation.Model.Description", "RingSector.InternalRadius", "Determines the internal radius of the ring.")]
		[Category("Geometry")]
		[DefaultValue(0.5d)]
		[XSerializable]
		[Calculable]
		public double InternalRadius
		{
			get { return internalRadius; }
			set
			{
				// Clamps the input, so 1.3 becomes 1 and -0.2 becomes 0. At 0 the inner ellipse
				// shrinks to the center point.
				value = value > 1d ? 1d : value < 0d ? 0d : value;
				if (internalRadius != value)
				{
					internalRadius = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		#endregion

		#region Draw methods

		/// <summary>
		/// Draw the element.
		/// </summary>
		/// <param name="args">Arguments for paint.</param>
		/// <param name="fill">The <see cref="GarteTo.Framework.Drawing.Fill"/> for drawing the element.</param>
		/// <param name="stroke">The <see cref="GarteTo.Framework.Drawing.Stroke"/> for drawing the borders.</param>
		protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
		{
			var startAngleR = Vector.ToRadians(StartAngle);
			var finishAngleR = Vector.ToRadians(StartAngle + SweepAngle);
			// Radius of the bounding ellipse along each edge angle; the inner edge points lie on
			// the same rays, scaled by InternalRadius.
			var startRadius = GeometryUtilities.GetEllipseRadius(Bounds, startAngleR);
			var finishRadius = GeometryUtilities.GetEllipseRadius(Bounds, finishAngleR);
			var startPointExternal = Vector.FromPolar(startRadius, startAngleR) + Bounds.Center;
			var finishPointExternal = Vector.FromPolar(finishRadius, finishAngleR) + Bounds.Center;
			var startPointInternal = Bounds.Center + Vector.FromPolar(startRadius * InternalRadius, startAngleR);
			var finishPointInternal = Bounds.Center + Vector.FromPolar(finishRadius * InternalRadius, finishAngleR);
			var path = new GraphicsPath();
			VectorRectangle rect = Bounds;
			VectorRectangle vrBounds = new VectorRectangle(rect.Location, Size);

			var deflatedRectangle = vrBounds.GetPositiveRectangle();
			path.AddArc(deflatedRectangle, (float) StartAngle, (float) SweepAngle);
			path.AddLine(finishPointExternal, finishPointInternal);
			// The inner ellipse is centered on Bounds.Center with Size scaled by InternalRadius,
			// e.g. a 200x100 element at 0.5 gives a 100x50 rectangle starting 50,25 before the
			// center.
			deflatedRectangle = new VectorRectangle(Bounds.Center - Size/2 * InternalRadius, Size * InternalRadius).GetPositiveRectangle();
			// At InternalRadius 0 the inner rectangle has no size and the arc is skipped, so the
			// two radial lines meet at the center and the shape becomes a pie slice.
			if (deflatedRectangle.Size.Width != 0 && deflatedRectangle.Size.Height != 0)
			{
				// The negative sweep traces the inner arc from the finish angle back to the start,
				// keeping the outline one continuous loop.
				path.AddArc(deflatedRectangle, (float) StartAngle + (float) SweepAngle, -(float) SweepAngle);
			}
			path.AddLine(startPointInternal, startPointExternal);

			args.Stream.FillPath(fill, path);
			args.Stream.DrawGraphicsPath(stroke, path);
		}
		
		
		/// <summary>
		/// Performs the hit-testing of the element.
		/// </summary>
		/// <param name="point">The point for hit-testing.</param>
		/// <returns>true if the hit-test is true (there is a hit); otherwise false.</returns>
		/// <seealso cref="Selected"/>
		public override bool GetHitTest(Vector point)
		{
			// The tolerance is at least 5 units and widens to half the stroke width plus one for
			// thick strokes, e.g. width 12 gives 7.
			double epsilon = 5;
			if (Stroke != null)
				epsilon = Math.Max(epsilon, Stroke.Width/2 + 1);
			// The tolerance is added before scaling, so the excluded ellipse is slightly larger
			// than the drawn one, e.g. width 200, epsilon 5 and radius 0.5 give dx 52.5 against a
			// drawn 50.
			double dx = (Size.Width/2 + epsilon) * InternalRadius;
			double dy = (Size.Height/2 + epsilon) * InternalRadius;
			// Undoes the element's rotation and moves the origin to the center so the axis-aligned
			// ellipse equation applies.
			var position = GeometryUtilities.RotateVector(point, Bounds.Center, Vector.ToRadians(-Angle)) - Bounds.Center;
			var ellipseEval = position.X*position.X/dx/dx + position.Y*position.Y/dy/dy;
			// A hit needs the base arc test to pass and the point to lie strictly outside the
			// inner ellipse, meaning a value above 1.
			return base.GetHitTest(point) && !(ellipseEval <= 1d);
		}
		#endregion
	}
}
