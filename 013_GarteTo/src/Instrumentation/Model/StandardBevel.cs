/*
 * Paints a rounded-rectangle bevel, with an optional offset shadow and a gradient edge effect,
 * into a GraphicStream. Paint shrinks the given rectangle by the margins and the shadow offset and
 * clamps the corner radius. It then draws the shadow before the bevel, so the bevel lies on top.
 * The bevel takes up to three passes over one path: the base fill, a BevelPathEffectFill gradient
 * whose stops come from UpOffset and DownOffset, and the stroke outline. GetDockingBounds applies
 * the same insets plus the effect width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// The standart version of the Bevel class.
	/// </summary>
	[ComVisible(true)]
	public class StandardBevel : Bevel
	{
		/// <summary>
		/// Gets or sets the drawing style of the bevel.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description",
			 "StandartBevel.DrawingStyle", "Determines the bevel drawing style.")]
		[XSerializable]
		[DefaultValue(RectangleBevelDrawingStyle.Sharp)]
		public RectangleBevelDrawingStyle DrawingStyle
		{
			// DrawingStyle only affects the gradient, adding a basic-color stop when it is Sharp
			// and DownOffset is nonzero.
			get { return drawingStyle; }
			set
			{
				if (drawingStyle != value)
				{
					drawingStyle = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets an outer effect.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description",
			 "StandartBevel.UpOffset", "Determines the outer effect size.")]
		[XSerializable]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[DefaultValue(0)]
		public double UpOffset
		{
			get { return upOffset; }
			set
			{
				if (upOffset != value)
				{
					// Zero is allowed and a negative value throws, but the check only runs when
					// the value differs from the current one.
					if (value < 0)
						throw ExceptionBuilder.ArgumentNegative("value");
					upOffset = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets an inner effect.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description",
			 "StandartBevel.DownOffset", "Determines the inner effect size.")]
		[XSerializable]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[DefaultValue(0)]
		public double DownOffset
		{
			get { return downOffset; }
			set
			{
				if (downOffset != value)
				{
					if (value < 0)
						throw ExceptionBuilder.ArgumentNegative("value");
					downOffset = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="GarteTo.Framework.Drawing.Fill"/> object that is used for 
		/// bevel painting.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description",
			 "StandartBevel.Fill", "The Fill object that is used for bevel painting.")]
		[XSerializable]
		public Fill Fill
		{
			get { return fill; }
			set
			{
				// CheckMutable runs before the equality test, so assigning the current value still
				// goes through it; the stored value is whatever Atom.GetImmutableOrNull returns,
				// cast with as.
				CheckMutable();
				if (fill != value)
				{
					fill = Atom.GetImmutableOrNull(value) as Fill;
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="GarteTo.Framework.Drawing.Stroke"/> object that is used for 
		/// painting rectangle of a Bevel.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description",
			 "StandartBevel.Stroke", "Determines the Stroke object that is used for bevel painting.")]
		[XSerializable]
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

		/// <summary>
		/// Gets or sets angle radius of a rectangle of Bevel.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description",
			 "StandartBevel.CornerRadius", "Determines angle radius of a rectangle.")]
		[XSerializable]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[DefaultValue(20)]
		public double CornerRadius
		{
			get { return cornerRadius; }
			set
			{
				if (cornerRadius != value)
				{
					// A zero radius makes GetGraphicPath build square corners.
					if (value < 0)
						throw ExceptionBuilder.ArgumentNegative("value");
					cornerRadius = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets indents of the Bevel.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description",
			 "StandartBevel.Margins", "Determines indents of the bevel.")]
		[XSerializable]
		[DefaultValue(typeof(GarteTo.Framework.Drawing.Margins), "10;10;10;10")]
		public Margins Margins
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

		/// <summary>
		/// Gets or sets the <see cref="GarteTo.Framework.Drawing.Shadow"/> object that is used 
		/// for bevel painting.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description",
			 "StandartBevel.BevelShadow", "Determines the Shadow object that is used for bevel painting.")]
		[XSerializable]
		public Shadow BevelShadow
		{
			get { return bevelShadow; }
			set
			{
				CheckMutable();
				if (bevelShadow != value)
				{
					bevelShadow = Atom.GetImmutableOrNull(value) as Shadow;
				}
			}
		}

		/// <summary>
		/// Paints the <see cref="GarteTo.Instrumentation.Model.Bevel"/> within the specified rectangle.
		/// </summary>
		/// <param name="rectangle">Rectangle that bounds drawing process.</param>
		/// <param name="stream">The output <see cref="GarteTo.Framework.Drawing.GraphicStream"/>.</param>
		public override void Paint(VectorRectangle rectangle, GraphicStream stream)
		{
			VectorRectangle drawGraphicArea = GetDrawingBounds(rectangle);
			double radius = CornerRadius;
			// Clamps the radius to half the smaller side; e.g. a 30 x 100 area with CornerRadius
			// 20 gives 30 < 40, so the radius becomes 15, and 100 is not below 30.
			if (drawGraphicArea.Width < 2 * radius)
				radius = drawGraphicArea.Width / 2;
			if (drawGraphicArea.Height < 2 * radius)
				radius = drawGraphicArea.Height / 2;

			// The shadow goes first so the bevel body paints over the part where they overlap.
			DrawShadow(drawGraphicArea, stream);
			DrawBevel(stream, drawGraphicArea, radius);
		}

		private void DrawBevel(GraphicStream stream,
			VectorRectangle bounds, double r)
		{
			// Base body with no outline; the gradient overlay and the outline are separate passes
			// on the same bounds.
			DrawRectangle(stream, Fill, Stroke.Empty, bounds, r);
			if (UpOffset + DownOffset != 0 && Fill != null)
			{
				// Outer is the base color darkened by 35 per channel and floored at 0, and inner
				// is lightened by 40 and capped at 255, both with full alpha; e.g. (200,100,20)
				// gives outer (165,65,0) and inner (240,140,60).
				Color basic = Fill.GetReplaceColor();
				Color outer = Color.FromArgb(Math.Max(basic.R - 35, 0), Math.Max(basic.G - 35, 0), Math.Max(basic.B - 35, 0));
				Color inner = Color.FromArgb(Math.Min(basic.R + 40, 255), Math.Min(basic.G + 40, 255), Math.Min(basic.B + 40, 255));
				// Offsets become fractions of half the smaller side; e.g. UpOffset 5 on a 100 x 60
				// area gives 10 / 60, about 0.167.
				double upOffset = 2 * UpOffset / Math.Min(bounds.Width, bounds.Height);
				double innerOffset = 2 * DownOffset / Math.Min(bounds.Width, bounds.Height);
				Drawing.BevelPathEffectFill clrFill = new Drawing.BevelPathEffectFill();
				clrFill.Path = GetGraphicPath(bounds);
				// Stops run outer at 0, then inner at the up fraction. For a nonzero DownOffset, a
				// basic stop follows just after in Sharp style, and outer comes again at the
				// summed fraction. The list ends with transparent 0.01 further on.
				clrFill.Colors.Add(new GradientColor(outer, 0));
				clrFill.Colors.Add(new GradientColor(inner, upOffset));
				if (DownOffset != 0)
				{
					if (DrawingStyle == RectangleBevelDrawingStyle.Sharp)
						clrFill.Colors.Add(new GradientColor(basic, upOffset + 0.005));
					clrFill.Colors.Add(new GradientColor(outer, upOffset + innerOffset));
				}
				clrFill.Colors.Add(new GradientColor(Color.Transparent, upOffset + innerOffset + 0.01));
				DrawRectangle(stream, clrFill, Stroke.Empty, bounds, r);
			}
			// Outline pass with an empty fill, drawn last so it sits on top of both fills.
			DrawRectangle(stream, Fill.Empty, Stroke, bounds, r);
		}

		private void DrawShadow(VectorRectangle rectangle, GraphicStream stream)
		{
			// No shadow is drawn when both offsets are zero or it has no fill.
			if ((BevelShadow.DX == 0 && BevelShadow.DY == 0) || BevelShadow.Fill == null) return;
			double radius = CornerRadius;
			if (rectangle.Width < 2 * radius)
				radius = rectangle.Width / 2;
			if (rectangle.Height < 2 * radius)
				radius = rectangle.Height / 2;
			// The shadow has the same size as the bevel area, moved by DX and DY, then clamped so
			// its origin is not negative.
			VectorRectangle drawGraphicArea = new VectorRectangle(rectangle.X + (float)BevelShadow.DX, rectangle.Y + (float)BevelShadow.DY, rectangle.Width, rectangle.Height);
			drawGraphicArea = InvalidateDrawingArea(drawGraphicArea);
			DrawRectangle(stream, BevelShadow.Fill, Stroke.Empty, drawGraphicArea, radius);
		}

		private void DrawRectangle(GraphicStream stream, Fill fill, Stroke stroke, VectorRectangle bounds, double r)
		{
			// r only serves these early exits; the path's corners come from GetGraphicPath's own
			// clamp of CornerRadius. Nothing is drawn when the bottom or right edge is not past r,
			// or when r is negative.
			if (bounds.Bottom - r <= 0)
				return;
			if (bounds.Right - r <= 0)
				return;
			if (r < 0)
				return;
			GraphicsPath rectPath = GetGraphicPath(bounds);

			stream.FillPath(fill, rectPath);
			stream.DrawGraphicsPath(stroke, rectPath);
		}

		private GraphicsPath GetGraphicPath(VectorRectangle bounds)
		{
			GraphicsPath path = new GraphicsPath();
			double radius = Math.Min(CornerRadius, Math.Min(bounds.Width, bounds.Height) / 2);
			// Four arcs with diameter 2 * radius (CornerRadius clamped to half the smaller side),
			// starting top-left and going clockwise, are joined by straight edges. A zero radius
			// gives a plain rectangle.
			if (radius > 0)
			{
				RectangleF arcRect = new RectangleF((float)bounds.Left, (float)bounds.Top, (float)radius * 2, (float)radius * 2);

				path.AddArc(arcRect, 180, 90);
				path.AddLine((float)(bounds.Left + radius), (float)bounds.Top, (float)(bounds.Right - radius), (float)bounds.Top);

				arcRect.Location = new PointF((float)(bounds.Right - 2 * radius), (float)bounds.Top);
				path.AddArc(arcRect, -90, 90);
				path.AddLine((float)bounds.Right, (float)(bounds.Top + radius), (float)bounds.Right, (float)(bounds.Bottom - radius));

				arcRect.Location = new PointF((float)(bounds.Right - 2 * radius), (float)(bounds.Bottom - 2 * radius));
				path.AddArc(arcRect, 0, 90);
				path.AddLine((float)(bounds.Left + radius), (float)bounds.Bottom, (float)(bounds.Right - radius), (float)bounds.Bottom);

				arcRect.Location = new PointF((float)bounds.Left, (float)(bounds.Bottom - 2 * radius));
				path.AddArc(arcRect, 90, 90);
				path.AddLine((float)bounds.Left, (float)(bounds.Top + radius), (float)bounds.Left, (float)(bounds.Bottom - radius));
			}
			else
			{
				path.AddRectangle(new RectangleF((float)bounds.Left, (float)bounds.Top, (float)bounds.Width, (float)bounds.Height));
			}
			return path;
		}

		private VectorRectangle GetDrawingBounds(VectorRectangle rectangle)
		{
			// Example: (0,0,200,100), margins 10, shadow DX 5 and DY -4. The margins give
			// (10,10,180,80). The negative DY moves Y down by 4 to 14 so the shadow fits above,
			// while the positive DX leaves X alone. The sizes lose 5 and 4, giving (10,14,175,76).
			rectangle.X += Margins.Left;
			rectangle.Y += Margins.Top;
			rectangle.Width -= Margins.Left + Margins.Right;
			rectangle.Height -= Margins.Top + Margins.Bottom;
			rectangle.X -= Math.Min(BevelShadow.DX, 0);
			rectangle.Y -= Math.Min(BevelShadow.DY, 0);
			rectangle.Width -= Math.Abs(BevelShadow.DX);
			rectangle.Height -= Math.Abs(BevelShadow.DY);
			rectangle = InvalidateDrawingArea(rectangle);
			return rectangle;
		}

		private VectorRectangle InvalidateDrawingArea(VectorRectangle rectangle)
		{
			// A size below 1 becomes 1 and a negative origin becomes 0, so the shapes built from
			// the result have at least unit size.
			rectangle.Width = Math.Max(rectangle.Width, 1.0);
			rectangle.Height = Math.Max(rectangle.Height, 1.0);
			rectangle.X = Math.Max(rectangle.X, 0.0);
			rectangle.Y = Math.Max(rectangle.Y, 0.0);
			return rectangle;
		}

		/// <summary>
		/// Gets bounds of the decoration that could be used by a <see cref="GarteTo.Framework.Model.Element"/>
		/// to decide is decoration could be placed there or not. 
		/// </summary>
		/// <param name="rectangle">Rectangle that bounds drawing process.</param>
		/// <returns>Bounds of the decoration</returns>
		public override VectorRectangle GetDockingBounds(VectorRectangle rectangle)
		{

			VectorRectangle graphicBounds = new VectorRectangle(rectangle.Location, rectangle.Size);

			// Same insets as GetDrawingBounds, plus UpOffset + DownOffset on every side; e.g. 200
			// x 100 at the origin, margins 10, offsets 3 and 2 and no shadow give (15,15,170,70).
			graphicBounds.Width -= 2 * (UpOffset + DownOffset) + Math.Abs(BevelShadow.DX) + Margins.Left + Margins.Right;
			graphicBounds.Height -= 2 * (UpOffset + DownOffset) + Math.Abs(BevelShadow.DY) + Margins.Bottom + Margins.Top;
			graphicBounds.X += Margins.Left - Math.Min(0, BevelShadow.DX) + (UpOffset + DownOffset);
			graphicBounds.Y += Margins.Top - Math.Min(0, BevelShadow.DY) + (UpOffset + DownOffset);
			graphicBounds = InvalidateDrawingArea(graphicBounds);
			return graphicBounds;
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance and all its internal state.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>

		public override object Clone()
		{
			// Copies go through the public setters, so the clone repeats their checks and the
			// GetImmutableOrNull step for Fill, Stroke and BevelShadow.
			StandardBevel clone = new StandardBevel();
			clone.Fill = Fill;
			clone.Stroke = Stroke;
			clone.CornerRadius = CornerRadius;
			clone.Margins = Margins;
			clone.BevelShadow = BevelShadow;
			clone.UpOffset = UpOffset;
			clone.DownOffset = DownOffset;
			clone.DrawingStyle = DrawingStyle;
			return clone;
		}

		#region private fields
		private RectangleBevelDrawingStyle drawingStyle;
		private double upOffset;
		private double downOffset;
		private Fill fill;
		private Stroke stroke;
		/// <summary>
		/// These defaults match the DefaultValue attributes on CornerRadius and Margins.
		/// </summary>
		private double cornerRadius = 20;
		private Margins margins = new Margins(10);
		/// <summary>
		/// Starts non-null because the drawing and docking code reads its DX, DY and Fill without a
		/// null check.
		/// </summary>
		private Shadow bevelShadow = new Shadow();
		#endregion
	}
}
