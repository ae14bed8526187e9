/*
 * Turns report controls into RTF. Render is a pass that hands the control's bookmark to the file
 * and, for boxes, asks the file for the colour indices that are written later. CreateRtfString
 * builds the control's content, and RtfWriteControl writes cell-level words to a stream. The base
 * adapter draws the control into a 300-dpi bitmap and embeds it as a stretched JPEG, while the
 * picture adapter embeds its own image. BeginHyperlink and EndHyperlink must enclose the same
 * content, since the first opens groups that the second closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;

using GarteTo.Reporting.DOM;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Export.Rtf.Adapters
{
	/// <summary>
	/// Represents an adapter, which is a link 
	/// between an <see cref="RtfFile"/> and a control on the report page.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ReportControlRtfAdapter : RtfAdapter
	{
		public override void Render(ReportControl control, RtfFile file)
		{
			file.AddBookmark(control.Bookmark);
		}

		/// <summary>
		/// Returns a HYPERLINK field opened up to its \fldrslt group when Hyperlink is non-empty,
		/// then a bookmark start when Bookmark is non-empty; null or empty values add nothing, so
		/// the result may be an empty string.
		/// </summary>
		protected string BeginHyperlink(ReportControl control, RtfFile file)
		{
			StringBuilder rtfString = new StringBuilder();

			// Rtf hyperlink string
			if (control.Hyperlink != null && control.Hyperlink != "")
			{
				rtfString.Append("{\\field{\\*\\fldinst HYPERLINK ");
				// A target found in file.Bookmarks becomes an internal jump. The doubled backslash
				// becomes the \l switch once RTF unescapes it, and '#Sec1' is written as "_Sec1",
				// matching the bookmark names built below. Other targets are written quoted,
				// exactly as given.
				if (file.Bookmarks.Contains(control.Hyperlink))
				{
					rtfString.Append("\\\\l \"_");
					rtfString.Append(control.Hyperlink.Replace("#", ""));
				}
				else
				{
					rtfString.Append("\"");
					rtfString.Append(control.Hyperlink);
				}
				rtfString.Append("\" }{\\fldrslt ");
			}

			// Rtf bookmark string 
			if (control.Bookmark != null && control.Bookmark != "")
			{
				rtfString.Append("{\\*\\bkmkstart _");
				rtfString.Append(control.Bookmark.Replace("#", ""));
				rtfString.Append("}");
			}

			return rtfString.ToString();
		}

		/// <summary>
		/// The two braces close the result group and the field, and the bookmark end comes after
		/// them.
		/// </summary>
		protected string EndHyperlink(ReportControl control)
		{
			StringBuilder rtfString = new StringBuilder();

			// Rtf hyperlink string
			if (control.Hyperlink != null && control.Hyperlink != "")
			{
				rtfString.Append("}}");
			}

			// Rtf bookmark string 
			if (control.Bookmark != null && control.Bookmark != "")
			{
				rtfString.Append("{\\*\\bkmkend _");
				rtfString.Append(control.Bookmark.Replace("#", ""));
				rtfString.Append("}");
			}

			return rtfString.ToString();
		}

		public override string CreateRtfString(ReportControl control, RtfFile file)
		{
			// One pixel is added to each truncated size, so a width of 100.6 gives a 101-pixel
			// bitmap.
			using (Bitmap bm = new Bitmap((int)control.Size.Width + 1, (int)control.Size.Height + 1))
			{
				bm.SetResolution(300f, 300f);
				using (Graphics graphic = Graphics.FromImage(bm))
				{
					Picture pict = new Picture();
					// At 300 dpi, Document units (1/300 inch) map one drawing unit to one pixel.
					graphic.PageUnit = GraphicsUnit.Document;
					RectangleF bounds = (RectangleF)control.Bounds;
					graphic.FillRectangle(Brushes.White, 0f, 0f, bounds.Width + 1f, bounds.Height + 1f);
					control.Paint(new PaintArguments(graphic, control.Bounds));
					pict.Image = bm;
					pict.Location = new Vector(RtfFile.Round(control.Location.X), RtfFile.Round(control.Location.Y));
					pict.Size = new Vector(control.Size.Width, control.Size.Height);
					pict.ImageAlign = ContentAlignment.MiddleCenter;
					// Stretch makes RtfSavePicture derive \picscalex from pict.Size. For a width
					// of 100 on a 101-pixel copy at 96 dpi, (100/300*96)/101*100 truncates to 31,
					// and the scale factor is 1.
					pict.SizeMode = PictureSizeMode.Stretch;
					// Built inside the using blocks, because RtfSavePicture still reads bm through
					// pict.Image.
					StringBuilder rtfString = new StringBuilder(BeginHyperlink(control, file));
					rtfString.Append(RtfSavePicture(pict, file.JpegQuality));
					rtfString.Append(EndHyperlink(control));
					return rtfString.ToString();
				}
			}
		}

		/// <summary>
		/// Writes nothing, so a control served only by this adapter adds no cell words.
		/// </summary>
		public override void RtfWriteControl(StreamWriter writer, ReportControl control, RtfFile file)
		{

		}
	}

	/// <summary>
	/// Represents an adapter, which is a link 
	/// between an <see cref="RtfFile"/> and a box control on the report page.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class BoxRtfAdapter : ReportControlRtfAdapter
	{
		/// <summary>
		/// After the bookmark, colours are requested for white when Fill is null or empty,
		/// otherwise for the fill's replace colour, and for each border side whose style is not
		/// None; the returned indices are discarded.
		/// </summary>
		public override void Render(ReportControl control, RtfFile file)
		{
			base.Render(control, file);
			Box box = (Box)control;
			if (Fill.IsNullOrEmpty(box.Fill)) {
				file.GetColorIndex(Color.White);
			} else {
				file.GetColorIndex(box.Fill.GetReplaceColor());
			}
			if (box.Border != null)
			{
				if (box.Border.BottomLine.Style != LineStyle.None) file.GetColorIndex(box.Border.BottomLine.Color);
				if (box.Border.TopLine.Style != LineStyle.None) file.GetColorIndex(box.Border.TopLine.Color);
				if (box.Border.RightLine.Style != LineStyle.None) file.GetColorIndex(box.Border.RightLine.Color);
				if (box.Border.LeftLine.Style != LineStyle.None) file.GetColorIndex(box.Border.LeftLine.Color);
			}
		}

		protected void WriteBorder(StreamWriter writer, Border border, RtfFile file)
		{
			if (border != null)
			{
				WriteBorderLine(writer, border.LeftLine, 'l', file);
				WriteBorderLine(writer, border.RightLine, 'r', file);
				WriteBorderLine(writer, border.TopLine, 't', file);
				WriteBorderLine(writer, border.BottomLine, 'b', file);
			}
		}

		/// <summary>
		/// None and any unlisted style return without output. A non-zero width is written as
		/// Width*24 truncated, so 1.5 gives \brdrw36, followed by \brdrcf with the file's colour
		/// index.
		/// </summary>
		private void WriteBorderLine(StreamWriter writer, BorderLine borderLine, char postfix, RtfFile file)
		{
			switch (borderLine.Style)
			{
				case LineStyle.Solid:
					writer.Write("\\clbrdr" + postfix + "\\brdrs"); break;
				case LineStyle.Dot:
					writer.Write("\\clbrdr" + postfix + "\\brdrdot"); break;
				case LineStyle.Dash:
					writer.Write("\\clbrdr" + postfix + "\\brdrdash"); break;
				case LineStyle.DashDot:
					writer.Write("\\clbrdr" + postfix + "\\brdrdashdot"); break;
				case LineStyle.DashDotDot:
					writer.Write("\\clbrdr" + postfix + "\\brdrdashdd"); break;
				default: return;
			}
			if (borderLine.Style != LineStyle.None)
			{
				if (borderLine.Width != 0)
				{
					writer.Write("\\brdrw" + ((int)(borderLine.Width * 24)).ToString());
				}
				writer.Write("\\brdrcf" + file.GetColorIndex(borderLine.Color).ToString());
			}
		}

		/// <summary>
		/// Round takes x*26/5 and truncates it to a multiple of 10, so a left margin of 20 gives
		/// 104, written \li100. A zero margin is skipped, but one below about 1.92 still writes 0.
		/// </summary>
		protected void WriteMargins(StreamWriter writer, Margins margins, RtfFile file)
		{
			if (margins.Left != 0) writer.Write("\\li" + Round(margins.Left));
			if (margins.Right != 0) writer.Write("\\ri" + Round(margins.Right));
			if (margins.Top != 0) writer.Write("\\sb" + Round(margins.Top));
			if (margins.Bottom != 0) writer.Write("\\sa" + Round(margins.Bottom));
		}

		public override void RtfWriteControl(StreamWriter writer, ReportControl control, RtfFile file)
		{
			Box box = control as Box;
			WriteBorder(writer, box.Border, file);
			WriteMargins(writer, box.Margins, file);
			if (box.Fill != null)
			{
				writer.Write("\\clcbpat" + file.GetColorIndex(box.Fill.GetReplaceColor()).ToString());
			}
		}
	}

	/// <summary>
	/// Represents an adapter, which is a link 
	/// between an <see cref="RtfFile"/> and a <see cref="TextControl"/> 
	/// control.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class TextControlRtfAdapter : BoxRtfAdapter
	{
		/// <summary>
		/// Right-to-left direction and vertical alignment come before the box words; the cast
		/// throws for a control that is not a TextControl.
		/// </summary>
		public override void RtfWriteControl(StreamWriter writer, ReportControl control, RtfFile file)
		{
			if (((TextControl)control).RightToLeft) writer.Write(@"\rtlch ");
			WriteAlign(writer, (control as TextControl).TextAlign);
			base.RtfWriteControl(writer, control, file);
		}
	}

	/// <summary>
	/// Represents an adapter, which is a link 
	/// between an <see cref="RtfFile"/> and a <see cref="Picture"/> 
	/// control.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class PictureRtfAdapter : BoxRtfAdapter
	{
		/// <summary>
		/// Embeds the picture's own image rather than a drawn copy, with \qr, \qc or \ql from
		/// ImageAlign and the picture's own SizeMode.
		/// </summary>
		public override string CreateRtfString(ReportControl control, RtfFile file)
		{
			StringBuilder rtfString = new StringBuilder();
			rtfString.Append(BeginHyperlink(control, file));
			rtfString.Append(CreateAlignmentString(((Picture)control).ImageAlign));
			rtfString.Append(RtfSavePicture(control as Picture, file.JpegQuality));
			rtfString.Append(EndHyperlink(control));

			return rtfString.ToString();
		}

		/// <summary>
		/// The vertical part of ImageAlign becomes \clvertalt, \clvertalc or \clvertalb.
		/// </summary>
		public override void RtfWriteControl(StreamWriter writer, ReportControl control, RtfFile file)
		{
			Picture p = control as Picture;
			WriteAlign(writer, p.ImageAlign);
			base.RtfWriteControl(writer, control, file);
		}
	}
}
