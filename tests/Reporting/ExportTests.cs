using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export;
using GarteTo.Reporting.Export.Excel;
using GarteTo.Reporting.Export.ExcelXml;
using GarteTo.Reporting.Export.Graph;
using GarteTo.Reporting.Export.Pdf;
using GarteTo.Reporting.Export.Rtf;
using iTextSharp.text.pdf;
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

		/// <summary>
		/// The texts a PDF page shows, one line per text operator. A font embedded for Unicode
		/// (Identity-H, as the export embeds the machine's font files) writes two-byte glyph ids,
		/// read back through the font's ToUnicode map; a standard font writes CP1252.
		/// </summary>
		internal static string PageText(PdfReader reader, int page)
		{
			PdfDictionary fonts = reader.GetPageN(page).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Font);
			PdfContentParser parser = new PdfContentParser(new PrTokeniser(reader.GetPageContent(page)));
			List<PdfObject> operands = new List<PdfObject>();
			Dictionary<int, char> glyphs = null;
			StringBuilder text = new StringBuilder();
			while (parser.Parse(operands).Count > 0)
			{
				string op = operands[operands.Count - 1].ToString();
				if (op == "Tf")
					glyphs = ToUnicode(fonts.GetAsDict((PdfName)operands[0]));
				if (op != "Tj" && op != "TJ")
					continue;
				foreach (PdfObject operand in operands[0].IsArray() ? ((PdfArray)operands[0]).ArrayList : operands)
				{
					if (!operand.IsString())
						continue;
					byte[] bytes = ((PdfString)operand).GetBytes();
					if (glyphs == null)
						text.Append(Encoding.GetEncoding(1252).GetString(bytes));
					else
						for (int i = 0; i + 1 < bytes.Length; i += 2)
							text.Append(glyphs[bytes[i] << 8 | bytes[i + 1]]);
				}
				text.Append('\n');
			}
			return text.ToString();
		}

		/// <summary>
		/// The characters of the glyph ids of a Type0 font, from its ToUnicode map's ranges
		/// ("&lt;first&gt; &lt;last&gt; &lt;character of first&gt;"); null for a simple font.
		/// </summary>
		private static Dictionary<int, char> ToUnicode(PdfDictionary font)
		{
			if (!PdfName.Type0.Equals(font.GetAsName(PdfName.Subtype)))
				return null;
			string cmap = Encoding.ASCII.GetString(PdfReader.GetStreamBytes((PrStream)PdfReader.GetPdfObject(font.Get(PdfName.Tounicode))));
			Dictionary<int, char> glyphs = new Dictionary<int, char>();
			foreach (Match range in Regex.Matches(cmap.Substring(cmap.IndexOf("beginbfrange")), "<(\\w+)>\\s*<(\\w+)>\\s*<(\\w{4})>"))
			{
				int first = Convert.ToInt32(range.Groups[1].Value, 16);
				int character = Convert.ToInt32(range.Groups[3].Value, 16);
				for (int id = first; id <= Convert.ToInt32(range.Groups[2].Value, 16); id++)
					glyphs[id] = (char)(character + id - first);
			}
			return glyphs;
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
			string first = PageText(reader, 1);
			string last = PageText(reader, 4);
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
			Assert.Contains("Page 2 of 2", PageText(reader, 1));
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
		public void RtfExportShowsALargeStretchedPictureAtTheSizeOfItsControl()
		{
			Document template = ReportFixture.SalesReport();
			Picture picture = new Picture();
			picture.Name = "logo";
			Bitmap image = new Bitmap(2400, 100);
			image.SetResolution(96, 96);
			picture.Image = image;
			picture.SizeMode = PictureSizeMode.Stretch;
			picture.Location = new GarteTo.Framework.Drawing.Vector(ReportFixture.Mm(10), 0);
			picture.Size = new GarteTo.Framework.Drawing.Vector(ReportFixture.Mm(150), ReportFixture.Mm(5));
			((ContainerControl)template.ControlByName("pageHeader1")).Controls.Add(picture);

			string rtf = File.ReadAllText(Export(new RtfExportFilter(), ReportFixture.Render(template, 9), "logo.rtf"));

			// The stored JPEG's width in pixels times \picscalex shows the control's 150 mm at 96 dpi
			// (567 pixels, less the truncated percentage).
			Match pict = Regex.Match(rtf, @"\\picscalex(\d+)\\picscaley\d+([0-9a-f]+)");
			byte[] jpeg = new byte[pict.Groups[2].Value.Length / 2];
			for (int i = 0; i < jpeg.Length; i++)
				jpeg[i] = Convert.ToByte(pict.Groups[2].Value.Substring(2 * i, 2), 16);
			using (Image stored = Image.FromStream(new MemoryStream(jpeg)))
				Assert.InRange(stored.Width * int.Parse(pict.Groups[1].Value) / 100.0, 540, 567);
		}

		/// <summary>
		/// Whether the workbook's string table holds the text (BIFF8: length, flags, UTF-16).
		/// </summary>
		private static bool HasString(byte[] xls, string text)
		{
			byte[] entry = new byte[3 + 2 * text.Length];
			entry[0] = (byte)text.Length;
			entry[2] = 1;
			Encoding.Unicode.GetBytes(text, 0, text.Length, entry, 3);
			for (int i = 0; i + entry.Length <= xls.Length; i++)
			{
				int j = 0;
				while (j < entry.Length && xls[i + j] == entry[j])
					j++;
				if (j == entry.Length)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Whether the workbook holds the text of a text box. Without a licence the engine now and
		/// then marks a text "(TRIAL)"; the marked text counts too.
		/// </summary>
		private static bool HasText(byte[] xls, string text)
		{
			return HasString(xls, text) || HasString(xls, "(TRIAL)" + text);
		}

		[Fact]
		public void ExcelExportWritesAWorkbookWithTheTextsAndTheAmountsAsNumbers()
		{
			Document document = ReportFixture.Render(ReportFixture.SalesReport(), 9);

			byte[] xls = File.ReadAllBytes(Export(new ExcelExportFilter(), document, "report.xls"));

			// An OLE compound file whose workbook holds the texts of the text boxes.
			Assert.Equal(0xE011CFD0u, BitConverter.ToUInt32(xls, 0));
			Assert.True(HasText(xls, "Customer: Acme"));
			Assert.True(HasText(xls, "Grand total: 450"));
			Assert.True(HasText(xls, "Item1"));
			// The amounts are number cells, not texts.
			Assert.False(HasString(xls, "10"));
			Assert.False(HasString(xls, "90"));
		}

		[Fact]
		public void ExcelExportNamesTheSheetAfterTheTitleWithoutTheCharactersExcelForbids()
		{
			Document document = ReportFixture.Render(ReportFixture.SalesReport(), 9);
			document.Title = "A/R Invoice";

			byte[] xls = File.ReadAllBytes(Export(new ExcelExportFilter(), document, "report.xls"));

			// The sheet entry: length, flag 1 (two bytes a character), then the name in UTF-16.
			Encoding bytes = Encoding.GetEncoding("ISO-8859-1");
			Assert.Contains("\x0A\x01" + bytes.GetString(Encoding.Unicode.GetBytes("AR Invoice")), bytes.GetString(xls));
		}

		[Fact]
		public void ExcelXmlExportBreaksTheSheetWhereEachReportPageEnds()
		{
			Document document = ReportFixture.Render(ReportFixture.SalesReport(), 120);

			string xml = File.ReadAllText(Export(new ExcelXmlExportFilter(), document, "report.xml"));

			// Four pages: a break after the last row of each of the first three, before the end.
			int rows = int.Parse(Regex.Match(xml, "ss:ExpandedRowCount=\"(\\d+)\"").Groups[1].Value);
			MatchCollection breaks = Regex.Matches(xml, "<RowBreak>\\s*<Row>(\\d+)</Row>");
			Assert.Equal(3, breaks.Count);
			int previous = 0;
			foreach (Match row in breaks)
			{
				int at = int.Parse(row.Groups[1].Value);
				Assert.InRange(at, previous + 1, rows - 1);
				previous = at;
			}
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
				// The title "Sales report" is painted in its text box, 10 mm from the top and 20
				// mm from the left (38 and 76 pixels).
				int ink = 0;
				for (int y = 38; y < 60; y++)
					for (int x = 76; x < 400; x++)
						if (image.GetPixel(x, y).R < 128)
							ink++;
				Assert.True(ink > 20, "title ink " + ink);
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
