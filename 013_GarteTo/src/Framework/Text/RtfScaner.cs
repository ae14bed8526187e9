/*
 * A lexer over a character buffer holding RTF text. Each Scan call first skips any {\* ...}
 * groups. It then returns one token (a brace, a semicolon, a control word, an escaped character or
 * a run of plain text) with its lexeme. Control words and \' hex escapes also return a numeric
 * parameter, or int.MinValue when there is none. Control words map to RtfToken values through a
 * table filled by the constructor, and unknown words come back as Unknow. The read position is the
 * only state kept between calls: BackStep returns it to where the last Scan began, and Reset
 * returns it to the start.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Text
{
	/// <summary>
	/// Read an RTF string from a buffer.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class RtfScaner
	{
		/// <summary>
		/// Initialize a new instance of the RtfScaner class.
		/// </summary>
		/// <param name="buffer">Buffer containing the RTF string.</param>
		/// <param name="length">Length of the RTF string.</param>
		public RtfScaner(char[] buffer, int length)
		{
			this.buffer = buffer;
			// Length is clamped to the array size, so a larger count never makes the scanner read
			// past the buffer.
			if (buffer.Length < length)
				this.length = buffer.Length;
			else
				this.length = length;

			// Both must run before any Scan, because the token table stays empty until Init fills
			// it.
			Reset();
			Init();
		}

		/// <summary>
		/// Initialize a new instance of the RtfScaner class.
		/// </summary>
		/// <param name="buffer">Buffer containing the RTF string.</param>
		public RtfScaner(char[] buffer) : this(buffer, buffer.Length) {}

		/// <summary></summary>
		public int NotActualNumberValue {get {return int.MinValue;}}

		/// <summary>
		/// Get a current position.
		/// </summary>
		public int Position {get {return position;}}

		/// <summary>
		/// Index of the next unread character; it stays within [0, length].
		/// </summary>
		private int position;
		private char[] buffer;
		private int length;
		/// <summary>
		/// Where the last Scan started. Only one step back is kept, so two BackStep calls in a row
		/// return to the same place.
		/// </summary>
		private int oldPosition;

		/// <summary>
		/// Maps control words to RtfToken values; lookups are case-sensitive because the string
		/// keys are compared ordinally.
		/// </summary>
		private Hashtable tokens = new Hashtable();

		#region private methods ...
		private void Init()
		{
			tokens["stylesheet"] = RtfToken.Stylesheet;
			tokens["cb"] = RtfToken.Cb;
			tokens["cf"] = RtfToken.Cf;
			tokens["highlight"] = RtfToken.Highlight;
			tokens["i"] = RtfToken.I;
			tokens["b"] = RtfToken.B;
			tokens["ul"] = RtfToken.Ul;
			tokens["ulnone"] = RtfToken.Ulnone;
			tokens["fonttbl"] = RtfToken.Fonttbl;
			tokens["fnil"] = RtfToken.Fnil;
			tokens["froman"] = RtfToken.Froman;
			tokens["fswiss"] = RtfToken.Fswiss;
			tokens["fmodern"] = RtfToken.Fmodern;
			tokens["fscript"] = RtfToken.Fscript;
			tokens["fdecor"] = RtfToken.Fdecor;
			tokens["ftech"] = RtfToken.Ftech;
			tokens["fbidi"] = RtfToken.Fbidi;
			tokens["fdeff"] = RtfToken.Fdeff;
			tokens["colortbl"] = RtfToken.Colortbl;
			tokens["red"] = RtfToken.Red;
			tokens["green"] = RtfToken.Green;
			tokens["blue"] = RtfToken.Blue;
			tokens["rtf"] = RtfToken.Rtf;
			tokens["tab"] = RtfToken.Tab;
			tokens["fs"] = RtfToken.Fs;
			tokens["f"] = RtfToken.F;
			tokens["sl"] = RtfToken.Sl;
			tokens["sa"] = RtfToken.Sa;
			tokens["sb"] = RtfToken.Sb;
			tokens["slmult"] = RtfToken.Slmult;
			tokens["ql"] = RtfToken.Ql;
			tokens["qr"] = RtfToken.Qr;
			tokens["qc"] = RtfToken.Qc;
			tokens["qj"] = RtfToken.Qj;
			tokens["fi"] = RtfToken.Fi;
			tokens["li"] = RtfToken.Li;
			tokens["ri"] = RtfToken.Ri;
			tokens["line"] = RtfToken.Line;
			tokens["info"] = RtfToken.Info;
			tokens["stylesheet"] = RtfToken.Stylesheet;
			tokens["par"] = RtfToken.Par;
			tokens["pard"] = RtfToken.Pard;
			tokens["ansicpg"] = RtfToken.Ansicpg;
			tokens["u"] = RtfToken.U;
			tokens["'"] = RtfToken.AnsiSymbol;
		}

		private RtfToken GetToken(string lexeme)
		{
			// Any word not in the table, including an empty one, yields Unknow.
			if (tokens.Contains(lexeme))
				return (RtfToken)tokens[lexeme];
			else
				return RtfToken.Unknow;
		}

		private bool IsSpecialChar(char character)
		{
			switch (character)
			{
				case '{':
				case '}':
				case '\\':
					return true;
			}

			return false;
		}

		private bool IsSplitter(char character)
		{
			// These whitespace characters end a control word, and one of them directly after a
			// control word is consumed as its delimiter.
			return character == ' ' || character == '\n' || character == '\r' || character == '\t';
		}

		private bool IsHexDigit(char character)
		{
			string hexLetter = "abcdefABCDEF";
			return Char.IsDigit(character) || hexLetter.IndexOf(character) != -1;
		}

		/// <summary>
		/// Called with the position just past a backslash that is not followed by a brace or a
		/// backslash.
		/// </summary>
		private RtfToken ScanTag(StringBuilder lex, out int number)
		{
			number = NotActualNumberValue;
			RtfToken result = RtfToken.Unknow;

			if (position < length)
			{
				if (buffer[position] != '\'')
				{
					// The control word is the run of characters up to a digit, whitespace, brace,
					// backslash, ';' or '-'.
					while(position < length &&
						!Char.IsDigit(buffer[position]) &&
						!IsSplitter(buffer[position]) &&
						!IsSpecialChar(buffer[position]) &&
						buffer[position] != ';' &&
						buffer[position] != '-')
					{
						lex.Append(buffer[position++]);
					}

					result = GetToken(lex.ToString());

					// A minus sign is consumed but not added to the lexeme, so \li-360 yields
					// lexeme "li360", token Li and number -360.
					bool negative = position < length && buffer[position] == '-';
					if (negative)
						position++;

					int start = lex.Length;

					while(position < length && Char.IsDigit(buffer[position]))
					{
						lex.Append(buffer[position++]);
					}

					//tag delimiter skip
					if (position < length && IsSplitter(buffer[position]))
						position++;

					// For "\fs24 Hello" this gives lexeme "fs24", token Fs and number 24, and
					// leaves the position at 'H' past the delimiter space. A word without digits
					// keeps the number at int.MinValue.
					string value = lex.ToString(start, lex.Length - start);

					// Any tag values length must be not greater 8.
					if (value.Length > 8)
						value = value.Substring(0, 8);

					if (value.Length > 0)
						number = negative ? -Int32.Parse(value) : Int32.Parse(value);
				}
				else
				{
					// \'e9 gives token AnsiSymbol, lexeme "'e9" and number 233. At most two hex
					// digits are read, and with none the number stays at int.MinValue.
					result = RtfToken.AnsiSymbol;
					lex.Append(buffer[position++]);

					int s = position;

					while (position < length && IsHexDigit(buffer[position]) && position - s < 2)
						lex.Append(buffer[position++]);

					string value;
					value = lex.ToString(1, lex.Length - 1);

					// Any value string length must be not greater 8.
					if (value.Length > 8) value = value.Substring(0, 8);

					if (value.Length > 0)
						number = Int32.Parse(value, NumberStyles.HexNumber);
				}
			}

			return result;
		}

		private void ScanText(StringBuilder lex)
		{
			// A plain text run continues until a brace, backslash or ';', so spaces are kept
			// inside it.
			while (position < length &&
				!IsSpecialChar(buffer[position]) &&
				buffer[position] != ';')
			{
				lex.Append(buffer[position++]);
			}

			// Line breaks are dropped from the text lexeme, so "ab\r\ncd" becomes "abcd".
			lex.Replace("\n", "").Replace("\r", "");
		}
		#endregion

		#region public methods ...
		/// <summary>
		/// Backstep to last lexem.
		/// </summary>
		public void BackStep()
		{
			position = oldPosition;
		}

		/// <summary>
		/// Reset scaner to start position.
		/// </summary>
		public void Reset()
		{
			position = 0;
			oldPosition = 0;
		}

		/// <summary>
		/// Recognize next lexem.
		/// </summary>
		/// <param name="lexeme">Output string lexeme.</param>
		/// <param name="number">Output number.</param>
		/// <returns>Rtf token.</returns>
		public RtfToken Scan(out string lexeme, out int number)
		{
			// Saved before anything is consumed, so BackStep also undoes any skipped {\* groups.
			oldPosition = position;
			number = NotActualNumberValue;
			RtfToken token = RtfToken.EndOfText;
			StringBuilder lex = new StringBuilder();

			bool repeat = true;
			// Repeats so that several {\* groups in a row are all skipped before a token is read.
			// The brace count tracks nesting, and an unclosed group consumes the rest of the
			// buffer.
			while (repeat)
			{
				repeat = false;

				// skip unknown constructions
				if (position + 3 < length &&
					buffer[position] == '{' &&
					buffer[position + 1] == '\\' &&
					buffer[position + 2] == '*' &&
					buffer[position + 3] == '\\')
				{
					int brakets = 1;
					position += 4;
					
					while (brakets > 0 && position < length)
					{
						repeat = true;

						if (buffer[position] == '{')
							brakets++;
						else if (buffer[position] == '}')
							brakets--;
						position++;
					}
				}
			}


			// At the end of the buffer the token stays EndOfText, with an empty lexeme and the
			// sentinel number.
			if (position < length)
				switch (buffer[position])
				{
					case '{':
						token = RtfToken.OpeningBraket;
						lex.Append(buffer[position++]);
						break;

					case '}':
						token = RtfToken.ClosingBraket;
						lex.Append(buffer[position++]);
						break;

					case '\\':
						position++;
						// An escaped brace or backslash comes back as Text holding just that
						// character, so \{ gives "{".
						if (position < length && IsSpecialChar(buffer[position]))
						{
							lex.Append(buffer[position++]);
							token = RtfToken.Text;
						}
						else
							token = ScanTag(lex, out number);
						break;

					case ';':
						token = RtfToken.Semicolon;
						lex.Append(buffer[position++]);
						break;

					// '|' is handled like any other character and starts a text run.
					case '|':
					default:
						token = RtfToken.Text;
						ScanText(lex);
						break;
				}
			
			lexeme = lex.ToString();
			return token;
		}
		#endregion
	}
}
