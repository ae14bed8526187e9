using System;

using System.Collections;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;

using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Text
{
	/// <summary>
	/// This class is a simple reader of RTF.
	/// </summary>
	/// <remarks>
	/// This class supports the simple RTF commands - string decoration 
	/// and layout formatting.<p>
	/// Supported commands:
	/// <ul>
	/// <li>\par   - new paragraph;</li>
	/// <li>\pard  - restore default paragraph settings;</li>
	/// <li>\ql    - left align; </li>
	/// <li>\qr    - right align; </li>
	/// <li>\qc    - center; </li>
	/// <li>\qj    - justify; </li>
	/// <li>\fi    - first line indent; </li>
	/// <li>\li    - left indent; </li>
	/// <li>\ri    - right indent; </li>
	/// <li>\sa    - space after; </li>
	/// <li>\sb    - space before; </li>
	/// <li>\sl    - space between lines in paragraph; </li>
	/// <li>\f	   - font family; </li>
	/// <li>\fs    - font size; </li>
	/// <li>\tab   - tab symbol;</li>
	/// <li>\line  - line break;</li>
	/// <li>\colortbl - color table;</li>
	/// <li>\fonttbl  - text font table;</li>
	/// <li>\ul    - underline text; </li>
	/// <li>\ulnone- remove underline; </li>
	/// <li>\b     - bold; </li>
	/// <li>\i     - italic; </li>
	/// <li>\cb    - background color; </li>
	/// <li>\cf    - foreground color; </li>
	/// <li>\highlight - background color; </li>
	/// <li>\ansicpg - code page of the symbols.</li>
	/// </ul>
	/// </remarks>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class RtfReader : FormattedTextReader
	{
		private readonly static Color defaultTextColor = Color.Black;
		private readonly static Color defaultBackgroundColor = Color.FromArgb(0, Color.White);
		private const string defaultFontName = "Times New Roman";
		private const int defaultFontSize = 12;
		private const int defaultCodePage = 1252;
 
		/// <summary>
		/// Set by \ansicpg. AppendText does not reset it, so a code page from one call carries into
		/// the next.
		/// </summary>
		private int codePage = 1252;
		private RtfScaner scaner = null;
		private IFormattedText formattedText = null;
		private ArrayList colorsTable = null;
		private Hashtable fontsTable = null;
		private TextStyle currentTextStyle = null;
		private PStyle currentParagraphStyle;
		/// <summary>
		/// Each '{' pushes a copy of the current text style and each '}' pops it back, so
		/// formatting set inside a group ends with the group.
		/// </summary>
		private ArrayList styleStack = new ArrayList();

		/// <summary>
		/// Uses font 0 from the font table when it is defined, otherwise Times New Roman at 12
		/// points. The colours are black on transparent, with bold, italic and underline off.
		/// </summary>
		private TextStyle GetDefaultTextStyle()
		{
			string font = fontsTable != null && fontsTable.ContainsKey(0) ? 
				(string)fontsTable[0] : defaultFontName;
			// Если RTF-текст короткий и разбит на разные строки по размеру окна редактора
			// то RichTextBox может вставлять в каждую строку \f0 сначала. При этом
			// если в FontsTable есть нужный шрифт, то он выбирается системой. А так как мы
			// не читаем \f0, то шрифт не меняется и мы выводим неправильный шрифт.
			FontDescriptor newFont = new FontDescriptor(
				font, defaultFontSize, 
				FontStyleMode.Off, FontStyleMode.Off, FontStyleMode.Off);
			
			return new TextStyle(newFont, defaultTextColor, defaultBackgroundColor );
		}

		/// <summary>
		/// The index is 1-based: 1 gives Black and 16 gives LightGray. Zero or an out-of-range
		/// index gives the transparent default.
		/// </summary>
		private Color GetHighlightColor( int index )
		{
			index--;
			if( index >= 0 && index < backColors.Length )
				return backColors[index];

			return defaultBackgroundColor;
		}

		//==============================================================================
		private static Color[] backColors = new Color[]
		{
			Color.Black,
			Color.Blue,
			Color.Cyan,
			Color.Green,
			Color.Magenta,
			Color.Red,
			Color.Yellow,
			Color.White,
			Color.DarkBlue,
			Color.DarkCyan,
			Color.DarkGreen,
			Color.DarkMagenta, 
			Color.DarkRed,
			Color.Brown,
			Color.DarkGray,
			Color.LightGray
		};

		/// <summary>
		/// Appends the text to the formatting.
		/// </summary>
		/// <param name="formattedText">Formatting where the text appends.</param>
		/// <param name="text">Text.</param>
		override public void AppendText(IFormattedText formattedText, string text)
		{
			// Reset before parsing so the first text of every call opens a new paragraph.
			isParagraphExist = false;
			try
			{
				// Built while fontsTable is still null, because the finally block clears it. So
				// the starting font is always Times New Roman; font 0 from the table applies only
				// after \pard or a pop on an empty stack.
				currentTextStyle = this.GetDefaultTextStyle();
				currentParagraphStyle = PStyle.GetDefault();
				colorsTable = new ArrayList();
				fontsTable = new Hashtable();
				// A null text throws here, before anything is added to formattedText.
				scaner = new RtfScaner(text.ToCharArray());
				this.formattedText = formattedText;
				textFragment = new StringBuilder();
				commandsTable = new Hashtable();
				CommandsTableInit();
                
				RtfParse();
			}
			finally
			{
				// Runs even when parsing throws, so the reader keeps no reference to the caller's
				// IFormattedText.
				colorsTable = null;
				fontsTable = null;
				scaner = null;
				this.formattedText = null;
				textFragment = null;
				commandsTable = null;
				currentTextStyle = null;
			}
		}

		/// <summary>
		/// An index missing from the font table gives Times New Roman.
		/// </summary>
		private string GetFontName(int index)
		{
			if (fontsTable.Contains(index))
				return (string)fontsTable[index];
			else
				return defaultFontName;
		}

		/// <summary>
		/// Index 0 always yields the default. Entry 0 is the empty colour before the first ';'.
		/// With {\colortbl ;\red255\green0\blue0;}, \cf1 is red and \cf0 is the default.
		/// </summary>
		private Color GetColor(int index, Color defaultColor)
		{
			if (index > 0 && index < colorsTable.Count)
				return (Color)colorsTable[index];
			else
				return defaultColor;
		}

		/// <summary>
		/// Stops when the outermost group closes or at the end of text. If the first token is not
		/// '{', level stays 0 and only that token is read. Anything after the outer closing brace
		/// is ignored.
		/// </summary>
		private void RtfParse()
		{
			string lexeme = "";
			int num = 0;
			int level = 0;
			RtfToken token = RtfToken.EndOfText; 
	
			do
			{
				token = scaner.Scan(out lexeme, out num);
				
				// Pending text is flushed before the style changes, so it keeps the style it was
				// written in.
				if (token == RtfToken.OpeningBraket)
				{
					AddFragment();
					PushStyle();
					level++;
				}
				else if (token == RtfToken.ClosingBraket)
				{
					AddFragment();
					PopStyle();
					level--;
				}
				else if (commandsTable.Contains(token))
				{
					RtfCommandHandler handler = (RtfCommandHandler)commandsTable[token];
					// Tokens without a handler are skipped.
					handler(lexeme, num);
				}
			}
			while( level != 0 && token != RtfToken.EndOfText );

			// чтобы последний фрагмент текста добавился в formattedText.
			AddFragment();
		}

		private delegate void RtfCommandHandler(string lexeme, int number);
		//==============================================================================
		/// <remarks> 
		///  We assume text of next view: 
		///  {\fonttbl{\f0\fnil\fcharset1 Times New Roman;}{\f1\fswiss 
		///  \fprq2\fcharset1 Tahoma;}}
		/// </remarks>	
		/// <summary> 
		/// We read the table of fonts.
		/// Beginning of the border we have already read. 
		/// </summary>
		private void ParseFontsTable()
		{
			string lexeme = "";
			int num = 0;
			RtfToken token = RtfToken.EndOfText;
			// Starts at 1 to count the group whose '{' RtfParse has already read.
			int level = 1;
			int fontIndex = -1;

			do
			{
				token = scaner.Scan(out lexeme, out num);

				switch (token)
				{
					case RtfToken.OpeningBraket:
						level++;
						break;
					case RtfToken.ClosingBraket:
						level--;
						// Cleared at each '}' so text outside a {\fN ...} entry is not recorded as
						// a font name.
						fontIndex = -1;
						break;
					case RtfToken.F:
						fontIndex = num;
						break;
					case RtfToken.Text:
						// Text becomes the name of the last \fN seen; a repeated index keeps the
						// later name.
						if (fontIndex >= 0)
						{
							if (fontsTable.Contains(fontIndex))
								fontsTable[fontIndex] = lexeme;
							else
								fontsTable.Add(fontIndex, lexeme);
						}
						break;
				}
			}
			while( level != 0 && token != RtfToken.EndOfText );
			// Returns the group's closing brace to the scanner, so RtfParse reads it and pops the
			// style pushed at the matching '{'.
			scaner.BackStep();
		}

		//==============================================================================
		/// <remarks> 
		///	 We assume text of the header; 
		///	 we're using in management of cursor throws. 
		///	 We don't supporte.
		/// </remarks> 
		/// <summary> 
		/// Beginning of the border we have already read. 
		/// </summary> 
		private void ParseInfo()
		{
			string lexeme = "";
			int num = 0;
			RtfToken token = RtfToken.EndOfText;
			// Skips everything up to and including the closing brace of the current group,
			// counting nested groups.
			int level = 1;

			do
			{
				token = scaner.Scan(out lexeme, out num);

				switch (token)
				{
					case RtfToken.OpeningBraket:
						level++;
						break;
					case RtfToken.ClosingBraket:
						level--;
						break;
				}
			} while (level != 0 && token != RtfToken.EndOfText);
		}

		//==============================================================================
		/// <remarks> 
		///	We assume text of next view: 
		///	{\colortbl ;\red0\green0\blue0;\red0\green0\blue255; ...} 
		/// </remarks> 
		/// <summary> 
		///	We read the table of colors. 
		///	Beginning of the border we have already read. 
		/// </summary> 
		private void ParseColorsTable()
		{
			string lexeme = "";
			int num = 0;
			RtfToken token = RtfToken.EndOfText;
			int level = 1;

			// Components reset to 255 after each ';', so a component missing from an entry stays
			// 255. For example, "\red0;" becomes (0, 255, 255).
			int red = 255, green = 255, blue = 255;

			do
			{
				token = scaner.Scan(out lexeme, out num);

				switch (token)
				{
					case RtfToken.OpeningBraket:
						level++;
						break;
					case RtfToken.ClosingBraket:
						level--;
						break;
					case RtfToken.Semicolon:
						colorsTable.Add(Color.FromArgb(red, green, blue));
						red = 255;
						green = 255;
						blue = 255;
						break;
					case RtfToken.Red:
						// Keeps the value in 0..255: 300 becomes 44 and -10 becomes 10.
						red = Math.Abs(num % 256);
						break;
					case RtfToken.Green:
						green = Math.Abs(num % 256);
						break;
					case RtfToken.Blue:
						blue = Math.Abs(num % 256);
						break;
				}
			} while (level != 0 && token != RtfToken.EndOfText);
			// Returns the closing brace so RtfParse pops the style for this group.
			scaner.BackStep();
		}

		//==============================================================================
		private void PushStyle()
		{
			// Stores a copy, so changes made inside the group do not alter the saved style.
			styleStack.Add(new TextStyle(currentTextStyle));
		}

		//==============================================================================
		private void PopStyle()
		{
			// More '}' than '{' falls back to the default style instead of failing.
			if (styleStack.Count > 0)
			{
				currentTextStyle = (TextStyle)styleStack[styleStack.Count - 1];
				styleStack.RemoveAt(styleStack.Count - 1);
			}
			else
			{
				currentTextStyle = this.GetDefaultTextStyle();
			}
		}

		private void AddText(string text)
		{
			textFragment.Append(text);
		}

		private void AddText(char symbol)
		{
			textFragment.Append(symbol);
		}

		private void AddFragment()
		{
			// An empty fragment adds nothing. The paragraph opens at the first text, with the
			// paragraph style current at that moment.
			if (textFragment.Length > 0)
			{
				if( !isParagraphExist )
					formattedText.AddParagraph(currentParagraphStyle.GetParagraphStyle());

				isParagraphExist = true;
				// Passes a copy so later changes to currentTextStyle do not reach text already
				// added.
				formattedText.AddText(textFragment.ToString(), new TextStyle(currentTextStyle));
				textFragment.Remove(0, textFragment.Length);
			}
		}

		private void AddFragmentAndParagraph()
		{
			// Unlike AddFragment, this opens a paragraph even with no pending text, so an empty
			// \par still yields an empty paragraph.
			if( !isParagraphExist )
				formattedText.AddParagraph(currentParagraphStyle.GetParagraphStyle());

			isParagraphExist = true;
			if (textFragment.Length > 0)
			{
				formattedText.AddText(textFragment.ToString(), new TextStyle(currentTextStyle));
				textFragment.Remove(0, textFragment.Length);
			}
		}

		/// <summary>
		/// A struct held in a field, so handlers change its members in place.
		/// </summary>
		internal struct PStyle
		{
			public ParagraphAlignment Alligment;
			public int FirstIndent;
			public int LeftIndent;
			public int RightIndent;
			public int TopIndent;
			public int BottomIndent;
			public int LineSpacing;

			/// <summary>
			/// The argument order is left, top, right, bottom, first, spacing. This differs from
			/// the field order but matches ParagraphStyle.
			/// </summary>
			public PStyle( ParagraphAlignment aligment, int leftIndent, int topIndent, int rightIndent, int bottomIndent, int firstIndent, int lineSpacing)
			{
				Alligment		= aligment;
				FirstIndent		= firstIndent;
				LeftIndent		= leftIndent;
				RightIndent		= rightIndent;
				TopIndent		= topIndent;
				BottomIndent	= bottomIndent;
				LineSpacing		= lineSpacing;
			}

			public ParagraphStyle GetParagraphStyle()
			{
				return new ParagraphStyle( 
					Alligment, 
					LeftIndent, 
					TopIndent, 
					RightIndent, 
					BottomIndent, 
					FirstIndent, 
					LineSpacing );
			}

			// По умолчанию параграф выровнен по левому краю, все отступы равны 0.
			public static PStyle GetDefault()
			{   
				return new PStyle(
					ParagraphAlignment.Left,
					0,
					0,
					0,
					0,
					0,
					0);
			}
		};

		private bool isParagraphExist = false;

		/// <summary>
		/// Text draws fragment by fragment. + Needless - We draw text of fragment or this is.
		/// We draw text only with the helping command beginningNewLine (\P)
		/// or command startNewParagraph (\PAR)
		/// </summary>
		private StringBuilder textFragment = null;

		private Hashtable commandsTable = null;

		private void CommandsTableInit()
		{
			// Add throws on a duplicate token, so each token has exactly one handler. A ';'
			// outside the tables is added as text.
			commandsTable.Clear();

			commandsTable.Add(RtfToken.Sl, new RtfCommandHandler(SlHandle));
			commandsTable.Add(RtfToken.Sa, new RtfCommandHandler(SaHandle));
			commandsTable.Add(RtfToken.Sb, new RtfCommandHandler(SbHandle));
			commandsTable.Add(RtfToken.Fi, new RtfCommandHandler(FiHandle));
			commandsTable.Add(RtfToken.Li, new RtfCommandHandler(LiHandle));
			commandsTable.Add(RtfToken.Ri, new RtfCommandHandler(RiHandle));
			commandsTable.Add(RtfToken.Ql, new RtfCommandHandler(QlHandle));
			commandsTable.Add(RtfToken.Qr, new RtfCommandHandler(QrHandle));
			commandsTable.Add(RtfToken.Qj, new RtfCommandHandler(QjHandle));
			commandsTable.Add(RtfToken.Qc, new RtfCommandHandler(QcHandle));
			commandsTable.Add(RtfToken.F, new RtfCommandHandler(FHandle));
			commandsTable.Add(RtfToken.Fs, new RtfCommandHandler(FsHandle));
			commandsTable.Add(RtfToken.Tab, new RtfCommandHandler(TabHandle));
			commandsTable.Add(RtfToken.Colortbl, new RtfCommandHandler(ColortblHandle));
			commandsTable.Add(RtfToken.Fonttbl, new RtfCommandHandler(FonttblHandle));
			commandsTable.Add(RtfToken.Ul, new RtfCommandHandler(UlHandle));
			commandsTable.Add(RtfToken.Ulnone, new RtfCommandHandler(UlnoneHandle));
			commandsTable.Add(RtfToken.B, new RtfCommandHandler(BHandle));
			commandsTable.Add(RtfToken.I, new RtfCommandHandler(IHandle));
			commandsTable.Add(RtfToken.Cb, new RtfCommandHandler(CbHandle));
			commandsTable.Add(RtfToken.Cf, new RtfCommandHandler(CfHandle));
			commandsTable.Add(RtfToken.Highlight, new RtfCommandHandler(HighlightHandle));
			commandsTable.Add(RtfToken.Stylesheet, new RtfCommandHandler(PassBlockHandle));
			commandsTable.Add(RtfToken.Ansicpg, new RtfCommandHandler(AnsicpgHandle));
			commandsTable.Add(RtfToken.U, new RtfCommandHandler(UHandle));
			commandsTable.Add(RtfToken.Par, new RtfCommandHandler(ParHandle));
			commandsTable.Add(RtfToken.Pard, new RtfCommandHandler(PardHandle));
			commandsTable.Add(RtfToken.AnsiSymbol, new RtfCommandHandler(AnsiSymbolHandle));
			commandsTable.Add(RtfToken.Line, new RtfCommandHandler(LineHandle));
			commandsTable.Add(RtfToken.Semicolon, new RtfCommandHandler(TextHandle));
			commandsTable.Add(RtfToken.Text, new RtfCommandHandler(TextHandle));
			commandsTable.Add(RtfToken.Info, new RtfCommandHandler(PassBlockHandle));
		}

		/// <remarks> By argument we receive the name of token and
		/// the support information. </remarks>
		/// <summary> This is barrier handler. </summary>
		private void PassBlockHandle(string lexeme, int number)
		{
			ParseInfo();
		}

		private void TextHandle(string lexeme, int number)
		{
			AddText(lexeme);
		}

		private void LineHandle(string lexeme, int number)
		{
			if( !isParagraphExist )
				formattedText.AddParagraph(currentParagraphStyle.GetParagraphStyle());

			isParagraphExist = true;
			formattedText.LineBreak( currentTextStyle );
		}

		/// <remarks> 
		///	We got number of symbol in hexadecimal. 
		///	This is number of symbol in code table, we need to know 
		///	last number in section Ansicpg when we meet \\znn. 
		/// </remarks>
		/// <summary> Recive index of character symbol. </summary>
		private void AnsiSymbolHandle(string lexeme, int number)
		{
			try
			{
				// The parameter is one byte in the current code page; in 1252, 0x41 gives 'A'. An
				// unknown code page falls back to 1252 and keeps it for the rest of the text.
				Encoding encoding = Encoding.GetEncoding(codePage);
					AddText(encoding.GetChars(new byte[]{(byte)number})[0]);
			}
			catch (Exception)
			{
				codePage = defaultCodePage;
				AddText( Encoding.GetEncoding(codePage).GetChars(new byte[]{(byte)number})[0] );
			}

		}

		private void AnsicpgHandle(string lexeme, int number)
		{
			codePage = number;
		}

		private void FonttblHandle(string lexeme, int number)
		{
			ParseFontsTable();
		}

		private void ColortblHandle(string lexeme, int number)
		{
			ParseColorsTable();
		}

		private void FHandle(string lexeme, int number)
		{
			AddFragment();
			currentTextStyle.Font.FamilyName = GetFontName(number);
		}

		private void CfHandle(string lexeme, int number)
		{
			AddFragment();
			currentTextStyle.TextColor = GetColor( number, defaultTextColor);
		}

		private void FsHandle(string lexeme, int number)
		{
			AddFragment();
			// \fs is in half-points: \fs24 gives 12 and \fs21 gives 10 by integer division. Zero
			// or a negative value gives 12.
			currentTextStyle.Font.Size = number > 0 ?  number / 2 : defaultFontSize;
		}

		private void CbHandle(string lexeme, int number)
		{
			AddFragment();
			currentTextStyle.BackgroundColor = defaultBackgroundColor;
		}

		private void HighlightHandle(string lexeme, int number)
		{
			AddFragment();
			currentTextStyle.BackgroundColor = defaultBackgroundColor;
		}

		private void UlHandle(string lexeme, int number)
		{
			AddFragment();
			currentTextStyle.Font.Underline = GetFontStyle( number != 0 );
		}

		private void UlnoneHandle(string lexeme, int number)
		{
			AddFragment();
			currentTextStyle.Font.Underline = FontStyleMode.Off;
		}

		private void UHandle(string lexeme, int number)
		{
			// Added to the pending fragment without a flush, because the style does not change.
			char letter =(char)number;
			AddText(letter);
		}

		private void IHandle(string lexeme, int number)
		{
			AddFragment();
			currentTextStyle.Font.Italic = GetFontStyle( number != 0 );
		}

		private void BHandle(string lexeme, int number)
		{
			AddFragment();
			currentTextStyle.Font.Bold = GetFontStyle( number != 0 );
		}

		private void ParHandle(string lexeme, int number)
		{
			// Closes the current paragraph; the next text opens a new one with the paragraph style
			// current then.
			AddFragmentAndParagraph();
			isParagraphExist = false;
		}

		private void PardHandle(string lexeme, int number)
		{
			AddFragment();

			// Resets both the paragraph and the text style after flushing. The font now comes from
			// font table entry 0.
			isParagraphExist = false;
			currentParagraphStyle = PStyle.GetDefault();
			currentTextStyle = this.GetDefaultTextStyle();
		}

		private void QlHandle(string lexeme, int number)
		{
			// Alignment applies to the next paragraph opened. A paragraph already holding text
			// keeps its alignment.
			currentParagraphStyle.Alligment = ParagraphAlignment.Left;
		}

		private void QrHandle(string lexeme, int number)
		{
			currentParagraphStyle.Alligment = ParagraphAlignment.Right;
		}

		private void QcHandle(string lexeme, int number)
		{
			currentParagraphStyle.Alligment = ParagraphAlignment.Center;
		}

		private void QjHandle(string lexeme, int number)
		{
			currentParagraphStyle.Alligment = ParagraphAlignment.Justify;
		}

		private void FiHandle(string lexeme, int number)
		{
			currentParagraphStyle.FirstIndent = 0;
		}

		private void LiHandle(string lexeme, int number)
		{
			currentParagraphStyle.LeftIndent = 0;
		}

		private void RiHandle(string lexeme, int number)
		{
			currentParagraphStyle.RightIndent = 0;
		}

		private void SaHandle(string lexeme, int number)
		{
			currentParagraphStyle.TopIndent = 0;
		}

		private void SbHandle(string lexeme, int number)
		{
			currentParagraphStyle.BottomIndent = 0;
		}

		private void SlHandle(string lexeme, int number)
		{
			currentParagraphStyle.LineSpacing = 0;
		}

		private void TabHandle(string lexeme, int number)
		{
			AddText("\t");
		}

		private FontStyleMode GetFontStyle(bool mode)
		{
			return mode ? FontStyleMode.On : FontStyleMode.Off;
		}

		//==============================================================================
		/// <summary>
		/// Creates a new <b>RtReader</b> object.
		/// </summary>
		public RtfReader()
		{
		}
	}
}
