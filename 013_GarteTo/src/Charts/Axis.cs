/*
 * Implements one chart axis: it maps data values to positions along a line inside a chart area and
 * back, positions that line, and draws it with an optional arrow. Value bounds come from the
 * parent area's data, cached in the bounds field and widened by the Auto, Percent or Constant
 * rules of MinValue and MaxValue. The screen line is placed at the bottom or left of the painting
 * area, or where the perpendicular axis maps CrossValue. Its logical end is pulled back by
 * AxisIndent, and value-to-point conversion runs from StartPoint to that logical end. Calculate
 * repositions the axis and stacks its scale elements unless a BeginInit/EndInit block is open.
 * Most property setters ask the parent area to recalculate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using GarteTo.Framework;
using GarteTo.Instrumentation.Model;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Drawing;
using GarteTo.Instrumentation.Model.Drawing;
using System.Collections;

namespace GarteTo.Charts
{
    /// <summary>
    /// Represents axis on a chart.
    /// Axis can be <b>X</b> or <b>Y</b> cause it determines one <see cref="AxisDirection"/>.
    /// Provides <see cref="IScale"/> implementation.
    /// </summary>
	[
	System.ComponentModel.Designer(typeof(GarteTo.Charts.Design.AxisDesigner), typeof(GarteTo.Framework.Model.Design.ElementDesigner)),	
	Framework.Drawing.ToolboxImage(typeof(Axis))
	]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Axis : ChartComposite, IScale, System.ComponentModel.ISupportInitialize
	{
		#region private members
        /// <summary>
        /// Null whenever the parent is not a ChartArea; every method that needs the area checks for
        /// null and falls back to a default or does nothing.
        /// </summary>
        ChartArea ChartArea
        {
            get { return Parent as ChartArea; }
        }        
		AxisDirection	direction;
		Vector			startPoint;
		Vector			endPoint;
		SmartValue		maxValue = SmartValue.Auto;
		SmartValue		minValue = SmartValue.Auto;
		Colorizer		colorizer;
		AxisArrow		arrow;
		bool			reverse;
		bool			startFromZero = true;
		SmartValue		crossValue = SmartValue.Auto;
		/// <summary>
		/// Scale end used by value/point conversion, recomputed from AxisIndent each time
		/// AxisStartPoint or AxisEndPoint is assigned.
		/// </summary>
		Vector			logicalEndPoint = Vector.Empty;
		Margins			margins = Margins.Empty;
		bool			isDiscrete = false;
		Axis			perpendicularAxis;
		/// <summary>
		/// Cache of the data range from the chart area, widened to include zero when StartFromZero
		/// is set; filled by CalculateAutoBounds and read by GetBound.
		/// </summary>
		Bounds			bounds = Bounds.Empty;
		SmartValue		axisIndent = SmartValue.Auto;
		/// <summary>
		/// Lazily filled cache for GetValueByQualitativeArgument, cleared only by ResetAxis.
		/// </summary>
		ArrayList		qualitativeArguments;
		#endregion

        /// <summary>
        /// Nesting depth of BeginInit calls; while above zero Calculate skips placing the axis and
        /// aligning its scale elements.
        /// </summary>
        int initCounter = 0;

        /// <summary>
        /// Determines axis direction.
        /// </summary>
		[
		Category("Geometry"),
        XSerializable,
		LocalizableDescription("Charts.Description", "Axis.Direction", "Determines axis direction."),
        System.ComponentModel.DefaultValue(AxisDirection.X)
		]
		public AxisDirection Direction
		{
			get { return direction; }
			set
			{
				if (Direction != value)
				{
					direction = value;
					// Direction changes which coordinate the axis occupies, so the whole chart
					// area is recalculated rather than only repainted.
					ResetCharts();
				}
			}
		}
        
        /// <summary>
        /// Determines <see cref="Vector"/> for axis start point.
        /// </summary>
		[
		LocalizableDescription("Charts.Description", "Axis.StartPoint", "Indicates axis start point."),
		System.ComponentModel.Browsable(false)
		]        
		public Vector StartPoint
		{
			get
			{
				// With Reverse set, the stored start and end are swapped, so StartPoint is always
				// the low end of the scale and EndPoint the high end, where the arrow is drawn.
				return !Reverse ? startPoint : endPoint;
			}
		}

        /// <summary>
        /// Determines <see cref="Vector"/> for axis end point.
        /// </summary>
		[
		LocalizableDescription("Charts.Description", "Axis.EndPoint", "Indicates axis end point."),
		System.ComponentModel.Browsable(false)
		]        
		public Vector EndPoint
		{
			get
			{
				return !Reverse ? endPoint : startPoint;
			}
		}

		Vector AxisStartPoint
		{
			get	{ return startPoint; }
			set
			{
				// Uses the reverse-aware EndPoint and StartPoint, so while a start and end pair is
				// being assigned the first recomputation can see the old other point; the last
				// assignment leaves logicalEndPoint consistent.
				startPoint = value;
				logicalEndPoint = GetLogicalEndPoint();
				ResetCharts();
			}
		}

		Vector AxisEndPoint
		{
			get { return endPoint; }
			set
			{
				endPoint = value;
                logicalEndPoint = GetLogicalEndPoint();
				ResetCharts();
			}
		}

        /// <summary>
        /// Determines axis elements coloring.
        /// </summary>
		[
		Category("Appearance"),
		LocalizableDescription("Charts.Description", "Axis.Colorizer", "Determines axis elements coloring."),
        XSerializable,
        System.ComponentModel.DefaultValue(null)
		]
		public Colorizer Colorizer
		{
			get { return colorizer; }
			set
			{
				if (colorizer != value)
				{
					colorizer = value;
					// Coloring affects only appearance, so a repaint is enough and no
					// recalculation is requested.
					Invalidate();
				}
			}
		}

        /// <summary>
        /// Determines axis minimum value.
        /// </summary>
		[LocalizableDescription("Charts.Description", "Axis.Minimum", "Determines axis minimum value.")]
		double IScale.Minimum
		{
			get
			{
				// Example with cached bounds 0..100: Constant 3 gives 3, Percent 10 gives 0 + 100
				// * 0.1 = 10, and Auto gives 0 + 100 * -0.05 = -5, leaving a 5% margin below the
				// data.
				switch(MinValue.Kind)
				{
					case SmartValueKind.Constant:
						return MinValue.Value;
					case SmartValueKind.Percent:
						return GetBound(MinValue.Value / 100.0);
					case SmartValueKind.Auto:
						return GetBound(-0.05);
				}
				// Reached only for a SmartValueKind not handled above.
				return 0;
			}
			set { MinValue = new SmartValue(value); }
		}

        /// <summary>
        /// Determines axis maximum value.
        /// </summary>
		[LocalizableDescription("Charts.Description", "Axis.Maximum", "Determines axis maximum value.")]
		double IScale.Maximum
		{
			get
			{
				// Example with cached bounds 0..100: Auto gives 0 + 100 * 1.05 = 105, so together
				// with the Auto minimum the measured range is -5..105.
				switch(MaxValue.Kind)
				{
					case SmartValueKind.Constant:
						return MaxValue.Value;
					case SmartValueKind.Percent:
						return GetBound(MaxValue.Value / 100.0);
					case SmartValueKind.Auto:
						return GetBound(1.05);
				}
				return 0;
			}
			set { MaxValue = new SmartValue(value); }
        }

        /// <summary>
        /// Determines axis maximum value.
        /// </summary>
		[
		Category("Data"),
		TypeConverter(typeof(SmartValueAxisMaxValueConverter)),
		LocalizableDescription("Charts.Description", "Axis.MaxValue", "Determines axis maximum value."),
		XSerializable, Calculable,
        System.ComponentModel.DefaultValue(typeof (SmartValue), "Auto"),
		]
		public SmartValue MaxValue
		{
			get { return maxValue; }
			set
			{
				if (maxValue != value)
				{
					maxValue = value;
					// Besides recalculating the area, the scale elements drop their measurements
					// because tick positions and labels depend on the range.
					ResetCharts();
					ResetIScaleElements();
				}
			}
		}

        /// <summary>
        /// Determines the axis minimum value.
        /// </summary>
		[
		Category("Data"),
		TypeConverter(typeof(SmartValueAxisMinValueConverter)),
		LocalizableDescription("Charts.Description", "Axis.MinValue", "Determines the axis minimum value."),
		XSerializable, Calculable,
        System.ComponentModel.DefaultValue(typeof (SmartValue), "Auto"),
        
        
		]
		public SmartValue MinValue
		{
			get { return minValue; }
			set
			{
				if (minValue != value)
				{
					minValue = value;
					ResetCharts();
					ResetIScaleElements();
				}
			}
		}

        /// <summary>
        /// Indicates whether the zero point is included in the axis.
        /// </summary>
		[
		Category("Behaviour"),
		LocalizableDescription("Charts.Description", "Axis.StartFromZero", "Indicates whether the zero point is included in the axis."),
		XSerializable,
        System.ComponentModel.DefaultValue(true)
		]
		public bool StartFromZero
		{
			get { return startFromZero; }
			set
			{
				if (StartFromZero != value)
				{
					startFromZero = value;
					ResetCharts();
					ResetIScaleElements();
				}
			}
		}

        /// <summary>
        /// Determines axis arrow type.
        /// </summary>
		[
		XSerializable,
		LocalizableDescription("Charts.Description", "Axis.Arrow", "Determines axis arrow type."),
        System.ComponentModel.DefaultValue(null)
		]
		public AxisArrow Arrow
		{
			get { return arrow; }
			set
			{
				if (arrow != value)
				{
					arrow = value;
					Invalidate();
				}
			}
		}

        /// <summary>
        /// Determines a cross point with a perpendicular axis.
        /// </summary>
		[
		LocalizableDescription("Charts.Description", "Axis.CrossValue", "Determines a cross point with a perpendicular axis."),
        System.ComponentModel.DefaultValue(typeof (SmartValue), "Auto"),
		XSerializable
		]
		public SmartValue CrossValue
		{
			// Changing the crossing point only moves the axis line, so it is repositioned directly
			// and repainted instead of recalculating the area.
			get { return crossValue; }
			set
			{
				if (crossValue != value)
				{
					crossValue = value;
					CalculateLocation();
					Invalidate();
				}
			}
		}

        /// <summary>
        /// Indicates whether the axis is reversed
        /// </summary>
		[
		LocalizableDescription("Charts.Description", "Axis.Reverse", "Indicates whether the axis is reversed"),
        System.ComponentModel.DefaultValue(false),
		XSerializable
		]
		public bool Reverse
		{
			get { return reverse; }
			set
			{
				if (reverse != value)
				{
					reverse = value;
					// Only the reverse-aware StartPoint/EndPoint getters read this flag directly;
					// placement code reads it to decide which stored point gets the arrow offset.
					ResetCharts();
				}
			}
		}

        /// <summary>
        /// Determines axis margins.
        /// </summary>
		[
		XSerializable,
		Category("Geometry"),
		LocalizableDescription("Charts.Description", "Axis.Margins", "Determines axis margins."),
		System.ComponentModel.DefaultValue(typeof(Margins), "0;0;0;0")		
		] 
		public Margins Margins
		{
			get { return margins; }
			set
			{
				if (margins != value)
				{
					margins = value;
					// Margins shrink the painting area used for placement, so the line is
					// repositioned at once.
					CalculateLocation();
					Invalidate();
				}
			}
		}

        /// <summary>
        /// Indicates whether the axis will use argument discrete value for series elements located on this axis. 
        /// Makes sense only for argument axes.
        /// </summary>
		[
		System.ComponentModel.DefaultValue(false),
		LocalizableDescription("Charts.Description", "Axis.IsDiscrete", "Indicates whether the axis will use argument discrete value for series elements located on this axis. Makes sense only for argument axes."),
		XSerializable,
		Category("Behaviour")
		]
		public bool IsDiscrete
		{
			get { return isDiscrete; }
			set
			{
				if (isDiscrete != value)
				{
					isDiscrete = value;
					ResetCharts();
					ResetIScaleElements();
				}
			}
		}

        /// <summary>
        /// Indicates distance between the end point on axis scale and the end point of the axis.
        /// </summary>
		[
		XSerializable,
		Category("Behaviour"),
		LocalizableDescription("Charts.Description", "Axis.AxisIndent", "Indicates distance between the end point on axis scale and the end point of the axis."),
        System.ComponentModel.DefaultValue(typeof (SmartValue), "Auto")
		]
		public SmartValue AxisIndent
		{
			get { return axisIndent; }
			set
			{
				if (axisIndent != value)
				{
					axisIndent = value;
					// The logical end point is recomputed only when the axis points are next
					// assigned, which the requested recalculation is expected to trigger.
					ResetCharts();
				}
			}
		}

        /// <summary>
        /// Determines an axis that is perpendicular to this axis.
        /// </summary>
		[
		XSerializable(ReferencePersistMode.Reference),
		Category("Behaviour"),
        TypeConverter(typeof(GarteTo.Charts.Design.PerpendicularAxisConverter)),
		LocalizableDescription("Charts.Description", "Axis.PerpendicularAxis", "Determines an axis that is perpendicular to this axis."),
		]
		public Axis PerpendicularAxis
		{
			get
			{
				// An explicitly set axis is used only if its direction differs from this axis;
				// otherwise the area's primary axis of the other direction is used, and null
				// results when there is no area.
				Axis perpAxis = null;
				if (perpendicularAxis != null && perpendicularAxis.Direction != Direction)
				{
					perpAxis = perpendicularAxis;
				}
				else if (ChartArea != null)
				{
					perpAxis = ChartArea.GetPrimaryAxis((Direction == AxisDirection.X) ? AxisDirection.Y : AxisDirection.X);
				}
				return perpAxis;
			}

			set
			{
				if (perpendicularAxis != value)
				{
					// The effective perpendicular axis is read before and after the change so both
					// the old and the new one reset their scale elements, since crossing positions
					// change for both.
					Axis oldPerpAxis = PerpendicularAxis;
					perpendicularAxis = value;
					if (oldPerpAxis != null)
						oldPerpAxis.SeriesUpdating();
					if (PerpendicularAxis != null)
						PerpendicularAxis.SeriesUpdating();
					ResetCharts();
				}
			}
		}
		/// <summary>
        /// See <see cref="Axis.PerpendicularAxis"/> for more information.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        [ExcludeDocumentation]
		public bool ShouldSerializePerpendicularAxis()
		{
			// Follows the ShouldSerializeX/ResetX naming pattern that .NET designers and property
			// descriptors look for: only an explicitly set axis is persisted, not the default
			// primary one.
			return perpendicularAxis != null;
		}

		/// <summary>
        /// See <see cref="Axis.PerpendicularAxis"/> for more information.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        [ExcludeDocumentation]
		public void ResetPerpendicularAxis()
		{
			perpendicularAxis = null;
		}

		Vector LogicalEndPoint
		{
			get { return logicalEndPoint; }
		}

        /// <summary>
        /// Returns the axis value that corresponds to the percent position on the axis.
        /// </summary>
        /// <param name="percent">Value from 0 to 1 to correspond the position on the axis.</param>
        /// <returns>Axis value corresponded to the percent value.</returns>
        public double PercentToValue(double percent)
		{
			// Linear interpolation over the measured range; with bounds -5..105, percent 0.5 gives
			// -5 + 0.5 * 110 = 50, and values outside 0..1 extrapolate beyond the range.
			Bounds bounds = GetMeasuredBounds();
			return bounds.Min + percent * (bounds.Max - bounds.Min);
		}

		/// <summary>
        /// Returns value from 0 to 1 that corresponds to the position of the value on the axis.
		/// </summary>
		/// <param name="value">Value on the axis.</param>
        /// <returns>Percent value corresponded to the axis value.</returns>
		public double ValueToPercent(double value)
		{
			Bounds bounds = GetMeasuredBounds();
			double percent = 0.0;
			// An empty or zero-length range returns 0 instead of dividing by zero, which puts
			// every value at the axis start.
			if (!bounds.IsEmpty && bounds.Length != 0)
			{
				// Example with bounds -5..105: value 50 gives (50 + 5) / 110 = 0.5.
				percent = (value - bounds.Min) / (bounds.Max - bounds.Min);
			}
			return percent;
		}

		private double LogValueToPercent(double value)
		{
			Bounds bounds = GetMeasuredBounds();
			// Logarithmic variant of ValueToPercent: with bounds 1..1000, value 100 gives (2 - 0)
			// / (3 - 0) = 0.667. Math.Log10 returns -Infinity for zero and NaN for negatives, so
			// the bounds and value must be positive.
			double logMin = Math.Log10(bounds.Min);
			double logMax = Math.Log10(bounds.Max);
			double m1 = Math.Log10(value);
			return (m1 - logMin) / (logMax - logMin);
		}

		private double PercentToLogValue(double percent)
		{
			Bounds bounds = GetMeasuredBounds();
			double logMin = Math.Log10(bounds.Min);
			double logMax = Math.Log10(bounds.Max);
			// Inverse of LogValueToPercent: with bounds 1..1000, percent 0.5 gives 10^1.5 = 31.6.
			double logValue = (logMax - logMin) * percent + logMin;
			return Math.Pow(10.0, logValue);
		}

        /// <summary>
        /// Returns the point that corresponds to the <i>value</i> on the axis.
        /// </summary>
        /// <param name="value">Value of the axis.</param>
        /// <param name="radius">Distance of the point from the axis line.</param>
        /// <returns>Point corresponded to the value.</returns>
		public Vector ValueToPoint(double value, double radius)
		{
			// The percent is laid along StartPoint to LogicalEndPoint rather than EndPoint, so the
			// AxisIndent gap stays beyond the highest scale value.
			return Guide.PercentToPoint(StartPoint, LogicalEndPoint, ValueToPercent(value), radius);
		}

		/// <summary>
        /// Returns the axis value that corresponds to the point.
		/// </summary>
		/// <param name="point">Point to convert.</param>
        /// <returns>Value on the axis.</returns>
		public double PointToValue(Vector point)
		{
			// Inverse of ValueToPoint: the point becomes a fraction of the logical segment, then a
			// value through the linear mapping.
			return PercentToValue(Guide.PointToPercent(StartPoint, LogicalEndPoint, point));
		}

        /// <summary>
        /// Inverse transformation of qualitative axis coordinate of double type for object type.
        /// </summary>
		public double FromRealValue(object value)
		{
            // The value is the object's index in the area's qualitative argument list; the
            // exception is thrown when there is no area, the value is null, the list is null, or
            // the object is absent.
            if (ChartArea != null && value != null)
            {
                ArrayList qualArgs = ChartArea.GetQualitativeArguments(this);
                if (qualArgs != null)
                {
                    int index = qualArgs.IndexOf(value);
                    if (index != -1)
                        return index;
                }
            }
            throw ExceptionBuilder.ArgumentInvalid("value");
		}

        /// <summary>
        /// Direct transformation  of qualitative axis coordinate of double type for object type.
        /// </summary>
		public object ToRealValue(double value)
		{
			// The cast truncates toward zero, so 2.7 selects index 2 and -0.5 selects index 0;
			// negative or out-of-range indexes return null.
			int ind = (int)value;
			object realValue = null;
            if (ChartArea != null && ind >= 0)
            {
                ArrayList qualArgs = ChartArea.GetQualitativeArguments(this);
                if (qualArgs != null && qualArgs.Count > ind)
                {
                    realValue = qualArgs[ind];
                }
            }
            return realValue;
		}

		public int GetDiscreteValuesCount()
		{
            if (ChartArea != null)
            {
                // Returns 0 when the axis has no chart area; otherwise the count comes straight
                // from the area's list.
                return ChartArea.GetQualitativeArguments(this).Count;
		    }
            return 0;
		}
		
		/// <summary>
		/// Null is returned for a negative index, an index past the end, or an axis without an
		/// area, instead of throwing.
		/// </summary>
		public object GetDiscreteValue(int index)
		{
			object discreteValue = null;
            if (ChartArea != null && index >= 0)
            {
                ArrayList qualArgs = ChartArea.GetQualitativeArguments(this);
                if (qualArgs != null && qualArgs.Count > index)
                   discreteValue = qualArgs[index];
            }
            return discreteValue;
		}

        /// <summary>
        /// Returns object by it's name.
        /// </summary>
		public override object GetObject(string name)
		{
            if (name != null)
            {
                // Names are matched case-insensitively, so "Maximum" or "MINIMUM" return the
                // computed scale bounds, boxed as double, rather than the SmartValue settings; any
                // other name goes to the base lookup.
                if (name.ToLower() == "maximum")
                    return ((IScale)this).Maximum;
                else if (name.ToLower() == "minimum")
                    return ((IScale)this).Minimum;
            }
			return base.GetObject(name);
		}

		/// <summary>
		/// Paints the IElement.
		/// </summary>
		public override void OnPaint(PaintArguments args)
		{
            // The axis line is drawn before the base paint, so anything the base draws lies on top
            // of it.
            PaintAxis(args, Stroke);
			base.OnPaint(args);
		}

		/// <summary>
		/// Paints the IElement.
		/// </summary>
		/// <param name="args">A PaintArguments containing the stream and display context and quality for rendering the DesignTime. </param>
        /// <param name="fill">Fill color to use to paint the IElement background.</param>
		/// <param name="stroke">Stroke color to use when painting the IElement outline.</param>
		public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
		{
            PaintAxis(args, stroke);
			base.OnPaint(args, fill, stroke);
		}

		private void PaintAxis(PaintArguments args, Stroke stroke)
		{
            // The line is skipped when Abs of the vector between the points is 1 or less, so a
            // collapsed axis draws nothing; the arrow is drawn independently.
            if ((StartPoint - EndPoint).Abs() > 1)
            {
                args.Stream.DrawLine(stroke, StartPoint, EndPoint);
            }
			if (arrow != null)
            {
				// Drawn at the reverse-aware EndPoint, so a reversed axis shows its arrow at the
				// stored start point.
				arrow.Paint(args.Stream, EndPoint, Direction, stroke, Reverse);
		    }
		}

		protected override void Calculate()
		{
		    // Placement needs the area's painting rectangle, and is deferred while any BeginInit
		    // is open; the base calculation runs in every case.
		    if (ChartArea != null && initCounter == 0)
		    {
                CalculateLocation();
                AlignScaleElements();
		    }
			base.Calculate ();
		}

		/// <summary>
		/// Determines whether the segment includes point.
		/// </summary>
		/// <param name="point"><see cref="Vector"/> with relative to <see cref="Parent"/> element.</param>
		/// <param name="startPoint">Segment start point.</param>
		/// <param name="endPoint">Segment end point.</param>
		/// <returns><code>true</code> if point is included; <code>false</code> otherwise.</returns>
		protected bool IsIncludePoint(Vector point, Vector startPoint, Vector endPoint)
		{
			// The vector from the point to the segment end is rotated into the segment's frame:
			// o.X is the distance back along the segment and o.Y the perpendicular offset.
			Vector v = endPoint - startPoint;
			Vector o = endPoint - point;
			o.Rotation -= v.Rotation;
			double tolerance = 5;
			// Tolerance is at least 5 and grows with thick strokes: a stroke width of 12 gives
			// max(5, 12 / 2 + 1) = 7.
			if (Stroke != null)
				tolerance = Math.Max(tolerance, Stroke.Width / 2 + 1);
			// The point hits only when its projection lies between the two ends and it is within
			// the tolerance of the line.
			return (o.X <= v.Length && o.X >= 0 && Math.Abs(o.Y) < tolerance);
		}

        /// <summary>
        /// Determines whether the axis includes point.	
        /// </summary>
        /// <param name="point"><see cref="Vector"/> with relative to <see cref="Parent"/> element.</param>
        /// <returns>
        /// <code>true</code> if point is included; <code>false</code> otherwise.
        /// </returns>
		public override bool GetHitTest(Vector point)
		{
			return IsIncludePoint(point, StartPoint, EndPoint);
		}

		private double ValueToCoordinate(double value)
		{			
			Vector p = ValueToPoint(value, 0);
			double coordinate = 0.0;
			// Returns the coordinate this axis runs along, X for horizontal and Y for vertical; a
			// perpendicular axis uses it as its fixed crossing coordinate.
			switch (Direction)
			{
				case AxisDirection.X:
					coordinate = p.X;
					break;
				case AxisDirection.Y:
					coordinate = p.Y;
					break;
			}
			return coordinate;
		}

        public double ValueToBoundedCoordinate(double value)
        {
            Bounds bounds = GetMeasuredBounds();
            // Clamps to the measured range first: with bounds -5..105, value 200 is placed at 105
            // and -20 at -5, so a crossing axis never leaves this axis's extent.
            double boundedValue = Math.Max(bounds.Min, Math.Min(bounds.Max, value));
            return ValueToCoordinate(boundedValue);
        }
		
		#region Location
		internal void CalculateLocation()
		{
            ChartArea area = ChartArea;
            if (area == null)
                return;

            // Read once so the perpendicular-axis fallback in the getter is not repeated for each
            // case.
            Axis perpendicularAxis = PerpendicularAxis;

			SmartValue crossValue = CrossValue;

			// Auto places the line at the area edge; Percent and Constant place it where the
			// perpendicular axis maps the value.
			switch (crossValue.Kind)
			{
				case SmartValueKind.Auto:
					SetAutoLocation(area);
					break;
				case SmartValueKind.Percent:
					SetPercentLocation(area, perpendicularAxis, CrossValue.Value);
					break;
				case SmartValueKind.Constant:
					SetConstantLocation(area, perpendicularAxis, CrossValue.Value);
					break;
			}
		}

        internal void SetAutoLocation(ChartArea area)
		{
			double coordinate = 0;
			VectorRectangle rect = area.PaintingArea;
			switch (Direction)
			{
				case AxisDirection.X:
                     // Auto puts the X axis on the bottom edge and the Y axis on the left edge of
                     // the painting area.
                     coordinate = rect.BottomLeft.Y;
                     break;
				case AxisDirection.Y:
                     coordinate = rect.BottomLeft.X;
                     break;
			}			
			SetLocationByCoordinate(area, coordinate);
		}

        private void SetPercentLocation(ChartArea area, Axis anotherAxis, double percent)
		{
			// Without a perpendicular axis the percent case leaves the current position unchanged,
			// unlike the constant case, which falls back to Auto.
			if (anotherAxis == null)
				return;
            // CrossValue percentages are 0..100, so 50 with perpendicular bounds -5..105 gives
            // value 50 there.
            double value = anotherAxis.PercentToValue(percent / 100);
			SetConstantLocation(area, anotherAxis, value);
		}

        private void SetConstantLocation(ChartArea area, Axis anotherAxis, double value)
		{
			if (anotherAxis == null)
			{
				SetAutoLocation(area);
				return;
			}
			// The value is converted on the other axis, clamped to its range, and yields the
			// coordinate at which this axis is drawn.
			double coordinate = anotherAxis.ValueToBoundedCoordinate(value);
			SetLocationByCoordinate(area, coordinate);
		}
		#endregion

		#region Start/end points
		internal void StartInitCoordinates()
		{
			// Sets the full-length default position at the area's bottom or left edge; unlike
			// SetLocationByCoordinate it ignores CrossValue.
			ChartArea area = ChartArea;
			if (area == null)
				return;
			Vector arrowSize = Vector.Empty;
			if (Arrow != null)
				arrowSize = Arrow.GetSize(Direction);
			VectorRectangle paintingArea = area.PaintingArea;
			// Margins shrink the painting area before any point is taken, so the axis stays inside
			// them.
			VectorRectangle axisArea = paintingArea.Shrink(Margins);
			switch (Direction)
			{
				case AxisDirection.X:
					AxisStartPoint = axisArea.BottomLeft;
					AxisEndPoint = axisArea.BottomRight;
					// Space for the arrow is taken from whichever stored point is the visible
					// EndPoint: the stored end normally, the stored start when reversed. Along X,
					// a 10-unit arrow on an unreversed 0..300 line moves the end to 290.
					if (Reverse)
						AxisStartPoint = new Vector(AxisStartPoint.X + arrowSize.X, AxisStartPoint.Y);
					else
						AxisEndPoint = new Vector(AxisEndPoint.X - arrowSize.X, AxisEndPoint.Y);
					break;
				case AxisDirection.Y:
					AxisStartPoint = axisArea.BottomLeft;
					AxisEndPoint = axisArea.TopLeft;
					if (Reverse)
						AxisStartPoint = new Vector(AxisStartPoint.X, AxisStartPoint.Y - arrowSize.Y);
					else
						AxisEndPoint = new Vector(AxisEndPoint.X, AxisEndPoint.Y + arrowSize.Y);
					break;
			}
		}

        private void SetLocationByCoordinate(ChartArea area, double coordinate)
		{
			Vector arrowSize = Vector.Empty;
			if (Arrow != null)
				arrowSize = Arrow.GetSize(Direction);
			VectorRectangle paintingArea = area.PaintingArea;
			// Same geometry as StartInitCoordinates, except the coordinate across the axis is
			// given by the caller instead of the area edge.
			VectorRectangle axisArea = paintingArea.Shrink(Margins);
			switch (Direction)
			{
				case AxisDirection.X:
                    AxisStartPoint = new Vector(axisArea.BottomLeft.X, coordinate);
                    AxisEndPoint = new Vector(axisArea.BottomRight.X, coordinate);
					if (Reverse)
						AxisStartPoint = new Vector(AxisStartPoint.X + arrowSize.X, AxisStartPoint.Y);
					else
						AxisEndPoint = new Vector(AxisEndPoint.X - arrowSize.X, AxisEndPoint.Y);
					break;
				case AxisDirection.Y:
                    AxisStartPoint = new Vector(coordinate, axisArea.BottomLeft.Y);
                    AxisEndPoint = new Vector(coordinate, axisArea.TopLeft.Y);
					if (Reverse)
						AxisStartPoint = new Vector(AxisStartPoint.X, AxisStartPoint.Y - arrowSize.Y);
					else
						AxisEndPoint = new Vector(AxisEndPoint.X, AxisEndPoint.Y + arrowSize.Y);
					break;
			}
		}

		private void ChartAreaUpdate()
		{
            ChartArea area = ChartArea;
            if (area != null)
            {
                // Recalculates the parent area and then repaints it; does nothing when the axis is
                // not in an area.
                area.Recalculate();
                area.Invalidate();
            }
		}
		#endregion

		#region Qualitative arguments
		internal ArrayList GetQualitativeArguments()
        {
            if (ChartArea != null)
			{
                return ChartArea.GetQualitativeArguments(this);
			}
			// A new empty list, not null, is returned without an area, so callers can always read
			// Count or iterate.
			return new ArrayList();
		}

		internal double GetValueByQualitativeArgument(object qualitativeArgument)
		{
            if (ChartArea != null)
			{
	            if (qualitativeArguments == null)
	            {
                    // Cached once; later changes to the area's arguments are seen only after
                    // ResetAxis clears the field.
                    qualitativeArguments = ChartArea.GetQualitativeArguments(this);
	            }
	            int i = qualitativeArguments.IndexOf(qualitativeArgument);
                if (i == -1)
                {
                    // An argument not in the list throws; without an area the method returns 0
                    // instead.
                    throw ExceptionBuilder.ArgumentOutOfRange("qualitativeArgument");
                }

				return (double)i;
			}
			return 0;
		}
		#endregion

		#region Element align
		private ArrayList GetIscaleElementsList()
		{
			ArrayList list = new ArrayList();
			foreach (Element item in Elements)
			{
				IScaleElement scaleElement = item as IScaleElement;
				// Hidden elements and elements docked as Hide take no space, so both layout passes
				// skip them.
				if (scaleElement != null && scaleElement.Visible && scaleElement.Dock != ScaleDocking.Hide)
					list.Add(scaleElement);
			}
			return list;
		}

		public void AlignScaleElements()
		{
			ArrayList list = GetIscaleElementsList();
			double centerMargin = 0;
			foreach (IScaleElement elem in list)
			{
				// Center-docked elements straddle the line, each centered by starting at minus
				// half its size; the widest one sets the gap the other elements must clear.
				if (elem.Dock == ScaleDocking.Center)
				{
					double size = elem.GetSize();
					centerMargin = Math.Max(centerMargin, size);
					elem.SetStartDistance(-size / 2);
				}
			}
			double margin1 = centerMargin / 2d;
			double margin2 = centerMargin / 2d;
			foreach (IScaleElement elem in list)
			{
				// A Y axis swaps sides: its Outside elements stack where an X axis puts Inside
				// ones, and vice versa.
				if ((elem.Dock == ScaleDocking.Outside && Direction != AxisDirection.Y)
					|| (elem.Dock == ScaleDocking.Inside && Direction == AxisDirection.Y))
				{
					// Example on an X axis with a centered element of size 10, so margin1 = 5: an
					// Outside element with padding 2 and size 8 starts at 7 and pushes margin1 to
					// 15; the next with padding 2 and size 6 starts at 17.
					elem.SetStartDistance(margin1 + elem.Padding);
					margin1 += elem.Padding + elem.GetSize();
				}
				if ((elem.Dock == ScaleDocking.Inside && Direction != AxisDirection.Y)
					|| (elem.Dock == ScaleDocking.Outside && Direction == AxisDirection.Y))
				{
					// The other side stacks toward negative distances: with margin2 = 5, an Inside
					// element with padding 2 and size 8 starts at -5 - 2 - 8 = -15, and margin2
					// becomes 15.
					elem.SetStartDistance(-margin2 - elem.Padding - elem.GetSize());
					margin2 += elem.Padding + elem.GetSize();
				}
			}
		}

		public void ResetIScaleElements()
		{
			// Visits every IScaleElement, including hidden ones, so each one remeasures before it
			// is next shown.
			foreach (Element elem in Elements)
			{
				IScaleElement scaleElement = elem as IScaleElement;
				if (scaleElement != null)
					scaleElement.ResetMeasure();
			}
		}

		internal void SeriesUpdating()
		{
			ResetIScaleElements();
		}

		/// <summary>
		/// Repeats the stacking arithmetic of AlignScaleElements without moving anything, giving
		/// the band the axis takes across its own line.
		/// </summary>
		internal Bounds GetAxisElementsBounds()
		{
			ArrayList list = GetIscaleElementsList();
			double centerMargin = 0;
			foreach (IScaleElement elem in list)
			{
				if (elem.Dock == ScaleDocking.Center)
					centerMargin = Math.Max(centerMargin, elem.GetSize());
			}
			double margin1 = centerMargin / 2d;
			double margin2 = centerMargin / 2d;
			Bounds bounds = Bounds.Empty;
			if (Arrow != null)
			{
				Vector size = Arrow.GetSize(Direction);
				// The arrow's extent across the line is centered on it: a 10-unit arrow adds
				// -5..5.
				double arrowSize = (Direction == AxisDirection.X) ? size.Y : size.X;
				bounds.Union(new Bounds(-arrowSize/2, arrowSize/2));
			}
			foreach (IScaleElement elem in list)
			{
				if ((elem.Dock == ScaleDocking.Outside && Direction != AxisDirection.Y)
					|| (elem.Dock == ScaleDocking.Inside && Direction == AxisDirection.Y))
				{
					margin1 += elem.Padding + elem.GetSize();
					
				}
				if ((elem.Dock == ScaleDocking.Inside && Direction != AxisDirection.Y)
					|| (elem.Dock == ScaleDocking.Outside && Direction == AxisDirection.Y))
				{
					margin2 += elem.Padding + elem.GetSize();
				}
			}
			// With the example from AlignScaleElements, margin2 = 15 and margin1 = 23 give
			// -15..23, which already contains the arrow's -5..5.
			bounds.Union(new Bounds(-margin2, margin1));
			return bounds;
		}
		#endregion

		/// <summary>
        /// Returns value for <see cref="SmartValue"/> on the axis
		/// </summary>
		/// <param name="smartValue">Value corrisponded to <see cref="SmartValue"/></param>
		/// <returns>Value</returns>
		public double GetValueFromSmartValue(SmartValue smartValue)
		{			
			// Auto is treated as Percent 0, the measured minimum; Percent 25 with bounds -5..105
			// gives -5 + 0.25 * 110 = 22.5.
			switch (smartValue.Kind)
			{
				case SmartValueKind.Constant:
					return smartValue.Value;
				case SmartValueKind.Percent:
					return PercentToValue(smartValue.Value / 100);
				case SmartValueKind.Auto:
					return GetValueFromSmartValue(new SmartValue(SmartValueKind.Percent, 0));
			}
			return 0;
		}

		#region Bounds		
		private void CalculateAutoBounds()
		{
			bounds = Bounds.Empty;
			if (ChartArea != null)
			{
				// Any previous contents are discarded first, so without an area the cache stays
				// empty and GetBound returns 0.
				bounds = ChartArea.GetAxisBounds(this);
			}
			if (StartFromZero)
			{
				// Pulls zero into the range: data 20..80 becomes 0..80, and the Auto bounds become
				// -4..84.
				bounds.Union(0);
			}
		}

		internal Bounds GetMeasuredBounds()
		{
			// Built from the computed Minimum and Maximum, so Auto margins, percentages and
			// constants all apply; every value/percent conversion goes through here.
			return new Bounds(((IScale)this).Minimum, ((IScale)this).Maximum);
		}

		private double GetBound(double percent)
		{
			// A zero-length cache is recomputed on each call, so a range that stays zero-length is
			// queried from the area every time.
			if (bounds.Length == 0)
			{
				CalculateAutoBounds();
			}
			if (bounds.IsEmpty)
				return 0;
			// Percent is a fraction of the cached range: -0.05 and 1.05 extend it by 5% on each
			// side.
			return bounds.Min + bounds.Length * percent;
		}
		#endregion

		#region EndPoints
		private Vector GetLogicalEndPointByIdentLength(double length)
		{
			Vector delta = EndPoint - StartPoint;
            double len = delta.Length;
			Vector indent = Vector.Empty;
			// An indent as long as the axis is clamped to one unit less than the axis length, so
			// the logical end never reaches the start: on a 200-unit axis an indent of 250 becomes
			// 199.
			if (len <= length)
				length = len - 1;
			switch (Direction)
			{
				case AxisDirection.X:
					// The indent points toward the visible end, and subtracting it from EndPoint
					// moves back toward StartPoint; along X an unreversed axis ending at 300 with
					// indent 50 gets a logical end at 250, and a reversed one moves right instead.
					if (Reverse)
						indent = new Vector(-length, 0);
					else
						indent = new Vector(length, 0);
					break;
				case AxisDirection.Y:
					// The Y cases mirror the X cases with opposite signs, since a Y axis runs
					// vertically.
					if (Reverse)
						indent = new Vector(0, length);
					else
						indent = new Vector(0, -length);
					break;
			}
			return EndPoint - indent;
		}

		private Vector GetLogicalEndPoint()
		{
			Vector logicalEndPoint = Vector.Empty;
            switch (AxisIndent.Kind)
			{
				case SmartValueKind.Auto:
					// Auto means no indent, so the scale reaches the drawn end of the line.
					logicalEndPoint = EndPoint;
					break;
                case SmartValueKind.Percent:
					Vector axisVector = EndPoint - StartPoint;
                    double axisLength = axisVector.Length;
                    // Percent is taken of the drawn length: 10% of a 300-unit axis gives a 30-unit
                    // indent.
                    double indentLength = axisLength * (AxisIndent.Value) / 100;
					logicalEndPoint = GetLogicalEndPointByIdentLength(indentLength);
					break;
				case SmartValueKind.Constant:
                    logicalEndPoint = GetLogicalEndPointByIdentLength(AxisIndent.Value);
					break;
			}
            return logicalEndPoint;
		}
		#endregion

		internal void ResetAxis()
		{
			// Drops both caches so the next conversions re-read the area's qualitative arguments
			// and data range.
			qualitativeArguments = null;
			CalculateAutoBounds();
			ResetIScaleElements();
		}

		private void ResetCharts()
		{
			// Without a parent area the change is only stored.
			if (ChartArea != null)
                ChartArea.Recalculate();
		}

		protected override void OnParentChanged()
		{
			base.OnParentChanged ();
		}

        [System.ComponentModel.Browsable(false)]
		public override ChartLayer DefaultLayer
		{
			get { return ChartLayer.Axis; }
		}

		public override void PaintSelf(PaintArguments args)
		{
			// Draws only the line and arrow, without the base painting that OnPaint adds.
			PaintAxis(args, Stroke);
		}

        public void BeginInit()
        {
            // Calls may nest; Calculate stays suppressed until the matching number of EndInit
            // calls.
            initCounter++;
        }

        public void EndInit()
        {
            // Extra EndInit calls never push the counter below zero; ending the last block does
            // not calculate by itself.
            if (initCounter > 0)
                initCounter--;
        }
	}
}
