/*
 * Draws scale marks as shapes placed along a parent scale. For each value the scale gives a point
 * at a given distance; a rectangle of MarksSize or SubMarksSize is centered there, and Shape fills
 * and strokes it inside a group rotated by the mark angle. Major marks come through the protected
 * PaintMark override and sub-marks through PaintSubMark, and both end in the private PaintMark.
 * Nothing is drawn while Shape is null or there is no scale. Hit testing checks a segment across
 * the mark band at the point's value.
 */
#region Using directives

using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing.Design;

using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Geometry;
using GarteTo.Instrumentation.Model.Design;


#endregion

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// Base class for all scale marks classes. Parent of this object must implement IScale interface.
    /// </summary>
    /// <para lang="us">
    /// <img src="Model_GdiPlus13.jpg">
    /// </para>
    /// <para lang="koi8-r">
    /// <img src="Model_Document/Silverlight_ScaleMarks.jpg">
    /// </para>
    /// <para lang="us">
    /// <img src="Model_Document/Silverlight_ScaleMarks100.jpg">
    /// </para>
    /// <para lang="koi8-r">
    /// <img src="Model_Document/Silverlight_ScaleMarks200.jpg">
    /// </para>
    [ToolboxImage(typeof(ScaleMarks))]
    [Designer(typeof(ScaleMarksDesigner), typeof(ElementDesigner))]
    [ComVisible(true)]
    public class ScaleMarks : ScaleMarksBase
	{
        //--------------------------------------------------------------------------
		#region Member Variables

        private Vector marksSize = new Vector(30, 30);
        /// <summary>
        /// Sub-marks default to 20 by 20, smaller than the 30 by 30 major marks.
        /// </summary>
        private Vector subMarksSize = new Vector(20, 20);
        /// <summary>
        /// No default shape, so PaintMark draws nothing until one is assigned.
        /// </summary>
        private ShapeBase shape;
        /// <summary>
        /// In Scale mode each mark also turns with the scale's direction at its value; see
        /// GetMarkAngle.
        /// </summary>
        private TextRotationMode rotationMode = TextRotationMode.Scale;
        
        #endregion
        //--------------------------------------------------------------------------
		#region Public Properties
        /// <summary>
        /// Determines the dimensions of the mark.
        /// </summary>
        /// <remarks>
        /// MarkSize gets or sets value of the marks.
        /// </remarks>
        /// <example>
        /// The example shows you how to change the X and Y dimentions of a mark.
        /// <code language="cs" title="csmarksize" source="Chart.Demo/Code/Csharp/Model/Instrumentation/ScaleMarks/MarkSize/MarkSize_ch_p.cs" />
        /// <code language="vb" title="vbmarksize" source="Chart.Demo/Code/VB/Model/Instrumentation/ScaleMarks/MarkSize/MarkSize_vb_ch_p.vb" />
        /// </example>

        [LocalizableDescription("Instrumentation.Model.Description", "ScaleMarks.MarksSize", "Size of the marks.")]
        [Category("Geometry")]
        [Calculable]
        [XSerializable]
        public Vector MarksSize
        {
            get { return marksSize; }
            set
            {
                if (marksSize != value)
                {
                    marksSize = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Determines the dimensions of the sub marks.
        /// </summary>
        /// <example>
        /// The example shows you how to change the subdimentions of a mark.
        /// <code language="cs" title="cssubmarksize" source="Chart.Demo/Code/Csharp/Model/Instrumentation/ScaleMarks/SubMarkSize/SubMarkSize_ch_p.cs" />
        /// <code language="vb" title="vbsubmarksize" source="Chart.Demo/Code/VB/Model/Instrumentation/ScaleMarks/SubMarkSize/SubMarkSize_vb_ch_p.vb" />
        /// </example>
        [LocalizableDescription("Instrumentation.Model.Description", "ScaleMarks.SubMarksSize", "Determines size of sub marks.")]
        [Category("Geometry")]
        [Calculable]
        [XSerializable]
        public Vector SubMarksSize
        {
            get { return subMarksSize; }
            set
            {
                if (subMarksSize != value)
                {
                    subMarksSize = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Sets or gets the shape of the mark.
        /// </summary>
        [LocalizableDescription("Instrumentation.Model.Description", "ScaleMarks.Shape", "Determines marks shape.")]
        [Category("Geometry")]
        [XSerializable]
        public ShapeBase Shape
        {
            get { return shape; }
            set
            {
                if (shape != value)
                {
                    shape = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Sets or gets the text rotation mode.
        /// </summary>
        [DefaultValue(TextRotationMode.Scale)]
        [LocalizableDescription("Instrumentation.Model.Description", "ScaleLabels.TextRotationMode", "Determines the mode of rotation text.")]
        [Category("Geometry")]
        [XSerializable]
        public TextRotationMode RotationMode
        {
            get { return rotationMode; }
            set
            {
                if (rotationMode != value)
                {
                    rotationMode = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }
        #endregion Public Properties

        //--------------------------------------------------------------------------
        #region State Properties

        double marksAngle;
        /// <summary>
        /// Sets or gets marks angle.
        /// </summary>
        /// <remarks>
        /// MarksAngle is the rotation of the ScaleMark in an element.
        /// </remarks>
        [Calculable]
        [DefaultValue(0.0)]
        [LocalizableDescription("Instrumentation.Model.Description", "ScaleLabels.MarksAngle", "Determines the angle of the marks.")]
        [Category("Geometry")]
        [XSerializable]
        public double MarksAngle
        {
            get { return marksAngle; }
            set 
            {
                if (marksAngle != value)
                {
                    marksAngle = value;
                    Recalculate();
                    Invalidate(); 
                }
            }
        }
        #endregion

        //--------------------------------------------------------------------------
        #region Methods

        private double GetVectorWidth(Vector size)
        {
            // Projects the size vector onto the direction MarksAngle: its length times the cosine
            // of the difference between its rotation and that angle. A vector pointing exactly
            // along MarksAngle gives its full length; one at right angles gives 0.
            return size.Length * Math.Cos(size.Rotation - Vector.ToRadians(MarksAngle));
        }
        protected override double GetWidth()
        {
            return GetVectorWidth(MarksSize);
        }

        protected override double GetSubWidth()
        {
            return GetVectorWidth(SubMarksSize);
        }

        /// <summary>
        /// Return mark angle.
        /// </summary>
        /// <param name="value">Value for what mark need rotation.</param>
        double GetMarkAngle(double value)
        {
            // Without a scale, or outside Scale rotation mode, marks use MarksAngle alone.
            double markAngle = MarksAngle;
            IScale scale = Scale;
            if (scale != null && RotationMode == TextRotationMode.Scale)
            {
                // The scale's direction at this value is the step between the points at Distance
                // and Distance + 5, so marks turn toward the way distance grows there.
                markAngle += Vector.ToDegrees((scale.ValueToPoint(value, Distance + 5) - scale.ValueToPoint(value, Distance)).Rotation);
            }
            return markAngle;
        }

        protected override void PaintSubMark(GraphicStream stream, double startValue, double endValue, Fill fill, Stroke stroke, bool useStroke)
        {
            IScale scale = Scale;
            if (stream == null || scale == null) return;

            double interval = endValue - startValue;
            // Sub-marks are shifted by half the difference in widths: with widths 30 and 20, the
            // radius is the sub-tick radius minus 5.
            double dist = GetSubTicksInternalRadius() - GetWidth() / 2 + GetSubWidth() /2;

            // Only interior values are painted: start 0, end 10 and SubDivisions 5 give sub-marks
            // at 2, 4, 6 and 8, and the ends themselves are skipped.
            for (int i = 1; i < SubDivisions; i++)
            {
                double value = startValue + interval / SubDivisions * i;
                // The same dist is passed as both length and distance; only distance places the
                // mark.
                PaintMark(stream, value, dist, SubMarksSize, fill, dist, stroke, useStroke);
            }
            return;
        }

        void PaintMark(GraphicStream stream, double value, 
			double length, Vector size, Fill fill, double distance, Stroke stroke, bool useStroke)
		{
            IScale scale = Scale;
            if (stream == null || scale == null || !NeedPaint(value)) return;
            if (Shape == null) return;
            Vector point = scale.ValueToPoint(value, distance);
            // The rectangle is centered on the scale point, so the distance locates the mark's
            // middle, not its inner edge.
            VectorRectangle rect = new VectorRectangle(point - size / 2, size);

            Fill drawFill = fill;
            // An explicit fill wins. Otherwise the element's Fill is used, replaced by the
            // Colorizer color for the value's percentage along the scale when a Colorizer is set.
            if (drawFill == null)
            {
                drawFill = Fill;
                if (Colorizer != null)
                {
                    drawFill = new SolidFill(Colorizer.GetColor(scale.ValueToPercent(value)));
                }
            }
            Stroke drawStroke = stroke;
            if (drawStroke == null)
            {
                drawStroke = Stroke;
            }
            
            double markAngle = GetMarkAngle(value);
            stream.BeginGroup();
            
            if (markAngle != 0)
            {
                // Rotates about the mark's point by 90 minus markAngle degrees; with markAngle 0,
                // no transform is applied.
                stream.Transform(GeometryUtilities.GetTransformMatrix(point, Vector.ToRadians(-markAngle + 90)));
            }
            // Sizes of 0.001 or less in either dimension skip the shape, but the group is still
            // opened and closed.
            if (size.Width > 0.001 && size.Height > 0.001)
            {
                stream.SetSmoothMode(Smooth);
                Shape.FillShape(stream, drawFill, rect);
                Shape.DrawShape(stream, drawStroke, rect);
            }
            stream.EndGroup();
        }

		/// <summary>
		/// Paint single mark.
		/// </summary>
		/// <param name="stream">Graphics stream.</param>
		/// <param name="value">Value of mark.</param>
		/// <param name="length">Mark length.</param>
		/// <param name="fill">Mark fill.</param>
		/// <param name="distance"><see cref="ScaleMarksBase.Distance"/></param>
        /// <param name="stroke">Stroke of the mark.</param>
        /// <param name="useStroke">Determines whether to use stroke.</param>
        protected override void PaintMark(GraphicStream stream, double value,
			double length, Fill fill, double distance, Stroke stroke, bool useStroke)
		{
			// Major marks use MarksSize; sub-marks reach the private overload with SubMarksSize.
			PaintMark(stream, value, length, MarksSize, fill, distance, stroke, useStroke);
		}

        public override bool GetHitTest(Vector point)
        {
            IScale scale = Scale;
            if (scale != null)
            {
                double value = scale.PointToValue(point);
                double size = GetSize();
                // Builds the segment across the mark band at the value nearest the point, centered
                // on Distance and as long as GetSize.
                Vector left = scale.ValueToPoint(value, Distance - size / 2);
                Vector right = scale.ValueToPoint(value, Distance + size / 2);

                double distancedRightClick = (point - left).Length + (point - right).Length;
                double exactDistance = (left - right).Length;
                // A hit when the distances to the two segment ends add up to at most the segment
                // length plus 1, which is an ellipse around the segment. For a segment 42 long, a
                // point 0.5 from its middle sums to about 42.01 and hits.
                if (distancedRightClick <= exactDistance + 1) return true;
            }
            // Misses, and the case with no scale, fall back to the base test.
            return base.GetHitTest(point);
        }

        public override VectorRectangle GetBoundedBox()
        {
            // Returns a default rectangle rather than the extent of the marks.
            return new VectorRectangle();
        }

        public override double GetSize()
        {
            // Each size counts as its diagonal: (30, 30) gives about 42.43 and (20, 20) about
            // 28.28, so 42.43 is returned.
            double markSize = Math.Sqrt(MarksSize.X * MarksSize.X + MarksSize.Y * MarksSize.Y);
            double subMarkSize = Math.Sqrt(SubMarksSize.X * SubMarksSize.X + SubMarksSize.Y * SubMarksSize.Y);

            return Math.Max(markSize, subMarkSize);
        }
		#endregion Methods
	}
}
