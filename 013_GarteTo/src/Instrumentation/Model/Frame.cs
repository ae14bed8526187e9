/*
 * Draws a rectangular element whose border is made of straight lines in up to four colors, with a
 * BevelStyle choosing which colors go on the top-left and bottom-right edges and whether a second
 * ring is drawn. Each appearance setter stores its value and invalidates only on a real change,
 * and painting reads those fields fresh every time, so no derived geometry is cached. Drawing
 * enters through DrawContent, which the base class's OnPaint calls inside its transform group; it
 * fills the area and then paints the bevel. InternalBounds repeats the inset steps used by
 * PaintBevel to report the area left inside the border, so the two must be changed together.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model.Design;
using Vector = GarteTo.Framework.Drawing.Vector;

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
	/// Represents a generic bevelled rectangle frame at the page.
	/// </summary>
	[ToolboxImage(typeof(Frame))]
    [ComVisible( true )]
    [Designer(typeof(FrameDesigner), typeof(ElementDesigner))]
    public class Frame : RectangleElement
    {
        /// <summary>
        /// These initial colors match the DefaultValue attributes on their properties, which the
        /// designer and serializer compare against to decide whether a value differs from its
        /// default.
        /// </summary>
        private Color innerColor = Color.Black;
        private Color outerColor = Color.Black;
        private Color darkColor = Color.Gray;
        private Color lightColor = Color.LightGray;
        /// <summary>
        /// Thickness of every border line; no member of this class changes it, and each width and
        /// inset below is a multiple of it.
        /// </summary>
        private int lineWidth = 1;

        /// <summary>
        /// Indicates color of the inner lines.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [LocalizableDescription("Instrumentation.Model.Description", "Frame.InnerColor",
             "Indicates color of the inner lines.")]
        [XSerializable]
        [Category("Appearance")]
        public Color InnerColor
        {
            get { return innerColor; }
            set
            {
                // Assigning the color that is already set does nothing, so no repaint is
                // requested; the other appearance setters follow the same rule.
                if (innerColor != value)
                {
                    innerColor = value;
                    this.Invalidate();
                }
            }
        }
        
        /// <summary>
        /// Indicates color of the outer lines.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Category("Appearance")]
        [XSerializable]
        [LocalizableDescription("Instrumentation.Model.Description", "Frame.OuterColor",
             "Indicates color of the outer lines.")]
        public Color OuterColor
        {
            get { return outerColor; }
            set
            {
                if (outerColor != value)
                {
                    outerColor = value;
                    this.Invalidate();
                }
            }
        }
        
        /// <summary>
        /// Indicates dark color of the frame.
        /// </summary>
        [LocalizableDescription("Instrumentation.Model.Description", "Frame.DarkColor",
             "Indicates dark color of the frame.")]
        [DefaultValue(typeof(Color), "Gray")]
        [XSerializable]
        [Category("Appearance")]
        public Color DarkColor
        {
            get { return darkColor; }
            set
            {
                if (darkColor != value)
                {
                    darkColor = value;
                    this.Invalidate();
                }
            }
        }
        
        /// <summary>
        /// Indicates light color of the frame.
        /// </summary>
        [Category("Appearance")]
        [LocalizableDescription("Instrumentation.Model.Description", "Frame.LightColor",
             "Indicates light color of the frame.")]
        [DefaultValue(typeof(Color), "LightGray")]
        [XSerializable]
        public Color LightColor
        {
            get { return lightColor; }
            set
            {
                if (lightColor != value)
                {
                    lightColor = value;
                    this.Invalidate();
                }
            }
        }
        
        private BevelStyle bevelStyle;
        
        /// <summary>
        /// Indicates style of the frame.
        /// </summary>
        [XSerializable]
        [LocalizableDescription("Instrumentation.Model.Description", "Frame.BevelStyle",
             "Indicates style of the frame.")]
        [DefaultValue(BevelStyle.None)]
        [Category("Appearance")]
        public BevelStyle BevelStyle
        {
            get { return bevelStyle; }
            set 
            {
                if (bevelStyle != value)
                {
                    bevelStyle = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// A color with alpha 0 is treated as not drawn and adds no width, so a fully transparent
        /// inner or outer color shrinks the frame. For example, with lineWidth 1 the result is 2
        /// with both colors transparent, 3 with one visible and 4 with both visible.
        /// </summary>
        private int GetLineWidth()
        {
            int w = lineWidth * 2;
            if (InnerColor.A != 0)
                w += lineWidth;
            if (OuterColor.A != 0)
                w += lineWidth; 
            return w;
        }
        
        /// <summary>
        /// All four sides return the same value; only Right and Bottom are read, and they shrink
        /// the size while the top-left corner stays where it is.
        /// </summary>
        private int Left { get { return GetLineWidth(); } }
        private int Top { get { return GetLineWidth(); } }
        private int Right { get { return GetLineWidth(); } }
        private int Bottom { get { return GetLineWidth(); } }
        
        /// <summary>
        /// Indicates the internal bounds of the element.
        /// </summary>
        [Browsable(false)]
        public VectorRectangle InternalBounds
        {
            get
            {
                // With no bevel, nothing is drawn around the edge, so the whole rectangle is
                // usable.
                if (BevelStyle == BevelStyle.None)
                    return Bounds;
                
                // For example, with Bounds at (0,0) sized 100 by 50, lineWidth 1, both colors
                // opaque and style Double, the size shrinks by 4 to 96 by 46, giving corners (0,0)
                // and (96,46).
                VectorRectangle innerRect = Bounds;
                innerRect.Size -= new Vector(Right, Bottom);
                Vector min = innerRect.TopLeft;
                Vector max = innerRect.BottomRight;

                // Each step moves both corners one unit inward; these steps use a literal 1 and
                // not the pixel unit factor that PaintBevel applies to its line vector.
                Vector lineAdd = new Vector(1, 1);
                min += lineAdd;
                max -= lineAdd;
                
                // The double and frame styles draw a second ring of lines, so one more unit is
                // taken; in the example the corners become (2,2) and (94,44).
                if (BevelStyle == BevelStyle.Double || BevelStyle == BevelStyle.DoubleRaised || BevelStyle == BevelStyle.DoubleLowered ||
                    BevelStyle == BevelStyle.FrameLowered || BevelStyle == BevelStyle.FrameRaised)
                {
                    min += lineAdd;
                    max -= lineAdd;
                }
                
                // A visible inner color adds another rectangle inside the rings; the far corner
                // moves by two units, so the example ends with corners (3,3) and (92,42).
                if  (InnerColor.A != 0)
                {
                    min += lineAdd;
                    max -= lineAdd * 2;
                } 
                
               // The size is the difference of the corners, 89 by 39 in the example.
               return new VectorRectangle(min, max - min);
            }
        }
        
        protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
        {
            // The fill is painted before the bevel so the border lines are drawn on top of it.
            if (Fill != null)
                args.Stream.FillRectangle(fill, Bounds);
            PaintBevel(args);
        }
        
        private void PaintBevel(PaintArguments args)
        {
            if (BevelStyle == BevelStyle.None)
                return;

            // Uses the same inset as InternalBounds, so the lines sit inside Bounds shrunk by
            // GetLineWidth on its right and bottom.
            VectorRectangle innerRect = Bounds;
            innerRect.Size -= new Vector(Right, Bottom);
            
            // Offset by which each ring moves inward: one line width on both axes, scaled by the
            // pixel unit factor.
            Vector lineVector = new Vector(Unit.Pixel.K * lineWidth, Unit.Pixel.K * lineWidth);
            
            Vector min = innerRect.TopLeft;
            Vector max = innerRect.BottomRight;
            
            Stroke lighting = new SimpleStroke(LineStyle.Solid, LightColor, Unit.Pixel.K * lineWidth);
            Stroke dark = new SimpleStroke(LineStyle.Solid, DarkColor, Unit.Pixel.K * lineWidth);
            // Before the switch, inner and outer hold the InnerColor and OuterColor strokes; plain
            // Double matches no case and keeps them for its rings.
            Stroke inner = new SimpleStroke(LineStyle.Solid, InnerColor, Unit.Pixel.K * lineWidth);
            Stroke outer = new SimpleStroke(LineStyle.Solid, OuterColor, Unit.Pixel.K * lineWidth);

            // A visible outer color draws an outline around the whole inset area, and the bevel
            // lines then start one line width further in.
            if (OuterColor.A != 0)
            {
                args.Stream.DrawRectangle(
                    new SimpleStroke(LineStyle.Solid, OuterColor, Unit.Pixel.K * lineWidth), innerRect);
                min += lineVector;
                max -= lineVector;
            }
            
            // Flat uses the dark color on all four edges; Lowered variants put dark on the top and
            // left and light on the bottom and right, and Raised variants do the reverse. None has
            // already returned.
            switch (BevelStyle)
            {
                case BevelStyle.Flat: inner = dark; outer = dark; break;
                case BevelStyle.Lowered:
                case BevelStyle.DoubleLowered:
                case BevelStyle.FrameLowered: inner = dark; outer = lighting; break;
                case BevelStyle.Raised:
                case BevelStyle.DoubleRaised:
                case BevelStyle.FrameRaised: inner = lighting; outer = dark; break;
            }

            // The inner stroke draws the left and top edges from min; the outer stroke draws the
            // bottom and right edges through max.
            args.Stream.DrawLine(inner, new Vector(min.X, min.Y), new Vector(min.X, max.Y));
            args.Stream.DrawLine(inner, new Vector(min.X, min.Y), new Vector(max.X, min.Y));
            args.Stream.DrawLine(outer, new Vector(min.X, max.Y), new Vector(max.X, max.Y));
            args.Stream.DrawLine(outer, new Vector(max.X, min.Y), new Vector(max.X, max.Y));

            if (BevelStyle == BevelStyle.Double || BevelStyle == BevelStyle.DoubleRaised || BevelStyle == BevelStyle.DoubleLowered ||
                BevelStyle == BevelStyle.FrameLowered || BevelStyle == BevelStyle.FrameRaised)
            {
                // The frame styles swap the strokes so the second ring is lit the opposite way to
                // the first, while the Double styles repeat the same lighting.
                if (BevelStyle == BevelStyle.FrameLowered  || BevelStyle == BevelStyle.FrameRaised)
                {
                    Stroke tempStroke = inner;
                    inner = outer;
                    outer = tempStroke;
                }

                // The second ring is drawn one line width inside the first.
                min += lineVector;
                max -= lineVector;
                args.Stream.DrawLine(inner, new Vector(min.X, min.Y), new Vector(min.X, max.Y));
                args.Stream.DrawLine(inner, new Vector(min.X, min.Y), new Vector(max.X, min.Y));
                args.Stream.DrawLine(outer, new Vector(min.X, max.Y), new Vector(max.X, max.Y));
                args.Stream.DrawLine(outer, new Vector(max.X, min.Y), new Vector(max.X, max.Y));
            }

            if  (InnerColor.A != 0) 
            {
                // The inner rectangle starts one line width inside the last ring and is two line
                // widths narrower and shorter, leaving a one-width gap on every side.
                VectorRectangle rect = new VectorRectangle(
                    min.X + Unit.Pixel.K * lineWidth, min.Y + Unit.Pixel.K * lineWidth,
                    max.X - min.X - Unit.Pixel.K * 2 * lineWidth, max.Y - min.Y - Unit.Pixel.K * 2 * lineWidth);
                
                args.Stream.DrawRectangle(
                    new SimpleStroke(LineStyle.Solid, InnerColor, Unit.Pixel.K * this.lineWidth), rect);
            }
		}
    }
}
