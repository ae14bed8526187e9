using System;
using GarteTo.Framework.Drawing;
using System.Text;
using System.Collections;

namespace GarteTo.Framework.Text
{
	/// <summary>
	/// Holds a face, a whole-number size and a color; one is pushed for each open FONT tag, and the
	/// static default is used when the stack is empty.
	/// </summary>
	internal struct FontSettings
	{
		public readonly string Name;
		public readonly System.Drawing.Color Color;
		public readonly int Size;

		public FontSettings(string name, int size, System.Drawing.Color color)
		{
			Name = name;
			Color = color;
			Size = size;
		}
	}

	internal struct TagHandlers
	{
		public readonly OpenTagHandler OpenTag;
		public readonly CloseTagHandler CloseTag;
		public TagHandlers(OpenTagHandler openTag, CloseTagHandler closeTag)
		{
			OpenTag = openTag;
			CloseTag = closeTag;
		}
	}

	/// <exclude/>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class HtmlReader: FormattedTextReader, IHtmlParserSite
	{
		/// <summary>
		/// Static, so every HtmlReader shares it, and each AppendText call overwrites it.
		/// </summary>
		static FontSettings defaultFontSettings;

		IFormattedText formattedText;
		Hashtable tagHandlers;

		TextStyle defaultTextStyle = new TextStyle(
			new FontDescriptor("Times New Roman", 12f, FontStyleMode.Off, FontStyleMode.Off, FontStyleMode.Off), System.Drawing.Color.Black, System.Drawing.Color.FromArgb(0, System.Drawing.Color.White));

		ParagraphStyle paragraphStyle;
		ParagraphStyle defaultParagraphStyle = new ParagraphStyle(ParagraphAlignment.Left);

		int bolds;
		int italics;
		int underLines;

		Stack fonts;

		/// <summary>
		/// Конструктор класса HtmlReader
		/// </summary>
		public HtmlReader()
		{
		}

		public TextStyle DefaultTextStyle
		{
			get
			{
				return defaultTextStyle;
			}
			set
			{
				defaultTextStyle = value;
			}
		}

		public ParagraphStyle DefaultParagraphStyle
		{
			get
			{
				return defaultParagraphStyle;
			}
			set
			{
				defaultParagraphStyle = value;
			}
		}

		/// <summary>
		/// Builds a new style from the top of the font stack, or from the defaults when the stack
		/// is empty. A positive counter turns its flag On; a zero counter keeps the matching flag
		/// of DefaultTextStyle.
		/// </summary>
		TextStyle CurrentStyle
		{
			get
			{
				FontSettings settings = defaultFontSettings;
				if( fonts.Count > 0 )
				{
					settings = (FontSettings)fonts.Peek();
				}

				return new TextStyle(
					new FontDescriptor(settings.Name, settings.Size,
						GetFontStyle(bolds, DefaultTextStyle.Font.Bold),
						GetFontStyle(italics, DefaultTextStyle.Font.Italic),
						GetFontStyle(underLines, DefaultTextStyle.Underline)),
					settings.Color);
			}
		}

		public override void AppendText(GarteTo.Framework.IFormattedText formattedText, string text)
		{
			isParagraphExist = false;
			try
			{
				// The size is cast to int, so a 12.5 point default becomes 12.
				defaultFontSettings = new FontSettings(DefaultTextStyle.Font.FamilyName, (int)DefaultTextStyle.Font.Size, DefaultTextStyle.TextColor);
				paragraphStyle = DefaultParagraphStyle;
				this.formattedText = formattedText;
				HtmlParser parser = new HtmlParser(text, this);
				// Init must run before Parse, because every tag callback looks up the table it
				// builds.
				Init();
				parser.Parse();
			}
			finally
			{
				formattedText = null;
				// These lines run even when parsing throws; the stack and the tag table are
				// rebuilt on the next call by Parsing and Init.
				fonts = null;
				tagHandlers = null;
			}
		}

		void Init()
		{
			// Keys are upper-case names in a case-sensitive Hashtable, so a tag reaches its
			// handler only when its name arrives in upper case.
			tagHandlers = new Hashtable();

			TagHandlers thl = new TagHandlers(new OpenTagHandler(OpenParagraphHandler), new CloseTagHandler(CloseParagraphHandler));
			tagHandlers.Add("P", thl);

			thl = new TagHandlers(new OpenTagHandler(OpenBreakHandler), new CloseTagHandler(DefaultCloseHandler));
			tagHandlers.Add("BR", thl);

			thl = new TagHandlers(new OpenTagHandler(OpenFontHandler), new CloseTagHandler(CloseFontHandler));
			tagHandlers.Add("FONT", thl);

			thl = new TagHandlers(new OpenTagHandler(OpenBoldHandler), new CloseTagHandler(CloseBoldHandler));
			tagHandlers.Add("B", thl);

			thl = new TagHandlers(new OpenTagHandler(OpenItalicHandler), new CloseTagHandler(CloseItalicHandler));
			tagHandlers.Add("I", thl);

			thl = new TagHandlers(new OpenTagHandler(OpenUnderLineHandler), new CloseTagHandler(CloseUnderLineHandler));
			tagHandlers.Add("U", thl);
		}

		ParagraphAlignment ParseParagraphAligment(string value)
		{
			ParagraphAlignment result = ParagraphAlignment.Left;
			// Upper-casing makes the match case-insensitive; an unknown value leaves Left.
			value = value.ToUpper();
			switch( value )
			{
				case "LEFT":
					result = ParagraphAlignment.Left;
					break;
				case "CENTER":
					result = ParagraphAlignment.Center;
					break;
				case "RIGHT":
					result = ParagraphAlignment.Right;
					break;
				case "JUSTIFY":
					result = ParagraphAlignment.Justify;
					break;
			}
			return result;
		}

		System.Drawing.Color ParseColor(string value)
		{
			System.Drawing.Color result = defaultFontSettings.Color;
			try
			{
				// If ColorTranslator rejects the string, the enclosing FONT's color is kept, or
				// the default color when no FONT is open.
				result = System.Drawing.ColorTranslator.FromHtml(value);
			}
			catch
			{
				if( fonts.Count != 0 )
				{
					result = ((FontSettings)fonts.Peek()).Color;
				}
			}
			return result;
		}

		int ParseSize(string value)
		{
			int result = defaultFontSettings.Size;
			try
			{
				result = int.Parse(value);
				// Throwing here sends zero and negative sizes down the same fallback as unparsable
				// text, so "0" or "big" yields the enclosing FONT's size, or else the default
				// size.
				if( result < 1 ) throw new FormatException();
			}
			catch
			{
				if( fonts.Count != 0 )
				{
					result = ((FontSettings)fonts.Peek()).Size;
				}
			}
			return result;
		}

		bool isParagraphExist;
		bool newLine;

		void OpenParagraphHandler(Hashtable attributes)
		{
			// When ALIGN is absent, the alignment is Left, not the alignment of
			// DefaultParagraphStyle.
			ParagraphAlignment align = ParagraphAlignment.Left;
			if( attributes.ContainsKey("ALIGN") )
			{
				align = ParseParagraphAligment((string)attributes["ALIGN"]);
			}

			ParagraphBreakType pb = ParagraphBreakType.None;
			if( attributes.ContainsKey("BREAK") )
			{
				try
				{
					pb = (ParagraphBreakType)Enum.Parse(typeof(ParagraphBreakType), (string)attributes["BREAK"], true);
				}
				catch(ArgumentException)
				{
				}
			}

			paragraphStyle = new ParagraphStyle(align, pb);
			// The paragraph is added to the output only by the first text, a BR, or the closing
			// tag.
			isParagraphExist = false;
			newLine = true;
		}

		void CloseParagraphHandler()
		{
			// This makes an empty P still produce one paragraph.
			if( !isParagraphExist )
			{
				formattedText.AddParagraph(paragraphStyle);
			}
			paragraphStyle = DefaultParagraphStyle;
			isParagraphExist = false;
			newLine = true;
		}

		void OpenFontHandler(Hashtable attributes)
		{
			string name = defaultFontSettings.Name;
			int size = defaultFontSettings.Size;
			System.Drawing.Color color = defaultFontSettings.Color;
			// A nested FONT inherits every setting of the enclosing one and overrides only the
			// attributes it carries.
			if( fonts.Count != 0 )
			{
				name = ((FontSettings)fonts.Peek()).Name;
				size = ((FontSettings)fonts.Peek()).Size;
				color = ((FontSettings)fonts.Peek()).Color;
			}

			if( attributes.ContainsKey("FACE") )
			{
				name = (string)attributes["FACE"];
			}
			if( attributes.ContainsKey("SIZE") )
			{
				size = ParseSize((string)attributes["SIZE"]);
			}
			if( attributes.ContainsKey("COLOR") )
			{
				color = ParseColor((string)attributes["COLOR"]);
			}
			fonts.Push(new FontSettings(name, size, color));
		}

		void CloseFontHandler()
		{
			// An unmatched closing FONT is ignored.
			if( fonts.Count != 0 )
			{
				fonts.Pop();
			}
		}

		void OpenBoldHandler(Hashtable attributes)
		{
			bolds++;
		}

		void CloseBoldHandler()
		{
			if( bolds != 0 )
			{
				bolds--;
			}
		}

		void OpenItalicHandler(Hashtable attributes)
		{
			italics++;
		}

		void CloseItalicHandler()
		{
			if( italics != 0 )
			{
				italics--;
			}
		}

		void OpenUnderLineHandler(Hashtable attributes)
		{
			underLines++;
		}

		void CloseUnderLineHandler()
		{
			if( underLines != 0 )
			{
				underLines--;
			}
		}

		void OpenBreakHandler(Hashtable attributes)
		{
			// A break needs a paragraph to break within, so one is opened first.
			if( !isParagraphExist )
			{
				formattedText.AddParagraph(paragraphStyle);
			}
			isParagraphExist = true;
			// With newLine set, the next text drops its leading newlines.
			newLine = true;
			formattedText.LineBreak(CurrentStyle);
		}

		void DefaultCloseHandler()
		{
		}

		void AddFragment(string text, TextStyle style)
		{
			if( text.Length > 0 )
			{
				if( !isParagraphExist )
				{
					formattedText.AddParagraph(paragraphStyle);
					isParagraphExist = true;
				}

				if( newLine && text.Length > 0 )
				{
					// Just after a paragraph start or a break, leading newlines would only add
					// blank lines.
					text = text.TrimStart('\n');
				}
				StringBuilder sb = new StringBuilder(text);
				// This loop collapses each run of newlines to one, and the bound is rechecked as
				// characters are removed. For example, a, three newlines and b loses the newline
				// at index 1 twice and ends as a, one newline and b.
				for( int i = 0; i < sb.Length - 1; )
				{
					if( sb[i] == '\n' && sb[i + 1] == '\n' )
					{
						sb.Remove(i, 1);
					}
					else
					{
						i++;
					}
				}
				formattedText.AddText(sb.ToString(), style);
			}
			newLine = false;
		}

		void IHtmlParserSite.Parsing()
		{
			// This resets all per-parse state. The font stack is created only here, so this must
			// happen before any tag or text callback.
			paragraphStyle = defaultParagraphStyle;
			bolds = 0;
			italics = 0;
			underLines = 0;
			fonts = new Stack();
		}

		void IHtmlParserSite.FindOpeningTag(string tagName, Hashtable attributes)
		{
			// Tags without a registered handler are ignored.
			if( tagHandlers.Contains(tagName) )
			{
				((TagHandlers)tagHandlers[tagName]).OpenTag(attributes);
			}
		}

		void IHtmlParserSite.FindClosingTag(string tagName)
		{
			if( tagHandlers.Contains(tagName) )
			{
				((TagHandlers)tagHandlers[tagName]).CloseTag();
			}
		}

		void IHtmlParserSite.FindText(string text)
		{
			// The style is captured when the text arrives, so later tags do not change it.
			AddFragment(text, CurrentStyle);
		}
		
		private Drawing.FontStyleMode GetFontStyle(int mode, Drawing.FontStyleMode defaultStyleMode)
		{
			if( mode > 0 )
			{
				return GarteTo.Framework.Drawing.FontStyleMode.On;
			}
			else if( mode < 0 )
			{
				return GarteTo.Framework.Drawing.FontStyleMode.Off;
			}
			else
			{
				return defaultStyleMode;
			}
		}

		void IHtmlParserSite.Parsed()
		{
		}
	}
}
