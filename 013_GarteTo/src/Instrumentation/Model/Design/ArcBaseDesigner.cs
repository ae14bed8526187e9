using System;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Model.Viewing;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Defines design capabilities for <see cref="GarteTo.Instrumentation.Model.ArcBase"/> element.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class ArcBaseDesigner : RectangleElementDesigner
	{
		/// <summary>
		/// Gets the designed arc element.
		/// </summary>
		public ArcBase ArcBase
		{
			get
			{
				return Rectangle as ArcBase;
			}
		}

		/// <summary>
		/// Gets global point by angle. Then angle is global angle.
		/// </summary>
		/// <param name="angle">Global angle of point to get.</param>
		/// <returns>Point for this angle.</returns>
		private Vector GetPointByAngle(double angle)
		{
			// The angle is in the element's own frame. The point lies on the ellipse inscribed in
			// Bounds and is then rotated by the element's Angle.
			double radian = Vector.ToRadians(angle);
			double d = GeometryUtilities.GetEllipseRadius(Bounds, radian);
			Vector relativePoint = Vector.FromPolar(d, radian);
			Vector height = relativePoint + Bounds.Center;
			return GeometryUtilities.RotateVector(height, Bounds.Center, 
				Vector.ToRadians(ArcBase.Angle));
		}
		
		/// <summary>
		/// Gets and sets the start angle which is always east-based. 
		/// </summary>
		[ControlPoint(PointMode.RotatePoint, false)]
		public Vector StartAnglePoint
		{
			get
			{
				return GetPointByAngle(ArcBase.StartAngle);
			}
			set
			{
				// Read before StartAngle changes, so the end of the arc stays where it was.
				double oldEndAngle = ArcBase.StartAngle + ArcBase.SweepAngle;
				// Removes the element's rotation so the angle is measured in the element's own
				// frame.
				Vector v = GeometryUtilities.RotateVector(value, Bounds.Center, Vector.ToRadians(-ArcBase.Angle));
				ArcBase.StartAngle = Vector.ToDegrees((v - Bounds.Center).Rotation);
				ArcBase.SweepAngle = GetTotalAngle(ArcBase.SweepAngle, oldEndAngle - ArcBase.StartAngle);
			}
		}

		/// <summary>
		/// Gets and sets the end angle which is always east-based. 
		/// </summary>
		[ControlPoint(PointMode.RotatePoint, false)]
		
		public Vector EndAnglePoint
		{
			get
			{
				return GetPointByAngle(ArcBase.StartAngle + ArcBase.SweepAngle);
			}
			set
			{
				Vector v = GeometryUtilities.RotateVector(value, Bounds.Center, Vector.ToRadians(-ArcBase.Angle));
				ArcBase.SweepAngle = GetTotalAngle(ArcBase.SweepAngle, 
					Vector.ToDegrees((v - Bounds.Center).Rotation) - ArcBase.StartAngle);
			}
		}

		/// <summary>
		/// Returns totol angle: [0,360] or [-359, 0].
		/// </summary>
		/// <param name="oldTotalAngle">Previous total angle.</param>
		/// <param name="totalAngle">New total angle.</param>
		/// <returns>Correct total angle.</returns>
		private double GetTotalAngle(double oldTotalAngle, double totalAngle)
		{
			// Picks totalAngle or totalAngle shifted 360 toward the old value, whichever is
			// closer, so crossing the ±180 wrap does not flip the arc. With old 170 and new -185,
			// d is -355, and -185 + 360 = 175 is closer. A tie takes the shifted value.
			double d = totalAngle - oldTotalAngle;
			double sign = 360 * Math.Sign(-d);
			return Math.Abs(d) < Math.Abs(d + sign) ? totalAngle : totalAngle + sign;
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		public override void InitNew()
		{
			base.InitNew ();
			// Sets the initial arc for a new element, after the base defaults.
			ArcBase.StartAngle = 45f;
			ArcBase.SweepAngle = 145f;
		}
	}
}
