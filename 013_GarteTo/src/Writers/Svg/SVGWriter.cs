using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using GarteTo.Framework.Drawing;

namespace GarteTo.Writers.Svg
{
	/// <summary>
	/// Writes the elements and attributes of an SVG 1.1 document to an XmlWriter; SVGStream
	/// draws through it. Nothing is written before StartDocument.
	/// </summary>
	[ComVisible(true)]
	public class SVGWriter
	{
		private const string SvgNamespace = "http://www.w3.org/2000/svg";
		private const string XLinkNamespace = "http://www.w3.org/1999/xlink";

		private XmlWriter xmlWriter;

		public SVGWriter(XmlWriter xmlWriter)
		{
			this.xmlWriter = xmlWriter;
		}

		public XmlWriter XmlWriter
		{
			get { return xmlWriter; }
		}

		/// <summary>
		/// Opens the svg element: the user space is the internal unit (viewBox = size), width and
		/// height are in pixels.
		/// </summary>
		public void StartDocument(Vector size)
		{
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("svg", SvgNamespace);
			xmlWriter.WriteAttributeString("xmlns", "xlink", null, XLinkNamespace);
			xmlWriter.WriteAttributeString("version", "1.1");
			xmlWriter.WriteAttributeString("width", Number(Unit.Convert(size.X, Unit.InternalUnit, Unit.Pixel)));
			xmlWriter.WriteAttributeString("height", Number(Unit.Convert(size.Y, Unit.InternalUnit, Unit.Pixel)));
			xmlWriter.WriteAttributeString("viewBox", "0 0 " + Number(size.X) + " " + Number(size.Y));
		}

		public void EndDocument()
		{
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndDocument();
		}

		public void WriteStartElement(string name)
		{
			xmlWriter.WriteStartElement(name, SvgNamespace);
		}

		public void WriteEndElement()
		{
			xmlWriter.WriteEndElement();
		}

		public void WriteAttributeString(string name, string value)
		{
			xmlWriter.WriteAttributeString(name, value);
		}

		public void WriteString(string text)
		{
			xmlWriter.WriteString(text);
		}

		/// <summary>
		/// The xlink:href of an image element.
		/// </summary>
		public void WriteHref(string uri)
		{
			xmlWriter.WriteAttributeString("href", XLinkNamespace, uri);
		}

		/// <summary>
		/// xml:space="preserve", so a text keeps its spaces.
		/// </summary>
		public void WritePreserveSpace()
		{
			xmlWriter.WriteAttributeString("xml", "space", null, "preserve");
		}

		public void WriteRectangle(VectorRectangle rect)
		{
			WriteAttributeString("x", Number(rect.Left));
			WriteAttributeString("y", Number(rect.Top));
			WriteAttributeString("width", Number(rect.Width));
			WriteAttributeString("height", Number(rect.Height));
		}

		/// <summary>
		/// The color as #rrggbb, with its alpha as the opacity attribute when not opaque.
		/// </summary>
		public void WriteColor(string attribute, Color color)
		{
			WriteAttributeString(attribute, string.Format("#{0:x2}{1:x2}{2:x2}", color.R, color.G, color.B));
			if(color.A != 255)
				WriteAttributeString(attribute + "-opacity", Number(color.A / 255.0));
		}

		/// <summary>
		/// The path's figures as path data: M at a figure's start, L for lines, C for each three
		/// bezier points, Z where a figure is closed.
		/// </summary>
		public static string PathData(GraphicsPath path)
		{
			PointF[] points = path.PathPoints;
			byte[] types = path.PathTypes;
			StringBuilder data = new StringBuilder();
			int bezier = 0;
			for(int i = 0; i < points.Length; i++)
			{
				int type = types[i] & (int)PathPointType.PathTypeMask;
				if(type != (int)PathPointType.Bezier)
				{
					data.Append(type == (int)PathPointType.Start ? " M" : " L");
					bezier = 0;
				}
				else if(bezier++ % 3 == 0)
					data.Append(" C");
				data.Append(' ').Append(Number(points[i].X)).Append(',').Append(Number(points[i].Y));
				if((types[i] & (int)PathPointType.CloseSubpath) != 0)
					data.Append(" Z");
			}
			return data.ToString().Trim();
		}

		public static string Number(double value)
		{
			return Math.Round(value, 3).ToString("0.###", CultureInfo.InvariantCulture);
		}
	}
}
