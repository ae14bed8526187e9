using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using GarteTo.Framework.Drawing;

namespace GarteTo.Writers.Svg
{
	/// <summary>
	/// A graphic stream that writes an SVG 1.1 document. The user space is the internal unit
	/// (viewBox = size), the document's width and height are in pixels. Figures become paths,
	/// texts text elements, images embedded PNGs. A fill is written as its replace color, a
	/// stroke as the color, width and dashes of its pen. Groups, transforms and clips become
	/// nested g elements; Flush closes them and ends the document.
	/// </summary>
	[ComVisible(true)]
	public class SVGStream : GraphicStream
	{
		// One entry per open g element: Group, TransformGroup or ClipGroup.
		private const int Group = 0, TransformGroup = 1, ClipGroup = 2;

		private SVGWriter writer;
		private Stack open = new Stack();
		private int clipCount;
		private bool flushed;

		public SVGStream(XmlWriter writer, Vector size)
		{
			if(writer == null)
				throw GarteTo.Framework.ExceptionBuilder.ArgumentNull("writer");
			this.writer = new SVGWriter(writer);
			this.writer.StartDocument(size);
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
			using(Pen pen = stroke.CreatePen())
			{
				if(pen == null)
					return;
				writer.WriteStartElement("path");
				writer.WriteAttributeString("d", SVGWriter.PathData(path));
				writer.WriteAttributeString("fill", "none");
				writer.WriteColor("stroke", pen.Color);
				double width = Unit.Convert(stroke.Width, Unit.Pixel, Unit.InternalUnit);
				writer.WriteAttributeString("stroke-width", SVGWriter.Number(width));
				if(pen.DashStyle != DashStyle.Solid)
				{
					StringBuilder dashes = new StringBuilder();
					foreach(float dash in pen.DashPattern)
						dashes.Append(dashes.Length == 0 ? "" : " ").Append(SVGWriter.Number(dash * width));
					writer.WriteAttributeString("stroke-dasharray", dashes.ToString());
				}
				writer.WriteEndElement();
			}
		}

		public override void FillPath(Fill fill, GraphicsPath path, VectorRectangle bounds)
		{
			if(path == null || path.PointCount == 0 || Fill.IsNullOrEmpty(fill))
				return;
			writer.WriteStartElement("path");
			writer.WriteAttributeString("d", SVGWriter.PathData(path));
			writer.WriteColor("fill", fill.GetReplaceColor());
			writer.WriteAttributeString("fill-rule", path.FillMode == FillMode.Alternate ? "evenodd" : "nonzero");
			writer.WriteEndElement();
		}

