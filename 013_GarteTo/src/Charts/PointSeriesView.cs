/*
 * Draws a series as circles whose size follows each point's radius value, scaled so the largest
 * radius matches MaxRadius and no circle is smaller than MinRadius. CreateElementsForSeries first
 * finds the largest radius and the scale factor, then resolves the minimum radius, and builds one
 * element per value through GetElementAtValue. Radii given as percents or Auto are resolved
 * against the larger side of the chart area. DrawingStyle picks either a flat palette fill or one
 * of two spherical gradients derived from the palette color, and the legend badge reuses the same
 * fills.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;

using GarteTo.Charts.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;
using Element = GarteTo.Instrumentation.Model.Element;

namespace GarteTo.Charts
{
    /// <summary>
    /// Design-time choices for MaxRadius: Auto, a constant of 100, or 10 or 5 percent of the chart
    /// area.
    /// </summary>
    internal class SmartValuePointSeriesViewMaxRadiusConverter : SmartValueConverterBase
    {
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var values = new System.Collections.ArrayList();
            values.Add(SmartValue.Auto);
            values.Add(new SmartValue(SmartValueKind.Constant, 100));
            values.Add(new SmartValue(SmartValueKind.Percent, 10));
            values.Add(new SmartValue(SmartValueKind.Percent, 5));
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(values);
        }
    }

    /// <summary>
    /// Design-time choices for MinRadius: Auto, constants of 5 or 10, or 1 percent of the chart
    /// area.
    /// </summary>
    internal class SmartValuePointSeriesViewMinRadiusConverter : SmartValueConverterBase
    {
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var values = new System.Collections.ArrayList();
            values.Add(SmartValue.Auto);
            values.Add(new SmartValue(SmartValueKind.Constant, 5));
            values.Add(new SmartValue(SmartValueKind.Constant, 10));
            values.Add(new SmartValue(SmartValueKind.Percent, 1));
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(values);
        }
    }

    [System.Runtime.InteropServices.ComVisible(true)]public class PointSeriesView : SimpleAxisSeriesView
    {
        #region _. Properties .

        /// <summary>
        /// Changing the style raises OnSeriesViewChanged; assigning the current value again does
        /// nothing.
        /// </summary>
        private PointSeriesDrawingStyle drawingStyle = PointSeriesDrawingStyle.None; 
        /// <summary>
        /// <para>Determines points drawing style.</para>
        /// </summary>
        [XSerializable]
        [Category("Behaviour")]
        [DefaultValue(PointSeriesDrawingStyle.None)]
        [LocalizableDescription("Charts.Description", "PointSeriesView.DrawingStyle", "Determines points drawing style.")]
        public PointSeriesDrawingStyle DrawingStyle
        {
            get { return drawingStyle; }
            set
            {
                if (drawingStyle != value)
                {
                    drawingStyle = value;
                    OnSeriesViewChanged(new EventArgs());
                }
            }
        }

        public override bool IsValueLegendItemSupported => true;

        /// <summary>
        /// The size the largest point radius is scaled to; Auto means 25 percent of the larger
        /// chart area side. Unlike DrawingStyle, setting it does not call OnSeriesViewChanged.
        /// </summary>
        private SmartValue maxRadius = SmartValue.Auto;
        [Category("Behaviour")]
        [XSerializable]
        [LocalizableDescription("Charts.Description", "PointSeriesView.MaxRadius", "Determines maximum radius of series points.")]
        [DefaultValue(typeof(SmartValue), "Auto")]
        [TypeConverter(typeof(SmartValuePointSeriesViewMaxRadiusConverter))]
        public SmartValue MaxRadius
        {
            get { return maxRadius; }
            set
            {
                maxRadius = value;
            }
        }



        /// <summary>
        /// The lower limit for each drawn radius; Auto means 1 percent of the larger chart area
        /// side.
        /// </summary>
        private SmartValue minRadius = SmartValue.Auto;
        /// <summary>
        /// <para>Determines the minimum radius of the series points.</para>
        /// </summary>
        [LocalizableDescription("Charts.Description", "PointSeriesView.MinRadius", "Determines the minimum radius of the series points.")]
        [XSerializable]
        [Category("Behaviour")]
        [TypeConverter(typeof(SmartValuePointSeriesViewMinRadiusConverter))]
        [DefaultValue(typeof(SmartValue), "Auto")]
        public SmartValue MinRadius
        {
            get { return minRadius; }

            set
            {
                minRadius = value;
            }
        }


        #endregion


        /// <summary>
        /// <para>Calculates the elements of the series.</para>
        /// </summary>
        /// <param name="series">
        /// <para>The series to calculate elements for.</para>
        /// </param>
        protected override void CreateElementsForSeries(Series series)
        {
            // Holds the largest radius among the point values; values of other types are skipped.
            // If no value has a positive radius, k stays 0 and every circle falls back to the
            // minimum radius.
            double r = 0;

            for (int i = 0; i < series.Values.Count; i++)
            {
                var seriesValue = series.Values[i] as PointSeriesValue;
                if (seriesValue != null)
                    r = Math.Max(r, seriesValue.Radius);
            }

            // Example: a largest radius of 20 with MaxRadius Constant 100 gives k = 5, so a value
            // of radius 4 is drawn at 20.
            double k = r > 0 ? GetCoefficient(r) : 0;
            double minRadius = 0.0d;

            // Any other kind leaves the minimum at 0.
            switch (MinRadius.Kind)
            {
                case SmartValueKind.Constant:
                    minRadius = MinRadius.Value;
                    break;
                case SmartValueKind.Percent:
                    minRadius = CalculateRadiusByChartArea(MinRadius.Value);
                    break;
                case SmartValueKind.Auto:
                    minRadius = CalculateRadiusByChartArea(1.0);
                    break;
                default:
                    break;
            }

            // The stored per-value rectangles of the series' own view are cleared before its
            // elements are rebuilt through that view.
            var view = series.View as PointSeriesView;
            view.ClearSeriesValueRectangles();

            view.ClearSeriesValueRectangles();
            for (int i = 0; i < series.Values.Count; i++)
            {
                var seriesValue = series.Values[i] as SeriesValue;
                if (seriesValue != null)
                    series.AddElement(view.GetElementAtValue(series, seriesValue, k, minRadius));
            }
        }

        /// <summary>
        /// <para>The virtual method. Calculates an element for the specified value and returns it.</para>
        /// </summary>
        /// <param name="series">
        /// <para>The series the specified value belongs to.</para>
        /// </param>
        /// <param name="seriesValue">
        /// <para>Series value that is being calculated.</para>
        /// </param>
        /// <param name="k">
        /// <para>The coefficient.</para>
        /// </param>
        /// <returns>
        /// <para>A new Ellipse element.</para>
        /// </returns>
        protected virtual Element GetElementAtValue(Series series, SeriesValue seriesValue, double k, double minRadius)
        {
            // A value that is not a PointSeriesValue gets a default Ellipse, with no size,
            // position or fill set here.
            var ellipse = new Ellipse();

            var pointSeriesValue = seriesValue as PointSeriesValue;
            if (pointSeriesValue != null)
            {
                double argument = series.GetArgumentBySeriesValue(pointSeriesValue);

                // Palette index for this element's stroke and fill, taken from
                // GetNextElementIndex.
                int index = GetNextElementIndex();

                // Example: radius 1, k 5 and minRadius 10 give max(5, 10) = 10.
                var radius = Math.Max(pointSeriesValue.Radius * k, minRadius);
                ellipse.Size = new Vector(radius, radius);

                ellipse.Stroke = GetPaletteStroke(index);

                // If the series cannot map the value to a point, the exception is stored in
                // series.Error and the ellipse keeps its default center, but it still receives a
                // fill below.
                try
                {
                    ellipse.Center = series.GetPoint(argument, seriesValue.Value);
                    var leftBottom = series.GetPoint(argument, 0);
                    var center = series.GetPoint(series.GetArgumentBySeriesValue(pointSeriesValue), 0);
                    // Records, for this value, the segment from the argument's point at value 0 to
                    // the circle center.
                    AddSeriesValueSegment(seriesValue, new Segment(center, ellipse.Center));
                }
                catch (InvalidOperationException ex)
                {
                    series.Error = ex;
                }

                var baseFill = GetPaletteFill(index);

                // A style not listed here leaves the fill unset.
                switch (DrawingStyle)
                {
                    case PointSeriesDrawingStyle.Concave:

                        ellipse.Fill = GetConcaveFill(radius, ellipse.Center,  baseFill);
                        break;

                    case PointSeriesDrawingStyle.SoftEdge:

                        ellipse.Fill = GetSoftEdgeFill(radius, ellipse.Center, baseFill);
                        break;
                    case PointSeriesDrawingStyle.None:

                        ellipse.Fill = baseFill;

                        break;
                }
            }

            return ellipse;
        }

        private MultiGradientSphericalFill GetSoftEdgeFill(double radius, Vector center, Fill fill)
        {
            // Gradient stops are 60 darker at offset 0, 5 darker at 0.4, and the plain color from
            // 0.5 to 1; channels are clamped at 0.
            var result = new MultiGradientSphericalFill(center, radius);

            var baseColor = fill.GetReplaceColor();

            // The three-component Color.FromArgb overload makes these colors fully opaque,
            // whatever the alpha of the base color.
            Color color1 = Color.FromArgb(Math.Max(baseColor.R - 5, 0), Math.Max(baseColor.G - 5, 0), Math.Max(baseColor.B - 5, 0));
            Color color2 = Color.FromArgb(Math.Max(baseColor.R - 60, 0), Math.Max(baseColor.G - 60, 0), Math.Max(baseColor.B - 60, 0));

            result.Colors.Add(new GradientColor(color2, 0.0));
            result.Colors.Add(new GradientColor(color1, 0.4));
            result.Colors.Add(new GradientColor(baseColor, 0.5));
            result.Colors.Add(new GradientColor(baseColor, 1));

            return result;
        }

        private MultiGradientSphericalFill GetConcaveFill(double radius, Vector center, Fill fill)
        {
            var result = new MultiGradientSphericalFill(center, radius);

            var baseColor = fill.GetReplaceColor();

            // Example for base (100, 150, 250): colorWhite is (120, 170, 255), colorBase1 (80,
            // 130, 230), colorBase2 (130, 180, 255) and colorBase3 (90, 140, 240).
            Color colorWhite = Color.FromArgb(Math.Min(baseColor.R + 20, 255), Math.Min(baseColor.G + 20, 255), Math.Min(baseColor.B + 20, 255));

            Color colorBase1 = Color.FromArgb(Math.Max(baseColor.R - 20, 0), Math.Max(baseColor.G - 20, 0), Math.Max(baseColor.B - 20, 0));
            Color colorBase2 = Color.FromArgb(Math.Min(baseColor.R + 30, 255), Math.Min(baseColor.G + 30, 255), Math.Min(baseColor.B + 30, 255));
            Color colorBase3 = Color.FromArgb(Math.Max(baseColor.R - 10, 0), Math.Max(baseColor.G - 10, 0), Math.Max(baseColor.B - 10, 0));

            // The stops at 0.2 and 0.21 switch almost at once from 30 lighter to 20 darker, and
            // the part from 0.6 to 1 is 20 lighter.
            result.Colors.Add(new GradientColor(colorBase3, 0.0));
            result.Colors.Add(new GradientColor(colorBase2, 0.2));
            result.Colors.Add(new GradientColor(colorBase1, 0.21));
            result.Colors.Add(new GradientColor(colorWhite, 0.6));
            result.Colors.Add(new GradientColor(colorWhite, 1.0));


            return result;
        }

        /// <summary>
        /// Returns the given percent of the larger side of the chart area, or 0 when the view has
        /// no series or the series has no chart area. Example: a 400 by 300 area at 10 percent
        /// gives 40.
        /// </summary>
        private double CalculateRadiusByChartArea(double percent)
        {
            double radius = 0;

            if (Series != null)
            {
                ChartArea area = Series.ChartArea;
                if (area != null)
                {
                    var s = area.Size;
                    radius = Math.Max(s.X, area.Size.Y) / 100.0 * percent;
                }
            }

            return radius;
        }


        /// <summary>
        /// Computes the scale factor that maps maxR, the largest point radius, to the MaxRadius
        /// size; any other kind returns 0. The only caller passes a positive maxR.
        /// </summary>
        private double GetCoefficient(double maxR)
        {
            double k = 0;

            switch (MaxRadius.Kind)
            {
                case SmartValueKind.Constant:
                    k = MaxRadius.Value / maxR;
                    break;
                case SmartValueKind.Percent:
                    k = CalculateRadiusByChartArea(MaxRadius.Value) / maxR;
                    break;
                case SmartValueKind.Auto:
                    k = CalculateRadiusByChartArea(25.0) / maxR;
                    break;
            }

            return k;
        }

        ///<exclude/>
        public override SeriesView Clone()
        {
            // Copies the stored stroke and fill plus the three point settings; any other state of
            // the new view starts at its defaults.
            var view = new PointSeriesView();

            view.Stroke = StoredStroke;
            view.Fill = StoredFill;

            view.MaxRadius = MaxRadius;
            view.MinRadius = MinRadius;
            view.DrawingStyle = DrawingStyle;

            return view;
        }

        ///<exclude/>
        public override Type GetSeriesValueType()
        {
            return typeof(PointSeriesValue);
        }

        /// <summary>
        /// Gets distance between start/end serie value and olsteres.
        /// </summary>
        /// <returns>
        /// Zero.
        /// </returns>
        public override double GetSideIndent()
        {
            return 0;
        }

        /// <summary>
        /// <para>Paints series badge in the legend.</para>
        /// </summary>
        /// <param name="graphicStream">Graphics stream.</param>
        /// <param name="area">
        /// <para>The area to paint the label in.</para>
        /// </param>
        /// <param name="seriesValueIndex"><para>item index</para></param>
        public override void PaintLegendValueBadge(GraphicStream graphicStream, VectorRectangle area, int seriesValueIndex)
        {
            if (graphicStream != null)
            {
                // The badge circle fits the smaller side of the area, while the gradient builders
                // receive twice this radius.
                double radius = Math.Min(area.Width, area.Height) / 2;
                graphicStream.DrawCircle(GetPaletteStroke(seriesValueIndex), area.Center, radius);

                Fill fill = Fill.Empty;

                // Uses the same style choice as the chart elements, so the legend matches the
                // points.
                switch (DrawingStyle)
                {
                    case PointSeriesDrawingStyle.Concave:

                        fill = GetConcaveFill(2*radius, area.Center, GetPaletteFill(seriesValueIndex));
                        break;
                    case PointSeriesDrawingStyle.SoftEdge:

                        fill = GetSoftEdgeFill(2*radius, area.Center, GetPaletteFill(seriesValueIndex));
                        break;
                    case PointSeriesDrawingStyle.None:

                        fill = GetPaletteFill(seriesValueIndex);
                        break;
                }

                graphicStream.FillCircle(fill, area.Center, radius);
            }
        }

        /// <overloads>
        /// <para>Paints series in the specified rectangle.</para>
        /// </overloads>
        /// <summary>
        /// <para>Paints series in the specified rectangle.</para>
        /// </summary>
        /// <param name="graphicStream">The graphic stream to paint the series in.</param>
        /// <param name="area">
        /// <para>The area where the series will be painted.</para>
        /// </param>
        public override void PaintLegendBadge(GraphicStream graphicStream, VectorRectangle area)
        {
            // Uses the first palette entry, index 0.
            PaintLegendValueBadge(graphicStream, area, 0);
        }
    }
}
