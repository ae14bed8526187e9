using System;
using System.Drawing;
using System.Web.UI;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export.Html
{
	/// <summary>
	/// How the pages are laid out in HTML.
	/// </summary>
	public enum ExportMode
	{
		Table,
		Tiling,
		PageLayout,
		Classic
	}

	public enum Formatting
	{
		Compact,
		Readable,
		Indented
	}

	public enum ImagesFormat
	{
		Gif,
		Jpeg,
		Png
	}

	public enum ResultType
	{
		HtmlFile,
		MhtFile
	}

	/// <summary>
	/// What an HTML adapter writes into: the writer, the units, the images beside the page.
	/// </summary>
	public interface IHtmlContext
	{
		HtmlTextWriter Writer { get; }
		HtmlExportFilter Filter { get; }
		double Scale { get; }
		string Units { get; }
		bool SupportImages { get; }
		string AddImage(Bitmap bitmap);
		string FormatUnits(double value);
		double ScaleValue(double value);
		void IncIndent();
		void DecIndent();
		void WriteLine();
		string GetHyperlink(ReportControl control);
		string GetBookmark(ReportControl control);
	}
}
