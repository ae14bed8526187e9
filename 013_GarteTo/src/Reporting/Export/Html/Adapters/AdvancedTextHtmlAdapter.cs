/*
 * Turns an AdvancedText control's formatted text into HTML for one table cell. RenderBody lets the
 * control's FormattedText drive the nested builder, which receives paragraph, line and text-run
 * calls and writes p, br, font and u markup straight to the context writer. The builder remembers
 * the previous run's style, so runs with the same font and colour share one font tag. It also
 * records whether anything was written, so an empty result still puts &nbsp; in the cell. Cell
 * attributes and style come from the base text adapter; in page-layout mode vertical alignment is
 * added to the cell style.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Net;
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
	public class AdvancedTextHtmlAdapter: TextControlHtmlAdapter
	{
		/// <summary>
		/// Receives the callbacks of FormattedText.Build and writes HTML as they arrive. Some calls
		/// leave markup open for the next call to finish, so the order of calls matters.
		/// </summary>
		private class HtmlSpanFormattedTextBuilder: IFormattedTextBuilder
		{
			public bool TextWritten
			{
				get { return textWritten; }
			}

			public HtmlSpanFormattedTextBuilder(IHtmlContext context)
			{
				this.context = context;
			}

			#region IFormattedTextBuilder Members

			public void StartBuild()
			{
			}

			public void OutText(string text, TextStyle style, TextMetric metric, double shift, StringFormat format)
			{
				// An empty run writes nothing and leaves the style and the written flags
				// unchanged.
				if (text != string.Empty)
				{
					textWritten = true;
					paragraphTextWritten = true;
					StringBuilder styleBuffer = new StringBuilder();
					
					// On the first run the previous style is set to the current one, so the
					// comparison below compares a font with itself. The firstBuild test still
					// forces a font tag for that run.
					if(firstBuild)
						this.style = style;

                    // GetFont creates GDI fonts. The using blocks dispose both fonts once they
                    // have been compared.
                    using (Font f = style.Font.GetFont())
                    using (Font p = this.style.Font.GetFont())
                    {
                        // The empty branch means the run looks like the previous one, so no new
                        // font tag is written. Colours are compared by ARGB parts rather than with
                        // Color equality, because Color.Equals also compares names: a named Red
                        // and an ARGB red count as the same here.
                        if (!firstBuild && p.Name == f.Name && p.Bold==f.Bold && p.Italic==f.Italic && p.SizeInPoints==f.SizeInPoints && (this.style.TextColor.A == style.TextColor.A && this.style.TextColor.R == style.TextColor.R && this.style.TextColor.G == style.TextColor.G && this.style.TextColor.B == style.TextColor.B)) { }
                        else
                        {
                            styleBuffer.Append("font:");
                            if (f.Bold)
                                styleBuffer.Append("bold ");
                            if (f.Italic)
                                styleBuffer.Append("italic ");

                            // For example, a bold 10 pt Arial run gives "font:bold " followed by
                            // ScaleValue(10), the context units, " Arial;".
                            styleBuffer.Append(context.ScaleValue(f.SizeInPoints) +
                                context.Units + " " + f.FontFamily.GetName(0) + ";");
                            // Black text gets no color declaration, and none is written when the
                            // filter ignores fills.
                            if (!context.Filter.IgnoreFills)
                                if (!(style.TextColor.A == Color.Black.A && style.TextColor.R == Color.Black.R && 
                                    style.TextColor.G == Color.Black.G && style.TextColor.B ==Color.Black.B))
                                    styleBuffer.Append("color:" + ColorTranslator.ToHtml(style.TextColor) + ";");
                        }
                    }

					if (styleBuffer.Length > 0)
					{
						// Every run after the first closes the previous font tag before opening a
						// new one, so font tags never nest.
						if (!firstBuild)
							context.Writer.WriteEndTag("font");

						context.Writer.WriteBeginTag("font");
							context.Writer.WriteAttribute("style",styleBuffer.ToString());
						context.Writer.Write('>');
					}
					this.style = style;
					firstBuild = false;
                    
					// Underline is not part of the CSS font shorthand, so it is written as a u
					// element around the run.
					if (style.Underline == FontStyleMode.On)
						context.Writer.WriteFullBeginTag("u");
					context.Writer.Write(WebUtility.HtmlEncode(text));
					if (style.Underline == FontStyleMode.On)
						context.Writer.WriteEndTag("u");					
				}
			}

			/// <summary>
			/// The four-argument interface overload forwards with a null StringFormat.
			/// </summary>
			void IFormattedTextBuilder.OutText(string text, TextStyle style, TextMetric metric, double shift)
			{
				this.OutText (text, style, metric, shift, null);
			}

			public void OutLine(System.Drawing.Color color, double width, double startX, double endX, double y)
			{
			}

			/// <summary>
			/// Every string gets the same metric of 1, 1, 1, whatever its length or style.
			/// </summary>
			public TextMetric GetTextMetric(string text, TextStyle style)
			{
				return new TextMetric(1, 1, 1);
			}

			public void EndParagraph()
			{
				// An empty paragraph gets &nbsp; so that it keeps a line of height.
				if (!paragraphTextWritten)
					context.Writer.Write("&nbsp;");

				textWritten = true;
				// DecIndent balances the IncIndent in NewParagraph.
				context.DecIndent();
				context.WriteLine();
				context.Writer.WriteEndTag("p");
			}

			public void NewLine(Vector startPoint, TextMetric lineMetric)
			{
				// The first NewLine after StartParagraph writes nothing. Later ones write br, but
				// only when line breaks are preserved. If NewLine comes once per line, a
				// three-line paragraph gets two br tags.
				if (context.Filter.PreserveLineBreaks && !firstParagraphBreak)
					context.Writer.WriteFullBeginTag("br");
				firstParagraphBreak = false;
			}

			public void StartParagraph()
			{
				textWritten = true;
				firstParagraphBreak = true;
				paragraphTextWritten = false;
				// The p begin tag is left open, without '>', so that NewParagraph can add its
				// align attribute before closing it.
				context.Writer.WriteBeginTag("p");
					context.Writer.WriteAttribute("style", "margin:0px");
			}

			public void EndBuild()
			{
			}

			#endregion
			#region IFormattedTextBuilder Members

			/// <summary>
			/// Must follow StartParagraph. It adds align for centre or right alignment only, then
			/// closes the p begin tag. Left alignment writes no attribute.
			/// </summary>
			public void NewParagraph(ParagraphStyle style)
			{
				textWritten = true;
				if (style.Alignment == ParagraphAlignment.Center)
					context.Writer.WriteAttribute("align", "center");
				else if (style.Alignment == ParagraphAlignment.Right)
					context.Writer.WriteAttribute("align", "right");
				context.Writer.Write('>');
				context.IncIndent();
				context.WriteLine();
			}

			#endregion

			private IHtmlContext context;
			/// <summary>
			/// textWritten covers the whole build, including paragraph markup. paragraphTextWritten
			/// is reset by each StartParagraph and decides the &amp;nbsp; in EndParagraph.
			/// </summary>
			private bool textWritten = false, paragraphTextWritten;
		    /// <summary>
		    /// The style of the last run written, used to decide whether the next run needs a new
		    /// font tag.
		    /// </summary>
		    private TextStyle style;
		    private bool firstBuild = true;
		    bool firstParagraphBreak = true;

		}

		/// <summary>
		/// Renders this control body to the output stream.
		/// </summary>
		/// <param name="control">control to render.</param>
		/// <param name="context">Html context</param>
		public override void RenderBody(ReportControl control, IHtmlContext context)
		{
			// The direct cast throws InvalidCastException for any control that is not
			// AdvancedText.
			AdvancedText ctl = (AdvancedText) control;		
			
			FormattedText formattedText = ctl.GetFormattedText();
			
			HtmlSpanFormattedTextBuilder builder = new HtmlSpanFormattedTextBuilder(context);

			// The link wraps everything the builder writes during Build.
			WriteBeginHref(control, context);
				formattedText.Build(builder, control.Bounds);
			WriteEndHref(control, context);

			// TextWritten stays false only if Build produced no paragraph and no text. The &nbsp;
			// is then written after the link is closed.
			if (!builder.TextWritten)
					context.Writer.Write("&nbsp;");
		}

		/// <summary>
		/// Renders this control to the output stream.
		/// </summary>
		/// <param name="control">control to render.</param>
		/// <param name="context">Html context</param>
		public override void RenderStyle(ReportControl control, IHtmlContext context)
		{
			base.RenderStyle(control, context);
		}

		/// <summary>
		/// Renders this control to the output stream.
		/// </summary>
		/// <param name="control">control to render.</param>
		/// <param name="context">Html context</param>
		/// <returns>Cell style</returns>
		public override string RenderStyleCell(ReportControl control, IHtmlContext context) 
		{ 
			string cellStyle = base.RenderStyleCell(control, context);

			// Vertical alignment goes into the cell style only in page-layout mode.
			if (context.Filter.ExportMode == ExportMode.PageLayout)
				return cellStyle + GetVerticalAlign(control, context);
			else
				return cellStyle;
		}
	}
}
