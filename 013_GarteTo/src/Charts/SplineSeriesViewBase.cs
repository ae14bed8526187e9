using System.Drawing.Design;
using System.Runtime.InteropServices;

using GarteTo.Charts.Design;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model;

namespace GarteTo.Charts {
    /// <summary>
    /// An abstract base class for all series views that represent the data in a spline way.
    /// </summary>
    [ComVisible(true)]
    public abstract class SplineSeriesViewBase : SimpleAxisSeriesView {
        /// <summary>
        /// Indicates if a series view supports a value legend, i.e. if the corresponding
        /// value will be shown in a legend item randered for this series.
        /// </summary>
        /// <remarks>
        /// This property is overriden in a spline series view to return the <b>true</b> value.
        /// </remarks>
        public override bool IsValueLegendItemSupported {
            get { return true; }
        }
        /// <summary>
        /// Overridden in a spline series view to get bounds which will have
        /// the value of the specified series.
        /// </summary>
        /// <remarks>
        /// When the axis type is equal to the <see cref="F:GarteTo.Charts.AxisType.ArgumentAxis" /> value, or the series
        /// contains less than three series values, the bounds of the base class are returned. Otherwise the bounds
        /// of the cubic spline interpolation through the series points are returned when enough points qualify.
        /// </remarks>
        /// <param name="series">
        /// A series object.
        /// </param>
        /// <param name="axisType">
        /// An axis type for which the bounds must be returned.
        /// </param>
        /// <param name="allSeries">
        /// An array of series to take into account when calculating the bounds.
        /// </param>
        /// <returns>
        /// The bounds of a series.
        /// </returns>
        public override Bounds GetBounds (Series series, AxisType axisType, Series[] allSeries) {
            // A spline changes only the value range, because the curve can swing past the data
            // points between them. Arguments keep the base bounds.
            if(axisType == AxisType.Argument) {
                return base.GetBounds(series, axisType, allSeries);
            }

            int count = series.Values.Count;

            // Fewer than three values cannot form a cubic spline, so the base bounds are used.
            if(count < 3) {
                return base.GetBounds(series, axisType, allSeries);
            }

            GarteTo.Framework.Drawing.Vector[] points = new GarteTo.Framework.Drawing.Vector[count];

            for(int i = 0; i < series.Values.Count; i ++) {
                // The index serves as the argument when GetArgumentByIndex throws. For example,
                // the third value gets argument 2.
                double argument = i;

                try{
                    argument = series.GetArgumentByIndex(i);
                } catch { }

                SeriesValue seriesValue = series.Values[i] as SeriesValue;

                if(seriesValue == null) {
                    throw ChartExceptionBuilder.SeriesValueDoesNotContainsProperty("Value");
                }

                GarteTo.Framework.Drawing.Vector v = new GarteTo.Framework.Drawing.Vector(argument, seriesValue.Value);

                points[i] = v;
            }

            // num counts the points that have no identical point (same X and same Y)
            // after them, i.e. the distinct points. For example, (1,5),(1,5),(2,3),(2,3) give num 2.
            int num = 0;
            for(int i = 0; i < points.Length; i ++) {
                int val = 0;

                for(int j = i + 1; j < points.Length; j ++) {
                    if(points[i].X == points[j].X && points[i].Y == points[j].Y) {
                        val ++;
                    }
                }

                if(val == 0) {
                    num ++;
                }
            }

            // Below three such points the base bounds are returned.
            if(num < 3) {
                return  base.GetBounds(series, axisType, allSeries);
            }

            // The value bounds are the minimum and maximum of the interpolated curve. Arguments
            // that repeat or fall give no curve (MinValue above MaxValue), so the base bounds are used.
            CubicSplineInterpolation ci = new CubicSplineInterpolation(points);
            if(ci.MinValue > ci.MaxValue) {
                return base.GetBounds(series, axisType, allSeries);
            }

            return new Bounds(ci.MinValue, ci.MaxValue);
        }
        /// <summary>
        /// Gets the value of side indents for current series view object.
        /// </summary>
        /// <remarks>
        /// Side indents are indicated in percentage of the available chart area width.
        /// </remarks>
        /// <returns>
        /// A side indent value.
        /// </returns>
        public override double GetSideIndent() {
            // Spline views use no side indent.
            return 0;
        }
        /// <summary>
        /// Represents the badge that is needed for the legend item representing this series view.
        /// The <see cref="T:GarteTo.Charts.Legend" /> object use this badge when drawing the legend.
        /// </summary>
        /// <param name="graphicStream">
        /// The <see cref="P:GarteTo.Charts.ChartComposite.GraphicStream" /> which must be used to draw.
        /// </param>
        /// <param name="area">
        /// The legend badge area.
        /// </param>
        /// <param name="seriesValueIndex">
        /// An index of a series value that will be represented by the legend item.
        /// </param>
        public override void PaintLegendValueBadge(GarteTo.Framework.Drawing.GraphicStream graphicStream, VectorRectangle area, int seriesValueIndex) {
            // The per-value badge is the series badge, so seriesValueIndex is not used.
            PaintLegendBadge(graphicStream , area);
        }
    }
}
