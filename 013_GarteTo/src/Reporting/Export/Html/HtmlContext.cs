/*
 * Holds the state of one HTML export: the HtmlTextWriter that adapters write to, the export
 * filter, the unit scale and the numbering of image files. Only the file-path constructor enables
 * images, because AddImage names each picture after the HTML file and saves it beside that file.
 * Indentation and line breaks are emitted only when the filter asks for readable formatting.
 */
using System;
using System.IO;
using System.Drawing;
using GarteTo.Framework.Drawing;
using System.Web.UI;
using System.Text;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export.Html
{
	[ComVisible(true)]
	public class HtmlContext : IHtmlContext
	{
		public HtmlContext(string fileName, HtmlExportFilter filter)
		{
			this.filter = filter;
			this.fileName = fileName;
			// Overwrites any existing file and writes UTF-8.
			this.writer = new HtmlTextWriter(new StreamWriter(fileName, false, Encoding.UTF8));

			// Formatted numbers use a dot separator whatever the current culture, as CSS requires.
			nfi.NumberDecimalSeparator = ".";
			supportImages = true;
		}

		public HtmlContext(Stream stream, HtmlExportFilter filter)
		{
			this.filter = filter;
			this.fileName = "";
			this.writer = new HtmlTextWriter(new StreamWriter(stream, Encoding.UTF8));

			nfi.NumberDecimalSeparator = ".";
			supportImages = false;
		}

		public HtmlContext(TextWriter writer, HtmlExportFilter filter)
		{
			this.filter = filter;
			this.fileName = "";
			this.writer = new HtmlTextWriter(writer);

			nfi.NumberDecimalSeparator = ".";
			supportImages = false;
		}


		private bool supportImages;
		public HtmlTextWriter Writer
		{
			get { return this.writer; }
		}

		public string AddImage(Bitmap bitmap)
		{
			// Numbering starts at 1 and grows with each call: with fileName out/report.html and
			// Png format, the second image is saved as out/report_2.png and report_2.png is
			// returned as a src relative to the page.
			pictureNumber++;

			string newFileName = Path.GetDirectoryName(fileName) + Path.DirectorySeparatorChar +
								 Path.GetFileNameWithoutExtension(fileName) + "_" + pictureNumber;

			switch (Filter.ImagesFormat)
			{
				case ImagesFormat.Gif:
					newFileName += ".gif";
					bitmap.Save(newFileName, System.Drawing.Imaging.ImageFormat.Gif);
					break;

				case ImagesFormat.Jpeg:
					newFileName += ".jpg";
					bitmap.Save(newFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
					break;

				case ImagesFormat.Png:
					newFileName += ".png";
					bitmap.Save(newFileName, System.Drawing.Imaging.ImageFormat.Png);
					break;
			}

			return Path.GetFileName(newFileName);
		}

		public double Scale
		{
			get
			{
				// Equals dpi/(96*Unit.Pixel.K), the inverse of the factor that GetImage multiplies
				// it by.
				return 1 / (Unit.Pixel.K * 96 / this.GetSystemDpi());
			}
		}

		public string Units
		{
			get { return "pt"; }
		}

		public bool SupportImages
		{
			get { return supportImages; }
		}

		public string FormatUnits(double value)
		{
			// Scales, rounds up and appends pt: with Scale 1, a value of 10.2 becomes "11pt".
			return (Math.Ceiling(value * Scale).ToString(nfi)) + Units;
		}

		public double ScaleValue(double value)
		{
			// Rounds to the nearest whole value without applying Scale; Math.Round rounds halves
			// to even, so 2.5 gives 2.
			return (double)Math.Round(value);
		}

		/// <summary>
		/// Экспортируемый фильтр.
		/// </summary>
		public HtmlExportFilter Filter
		{
			get { return this.filter; }
		}

		/// <summary>
		/// Calls must be paired with DecIndent; in compact formatting both do nothing.
		/// </summary>
		public void IncIndent()
		{
			if (Filter.Formatting == Formatting.Readable)
			{
				writer.Indent++;
			}
		}

		public void DecIndent()
		{
			if (Filter.Formatting == Formatting.Readable)
			{
				writer.Indent--;
			}
		}

		public void WriteLine()
		{
			if (Filter.Formatting == Formatting.Readable)
			{
				Writer.WriteLine();
			}
		}

		/// <summary>
		/// Метод возвращает ссылку для контрола, с учетом особенностей специальных ссылок.
		/// </summary>
		/// <param name="control">Контрол.</param>
		/// <returns>Строка ссылки</returns>
		public string GetHyperlink(ReportControl control)
		{
			// Back and Top Page are special link values that yield no URL, as does null; other
			// links are trimmed.
			if ((control.Hyperlink != "Back") && (control.Hyperlink != "Top Page") && (control.Hyperlink != null))
				return control.Hyperlink.Trim();
			else
				return string.Empty;
		}

		public string GetBookmark(ReportControl control)
		{
			return (control.Bookmark != null) ? control.Bookmark.Trim() : string.Empty;
		}

		private int GetSystemDpi()
		{
			// A new bitmap has the screen's resolution; Mono's GDI+ leaves it at 0, read as 96 dpi.
			Bitmap bmp = new Bitmap(1, 1);
			return bmp.HorizontalResolution > 0 ? (int)bmp.HorizontalResolution : 96;
		}

		private NumberFormatInfo nfi = new NumberFormatInfo();
		private string fileName;
		private HtmlTextWriter writer;
		/// <summary>
		/// Last number used by AddImage; zero until the first image.
		/// </summary>
		private int pictureNumber;
		private HtmlExportFilter filter;
	}
}
