/*
 * Draws and hit-tests an elliptic segment: the region of the element's ellipse cut off by the
 * chord joining the arc's start and finish points. DrawContent closes the arc with that chord.
 * GetHitTest combines the base arc test with a test against the triangle formed by the two
 * endpoints and the center.
 */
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
	[GarteTo.Framework.Drawing.ToolboxImage(typeof(TruncatedEllipse))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class TruncatedEllipse : ArcBase
	{
		protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
		{
			using (var path = new GraphicsPath())
			{
				VectorRectangle rect = Bounds;
				VectorRectangle vrBounds = new VectorRectangle(rect.Location, Size);
				
				var deflatedRectangle = vrBounds.GetPositiveRectangle();
				var startRadians = Vector.ToRadians(StartAngle);
				// Despite the name, this is the finish angle in radians (StartAngle + SweepAngle),
				// not the sweep.
				var sweepRadians = Vector.ToRadians(StartAngle + SweepAngle);
				var startPolarVector = Vector.FromPolar(GeometryUtilities.GetEllipseRadius(Bounds, startRadians), startRadians);
				var startPoint = startPolarVector + Bounds.Center;
				var finishPolarVector = Vector.FromPolar(GeometryUtilities.GetEllipseRadius(Bounds, sweepRadians), sweepRadians);
				var finishPoint = finishPolarVector + Bounds.Center;

				path.AddArc(deflatedRectangle, (float)StartAngle, (float)SweepAngle);
				// The filled region is bounded by the arc and the chord between its two endpoints.
				path.AddLine(startPoint, finishPoint);

				args.Stream.FillPath(fill, path);
				args.Stream.DrawGraphicsPath(stroke, path);
			}
		}
		
		public override bool GetHitTest(Vector point)
		{
			var startRadians = Vector.ToRadians(StartAngle);
			var sweepRadians = Vector.ToRadians(StartAngle + SweepAngle);
			var startPolarVector = Vector.FromPolar(GeometryUtilities.GetEllipseRadius(Bounds, startRadians), startRadians);
			var startPoint = startPolarVector + Bounds.Center;
			var finishPolarVector = Vector.FromPolar(GeometryUtilities.GetEllipseRadius(Bounds, sweepRadians), sweepRadians);
			var finishPoint = finishPolarVector + Bounds.Center;
			var centerPoint = Center;

			// Undoes the element's rotation so the point can be compared with the unrotated
			// endpoints.
			var rotatedPoint = GeometryUtilities.RotateVector(point, Center, Vector.ToRadians(-Angle));
			var isPointInTri = GeometryUtilities.IsIncludePoint(new[] {startPoint, centerPoint, finishPoint}, rotatedPoint);
			
			// A segment is the sector minus the center triangle when the sweep is under 180
			// degrees either way, and the sector plus that triangle otherwise. For example sweep
			// 90 removes the triangle and sweep 270 adds it.
			if (SweepAngle > -180 && SweepAngle < 180)
			{
				
				return base.GetHitTest(rotatedPoint) && !isPointInTri;
			}

			// Sweeps of 180 degrees or more land here, where a point inside the triangle counts as
			// a hit even if the base test rejects it.
			return base.GetHitTest(rotatedPoint) || isPointInTri;
		}
	}
}
