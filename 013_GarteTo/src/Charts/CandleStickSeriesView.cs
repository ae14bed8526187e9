/*
 * Draws each financial series value as a candlestick and paints a two-candle legend badge. The
 * base class walks the series and calls CreateElement once per FinancialSeriesValue, passing a
 * flag that chooses between Color and ReductionColor. CreateElement adds up to three elements: a
 * body rectangle spanning Open to Close, and a lower and an upper wick line. The Color,
 * ReductionColor and LineWidth setters raise OnSeriesViewChanged only when the value actually
 * changes.
 */
namespace GarteTo.Charts
{
    using System;
    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Model;
    using GarteTo.Framework.Serialization;
    using GarteTo.Instrumentation.Model;

    /// <summary>
    /// Represents the candlestick chart.
    /// </summary>
    /// <remarks>
    /// The candlestick chart consists of boxes that represent price movements similar to bars.
    /// This chart displays the four prices (Open, Hi, Lo, and Close) for a series element.
    /// The candlestick chart also reveals the relationship between the Open and Close price
    /// and between the High and Low.
    /// </remarks>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class CandleStickSeriesView 
        : FinancialSeriesViewBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <b>CandleStickSeriesView</b> class.
        /// </summary>
        public CandleStickSeriesView()
        {
        }
        #endregion // Constructors

        #region Framework.Model.SeriesView overrides
        /// <inheritdoc/>
        public override void PaintLegendBadge(GraphicStream graphicStream, GarteTo.Framework.Drawing.VectorRectangle area)
        {
            // The badge is drawn in fractions of the legend area. A candle in Color sits at 25% of
            // the width and a candle in ReductionColor sits at 75%.
            GarteTo.Framework.Drawing.Vector start = area.Location;
            GarteTo.Framework.Drawing.Vector size = area.Size;

            // The wick of the left candle spans 20% to 90% of the area height.
            GarteTo.Framework.Drawing.Vector highPointUp = start + new GarteTo.Framework.Drawing.Vector(size.X * 0.25, size.Y * 0.9d);
            GarteTo.Framework.Drawing.Vector highPointDown = start + new GarteTo.Framework.Drawing.Vector(size.X * 0.25d, size.Y * 0.2d);
            
            graphicStream.DrawLine(this.Color, highPointUp, highPointDown);

            // The wick of the right candle spans 10% to 80%, so the two candles are offset and
            // look like a price move.
            GarteTo.Framework.Drawing.Vector highReductionPointUp = start + new GarteTo.Framework.Drawing.Vector(size.X * 0.75, size.Y * 0.8d);
            GarteTo.Framework.Drawing.Vector highReductionPointDown =  start + new GarteTo.Framework.Drawing.Vector(size.X * 0.75, size.Y * 0.1d);
            
            graphicStream.DrawLine(this.ReductionColor , highReductionPointUp, highReductionPointDown);

            // The body is centred on the 25% line and is Width times a quarter of the area wide.
            // With Width 0.8 it runs from 0.05 to 0.45 of the width.
            GarteTo.Framework.Drawing.Vector openPoint = start + new GarteTo.Framework.Drawing.Vector(size.X * 0.25 * (1 - this.Width), size.Y * 0.25d);
            GarteTo.Framework.Drawing.Vector closePoint = start + new GarteTo.Framework.Drawing.Vector(size.X * 0.25 * (1 + this.Width), size.Y * 0.75d);
            graphicStream.FillRectangle(this.Color, new GarteTo.Framework.Drawing.VectorRectangle(openPoint, closePoint - openPoint));

            // The right body is centred on the 75% line. With Width 0.8 it runs from 0.55 to 0.95
            // of the width and from 25% to 70% of the height.
            GarteTo.Framework.Drawing.Vector openPointReduction = start + new GarteTo.Framework.Drawing.Vector(size.X * (0.75 - 0.25 * this.Width), size.Y * 0.25d);
            GarteTo.Framework.Drawing.Vector closePointReduction = start + new GarteTo.Framework.Drawing.Vector(size.X * (0.75 + 0.25 * this.Width), size.Y * 0.7d);
            graphicStream.FillRectangle(this.ReductionColor, new GarteTo.Framework.Drawing.VectorRectangle(openPointReduction, closePointReduction - openPointReduction));
        }

