/*
 * Designer for a RingSector that exposes one draggable point, InternalRadiusPoint, for the inner
 * radius. Reading the point gives the middle of the sweep on the inner ellipse: GetPointByAngle
 * shrinks the bounds by InternalRadius about their center, takes the ellipse radius at that angle
 * and rotates the point by the sector's Angle. Writing the point turns the dropped position back
 * into InternalRadius, as a fraction of the outer ellipse's radius at the mid-sweep angle.
 */
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Model;

using GarteTo.Framework.Model.Design;

namespace GarteTo.Instrumentation.Model.Design
{
    [ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
	public class RingSectorDesigner : ArcBaseDesigner
	{
		public RingSector RingSector
		{
			get
			{
				return this.Element as RingSector;
			}
		}

		#region Point Accessors

		[ControlPoint(PointMode.MovePoint, false)]
		public Vector InternalRadiusPoint
		{
			get
			{
				return this.GetPointByAngle(this.RingSector.StartAngle + this.RingSector.SweepAngle / 2d);
			}
			set
			{
				double startAngle = this.RingSector.StartAngle;
				double sweepAngle = this.RingSector.SweepAngle;

				// A negative sweep is made positive, e.g. start 30 and sweep -60 become start -30
				// and sweep 60, so the range test below works.
				if (sweepAngle < 0)
				{
					startAngle += sweepAngle;
					sweepAngle = -sweepAngle;
				}

				double distance = (value - this.RingSector.Bounds.Center).Length;
				double ellipseRadius = GeometryUtilities.GetEllipseRadius(this.RingSector.Bounds, Vector.ToRadians(startAngle + sweepAngle / 2));
				double angle = (Vector.ToDegrees((value - this.RingSector.Bounds.Center).Rotation) + 360) % 360;

				// Outside the sweep the radius drops to zero; e.g. with Angle 0, start 0 and sweep
				// 90, a point at 45 degrees keeps its ratio and one at 180 degrees gives 0.
				if ((angle - this.RingSector.Angle - startAngle + 360) % 360 <= sweepAngle)
					this.RingSector.InternalRadius = distance / ellipseRadius;
				else
					this.RingSector.InternalRadius = 0;
			}
		}

		#endregion

		private Vector GetPointByAngle(double angle)
		{
			VectorRectangle unscaledRectangle = this.RingSector.Bounds;
			VectorRectangle rectangle = new VectorRectangle(
				unscaledRectangle.Center - this.RingSector.Size / 2 * this.RingSector.InternalRadius,
				this.RingSector.Size * this.RingSector.InternalRadius
				);
			VectorRectangle positiveRectangle = rectangle.GetPositiveRectangle();

			double angleRad = Vector.ToRadians(angle);
			double radius = GeometryUtilities.GetEllipseRadius(positiveRectangle, angleRad);

			Vector vector = Vector.FromPolar(radius, angleRad) + positiveRectangle.Center;
			return GeometryUtilities.RotateVector(vector, positiveRectangle.Center, Vector.ToRadians(this.RingSector.Angle));
		}
	}
}
