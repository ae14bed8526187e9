/*
 * In Classic export mode, adds absolute positioning to the base width and height, placing each
 * visual control relative to its page's left and top margins; other modes get no inline style.
 */
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export.Html.Adapters
{
	[ComVisible(true)]
	public class VisualControlHtmlAdapter : ReportControlHtmlAdapter
	{
		public override string RenderStyleCell(ReportControl control, IHtmlContext context)
		{
			if (context.Filter.ExportMode == ExportMode.Classic)
				return base.RenderStyleCell(control, context) +
					 "position:absolute;Left:" +
					  context.FormatUnits((control as VisualControl).Location.X - control.Page.Margins.Left) +
					 ";Top:" +
					 context.FormatUnits((control as VisualControl).Location.Y - control.Page.Margins.Top) +
					 ";";
			else
				return string.Empty;
		}

	}
}
