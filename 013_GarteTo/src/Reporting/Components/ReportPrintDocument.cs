using GarteTo.Reporting.Data;
using GarteTo.Reporting.DOM;
using System;
using System.Drawing;
using GarteTo.Reporting.Export.Pdf;
using System.Drawing.Printing;
using System.ComponentModel;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Components
{
	/// <summary>
	/// Represents the document that can be used to print report.
	/// </summary>
    [ToolboxItem(false), DesignTimeVisible(false)]
    public class ReportPrintDocument : PrintDocument
	{
		IReportSource source;
		/// <summary>
		/// The fields printedPageNumber and lastPageNumber are zero-based page indexes. The fields
		/// fromPageNumber and toPageNumber are one-based, and 0 in both means no explicit range.
		/// </summary>
		int printedPageNumber = 0;
		int fromPageNumber = 0;
		int toPageNumber = 0;
		int lastPageNumber = 0;

		/// <summary>
		/// Initializes a new instance of the <see cref="ReportPrintDocument"/> class.
		/// </summary>
		public ReportPrintDocument() { }
		/// <summary>
		/// Initializes a new instance of the <see cref="ReportPrintDocument"/> class.
		/// </summary>
		public ReportPrintDocument(int fromPage, int toPage)
		{
			// When an explicit range is set, Reset uses it instead of PrinterSettings.PrintRange.
			fromPageNumber = fromPage;
			toPageNumber = toPage;
		}

		/// <summary>
		/// Gets the document to print.
		/// </summary>
		[Browsable(false)]
		public Document Document
		{
			get { return this.source.Document; }
		}
		/// <summary>
		/// Gets or sets the soruce of report.
		/// </summary>
		public IReportSource Source
		{
			get { return source; }
			set { source = value; }
		}
		/// <summary>
		/// Gets the number of printed page.
		/// </summary>
		public int PrintedPageNumber
		{
			get { return printedPageNumber; }
		}

		/// <summary>
		/// Gets FromPageNumber.
		/// </summary>
		public int FromPageNumber
		{
			get { return fromPageNumber; }
		}

		/// <summary>
		/// Gets ToPageNumber.
		/// </summary>
		public int ToPageNumber
		{
			get { return toPageNumber; }
		}

		/// <summary>
		/// Gets the number of last printed page.
		/// </summary>
		public int LastPageNumber
		{
			get { return lastPageNumber; }
		}

		/// <summary>
		/// Gets the printing page.
		/// </summary>
		public Page PrintedPage
		{
			get { return Document.Pages[PrintedPageNumber]; }
		}

		/// <summary>
		/// Overrides the <see cref="PrintDocument.OnBeginPrint(PrintEventArgs)"/> method.
		/// </summary>
		protected override void OnBeginPrint(PrintEventArgs e)
		{
			// Reset runs before the base call, so the page indexes are set before the first page
			// is queried.
			Reset();
			base.OnBeginPrint(e);
		}

		/// <summary>
		/// Resets printing state to initial state.
		/// </summary>
		public void Reset()
		{
			// Throws when there is no document or it has no pages.
			if (Document == null || Document.Pages.Count == 0)
			{
                throw ReportingExceptionBuilder.DocumentIsEmpty();
			}
            if (fromPageNumber != 0 || toPageNumber != 0)
            {
                // Converts the one-based range to indexes and clamps both to the last page. For
                // example, with 10 pages and a range of 3 to 12, pages 2 through 9 are printed.
                // The early return skips the PrintController assignment below.
                printedPageNumber = Math.Min(Document.Pages.Count - 1, fromPageNumber - 1);
                lastPageNumber = Math.Min(Document.Pages.Count - 1, toPageNumber - 1);
                return;
            }
			PrintController = new StandardPrintController();
			// Any other range leaves the indexes as they were.
			switch (PrinterSettings.PrintRange)
			{
				case PrintRange.AllPages:
					printedPageNumber = 0;
					lastPageNumber = Document.Pages.Count - 1;
					break;
				case PrintRange.SomePages:
					printedPageNumber = Math.Min(Document.Pages.Count - 1, PrinterSettings.FromPage - 1);
					lastPageNumber = Math.Min(Document.Pages.Count - 1, PrinterSettings.ToPage - 1);
					break;
			}
		}

		/// <summary>
		/// Selects next page to print.
		/// </summary>
		public void GoNextPage()
		{
			printedPageNumber++;
		}

		/// <summary>
		/// Determines whether more pages is printed.
		/// </summary>
		public bool HasMorePages()
		{
			return printedPageNumber < lastPageNumber;
		}

		/// <summary>
		/// Raises when the page is printed.
		/// </summary>
		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			Page page = PrintedPage;
            Graphics gr = e.Graphics;
			gr.PageUnit = GraphicsUnit.Document;
            gr.TranslateTransform((- e.MarginBounds.Left + e.PageBounds.Left)/3, (float)((-e.MarginBounds.Top + e.PageBounds.Top)/3));
			page.Paint(new DOM.PaintArguments(gr, (VectorRectangle)RectangleF.Empty));
			// Evaluated before GoNextPage. With indexes 0 to 2, after page 2 prints the check 2 <
			// 2 is false and printing stops.
			e.HasMorePages = HasMorePages();
			GoNextPage();
			base.OnPrintPage(e);
		}

		/// <summary>
		/// Overrides the <see cref="PrintDocument.OnQueryPageSettings(QueryPageSettingsEventArgs)"/> method.
		/// </summary>
		protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
		{
			// Runs before each page, so every page gets its own orientation from the page about to
			// print.
			e.PageSettings.Landscape = this.PrintedPage.Orientation == GarteTo.Reporting.DOM.PageOrientation.Landscape;
			base.OnQueryPageSettings(e);
        }

    }
}
