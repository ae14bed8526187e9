using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using iTextSharp.text.pdf;

namespace GarteTo.Reporting.Export.Pdf.Writer
{
	/// <summary>
	/// Finds the PDF font for a font family: the TrueType file of the family installed on this
	/// machine, or one of the standard PDF fonts when none is found.
	/// </summary>
	internal class FontFactory
	{
		private static FontPairList installedFonts;
		private static readonly object sync = new object();
		private readonly Dictionary<string, BaseFont> fonts = new Dictionary<string, BaseFont>();

		/// <summary>
		/// The font files of the machine (.ttf and .otf), named "Family Style" after their file names
		/// ("DejaVuSans-Bold.ttf" gives "DejaVuSans Bold").
		/// </summary>
		private static FontPairList InstalledFonts
		{
			get
			{
				lock (sync)
				{
					if (installedFonts == null)
					{
						installedFonts = new FontPairList();
						List<string> dirs = new List<string>();
						dirs.Add(Environment.GetFolderPath(Environment.SpecialFolder.Fonts));
						dirs.Add("/usr/share/fonts");
						dirs.Add("/usr/local/share/fonts");
						foreach (string dir in dirs)
						{
							if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
								continue;
							// In name order: the directory's own order differs from machine to machine.
							string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
							Array.Sort(files, StringComparer.Ordinal);
							foreach (string file in files)
								if (file.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".otf", StringComparison.OrdinalIgnoreCase))
									installedFonts.Add(Path.GetFileNameWithoutExtension(file).Replace('-', ' '), file);
						}
					}
					return installedFonts;
				}
			}
		}

		/// <summary>
		/// The font for a family and style (bit 1 bold, bit 2 italic). The bits the chosen file
		/// does not provide stay set in style, for the caller to simulate.
		/// </summary>
		public BaseFont GetBaseFont(string familyName, ref int style, bool embed)
		{
			string key = familyName + "|" + style;
			BaseFont result;
			int requested = style;
			string path = InstalledFonts.GetRelevantFontPath(familyName, ref style);
			if (string.IsNullOrEmpty(path))
				path = InstalledFonts.GetRelevantFontPath(familyName.Replace(" ", string.Empty), ref style);
			if (fonts.TryGetValue(key + "|" + style, out result))
				return result;
			if (!string.IsNullOrEmpty(path))
			{
				try
				{
					result = BaseFont.CreateFont(path, BaseFont.IDENTITY_H, embed);
				}
				catch (Exception)
				{
					result = null;
				}
			}
			if (result == null)
			{
				style = requested;
				result = BaseFont.CreateFont(GetStandardFont(familyName, ref style), BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
			}
			fonts[key + "|" + style] = result;
			return result;
		}

		/// <summary>
		/// The standard PDF font closest to a family: Times for serif faces, Courier for
		/// monospaced ones, Helvetica otherwise. The style is taken over by the font's face.
		/// </summary>
		private static string GetStandardFont(string familyName, ref int style)
		{
			string name = familyName.ToLowerInvariant();
			bool bold = (style & 1) != 0;
			bool italic = (style & 2) != 0;
			style &= ~3;
			if (name.Contains("courier") || name.Contains("mono") || name.Contains("consol"))
				return bold ? (italic ? BaseFont.COURIER_BOLDOBLIQUE : BaseFont.COURIER_BOLD) : (italic ? BaseFont.COURIER_OBLIQUE : BaseFont.COURIER);
			if (name.Contains("times") || name.Contains("serif") && !name.Contains("sans") || name.Contains("georgia"))
				return bold ? (italic ? BaseFont.TIMES_BOLDITALIC : BaseFont.TIMES_BOLD) : (italic ? BaseFont.TIMES_ITALIC : BaseFont.TIMES_ROMAN);
			return bold ? (italic ? BaseFont.HELVETICA_BOLDOBLIQUE : BaseFont.HELVETICA_BOLD) : (italic ? BaseFont.HELVETICA_OBLIQUE : BaseFont.HELVETICA);
		}
	}
}
