using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model.Drawing;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// The element for representing of numeric values on torus.
	/// </summary>
	[Designer(typeof(GarteTo.Instrumentation.Model.Design.RangedLevelDesigner), typeof(ElementDesigner))]
	[ToolboxImage(typeof(RangedLevel))]
	[ComVisible(true)]
	public class RangedLevel : LevelBase
	{
		private AlignmentMode alignmentMode;
		/// <summary>
		/// Alignment mode for this element.
		/// </summary>
		[XSerializable]
		[LocalizableDescription("Instrumentation.Model.Description", "RangedLevel.AlignmentMode",
				"Indicates mode used to display the RangedLevel.")]
		[Category("Appearance")]
		[DefaultValue(AlignmentMode.Far)]
		public AlignmentMode AlignmentMode
		{
			get { return alignmentMode; }
			set
			{
				if (alignmentMode != value)
				{
					alignmentMode = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Always null for RangedLevel objects.
		/// </summary>
		[Browsable(false)]
		public Colorizer Colorizer { get { return null; } set {} }

		/// <summary>
		/// The start width for RangedLevel.
		/// </summary>
		private double startWidth = 0;
		[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.MeasuredDoubleConverter))]
		[XSerializable]
		[DefaultValue(0.0)]
		[Calculable]
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description", "RangedLevel.StartWidth",
				 "The start width for RangedLevel.")]
		public double StartWidth
		{
			get { return startWidth; }
			set
			{
				if (startWidth != value)
				{
					startWidth = value;
					// Width changes go through Recalculate before repainting, while alignment
					// changes only repaint.
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// The end width for RangedLevel.
		/// </summary>
		private double endWidth = 20;
		[XSerializable]
		[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.MeasuredDoubleConverter))]
		[DefaultValue(20.0)]
		[Calculable]
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description", "RangedLevel.EndWidth",
				 "The end width for RangedLevel.")]
		public double EndWidth
		{
			get { return endWidth; }
			set
			{
				if (endWidth != value)
				{
					endWidth = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets the size of RangedLevel element.
		/// </summary>
		/// <returns>The size of object.</returns>
		public override double GetSize()
		{
			// Negative widths count by their magnitude.
			return Math.Max(Math.Abs(StartWidth), Math.Abs(EndWidth));
		}

		/// <summary>
		/// Picks how many sample points each long edge of the outline gets, scaled by how far
		/// Distance is from 500. Distance 1000 gives 100, 100 gives 250, 25 gives 1000, and
		/// anything within 0.01 of zero gives 50.
		/// </summary>
		private int GetPathDivisions()
		{
			int minDivisions = 50;
			double max = Math.Max(500, Distance);
			double min = Math.Min(500, Distance);
			if (Math.Abs(min) < 0.01)
				return minDivisions;
			return (int) Math.Abs(minDivisions * max / min);
		}

		/// <summary>
		/// This method calculate distance with consider of AlignmentMode.
		/// </summary>
		/// <param name="value">Value for calculating the width or distance.</param>
		/// <param name="direction">Upper or lower path</param>
		/// <returns>Distance with consider of AlignmentMode.</returns>
		private double GetDistance(double value, int direction,
				double min, double widthMin, double max, double widthMax)
		{
			switch(AlignmentMode)
			{
				case AlignmentMode.Far:
					return direction == 1 ? 
						Distance : Distance + GetWidthByValue(min, widthMin, max, widthMax, value);
				case AlignmentMode.Center:
					return Distance + GetWidthByValue(min, widthMin, max, widthMax, value) * direction / 2;
				case AlignmentMode.Near:
					return direction == -1 ?
						Distance : Distance - GetWidthByValue(min, widthMin, max, widthMax, value);
			}
			return Distance;
		}

		/// <summary>
		/// This method returns the graphics path of level.
		/// </summary>
		/// <param name="scale">The delegate for the scale object.</param>
		/// <param name="startWidth">This value of level width in minimum point.</param>
		/// <param name="endWidth">This value of level width in maximum point.</param>
		/// <returns>The graphics path constructed.</returns>
		private GraphicsPath GetGraphicsPath(IScale scale, double min, double max, double startWidth, double endWidth)
		{
			// Builds one closed outline: the direction 1 edge from min to max, then the direction
			// -1 edge from max back to min.
			int divisions = GetPathDivisions();
			// Dividing by divisions - 1 puts the last sample exactly on max.
			double step = (max - min) / (divisions - 1);
			PointF[] path = new PointF[divisions];
			for (int i = 0; i < divisions; i++)
			{
				double v = min + step * i;
				double d = GetDistance(v, 1, min, startWidth, max, endWidth);
				path[i] = (PointF)scale.ValueToPoint(v, d);
			}
			GraphicsPath result = new GraphicsPath();
			result.AddLines(path);
			// The first edge's end points are kept here because the array is overwritten for the
			// second edge.
			Vector v1 = (Vector)path[0];
			Vector v2 = (Vector)path[path.Length - 1];
			// The second edge is stored in reverse so the outline runs as a single loop.
			for (int i = divisions - 1; i >= 0; i--)
			{
				double v = min + step * i;
				double d = GetDistance(v, -1, min, startWidth, max, endWidth);
				path[divisions - 1 - i] = (PointF)scale.ValueToPoint(v, d);
			}
			// Joins the two edges at the max end, and the closing line below joins them at the min
			// end.
			result.AddLine((PointF)v2, path[0]);
			result.AddLines(path);
			result.AddLine(path[path.Length - 1], (PointF)v1);
			return result;
		}

		/// <summary>
		/// Method called from OnPaint procedures used to draw <see cref="GarteTo.Instrumentation.Model.RangedLevel">RangedLevel</see> object.
		/// </summary>
		/// <param name="args">Object containing arguments of this method.</param>
		/// <param name="fill">Instance of class Fill to specify interior paint.</param>
		/// <param name="stroke">Instance of class Stroke to specify contour paint.</param>
		public override void OnPaint(GarteTo.Framework.Model.PaintArguments args, Fill fill, Stroke stroke)
		{
			IScale scale = Scale as IScale;
			if (scale != null)
			{
				double min = GetMinValue();
				double max = GetMaxValue();
				// Nothing is drawn when the value is at or below min.
				double v = GetSmartValue(Value, max);
				if (v > min)
					DrawLevel(scale, min, max, v, args.Stream, fill, stroke);
			}
		}

		/// <summary>
		/// Draws the object using specified graphics.
		/// </summary>
		/// <param name="args">The arguments object contains arguments of this method.</param>
		public override void OnPaint(GarteTo.Framework.Model.PaintArguments args)
		{
			OnPaint(args, CreateFill(), Stroke);
		}

		/// <summary>
		/// Linear width along the scale; max must differ from min. With min 0, max 100, widths 0
		/// and 20, v 25 gives 5.
		/// </summary>
		private double GetWidthByValue(double min, double widthMin, double max, double widthMax, double v)
		{
			return widthMin + (v - min) / (max - min) * (widthMax - widthMin);
		}
		
		/// <summary>
		/// Draws <see cref="GarteTo.Instrumentation.Model.RangedLevel">RangedLevel</see> object.
		/// </summary>
		/// <param name="scale">Object of Scale class, used to calculate plotted value.</param>
		/// <param name="v">Value for plotting.</param>
		/// <param name="stream">Stream for output.</param>
		private void DrawLevel(IScale scale, double min, double max, double v, GraphicStream stream, Fill fill, Stroke stroke)
		{
			// The width at the current value is taken from the full-range taper, so a partly
			// filled level has the same edges as a full one.
			double endWidth = GetWidthByValue(min, StartWidth, max, EndWidth, v);
			// The path ends at the value, not at max.
			using (GraphicsPath path = GetGraphicsPath(scale, min, v, StartWidth, endWidth))
			{
				// Fill first, then division lines, then the outline, so the stroke ends up on top.
				stream.FillPath(fill, path, GetBoundedBox());
				DrawDivisions(scale, min, max, v, stream);
				stream.DrawGraphicsPath(stroke, path);
			}
		}

		/// <summary>
		/// Draws divisions of <see cref="GarteTo.Instrumentation.Model.RangedLevel">RangedLevel</see> object.
		/// </summary>
		/// <param name="scale">Object of Scale class, used to calculate plotted value.</param>
		/// <param name="v">The value to division draw.</param>
		/// <param name="stream">Stream for output.</param>
		private void DrawDivisions(IScale scale, double min, double max, double v, GraphicStream stream)
		{
			// Lines go at interior points only. With min 0, max 100 and Divisions 4 they fall at
			// 25, 50 and 75, and with value 60 only 25 and 50 are drawn.
			double step = (max - min) / Divisions;
			for (int i = 1; i < Divisions; i++)
			{
				double divValue = min + step * i;
				if (divValue >= v)
					return;
				// This uses the full-range widths, which give the same edges as the path because
				// the taper is linear.
				double d = GetDistance(divValue, 1, min, StartWidth, max, EndWidth);
				Vector p1 = scale.ValueToPoint(divValue, d);
				d = GetDistance(divValue, -1, min, StartWidth, max, EndWidth);
				Vector p2 = scale.ValueToPoint(divValue, d);
				stream.DrawLine(DivisionsStroke, p1, p2);
			}
		}

		/// <summary>
		/// An explicit Fill wins. Otherwise a gradient is built from the nearest ITrajectory
		/// ancestor of the scale. Without such an ancestor the result is null.
		/// </summary>
		private Fill CreateFill()
		{
			Fill fill = Fill;
			if (fill == null)
			{
                Composite cmp = Scale as Composite;
                while (cmp != null && !(cmp is ITrajectory))
                    cmp = cmp.Parent as Composite;
				if (cmp != null)
				{
					GradientColorCollection gradientColors = null;
					if (cmp is Joint)
					{
						ConicalFill cFill = new ConicalFill();
						gradientColors = cFill.Colors;
						Joint joint = (Joint)cmp;
						double min = GetMinValue();
						double max = GetMaxValue();
						double startAngle = joint.StartAngle + joint.TotalAngle * Scale.ValueToPercent(min);
						double endAngle = joint.StartAngle + joint.TotalAngle * Scale.ValueToPercent(max);
						if (Distance < 0)
							cFill.StartAngle = startAngle - 180;
						else
							cFill.StartAngle = startAngle;
						// The sweep covers min to max on the joint. StartAngle 90 and TotalAngle
						// 180 over the whole scale give a sweep of 180.
						cFill.TotalAngle = endAngle - startAngle;
						fill = cFill;
					}
					else
					{
						Guide guide = cmp as Guide;
						MultiGradientFill mFill = new MultiGradientFill();
						mFill.Angle = Vector.ToDegrees((guide.EndPoint - guide.StartPoint).Rotation);
						gradientColors = mFill.Colors;
						fill = mFill;
					}
					// Sections keep collection order, and StartColor and EndColor are pinned at
					// positions 0 and 1.
					foreach (ColorSection cs in Colors)
						gradientColors.Add(new GradientColor(cs.Color, cs.Portion));
					gradientColors.Add(new GradientColor(StartColor, 0));
					gradientColors.Add(new GradientColor(EndColor, 1));
				}
			}
			return fill;
		}

		/// <summary>
		/// This method returns <b>true</b> if the object hits point, otherrwise it will be <b>false</b>.
		/// </summary>
		/// <param name="point">The vector with point coordinates.</param>
		/// <returns>This method returns <b>true</b> if the object hits point, otherrwise it will be <b>false</b>.</returns>
		public override bool GetHitTest(Vector point)
		{
			// Hits use the same outline as drawing, so a value at or below min never hits.
			IScale scale = Scale as IScale;
			if (scale != null)
			{
				double min = GetMinValue();
				double max = GetMaxValue();
				double v = GetSmartValue(Value, max);
				if (v > min)
				{
					double endWidth = StartWidth + (v - min) / (max - min) * (EndWidth - StartWidth);
					using (GraphicsPath path = GetGraphicsPath(scale, min, v, StartWidth, endWidth))
						return path.IsVisible((PointF)point);
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the rectangle bounding the RangedLevel object.
		/// </summary>
		/// <returns>The rectangle bounding the RangedLevel object.</returns>
		public override VectorRectangle GetBoundedBox()
		{
            // For a Guide the box is the path's bounds. For other trajectories it is a square of
            // side 2 × (GetSize() + |Distance|) centred on the value's point, so widths 0 and 20
            // at Distance 100 give 240. A Guide whose value is at or below min gets Empty.
            Composite cmp = Scale as Composite;
            while (cmp != null && !(cmp is ITrajectory))
                cmp = cmp.Parent as Composite;
			if (cmp != null)
			{
				double max = GetMaxValue();
				double v = GetSmartValue(Value, max);
				if (cmp is Guide)
				{
					double min = GetMinValue();
					if (v > min)
					{
						double endWidth = StartWidth + (v - min) / (max - min) * (EndWidth - StartWidth);
						using (GraphicsPath path = GetGraphicsPath(Scale, GetMinValue(), max, StartWidth, endWidth))
							return (VectorRectangle)path.GetBounds();
					}
				}
				else
				{
					VectorRectangle rect = new VectorRectangle();
					double size = GetSize() + Math.Abs(Distance);
					rect.Size = new Vector(size * 2, size * 2);
					rect.Location = Scale.ValueToPoint(v, 0) - rect.Size / 2;
					return rect;
				}
			}
			return VectorRectangle.Empty;
		}

	}
}
