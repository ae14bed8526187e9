/*
 * Draws the grid of an axis: lines and bands across the chart area at values along the parent
 * axis, reaching between the offsets of the perpendicular axis. PaintLines works out those offsets
 * and collects the grid values in one of two ways. One is the axis's discrete argument values
 * framed by its minimum and maximum; the other is evenly spaced values from a step, origin and
 * limits. The value arrays feed FillLines for background bands and the line drawers for main lines
 * and sub-lines. OnPaint does both in one pass, while PaintLayer splits them between the
 * background and grid-line layers.
 */
namespace GarteTo.Charts {

	/// <summary>
	///  The <b>GridLines</b> class defines the parameters of the grid accompanying axis.
	///  </summary>
	[System.ComponentModel.Designer( typeof(GarteTo.Charts.Design.GridLinesDesigner), typeof(GarteTo.Framework.Model.Design.ElementDesigner))]
	[GarteTo.Framework.Drawing.ToolboxImage( typeof( GarteTo.Charts.GridLines ) )]
	[System.Runtime.InteropServices.ComVisible( true )]
	public class GridLines : GarteTo.Instrumentation.Model.Element, IChartElement {

		#region Constants

		/// <summary>
		/// These constants cap the main lines and bands, and the sub-lines between two main lines,
		/// so a very small step cannot produce an unbounded number of draw calls.
		/// </summary>
		private const int MaxGridLinesCount = 1000;
		private const int MaxGridSubLinesCount = 100;
		#endregion

		#region Axis

		/// <summary>
		/// Gets the axis the grid lines belong to.
		/// </summary>
		[System.ComponentModel.Browsable( false )]
		public Axis Axis {
			get {
				// Returns null when there is no parent or the parent is not an Axis, and every
				// painting path then draws nothing.
				if( Parent != null ) {
					return Parent as Axis;
				}
				return null;
			}
		}
		#endregion

		#region Fields

		/// <summary>
		/// MinLimit, MaxLimit, Origin and Step start as Auto. PaintNonDescreteValues and GetLength
		/// show how Auto is resolved.
		/// </summary>
		private GarteTo.Instrumentation.Model.SmartValue minLimit =
			GarteTo.Instrumentation.Model.SmartValue.Auto;
		private GarteTo.Instrumentation.Model.SmartValue maxLimit =
			GarteTo.Instrumentation.Model.SmartValue.Auto;
		private GarteTo.Instrumentation.Model.SmartValue origin =
			GarteTo.Instrumentation.Model.SmartValue.Auto;
		/// <summary>
		/// Divisions is read only when Step is Auto or UseRoundValues is set.
		/// </summary>
		private int divisions = 10;
		private GarteTo.Framework.Drawing.Fill alternativeFill = null;
		private bool useDescreteValues = false;
		private int subLinesCount = 5;
		private GarteTo.Framework.Drawing.Stroke subStroke = null;
		private bool useRoundValues = false;

		private GarteTo.Instrumentation.Model.SmartValue step =
			GarteTo.Instrumentation.Model.SmartValue.Auto;

		#endregion

		#region Properties

