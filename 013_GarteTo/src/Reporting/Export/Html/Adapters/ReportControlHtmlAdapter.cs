/*
 * Turns a report control into HTML: RenderSpan wraps whatever RenderBody writes in a span whose
 * inline style comes from RenderStyleCell, and subclasses override these two hooks, while this
 * base writes no body. HtmlCreateLineStyle builds a CSS border value for derived adapters.
 * GetImage paints a control onto a bitmap so that shapes CSS cannot draw can be exported as
 * pictures. Sizes pass through IHtmlContext for unit formatting and scaling.
 */
using System;
using System.Text;
using System.Globalization;
using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export.Html.Adapters
{
	[ComVisible(true)]
	public class ReportControlHtmlAdapter : HtmlAdapter
	{
		public override void RenderStyle(ReportControl control, IHtmlContext context)
		{
		}

		public override void RenderBody(ReportControl control, IHtmlContext context)
		{
		}

		/// <summary>
		/// In Classic export mode the control's bounds become a fixed width and height; any other
		/// mode returns an empty string, so the span gets no inline size.
		/// </summary>
		public override string RenderStyleCell(ReportControl control, IHtmlContext context)
		{
			if (context.Filter.ExportMode == ExportMode.Classic)
				return "width:" + context.FormatUnits(control.Bounds.Width) + ";height:" + context.FormatUnits(control.Bounds.Height) + ";";
			else
				return string.Empty;
		}

		public override void RenderSpan(ReportControl control, IHtmlContext context)
		{
			String styleCell = RenderStyleCell(control, context);

			// The style is computed before the tag opens, so size, position and border from
			// derived adapters all land in this one style attribute.
			context.Writer.WriteBeginTag("span");
			context.Writer.WriteAttribute("style", styleCell);
			context.Writer.Write('>');
			RenderBody(control, context);
			context.Writer.WriteEndTag("span");
			// With HtmlContext this breaks the line only when the filter asks for readable
			// formatting.
			context.WriteLine();
		}

		/// <summary>
		/// Builds a CSS border shorthand of width, style and color, with the width rounded up: a
		/// 1.5 wide Dash line colored FromArgb(255,0,0) under HtmlContext gives "2pt dashed
		/// #FF0000;". DashDot folds into dashed and DashDotDot into dotted, since CSS has no mixed
		/// dash patterns.
		/// </summary>
		protected string HtmlCreateLineStyle(BorderLine line, IHtmlContext context)
		{
			StringBuilder style = new StringBuilder();

			style.Append(Math.Ceiling(line.Width).ToString(CultureInfo.InvariantCulture));
			style.Append(context.Units);
			style.Append(" ");

			switch (line.Style)
			{
				case LineStyle.Solid:
					style.Append("solid ");
					break;

				case LineStyle.Dash:
				case LineStyle.DashDot:
					style.Append("dashed ");
					break;

				case LineStyle.Dot:
				case LineStyle.DashDotDot:
					style.Append("dotted ");
					break;

				case LineStyle.None:
					style.Append("none ");
					break;
			}

			style.Append(ColorTranslator.ToHtml(line.Color));
			style.Append(";");

			return style.ToString();
		}

		private static int GetSystemHorizontalDpi()
		{
			// A new bitmap has the screen's resolution; Mono's GDI+ leaves it at 0, read as 96 dpi.
			Bitmap bmp = new Bitmap(1, 1);
			return bmp.HorizontalResolution > 0 ? (int)bmp.HorizontalResolution : 96;
		}

		private static int GetSystemVerticalDpi()
		{
			// A new bitmap has the screen's resolution; Mono's GDI+ leaves it at 0, read as 96 dpi.
			Bitmap bmp = new Bitmap(1, 1);
			return bmp.VerticalResolution > 0 ? (int)bmp.VerticalResolution : 96;
		}

		/// <summary>
		/// Returns the horizontal resolution unrounded, as a double, for the scale factor in
		/// GetImage.
		/// </summary>
		private static double GetSystemDpi()
		{
			using (Bitmap bmp = new Bitmap(1, 1))
			{
				return bmp.HorizontalResolution > 0 ? bmp.HorizontalResolution : 96;
			}
		}
		
		/// <summary>
		/// Метод формирует холст размером с контрол.
		/// </summary>
		/// <param name="control">Контрол, что вывести на картинку.</param>
		/// <param name="context">Контекст экспорта.</param>
		/// <returns>Результат - холст с прорисованным контролом</returns>
		public static Bitmap GetImage(ReportControl control, IHtmlContext context)
		{

			// HtmlContext's Scale is dpi/(96*Unit.Pixel.K), so with that context this product is 1
			// when both read the same resolution and drawing stays at document scale.
			float scale = (float)(Unit.Pixel.K * 96d / GetSystemDpi() * context.Scale);
			// Sizes are treated as GraphicsUnit.Document units of 1/300 inch, so multiplying by
			// dpi/300 gives pixels: a width of 300 at 96 dpi becomes 96 pixels before scale.
			var width = (int)(control.Size.Width * GetSystemHorizontalDpi() / 300d * scale);
			var height = (int)(control.Size.Height * GetSystemVerticalDpi() / 300d * scale);
			// The extra pixel on each axis leaves room for strokes drawn at the far edge.
			var resultBMP = new Bitmap(width + 1, height + 1);

            using (Graphics g = Graphics.FromImage(resultBMP))
            {
                // Document units plus the same scale let Paint draw in the control's own
                // coordinates.
                g.PageUnit = GraphicsUnit.Document;
                g.ScaleTransform((float)scale, (float)scale);
				// Painting a white background first makes unpainted areas come out white rather
				// than transparent in the saved image.
				g.FillRectangle(Brushes.White, 0f, 0f, (float)control.Bounds.Width, (float)control.Bounds.Height);
				control.Paint(new PaintArguments(g, new VectorRectangle(control.Bounds.Left, control.Bounds.Top, control.Bounds.Width + 1, control.Bounds.Height + 1)));
			}

			return resultBMP;
		}
	}
}