        /// <inheritdoc/>
        protected override void CreateElement(Series series, FinancialSeriesValue seriesValue, bool isReduction)
        {
            // Increment of an element index for the series
            this.GetNextElementIndex();

            // The stroke of all three parts and any body fill use the same colour, so the whole
            // candle shows whether it is a reduction.
            System.Drawing.Color colorFor = isReduction ? this.ReductionColor : this.Color;

            Stroke stroke = new SimpleStroke(
                LineStyle.Solid,
                colorFor,
                this.LineWidth);

            // The argument is the value's X position in series units. The body is Width units wide
            // around this position.
            double argument = series.GetArgumentBySeriesValue(seriesValue);

            // Open and Close are ordered, and so are Hi and Lo, so the code still works when a
            // value has them reversed.
            double bodyLo = Math.Min(seriesValue.Open, seriesValue.Close);
            double bodyHi = Math.Max(seriesValue.Open, seriesValue.Close);

            double wickLo = Math.Min(seriesValue.Hi, seriesValue.Lo);
            double wickHi = Math.Max(seriesValue.Hi, seriesValue.Lo);

            // When Open equals Close the body has zero height and no rectangle is added. Only
            // wicks reaching that price are drawn.
            if (bodyLo != bodyHi)
            {
                GarteTo.Instrumentation.Model.Rectangle body = new GarteTo.Instrumentation.Model.Rectangle();

                body.Stroke = stroke;
                // Only a falling value (Open greater than Close) gets a SolidFill. A rising body
                // keeps whatever Fill the new Rectangle starts with and shows its stroke.
                if (seriesValue.Open > seriesValue.Close)
                {
                    body.Fill = new SolidFill(colorFor);
                }

                // Each part has its own try block, so a failed mapping for one part records the
                // error but still lets the other parts be created.
                try
                {
                    body.Center = series.GetPoint(argument, (bodyLo + bodyHi) / 2);

                    // The size is measured in chart space from two opposite corners, then made
                    // positive. Example: argument 5 and Width 0.8 take the corners at X 4.6 and
                    // 5.4.
                    Vector bodySize = series.GetPoint(argument - this.Width / 2, bodyLo) - series .GetPoint(argument + this.Width / 2, bodyHi);
                    bodySize.X = Math.Abs(bodySize.X);
                    bodySize.Y = Math.Abs(bodySize.Y);

                    body.Size = bodySize;

                    series.AddElement(body);
                }
                catch (System.InvalidOperationException e)
                {
                    // A point that cannot be mapped is stored on the series instead of being
                    // thrown.
                    series.Error = e;
                }
            }

            // The lower wick runs from the lowest price up to the body's bottom edge, and only
            // when it sticks out below the body. Example: Open 10, Close 12, Lo 9 gives a line
            // from 9 to 10.
            if (wickLo < bodyLo)
            {
                GarteTo.Instrumentation.Model.Line line = new GarteTo.Instrumentation.Model.Line();
                line.Stroke = stroke;

                try
                {
                    line.StartPoint = series.GetPoint(argument, wickLo);
                    line.EndPoint = series.GetPoint(argument, bodyLo);

                    series .AddElement(line);
                }
                catch (System.InvalidOperationException e)
                {
                    series.Error = e;
                }
            }

            // The upper wick runs from the highest price down to the body's top edge. Example: Hi
            // 13 with body 10..12 gives a line from 13 to 12.
            if (wickHi > bodyHi)
            {
                GarteTo.Instrumentation.Model.Line line = new GarteTo.Instrumentation.Model.Line();
                line.Stroke = stroke;

                try
                {
                    line.StartPoint = series.GetPoint(argument, wickHi);
                    line.EndPoint = series.GetPoint(argument, bodyHi);

                    series .AddElement(line);
                }
                catch (System.InvalidOperationException e)
                {
                    series.Error = e;
                }
            }
        }

        /// <inheritdoc/>
        public override SeriesView Clone()
        {
            // The copy reads StoredFill and StoredStroke rather than Fill and Stroke. Values
            // coming from this view already meet the setters' range checks.
            CandleStickSeriesView view = new CandleStickSeriesView();

            view.Fill = this.StoredFill;
            view.Stroke = this.StoredStroke;
            view.Width = this.Width;
            view.ReductionValue = this.ReductionValue;

            view.Color = this.Color;
            view.ReductionColor = this.ReductionColor;
            view.LineWidth = this.LineWidth;

            return view;
        }
        #endregion // Framework.Model.SeriesView overrides

        #region Properties

        /// <summary>
        /// Determines the color of series elements.
        /// </summary>
        [GarteTo.Framework.Localization.LocalizableDescription("Charts.Description", "CandleStickSeriesView.Color", "Determines the color of series elements.")]
        [System.ComponentModel.Category("Appearance")]
        [GarteTo.Framework.Serialization.XSerializable]
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Black")]
        public System.Drawing.Color Color
        {
            get
            {
                return this.color;
            }

            set
            {
                // The equality check stops redundant change notifications when the same colour is
                // assigned again.
                if (this.color != value)
                {
                    this.color = value;
                    this.OnSeriesViewChanged(new System.EventArgs());
                }
            }
        }

        /// <summary>
        /// Determines color of an element that represents reduction values of a series.
        /// </summary>
        [GarteTo.Framework.Localization.LocalizableDescription("Charts.Description", "CandleStickSeriesView.ReductionColor", "Determines color of an element that represents reduction values of a series.")]
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Red")]
        [System.ComponentModel.Category("Appearance")]
        [GarteTo.Framework.Serialization.XSerializable]
        public System.Drawing.Color ReductionColor
        {
            get
            {
                return this.reductionColor;
            }

            set
            {
                if (this.reductionColor != value)
                {
                    this.reductionColor = value;
                    this.OnSeriesViewChanged(new System.EventArgs());
                }
            }
        }

        /// <summary>
        /// Determines line width.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        [GarteTo.Framework.Serialization.XSerializable]
        [GarteTo.Framework.Localization.LocalizableDescription("Charts.Description", "CandleStickSeriesView.LineWidth", "Determines line width.")]
        [System.ComponentModel.DefaultValue(1)]
        public double LineWidth
        {
            get
            {
                return this.lineWidth;
            }

            set
            {
                // The negative check runs only when the value differs, so assigning the current
                // value never throws.
                if (this.LineWidth != value)
                {
                    if (value < 0)
                    {
                        throw GarteTo.Framework.ExceptionBuilder.ArgumentNegative("LineWidth");
                    }

                    this.lineWidth = value;
                    this.OnSeriesViewChanged(new System.EventArgs());
                }
            }
        }

        #endregion // Properties

        #region Fields
        /// <summary>
        /// These initial values match the DefaultValue attributes on the properties.
        /// </summary>
        private System.Drawing.Color color = System.Drawing.Color.Black;
        private System.Drawing.Color reductionColor = System.Drawing.Color.Red;
        private double lineWidth = 1.0d;
        #endregion // Fields
    }
}
