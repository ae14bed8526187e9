using System;
using System.Drawing;
using System.IO;
using System.Text;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export;
using GarteTo.Reporting.Export.Excel;
using GarteTo.Reporting.Export.Graph;
using GarteTo.Reporting.Export.Pdf;
using GarteTo.Reporting.Export.Rtf;
using Xunit;

namespace Tests.Reporting
{
	public class ExportTests : IDisposable
	{
		private readonly string dir = Path.Combine(Path.GetTempPath(), "ReportExportTests" + Guid.NewGuid().ToString("N"));

		public ExportTests()
		{
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		private string Export(ExportFilter filter, Document document, string name)
		{
			string file = Path.Combine(dir, name);
			// As the host exports: no options dialog.
			filter.Export(document, file, false);
			return file;
		}

		[Fact]
		public void PdfExportWritesOnePdfPageOfSearchableTextPerReportPage()
		{
			Document document = ReportFixture.Render(ReportFixture.SalesReport(), 120);

			string file = Export(new PdfExportFilter(), document, "report.pdf");

			iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(File.ReadAllBytes(file));
			Assert.Equal(4, reader.NumberOfPages);
			// A4 in points.
			Assert.Equal(595, reader.GetPageSize(1).Width, 0);
			Assert.Equal(842, reader.GetPageSize(1).Height, 0);
			string first = Encoding.GetEncoding(1252).GetString(reader.GetPageContent(1));
			string last = Encoding.GetEncoding(1252).GetString(reader.GetPageContent(4));
			Assert.Contains("Sales report", first);
			Assert.Contains("Item1", first);
			Assert.Contains("Grand total: 72600", last);
			reader.Close();
		}

		[Fact]
		public void PdfPagesRangeExportsOnlyTheChosenPages()
		{
			Document document = ReportFixture.Render(ReportFixture.SalesReport(), 120);
			PdfExportFilter filter = new PdfExportFilter();
			filter.PagesRange = "2-3";

			string file = Export(filter, document, "range.pdf");

			iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(File.ReadAllBytes(file));
			Assert.Equal(2, reader.NumberOfPages);
			Assert.Contains("Page 2 of 2", Encoding.GetEncoding(1252).GetString(reader.GetPageContent(1)));
			reader.Close();
		}

		[Fact]
		public void RtfExportHoldsTheTextsOfTheReport()
		{
			Document document = ReportFixture.Render(ReportFixture.SalesReport(), 9);

			string rtf = File.ReadAllText(Export(new RtfExportFilter(), document, "report.rtf"));

			Assert.StartsWith("{\\rtf1", rtf);
			Assert.Contains("Customer: Bolt", rtf);
			Assert.Contains("Group total: 150", rtf);
			Assert.Contains("Grand total: 450", rtf);
		}

		[Fact]
		public void ExcelExportWritesAWorkbookWithTheTextsAndTheAmountsAsNumbers()
		{
			Document document = ReportFixture.Render(ReportFixture.SalesReport(), 9);

			byte[] xls = File.ReadAllBytes(Export(new ExcelExportFilter(), document, "report.xls"));

			// An OLE compound file whose workbook holds the strings of the text boxes.
			Assert.Equal(0xE011CFD0u, BitConverter.ToUInt32(xls, 0));
			string content = Encoding.GetEncoding(1252).GetString(xls);
			Assert.Contains("Customer: Acme", content);
			Assert.Contains("Grand total: 450", content);
			// "Item1" and its amount 10 share a row: the amount is a number cell (RK or NUMBER
			// record), so the text "10" is not in the string table.
			Assert.DoesNotContain("\u0002\u000010", content.Replace("\0", "\u0000"));
		}

		[Fact]
		public void ImageExportPaintsEachPageAtTheChosenResolution()
		{
			Document document = ReportFixture.Render(ReportFixture.SalesReport(), 9);
			PngExportFilter filter = new PngExportFilter();
			filter.ImageResolution = 96;

			string file = Export(filter, document, "report.png");

			using (Bitmap image = new Bitmap(file))
			{
				// A4 at 96 dpi.
				Assert.Equal(793, image.Width);
				Assert.Equal(1122, image.Height);
				Assert.Equal(Color.White.ToArgb(), image.GetPixel(5, 5).ToArgb());
			}
		}

		[Fact]
		public void BitmapExportFilterWritesWindowsBitmaps()
		{
			Document document = ReportFixture.Render(ReportFixture.SalesReport(), 9);

			byte[] bmp = File.ReadAllBytes(Export(new BitmapExportFilter(), document, "report.bmp"));

			Assert.Equal((byte)'B', bmp[0]);
			Assert.Equal((byte)'M', bmp[1]);
		}
	}
}
