using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// A device the engine paints on: GDI+ (GDIPlusStream) or an export format. Coordinates are
	/// in the internal unit, angles of arcs and pies in degrees. The overloads with colours or
	/// vectors fall back on the primitives a device implements.
	/// </summary>
	[ComVisible(true)]
	public abstract class GraphicStream
	{
		public abstract void DrawLine(Stroke stroke, Vector point1, Vector point2);

		public abstract void DrawGraphicsPath(Stroke stroke, GraphicsPath path);

		public abstract void FillPath(Fill fill, GraphicsPath path, VectorRectangle bounds);

		public abstract void DrawImage(Image image, VectorRectangle bounds);

		public abstract void DrawText(string text, Font font, Fill fill, VectorRectangle layoutRectangle, StringFormat format);

		public abstract void DrawText(string text, Font font, Fill fill, Vector center, double angle);

		public abstract void BeginGroup();

		public abstract void EndGroup();

		/// <summary>
		/// Limits the drawing of the current group to the rectangle; Empty removes the limit.
		/// </summary>
		public abstract void ClipRectangle(VectorRectangle rect);

		/// <summary>
		/// Applies the transformation to what the current group draws next.
		/// </summary>
		public abstract void Transform(Matrix matrix);

		public virtual void SetSmoothMode(bool smooth)
		{
		}

		public virtual void Flush()
		{
		}

		public void FillPath(Fill fill, GraphicsPath path)
		{
			FillPath(fill, path, (VectorRectangle)path.GetBounds());
		}

		public void DrawLine(Color color, Vector point1, Vector point2)
		{
			DrawLine(new SimpleStroke(LineStyle.Solid, color, 1), point1, point2);
		}

		public void DrawLine(Color color, double width, Vector point1, Vector point2)
		{
			DrawLine(new SimpleStroke(LineStyle.Solid, color, width), point1, point2);
		}

		/// <summary>
		/// Draws a polyline through the points.
		/// </summary>
		public void DrawLine(Stroke stroke, Vector[] points)
		{
			if(points == null)
				throw ExceptionBuilder.ArgumentNull("points");
			if(points.Length < 2)
				return;
			using(GraphicsPath path = new GraphicsPath())
			{
				path.AddLines(ToPoints(points));
				DrawGraphicsPath(stroke, path);
			}
		}

		public void DrawRectangle(Stroke stroke, VectorRectangle rect)
		{
			DrawRectangle(stroke, rect, 0);
		}

		public void DrawRectangle(Color color, VectorRectangle rect)
		{
			DrawRectangle(new SimpleStroke(LineStyle.Solid, color, 1), rect, 0);
		}

		/// <summary>
		/// Draws the rectangle turned by the angle (degrees) around its center.
		/// </summary>
		public void DrawRectangle(Stroke stroke, VectorRectangle rect, double angle)
		{
			using(GraphicsPath path = RectanglePath(rect, angle))
				DrawGraphicsPath(stroke, path);
		}

		public void FillRectangle(Fill fill, VectorRectangle rect)
		{
			FillRectangle(fill, rect, 0);
		}

		public void FillRectangle(Color color, VectorRectangle rect)
		{
			FillRectangle(new SolidFill(color), rect, 0);
		}

		public void FillRectangle(Fill fill, VectorRectangle rect, double angle)
		{
			using(GraphicsPath path = RectanglePath(rect, angle))
				FillPath(fill, path, rect.GetPositiveRectangle());
		}

		public void DrawPolygon(Stroke stroke, Vector[] points)
		{
			if(points == null)
				throw ExceptionBuilder.ArgumentNull("points");
			if(points.Length < 2)
				return;
			using(GraphicsPath path = new GraphicsPath())
			{
				path.AddPolygon(ToPoints(points));
				DrawGraphicsPath(stroke, path);
			}
		}

		public void FillPolygon(Fill fill, Vector[] points)
		{
			if(points == null)
				throw ExceptionBuilder.ArgumentNull("points");
			if(points.Length < 3)
				return;
			using(GraphicsPath path = new GraphicsPath())
			{
				path.AddPolygon(ToPoints(points));
				FillPath(fill, path);
			}
		}

		public void DrawEllipse(Stroke stroke, VectorRectangle rect)
		{
			using(GraphicsPath path = new GraphicsPath())
			{
				path.AddEllipse((RectangleF)rect.GetPositiveRectangle());
				DrawGraphicsPath(stroke, path);
			}
		}

		public void FillEllipse(Fill fill, VectorRectangle rect)
		{
			using(GraphicsPath path = new GraphicsPath())
			{
				path.AddEllipse((RectangleF)rect.GetPositiveRectangle());
				FillPath(fill, path, rect.GetPositiveRectangle());
			}
		}

		public void DrawCircle(Stroke stroke, Vector center, double radius)
		{
			DrawEllipse(stroke, CircleBounds(center, radius));
		}

		public void FillCircle(Fill fill, Vector center, double radius)
		{
			FillEllipse(fill, CircleBounds(center, radius));
		}

		public void DrawArc(Stroke stroke, Vector location, Vector size, double startAngle, double sweepAngle)
		{
			DrawArc(stroke, location.X, location.Y, size.X, size.Y, startAngle, sweepAngle);
		}

		public void DrawArc(Stroke stroke, double x, double y, double width, double height, double startAngle, double sweepAngle)
		{
			if(width <= 0 || height <= 0)
				return;
			using(GraphicsPath path = new GraphicsPath())
			{
				path.AddArc((float)x, (float)y, (float)width, (float)height, (float)startAngle, (float)sweepAngle);
				DrawGraphicsPath(stroke, path);
			}
		}

		public void DrawPie(Stroke stroke, Vector location, Vector size, double startAngle, double sweepAngle)
		{
			if(size.X <= 0 || size.Y <= 0)
				return;
			using(GraphicsPath path = new GraphicsPath())
			{
				path.AddPie((float)location.X, (float)location.Y, (float)size.X, (float)size.Y, (float)startAngle, (float)sweepAngle);
				DrawGraphicsPath(stroke, path);
			}
		}

		public void FillPie(Fill fill, Vector location, Vector size, double startAngle, double sweepAngle)
		{
			if(size.X <= 0 || size.Y <= 0)
				return;
			using(GraphicsPath path = new GraphicsPath())
			{
				path.AddPie((float)location.X, (float)location.Y, (float)size.X, (float)size.Y, (float)startAngle, (float)sweepAngle);
				FillPath(fill, path, new VectorRectangle(location, size));
			}
		}

		/// <summary>
		/// Draws the text centered on the point, turned by the angle (degrees).
		/// </summary>
		public void DrawText(string text, FontDescriptor font, Fill fill, Vector center, double angle)
		{
			using(Font f = font.GetFont())
				DrawText(text, f, fill, center, angle);
		}

		public void DrawText(string text, Font font, Fill fill, VectorRectangle layoutRectangle, ContentAlignment alignment)
		{
			using(StringFormat format = GetStringFormat(alignment))
				DrawText(text, font, fill, layoutRectangle, format);
		}

		public static StringFormat GetStringFormat(ContentAlignment alignment)
		{
			StringFormat format = new StringFormat();
			switch(alignment)
			{
				case ContentAlignment.TopLeft: case ContentAlignment.MiddleLeft: case ContentAlignment.BottomLeft:
					format.Alignment = StringAlignment.Near; break;
				case ContentAlignment.TopCenter: case ContentAlignment.MiddleCenter: case ContentAlignment.BottomCenter:
					format.Alignment = StringAlignment.Center; break;
				default:
					format.Alignment = StringAlignment.Far; break;
			}
			switch(alignment)
			{
				case ContentAlignment.TopLeft: case ContentAlignment.TopCenter: case ContentAlignment.TopRight:
					format.LineAlignment = StringAlignment.Near; break;
				case ContentAlignment.MiddleLeft: case ContentAlignment.MiddleCenter: case ContentAlignment.MiddleRight:
					format.LineAlignment = StringAlignment.Center; break;
				default:
					format.LineAlignment = StringAlignment.Far; break;
			}
			return format;
		}

		protected static PointF[] ToPoints(Vector[] points)
		{
			PointF[] result = new PointF[points.Length];
			for(int i = 0; i < points.Length; i++)
				result[i] = (PointF)points[i];
			return result;
		}

		private static VectorRectangle CircleBounds(Vector center, double radius)
		{
			return new VectorRectangle(center.X - radius, center.Y - radius, 2 * radius, 2 * radius);
		}

		private static GraphicsPath RectanglePath(VectorRectangle rect, double angle)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle((RectangleF)rect.GetPositiveRectangle());
			if(angle != 0)
			{
				using(Matrix m = new Matrix())
				{
					m.RotateAt((float)angle, (PointF)rect.Center);
					path.Transform(m);
				}
			}
			return path;
		}
	}
}
