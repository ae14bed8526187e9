using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing.Design;
using System.Runtime.InteropServices;

using System.Drawing;
using System.Drawing.Drawing2D;


using GarteTo.Framework;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Text;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;

using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Styles;
using GarteTo.Instrumentation.Model.Design;

using GarteTo.Framework.Expressions;

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// ScaleLabelsBase.
    /// </summary>
    [
    ComVisible(true),
    Designer(
      typeof(ScaleLabelsBaseDesigner),
      typeof(GarteTo.Framework.Model.Design.ElementDesigner))
    ]
    public abstract class ScaleLabelsBase : ScaleElement
    {
        /// <summary>
        /// Gets the count of the labels.
        /// </summary>
        public abstract int GetLabelsCount();

        /// <summary>
        /// Gets the label object by index.
        /// </summary>
        public abstract object GetObjectByIndex(int index);

        /// <summary>
        /// Gets the label value by index.
        /// </summary>
        public abstract double GetValueByIndex(int index);

        [XSerializable]
        [Category("Appearance")]
        [
        LocalizableDescription(
          "Instrumentation.Model.Description",
          "ScaleLabels.Font",
          "The font used to display text in the label.")
        ]
        public FontDescriptor Font
        {
            get 
            { 
                // With no font of its own the element reports its style's font, so a non-null Font
                // does not mean one is set here.
                if( font == null )
                {
                    Style s = GetStyle();
                    if( s!= null )
                        return s.Font;
                }
                return font; 
            }
            set 
            { 
                if( font != value )
                {
                    font = value; 
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// This method is used by the designer.
        /// </summary>
        [ExcludeDocumentation]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeFont()
        {
            // Only an explicitly set font is serialized; a font taken from the style is not.
            return (font != null);
        }

        /// <summary>
        ///  This method is used by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ExcludeDocumentation]
        public void ResetFont()
        {
            // Clearing the field lets the style font apply again.
            Font = null;
        }


		/// <summary>
		/// Indicates the text rotation mode.
		/// </summary>
        [
        LocalizableDescription(
          "Instrumentation.Model.Description",
          "ScaleLabels.TextRotationMode",
          "Determines the mode of rotation text.")
        ]
        [XSerializable]
		[Category("Geometry")]
        [DefaultValue(TextRotationMode.Scale)]
        public TextRotationMode TextRotationMode
        {
            get 
            { 
                return textRotationMode; 
            }
            set 
            { 
                if( textRotationMode != value )
                {
                    textRotationMode = value;
                    Recalculate(); 
                    Invalidate();
                }
            }
        }


        [
        LocalizableDescription(
          "Instrumentation.Model.Description",
          "ScaleLabels.TextAngle",
          "Determines the angle of the text.")
        ]
        [XSerializable]
		[Category("Geometry")]
        [DefaultValue(0.0)]
        [Calculable]
        public double TextAngle
        {
            get 
            { 
                return textAngle; 
            }
            set 
            { 
                if( textAngle != value )
                {
                    textAngle = value;
                    Recalculate(); 
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Determine marks text format
        /// </summary>
        [
        LocalizableDescription(
          "Instrumentation.Model.Description",
          "ScaleLabelsBase.Format",
          "Determines marks text format.")
        ]
        [
        XSerializable
        ]
        [Category("Appearance")]
        public TextFormat Format
        {
            get 
            { 
                return format; 
            }
            set 
            { 
                if( format != value )
                {
                    format = value; 
                    Recalculate();
                    Invalidate();
                }
            }
        }

		/// <summary>
		/// Indicated is the expression used to calculate label values.
		/// </summary>
        [
        LocalizableDescription(
          "Instrumentation.Model.Description",
          "NumericLabels.Formula",
          "Indicates the expression used to calculate label values.")
        ]
        [Category("Behaviour")]
        [DefaultValue("")]
        [XSerializable]
        public string Formula
        {
            get 
            { 
                return formula; 
            }
            set 
            { 
                if( formula != value )
                {
                    formula = value; 
                    // Drops the cached parsed expression so the next label text parses the new
                    // formula.
                    this.formulaExpression = null;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Determines distance for odd labels.
        /// </summary>
        [
        LocalizableDescription(
        "Instrumentation.Model.Description",
        "ScaleLabelsBase.OddLabelsDistance",
        "Determines distance for odd labels.")
        ]
        [
        XSerializable
        ]
        [
        TypeConverter(typeof(GarteTo.Framework.Drawing.Design.MeasuredDoubleConverter)), 
        DefaultValue(typeof(int), "0"),
        Category("Geometry")]
        public double OddLabelsDistance
        {
            get
            {
                return oddLabelsDistance;
            }
            set
            {
                if (oddLabelsDistance != value)
                {
                    // Zero is allowed. The check runs only when the value changes.
                    if (value < 0)
                    {
                        throw GarteTo.Framework.ExceptionBuilder.ArgumentNegative("OddLabelsDistance");
                    }
                    oddLabelsDistance = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Determines item margins.
        /// </summary>
        [
        LocalizableDescription(
        "Instrumentation.Model.Description",
        "ScaleLabelsBase.ItemMargins",
        "Determines item margins.")
        ]
        [
        XSerializable
        ]
        [
        DefaultValue(typeof(Margins), "0;0;0;0"),
        Category("Appearance")
        ]
        public Margins ItemMargins
        {
            get
            {
                return itemMargins;
            }
            set
            {
                if (itemMargins != value)
                {
                    itemMargins = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Determine label position mode.
        /// </summary>
        [
        LocalizableDescription(
        "Instrumentation.Model.Description",
        "ScaleLabelsBase.Position",
        "Determines label position mode.")
        ]
        [
        XSerializable
        ]
        [
        DefaultValue(LabelPosition.Center),
        Category("Geometry")]
        public LabelPosition Position
        {
            get
            {
                return position;
            }
            set
            {
                if (position != value)
                {
                    position = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Determines text alignment.
        /// </summary>
        [
        LocalizableDescription(
        "Instrumentation.Model.Description",
        "ScaleLabelsBase.TextAlignment",
        "Determines text alignment.")
        ]
        [
        XSerializable
        ]
        [
        DefaultValue(StringAlignment.Center),
        Category("Behaviour")]
        public StringAlignment TextAlignment
        {
            get
            {
                return textAlignment;
            }
            set
            {
                if (textAlignment != value)
                {
                    textAlignment = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

		/// <summary>
		/// Determines the size of the label.
		/// </summary>
        [Browsable(false)]
		public double Size
		{
			get
			{
				// Computed on every read, and it measures the labels first when none are cached.
				return CalculateSize();
			}
		}

        private ArrayList LabelInfos
        {
            get
            {
                return labelInfos;
            }
        }

        /// <summary>
        /// Determines that labels placing over each other can be shown or not
        /// </summary>
        [
        DefaultValue(true),
        Category("Appearance"),
        XSerializable
        ]
        public bool ShowSuperposableLabels
        {
            get
            {
                return showSuperposableLabels;
            }

            set
            {
                if (value != this.showSuperposableLabels)
                {
                    this.showSuperposableLabels = value;
                    // This only repaints, because hiding overlapping labels is decided at paint
                    // time and does not change the measured size.
                    Invalidate();
                }
            }
        }

        #region Constants
        
        /// <summary>
        /// Maximum visible scale labels count
        /// </summary>
        private static int maxScaleLabelsCount = 500;

        #endregion

        #region Fields 

        FontDescriptor font;
        double oddLabelsDistance;
        TextRotationMode textRotationMode = TextRotationMode.Scale;
        TextFormat format = new TextFormat();
        string formula = String.Empty;
        Margins itemMargins = Margins.Empty;
        LabelPosition position = LabelPosition.Center;
        StringAlignment textAlignment = StringAlignment.Center;
        ArrayList labelInfos = new ArrayList();
        bool showSuperposableLabels = true; 

        #endregion // Fields

        /// <summary>
        /// Checking labels rectangles intersection
        /// </summary>
        /// <param name="rect1">First rectangle</param>
        /// <param name="angle1">Angle of the first rectangle</param>
        /// <param name="rect2">Second rectangle</param>
        /// <param name="angle2">Angle of the second rectangle</param>
        /// <returns></returns>
        private bool ISRectangleIntersect(VectorRectangle rect1, double angle1,VectorRectangle rect2, double angle2)
        {
            // Overlap is reported only when a corner of one rectangle falls inside the other. Each
            // rectangle's corners are first rotated about its own centre.
            Vector[] vertices = new Vector[]{rect2.BottomLeft, rect2.BottomRight, rect2.TopLeft, rect2.TopRight};
            double angle1rad = Vector.ToRadians(angle1);     
            double angle2rad = Vector.ToRadians(angle2);
            
            for (int i = 0; i < vertices.Length; ++i)
            {
                vertices[i] = (vertices[i] - rect2.Center).Rotate(angle2rad) + rect2.Center;
                if (IsPointBelongToRectangle(rect1, angle1rad, vertices[i]))
                    return true;
            }
        

            Vector[] vertices1 = new Vector[]{rect1.BottomLeft, rect1.BottomRight, rect1.TopLeft, rect1.TopRight};
            for (int i = 0; i < vertices1.Length; ++i)
            {
                vertices1[i] = (vertices1[i] - rect1.Center).Rotate( - angle1rad) + rect1.Center;
                if (IsPointBelongToRectangle(rect2, angle2rad, vertices1[i]))
                    return true;
            }


            return false;
        }

        /// <summary>
        /// Checking rectangle intersection with point
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="rectAngle"></param>
        /// <param name="point"></param>
        /// <returns>true if point belongs to rect contour</returns>
        private bool IsPointBelongToRectangle(VectorRectangle rect, double rectAngle, Vector point)
        {
            // Undoing the rectangle's rotation about its centre lets an axis-aligned test suffice.
            // The strict comparisons leave the boundary itself outside.
            Vector v1 = point - rect.Center;
            Vector v2 = v1.Rotate( - rectAngle);

            // Both half-extents are widened by 10% so labels that nearly touch also count as
            // overlapping. Example: a width of 40 is tested against ±22 instead of ±20.
            const double scale = 1.1; // calc rect bigger to avoid label visible intersections

            return ( 
                v2.X < rect.Width / 2 * scale &&
                v2.Y < rect.Height  / 2 *scale &&
                v2.X > -rect.Width / 2 *scale &&
                v2.Y > - rect.Height  / 2 *scale); // rectangle centered in [0;0] now
        }


        /// <summary>
        /// Get 4 vertices of rectangle rotated on angle
        /// </summary>
        /// <param name="rectangle">Rectangle</param>
        /// <param name="angle">Angle</param>
        /// <returns>Rotated vectors</returns>
        private static Vector[] GetRotatedVectorRectangle(VectorRectangle rectangle, double angle)
        {
            Vector center = rectangle.Center;
            Vector[] result = new Vector[4];
            result[0] = rectangle.TopLeft;
            result[1] = rectangle.TopRight;
            result[2] = rectangle.BottomRight;
            result[3] = rectangle.BottomLeft;
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = result[i] + (result[i] - center).Rotate(angle);
            }
            return result;
        }

        /// <summary>
        /// Gets value indicating whether the element if hitted with the mouse.
        /// </summary>
        /// <param name="point">The specified mouse position.</param>
        /// <returns>true if the element if hitted with the mouse; otherwise false.</returns>
        public override bool GetHitTest(Vector point)
        {
            // Reading Size once here may also fill LabelInfos when nothing has been measured yet.
            double size = Size;
            for (int i = 0; i < LabelInfos.Count;i++)
            {
                VectorRectangle rectangle = GetItemRectangle(size, i);
                double value = 0;
                try
                {
                    value = GetValueByIndex(i);
                }
                catch (ArgumentException)
                {
                    // If a value cannot be obtained, the remaining labels are not tested and the
                    // base element alone decides.
                    return base.GetHitTest(point);
                }
                Vector rangle_point = rectangle.Center;
                Vector rp = point - rectangle.Center;
                // The mouse point is turned back by the label's text angle around the rectangle
                // centre, so Contains on the unrotated rectangle can test a rotated label.
                Vector p = rangle_point + rp.Rotate(-Vector.ToRadians(GetTextAngle(value)));
                if (rectangle.Contains(p))
                    return true;
            }
            return base.GetHitTest(point);
        }

        /// <summary>
        /// Sets distance from the center to the first label.
        /// </summary>
        /// <param name="distance">New start distance.</param>
        /// <remarks>
        /// This method is for internal use only.
        /// </remarks>
        public override void SetStartDistance(double distance)
        {
            // Distance is kept at the middle of the label band, which is the start distance plus
            // half the label size. Example: start 100 and size 30 give Distance 115.
            base.SetStartDistance(distance); Distance = distance + GetSize() / 2;
        }

        /// <summary>
        /// Calculate size of the control items
        /// </summary>
        public override void ResetMeasure()
        {
            LabelInfos.Clear();
            IScale scale = Scale;
            if (scale != null)
            {
                int labelsCount = GetLabelsCount();
                // At most maxScaleLabelsCount labels are measured. Above that, ratio spreads the
                // samples over the whole range: 1000 labels give ratio 2 and pick indices 0, 2,
                // ..., 998. With zero labels ratio is NaN, but the loop never runs.
                int count = Math.Min(labelsCount, maxScaleLabelsCount);

                double ratio = 1.0 * labelsCount / count;

                for (int i = 0; i < count;i++)
                {
                    double value = GetValueByIndex(Math.Min(labelsCount, (int)(ratio * i)));
                    object obj = GetObjectByIndex(Math.Min(labelsCount, (int)(ratio * i)));
                    
                    // Values that IsPaint rejects get no entry, so a LabelInfos index can differ
                    // from the label index it came from. The odd/even offset in GetItemRectangle
                    // follows the LabelInfos index.
                    if (IsPaint(value))
                    {
                        LabelInfos.Add(CreateLabelInfo(GetTextLabel(obj), value));
                    }
                }
            }
        }

        /// <summary>
        /// Overrides the GetObject
        /// </summary>
        public override object GetObject(string name)
        {
            // The name value is matched in any letter case and returns the object last passed to
            // GetTextLabel. A null name returns null.
            if (name == null)
                return null;
            else if (name.ToLower() == "value")
                return currentValue;
            return base.GetObject(name);
        }

        /// <summary>
        /// Gets the size of the labels.
        /// </summary>
        public override double GetSize()
        {
            return Size;
        }

        /// <summary>
        /// Paints a text label.
        /// </summary>
        /// <param name="stream">The GraphicStream to paint a label to.</param>
        /// <param name="text">The label text.</param>
        /// <param name="value">The label real value.</param>
        /// <param name="labelArea">
        /// The label area. 
        /// This rectangle include text and label item margins. 
        /// </param>
        /// <param name="textSize">Text size.</param>
        /// <param name="centerTextPosition">The position of the text center.</param>
        /// <param name="fill">The Fill segment fill property.</param>
        /// <param name="stroke">The Stroke segment stroke style.</param>
        protected virtual void PaintLabel(
            GraphicStream stream,
            string text,
            double value,
            VectorRectangle labelArea,
            Vector textSize,
            Vector centerTextPosition,
            Fill fill,
            Stroke stroke)
        {
            // A null stream paints nothing. Text is drawn last so it stays above the fill.
            if (stream != null)
            {
                double angle = GetTextAngle(value);
                stream.DrawRectangle(stroke, labelArea, angle);
                stream.FillRectangle(fill, labelArea, angle);
                stream.DrawText(text, Font, GetColor(value), centerTextPosition, angle, textSize);
            }
        }

        /// <summary>
        /// Calculate center text position
        /// </summary>
        /// <param name="size"></param>
        /// <param name="centerPoint"></param>
        /// <param name="scale"></param>
        /// <param name="value"></param>
        /// <param name="alignment"></param>
        /// <returns></returns>
        private Vector GetCenterTextPoint(Vector size, Vector centerPoint, IScale scale, double value, StringAlignment alignment)
        { 
            // Offsets 0 and 5 only yield the scale's direction at this value; the length of p is
            // not used.
            Vector begin = scale.ValueToPoint(value, 0);
            Vector end = scale.ValueToPoint(value, 5);
            Vector p = end - begin;
            p.GetPerpendicular(); 
            double perpendicularRotationRad = p.Rotation;
            double perpendicularRotation = Vector.ToDegrees(p.Rotation);
            double angle = GetTextAngle(value);

            Vector rotatedSize = GetRotatedRectangleSize(size, angle - perpendicularRotation);
            Vector v1 = new Vector(0, rotatedSize.Y);
            Vector v2 = v1.Rotate(perpendicularRotationRad);

            Vector position = Vector.Empty;
            // Near and Far move the point by half the rotated text height along v2. Center leaves
            // the label centred on the scale point.
            switch (alignment)
            {
                case StringAlignment.Center:
                    position = centerPoint;
                    break;
                case StringAlignment.Near:
                    position = centerPoint - v2 / 2f;
                    break;
                case StringAlignment.Far:
                    position = centerPoint + v2 / 2f;
                    break;
            }
            return position;
        }

        /// <summary>
        /// Gets rectangle of an item.
        /// </summary>
        /// <param name="size">Label size.</param>
        /// <param name="index">The index of the item.</param>
        /// <returns>Rectangle of the item.</returns>
        private VectorRectangle GetItemRectangle(double size, int index)
        {
            // Any exception, or a missing scale, yields VectorRectangle.Empty.
            VectorRectangle result = VectorRectangle.Empty;
            try
            {
                IScale scale = Scale;
                if (scale != null)
                {
                    LabelInfo labelInfo = (LabelInfo)LabelInfos[index];
                    double angle = GetTextAngle(labelInfo.Value);
                    double itemLength = CalculateItemSize(scale, index);

                    double position = 0;
                    // Position slides the item inside a band of width size around Distance.
                    // Example: size 30 and itemLength 20 give +5 for Far, 0 for Center and -5 for
                    // Near, so the item's edge meets the band's edge.
                    switch (Position)
                    {
                        case LabelPosition.Far:
                            position = (size - itemLength) / 2.0;
                            break;
                        case LabelPosition.Center:
                            position = 0;
                            break;
                        case LabelPosition.Near:
                            position = (-size + itemLength) / 2.0;
                            break;
                    }
                    double distance = Distance + position;

                    // The odd/even split applies only with more than one label. Odd indices get
                    // half of OddLabelsDistance added to their distance and even ones get it
                    // subtracted, so OddLabelsDistance 10 gives +5 and -5.
                    if (LabelInfos.Count > 1)
                    {
                        if (index % 2 == 1) distance += OddLabelsDistance / 2.0;
                        else distance -= OddLabelsDistance / 2.0;
                    }
                    
                    Vector v1 = scale.ValueToPoint(labelInfo.Value, distance);

                    VectorRectangle rectangle = new VectorRectangle();

                    // The rectangle is the measured text size grown by ItemMargins and centred on
                    // the aligned text point.
                    Vector v = GetCenterTextPoint(labelInfo.TextSize, v1, scale, labelInfo.Value, TextAlignment);
                    rectangle.Size = labelInfo.TextSize;
                    rectangle = rectangle.Expand(ItemMargins);
                    rectangle.Location = v - rectangle.Size / 2.0;

                    result = rectangle;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Handles the <see cref="ScaleElement.Paint">Paint</see> event of the scale element.
        /// </summary>
        /// <param name="args">An arguments of the paint operation.</param>
        /// <param name="fill">A Fill segment fill property.</param>
        /// <param name="stroke">A Stroke segment stroke style.</param>
        public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
        {
            try
            {
                GraphicStream stream = args.Stream;
                if (stream != null)
                {
                    double size = Size;

                    // Labels are measured lazily on the first paint after the cache is cleared.
                    if (LabelInfos.Count == 0) ResetMeasure();

                    VectorRectangle lastPaintedRect = VectorRectangle.Empty;
                    double lastPaintedAngle = 0.0;

                    for (int i = 0; i < LabelInfos.Count; i++)
                    {
                        LabelInfo labelInfo = (LabelInfo)LabelInfos[i];
                        VectorRectangle rectangle = GetItemRectangle(size, i);
                        VectorRectangle textRectangle = rectangle.Shrink(ItemMargins);
                        Vector centerPoint = textRectangle.Center;
                        double angle = GetTextAngle(labelInfo.Value);

                        // A label is hidden only when it overlaps the last label actually painted,
                        // not every earlier one, and the first label is always painted. Overlap is
                        // tested on the text rectangles with ItemMargins removed.
                        if (ShowSuperposableLabels ||
                            i == 0 ||
                            !ISRectangleIntersect(lastPaintedRect, lastPaintedAngle, rectangle.Shrink(ItemMargins), angle))
                        {                    
                            // need check label rectangle intersection with paintedRectangle

                            lastPaintedRect = rectangle.Shrink(ItemMargins);
                            lastPaintedAngle = angle;

                            PaintLabel(
                                args.Stream,
                                labelInfo.Text,
                                labelInfo.Value,
                                rectangle,
                                labelInfo.TextSize,
                                centerPoint,
                                fill,
                                stroke);
                        }                       
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Gets a perpendicular length to the scale of a text.
        /// </summary>
        /// <param name="value">The text value.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="size">The vector size of a text.</param>
        /// <returns>A perpendicular length to the scale of a text.</returns>
        private double GetPerpendicularLength(double value, IScale scale, Vector size)
        {
            // This is the length of the text box projected onto the scale direction at this value:
            // |w·cos θ| + |h·sin θ|, where θ is that direction minus the text angle. Example:
            // 40×10 text gives 40 at θ = 0 and 10 at θ = 90°.
            double angle = GetTextAngle(value);
            Vector begin = scale.ValueToPoint(value, 0);
            Vector end = scale.ValueToPoint(value, 5);
            Vector p = end - begin;
            double rotation = p.Rotation - Vector.ToRadians(angle );
            return Math.Abs(size.X * Math.Cos(rotation)) + Math.Abs(size.Y * Math.Sin(rotation));
        }

        /// <summary>
        /// Get perpendecular length
        /// </summary>
        /// <param name="value"></param>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private double GetPerpendicularLength(double value, Vector point1, Vector point2, Vector size)
        {
            double angle = GetTextAngle(value);
            Vector p = point2 - point1;
            double rotation = p.Rotation - Vector.ToRadians(angle);
            return Math.Abs(size.X * Math.Cos(rotation)) + Math.Abs(size.Y * Math.Sin(rotation));
        }

        /// <summary>
        /// Gets a parallel length to the scale of a text.
        /// </summary>
        /// <param name="value">The text value.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="size">The vector size of a text.</param>
        /// <returns>A parallel length to the scale of a text.</returns>
        private double GetParallelLength(double value, IScale scale, Vector size)
        {
            double angle = GetTextAngle(value);
            Vector begin = scale.ValueToPoint(value, 0);
            Vector end = scale.ValueToPoint(value, 5);
            Vector p = end - begin;
            double rotation = p.Rotation - Vector.ToRadians(angle);
            return Math.Abs(size.Y * Math.Cos(rotation)) + Math.Abs(size.X * Math.Sin(rotation));
        }

        /// <summary>
        /// Gets size of the specified scale item.
        /// </summary>
        /// <param name="scale">Scale.</param>
        /// <param name="index">Item index.</param>
        /// <returns>Size of the specified scale item.</returns>
        private double CalculateItemSize(IScale scale, int index)
        {
            if (scale == null || index < 0 || index > LabelInfos.Count)
                return 0;
            
            LabelInfo labelInfo = (LabelInfo)LabelInfos[index];
            
            Margins margins = ItemMargins;
            // The ItemMargins size is added before projecting, so margins count toward the band
            // width.
            Vector v1 = margins.Size + labelInfo.TextSize;

            return GetPerpendicularLength(labelInfo.Value, scale, v1);
        }

        /// <summary>
        /// Gets size of the labels.
        /// </summary>
        /// <returns>Size of the labels.</returns>
        private double CalculateSize()
        {
            // An exception or a missing scale returns the size gathered so far, which is zero at
            // worst.
            double result = 0;
            try
            {
                IScale scale = Scale;
                if (scale == null)
                    return result;

                if (LabelInfos.Count == 0) ResetMeasure();
              
                for (int i = 0; i < LabelInfos.Count; i++)
                {
                    double itemSize = CalculateItemSize(scale, i);
                    result = Math.Max(result, itemSize);
                }
                // The odd/even split in GetItemRectangle spreads labels over an extra
                // OddLabelsDistance, so it is added to the widest item. Example: widest item 20
                // and OddLabelsDistance 10 give a size of 30.
                if (LabelInfos.Count > 1)
                {
                    result += OddLabelsDistance;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        Framework.Expressions.Expression formulaExpression = null;
        object currentValue;

        double textAngle;
        /// <summary>
        /// Gets label text.
        /// </summary>
        /// <param name="obj">Value or index of the label.</param>
        /// <returns>Label text.</returns>
        protected string GetTextLabel(object obj)
        {
            // currentValue is set before the formula runs so the expression can read it through
            // GetObject with the name value.
            currentValue = obj;
            object expressionResult = obj;

            // Blank or whitespace formulas and null objects skip evaluation. The parsed expression
            // is cached until Formula changes.
            if (Formula != null && Formula.Trim() != String.Empty && obj != null)
            {
                if (formulaExpression == null) formulaExpression = new Framework.Expressions.Expression(Formula);
                try
                {
                    // A failing evaluation leaves expressionResult as the raw object, so the label
                    // shows the unchanged value.
                    expressionResult = formulaExpression.Evaluate(typeof(object), this);
                }
                catch
                {
                }
            }

            string result = String.Empty;

            // A null result gives an empty label. Without Format, the object's ToString is used.
            if (expressionResult != null)
            {
                if (Format != null)
                    result = Format.FormatValue(expressionResult);
                else
                    result = expressionResult.ToString();
            }

            return result;
        }

        /// <summary>
        /// Gets label angle.
        /// </summary>
        /// <returns>Label angle.</returns>
        private double GetTextAngle(double value)
        {
            double angle = TextAngle;

            IScale scale = Scale;
            // In Scale mode the direction from ValueToPoint at Distance to ValueToPoint at
            // Distance + 5 is added to TextAngle. Example: TextAngle 0 and a direction of 90
            // degrees give 90. Other modes use TextAngle as is.
            if( scale != null && TextRotationMode==TextRotationMode.Scale )
                angle += Vector.ToDegrees(
                    (
                    scale.ValueToPoint(value, Distance+5) - scale.ValueToPoint(value, Distance)
                    ).Rotation);
            return angle;
        }

        /// <summary>
        /// Implements acquiring rotated rectangle size
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="angle">Angle</param>
        /// <returns>Rectangle size</returns>
        private static Vector GetRotatedRectangleSize(Vector vector, double angle)
        {
            // Bounding size of a w×h box turned by angle degrees. Example: 40×10 at 90° gives
            // 10×40, and at 45° about 35.4×35.4.
            double angleRad = Vector.ToRadians(angle);
            double rotatedWidth = vector.X * Math.Abs(Math.Cos(angleRad)) +
                vector.Y * Math.Abs(Math.Sin(angleRad));
            double rotatedHeight = vector.Y * Math.Abs(Math.Cos(angleRad)) +
                vector.X * Math.Abs(Math.Sin(angleRad));
            return new Vector(rotatedWidth, rotatedHeight);
        }

        /// <summary>
        /// Creates LabelInfo.
        /// </summary>
        /// <param name="text">Text displaying at the label.</param>
        /// <param name="value">Current scale value.</param>
        /// <returns>Created LabelInfo.</returns>
        private LabelInfo CreateLabelInfo(string text, double value)
        {
            // Without a font the label gets empty text, a zero value and a zero size, so it takes
            // no space.
            LabelInfo result = null;
            if (Font != null)
            {
                Vector textSize = Vector.Empty;
                using (System.Drawing.Font textFont = Font.GetFont())
                {
                    // The System.Drawing font is disposed right after measuring. A fixed 9 by 1 is
                    // added to the measured size.
                    textSize = GraphicsUtilites.MeasureText(text, textFont) + new Vector(9,1);
                }
                result = new LabelInfo(text, value, textSize);
            }
            else
            {
                result = new LabelInfo();
            }
            return result;
        }

        /// <summary>
        /// LabelInfo.
        /// </summary>
        private class LabelInfo
        {
            string text = String.Empty;

            /// <summary>
            /// Gets label text.
            /// </summary>
            public string Text
            {
                get
                {
                    return text;
                }
            }

            double value;

            /// <summary>
            /// Gets text value.
            /// </summary>
            public double Value
            {
                get
                {
                    return value;
                }
            }

            Vector textSize = Vector.Empty;
            /// <summary>
            /// Gets text size.
            /// </summary>
            public Vector TextSize
            {
                get
                {
                    return textSize;
                }
            }

            /// <summary>
            /// Initializes new instance of LabelInfo.
            /// </summary>
            /// <param name="text">Label text.</param>
            /// <param name="value">Label value.</param>
            /// <param name="textSize">Text size.</param>
            public LabelInfo(string text, double value, Vector textSize)
            {
                this.text = text;
                this.value = value;
                this.textSize = textSize;
            }

            /// <summary>
            /// Initializes new instance of LabelInfo.
            /// </summary>
            public LabelInfo()
                : this(String.Empty, 0, Vector.Empty)
            {
            }
        }

        /// <summary>
        /// Occurs when the visibility of the element is changed.
        /// </summary>
        protected override void OnVisibleChanged()
        {
            base.OnVisibleChanged();
            // The whole instrument is recalculated, not just this element.
            if (Instrument != null) Instrument.Recalculate();
        }
        
        /// <summary>
        /// Occurs when the parent of the element is changed.
        /// </summary>
        protected override void OnParentChanged()
        {
            // Cached label measurements are rebuilt after the parent changes.
            ResetMeasure();
        }
    }
}
