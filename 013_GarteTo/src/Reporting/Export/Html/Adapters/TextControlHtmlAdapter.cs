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
	public class TextControlHtmlAdapter : BoxHtmlAdapter
	{
		/// <summary>
		/// Renders this control to the output stream.
		/// </summary>
		/// <param name="control">control to render.</param>
		/// <param name="context">Html context</param>
		public override void RenderStyle(ReportControl control, IHtmlContext context) 
		{ 
			base.RenderStyle(control, context);
			// Attributes are added to the open td tag after the base bgcolor.
			SetVerticalAlign(control, context);
		}

		/// <summary>
		/// Sets vertical align
		/// </summary>
		/// <param name="control"></param>
		/// <param name="context">html context</param>
		protected void SetVerticalAlign(ReportControl control, IHtmlContext context)
		{
			TextControl textControl = (TextControl)control;
			if (!context.Filter.IgnoreTextAlignment)
			{
				// Middle alignments write no valign and leave the cell's default vertical
				// alignment in place.
				switch (textControl.TextAlign)
				{
					case System.Drawing.ContentAlignment.TopLeft:
					case System.Drawing.ContentAlignment.TopCenter:
					case System.Drawing.ContentAlignment.TopRight:
						context.Writer.WriteAttribute("valign","top");
						break;
					case System.Drawing.ContentAlignment.BottomLeft:
					case System.Drawing.ContentAlignment.BottomCenter:
					case System.Drawing.ContentAlignment.BottomRight:
						context.Writer.WriteAttribute("valign","bottom");
						break;
				}
			}
		}

		/// <summary>
		/// Sets horizontal align
		/// </summary>
		/// <param name="control"></param>
		/// <param name="context">html context</param>
		protected void SetHorizontalAlign(ReportControl control, IHtmlContext context)
		{
			TextControl textControl = (TextControl)control;
			if (!context.Filter.IgnoreTextAlignment)
			{
				// Left alignments write no attribute and rely on the default left alignment.
				switch (textControl.TextAlign)
				{
					case System.Drawing.ContentAlignment.TopCenter:
					case System.Drawing.ContentAlignment.MiddleCenter:
					case System.Drawing.ContentAlignment.BottomCenter:
						context.Writer.WriteAttribute("align","center");
						break;
					case System.Drawing.ContentAlignment.TopRight:
					case System.Drawing.ContentAlignment.MiddleRight:
					case System.Drawing.ContentAlignment.BottomRight:
						context.Writer.WriteAttribute("align","right");
						break;
				}
			}
		}

		/// <summary>
		/// Renders vertical align style
		/// </summary>
		/// <param name="control"></param>
		/// <param name="context">html context</param>
		/// <returns>Vertical align style</returns>
		protected string GetVerticalAlign(ReportControl control, IHtmlContext context) 
		{ 
			TextControl textControl = (TextControl)control;
			StringBuilder buffer = new StringBuilder();
			
			if (!context.Filter.IgnoreTextAlignment)
			{
				switch (textControl.TextAlign)
				{
					case System.Drawing.ContentAlignment.BottomCenter:
					case System.Drawing.ContentAlignment.BottomLeft:
					case System.Drawing.ContentAlignment.BottomRight:
						buffer.Append("vertical-align:bottom;");
						break;
					case System.Drawing.ContentAlignment.MiddleCenter:
					case System.Drawing.ContentAlignment.MiddleLeft:
					case System.Drawing.ContentAlignment.MiddleRight:
						buffer.Append("vertical-align:center;");
						break;
				}
			}
			return buffer.ToString();
		}

		/// <summary>
		/// Renders horizontal align style
		/// </summary>
		/// <param name="control"></param>
		/// <param name="context">html context</param>
		/// <returns>Horizontal align style</returns>
		protected string GetHorizontalAlign(ReportControl control, IHtmlContext context) 
		{ 
			TextControl textControl = (TextControl)control;
			StringBuilder buffer = new StringBuilder();
			if (!context.Filter.IgnoreTextAlignment)
			{
				switch (textControl.TextAlign)
				{
					case System.Drawing.ContentAlignment.BottomCenter:
					case System.Drawing.ContentAlignment.MiddleCenter:
					case System.Drawing.ContentAlignment.TopCenter:
						buffer.Append("text-align:center;");
						break;
					case System.Drawing.ContentAlignment.BottomRight:
					case System.Drawing.ContentAlignment.MiddleRight:
					case System.Drawing.ContentAlignment.TopRight:
						buffer.Append("text-align:right;");
						break;
				}
			}
			return buffer.ToString();			
		}

		/// <summary>
		/// Renders this control to the output stream.
		/// </summary>
		/// <param name="control">control to render.</param>
		/// <param name="context">Html context</param>
		/// <returns>Cell style</returns>
		public override string RenderStyleCell(ReportControl control, IHtmlContext context) 
		{
			string styleCell = base.RenderStyleCell(control, context);

			TextControl textControl = control as TextControl;
			// Non-text controls pass through with only the Box styling.
			if (textControl != null && textControl.RightToLeft)
				styleCell += "direction:rtl;";
			
			return styleCell;
		}
	}
}
