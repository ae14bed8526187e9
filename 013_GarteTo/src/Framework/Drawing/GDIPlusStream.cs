using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Paints on a GDI+ Graphics. The page unit is set to the document unit, the internal unit of
	/// the engine; a group saves the Graphics state and restores it at its end.
	/// </summary>
	[ComVisible(true)]
	public class GDIPlusStream : GraphicStream
	{
		private Graphics graphics;
		private Stack states = new Stack();

		public GDIPlusStream(Graphics graphics)
		{
			if(graphics == null)
				throw ExceptionBuilder.ArgumentNull("graphics");
			this.graphics = graphics;
			this.graphics.PageUnit = GraphicsUnit.Document;
		}

		public Graphics Graphics
		{
			get { return graphics; }
		}

		public override void SetSmoothMode(bool smooth)
		{
			graphics.SmoothingMode = smooth ? SmoothingMode.AntiAlias : SmoothingMode.Default;
		}

		public override void DrawLine(Stroke stroke, Vector point1, Vector point2)
		{
			using(Pen pen = CreatePen(stroke))
			{
				if(pen != null)
					graphics.DrawLine(pen, (PointF)point1, (PointF)point2);
			}
		}

		public override void DrawGraphicsPath(Stroke stroke, GraphicsPath path)
		{
			using(Pen pen = CreatePen(stroke))
			{
				if(pen != null)
					graphics.DrawPath(pen, path);
			}
		}

		public override void FillPath(Fill fill, GraphicsPath path, VectorRectangle bounds)
		{
			if(Fill.IsNullOrEmpty(fill))
				return;
			using(Brush brush = fill.CreateBrush(bounds))
			{
				if(brush != null)
					graphics.FillPath(brush, path);
			}
		}

		public override void DrawImage(Image image, VectorRectangle bounds)
		{
			if(image == null)
				throw ExceptionBuilder.ArgumentNull("image");
			graphics.DrawImage(image, (RectangleF)bounds.GetPositiveRectangle());
		}

		/// <summary>
		/// Text is laid out as a path of its glyphs (em size converted to the internal unit) and
		/// filled, so any fill paints it and it follows the page unit like every other figure.
		/// </summary>
		public override void DrawText(string text, Font font, Fill fill, VectorRectangle layoutRectangle, StringFormat format)
		{
			if(Fill.IsNullOrEmpty(fill) || string.IsNullOrEmpty(text))
				return;
			using(GraphicsPath path = new GraphicsPath())
			{
				path.AddString(text, font.FontFamily, (int)font.Style, GetEmSize(font), (RectangleF)layoutRectangle.GetPositiveRectangle(), format);
				FillPath(fill, path, layoutRectangle.GetPositiveRectangle());
			}
		}

		/// <summary>
		/// The text is centered on the point and turned by the angle (degrees) around it.
		/// </summary>
		public override void DrawText(string text, Font font, Fill fill, Vector center, double angle)
		{
			if(Fill.IsNullOrEmpty(fill) || string.IsNullOrEmpty(text))
				return;
			using(GraphicsPath path = new GraphicsPath())
			using(StringFormat format = new StringFormat(StringFormat.GenericTypographic))
			{
				path.AddString(text, font.FontFamily, (int)font.Style, GetEmSize(font), new PointF(0, 0), format);
				RectangleF bounds = path.GetBounds();
				using(Matrix m = new Matrix())
				{
					m.Translate((float)center.X, (float)center.Y);
					m.Rotate((float)angle);
					m.Translate(-bounds.Width / 2 - bounds.Left, -bounds.Height / 2 - bounds.Top);
					path.Transform(m);
				}
				FillPath(fill, path, (VectorRectangle)path.GetBounds());
			}
		}

		private static float GetEmSize(Font font)
		{
			return (float)Unit.Convert(font.SizeInPoints, Unit.Point, Unit.InternalUnit);
		}

		public override void BeginGroup()
		{
			states.Push(graphics.Save());
		}

		public override void EndGroup()
		{
			if(states.Count > 0)
				graphics.Restore((GraphicsState)states.Pop());
		}

		public override void ClipRectangle(VectorRectangle rect)
		{
			if(rect == VectorRectangle.Empty)
				graphics.ResetClip();
			else
				graphics.SetClip((RectangleF)rect.GetPositiveRectangle(), CombineMode.Intersect);
		}

		public override void Transform(Matrix matrix)
		{
			if(matrix == null)
				throw ExceptionBuilder.ArgumentNull("transform");
			graphics.MultiplyTransform(matrix);
		}

		public override void Flush()
		{
			graphics.Flush();
		}

		/// <summary>
		/// The stroke width is in pixels; the pen gets it in the internal unit.
		/// </summary>
		private static Pen CreatePen(Stroke stroke)
		{
			if(stroke == null || stroke is EmptyStroke)
				return null;
			Pen pen = stroke.CreatePen();
			if(pen != null)
				pen.Width = (float)Unit.Convert(stroke.Width, Unit.Pixel, Unit.InternalUnit);
			return pen;
		}
	}
}
