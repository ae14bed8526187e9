/*
 * Turns AdvancedText report controls into RTF by running their formatted text through two
 * builders. Render calls the base adapter, then walks the text with a builder that writes nothing
 * and only looks up each run's background colour, text colour and font family in the RtfFile
 * tables. CreateRtfString walks the same text with a builder that appends RTF groups to a
 * StringWriter between the hyperlink start and end, then cuts one trailing \par. Both builders
 * answer every metric request with a fixed 1,1,1 metric.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;

using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export;
using GarteTo.Reporting.Export.Rtf;
using GarteTo.Reporting.Export.Rtf.Adapters;

using GarteTo.Framework.Text;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Export.Rtf.Adapters
{
	[ComVisible(true)]
	public class AdvancedTextRtfAdapter : TextControlRtfAdapter
	{
		/// <summary>
		/// Layout gets an unbounded rectangle here, unlike the control bounds used in
		/// CreateRtfString, so size places no limit on which runs are reached.
		/// </summary>
		public override void Render(GarteTo.Reporting.DOM.ReportControl control, RtfFile file)
		{
			base.Render (control, file);
			
			AdvancedText report_item = (AdvancedText)control;
			FormattedText f_text = report_item.GetFormattedText();

			RenderRtfFormattedTextBuilder builder = new RenderRtfFormattedTextBuilder(file);
			f_text.Build(builder, new VectorRectangle(0,0, Double.PositiveInfinity, Double.PositiveInfinity));

		}

		public override string CreateRtfString(GarteTo.Reporting.DOM.ReportControl control, RtfFile file)
		{
			AdvancedText report_item = (AdvancedText)control;
			FormattedText f_text = report_item.GetFormattedText();
			string rtf_string;
			using (StringWriter sw = new StringWriter())
			{
				sw.Write (BeginHyperlink(control, file));

				WriteRtfFormattedTextBuilder builder = new WriteRtfFormattedTextBuilder(sw, file);
				f_text.Build(builder, control.Bounds);

				sw.Write (EndHyperlink(control));
				rtf_string = sw.GetStringBuilder().ToString();
			}

			// клипим последний \par;
			if (rtf_string.Length >= "\\par".Length && rtf_string.Substring(rtf_string.Length - "\\par".Length).ToLower()=="\\par")
				rtf_string = rtf_string.Remove(rtf_string.Length - "\\par".Length, "\\par".Length);

			// The trailing-\par cut above matches in any case, and its length guard keeps
			// Substring from throwing on results shorter than four characters, such as an empty
			// string.
			return rtf_string;
		}


		/// <summary>
		/// Lookup-only pass: every callback except OutText is empty, and OutText discards the
		/// colour and font indices it asks the file for.
		/// </summary>
		private class RenderRtfFormattedTextBuilder : IFormattedTextBuilder
		{
			private RtfFile file;

			public RenderRtfFormattedTextBuilder(RtfFile file) 
			{
				this.file = file;
			}

			#region IFormattedTextBuilder Members

			public void StartBuild()
			{
				;
			}

			public void OutText(string text, TextStyle style, TextMetric metric, double shift, System.Drawing.StringFormat format)
			{
				file.GetColorIndex(style.BackgroundColor);
				file.GetColorIndex(style.TextColor); 
				file.GetFontNameIndex(style.Font.FamilyName);
			}

		

			void IFormattedTextBuilder.OutText(string text, TextStyle style, TextMetric metric, double shift)
			{
				this.OutText (text, style, metric, shift, null);
			}

			public void OutLine(System.Drawing.Color color, double width, double startX, double endX, double y)
			{
				;
			}

			public TextMetric GetTextMetric(string text, TextStyle style)
			{
				return new TextMetric(1, 1, 1); 
			}

			public void EndParagraph()
			{
				;
			}

			public void NewLine(Vector startPoint, TextMetric lineMetric)
			{
				;
			}

			public void StartParagraph()
			{
				;
			}

			public void EndBuild()
			{
				;
			}

			public void NewParagraph(ParagraphStyle style)
			{
				;
			}

			#endregion
		}

		/// <summary>
		/// Keeps the last run's font number and half-point size for NewLine, and isFirstLine to
		/// suppress the break before a paragraph's first line.
		/// </summary>
		private class WriteRtfFormattedTextBuilder : IFormattedTextBuilder
		{
			private StringWriter writer;
			private RtfFile file;
			private int currentFont, currentFontSize;
			private bool isFirstLine = true;

			public WriteRtfFormattedTextBuilder(StringWriter writer, RtfFile file) : base()
			{
				this.writer = writer;
				this.file =file;
			}

			#region IFormattedTextBuilder Members

			public void StartBuild()
			{
				;
			}

			/// <summary>
			/// Each run is one self-contained group. Example: bold text, font index 0, 10.5 pt,
			/// colour index 2, text "Hi" gives {\b\f1\fs21\cf2 Hi}; \fs takes truncated
			/// half-points, and the space ends the last control word.
			/// </summary>
			public void OutText(string text, TextStyle style, TextMetric metric, double shift, System.Drawing.StringFormat format)
			{
				writer.Write("{");

				if (style.Font.Bold == FontStyleMode.On)
					writer.Write("\\b");
				if (style.Font.Italic == FontStyleMode.On)
					writer.Write("\\i");
				if (style.Underline == FontStyleMode.On)
					writer.Write("\\ul");

				writer.Write("\\f");
				currentFont = file.GetFontNameIndex(style.Font.FamilyName) + 1;
				writer.Write(currentFont.ToString());

				writer.Write("\\fs");
				currentFontSize = (int)(style.Font.Size * 2);
				writer.Write(currentFontSize.ToString()); 

				writer.Write("\\cf");
				writer.Write(file.GetColorIndex(style.TextColor).ToString());

				writer.Write(" ");

				writer.Write(RtfAdapter.ConvertString(text));
				writer.Write("}");
			}

			void IFormattedTextBuilder.OutText(string text, TextStyle style, TextMetric metric, double shift)
			{
				this.OutText (text, style, metric, shift, null);
			}

			public void OutLine(System.Drawing.Color color, double width, double startX, double endX, double y)
			{
				;
			}

			public TextMetric GetTextMetric(string text, TextStyle style)
			{
				return new TextMetric(1, 1, 1); 
			}

			public void EndParagraph()
			{
				writer.Write("\\par");
			}

			/// <summary>
			/// The break carries the last run's font and size so the line height follows it; before
			/// any OutText both fields are 0.
			/// </summary>
			public void NewLine(Vector startPoint, TextMetric lineMetric)
			{
				if (!isFirstLine)
					writer.Write("{\\f" + currentFont.ToString()+ "\\fs"+ currentFontSize.ToString()+ "\\line}");
				isFirstLine = false;
			}

			public void StartParagraph()
			{
				;
			}

			public void EndBuild()
			{
				;
			}

			/// <summary>
			/// An alignment outside the four listed writes no alignment word. Resetting isFirstLine
			/// makes the paragraph's first NewLine write no \line.
			/// </summary>
			public void NewParagraph(ParagraphStyle style)
			{
				writer.Write("\\sb" + RtfAdapter.Round(style.TopIndent).ToString());
				writer.Write("\\sa" + RtfAdapter.Round(style.BottomIndent).ToString());
				writer.Write("\\fi" + RtfAdapter.Round(style.LeftIndent).ToString());

				if (style.Alignment == ParagraphAlignment.Left)
					writer.Write("\\ql");
				else if (style.Alignment == ParagraphAlignment.Center)
					writer.Write("\\qc");
				else if (style.Alignment == ParagraphAlignment.Right)
					writer.Write("\\qr");
				else if (style.Alignment == ParagraphAlignment.Justify)
					writer.Write("\\qj");
				isFirstLine = true;
			}
			#endregion
		}
	}
}
