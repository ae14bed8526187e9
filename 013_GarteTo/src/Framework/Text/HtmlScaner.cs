/*
 * Splits a character buffer of HTML-like markup into tokens, one per Scan call. The isInTag flag
 * switches between text mode (text, with comments skipped) and tag mode (tag names, identifiers,
 * '=' and values). Position and mode from before the last Scan are kept, so BackStep allows one
 * token of lookahead. Text tokens have whitespace collapsed and character entities replaced.
 * isBlankInPreviousText carries state across calls so that a space ending one text token drops the
 * leading space of the next.
 */
using System;
using System.Text;

namespace GarteTo.Framework.Text
{
	[ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class HtmlScaner
	{
		/// <summary>
		/// length is clamped to the buffer, for example a 10-character buffer with length 20 scans
		/// 10 characters; the buffer itself is kept and read directly.
		/// </summary>
		public HtmlScaner(char[] buffer, int length )
		{
			this.buffer = buffer;
			if (buffer.Length < length)
			{
				this.length = buffer.Length;
			}
			else
			{
				this.length = length;
			}
			Reset();
		}

		public HtmlScaner(char[] buffer): this(buffer, buffer.Length)
		{
		}

		public void Reset()
		{
			position = 0;
			isInTag = false;
			oldPosition = 0;
			oldIsInTag = false;
		}

		/// <summary>
		/// Gets the current position in the buffer.
		/// </summary>
		public int Position
		{
			get { return position; }
		}

		/// <summary>
		/// Parse next lecsem.
		/// </summary>
		/// <param name="lexeme">Parsed string.</param>
		/// <returns>Type of lexeme.</returns>
		public HtmlToken Scan(out string lexeme)
		{
			// Saved for BackStep. Nested Scan calls made when a tag opens or closes save again, so
			// BackStep returns to the start of the token actually returned.
			oldPosition = position;
			oldIsInTag = isInTag;

			StringBuilder lexemeBuilder = new StringBuilder();

			HtmlToken htmlToken = HtmlToken.EndOfText;
			if (position < length)
			{
				if (isInTag)
				{
					htmlToken = InTagScan(lexemeBuilder);
				}
				else
				{
					htmlToken = OutTagScan(lexemeBuilder);
				}
			}

			lexeme = lexemeBuilder.ToString();
			if (
				htmlToken == HtmlToken.OpeningTag ||
				htmlToken == HtmlToken.ClosingTag ||
				htmlToken == HtmlToken.Identificator)
			{
				// Tag names and identifiers are uppercased; text and values keep their case.
				lexeme = lexeme.ToUpper();
			}
			return htmlToken;
		}

		/// <summary>
		/// Return to previous lexem.
		/// </summary>
		public void BackStep()
		{
			position = oldPosition;
			isInTag = oldIsInTag;
		}

		/// <summary>
		/// Parse word (Identificatore and Value).
		/// </summary>
		/// <param name="lexeme">Out of string.</param>
		private void WordParse(StringBuilder lexeme)
		{
			// Stops at whitespace, '=', '<', '>', '/' or the end, and may append nothing.
			while (position < length &&
				buffer[position] != ' ' &&
				buffer[position] != '\n' &&
				buffer[position] != '\r' &&
				buffer[position] != '\t' &&
				buffer[position] != '=' &&
				buffer[position] != '>' &&
				buffer[position] != '<' &&
				buffer[position] != '/')
			{
				lexeme.Append(buffer[position++]);
			}
		}

		/// <summary>
		/// Scan lexemes in the tag.
		/// </summary>
		/// <param name="lexeme"></param>
		/// <returns></returns>
		private HtmlToken InTagScan(StringBuilder lexeme)
		{
			HtmlToken htmlToken = HtmlToken.EndOfText;
			if (buffer[position] == '<')
			{
				position++;

                // A character after '<' exists here because OutTagScan enters tag mode only when
                // position < length - 1. A closing tag reads its name, skips through '>' and
                // returns to text mode.
                if (buffer[position] == '/')
                {
                    htmlToken = HtmlToken.ClosingTag;
                    position++;
                    WordParse(lexeme);
                    do
                    {
                        if (position >= length)
                        {
                            break;
                        }
                    }
                    while (buffer[position++] != '>');
                    isInTag = false;
                }
                else
                {
                    htmlToken = HtmlToken.OpeningTag;
                    WordParse(lexeme);
                    // The do-while consumes exactly the one space found after the tag name.
                    if (position < length && buffer[position] == ' ')
                    {
                        do
                        {
                            if (position >= length)
                            {
                                break;
                            }
                        }
                        while (buffer[position++] != ' ');
                    }
                    // A '/' right after the name or that space, as in "<br />", skips through '>'
                    // and leaves tag mode; the result is a single OpeningTag with no closing
                    // token.
                    if (position < length && buffer[position] == '/')
                    {
                        do
                        {
                            if (position >= length)
                            {
                                break;
                            }
                        }
                        while (buffer[position++] != '>');

                        isInTag = false;
                    }
                }
			}
			else
			{
				// Whitespace and stray '/' inside a tag are skipped, so the "/" in "<img src=x />"
				// yields no token.
				while (position < length &&
					(buffer[position] == ' ' ||
					buffer[position] == '/' ||
					buffer[position] == '\n' ||
					buffer[position] == '\r' ||
					buffer[position] == '\t'))
				{
					position ++;
				}
				if (length > position)
				{
					if (buffer[position] == '>')
					{
						// '>' is never a token of its own: tag mode ends, and the next token is
						// scanned in text mode and returned.
						position++;
						isInTag = false;
						string outStr = String.Empty;
						htmlToken = Scan(out outStr);
						lexeme.Append(outStr);
					}
					else if (buffer[position] == '=')
					{
						lexeme.Append(buffer[position++]);
						htmlToken = HtmlToken.Equality;
					}
					else if (char.IsLetter(buffer[position]))
					{
						WordParse(lexeme);
						htmlToken = HtmlToken.Identificator;
					}
					else
					{
						char stopChar = buffer[position];
						if (stopChar == '\'' || stopChar == '"')
						{
							// A quoted value excludes its quotes. If it is unterminated, it runs
							// to the end of the buffer and position ends past length, which ends
							// scanning.
							position++;
							while(position < length && buffer[position] != stopChar)
							{
								lexeme.Append(buffer[position++]);
							}
							position++;
						}
						else
						{
							WordParse(lexeme);
						}
						htmlToken = HtmlToken.Value;
					}
				}
			}
			return htmlToken;
		}

		/// <summary>
		/// Scan lexemes out the tag.
		/// </summary>
		/// <param name="lexeme"></param>
		/// <returns></returns>
		private HtmlToken OutTagScan(StringBuilder lexeme)
		{
			HtmlToken htmlToken = HtmlToken.Text;
			while (position < length)
			{
				// Comment
                if (buffer[position] == '<' && position < length - 4 && buffer[position + 1] == '!' && buffer[position + 2] == '-' && buffer[position + 3] == '-')
                {
					while (position < length - 3 && 
						!(buffer[position] == '-' && buffer[position + 1] == '-' && buffer[position + 2] == '>'))
					{
						position++;
					}
					position += 3;
                }
                else if (buffer[position] == '<')
                {
					// A '<' that starts a text token opens a tag when followed by a letter or '/';
					// otherwise it is kept as literal text. A '<' after text ends the text token,
					// and the tag is scanned on the next call.
					if (lexeme.Length == 0)
					{
						if (position < length - 1)
						{
							if (char.IsLetter(buffer[position+1]) || buffer[position+1] == '/')
							{
								isInTag = true;
								string outStr = String.Empty;
								htmlToken = Scan(out outStr);
								lexeme.Append(outStr);
								break; // while (position < length)...
							}
						}
						lexeme.Append(buffer[position++]);
					}
					else
					{
						break; // while (position < length)...
					}
                }
                else
                {
                    do
                    {
                        lexeme.Append(buffer[position++]);
                    }
                    while (position < length && (buffer[position] != '<'));
                }
			}
			
			// Tokens returned by the nested Scan were already prepared.
			if (htmlToken == HtmlToken.Text)
			{
				TextPrepare(lexeme);
			}
			return htmlToken;
		}

        private bool IsSplitChar(char c)
        {
            return (c == ' ' || c == '\n' || c == '\r' || c == '\t');
        }

        private void RemoveSplitChar(StringBuilder str, int startIndex)
        {
            int index = startIndex;
            while (index < str.Length && IsSplitChar(str[index]))
            {
                index++;
            }
            str.Remove(startIndex, index - startIndex);
        }

        /// <summary>
        /// The entity name ends at ';', whitespace, '&amp;' or the end. For "&amp;amp;x", sc is
        /// "AMP"; "&amp;amp" is removed, then ';', and '&amp;' is inserted, giving "&amp;x".
        /// Numeric forms such as "&amp;#169;" are parsed as decimal and reduced modulo 0xffff to
        /// fit a char; unknown names are left untouched.
        /// </summary>
        private void ReplaceSpecialCharacter(StringBuilder str, int startIndex)
        {
            if (str[startIndex] == '&')
            {
                int endIndex = startIndex + 1;
                while (endIndex < str.Length && str[endIndex] != ';' && !IsSplitChar(str[endIndex]) && str[endIndex] != '&')
                {
                    endIndex++;
                }
                
                string sc = str.ToString(startIndex + 1, endIndex - startIndex - 1).ToUpper();
                char newChar = '\0';
                if (sc.Length > 0 && sc[0] == '#')
                {
                    int scIndex = 1;
                    while (scIndex < sc.Length && char.IsDigit(sc[scIndex]))
                    {
                        scIndex++;
                    }
                    if (scIndex > 1)
                    {
                        int charValue = int.Parse(sc.Substring(1, scIndex - 1));
                        newChar = (char) (charValue % 0xffff);
                    }
                }
                else
                {
                    switch (sc)
                    {
                        case "AMP":
                            newChar = '&';
                            break;
                        case "LT":
                            newChar = '<';
                            break;
                        case "GT":
                        case "RT":
                            newChar = '>';
                            break;
                        case "COPY":
                            newChar = '©';
                            break;
                        case "NBSP":
                            newChar = ' ';
                            break;
                        case "SHY":
                            newChar = '-';
                            break;
                        default:
                            return;
                    }
                }
                str.Remove(startIndex, sc.Length + 1);
                if (startIndex < str.Length && str[startIndex] == ';')
                {
                    str.Remove(startIndex, 1);
                }
                str.Insert(startIndex, newChar);
            }
        }

        /// <summary>
        /// Removes '\r' and turns each run of other whitespace into one space while keeping '\n';
        /// for example "a \t b" becomes "a b" and "a \nb" stays "a \nb".
        /// </summary>
        private void TextPrepare(StringBuilder lexeme)
		{
			int i = 0;
            lexeme.Replace("\r", "");
            bool isBlank = false;
            while (i < lexeme.Length)
            {
                if (char.IsWhiteSpace(lexeme[i]) || lexeme[i] == '\t')
                {
                    if (lexeme[i] != '\n')
                    {
                        lexeme.Remove(i, 1);
                        isBlank = true;
                        continue;
                    }
                }
                if (isBlank)
                {
                    lexeme.Insert(i, ' ');
                }
                isBlank = false;
                i++;
            }
            if (isBlank)
            {
                lexeme.Insert(i, ' ');
            }

            // If the previous text token ended in a space, a leading space here is dropped, so "a
            // <b> b" yields "a " and then "b". The flag is then set from this token's last
            // character, and an empty token clears it.
            if (lexeme.Length > 0 && lexeme[0] == ' ' && this.isBlankInPreviousText)
            {
                lexeme.Remove(0, 1);
            }
            
            this.isBlankInPreviousText = false;
            if (lexeme.Length > 0)
            {
                this.isBlankInPreviousText = (lexeme[lexeme.Length - 1] == ' ');
            }

            // Entities are decoded after whitespace collapsing. i then steps past each inserted
            // character, so an output '&' is not decoded again.
            i = 0;
            while (i < lexeme.Length)
            {
                if (lexeme[i] == '&')
                {
                    ReplaceSpecialCharacter(lexeme, i);
                }
                i++;
            }
		}

		private char[] buffer;
		private int length;
		private bool isInTag;
		private int position;
		private int oldPosition;
		private bool oldIsInTag;
        private bool isBlankInPreviousText;
    }
}
