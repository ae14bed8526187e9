using System;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using System.ComponentModel;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents a circular part of an instrument.
	/// </summary>

	[System.Runtime.InteropServices.ComVisible(true)]
	[Designer(typeof(JointDesigner), typeof(ElementDesigner))]
	[ToolboxImage(typeof(Joint))]
	public class Joint : DockableTrajectoryBase
	{
		private Vector center = Vector.Empty;
		private double radius = 0;
		private double startAngle = 120;
		private double totalAngle = 300;
		private JointDocking dock = JointDocking.None;

		/// <summary>
		/// Gets or sets the center position of the joint.
		/// </summary>
		[Calculable]
		[ControlPoint(PointMode.Move, true)]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "Joint.Center", "The center position of the circle.")]
		[XSerializable]
		public Vector Center
		{
			get { return center; }
			set
			{
				if (center != value)
				{
					center = value;

					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or set the start angle in degrees measured clockwise from the x-axis to the start point of the joint. Initial value 120 degrees.
		/// </summary>
		[Calculable]
		[DefaultValue(120d)]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "Joint.StartAngle", "Determines the angle in degrees measured clockwise from the x-axis to the start point of the joint.")]
		[XSerializable]
		public double StartAngle
		{
			get { return startAngle; }
			set
			{
				// Normalises the angle to the range [0, 360) and rounds it to two decimals. C# %
				// keeps the sign of the dividend, hence the extra + 360 and second %. For example,
				// -30 becomes 330 and 725 becomes 5.
				value = Math.Round((value % 360 + 360) % 360, 2);

				if (startAngle != value)
				{
					startAngle = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the total angle of this joint. Initial value 300 degrees.
		/// </summary>
		[Calculable]
		[DefaultValue(300d)]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "Joint.TotalAngle", "Determines the total angle of the joint.")]
		[XSerializable]
		public double TotalAngle
		{
			get { return totalAngle; }
			set
			{
				// 360 and its multiples reduce to 0, which is mapped back to 360 so they mean a
				// full circle. For example, 370 becomes 10, and a negative sweep keeps its sign.
				value = Math.Round(value % 360, 2);
				value = value == 0 ? 360 : value;

				if (value != totalAngle)
				{
					totalAngle = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the radius of this joint. Initial value 0.
		/// </summary>
		[Calculable]
		[DefaultValue(0d)]
		[Category("Geometry")]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[LocalizableDescription("Instrumentation.Model.Description", "Joint.Radius", "Determines the radius of the circle.")]
		[XSerializable]
		public double Radius
		{
			get { return radius; }
			set
			{
				if (radius != value)
				{
					// Negative radii are stored as their magnitude.
					radius = Math.Abs(value);
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets docking for this element.
		/// </summary>
		[DefaultValue(JointDocking.None)]
		[Category("Behaviour")]
		[LocalizableDescription("Instrumentation.Model.Description", "Joint.Dock", "Determines docking of this element.")]
		[XSerializable]
		public JointDocking Dock
		{
			get { return dock; }
			set
			{
				if (dock != value)
				{
					dock = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// The track lies at this distance from Center.
		/// </summary>
		[Browsable(false)]
		public override double StartDistance
		{
			get { return Radius; }
		}

		/// <summary>
		/// Returns the position of the corresponding portion of a spiral with a given radius.
		/// </summary>
		/// <param name="portion">The portion of the curve.</param>
		/// <param name="radius">The radius of a spiral.</param>
		/// <returns>Returns a percentage radial coordinate of a point of trajectory.</returns>
		public override Vector PercentToPoint(double portion, double radius)
		{
			// Portion 0 is at StartAngle and portion 1 is at StartAngle + TotalAngle. With 120 and
			// 300, portion 0.5 lands at 270 degrees.
			return Center + Vector.FromPolar(
				radius,
				Vector.ToRadians(StartAngle) + Vector.ToRadians(TotalAngle) * portion
				);
		}

		/// <summary>
		///  Returns the percentage of the radial coordinate of a point of trajectory.
		/// </summary>
		/// <param name="point">Specified point.</param>
		/// <returns>Returns the portion of the curve.</returns>
		public override double PointToPercent(Vector point)
		{
			// dist is the vector from the center to the point
			Vector dist = point - Center;
			// phi is the angle between positive x-axis and dist
			double phi = dist.Rotation;

			// Measures the point's angle from StartAngle and then unwraps it by a full turn toward
			// the sweep. With start 120 and total 300, a point at 60 degrees gives portion 1.0 and
			// a point at 90 degrees gives -0.1. Points in the uncovered gap therefore return
			// values outside [0, 1].
			const double round = System.Math.PI * 2;
			double angle = (phi % round + round) % round;
			double startAng = Vector.ToRadians(StartAngle);
			double finishAng = Vector.ToRadians(TotalAngle);
			double fi = angle - startAng;

			if (fi - finishAng / 2 > System.Math.PI)
			{
				fi -= round;
			}
			else if (fi + System.Math.PI < finishAng / 2 && fi + round < startAng + finishAng)
			{
				fi += round;
			}

			return fi / finishAng;
		}

		/// <summary>
		/// Returns bounded box of this element.
		/// </summary>
		/// <returns>Bounded box of this element.</returns>
		public override VectorRectangle GetBoundedBox()
		{
			Vector c = Center;
			// Box of the whole circle, even when TotalAngle covers only part of it.
			return new VectorRectangle(c.X - Radius, Center.Y - Radius, Radius * 2, Radius * 2);
		}

		public override object GetObject(string name)
		{
			// Names are lower-cased before comparison, so any casing matches. Unknown names fall
			// through to the base class.
			if (name.ToLower() == "jointradius")
				return Radius;

			if (name.ToLower() == "jointcenter")
				return Center;

			if (name.ToLower() == "jointtotalangle")
				return TotalAngle;

			if (name.ToLower() == "jointstartangle")
				return StartAngle;

			return base.GetObject(name);
		}

		/// <summary>
		/// Recalculate the element position.
		/// </summary>
		protected override void RecalculatePosition()
		{
			// Without an instrument, or with Dock set to None, Center and Radius stay as the user
			// set them.
			if (Instrument != null && Dock != JointDocking.None)
			{
				// Outside scale elements are subtracted from the radius so that they still fit
				// inside the margins.
				double outsideSize = GetOutsideSize();
				VectorRectangle bounds = Instrument.Bounds;
				VectorRectangle shrinkedBounds = bounds.Shrink(Margins);

				switch (Dock)
				{
					case JointDocking.Center:
						{
							// These setters call Recalculate again, but only when the value
							// actually changes.
							Center = shrinkedBounds.Center;
							// Half of the shorter side, less the outside size. With 200 by 100
							// after margins and an outside size of 10, the radius is 40.
							Radius = Math.Min(shrinkedBounds.Width, shrinkedBounds.Height) / 2 - outsideSize;
						}
						break;

					case JointDocking.Left:
						{
							// Centre on an edge midpoint. The half circle needs the full depth of
							// the rectangle but only half of its other side.
							Center = shrinkedBounds.LeftCenter;
							Radius = Math.Min(shrinkedBounds.Width, shrinkedBounds.Height / 2) - outsideSize;
						}
						break;

					case JointDocking.Right:
						{
							Center = shrinkedBounds.RightCenter;
							Radius = Math.Min(shrinkedBounds.Width, shrinkedBounds.Height / 2) - outsideSize;
						}
						break;

					case JointDocking.Top:
						{
							Center = shrinkedBounds.TopCenter;
							Radius = Math.Min(shrinkedBounds.Width / 2, shrinkedBounds.Height) - outsideSize;
						}
						break;

					case JointDocking.Bottom:
						{
							Center = shrinkedBounds.BottomCenter;
							Radius = Math.Min(shrinkedBounds.Width / 2, shrinkedBounds.Height) - outsideSize;
						}
						break;

					case JointDocking.LeftBottom:
						{
							// Centre on a corner. The quarter circle can use the full length of
							// the shorter side.
							Center = shrinkedBounds.BottomLeft;
							Radius = Math.Min(shrinkedBounds.Width, shrinkedBounds.Height) - outsideSize;
						}
						break;

					case JointDocking.RightBottom:
						{
							Center = shrinkedBounds.BottomRight;
							Radius = Math.Min(shrinkedBounds.Width, shrinkedBounds.Height) - outsideSize;
						}
						break;

					case JointDocking.RightTop:
						{
							Center = shrinkedBounds.TopRight;
							Radius = Math.Min(shrinkedBounds.Width, shrinkedBounds.Height) - outsideSize;
						}
						break;

					case JointDocking.LeftTop:
						{
							Center = shrinkedBounds.TopLeft;
							Radius = Math.Min(shrinkedBounds.Width, shrinkedBounds.Height) - outsideSize;
						}
						break;
				}
			}
		}
	}
}