		/// <summary>
		/// Defines the lower bound of the grid lines.
		/// </summary>
		[GarteTo.Framework.Serialization.XSerializable]
		[System.ComponentModel.Category( "Behaviour" )]
		[System.ComponentModel.DefaultValue( typeof( GarteTo.Instrumentation.Model.SmartValue ), "Auto" )]
		[GarteTo.Framework.Localization.LocalizableDescription( "Charts.Description", "GridLines.MinLimit", "Determines minimum value on the axis from which the gridlines will be deduced." )]
		public GarteTo.Instrumentation.Model.SmartValue MinLimit {

			get {
				return minLimit;
			}
			set {
				// Limit, step and UseRoundValues changes call Recalculate before Invalidate, while
				// Origin, Divisions and the appearance properties only invalidate.
				if( minLimit != value ) {
					minLimit = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Defines the upper bound of the grid lines.
		/// </summary>
		[GarteTo.Framework.Serialization.XSerializable]
		[System.ComponentModel.Category( "Behaviour" )]
		[System.ComponentModel.DefaultValue( typeof( GarteTo.Instrumentation.Model.SmartValue ), "Auto" )]
		[GarteTo.Framework.Localization.LocalizableDescription( "Charts.Description", "GridLines.MaxLimit", "Determines maximum value on the axis up to which the grid lines will be painted." )]
		public GarteTo.Instrumentation.Model.SmartValue MaxLimit {

			get {
				return maxLimit;
			}
			set {
				if( maxLimit != value ) {
					maxLimit = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Defines an origin of the gridlines.
		/// </summary>
		[GarteTo.Framework.Serialization.XSerializable]
		[System.ComponentModel.Category( "Behaviour" )]
		[System.ComponentModel.DefaultValue( typeof( GarteTo.Instrumentation.Model.SmartValue ), "Auto" )]
		[GarteTo.Framework.Localization.LocalizableDescription( "Charts.Description", "GridLines.Origin", "Determines a point where grid line will guaranteed pass through." )]
		public GarteTo.Instrumentation.Model.SmartValue Origin {

			get {
				return origin;
			}
			set {
				if( origin != value ) {
					origin = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Defines cells count in the grid.
		/// </summary>
		[GarteTo.Framework.Serialization.XSerializable]
		[System.ComponentModel.Category( "Geometry" )]
		[GarteTo.Instrumentation.Model.Calculable]
		[System.ComponentModel.DefaultValue( 10 )]
		[GarteTo.Framework.Localization.LocalizableDescription( "Charts.Description", "GridLines.Divisions", "Determines lines count in the grid." )]
		public int Divisions {
			get {
				return divisions;
			}
			set {
				// Zero and negative values are silently ignored, so Divisions is always at least 1
				// and the Auto step never divides by zero.
				if( value > 0 && divisions != value ) {
					divisions = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Defines alternative of the <b>Fill</b> property. 
		/// If this property is not null, grid areas with this property
		/// are filled with the <b>Fill</b> property and vice versa.
		/// </summary>
		[GarteTo.Framework.Serialization.XSerializable]
		[System.ComponentModel.Category( "Apperarance" )]
		[System.ComponentModel.DefaultValue( null )]
		[GarteTo.Framework.Localization.LocalizableDescription( "Charts.Description", "GridLines.AlternativeFill", "Determines the Fill object that is used for the intersected lines drawing." )]
		public GarteTo.Framework.Drawing.Fill AlternativeFill {

			get {
				return alternativeFill;
			}
			set {
				if( alternativeFill != value ) {
					// The stored value is what GetImmutableOrNull returns, cast to Fill; a result
					// that is not a Fill is stored as null. While it is null, FillLines paints one
					// plain rectangle instead of alternating bands.
					alternativeFill = GarteTo.Framework.Atom.GetImmutableOrNull( value ) as GarteTo.Framework.Drawing.Fill;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Indicates whether the gridlines will use argument discrete value for series elements
		/// located on this axis. Makes sense only for gridlines on argument axes.
		/// </summary>
		[GarteTo.Framework.Serialization.XSerializable]
		[System.ComponentModel.Category( "Behaviour" )]
		[System.ComponentModel.DefaultValue( false )]
		[GarteTo.Framework.Localization.LocalizableDescription( "Charts.Description", "GridLines.UseDescreteValues", "Indicates whether the gridlines will use argument discrete value for series elements located on this axis. Makes sense only for gridlines on argument axes." )]
		public bool UseDescreteValues {
			get {
				return useDescreteValues;
			}
			set {
				if( useDescreteValues != value ) {
					useDescreteValues = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines the number of sub-lines on the grid.
		/// </summary>
		[GarteTo.Framework.Serialization.XSerializable]
		[System.ComponentModel.Category( "Geometry" )]
		[System.ComponentModel.DefaultValue( 5 )]
		[GarteTo.Instrumentation.Model.Calculable]
		[GarteTo.Framework.Localization.LocalizableDescription( "Charts.Description", "GridLines.SubLinesCount", "Determines the number of sub-lines on the grid." )]
		public int SubLinesCount {
			get {
				return subLinesCount;
			}
			set {
				if( subLinesCount != value ) {
					// Negative counts throw. Zero is allowed and turns sub-lines off, since
					// DrawSubLines requires a count above zero.
					if( value < 0 ) {
						throw GarteTo.Framework.ExceptionBuilder.ArgumentNegative( "SubLinesCount" );
					}
					subLinesCount = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines the <b>Stroke</b> property which used for sublines drawing.
		/// </summary>
		[GarteTo.Framework.Serialization.XSerializable]
		[System.ComponentModel.Category( "Appearance" )]
		[System.ComponentModel.DefaultValue( 0 )]
		[GarteTo.Framework.Localization.LocalizableDescription( "Charts.Description", "GridLines.SubStroke", "Determines the Stroke object that is used for sublines drawing." )]
		public GarteTo.Framework.Drawing.Stroke SubStroke {
			get {
				return subStroke;
			}
			set {
				if( subStroke != value ) {
					subStroke = GarteTo.Framework.Atom.GetImmutableOrNull( value ) as GarteTo.Framework.Drawing.Stroke;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Defines an interval between near located grid lines.
		/// </summary>
		[GarteTo.Framework.Serialization.XSerializable]
		[System.ComponentModel.Category( "Behaviour" )]
		[System.ComponentModel.DefaultValue( typeof( GarteTo.Instrumentation.Model.SmartValue ), "Auto" )]
		[GarteTo.Framework.Localization.LocalizableDescription( "Charts.Description", "GridLines.Step", "Determines an interval between adjacent lines." )]
		public GarteTo.Instrumentation.Model.SmartValue Step {

			get {
				return step;
			}
			set {
				if( step != value ) {
					// A zero step of any kind other than Auto throws; for Constant or Percent it
					// would make GetLength return 0.
					if( value.Value == 0 && value.Kind != GarteTo.Instrumentation.Model.SmartValueKind.Auto ) {
						throw GarteTo.Framework.ExceptionBuilder.ArgumentZero( "Step" );
					}
					step = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines whether to use round values for step and line origin.
		/// If  this property is set to <c>true</c>, <see cref="Step"/> and <see cref="Origin"/> will be ignored.
		/// </summary>
		[GarteTo.Framework.Serialization.XSerializable]
		[System.ComponentModel.Category( "Behaviour" )]
		[System.ComponentModel.DefaultValue( false )]
		public bool UseRoundValues {
			get {
				return useRoundValues;
			}
			set {
				// When set, GetLength uses a rounded step from the limits and Divisions and the
				// origin is forced to zero, so Step and Origin are not read.
				if( UseRoundValues != value ) {
					useRoundValues = value;
					Recalculate();
					Invalidate();
				}
			}
		}
		#endregion

		#region Methods

		private void DrawSubLines (Axis axis, GarteTo.Framework.Drawing.GraphicStream stream, double startValue, double endValue, double startDistance, double endDistance, double length) {

			// Sub-lines start one sub-step past startValue and stop before endValue. The count
			// check admits at most SubLinesCount + 1 lines, and the constant caps them at 100.
			// With values 3 and 13 and a sub-step of 10 / 6, lines fall near 4.67, 6.33, 8, 9.67
			// and 11.33.
			if( Axis != null && stream != null && SubLinesCount > 0) {

				int count = 0;
				for( double a = startValue + length; a < endValue && count <= SubLinesCount && count < MaxGridSubLinesCount; a+=length, count++ ) {
					stream.DrawLine( SubStroke, axis.ValueToPoint( a, startDistance), axis.ValueToPoint( a, endDistance ) );
				}
			}
		}

		private void DrawDiscreteLines( Axis axis, GarteTo.Framework.Drawing.GraphicStream stream, double[] values, double startDistance, double endDistance ) {

			if (Axis != null && stream != null && values != null) {
				// Every value gets a main line, including the axis minimum and maximum at the
				// ends. Each gap is split into SubLinesCount + 1 equal parts, so values 0 and 12
				// with five sub-lines give a sub-step of 2.
				for (int i = 0; i < values.Length; i++) {
					stream.DrawLine( Stroke, axis.ValueToPoint( values[i], startDistance), axis.ValueToPoint( values[i], endDistance ) );
					if( i<values.Length-1) {
						double l = (values[i+1] - values[i])/(this.SubLinesCount+1);
						DrawSubLines(axis, stream, values[i], values[i+1], startDistance, endDistance, l);
					}
				}
			}
		}

		private void DrawNotDescreteLines( Axis axis, GarteTo.Framework.Drawing.GraphicStream stream, double[] values, double startDistance, double endDistance, double subLinesLength, bool drawFirstLine, bool drawEndLine ) {

			if( Axis != null && stream != null && values != null ) {
				// The sub-step here is fixed by the caller from the full step, so a shortened gap
				// between a limit and the nearest grid value receives fewer sub-lines.
				for( int i = 0; i < values.Length && i<MaxGridLinesCount; i++ ) {

					// The first and last entries get no main line when the caller marks them as
					// limit values rather than grid values, yet sub-lines are still drawn in the
					// gaps next to them.
					if( !(drawFirstLine == false && i == 0 ) ) {
						if (!(drawEndLine == false && i==values.Length - 1)) {
							stream.DrawLine( Stroke, axis.ValueToPoint( values[i], startDistance), axis.ValueToPoint( values[i], endDistance ) );
						}
					}
					if( i<values.Length-1) {
						DrawSubLines( axis, stream, values[i], values[i+1], startDistance, endDistance, subLinesLength );
					}
				}
			}
		}

		private void FillLines(Axis axis, GarteTo.Framework.Drawing.GraphicStream stream, double[] values, double startDistance, double endDistance) {

			// At least three values are needed; with two or fewer, nothing is filled.
			if( Axis != null && stream != null && values != null && values.Length > 2) {
				if( AlternativeFill == null ) {
					// Without an alternative fill, the whole span from the first value at
					// startDistance to the last at endDistance becomes one rectangle in Fill.
					GarteTo.Framework.Drawing.Vector a = axis.ValueToPoint( values[0], startDistance );
					GarteTo.Framework.Drawing.Vector d = axis.ValueToPoint( values[values.Length-1], endDistance ) - a;
					stream.FillRectangle( Fill, new GarteTo.Framework.Drawing.VectorRectangle( a, d ).GetPositiveRectangle(), 0);
					
				} else {
					
					double t1 = values[0];
					// Band i spans values[i-1] to values[i]. Odd bands use AlternativeFill and
					// even ones use Fill, so the first band, i = 1, is always AlternativeFill.
					for (int i= 1; i < values.Length && i<MaxGridLinesCount; i++ ) {
						double t = t1;
						t1 = values[i];
						GarteTo.Framework.Drawing.Vector a = axis.ValueToPoint( t, startDistance );
						GarteTo.Framework.Drawing.Vector d = axis.ValueToPoint( t1, endDistance ) - a ;
						GarteTo.Framework.Drawing.Fill fill = (i % 2 == 0) ? Fill : AlternativeFill;
						stream.FillRectangle(fill, new GarteTo.Framework.Drawing.VectorRectangle(a, d ).GetPositiveRectangle(), 0);
					}
				}
			}
		}

		private void PaintDescreteValues( GarteTo.Framework.Drawing.GraphicStream stream, Axis axis, double startDistance, double endDistance, bool drawBackGround, bool drawGridLines ) {

			if( axis != null && stream != null ) {
				// The array holds the scale minimum, then the x discrete values mapped to axis
				// values, then the scale maximum, for x + 2 entries. With no discrete values only
				// the minimum and maximum remain, and FillLines skips them.
				int x = axis.GetDiscreteValuesCount();

				double[] values = new double[ x + 2];
				values[0] = ((GarteTo.Instrumentation.Model.IScale)axis).Minimum;
				for(int i = 0; i < x; i++ ) {
					values[i+1] = axis.GetValueByQualitativeArgument( axis.GetDiscreteValue( i ) );
				}
				values[x+1] = ((GarteTo.Instrumentation.Model.IScale)axis).Maximum;

				if( drawBackGround ) {
					FillLines( axis, stream, values, startDistance, endDistance );
				}
				if( drawGridLines ) {
					DrawDiscreteLines( axis, stream, values, startDistance, endDistance );
				}

			}
		}

		private void PaintNonDescreteValues( GarteTo.Framework.Drawing.GraphicStream stream, Axis axis, double startDistance, double endDistance, bool drawBackGround, bool drawGridLines ) {

			if( axis != null && stream != null ) {
				GarteTo.Instrumentation.Model.SmartValue minLimit = MinLimit;
				// Auto limits become 0 and 100 percent, and GetValueFromSmartValue turns the
				// limits into axis values m and mx. Suppose these are 0 and 100, with an Auto step
				// and ten divisions; the step length is then 10.
				GarteTo.Instrumentation.Model.SmartValue actualMinLimit = (minLimit.Kind == GarteTo.Instrumentation.Model.SmartValueKind.Auto)? new GarteTo.Instrumentation.Model.SmartValue( GarteTo.Instrumentation.Model.SmartValueKind.Percent, 0 ) : MinLimit;

				GarteTo.Instrumentation.Model.SmartValue maxLimit = MaxLimit;
				GarteTo.Instrumentation.Model.SmartValue actualMaxLimit = (maxLimit.Kind == GarteTo.Instrumentation.Model.SmartValueKind.Auto)? new GarteTo.Instrumentation.Model.SmartValue( GarteTo.Instrumentation.Model.SmartValueKind.Percent, 100 ) : MaxLimit;

				double m = axis.GetValueFromSmartValue( actualMinLimit );
				double mx = axis.GetValueFromSmartValue( actualMaxLimit );

				bool includesLower = false;
				bool includesUpper = false;

				System.Collections.ArrayList list = new System.Collections.ArrayList();

				GarteTo.Instrumentation.Model.IScale scale = (GarteTo.Instrumentation.Model.IScale) axis;
				// getting lenth from scale
				double length = GetLength( scale, m, mx );

				// origin of the grid: zero when round values are used
				GarteTo.Instrumentation.Model.SmartValue origin = UseRoundValues ? 0 : Origin;

				// calculating of beginning value of the grid
				double startValue = GarteTo.Instrumentation.Model.ScaleElement.GetStartValue( scale, origin, length ); // real start value can be less than limit value
				// Stepping back one length, then forward by whole lengths, puts the start on the
				// last grid point not above m, aligned with the point from GetStartValue. If that
				// call returned 3 for m = 0 and length 10, the start becomes -7, and floor(7 / 10)
				// = 0 leaves it there.
				startValue -= length;

				if (length > 0)
				{
					startValue += System.Math.Floor((m - startValue) / length) * length;
				}

				int N = 0;
				// N covers the range plus two extra steps, so candidates run past mx; with length
				// 0, N stays 0 and only the start is examined. For 0 to 100 with length 10, N is
				// 12 and candidates run -7, 3, ..., 113.
				if (length > 0)
					N = (int)((mx - m)/length) + 2;

				for (int i = 0; i <= N; i++)
				{
					double t = startValue + i * length;
					// Candidates outside m..mx are not kept; they only record that the grid
					// extends past a limit, so that limit is added as a band edge. In the example,
					// -7 sets includesLower, 103 and 113 set includesUpper, and 3 through 93 are
					// kept.
					if ( t < m) 
					{
						includesLower = true;
					}
					else
						if (t > mx)
					{
						includesUpper = true;
					}
					else 
						list.Add(t);
				}

				// The final array is the kept values, framed by m or mx wherever a candidate fell
				// beyond that limit. The example gives 0, 3, 13, ..., 93, 100, twelve entries.
				int count = list.Count;
				if (includesUpper)
				{
					count += 1;
				}
				if (includesLower)
				{
					count += 1;
				}

				int counter = 0;
				double[] values = new double[count];
				if (includesLower)
				{
					values[counter] = m;
					counter += 1;
				}

				for (int i = 0; i < list.Count; i++)
				{
					values[counter] = (double) list[i];
					counter++;
				}

				if (includesUpper)
				{
					values[counter] = mx;
				}

				if (drawBackGround)
				{
					FillLines(axis, stream, values, startDistance, endDistance);
				}

				if (drawGridLines)
				{
					// Sub-lines use the step length divided by SubLinesCount + 1 (10 / 6 in the
					// example), and the added limit entries are flagged so they get no main line.
					DrawNotDescreteLines( axis, stream, values, startDistance, endDistance, length / (this.SubLinesCount + 1), !includesLower, !includesUpper );
					
				}
			}
		}

		private double GetLength( GarteTo.Instrumentation.Model.IScale scale, double min, double max ) {

			double l = 0;
			// The round step helper takes the maximum before the minimum.
			if ( UseRoundValues ) {
				l = GarteTo.Instrumentation.Model.ScaleElement.GetRoundLabelsStep( max, min, this.Divisions );
			} else {
				switch( Step.Kind ) {
					// Auto splits the range into Divisions parts, Constant takes the absolute step
					// value, and Percent takes that share of the range; a 25 percent step on 0 to
					// 200 gives 50. Any other kind leaves the length at 0.
					case GarteTo.Instrumentation.Model.SmartValueKind.Auto: {
						l = ( max - min ) / this.Divisions;
						break;
					}
					case GarteTo.Instrumentation.Model.SmartValueKind.Constant: {
						l = System.Math.Abs( this.Step.Value );
						break;
					}
					case GarteTo.Instrumentation.Model.SmartValueKind.Percent: {
						l = ( max- min) *  System.Math.Abs( this.Step.Value )/ 100;
						break;
					}
				}
			}
			return l;
		}

		/// <exclude/>
		public override bool GetHitTest( GarteTo.Framework.Drawing.Vector point ) {
			// A point is never considered to be on the grid lines.
			return false;
		}

		/// <exclude/>
        public override void OnPaint(GarteTo.Framework.Model.PaintArguments args) {

            PaintLines( args, true, true );
		}

		private void PaintLines( GarteTo.Framework.Model.PaintArguments args, bool drawBackGround, bool drawGridLines ) {
			Axis axis = Axis;
			if( axis != null ) {
				// Nothing is drawn unless the axis has a perpendicular axis, whose end points set
				// how far each line reaches across the chart.
				Axis perpendicularAxis = axis.PerpendicularAxis;
				GarteTo.Framework.Drawing.GraphicStream stream = args.Stream;
				if( perpendicularAxis != null ) {
					double start = 0;
					double end = 0;
					// Offsets are taken along the coordinate matching the axis direction (Y for a
					// Y axis, X otherwise), relative to this axis's start point, with the sign
					// flipped for a reversed axis. Both ends of every line come from ValueToPoint
					// with a value and one of these offsets.
					if( axis.Direction == AxisDirection.Y ) {
						if( axis.Reverse ) {
							start = -perpendicularAxis.StartPoint.Y + axis.StartPoint.Y;
							end = -perpendicularAxis.EndPoint.Y + axis.StartPoint.Y;
						} else {
							start = perpendicularAxis.StartPoint.Y - axis.StartPoint.Y;
							end = perpendicularAxis.EndPoint.Y - axis.StartPoint.Y;
						}
					} else {
						if( axis.Reverse ) {
							start = -perpendicularAxis.StartPoint.X + axis.StartPoint.X;
							end = -perpendicularAxis.EndPoint.X + axis.StartPoint.X;
						} else {
							start = perpendicularAxis.StartPoint.X - axis.StartPoint.X;
							end = perpendicularAxis.EndPoint.X - axis.StartPoint.X;
						}
					}

					// The discrete path ignores the limits, step, origin and Divisions; only the
					// step-based grid uses them.
					if( UseDescreteValues ) {
						PaintDescreteValues( args.Stream, axis, start, end, drawBackGround, drawGridLines );
					} else {
						PaintNonDescreteValues( args.Stream,axis, start, end, drawBackGround, drawGridLines );
					}
				}
			}
		}
		#endregion

		#region IChartElement interface

		/// <exclude/>
		public void PaintLayer( GarteTo.Framework.Model.PaintArguments args, ChartLayer layer ) {

			// Background fills go on GridLinesBackGround and lines on GridLines; any other layer
			// draws nothing.
			if( layer == ChartLayer.GridLinesBackGround ) {
				PaintLines( args, true, false );
			}
			if( layer == ChartLayer.GridLines ) {
				PaintLines( args, false, true );
			}
		}

		/// <exclude/>
		public GarteTo.Framework.Model.IElement GetElementAtLayer( GarteTo.Framework.Drawing.Vector point, ChartLayer layer ) {

			// Hit testing by layer always returns null, matching GetHitTest.
			return null;
		}
        #endregion
	}
}
