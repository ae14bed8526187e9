/*
 * Shared base for financial series views. It finds which values are reductions and computes the
 * value-axis range from all four prices. CreateElementsForSeries clears the view's stored value
 * rectangles, then walks the series in order. For each FinancialSeriesValue it calls the abstract
 * CreateElement, and values of any other type are skipped. A value counts as a reduction when its
 * selected price (ReductionValue) is lower than that of the previous financial value.
 */
namespace GarteTo.Charts
{
    using System;
    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Localization;
    using GarteTo.Framework.Model;
    using GarteTo.Framework.Serialization;
    using GarteTo.Instrumentation.Model;
    using GarteTo.Framework;

    /// <summary>
    /// Provides a base for all financial series views.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class FinancialSeriesViewBase : SimpleAxisSeriesView
    {
        #region Framework.Model.SeriesView overrides

        /// <inheritdoc/>
        public override bool IsValueLegendItemSupported
        {
            // Returning true allows a legend entry per series value. PaintLegendValueBadge draws
            // the same badge for each of them.
            get
            {
                return true;
            }
        }
        #endregion

        #region Methods

        /// <inheritdoc/>
        protected override void CreateElementsForSeries(Series series)
        {
            // The rectangles are cleared on the view attached to the series, and only when that
            // view is financial.
            FinancialSeriesViewBase financialView = series.View as FinancialSeriesViewBase;
            if (financialView != null)
            {
                financialView.ClearSeriesValueRectangles();
            }

            // Negative infinity means the first value can never be a reduction. A NaN price also
            // compares false here.
            double prevValue = double.NegativeInfinity;

            for (int i = 0; i < series.Values.Count; i++)
            {
                FinancialSeriesValue seriesValue = series.Values[i] as FinancialSeriesValue;

                if (seriesValue != null)
                {
                    // Example with ReductionValue.Close and closes 10, 12, 11: the flags passed
                    // are false, false, true. Values of another type skipped in between do not
                    // update prevValue.
                    double value = GetReductionValueForSeriesValue(seriesValue);
                    this.CreateElement(
                        series,
                        seriesValue,
                        value < prevValue
                        );

                    prevValue = value;
                }
            }
        }

        /// <inheritdoc/>
        public override Type GetSeriesValueType()
        {
            return typeof(FinancialSeriesValue);
        }

        /// <inheritdoc/>
        public override double GetSideIndent()
        {
            // A half-unit indent on each side leaves room for bodies up to one argument unit wide
            // (Width at most 1).
            return 0.5;
        }

        /// <inheritdoc/>
        public override void PaintLegendValueBadge(GraphicStream graphicStream, GarteTo.Framework.Drawing.VectorRectangle area, int seriesValueIndex)
        {
            this.PaintLegendBadge(graphicStream, area);
        }
        #endregion
  
        #region Abstract members
        /// <summary>
        /// Creates an element of the chart that corresponds to the <b>seriesValue</b> parameter.
        /// </summary>
        /// <param name="series">The series that is used to create elements.</param>
        /// <param name="seriesValue">The seriesValue for that the element is created.</param>
        /// <param name="isReduction">Indicates that the corresponding inequality is true for the seriesValue.</param>
        protected abstract void CreateElement(Series series, FinancialSeriesValue seriesValue, bool isReduction);
        #endregion // Abstract members

        #region Protected methods
        /// <summary>
        /// Returns value of the reduction for the series value.
        /// </summary>
        /// <param name="seriesValue"><b>FinancialSeriesValue</b> instance to extract value from.</param>
        /// <returns>Returns value of the reduction for the series value.</returns>
        protected double GetReductionValueForSeriesValue(FinancialSeriesValue seriesValue)
        {
            switch (this.ReductionValue)
            {
                case ReductionValue.Hi:
                    return seriesValue.Hi;
                case ReductionValue.Lo:
                    return seriesValue.Lo;
                case ReductionValue.Open:
                    return seriesValue.Open;
                case ReductionValue.Close:
                    return seriesValue.Close;
                default:
                    // Only the four enum members are handled. Any other cast value throws.
                    throw new NotImplementedException();
            }
        }
        #endregion // Protected methods

        /// <inheritdoc/>
        public override Bounds GetBounds(Series series, AxisType axisType, Series[] allSeries)
        {
            // The argument axis uses the inherited range. The value axis spans every Hi, Lo, Open
            // and Close, so wicks are never clipped.
            if (axisType == AxisType.Argument)
            {
                return base.GetBounds(series, axisType, allSeries);
            }

            Bounds bounds = Bounds.Empty;
            foreach (SeriesValueBase value in series.Values)
            {
                FinancialSeriesValue financialValue = value as FinancialSeriesValue;
                if (financialValue != null)
                {
                    bounds.Union(financialValue.Hi);
                    bounds.Union(financialValue.Lo);
                    bounds.Union(financialValue.Open);
                    bounds.Union(financialValue.Close);
                }
            }

            // For a series with no financial values this stays Bounds.Empty.
            return bounds;
        }

        #region Properties
        /// <summary>
        /// Determines a value type by which the reduction of values will be determined.
        /// </summary>
        [GarteTo.Framework.Serialization.XSerializable]
        [System.ComponentModel.DefaultValue(GarteTo.Charts.ReductionValue.Close)]
        [LocalizableDescription("Charts.Description", "FinancialSeriesViewBase.ReductionValue", "Determines a value type by which the reduction of values will be determined.")]
        public ReductionValue ReductionValue
        {
            get
            {
                return this.reductionValue;
            }

            set
            {
                if (this.reductionValue != value)
                {
                    this.reductionValue = value;
                    this.OnSeriesViewChanged(new System.EventArgs());
                }
            }
        }


        /// <summary>
        /// Gets or sets an element relative width.
        /// </summary>
        [LocalizableDescription("Charts.Description", "FinancialSeriesViewBase.Width", "Gets or sets an element relative width.")]
        [GarteTo.Framework.Serialization.XSerializable]
        [System.ComponentModel.DefaultValue(0.8d)]
        public double Width
        {
            get
            {
                return this.width;
            }

            set
            {
                if (this.width != value)
                {
                    // Width is a fraction of one argument unit and must lie in [0, 1]. The check
                    // runs only when the value changes.
                    if (value < 0 || value > 1)
                    {
                        throw ExceptionBuilder.ArgumentOutOfSpecificRange("Width", 0, 1);
                    }

                    this.width = value;
                    this.OnSeriesViewChanged(new System.EventArgs());
                }
            }
        }
        #endregion // Properties

        #region Fields
        private ReductionValue reductionValue = ReductionValue.Close;
        private double width = 0.8d;
        #endregion // Fields
    }
}
