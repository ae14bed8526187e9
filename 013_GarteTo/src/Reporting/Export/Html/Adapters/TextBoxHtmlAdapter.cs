using System;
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
	public class TextBoxHtmlAdapter: TextControlHtmlAdapter
	{
		/// <summary>
		/// Renders this control to the output stream.
		/// </summary>
		/// <param name="control">control to render.</param>
		/// <param name="context">Html context</param>
		public override void RenderStyle(ReportControl control, IHtmlContext context)
		{ 
			// Adds align after valign, since the text box sits in a table cell in table mode.
			base.RenderStyle(control, context);
			SetHorizontalAlign(control, context);
		}

		/// <summary>
		/// Renders this control body to the output stream.
		/// </summary>
		/// <param name="control">control to render.</param>
		/// <param name="context">Html context</param>
		public override void RenderBody(ReportControl control, IHtmlContext context) 
		{ 
			TextBox textBox = control as TextBox;
			
			StringBuilder buffer = new StringBuilder(textBox.Text);
			// '&' must be escaped first, or the entities added by the next replacements would be
			// escaped a second time.
			buffer.Replace("&", "&amp;"); 
			buffer.Replace("<", "&lt;"); 
			buffer.Replace("©", "&copy;"); 
			StringBuilder styleText = new StringBuilder();
			// '\r' is removed first, so a CRLF pair produces one break and not two.
			buffer = buffer.Replace("\r", "");
			if(!context.Filter.PreserveLineBreaks)
				buffer = buffer.Replace("\n", "&nbsp;");
			else 
				buffer = buffer.Replace("\n", "<br/>");

			if (context.Filter.ReplaceWhiteSpaceWithNBSP)
				buffer = buffer.Replace(" ", "&nbsp;");
			// Text that is empty or only spaces gets &nbsp;, so the cell keeps its height. After
			// the whitespace replacement above, spaces are already &nbsp; and this check no longer
			// sees them.
			if (buffer.Length == 0 || buffer.ToString().Replace(" ","").Length == 0)
				buffer.Append("&nbsp;");

			// Outside PageLayout, styles are written as b/i/s/u tags. In PageLayout, bold and
			// italic go into the CSS font rule in RenderStyleCell instead.
			if (context.Filter.ExportMode != ExportMode.PageLayout && !context.Filter.IgnoreFonts)
			{
				if (textBox.Font.Bold == FontStyleMode.On)
					styleText.Append("<b>");
				if (textBox.Font.Italic == FontStyleMode.On)
					styleText.Append("<i>");
				if (textBox.Font.Strikeout == FontStyleMode.On)
					styleText.Append("<s>");
				if (textBox.Font.Underline == FontStyleMode.On)
				{
					styleText.Append("<u>");
					// Closing tags are added in the reverse order of the opening ones, u then s
					// then i then b, so the tags nest properly.
					buffer.Append("</u>");
				}
				if (textBox.Font.Strikeout == FontStyleMode.On)
					buffer.Append("</s>");
				if (textBox.Font.Italic == FontStyleMode.On)
					buffer.Append("</i>");
				if (textBox.Font.Bold == FontStyleMode.On)
					buffer.Append("</b>");
			}

		    styleText.Append(buffer.ToString());
			
			WriteBeginHref(control, context);
				context.Writer.Write(styleText.ToString());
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
			StringBuilder styleText = new StringBuilder(base.RenderStyleCell(control, context));
			TextBox textBox = control as TextBox;
			StringBuilder textStyle = new StringBuilder();
			
			if (!context.Filter.IgnoreFonts && textBox.Font != null )
			{
				textStyle.Append("font:");

				if (context.Filter.ExportMode == ExportMode.PageLayout)
				{
					if (textBox.Font.Bold == FontStyleMode.On)
						textStyle.Append("bold ");
					if (textBox.Font.Italic == FontStyleMode.On)
						textStyle.Append("italic ");
				}

				// For example, if ScaleValue gives 12 and Units is "px", a bold Arial font yields
				// "font:bold 12px Arial;". The family name is written unquoted.
				textStyle.Append(context.ScaleValue(textBox.Font.Size) + context.Units + " " + textBox.Font.FamilyName +
					";");
			}

			if (!context.Filter.IgnoreFills && textBox.TextFill != null)
				textStyle.Append("color:" + ColorTranslator.ToHtml(textBox.TextFill.GetReplaceColor()) + ";");
			// In table mode, alignment is written as td attributes by RenderStyle. Here it is
			// written as CSS.
			if (context.Filter.ExportMode == ExportMode.PageLayout)
			{
				textStyle.Append(GetVerticalAlign(control, context));
				textStyle.Append(GetHorizontalAlign(control, context));
			}

			return styleText.Append(textStyle.ToString()).ToString();
		}
	}
}
