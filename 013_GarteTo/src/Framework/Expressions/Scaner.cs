/*
 * Turns an expression string into lexemes one at a time, on demand. Scan records where it started,
 * skips whitespace and reads one token. Back rewinds to that recorded start, which lets callers
 * peek one lexeme ahead. IsScaned uses this to report end of input without consuming anything.
 * Errors are raised through ExpressionExceptionBuilder with the position where scanning failed,
 * and the scanner is rewound before the throw.
 */
using System;

namespace GarteTo.Framework.Expressions
{
    /// <summary>
    /// Scans and decomposes the expression to a list of lexems.
    /// </summary>
    [ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Scaner
    {
        /// <summary>
        /// The source expression; it never changes after construction.
        /// </summary>
        private string text;
        /// <summary>
        /// Start of the most recent Scan, taken before whitespace is skipped; it is the only undo
        /// point, so Back can undo just one Scan.
        /// </summary>
        private int oldPosition;
        /// <summary>
        /// Index of the next unread character; it only moves forward, except through Back.
        /// </summary>
        private int position;

        /// <summary>
        /// Initializes a new instance of the <see cref="Scaner"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        public Scaner(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get { return text; }
        }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>The position.</value>
        public int Position
        {
            get { return position; }
        }

        /// <summary>
        /// Determines whether this instance is scanned.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is scanned; otherwise, <c>false</c>.
        /// </returns>
        public bool IsScaned()
        {
            // Peeks one lexeme and rewinds. Input that holds only whitespace counts as scanned,
            // because ScanLexeme returns ScanEnd after skipping it.
            Lexeme lexeme = Scan();
            bool isScaned = (lexeme.Token == Token.ScanEnd);
            Back();
            return isScaned;
        }

        /// <summary>
        /// Extract next lexem from an expression.
        /// </summary>
        /// <returns>A lexem that is extracted from an expression.</returns>
        public Lexeme Scan()
        {
            // Saves the start before any movement so Back and BackError return to just before the
            // whitespace ahead of this lexeme.
            oldPosition = Position;
            Lexeme lexeme = new Lexeme(Token.ScanEnd, "");
            if (position < Text.Length)
            {
                lexeme = ScanLexeme();
            }

            return lexeme;
        }

        /// <summary>
        /// Returns the position immediately after scanning a lexeme.
        /// </summary>
        public void Back()
        {
            position = oldPosition;
        }

        /// <summary>
        /// Skips spaces, newlines, carriage returns and tabs; other whitespace characters reach the
        /// default case and are rejected as invalid symbols.
        /// </summary>
        private void PassSplitters()
        {
            while (position < Text.Length && 
                (Text[position] == ' ' || Text[position] == '\n' || Text[position] == '\r' || Text[position] == '\t'))
            {
                position ++;
            }
        }

        /// <summary>
        /// Picks the token from the first non-whitespace character, moves position past it, and
        /// returns the covered text. Past the end it returns ScanEnd with empty text.
        /// </summary>
        private Lexeme ScanLexeme()
        {
            PassSplitters();
            string text = "";
            int startPosition = position;
            Token token = Token.ScanEnd;
            if (position < Text.Length)
            {
                switch (Text[position])
                {
                    case '+':
                        position ++;
                        token = Token.Plus;
                        break;
                    
                    case '-':
                        position++;
                        token = Token.Minus;
                        break;
                    
                    case '/':
                        position++;
                        token = Token.Divide;
                        break;

                    case '*':
                        position++;
                        token = Token.Multiply;
                        break;

                    case '&':
                        position++;
                        token = Token.Concat;
                        break;

                    // Two-character operators are matched greedily: "<=" gives LessEquals, while
                    // "<" followed by anything else gives Less and leaves that character unread.
                    case '<':
                        position++;
                        if (position < Text.Length && Text[position] == '=')
                        {
                            position++;
                            token = Token.LessEquals;
                        }
                        else
                        {
                            token = Token.Less;
                        }
                        break;

                    case '>':
                        position++;
                        if (position < Text.Length && Text[position] == '=')
                        {
                            position++;
                            token = Token.GreaterEquals;
                        }
                        else
                        {
                            token = Token.Greater;
                        }
                        break;

                    // A lone "!" is an error. The reported position is just after the "!", and the
                    // scanner is rewound to the start of this Scan.
                    case '!':
                        position++;
                        if (position < Text.Length && Text[position] == '=')
                        {
                            position++;
                            token = Token.NotEquals;
                        }
                        else
                        {
                           throw ExpressionExceptionBuilder.Expected(BackError(), "=");
                        }
                        break;

                    case '=':
                        position++;
                        token = Token.Equals;
                        break;

                    case '(':
                        position++;
                        token = Token.OpeningRoundBracket;
                        break;

                    case ')':
                        position++;
                        token = Token.ClosingRoundBracket;
                        break;

                    case '[':
                        position++;
                        token = Token.OpeningSquareBracket;
                        break;

                    case ']':
                        position++;
                        token = Token.ClosingSquareBracket;
                        break;

                    case '.':
                        position++;
                        token = Token.Dot;
                        break;

                    case ',':
                        position++;
                        token = Token.Comma;
                        break;

                    // Single and double quotes both open a string, which ends at the next
                    // identical quote; there is no escape, so "it's" works inside double quotes
                    // only.
                    case '"':
                    case '\'':
                        char cQuote = Text[position];
                        position++;
                        token = Token.String;
                        while (position < Text.Length && Text[position] != cQuote)
                        {
                            position++;
                        }
                        
                        // An unterminated string raises an error naming the missing quote
                        // character.
                        if (position >= Text.Length)
                        {
                            throw ExpressionExceptionBuilder.Expected(BackError(), cQuote.ToString());
                        }

                        //strings are always in '' or "" so [position] will be in the range of the string
                        position++;
                        break;

                    default:
                        // Identifiers may start with a letter, "_" or "$". This branch returns
                        // early because the $'...' form needs its text post-processed instead of
                        // taken raw.
                        if (char.IsLetter(Text[position]) || Text[position] == '_' || Text[position] == '$')
                        {
                            token = ScanIdentifer();
                            text = Text.Substring(startPosition, position - startPosition);
                            // Unquotes the $'...' form: for example $'it''s' becomes it''s after
                            // stripping, then it's after doubled quotes collapse. The
                            // closing-quote check covers input where the closing quote is missing.
                            if (text.Length > 2 && text.Substring(0, 2) == "$'")
                            {
                                text = text.Substring(2);
                                if (text[text.Length - 1] == '\'')
                                {
                                    text = text.Substring(0, text.Length - 1);
                                }

                                text = text.Replace("''", "'");
                            }
                            return new Lexeme(token, text);
                        }

                        // Numbers are recognised by char.IsNumber but consumed by char.IsDigit, so
                        // a numeric character that is not a decimal digit moves nothing and yields
                        // an empty Number lexeme.
                        if (char.IsNumber(Text[position]))
                        {
                            token = ScanNumber();
                        }
                        else
                        {
                            throw ExpressionExceptionBuilder.InvalidSymbol(BackError(), Text[position]);
                        }
                        break;
                }

                // The text is the raw slice, so string lexemes keep their surrounding quotes and
                // numbers keep any unit suffix.
                text = Text.Substring(startPosition, position - startPosition);
            }

            return new Lexeme(token, text);
        }

        private void ScanDigits()
        {
            while (position < Text.Length && char.IsDigit(Text[position]))
            {
                position++;
            }
        }

        /// <summary>
        /// Reads digits, an optional fractional part and an optional unit. For example "12.5cm" is
        /// one Number lexeme with text "12.5cm", and "3." is also accepted.
        /// </summary>
        private Token ScanNumber()
        {
            Token token = Token.Number;
            ScanDigits();
            if (position < Text.Length && Text[position] == '.')
            {
                position++;
                ScanDigits();
            }

            //metrics ignoring
            if (position + 2 <= Text.Length)
            {
                string metrics = Text.Substring(position, 2);
                if (metrics == "in" || metrics == "cm" || metrics == "mm" || metrics == "pt" || metrics == "px")
                {
                    position += 2;
                }

            }

            return token;
        }

        private Token ScanIdentifer()
        {
            int startPosition = Position;
            Token token = Token.Identifier;
            // Handles the quoted identifier form $'...', which may contain any characters. A
            // doubled quote inside stands for one quote.
            if (Text[position] == '$' && position + 1 < text.Length && text[position + 1] == '\'')
            {
                position += 2;
                // The loop stops only at a single quote not followed by another; a pair like '' is
                // skipped as a unit. Without a closing quote it runs to the end of input without
                // raising an error.
                while (position < Text.Length && (Text[position] != '\'' || position + 1 < Text.Length &&  Text[position + 1] == '\'')) 
                {
                    if (Text[position] == '\'' && position + 1 < Text.Length && Text[position + 1] == '\'')
                    {
                        position += 2;
                    }
                    else
                    {
                        position++;
                    }
                }
                if (position < Text.Length && Text[position] == '\'')
                {
                    position++;
                }
            }
            else
            {
                while (position < Text.Length && (char.IsLetter(Text[position]) || char.IsDigit(Text[position]) || Text[position] == '_' || Text[position] == '$'))
                {
                    position++;
                }
            }
            // Keywords are matched case-insensitively, so "AND" and "And" both give Token.And. A
            // quoted $'and' keeps its "$'" prefix here and stays an Identifier.
            string s = Text.Substring(startPosition, Position - startPosition).ToLower();
            switch (s)
            {
                case "or":
                    token = Token.Or;
                    break;

                case "and":
                    token = Token.And;
                    break;

                case "not":
                    token = Token.Not;
                    break;

                case "true":
                    token = Token.True;
                    break;

                case "false":
                    token = Token.False;
                    break;

                case "mod":
                    token = Token.Mod;
                    break;

                case "null":
                    token = Token.Null;
                    break;
            }

            return token;
        }

        /// <summary>
        /// Returns the index where the error was detected, then rewinds the scanner to the start of
        /// the failed Scan before the exception is thrown.
        /// </summary>
        private int BackError()
        {
            int errorPosition = Position;
            Back();
            return errorPosition;
        }
    }
}
