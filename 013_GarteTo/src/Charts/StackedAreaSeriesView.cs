using System;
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
    /// A series view to draw the values of a <see cref="T:GarteTo.Charts.Series" /><B> </B>in the <see cref="T:GarteTo.Charts.StackedAreaSeriesView" /><B>
    /// </B>form.
    /// </summary>
    [ComVisible(true)]
    public class StackedAreaSeriesView : AreaSeriesViewBase {
        /// <summary>
        /// Gets the boundaries of a <see cref="T:GarteTo.Charts.Series" /> that will be displayed in the
        /// <see cref="T:GarteTo.Charts.StackedAreaSeriesView" /> for all series
        /// displayed in this way in a given <see cref="P:GarteTo.Charts.ChartArea.Series" />.
        /// </summary>
        public override Bounds GetBounds(Series series, AxisType axisType, Series[] allSeries) {
            if(axisType == AxisType.Argument) {
                return base.GetBounds(series, axisType, allSeries);
            }

            // The value range covers all stacked-area series together, because the top of the
            // stack is their sum.
            return CalculateStackedValueBounds(GetSeries(allSeries, this.GetType()));
        }
        /// <summary>
        /// Gets an element to draw.
        /// </summary>
        /// <param name="area">
        /// A chart area object.
        /// </param>
        /// <param name="series">
        /// A series object.
        /// </param>
        /// <param name="items">
        /// An array of points.
        /// </param>
        protected override void CreateElementForSeries(ChartArea area, Series series, AreaSeriesViewPoint[] items) {
            StackedAreaSeriesView areaView = series.View as StackedAreaSeriesView;

            ResetElementIndex();

            int pointsCount = items.Length;
            // Two vertices per point. The first half is the current lower edge, right to left, and
            // the second half is the new top, left to right.
            GarteTo.Framework.Drawing.Vector[] points = new GarteTo.Framework.Drawing.Vector[pointsCount * 2];

            try {
                for(int i = 0; i < pointsCount; i ++) {
                    // Items still hold the stack height from earlier calls here, so this reversed
                    // walk forms the lower edge.
                    points[i] = series.GetPoint(items[pointsCount - 1 - i].Argument, items[pointsCount - 1 - i].Value);
                }
            } catch (InvalidOperationException ex) {
                series.Error = ex;
            }

            for(int i = 0; i < series.Values.Count; i ++) {
                SeriesValue seriesValue = series.Values[i] as SeriesValue;

                if(seriesValue == null) {
                    throw ChartExceptionBuilder.SeriesValueDoesNotContainsProperty("Value");
                }

                double argument = series.GetArgumentBySeriesValue(seriesValue);

                for(int j = 0; j < pointsCount; j ++) {
                    // Arguments are matched by exact double equality.
                    if(items[j].Argument == argument) {
                        // Stacking accepts only non-negative values, so the stack never goes down.
                        if(seriesValue.Value < 0) {
                            throw ChartExceptionBuilder.NegativeValueException();
                        } else {
                            try {
                                GarteTo.Framework.Drawing.Vector point1 = series.GetPoint(argument, items[j].Value);

                                // Items are raised in place so the next call stacks on this
                                // series. For example, a base of 4 plus a value of 3 records a
                                // segment from 4 to 7 and leaves 7.
                                items[j].Value = seriesValue.Value + items[j].Value;

                                GarteTo.Framework.Drawing.Vector point2 = series.GetPoint(argument, items[j].Value);

                                areaView.AddSeriesValueSegment(seriesValue, new Segment(point1, point2));
                            } catch (InvalidOperationException ex) {
                                series.Error = ex;
                            }
                        }
                    }
                }
            }

            for(int i = 0; i < pointsCount; i ++) {
                // The new top is read after all of this series' values were added.
                points[pointsCount + i] = series.GetPoint(items[i].Argument, items[i].Value);
            }

            series.AddElement(areaView.GetElement(points, series.PaletteIndex));
        }
        /// <summary>
        /// Makes a copy of the current object instance.
        /// </summary>
        public override GarteTo.Charts.SeriesView Clone() {
            StackedAreaSeriesView obj = new StackedAreaSeriesView();

            obj.Fill = StoredFill;
            obj.Stroke = StoredStroke;

            return obj;
        }
    }
}
