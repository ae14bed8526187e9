/*
 * Base for HTML renderers of report controls. Subclasses supply the style, style-cell, body and
 * span output, and shared helpers wrap that output in an anchor element.
 */
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export.Html.Adapters
{
	/// <summary>
    /// Базовый адаптер для Html. Создает код, представляющий контрол.
    /// </summary>
	[ComVisible(true)]
    public abstract class HtmlAdapter
	{
        public abstract void RenderStyle(ReportControl control, IHtmlContext context);
        public abstract string RenderStyleCell(ReportControl control, IHtmlContext context);
        public abstract void RenderBody(ReportControl control, IHtmlContext context);
        public abstract void RenderSpan(ReportControl control, IHtmlContext context);

		/// <summary>
		/// Writes an opening anchor only when the filter inserts hyperlinks and the control has a
		/// bookmark or a link, where an empty string means none. A control with both gets one
		/// element carrying name and href.
		/// </summary>
		public void WriteBeginHref(ReportControl control, IHtmlContext context)
        {
            if (context.Filter.InsertHyperLinks)
            {
                string bookmark = context.GetBookmark(control);
                string href = context.GetHyperlink(control);
                if (bookmark.Length != 0 || href.Length != 0)
                {
                    context.Writer.WriteBeginTag("a");
                    if (bookmark.Length != 0)
                    {
                        context.Writer.WriteAttribute("name", bookmark);
                    }
                    if (href.Length != 0)
                    {
                        context.Writer.WriteAttribute("href", href);
                    }
                    // Closes the start tag opened by WriteBeginTag.
                    context.Writer.Write('>');
                }
            }
        }

        /// <summary>
        /// Re-evaluates the condition from WriteBeginHref instead of remembering it, so the closing
        /// tag pairs up only if the bookmark and link are unchanged between the two calls.
        /// </summary>
        public void WriteEndHref(ReportControl control, IHtmlContext context)
        {
            if (context.Filter.InsertHyperLinks)
            {
                if (context.GetBookmark(control).Length != 0 || context.GetHyperlink(control).Length != 0)
                {
                    context.Writer.WriteEndTag("a");
                }
            }
        }
	}
}
