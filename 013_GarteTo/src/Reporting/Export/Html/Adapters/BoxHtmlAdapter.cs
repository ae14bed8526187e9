using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Text;

using GarteTo.Reporting.DOM;
using GarteTo.Framework.Text;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Export.Html.Adapters
{
	/// <summary>
	/// Class provides functionality for export report to html file.
	/// </summary>
	[ComVisible(true)]
	public class BoxHtmlAdapter: VisualControlHtmlAdapter
	{
		/// <summary>
		/// Renders this control to the output stream.
		/// </summary>
		/// <param name="control">control to render.</param>
		/// <param name="context">Html context</param>
		public override void RenderStyle(ReportControl control, IHtmlContext context)
		{
			// Writes bgcolor as an attribute of the open td tag, so this must run after the tag is
			// begun and before its closing '>' is written.
			WriteCellAttributes(control, context);
		}

		/// <summary>
		/// Renders this control body to the output stream.
		/// </summary>
		/// <param name="control">control to render.</param>
		/// <param name="context">Html context</param>
		public override void RenderBody(ReportControl control, IHtmlContext context)
		{
			// The control is rendered as a picture. The bitmap is disposed when this block ends,
			// so AddImage must be finished with it by the time it returns.
			using(Bitmap image = GetImage(control, context))
			{
				image.SetResolution((float)context.Filter.ImagesResolution, (float)context.Filter.ImagesResolution);
				// The link is opened before the image or the &nbsp; placeholder and closed after
				// the using block, so both kinds of content sit inside it.
				WriteBeginHref(control, context);
				if (context.SupportImages)
				{
                    string imageUrl = context.AddImage(image);

					context.Writer.WriteBeginTag("img");
					context.Writer.WriteAttribute("src", imageUrl);
					context.Writer.WriteAttribute("alt", control.ToolTip);
					context.Writer.Write('>');
				}
				else
					context.Writer.Write("&nbsp;");
			}
			WriteEndHref(control, context);
		}

		/// <summary>
		/// Renders this control to the output stream.
		/// </summary>
		/// <param name="control">control to render.</param>
		/// <param name="context">Html context</param>
		/// <returns>Cell style</returns>
		public override string RenderStyleCell(ReportControl control, IHtmlContext context) 
		{ 
			// Each style piece below ends with ';', so pieces can be appended to the base style in
			// any order.
			StringBuilder buffer = new StringBuilder(base.RenderStyleCell(control, context));
			string borderStyle=string.Empty;

			if (!context.Filter.IgnoreBorders)
			{
				borderStyle = HtmlCreateBorderStyle(control, context);
			}
			
			// An empty border string adds nothing. This happens when borders are ignored or when
			// every line is None.
			if(borderStyle != null && borderStyle.Length > 0)
			{
				buffer.Append(borderStyle);
			}

			// The control is expected to be a Box. Any other type gives null here.
			Box box = control as Box;
			// Only in PageLayout mode does the fill go into CSS. In table mode,
			// WriteCellAttributes has already written it as the bgcolor attribute.
			if (context.Filter.ExportMode == ExportMode.PageLayout 
				&& !context.Filter.IgnoreFills
				&& box.Fill != null)
				buffer.Append("background-color:" + ColorTranslator.ToHtml(box.Fill.GetReplaceColor()) + ";");

			// Padding is controlled by IgnoreTextAlignment, not by a separate switch.
			if(!context.Filter.IgnoreTextAlignment)
			{
				Margins m = box.Margins;
				if(!m.IsEmpty)
				{
					// Written in CSS shorthand order: top, right, bottom, left.
					buffer.Append("padding:");
					buffer.Append(context.FormatUnits(box.Margins.Top));
					buffer.Append(" ");
					buffer.Append(context.FormatUnits(box.Margins.Right));
					buffer.Append(" ");
					buffer.Append(context.FormatUnits(box.Margins.Bottom));
					buffer.Append(" ");
					buffer.Append(context.FormatUnits(box.Margins.Left));
					buffer.Append(";");
				}
			}

			return buffer.ToString();
		}

		/// <summary>
		/// Writes additional cell attributes.
		/// </summary>
		/// <param name="control">control to render.</param>
		/// <param name="context">Html context</param>
		private void WriteCellAttributes(ReportControl control, IHtmlContext context) 
		{ 
			Box box = control as Box;
			if (!context.Filter.IgnoreFills && box.Fill != null)
				context.Writer.WriteAttribute("bgcolor", ColorTranslator.ToHtml(box.Fill.GetReplaceColor()));
		}

		/// <summary>
		/// Creates border style.
		/// </summary>
		/// <param name="control">control to render.</param>
		/// <param name="contex">Html context</param>
		/// <returns>Border style</returns>
		private string HtmlCreateBorderStyle(ReportControl control, IHtmlContext contex)
		{
			Box box = control as Box;
			StringBuilder buffer = new StringBuilder();

			if (box.Border != null)
			{
                // When all lines share the style None, this falls to the per-side branch. Every
                // side is then skipped and the result is empty.
                if (box.Border.AllLinesSameStyle && box.Border.All.Style != LineStyle.None)
                {
                    buffer.Append("border:");
                    buffer.Append(HtmlCreateLineStyle(box.Border.All, contex));
                }
                else
                {
                    // Each side is written only when it is not None, so a box with only a bottom
                    // rule gives just "border-bottom:...".
                    if (box.Border.TopLine.Style != LineStyle.None)
                    {
                        buffer.Append("border-top:");
                        buffer.Append(HtmlCreateLineStyle(box.Border.TopLine, contex));
                    }
                    if (box.Border.LeftLine.Style != LineStyle.None)
                    {
                        buffer.Append("border-left:");
                        buffer.Append(HtmlCreateLineStyle(box.Border.LeftLine, contex));
                    }
                    if (box.Border.RightLine.Style != LineStyle.None)
                    {
                        buffer.Append("border-right:");
                        buffer.Append(HtmlCreateLineStyle(box.Border.RightLine, contex));
                    }
                    if (box.Border.BottomLine.Style != LineStyle.None)
                    {
                        buffer.Append("border-bottom:");
                        buffer.Append(HtmlCreateLineStyle(box.Border.BottomLine, contex));
                    }
                }
			}

			return buffer.ToString();
		}
	}
}
