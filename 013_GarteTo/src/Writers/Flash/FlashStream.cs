using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;

namespace GarteTo.Writers.Flash
{
	/// <summary>
	/// A graphic stream that writes a one-frame Flash (SWF 6) movie: every figure becomes a shape
	/// placed on the frame, texts become text fields. The header is written at once; Flush ends
	/// the movie and writes its length.
	/// </summary>
	[ComVisible(true)]
	public class FlashStream : GraphicStream
	{
		private FlashWriter writer;
		private bool flushed;

		public FlashStream(BinaryWriter binaryWriter, Vector size)
		{
			writer = new FlashWriter(binaryWriter);
			writer.StartDocument(size);
			writer.DefineBackColorTag(Color.White);
		}

		public FlashWriter Writer
		{
			get { return writer; }
		}

		public override void DrawLine(Stroke stroke, Vector point1, Vector point2)
		{
			using(GraphicsPath path = new GraphicsPath())
			{
				path.AddLine((PointF)point1, (PointF)point2);
				DrawGraphicsPath(stroke, path);
			}
		}

		public override void DrawGraphicsPath(Stroke stroke, GraphicsPath path)
		{
			if(path == null || path.PointCount == 0 || stroke == null || stroke is EmptyStroke)
				return;
			writer.PlaceObject2(writer.DefineShape((VectorRectangle)path.GetBounds(), stroke, new FlashPath(path)));
		}

		public override void FillPath(Fill fill, GraphicsPath path, VectorRectangle bounds)
		{
			if(path == null || path.PointCount == 0 || Fill.IsNullOrEmpty(fill))
				return;
			writer.PlaceObject2(writer.DefineShape(bounds, Stroke.Empty, fill, new FlashPath(path)));
		}

		public override void DrawImage(Image image, VectorRectangle bounds)
		{
			if(image == null)
				throw GarteTo.Framework.ExceptionBuilder.ArgumentNull("image");
			writer.PlaceObject2(writer.DrawImage(image, bounds.Location, bounds.Size));
		}

		public override void DrawText(string text, Font font, Fill fill, VectorRectangle layoutRectangle, StringFormat format)
		{
			if(string.IsNullOrEmpty(text) || Fill.IsNullOrEmpty(fill))
				return;
			writer.PlaceObject2(writer.DrawText(layoutRectangle.GetPositiveRectangle(), text, font, fill.GetReplaceColor(), format.Alignment));
		}

		/// <summary>
		/// The text field is laid around the center and turned by the angle (degrees).
		/// </summary>
		public override void DrawText(string text, Font font, Fill fill, Vector center, double angle)
		{
			if(string.IsNullOrEmpty(text) || Fill.IsNullOrEmpty(fill))
				return;
			SizeF size;
			using(Bitmap bitmap = new Bitmap(1, 1))
			using(Graphics g = Graphics.FromImage(bitmap))
			{
				g.PageUnit = GraphicsUnit.Document;
				size = g.MeasureString(text, font);
			}
			VectorRectangle rect = new VectorRectangle(-size.Width / 2, -size.Height / 2, size.Width, size.Height);
			ushort id = writer.DrawText(rect, text, font, fill.GetReplaceColor(), StringAlignment.Center);
			using(Matrix m = new Matrix())
			{
				m.Translate((float)center.X, (float)center.Y);
				m.Rotate((float)angle);
				writer.PlaceObject2(id, m);
			}
		}

		public override void BeginGroup()
		{
			writer.BeginGroup();
		}

		public override void EndGroup()
		{
			writer.EndGroup();
		}

		public override void ClipRectangle(VectorRectangle rect)
		{
			writer.Clip(rect);
		}

		public override void Transform(Matrix matrix)
		{
			writer.Transform(matrix);
		}

		/// <summary>
		/// Ends the movie; later calls do nothing.
		/// </summary>
		public override void Flush()
		{
			if(flushed)
				return;
			flushed = true;
			writer.EndDocument();
		}
	}
}
