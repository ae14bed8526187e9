/*
 * Immutable pair produced by Scaner: the token kind of one lexeme and the source text it covered.
 * The end of input is a ScanEnd lexeme with empty text. A string lexeme keeps its quotes, while a
 * $'...' identifier has its quotes removed and doubled quotes collapsed.
 */
namespace GarteTo.Framework.Expressions
{
    /// <summary>
    /// Represents a lexem that is extracted by a scanner.
    /// </summary>
    [ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
    public struct Lexeme
    {
        private Token token;
        private string text;

        /// <summary>
        /// Initializes a new instance of the <see cref="Lexeme"/> struct.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="text"></param>
        public Lexeme(Token token, string text)
        {
            this.token = token;
            this.text = text;
        }

        /// <summary>
        /// Gets the token.
        /// </summary>
        /// <value>The token.</value>
        public Token Token
        {
            get { return token; }
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get { return text; }
        }
    }
}
