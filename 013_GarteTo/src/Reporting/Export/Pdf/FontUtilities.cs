using System;
using System.Collections.Generic;
using System.Drawing;
using iTextSharp.text;
using iTextSharp.text.pdf;
using FontFactory = GarteTo.Reporting.Export.Pdf.Writer.FontFactory;

namespace GarteTo.Reporting.Export.Pdf
{
	/// <summary>
	/// Turns GDI+ fonts and texts into PDF fonts and phrases, caching the fonts it made.
	/// </summary>
	internal class FontUtilities
	{
		private PdfExportOptions options;
		private FontFactory factory;
		private Dictionary<string, iTextSharp.text.Font> cache = new Dictionary<string, iTextSharp.text.Font>();

		public FontUtilities(PdfExportOptions options, FontFactory factory)
		{
			this.options = options;
			this.factory = factory;
		}

		public void ClearFontCache()
		{
			cache.Clear();
		}

		/// <summary>
		/// The PDF font of a family, size in points, GDI+ style and color. Bold and italic the font
		/// file lacks are simulated by iText; underline and strikeout always are.
		/// </summary>
		public iTextSharp.text.Font GetFont(string familyName, float size, FontStyle style, BaseColor color)
		{
			string key = familyName + "|" + size + "|" + (int)style + "|" + (color == null ? 0 : color.ToArgb());
			iTextSharp.text.Font font;
			if (cache.TryGetValue(key, out font))
				return font;
			int pdfStyle = 0;
			if ((style & FontStyle.Bold) != 0) pdfStyle |= 1;
			if ((style & FontStyle.Italic) != 0) pdfStyle |= 2;
			BaseFont baseFont = factory.GetBaseFont(familyName, ref pdfStyle, options == null || options.EmbedFonts);
			if ((style & FontStyle.Underline) != 0) pdfStyle |= iTextSharp.text.Font.UNDERLINE;
			if ((style & FontStyle.Strikeout) != 0) pdfStyle |= iTextSharp.text.Font.STRIKETHRU;
			font = new iTextSharp.text.Font(baseFont, size, pdfStyle, color);
			cache[key] = font;
			return font;
		}

		/// <summary>
		/// A phrase of the text in the PDF counterpart of a GDI+ font.
		/// </summary>
		public Phrase GetPhrases(string text, System.Drawing.Font font, BaseColor color)
		{
			return new Phrase(text ?? string.Empty, GetFont(font.FontFamily.Name, font.SizeInPoints, font.Style, color));
		}
	}
}