		public override void DrawImage(Image image, VectorRectangle bounds)
		{
			if(image == null)
				throw GarteTo.Framework.ExceptionBuilder.ArgumentNull("image");
			VectorRectangle rect = bounds.GetPositiveRectangle();
			byte[] png;
			using(MemoryStream stream = new MemoryStream())
			{
				image.Save(stream, ImageFormat.Png);
				png = stream.ToArray();
			}
			writer.WriteStartElement("image");
			writer.WriteRectangle(rect);
			writer.WriteAttributeString("preserveAspectRatio", "none");
			writer.WriteHref("data:image/png;base64," + Convert.ToBase64String(png));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Each line of the text is placed in the rectangle as the format's alignments say; the
		/// baseline lies the font's ascent below the line's top.
		/// </summary>
		public override void DrawText(string text, Font font, Fill fill, VectorRectangle layoutRectangle, StringFormat format)
		{
			if(string.IsNullOrEmpty(text) || Fill.IsNullOrEmpty(fill))
				return;
			VectorRectangle rect = layoutRectangle.GetPositiveRectangle();
			string[] lines = text.Replace("\r\n", "\n").Split('\n');
			double lineHeight = LineHeight(font);
			double height = lines.Length * lineHeight;
			double top = format.LineAlignment == StringAlignment.Near ? rect.Top
				: format.LineAlignment == StringAlignment.Center ? rect.Top + (rect.Height - height) / 2 : rect.Bottom - height;
			double x = format.Alignment == StringAlignment.Near ? rect.Left
				: format.Alignment == StringAlignment.Center ? rect.Left + rect.Width / 2 : rect.Right;
			for(int i = 0; i < lines.Length; i++)
			{
				StartText(font, fill, format.Alignment, x, top + i * lineHeight + Ascent(font));
				writer.WriteString(lines[i]);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// The text is centered on the point and turned by the angle (degrees) around it.
		/// </summary>
		public override void DrawText(string text, Font font, Fill fill, Vector center, double angle)
		{
			if(string.IsNullOrEmpty(text) || Fill.IsNullOrEmpty(fill))
				return;
			StartText(font, fill, StringAlignment.Center, 0, Ascent(font) - LineHeight(font) / 2);
			writer.WriteAttributeString("transform", "translate(" + SVGWriter.Number(center.X) + " " + SVGWriter.Number(center.Y) + ") rotate(" + SVGWriter.Number(angle) + ")");
			writer.WriteString(text);
			writer.WriteEndElement();
		}

		public override void BeginGroup()
		{
			OpenGroup(Group);
		}

		/// <summary>
		/// Closes the group with the transforms and clips opened in it.
		/// </summary>
		public override void EndGroup()
		{
			while(open.Count > 0)
			{
				writer.WriteEndElement();
				if((int)open.Pop() == Group)
					break;
			}
		}

		/// <summary>
		/// Draws what follows in the group inside a clip path of the rectangle; Empty closes the
		/// group's last clip.
		/// </summary>
		public override void ClipRectangle(VectorRectangle rect)
		{
			if(rect == VectorRectangle.Empty)
			{
				if(!HasClip())
					return;
				while((int)open.Pop() != ClipGroup)
					writer.WriteEndElement();
				writer.WriteEndElement();
				return;
			}
			string id = "clip" + (++clipCount);
			writer.WriteStartElement("clipPath");
			writer.WriteAttributeString("id", id);
			writer.WriteStartElement("rect");
			writer.WriteRectangle(rect.GetPositiveRectangle());
			writer.WriteEndElement();
			writer.WriteEndElement();
			OpenGroup(ClipGroup);
			writer.WriteAttributeString("clip-path", "url(#" + id + ")");
		}

		public override void Transform(Matrix matrix)
		{
			if(matrix == null)
				throw GarteTo.Framework.ExceptionBuilder.ArgumentNull("matrix");
			float[] m = matrix.Elements;
			OpenGroup(TransformGroup);
			writer.WriteAttributeString("transform", "matrix(" + SVGWriter.Number(m[0]) + " " + SVGWriter.Number(m[1]) + " " + SVGWriter.Number(m[2]) + " "
				+ SVGWriter.Number(m[3]) + " " + SVGWriter.Number(m[4]) + " " + SVGWriter.Number(m[5]) + ")");
		}

		/// <summary>
		/// Closes what is open and ends the document; later calls do nothing.
		/// </summary>
		public override void Flush()
		{
			if(flushed)
				return;
			flushed = true;
			while(open.Count > 0)
			{
				open.Pop();
				writer.WriteEndElement();
			}
			writer.EndDocument();
		}

		private void OpenGroup(int kind)
		{
			writer.WriteStartElement("g");
			open.Push(kind);
		}

		private bool HasClip()
		{
			foreach(int kind in open)
			{
				if(kind == ClipGroup)
					return true;
				if(kind == Group)
					return false;
			}
			return false;
		}

		private void StartText(Font font, Fill fill, StringAlignment alignment, double x, double y)
		{
			writer.WriteStartElement("text");
			writer.WriteAttributeString("x", SVGWriter.Number(x));
			writer.WriteAttributeString("y", SVGWriter.Number(y));
			writer.WriteAttributeString("font-family", font.FontFamily.Name);
			writer.WriteAttributeString("font-size", SVGWriter.Number(EmSize(font)));
			if(font.Bold)
				writer.WriteAttributeString("font-weight", "bold");
			if(font.Italic)
				writer.WriteAttributeString("font-style", "italic");
			if(font.Underline || font.Strikeout)
				writer.WriteAttributeString("text-decoration", font.Underline ? "underline" : "line-through");
			writer.WriteAttributeString("text-anchor", alignment == StringAlignment.Near ? "start" : alignment == StringAlignment.Center ? "middle" : "end");
			writer.WriteColor("fill", fill.GetReplaceColor());
			writer.WritePreserveSpace();
		}

		private static double EmSize(Font font)
		{
			return Unit.Convert(font.SizeInPoints, Unit.Point, Unit.InternalUnit);
		}

		private static double Ascent(Font font)
		{
			FontFamily family = font.FontFamily;
			return EmSize(font) * family.GetCellAscent(font.Style) / family.GetEmHeight(font.Style);
		}

		private static double LineHeight(Font font)
		{
			FontFamily family = font.FontFamily;
			return EmSize(font) * family.GetLineSpacing(font.Style) / family.GetEmHeight(font.Style);
		}
	}
}
