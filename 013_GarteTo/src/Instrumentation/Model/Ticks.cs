/*
 * Draws scale ticks as straight lines on a parent scale. Each tick runs along the scale at its
 * value from Distance to Distance plus its length, with Length for major ticks and SubLength for
 * the ticks between them. Ticks have no fill, so the inherited Fill is hidden here and reads as
 * null. The line color comes from the given stroke or from GetColor, depending on useStroke, the
 * stroke and the Colorizer. Hit testing and GetBoundedBox use the same Distance and lengths as
 * painting.
 */
#region Using directives

using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

using GarteTo.Instrumentation.Model;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing.Design;

#endregion

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// Instrumentation element for displayin tics on scale.
    /// </summary>
    /// <para lang="us">
    /// <img src="Model_GdiPlus13.jpg">
    /// </para>
    /// <para lang="koi8-r">
    /// <img src="Model_Document/Silverlight_Ticks.jpg">
    /// </para>
    /// <para lang="us">
    /// <img src="Model_Document/Silverlight_Ticks100.jpg">
    /// </para>
    /// <para lang="koi8-r">
    /// <img src="Model_Document/Silverlight_Ticks200.jpg">
    /// </para>
    [ToolboxImage(typeof(Ticks))]
    [ComVisible(true)]
    public class Ticks: ScaleMarksBase
    {
        //--------------------------------------------------------------------------
        #region Member Variables
        double length = 10;
        /// <summary>
        /// Defaults are 10 for major ticks and 5 for sub-ticks.
        /// </summary>
        double subLength = 5;
        #endregion Member Variables

        //--------------------------------------------------------------------------
        #region Public Properties

        /// <summary>
        /// Hide this property because the current shape not support fill.
        /// </summary>
        [Browsable(false)]
        public new Fill Fill
        {
            // Reads as null, and assignments through this property are ignored.
            get { return null; }
            set { }
        }

        /// <summary>
        /// Deteines the length of the tics.
        /// </summary>
        [Category("Geometry")]
        [LocalizableDescription("Instrumentation.Model.Description", "Ticks.Length", "Deteines the length of the tics.")]
        [DefaultValue(10.0)]
        [XSerializable]
        [TypeConverter(typeof(MeasuredDoubleConverter))]
        [Calculable]
        public double Length
        {
            get { return length; }
            set
            {
                if (length != value)
                {
                    length = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Determines the length of tics between "big" tics.
        /// </summary>
        [Category("Geometry")]
        [LocalizableDescription("Instrumentation.Model.Description", "Ticks.SubLength", "Deteines the length of the sub tics.")]
        [DefaultValue(5.0)]
        [XSerializable]
        [TypeConverter(typeof(MeasuredDoubleConverter))]
        [Calculable]
        public double SubLength
        {
            get { return subLength; }
            set
            {
                if (subLength != value)
                {
                    subLength = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }
        #endregion Public Properties
        //--------------------------------------------------------------------------
        #region Methods
        protected override double GetWidth()
        {
            // The tick length serves as its width for the base class.
            return Length;
        }

        protected override double GetSubWidth()
        {
            return SubLength;
        }

        /// <summary>
        /// Paint sub marks between two values.
        /// </summary>
        /// <param name="stream">Graphics stream.</param>
        /// <param name="startValue">Start value.</param>
        /// <param name="endValue">End value.</param>
        /// <param name="fill">Fill for paint the sub marks.</param>
        /// <param name="stroke">Stroke for paint the sub marks.</param>
        /// <param name="useStroke">Determines whether to use stroke.</param>
        protected override void PaintSubMark(GraphicStream stream, double startValue, double endValue, Fill fill, Stroke stroke, bool useStroke)
        {
            IScale scale = Scale;
            if (stream == null || scale == null) return;

            double interval = endValue - startValue;
            // Sub-ticks start at the sub-tick radius without the centering shift ScaleMarks
            // applies, because a line starts at its distance instead of being centered on it.
            double dist = GetSubTicksInternalRadius();

            // Paints SubDivisions - 1 interior ticks: start 0, end 10 and SubDivisions 5 give
            // ticks at 2, 4, 6 and 8.
            for (int i = 1; i < SubDivisions; i++)
            {
                double value = startValue + interval / SubDivisions * i;
                PaintMark(stream, value, SubLength, fill, dist, stroke, useStroke);
            }
            return;
        }

		/// <summary>
		/// Paint single tic.
		/// </summary>
		/// <param name="stream">Graphics stream.</param>
		/// <param name="value">Value of tic.</param>
		/// <param name="length">Length of tic.</param>
		/// <param name="fill">Fill of tic.</param>
		/// <param name="distance"><see cref="ScaleMarksBase.Distance"/></param>
        /// <param name="stroke">Stroke of the tic.</param>
        /// <param name="useStroke">Determines whether to use stroke.</param>
        protected override void PaintMark(GraphicStream stream, double value, double length, Fill fill, double distance, Stroke stroke, bool useStroke)
		{
            IScale scale = Scale;
            if (stream == null || scale == null || !NeedPaint(value)) return;

            // Without useStroke, the line is drawn in GetColor(value) whatever stroke is passed.
            if (!useStroke)
            {
                stream.DrawLine(GetColor(value), scale.ValueToPoint(value, distance),
        		                scale.ValueToPoint(value, distance + length));
                return;
            }
            else
            {
                // A usable stroke is drawn as is when there is no Colorizer. With a Colorizer,
                // only the stroke's width is kept and the color comes from GetColor.
                if (stroke != null && !(stroke is EmptyStroke))
                {
                    if (Colorizer == null)
                    {
                        stream.DrawLine(stroke, scale.ValueToPoint(value, distance), scale.ValueToPoint(value, distance + length));
                    }
                    else
                    {
                        stream.DrawLine(GetColor(value), stroke.Width, scale.ValueToPoint(value, distance),
                        scale.ValueToPoint(value, distance + length));
                    }
                    return;
                }
            }
            // Reached when useStroke is set but the stroke is null or an EmptyStroke, so the tick
            // still appears in GetColor(value).
            stream.DrawLine(GetColor(value), scale.ValueToPoint(value, distance),
		                    scale.ValueToPoint(value, distance + length));
            
        }

        public override bool GetHitTest(Vector point)
        {
            // Any exception from the scale mapping or the range lookup is swallowed, and the base
            // test decides.
            try
            {
                IScale scale = Scale;
                if (scale != null)
                {
                    double value = scale.PointToValue(point);
                    // Only values strictly between the minimum and maximum reported by
                    // ElementPainter are tested against the tick; at or beyond them the base test
                    // decides.
                    if (value > ElementPainter.GetMinValue(this) && value < ElementPainter.GetMaxValue(this))
                    {

                        double size = GetSize();
                        Vector left = scale.ValueToPoint(value, Distance);
                        // The segment starts at Distance and extends by GetSize, matching how
                        // ticks are drawn from their distance.
                        Vector right = scale.ValueToPoint(value, Distance + size);

                        double distancedRightClick = (point - left).Length + (point - right).Length;
                        double exactDistance = (left - right).Length;
                        // Within range this answer is final: a hit when the two distances sum to
                        // at most the segment length plus 1, otherwise a miss with no base test.
                        // For a tick 10 long, a point 0.5 off its middle sums to about 10.05 and
                        // hits.
                        return distancedRightClick <= exactDistance + 1;
                    }
                }
            }
            catch (Exception) { }

            return base.GetHitTest(point);
        }

        public override VectorRectangle GetBoundedBox()
        {
            // With no parent scale there is nothing to measure against, so the box is empty.
            if (Parent == null || !(Parent is IScale)) return VectorRectangle.Empty;
            
            IScale scale = Parent as IScale;
            // Corners come from the scale's Minimum at Distance + Length and its Maximum at
            // -Distance - Length. GetPositiveRectangle then normalizes the possibly negative size.
            Vector topLeft = scale.ValueToPoint(scale.Minimum, Distance + Length);
            Vector bottomRight = scale.ValueToPoint(scale.Maximum, -Distance - Length);
            VectorRectangle rect = new VectorRectangle(topLeft, bottomRight - topLeft);
            return rect.GetPositiveRectangle();
        }

		/// <summary>
		/// <see cref="GarteTo.Framework.Model.Element.Calculate"/>
		/// </summary>
        protected override void Calculate()
        {
            // Adds nothing to the base calculation.
            base.Calculate();
        }
        #endregion Methods

        /// <summary>
        /// Returns tick width.
        /// </summary>
        public override double GetSize()
        {
            // The larger of the two lengths, which hit testing uses as the tick's extent.
            return Math.Max(Length, SubLength);
        }
    }
}
