/*
 * Renders a bar-style series in which each value becomes a LevelElement in its own slot at each
 * argument. Every element spans the full height of the value axis, and the value sets how much of
 * it belongs to the active layer. CreateElements takes the arguments from an ArgumentValuesMap and
 * splits AreaWidth evenly among all values sharing an argument. For each value it builds an
 * element with GetElement and records a segment from zero to the value. The inherited Fill and
 * ViewType are hidden with fixed behaviour. Clone copies settings through the base-class Fill and
 * clones both layer property sets.
 */
namespace GarteTo.Charts
{
    using System;
    using System.ComponentModel;
    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Localization;
    using GarteTo.Framework.Model;
    using GarteTo.Framework.Serialization;
    using GarteTo.Instrumentation.Model.Drawing;
    
    
    /// <summary>
    /// Represents the level diagram.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class LevelSeriesView : BarSeriesViewBase
    {
        #region Fields
        
        /// <summary>
        /// Antialiasing is on by default and is passed to each element.
        /// </summary>
        private bool smooth = true;
        /// <summary>
        /// Separate instances are created per view, so the two layers of one view do not share
        /// settings.
        /// </summary>
        private LevelProperties activeLayer = new LevelProperties();
        private LevelProperties inactiveLayer = new LevelProperties();

        #endregion // Fields
 
        #region Properties
        /// <summary>
        /// Initializes a new instance of the <b>LevelSeriesView</b> class.
        /// </summary>
        public LevelSeriesView()
        {
        }

        /// <summary>
        /// An element fill style.
        /// </summary>
        /// <remarks>Invalid in the <b>LevelSeriesView</b> class.</remarks>
        [System.ComponentModel.Browsable(false)]
        public new GarteTo.Framework.Drawing.Fill Fill
        {
            get
            {
                // The hiding property always reports null and ignores assignments. The real fill
                // is reached through StoredFill or a cast to BarSeriesViewBase.
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns type of the series view. The method always returns the<b> ViewType.Bar</b> value.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public new ViewType ViewType
        {
            get
            {
                // The view type is fixed and cannot be changed through this property.
                return ViewType.Bar;
            }
            set
            {
            }
        }

        /// <summary>
        /// Indicates whether antialiasing is used.
        /// </summary>
        [GarteTo.Framework.Localization.LocalizableDescription("Instrumentation.Model.Description", "Element.Smooth", "Indicates whether antialiasing is used.")]
        [GarteTo.Framework.Serialization.XSerializable]
        [System.ComponentModel.Category("Appearance")]
        public bool Smooth
        {
            get
            {
                return this.smooth;
            }
            // Unlike the layer setters, changing Smooth raises no change notification.
            set
            {
                this.smooth = value;
            }
        }

        /// <summary>
        /// Preperties for the active level.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        [GarteTo.Framework.Serialization.XSerializable]
        [GarteTo.Framework.Localization.LocalizableDescription("Charts.Description", "AciveLayer", "")]
        public LevelProperties AciveLayer
        {
            get
            {
                return this.activeLayer;
            }

            set
            {
                // Assigning a layer always notifies, even when the same instance is assigned
                // again.
                this.activeLayer = value;
                this.OnSeriesViewChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Preperties for the bottom-level layer of the element.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        [GarteTo.Framework.Serialization.XSerializable]
        [GarteTo.Framework.Localization.LocalizableDescription("Charts.Description", "InaciveLayer", "Preperties for the bottom-level layer of the element.")]
        public LevelProperties InaciveLayer
        {
            get
            {
                return this.inactiveLayer;
            }

            set
            {
                this.inactiveLayer = value;
                this.OnSeriesViewChanged(new EventArgs());
            }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Returns a new instance of the bounds limited by the bounds of the series and axes values.
        /// </summary>
        /// <param name="series">Series is determined by the bounds.</param>
        /// <param name="axisType">Axis bounds of which will be determined.</param>
        /// <param name="allSeries">The series collection of all series in a corresponding chart.</param>
        /// <returns>Returns a new instance of the bounds limited by the bounds of the series and axes values.</returns>
        public override Bounds GetBounds(Series series, AxisType axisType, Series[] allSeries)
        {
            // The value axis range comes from each value's own bounds. Its upper limit is read in
            // GetElement and CreateElements as the top of every element.
            if (axisType == AxisType.Argument)
            {
                return base.GetBounds(series, axisType, allSeries);
            }

            Bounds bounds = Bounds.Empty;
            foreach (SeriesValue value in series.Values)
            {
                bounds.Union(value.GetValueBounds());
            }

            return bounds;
        }

        /// <inheritdoc/>
        [GarteTo.Framework.ExcludeDocumentation]
        protected override GarteTo.Instrumentation.Model.Element GetElement(VectorRectangle area, double value, int paletteIndex)
        {
            LevelElement element = new LevelElement();

            element.ActiveLevel = this.AciveLayer;
            element.InactiveLevel = this.InaciveLayer;

            element.Fill = this.StoredFill;
            element.Smooth = this.Smooth;
            element.Stroke = this.Stroke;
            element.Width = area.Width;

            // Zero is the lower end of the fill ratio, whatever the axis minimum is.
            double minimum = 0;
            double maximum = ((GarteTo.Instrumentation.Model.IScale)this.Series.ValueAxis).Maximum;

            // The element grows from the bottom centre of its area toward the top centre.
            element.EndPoint = area.TopCenter;
            element.StartPoint = area.BottomCenter;

            // ValuePortion is the value's share of the zero-to-maximum range. Example: value 30
            // with maximum 120 gives 0.25. A maximum of zero gives 0 instead of dividing by zero.
            element.ValuePortion = maximum != minimum ? value / (maximum - minimum) : 0;

            return element;
        }

        /// <summary>
        /// Lays out one element per value at each argument of the map. All values at one argument
        /// share AreaWidth equally.
        /// </summary>
        [GarteTo.Framework.ExcludeDocumentation]
        protected override void CreateElements(ArgumentValuesMap map, ChartArea area)
        {
            int num = map.Count;
            for (int i = 0; i < num; i++)
            {
                double argument = map.GetArgument(i);

                SeriesValueInfoCollection values = map.GetSeriesValueInfos(argument);
                int values_count = values.Count;
                for (int n = 0; n < values_count; n++)
                {
                    SeriesValueInfo valueInfo = values[n];
                    SeriesValue value = valueInfo.SeriesValue;
                    Series series = valueInfo.Series;

                    LevelSeriesView view = series.View as LevelSeriesView;

                    // Example: argument 3, AreaWidth 0.9 and three values give slots 0.3 wide. For
                    // n = 0, xValue = 3 − 0.45 + 0.3 = 2.85, so the slot spans 2.55 to 2.85.
                    double width = view.AreaWidth / values_count;
                    double xValue = argument - view.AreaWidth / 2.0 + width * (n + 1);

                    try
                    {
                        // The element area runs from the slot's right edge at the axis maximum to
                        // its left edge at zero. It therefore covers the full axis height, and the
                        // value is shown only through ValuePortion.
                        Vector start = series.GetPoint(xValue, ((GarteTo.Instrumentation.Model.IScale)this.Series.ValueAxis).Maximum);
                        Vector end = series.GetPoint(xValue - width, 0);
                        Vector areaSize = end - start;

                        // The segment is placed at the slot centre (2.7 in the example above) and
                        // spans from zero to the actual value.
                        Segment areaSegment = new Segment(
                            series.GetPoint(xValue - width / 2, 0),
                            series.GetPoint(xValue - width / 2, value.Value)
                            );

                        GarteTo.Instrumentation.Model.Element element = view.GetElement(
                               new VectorRectangle(start, areaSize).GetPositiveRectangle(), value.Value
                               );

                        series.AddElement(element);

                        view.AddSeriesValueSegment(value, areaSegment);

                    }
                    catch (InvalidOperationException e)
                    {
                        // A mapping failure is stored on the series, and the loop moves on to the
                        // next value.
                        series.Error = e;
                        continue;
                    }
                }
            }
        }

        /// <inheritdoc/>
        public override SeriesView Clone()
        {
            LevelSeriesView view = new LevelSeriesView();

            view.Stroke = this.Stroke;
            ((BarSeriesViewBase)view).Fill = this.StoredFill;
            view.AreaWidth = this.AreaWidth;

            // Each layer is cloned, so editing the copy's layers leaves this view's layers
            // unchanged.
            view.AciveLayer = (LevelProperties)((ICloneable)this.AciveLayer).Clone();
            view.InaciveLayer = (LevelProperties)((ICloneable)this.InaciveLayer).Clone();

            return view;
        }

        /// <inheritdoc/>
        public override void PaintLegendBadge(GraphicStream graphicStream, VectorRectangle area)
        {
            // The badge is built with value 1.0, so it shows a fully active level filling the
            // legend area.
            GarteTo.Instrumentation.Model.Element element = this.GetElement(area, 1.0);
            element.Paint(new PaintArguments(graphicStream, VectorRectangle.Empty));
        }

        /// <inheritdoc/>
        public override void PaintLegendValueBadge(GraphicStream graphicStream, VectorRectangle area, int seriesValueIndex)
        {
            // Every value shares the series badge, whatever the index.
            this.PaintLegendBadge(graphicStream, area);
        }
        #endregion // Methods
    }
}
