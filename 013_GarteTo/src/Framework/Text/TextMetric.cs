using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Text
{
	/// <summary>
	/// Measures of a piece of text in the internal unit: width, line height and ascent (the
	/// height above the baseline). A metric made by the default constructor is not calculated.
	/// </summary>
	[ComVisible(true)]
	public struct TextMetric
	{
		private double width;
		private double height;
		private double ascent;
		private bool isCalculated;
		private bool isLastLine;

		public static readonly TextMetric EmptyTextMetric = new TextMetric();

		public TextMetric(double width, double height, double ascent)
		{
			this.width = width;
			this.height = height;
			this.ascent = ascent;
			this.isCalculated = true;
			this.isLastLine = false;
		}

		/// <summary>
		/// The metric of a whole line; lastLine tells a paragraph's last line (not justified).
		/// </summary>
		public TextMetric(double width, double height, double ascent, bool lastLine) : this(width, height, ascent)
		{
			this.isLastLine = lastLine;
		}

		public double Width { get { return width; } }

		public double Height { get { return height; } }

		public double Ascent { get { return ascent; } }

		/// <summary>
		/// The part of the line height below the baseline.
		/// </summary>
		public double Descent { get { return height - ascent; } }

		public bool IsCalculated { get { return isCalculated; } }

		public bool IsBreak { get { return isLastLine; } }
	}

	/// <summary>
	/// Lays formatted text out on a device: paragraphs call it line by line and fragment by
	/// fragment.
	/// </summary>
	[ComVisible(true)]
	public interface IFormattedTextBuilder
	{
		void StartBuild();

		void EndBuild();

		void StartParagraph();

		void EndParagraph();

		void NewParagraph(ParagraphStyle style);

		void NewLine(Vector startPoint, TextMetric lineMetric);

		void OutText(string text, TextStyle style, TextMetric metric, double shift);

		void OutLine(Color color, double width, double startX, double endX, double y);

		TextMetric GetTextMetric(string text, TextStyle style);
	}

	/// <summary>
	/// Receives what the HTML parser finds.
	/// </summary>
	[ComVisible(true)]
	public interface IHtmlParserSite
	{
		void Parsing();

		void FindOpeningTag(string tagName, Hashtable attributes);

		void FindClosingTag(string tagName);

		void FindText(string text);

		void Parsed();
	}

	internal delegate void OpenTagHandler(Hashtable attributes);

	internal delegate void CloseTagHandler();

	/// <summary>
	/// Text of paragraphs with styled fragments, read from RTF or HTML by the readers and laid
	/// out by a builder.
	/// </summary>
	[ComVisible(true)]
	public class FormattedText : IFormattedText
	{
		private ParagraphCollection paragraphs = new ParagraphCollection();

		internal ParagraphCollection Paragraphs
		{
			get { return paragraphs; }
		}

		private Paragraph CurrentParagraph
		{
			get { return paragraphs.Count > 0 ? paragraphs[paragraphs.Count - 1] : paragraphs.Add(new Paragraph(new ParagraphStyle(ParagraphAlignment.Left))); }
		}

		public VerticalTextAlignment VerticalTextAlignment { get; set; }

		public void Clear()
		{
			paragraphs.Clear();
		}

		/// <summary>
		/// The height the paragraphs take when laid out in the given width.
		/// </summary>
		public double GetFormattedTextHeight(IFormattedTextBuilder builder, double width)
		{
			return Build(builder, new VectorRectangle(0, 0, width, double.MaxValue / 2)).Top;
		}

		/// <summary>
		/// The paragraphs as HTML that HtmlReader reads back: one p per paragraph, br for line
		/// breaks, a font tag per fragment with its style.
		/// </summary>
		public string GetHtmlText()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach(Paragraph paragraph in paragraphs)
			{
				sb.Append("<p>");
				foreach(Fragment fragment in paragraph.Fragments)
				{
					if(fragment.FragmentType == FragmentType.AlwaysBreak)
					{
						sb.Append("<br>");
						continue;
					}
					FontDescriptor font = fragment.Style.Font;
					sb.AppendFormat("<font face=\"{0}\" color=\"{1}\">", font.FamilyName, ColorTranslator.ToHtml(fragment.Style.TextColor));
					if((font.Style & FontStyle.Bold) != 0) sb.Append("<b>");
					if((font.Style & FontStyle.Italic) != 0) sb.Append("<i>");
					if((font.Style & FontStyle.Underline) != 0) sb.Append("<u>");
					sb.Append(System.Security.SecurityElement.Escape(fragment.Text));
					if((font.Style & FontStyle.Underline) != 0) sb.Append("</u>");
					if((font.Style & FontStyle.Italic) != 0) sb.Append("</i>");
					if((font.Style & FontStyle.Bold) != 0) sb.Append("</b>");
					sb.Append("</font>");
				}
				sb.Append("</p>");
			}
			return sb.ToString();
		}

		public void AddParagraph(ParagraphStyle style)
		{
			paragraphs.Add(new Paragraph(style));
		}

		/// <summary>
		/// A run of text in one style; lines may wrap between its words.
		/// </summary>
		public void AddText(string text, TextStyle style)
		{
			CurrentParagraph.Fragments.Add(new Fragment(text, style, FragmentType.WordsSplit));
		}

		public void LineBreak(TextStyle style)
		{
			CurrentParagraph.Fragments.Add(new Fragment("", style, FragmentType.AlwaysBreak));
		}

		/// <summary>
		/// Lays the paragraphs out in the rectangle, one under the other; returns the rest of the
		/// rectangle.
		/// </summary>
		public VectorRectangle Build(IFormattedTextBuilder builder, VectorRectangle rect)
		{
			builder.StartBuild();
			foreach(Paragraph paragraph in paragraphs)
			{
				builder.StartParagraph();
				rect = paragraph.Build(builder, rect);
				builder.EndParagraph();
			}
			builder.EndBuild();
			return rect;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for(int i = 0; i < paragraphs.Count; i++)
			{
				if(i > 0)
					sb.Append("\r\n");
				foreach(Fragment fragment in paragraphs[i].Fragments)
					sb.Append(fragment.FragmentType == FragmentType.AlwaysBreak ? "\r\n" : fragment.Text);
			}
			return sb.ToString();
		}
	}
}
