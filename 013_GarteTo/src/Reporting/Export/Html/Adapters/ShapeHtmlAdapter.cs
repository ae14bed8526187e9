/*
 * Exports shape controls: rectangle shapes become a span with a CSS border around a non-breaking
 * space, while every other shape is painted to a bitmap by GetImage and linked as an image file.
 * Both paths sit between WriteBeginHref and WriteEndHref, so the shape's hyperlink covers its
 * content.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export.Html.Adapters
{
	[ComVisible(true)]
	public class ShapeHtmlAdapter : VisualControlHtmlAdapter
	{
		public override string RenderStyleCell(ReportControl control, IHtmlContext context)
		{
			Shape shapeControl = control as Shape;

			// The base position and size come first; outside Classic mode that part is empty and
			// only the border remains.
			string borderString = base.RenderStyleCell(shapeControl, context);
			if (shapeControl.ShapeStyle is RectangleShape)
			{
				String cssLine = HtmlCreateLineStyle(shapeControl.Line, context);

				if (cssLine != null && cssLine.Length > 0)
					borderString += "border:" + cssLine;
			}

			return borderString;
		}

		public override void RenderBody(ReportControl control, IHtmlContext context)
		{
			Shape shapeControl = control as Shape;

			WriteBeginHref(control, context);
			if (shapeControl.ShapeStyle is RectangleShape)
			{
				context.Writer.Write("&nbsp");
			}
			else
			{
				using (Bitmap image = GetImage(control, context))
				{
					// Only the resolution metadata changes here; the pixel size chosen by GetImage
					// stays the same.
					image.SetResolution(context.Filter.ImagesResolution, context.Filter.ImagesResolution);

					// Contexts without a file path cannot save pictures, so a space keeps the span
					// from being empty.
					if (context.SupportImages)
					{
						String fileName = context.AddImage(image);
						context.Writer.WriteBeginTag("img");
						context.Writer.WriteAttribute("src", fileName);
						context.Writer.WriteAttribute("alt", control.ToolTip);
						context.Writer.Write('>');
					}
					else
					{
						context.Writer.Write("&nbsp");
					}
				}
			}

			WriteEndHref(control, context);
		}
	}
}
