using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;



namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents the gear.
	/// </summary>
	/// <alias>BasicIndicators/GearElement</alias>
	/// <group>Instrumentation/Shape</group>
	/// <language>C#</language>
	[ToolboxImage(typeof(Gear))]
	[ComVisible(true)]
	public class Gear : CircularShape
	{
		#region Count

		/// <summary>
		/// Determines count of edges.
		/// </summary>
		/// <category>Geometry</category>
		/// <language>C#</language>
		[DefaultValue(5)]
		[Calculable]
		[XSerializable]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "Gear.Count", "Determines count of edges.")]
		public int Count
		{
			get 
			{
				return count;
			}

			set 
			{
				if (value < 0)
					throw ExceptionBuilder.ArgumentNegative("value");

				if (count != value)
				{
					count = value;
					Invalidate();
				}				
			}
		}

		#endregion
		#region Depth
		/// <summary>
		/// Determines size of an edge.
		/// </summary>
		/// <category>Geometry</category>
		/// <language>C#</language>
		[XSerializable]
		[DefaultValue(20d)]
		[Calculable]
		[Category("Geometry")]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[LocalizableDescription("Instrumentation.Model.Description", "Gear.Depth", "Determines size of an edge.")]
		public double Depth
		{
			get
			{
				return depth;
			}

			set
			{
				if (depth != value)
				{
					depth = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		#endregion
		#region DimensionsRatio
		
		/// <summary>
		/// Determines dimensions ratio.
		/// </summary>
		/// <category>Geometry</category>
		/// <language>C#</language>
		[XSerializable]
		[DefaultValue(1d)]
		[Calculable]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "Gear.DimensionsRatio", "Determines dimensions ratio.")]
		public double DimensionsRatio
		{
			get
			{
				return dimensionsRatio;
			}

			set
			{
				if (dimensionsRatio != value)
				{
					dimensionsRatio = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		#endregion

		private GraphicsPath CreatePath()
		{
			GraphicsPath path = new GraphicsPath();

			VectorRectangle outerCircle = new VectorRectangle(Center.X - Radius, Center.Y - Radius, Radius * 2, Radius * 2);

			path.StartFigure();

			// Each period splits into a tooth arc and a gap in the ratio DimensionsRatio to 1.
			// Count 5 with ratio 1 gives period 72, tooth 36 and gap 36. Ratio 3 gives tooth 54
			// and gap 18.
			double period = 360.0 / Count;
			double edgeAngle = period * DimensionsRatio / (DimensionsRatio + 1);
			double separatorAngle = period - edgeAngle;
			
			// Triangle for one gap: the root point at Radius - Depth on the gap bisector, plus the
			// two outer corners of the gap. Its sides feed Heron's formula for the area S.
			Vector v1c = Vector.FromPolar(Radius - Depth, Vector.ToRadians(separatorAngle / 2));
			Vector v2c = Vector.FromPolar(Radius, Vector.ToRadians(separatorAngle));
			Vector v3c = Vector.FromPolar(Radius, Vector.ToRadians(0));
			
			Vector cD = v3c - v2c;
			double cs = cD.Length;
			Vector bD = v1c - v3c;
			double bs = bD.Length;
			Vector aD = v1c - v2c;
			double a = aD.Length;
			double p = (cs + bs + a) / 2;
			double S = Math.Sqrt(p * (p - cs) * (p - bs) * (p - a));
			// Circumradius a·b·c / (4·S) of that triangle. This is the circle through the root
			// point and both corners, which rounds the gap.
			double r = cs * bs * a / (4 * S);
			// The circumcenter lies on the gap bisector, r beyond the root point, so the rounding
			// circle passes through the root.
			double innerRadius = Radius - Depth + r;
			Vector small_rB = Vector.FromPolar(innerRadius, Vector.ToRadians(separatorAngle / 2));
			
			Vector innerSmallCircleSize = new Vector(r * 2, r * 2);
			
			// Start angle and sweep of the rounding arc, measured for the gap at angle 0. They are
			// shifted per tooth by the tooth's start angle plus edgeAngle.
			Vector pB = v3c - small_rB;
			double toRadB = Vector.ToDegrees(pB.Rotation);
			
			Vector pE = v2c - small_rB;
			double spanB = Vector.ToDegrees(pE.Rotation) - toRadB;
			for (int i = 0; i < Count; i++)
			{
				double edgeStartAngle = Angle + period * i;
				path.AddArc((RectangleF)outerCircle, (float)edgeStartAngle, (float)edgeAngle);
				// The gap center lies at edgeStartAngle + edgeAngle + gap / 2. With Count 5, ratio
				// 1 and Angle 0, tooth 1 starts at 72 and its gap center is at 126.
				Vector small_r = Vector.FromPolar(innerRadius, Vector.ToRadians(edgeStartAngle + (period + edgeAngle) / 2));
				Vector smallCenter = Center + small_r;
				VectorRectangle brect = new VectorRectangle(smallCenter - innerSmallCircleSize / 2, innerSmallCircleSize);
				path.AddArc((RectangleF)brect, (float)(toRadB + edgeStartAngle + edgeAngle), (float)spanB);
				
			}

			path.CloseFigure();

			return path;
		}

		/// <summary>
		/// Paints the shape using the specified painter.
		/// </summary>
		/// <param name="args">The paint arguments of the shape.</param>
		/// <param name="fill">A brush for filling this.</param>
		/// <param name="stroke">A pen for stroking this.</param>
		/// <category>Behaviour</category>
		/// <language>C#</language>
		public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
		{
			// A radius within eps of zero is neither painted nor hit; GetHitTest applies the same
			// check.
			if (Math.Abs(Radius) > eps)
			{
				using (GraphicsPath path = CreatePath())
				{
					args.Stream.FillPath(fill, path, GetBoundedBox());
					args.Stream.DrawGraphicsPath(stroke, path);
				}
			}
		}

		/// <summary>
		/// Returns the value indicating whether the specified point belongs to this element,
		/// i.e. a user clicks on the element with a mouse cursor.
		/// </summary>
		/// <param name="point">The point which should be an end point.</param>
		/// <returns>True if the point is an end point of this hit test element, false otherwise.</returns>
		/// <category>Behaviour</category>
		/// <language>C#</language>
		public override bool GetHitTest(Vector point)
		{
			if (Math.Abs(Radius) > eps)
			{
				using (GraphicsPath path = CreatePath())
					return path.IsVisible((PointF)point);
			}
			else 
				return false;
		}

		/// <summary>
		/// Returns the minimal rectangle which includes this element.
		/// </summary>
		/// <returns>The minimal rectangle which includes this element.</returns>
		/// <category>Behaviour</category>
		/// <language>C#</language>
		public override VectorRectangle GetBoundedBox()
		{
			double small = Math.Max(Radius, Radius - Depth);
			Vector size = new Vector(small * 2, small * 2);
			VectorRectangle rect = new VectorRectangle(Center - size / 2, size);
			return rect;
		}

		#region Variables
		
		private int count = 5;
		private double depth = 20;
		private double dimensionsRatio = 1;
		/// <summary>
		/// Tolerance below which Radius counts as zero in painting and hit testing.
		/// </summary>
		private double eps = 0.001;

		#endregion
	}
}
