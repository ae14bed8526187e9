/*
 * A print document that can fit a report page onto a different paper size and records each
 * printer's paper sources and sizes. Pages whose Tag contains @@Scale and whose paper kind differs
 * from the printer's are drawn here with a scale transform, and the page advance is done by hand.
 * All other pages go through the base class. Before a page's settings are used, the printer's
 * paper sources and sizes are cached once per printer name in Globals.
 */
namespace rensaFen
{
    using GarteTo.Framework.Drawing;
    using GarteTo.Reporting.Components;
    using GarteTo.Reporting.DOM;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Printing;

    public class COR_ReportPrintDocument : ReportPrintDocument
    {
        public string GroupName = "";

        public COR_ReportPrintDocument()
        {
        }

        public COR_ReportPrintDocument(int fromPage, int toPage) : base(fromPage, toPage)
        {
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            Page printedPage = base.PrintedPage;
            if (printedPage.Tag.Contains("@@Scale"))
            {
                e.Graphics.PageUnit = GraphicsUnit.Document;
                // When the paper kinds match, no scaling is needed and the base class prints the
                // page normally.
                if (printedPage.PaperKind.ToString() != e.PageSettings.PaperSize.Kind.ToString())
                {
                    double num2;
                    double num3;
                    double num4;
                    double num5 = e.PageSettings.PaperSize.Width;
                    double num6 = e.PageSettings.PaperSize.Height;
                    num2 = base.PrintedPage.Size.Width;
                    num3 = base.PrintedPage.Size.Height;
                    if (printedPage.PaperKind == GarteTo.Reporting.DOM.PaperKind.Custom)
                    {
                        num2 = printedPage.CustomSize.Width;
                        num3 = printedPage.CustomSize.Height;
                    }
                    // PaperSize measures in hundredths of an inch, so the page size is converted
                    // to inches and multiplied by 100 to match.
                    num2 = Unit.Convert(num2, Unit.InternalUnit, Unit.Inch) * 100.0;
                    num3 = Unit.Convert(num3, Unit.InternalUnit, Unit.Inch) * 100.0;
                    // Landscape pages swap the printer paper's width and height so like is
                    // compared with like.
                    if (base.PrintedPage.Orientation == PageOrientation.Landscape)
                    {
                        num4 = num6;
                        num6 = num5;
                        num5 = num4;
                    }
                    if (num2 > 0.0)
                    {
                        float x = ((((float) num5) - e.PageSettings.PrintableArea.X) / (((float) num2) - -e.PageSettings.PrintableArea.Y)) * 0.98f;
                        // The vertical factor is paper height over page height, shrunk by 2%. An
                        // 1169 paper on an 1100 page gives 1169 / 1100 × 0.98 ≈ 1.041.
                        float sY = (((float) num6) / ((float) num3)) * 0.98f;
                        e.Graphics.ScaleTransform(x, sY);
                        e.Graphics.TranslateTransform(-e.PageSettings.PrintableArea.X, -e.PageSettings.PrintableArea.Y);
                        // Because base.OnPrintPage is skipped, the page is painted here, and
                        // HasMorePages and GoNextPage advance the document in its place.
                        base.PrintedPage.Paint(new PaintArguments(e.Graphics, new VectorRectangle()));
                        e.HasMorePages = base.HasMorePages();
                        base.GoNextPage();
                        return;
                    }
                }
            }
            base.OnPrintPage(e);
        }

        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            string key = "";
            try
            {
                key = e.PageSettings.PrinterSettings.PrinterName;
                // Keyed by printer name. The first document to query a printer fills both lists,
                // and later queries reuse them.
                if (!Globals.PrintSources.Contains(key))
                {
                    ArrayList list = new ArrayList();
                    foreach (PaperSource source in e.PageSettings.PrinterSettings.PaperSources)
                    {
                        list.Add(source);
                    }
                    Globals.PrintSources.Add(key, list);
                }
            }
            catch (Exception)
            {
            }
            try
            {
                if (!Globals.PrintPapers.Contains(key))
                {
                    ArrayList list2 = new ArrayList();
                    foreach (PaperSize size in e.PageSettings.PrinterSettings.PaperSizes)
                    {
                        list2.Add(size);
                    }
                    Globals.PrintPapers.Add(key, list2);
                }
            }
            catch (Exception)
            {
            }
            base.OnQueryPageSettings(e);
        }
    }
}
