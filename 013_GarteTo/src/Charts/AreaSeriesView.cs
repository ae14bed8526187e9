using System;
using System.Collections;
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
    ///   <para>An abstract base class for all <i>series views</i> that represent the data in the form of an area. An area is filled and outlined using the palette fill and stroke of the series.
    ///     An area series view must always be a part of a <see cref="T:GarteTo.Charts.SeriesBase" />
    ///     <i>(abstract base class for all series)</i>.</para>
    /// </summary>
    /// <remarks>
    /// The values of all series with the same argument are summed up, and the resulting points are passed
    /// to <see cref="M:GarteTo.Charts.AreaSeriesViewBase.CreateElementForSeries(GarteTo.Charts.ChartArea,GarteTo.Charts.Series,GarteTo.Charts.AreaSeriesViewPoint[])" />.
    /// </remarks>
    [ComVisible(true)]
    public abstract class AreaSeriesViewBase : AxisSeriesView {
        /// <summary>
        ///   <para>Adds an element to a chart area that is needed for the presentation of a <see cref="T:GarteTo.Charts.Series" /> object.</para>
        /// </summary>
        /// <param name="area">
        /// A <see cref="T:GarteTo.Charts.ChartArea" /> object to which an element is being added.
        /// </param>
        /// <param name="series">
        /// A <see cref="T:GarteTo.Charts.Series" /> object for which an element is being added.
        /// </param>
        /// <param name="points">
        /// An array of area elements.
        /// </param>
        protected abstract void CreateElementForSeries(ChartArea area, Series series, AreaSeriesViewPoint[] points);
        /// <summary>
        /// Indicates if a series view supports a value legend, i.e. if the corresponding
        /// value is being shown in a legend item randered for this series.
        /// </summary>
        /// <remarks>
        /// This property is overriden in an area series view to return the <B>true</B> value.
        /// </remarks>
        public override bool IsValueLegendItemSupported {
            get { return true; }
        }
        /// <summary>
        /// Overrides the method of <see cref="T:GarteTo.Charts.SeriesView" /> object to make elements to represent the series in a chart.
        /// </summary>
        /// <param name="area">
        /// A <see cref="T:GarteTo.Charts.ChartArea" /> object to which an element is being added.
        /// </param>
        public override void CreateElements(ChartArea area) {
            // Collects the series of this view type that are not yet painted in the area. Every
            // one of them is registered through area.PaintContext.AddSeries below.
            Series[] seriesCollection = GetNotPaintedSeries(area, this.GetType());
            // Keyed by argument, so the keys stay in ascending order, and each key maps to the sum
            // of all values at that argument. For example, series A (1,2),(2,3) and series B (1,4)
            // give {1: 6, 2: 3}.
            SortedList points = new SortedList();

            for(int j = 0; j < seriesCollection.Length; j ++) {
                for(int i = 0; i < seriesCollection[j].Values.Count; i ++) {
                    double argument = seriesCollection[j].GetArgumentByIndex(i);
                    SeriesValue seriesValue = seriesCollection[j].Values[i] as SeriesValue;

                    if(seriesValue == null) {
                        // This view reads only SeriesValue.Value, so any other kind of value, such
                        // as a FinancialSeriesValue, is rejected.
                        throw ChartExceptionBuilder.SeriesValueDoesNotContainsProperty("Value");
                    }

                    double val = seriesValue.Value;

                    // A repeated argument, whether in the same series or another one, adds to the
                    // existing sum instead of adding a new key.
                    if(!points.ContainsKey(argument)) {
                        points.Add(argument, val);
                    } else {
                        // SortedList stores the value boxed as object, so it is unboxed, increased
                        // and stored back.
                        double res = (double)points[argument];

                        res += val;
                        points[argument] = res;
                    }
                }
            }

            AreaSeriesViewPoint[] values = new AreaSeriesViewPoint[points.Count];
            double min = ((IScale)this.Series.ValueAxis).Minimum;

            for(int i = 0; i < values.Length; i ++) {
                // GetKey walks the keys in sorted order, so the resulting points run left to
                // right by argument.
                double argument = (double)points.GetKey(i);

                values[i] = new AreaSeriesViewPoint(argument, 0, (double)points[argument]);
            }

            for(int i = 0; i < seriesCollection.Length; i ++) {
                // Every series is handed the same array of summed points, then recorded as
                // painted so it is not picked up again.
                CreateElementForSeries(area, seriesCollection[i], values);
                area.PaintContext.AddSeries(seriesCollection[i]);
            }
        }
        /// <summary>
        /// Gets an element to draw.
        /// </summary>
        /// <param name="points">
        /// Points which must be connected by the element.
        /// </param>
        /// <param name="paletteIndex">
        /// A <see cref="T:GarteTo.Charts.Series" /> palette index.
        /// </param>
        protected virtual GarteTo.Instrumentation.Model.Element GetElement(GarteTo.Framework.Drawing.Vector[] points, int paletteIndex) {
            // The points are joined into one closed polygon that is filled and outlined with the
            // palette entry for the given index.
            PolygonElement ret = new PolygonElement(points);

            ret.Fill = GetPaletteFill(paletteIndex);
            ret.Stroke = GetPaletteStroke(paletteIndex);

            return ret;
        }
        /// <summary>
        /// Overridden in a simple series view to determine
        /// the type of series values supported by this series view.
        /// </summary>
        public override System.Type GetSeriesValueType() {
            return typeof(SeriesValue);
        }
        /// <summary>
        /// Represents the badge that is needed for the legend item representing this series view. The <see cref="T:GarteTo.Charts.Legend" /> object use this badge
        /// when drawing the legend.
        /// </summary>
        /// <param name="graphicStream">
        /// A <see cref="P:GarteTo.Charts.ChartComposite.GraphicStream" /> which must be used to draw.
        /// </param>
        /// <param name="area">
        /// A legend badge area.
        /// </param>
        public override void PaintLegendBadge(GraphicStream graphicStream, VectorRectangle area) {
            // The five vertices trace a peaked shape: bottom-left, middle of the left side, top
            // centre, middle of the right side, bottom-right.
            GarteTo.Framework.Drawing.Vector[] vertices = new GarteTo.Framework.Drawing.Vector[5];

            vertices[0] = area.BottomLeft;
            vertices[1] = area.LeftCenter;
            vertices[2] = area.TopCenter;
            vertices[3] = area.RightCenter;
            vertices[4] = area.BottomRight;

            // Palette index 0 is used when the view is not attached to a series.
            int index = 0;

            if(Series != null) {
                index = Series.PaletteIndex;
            }

            graphicStream.FillPolygon(GetPaletteFill(index), vertices);
            graphicStream.DrawPolygon(GetPaletteStroke(index), vertices);
        }
        /// <summary>
        /// Gets the value of side indents for current series view object.
        /// </summary>
        /// <remarks>
        /// Side indents are indicated in percentage of the available chart
        /// area width.
        /// </remarks>
        public override double GetSideIndent() {
            // Area views use no side indent, since indents are a percentage of the area width.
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
        /// Index of a series value that will be represented by the legend item.
        /// </param>
        public override void PaintLegendValueBadge(GarteTo.Framework.Drawing.GraphicStream graphicStream, VectorRectangle area, int seriesValueIndex) {
            // The per-value badge is the same as the series badge, so seriesValueIndex is not
            // used.
            PaintLegendBadge(graphicStream , area);
        }
    }

    /// <summary>
    /// A series view to draw a series in an <see cref="T:GarteTo.Charts.AreaSeriesView" /> way.
    /// </summary>
    [ComVisible(true)]
    public class AreaSeriesView : AreaSeriesViewBase {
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
        /// An array of points to be added.
        /// </param>
        protected override void CreateElementForSeries(ChartArea area, Series series, AreaSeriesViewPoint[] items) {
            // Segments and the element are built by the view that the series holds, not by this
            // instance.
            AreaSeriesView areaView = series.View as AreaSeriesView;

            int valuesCount = series.Values.Count;
            // Two vertices per value. The first half is the baseline at value 0, left to right,
            // and the second half holds the value points in reverse. For 3 values the order is b0,
            // b1, b2, t2, t1, t0, which closes the outline.
            GarteTo.Framework.Drawing.Vector[] points = new GarteTo.Framework.Drawing.Vector[valuesCount * 2];
            bool addSeries = true;

            for(int i = 0; i < valuesCount; i ++) {
                SeriesValue seriesValue = series.Values[i] as SeriesValue;
                if(seriesValue == null) {
                    throw ChartExceptionBuilder.SeriesValueDoesNotContainsProperty("Value");
                }

                double argument = series.GetArgumentBySeriesValue(seriesValue);
                double value = seriesValue.Value;
                GarteTo.Framework.Drawing.Vector v1 = GarteTo.Framework.Drawing.Vector.Empty, v2 = GarteTo.Framework.Drawing.Vector.Empty;

                // GetPoint may throw InvalidOperationException. The error is stored on the series
                // and the loop goes on, so later values still record their segments.
                try {
                    v1 = series.GetPoint(argument, 0);
                    v2 = series.GetPoint(argument, value);

                    // Each value records a segment from the baseline up to its value.
                    areaView.AddSeriesValueSegment(seriesValue, new Segment(v1, v2));
                    points[i] = v1;
                    points[points.Length - 1 - i] = v2;
                } catch(InvalidOperationException ex) {
                    addSeries = false;
                    series.Error = ex;
                }
            }

            // The polygon is added only when every value was mapped to a point.
            if(addSeries) {
                series.AddElement(areaView.GetElement(points, series.PaletteIndex));
            }
        }
        /// <summary>
        /// Makes a copy of the current object instance.
        /// </summary>
        public override GarteTo.Charts.SeriesView Clone() {
            // Only the stored fill and stroke are carried over to the copy.
            AreaSeriesView obj = new AreaSeriesView();

            obj.Fill = StoredFill;
            obj.Stroke = StoredStroke;

            return obj;
        }
    }
}
