/*
 * Paints a rectangular bevel with per-corner rounded outer and inner outlines, an optional offset
 * shadow, a raised outer band and a sunken inner window, and reports the area left inside it for
 * docking. Paint first shrinks the given rectangle by Margins and by the room the shadow needs,
 * then draws the shadow, then the bevel over it. Band colors are derived from the Fill's replace
 * color. Every rounded shape that is filled and outlined goes through DrawCustomRectangle, which
 * scales corner radii to fit before building the path. Setters only store values, and the Fill,
 * Stroke, InnerStroke and BevelShadow setters call CheckMutable first.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;

using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Instrumentation.Model.Drawing;
using GarteTo.Framework.Localization;

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// ƒаЄт возможность задать положение границ.
    /// </summary>
	[ComVisible(true)]
	public class CustomBevel : Bevel
	{
		#region ‘ункции класса

		private double upOffset;
        [LocalizableDescription("Instrumentation.Model.Description", "CustomBevel.UpOffset", "Determines the outer effect size.")]
		[XSerializable]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[Category("Appearance")]
		[DefaultValue(0)]
		public double UpOffset
		{
			get { return upOffset; }
			set 
			{
				if (upOffset != value)
				{
					// The negative check runs only when the value differs, so setting the current
					// value never throws. UpOffset is both the inset of the inner window and the
					// width of the outer gradient band.
					if (value < 0)
						throw ExceptionBuilder.ArgumentNegative("value");
					upOffset = value;
				}
			}
		}

		private double downOffset;
        [LocalizableDescription("Instrumentation.Model.Description", "CustomBevel.DownOffset", "Determines the inner effect size.")]
		[XSerializable]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[Category("Appearance")]
		[DefaultValue(0)]
		public double DownOffset
		{
			get { return downOffset; }
			set
			{
				if (downOffset != value)
				{
					// DownOffset sizes the shadow gradient inside the inner window and, together
					// with UpOffset, the inset of the docking area.
					if (value < 0)
						throw ExceptionBuilder.ArgumentNegative("value");
					downOffset = value;
				}
			}
		}

		private GarteTo.Framework.Drawing.Margins margins = new GarteTo.Framework.Drawing.Margins(0);
        [LocalizableDescription("Instrumentation.Model.Description", "CustomBevel.Margins", "Determines indents of the ÑustomBevel.")]
		[XSerializable]
		[Category("Appearance")]
		[DefaultValue(typeof(GarteTo.Framework.Drawing.Margins), "0;0;0;0")]
		public GarteTo.Framework.Drawing.Margins Margins
		{
			get { return margins; }
			set 
			{
				if (margins != value)
				{
					margins = value;
				}
			}
		}
		
        private GarteTo.Framework.Drawing.Margins padding = new GarteTo.Framework.Drawing.Margins(0);
        [LocalizableDescription("Instrumentation.Model.Description", "CustomBevel.Padding", "Determines the inner borders padding.")]
		[XSerializable]
		[Category("Appearance")]
		[DefaultValue(typeof(GarteTo.Framework.Drawing.Margins), "0;0;0;0")]
		public GarteTo.Framework.Drawing.Margins Padding
		{
			get { return padding; }
			set
			{
				if (padding != value)
				{
					padding = value;
				}
			}
		}

		private GarteTo.Framework.Drawing.Shadow bevelShadow = 
            new GarteTo.Framework.Drawing.Shadow();
        [LocalizableDescription("Instrumentation.Model.Description", "CustomBevel.BevelShadow", "Determines the Shadow object that is used for bevel painting.")]
		[XSerializable]
		[Category("Appearance")]
		public GarteTo.Framework.Drawing.Shadow BevelShadow
		{
			get { return bevelShadow; }
			set 
			{
				CheckMutable();
				if (bevelShadow != value)
				{
					// Stores whatever Atom.GetImmutableOrNull returns for the value, cast with as.
					// A result of another type ends up as null.
					bevelShadow = Atom.GetImmutableOrNull(value) as GarteTo.Framework.Drawing.Shadow;
				}
			}
		}

		private double shadowSize;
        [LocalizableDescription("Instrumentation.Model.Description", "CustomBevel.ShadowSize", "Determines the shadow size.")]
		[XSerializable]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[Category("Appearance")]
		[DefaultValue(0)]
		public double ShadowSize
		{
			get { return shadowSize; }
			set
			{
				if (shadowSize != value)
				{
					if (value < 0)
						throw ExceptionBuilder.ArgumentNegative("value");
					shadowSize = value;
				}
			}
		}

		private CornerRadiuses radiuses = new CornerRadiuses(0, 0, 0, 0);
        [LocalizableDescription("Instrumentation.Model.Description", "CustomBevel.Radiuses", "Determines the angles radiuses of the outer bevel borders.")]
		[XSerializable]
		[Category("Geometry")]
		[DefaultValue(typeof(GarteTo.Instrumentation.Model.Drawing.CornerRadiuses), "0;0;0;0")]
		public CornerRadiuses Radiuses
		{
			get	{ return radiuses; }
			set 
			{
				if (radiuses != value)
				{
					radiuses = value;
				}
			}
		}

        private CornerRadiuses innerRadiuses = new CornerRadiuses(0, 0, 0, 0);
        [LocalizableDescription("Instrumentation.Model.Description", "CustomBevel.InnerRadiuses", "Determines the angels radiuses of the inner bevel borders.")]
		[XSerializable]
		[Category("Geometry")]
		[DefaultValue(typeof(GarteTo.Instrumentation.Model.Drawing.CornerRadiuses), "0;0;0;0")]
		public CornerRadiuses InnerRadiuses
		{
			get	{ return innerRadiuses;	}
			set	
			{
				if (innerRadiuses != value)
				{
					innerRadiuses = value;
				}
			}
		}

        private Fill fill;
        [LocalizableDescription("Instrumentation.Model.Description", "CustomBevel.Fill", "Determines the Fill object that is used for painting.")]
		[XSerializable]
		[Category("Appearance")]
		public Fill Fill
		{
			get { return fill; }
			set 
			{
				CheckMutable();
				if (fill != value)
				{
					// Same pattern as BevelShadow. A null Fill skips both colored layers in
					// DrawBevel, and only the outer outline is drawn.
					fill = Atom.GetImmutableOrNull(value) as Fill;
				}
			}
		}

		private Stroke stroke;
        [LocalizableDescription("Instrumentation.Model.Description", "CustomBevel.Stroke", "Determines the Stroke object that is used for painting of bevel borders.")]
		[XSerializable]
		[Category("Appearance")]
		public Stroke Stroke
		{
			get { return stroke; }
			set 
			{
				CheckMutable();
				if (stroke != value)
				{
					stroke = Atom.GetImmutableOrNull(value) as Stroke;
				}
			}
		}

        private Stroke innerStroke;
        [LocalizableDescription("Instrumentation.Model.Description", "CustomBevel.InnerStroke", "Determines the Stroke object that is used for the inner bevel borders painting.")]
		[XSerializable]
		[Category("Appearance")]
		public Stroke InnerStroke
		{
			get { return innerStroke; }
			set 
			{
				CheckMutable();
				if (innerStroke != value)
				{
					innerStroke = Atom.GetImmutableOrNull(value) as Stroke;
				}
			}
		}

		#endregion

		#region ѕрорисовка

		/// <summary>
		/// The shadow is drawn before the bevel so that the bevel covers the part where they
		/// overlap. Both are placed from the same bounds returned by GetDrawingBounds.
		/// </summary>
		public override void Paint(VectorRectangle rectangle, GraphicStream stream)
		{
			VectorRectangle drawingBounds = GetDrawingBounds(rectangle);
            DrawShadow(drawingBounds, stream); 
            DrawBevel(stream, drawingBounds);
		}

        private void DrawBevel(GraphicStream stream, VectorRectangle bounds)
        {
            if (Fill != null)
            {
                // Band colors come from the fill's replace color. The shadow color is each channel
                // minus 35, clamped at 0, and the highlight is each channel plus 40, clamped at
                // 255. For example, (100,150,240) gives (65,115,205) and (140,190,255). The
                // three-argument FromArgb makes both colors opaque.
                Color bevelColor = Fill.GetReplaceColor();
                Color shadowColor = Color.FromArgb(Math.Max(bevelColor.R - 35, 0), Math.Max(bevelColor.G - 35, 0), Math.Max(bevelColor.B - 35, 0));
                Color darkHighlightColor = Color.FromArgb(Math.Min(bevelColor.R + 40, 255), Math.Min(bevelColor.G + 40, 255), Math.Min(bevelColor.B + 40, 255));

                DrawBottomLayer(stream, bounds, bevelColor, shadowColor, darkHighlightColor);
                DrawInnerWindow(bounds, stream, bevelColor, shadowColor, darkHighlightColor);
            }
            // The outer outline is drawn last and unconditionally, with an empty fill, so it sits
            // on top of both layers even when Fill is null.
            DrawCustomRectangle(stream, Fill.Empty, Stroke, bounds, Radiuses.LeftTop,
                    Radiuses.LeftBottom, Radiuses.RightTop, Radiuses.RightBottom);
        }

        private void DrawInnerWindow(VectorRectangle bounds, GraphicStream stream, Color baseColor, Color color1, Color color2)
        {
            // The window is inset by Padding plus UpOffset on each side. For example, 200×100
            // bounds with Padding 0 and UpOffset 5 give a 190×90 window offset by (5,5).
            VectorRectangle innerBounds = new VectorRectangle(
                bounds.Left + Padding.Left + UpOffset,
                bounds.Top + Padding.Top + UpOffset,
                bounds.Width - Padding.Left - Padding.Right - 2 * UpOffset,
                bounds.Height - Padding.Top - Padding.Bottom - 2 * UpOffset);
            // Clamps the result: widths and heights from large insets become at least 1, and the
            // origin is kept non-negative.
            innerBounds = InvalidateDrawingArea(innerBounds);
            DrawCustomRectangle(stream, Fill, Stroke.Empty, innerBounds, 
                InnerRadiuses.LeftTop, InnerRadiuses.LeftBottom, InnerRadiuses.RightTop, InnerRadiuses.RightBottom);

            if (DownOffset > 0)
            {
                // The effect area extends 3 units beyond the window on each side. Its gradient
                // path uses InnerRadiuses directly, without the fit scaling done in
                // DrawCustomRectangle.
                VectorRectangle effectBounds = new VectorRectangle(
                    innerBounds.Left - 3,
                    innerBounds.Top - 3,
                    innerBounds.Width + 6,
                    innerBounds.Height + 6);
                effectBounds = InvalidateDrawingArea(effectBounds);

                BevelPathEffectFill fill = new BevelPathEffectFill();
                fill.Path = GetGraphicPath(effectBounds, InnerRadiuses.LeftTop, InnerRadiuses.LeftBottom, InnerRadiuses.RightTop, InnerRadiuses.RightBottom);
                // The stop position is DownOffset as a fraction of half the window's smaller side,
                // measured on innerBounds rather than effectBounds. For example, DownOffset 9 on a
                // 190×90 window gives 0.2. The base color holds to 0.005, fades to the shadow
                // color at pos, and turns transparent 0.01 later.
                double pos = 2 * DownOffset / Math.Min(innerBounds.Width, innerBounds.Height);
                fill.Colors.Add(new GradientColor(baseColor, 0));
                fill.Colors.Add(new GradientColor(baseColor, 0.005));
                fill.Colors.Add(new GradientColor(color1, pos));
                fill.Colors.Add(new GradientColor(Color.Transparent, pos + 0.01));
                DrawCustomRectangle(stream, fill, Stroke.Empty, effectBounds, 
                    InnerRadiuses.LeftTop, InnerRadiuses.LeftBottom, InnerRadiuses.RightTop, InnerRadiuses.RightBottom);
            }

            // The inner outline goes last, over the fill and the effect, with an empty fill.
            DrawCustomRectangle(stream, Fill.Empty, InnerStroke, innerBounds,
                InnerRadiuses.LeftTop, InnerRadiuses.LeftBottom, InnerRadiuses.RightTop, InnerRadiuses.RightBottom);
        }

        private void DrawBottomLayer(GraphicStream stream, VectorRectangle bounds, Color mainColor, Color color1, Color color2)
        {
            BevelPathEffectFill bevelFill = new BevelPathEffectFill();
            bevelFill.Path = GetGraphicPath(bounds, Radiuses.LeftTop, Radiuses.LeftBottom, Radiuses.RightTop, Radiuses.RightBottom);

            if (UpOffset > 0)
            {
                // Uses the same scaling as the inner effect, UpOffset over half the smaller side;
                // UpOffset 5 on 200×100 gives 0.1. The shadow color at 0 runs to the highlight at
                // 0.1, then steps to the base color 0.01 later and holds it up to 1.
                double indexOffset = 2 * UpOffset / Math.Min(bounds.Width, bounds.Height);
                bevelFill.Colors.Add(new GradientColor(color1, 0));
                bevelFill.Colors.Add(new GradientColor(color2, indexOffset));
                bevelFill.Colors.Add(new GradientColor(mainColor, indexOffset + 0.01));
                bevelFill.Colors.Add(new GradientColor(mainColor, 1));
            }
            else
            {
                // Without an outer band, the gradient is one flat base color.
                bevelFill.Colors.Add(new GradientColor(mainColor, 0));
                bevelFill.Colors.Add(new GradientColor(mainColor, 1));
            }

            DrawCustomRectangle(stream, bevelFill, Stroke.Empty, bounds, Radiuses.LeftTop,
                    Radiuses.LeftBottom, Radiuses.RightTop, Radiuses.RightBottom);
        }

		private void DrawShadow(VectorRectangle rectangle, GraphicStream stream)
		{
            // Nothing is drawn when the shadow has neither offset nor size, or when it has no
            // fill.
            if (((BevelShadow.DX == 0) && (BevelShadow.DY == 0) && (ShadowSize == 0)) || (BevelShadow.Fill == null))
                return;
			// The shadow is the bevel rectangle moved by DX/DY and grown by ShadowSize on every
			// side. Continuing the GetDrawingBounds example (bevel at 6,2 with size 192×93, DX −4,
			// DY 3, size 2), it spans x 0..196 and y 3..100, inside the original 200×100.
			VectorRectangle bounds = new VectorRectangle(
				rectangle.X + (float)BevelShadow.DX - ShadowSize, 
				rectangle.Y + (float)BevelShadow.DY - ShadowSize, 
                rectangle.Width + 2 * ShadowSize,
                rectangle.Height + 2 * ShadowSize);
			bounds = InvalidateDrawingArea(bounds);
            DrawCustomRectangle(stream, BevelShadow.Fill, Stroke.Empty, bounds, 
                Radiuses.LeftTop, Radiuses.LeftBottom, Radiuses.RightTop, Radiuses.RightBottom);
		}
        
        private void DrawCustomRectangle(GraphicStream stream, Fill fill, Stroke stroke,
            VectorRectangle bounds, double rtl, double rbl, double rtr, double rbr)
		{
			// The two corners on one edge must fit along it. When their sum exceeds the edge, both
			// are scaled in proportion: width 30 with radii 20 and 40 becomes 10 and 20. The
			// height checks run after the width checks and see the already scaled values.
			if (bounds.Width < rtl + rtr)
			{
				double topSum = rtl + rtr;
				rtl = (bounds.Width*rtl)/topSum;
				rtr = (bounds.Width*rtr)/topSum;
			}
			if (bounds.Width < (rbl + rbr))
			{
				double bottomSum = rbl + rbr;
				rbl = (bounds.Width*rbl)/bottomSum;
				rbr = (bounds.Width*rbr)/bottomSum;
			}
	
			if (bounds.Height < rtl + rbl)
			{
				double leftSum = rtl + rbl;
				rtl = (bounds.Height*rtl)/leftSum;
				rbl = (bounds.Height*rbl)/leftSum;
			}
			if (bounds.Height < (rtr + rbr))
			{
				double rightSum = rtr + rbr;
				rtr = (bounds.Height*rtr)/rightSum;
				rbr = (bounds.Height*rbr)/rightSum;
			}
		
			GraphicsPath gPath = GetGraphicPath(bounds, rtl, rbl, rtr, rbr);
			// Fill and outline share one path, and the fill is drawn first so it does not cover
			// the stroke.
			stream.FillPath(fill, gPath);
            stream.DrawGraphicsPath(stroke, gPath);
		}

        private GraphicsPath GetGraphicPath(VectorRectangle bounds, double rtl, double rbl, double rtr, double rbr)
        {
            // The path starts with the top edge, left to right, and goes clockwise in screen
            // coordinates. Each corner arc sits in a 2r square in its own corner, and a zero
            // radius skips the arc so the two edges meet at the corner. The last arc ends where
            // the top edge began.
            GraphicsPath gPath = new GraphicsPath();

            gPath.AddLine((float)(bounds.Left + rtl), (float)(bounds.Top),
                (float)(bounds.Right - rtr), (float)(bounds.Top));
            RectangleF rect;
            if (rtr > 0)
            {
                // The rectangle is created at the top-left and then moved to the top-right corner;
                // only its size is kept from the constructor.
                rect = new RectangleF((float)bounds.Left, (float)bounds.Top,
                        (float)(2 * rtr), (float)(2 * rtr));
                rect.Location = new PointF((float)(bounds.Right - 2 * rtr), (float)bounds.Top);
                gPath.AddArc(rect, -90, 90);
            }

            gPath.AddLine((float)bounds.Right, (float)(bounds.Top + rtr),
                (float)bounds.Right, (float)(bounds.Bottom - rbr));
            if (rbr > 0)
            {
                rect = new RectangleF((float)bounds.Left, (float)bounds.Top,
                    (float)(2 * rbr), (float)(2 * rbr));
                rect.Location = new PointF((float)(bounds.Right - 2 * rbr),
                    (float)(bounds.Bottom - 2 * rbr));
                gPath.AddArc(rect, 0, 90);
            }

            gPath.AddLine((float)(bounds.Right - rbr), (float)(bounds.Bottom),
                (float)(bounds.Left + rbl), (float)(bounds.Bottom));
            if (rbl > 0)
            {
                rect = new RectangleF((float)(bounds.Left), (float)(bounds.Top),
                    (float)(2 * rbl), (float)(2 * rbl));
                rect.Location = new PointF((float)(bounds.Left), (float)(bounds.Bottom - 2 * rbl));
                gPath.AddArc(rect, 90, 90);
            }

            gPath.AddLine((float)(bounds.Left), (float)(bounds.Bottom - rbl),
				(float)(bounds.Left), (float)(bounds.Top + rtl));
            if (rtl > 0)
            {
                rect = new RectangleF((float)bounds.Left, (float)bounds.Top,
                    (float)(2 * rtl), (float)(2 * rtl));
                gPath.AddArc(rect, 180, 90);
            }

            return gPath;
        }

		private VectorRectangle GetDrawingBounds(VectorRectangle rectangle)
		{
			// Margins shrink the rectangle first. Then room for the shadow is reserved: ShadowSize
			// on every side plus |DX| and |DY|, and the rectangle shifts right or down only for
			// negative offsets. For example, 200×100 at the origin with margins 0, DX −4, DY 3 and
			// ShadowSize 2 gives X 6, Y 2, size 192×93.
			rectangle.X += Margins.Left;
			rectangle.Y += Margins.Top;
            rectangle.Width -= (Margins.Left + Margins.Right);
            rectangle.Height -= (Margins.Top + Margins.Bottom);
            rectangle.X -= Math.Min(BevelShadow.DX, 0) - ShadowSize;
            rectangle.Y -= Math.Min(BevelShadow.DY, 0) - ShadowSize;
            rectangle.Width -= Math.Abs(BevelShadow.DX) + 2 * ShadowSize;
            rectangle.Height -= Math.Abs(BevelShadow.DY) + 2 * ShadowSize;

            rectangle = InvalidateDrawingArea(rectangle);
			return rectangle;
		}

        private VectorRectangle InvalidateDrawingArea(VectorRectangle rectangle)
        {
            // Width and height are floored at 1 and the origin at 0. Moving the origin does not
            // reduce the size.
            rectangle.Width = Math.Max(rectangle.Width, 1);
            rectangle.Height = Math.Max(rectangle.Height, 1);
            rectangle.X = Math.Max(rectangle.X, 0);
            rectangle.Y = Math.Max(rectangle.Y, 0);
            return rectangle;
        }

		#endregion

		public override VectorRectangle GetDockingBounds(VectorRectangle rectangle)
		{
			VectorRectangle drawingBounds = GetDrawingBounds(rectangle);
            // The docking area is the drawing bounds inset on each side by UpOffset plus
            // DownOffset and by Padding, so it lies inside both bevel bands. For example, 192×93
            // with offsets 5 and 3 and Padding 0 gives 176×77.
            VectorRectangle bounds = new VectorRectangle(
                drawingBounds.Left + UpOffset + downOffset + Padding.Left,
                drawingBounds.Top + UpOffset + downOffset + Padding.Top,
                drawingBounds.Width - 2 * (UpOffset + downOffset) - Padding.Left - Padding.Right,
                drawingBounds.Height - 2 * (UpOffset + downOffset) - Padding.Top - Padding.Bottom);
			bounds = InvalidateDrawingArea(bounds);
			return bounds;
		}
	
		public override object Clone()
		{
			// Copies each stored value through the public setters, so the negative checks and
			// CheckMutable run against the new instance.
			CustomBevel bevel = new CustomBevel();
			bevel.Fill = Fill;
			bevel.Stroke = Stroke;
			bevel.Margins = Margins;
			bevel.BevelShadow = BevelShadow;
			bevel.Radiuses = Radiuses;
			bevel.UpOffset = UpOffset;
			bevel.DownOffset = DownOffset;
			bevel.ShadowSize = ShadowSize;
			bevel.Radiuses = Radiuses;
			bevel.Padding = Padding;
			bevel.InnerRadiuses = InnerRadiuses;
            bevel.InnerStroke = InnerStroke;
			return bevel;
		}
	}
}
