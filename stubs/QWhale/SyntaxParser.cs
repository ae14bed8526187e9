// Stand-in for QWhale.Syntax.SyntaxParser (QWhale editor library): the base of every parser. It
// splits its Strings into tokens (words, numbers, strings, punctuation; comments skipped, as the
// language's Lex rules say), keeps the current token and its position, and builds a SyntaxTree by
// running ParseUnit, which each language overrides.
using System;
using System.Collections.Generic;
using System.Drawing;
using QWhale.Syntax.CodeCompletion;

namespace QWhale.Syntax
{
    public class SyntaxParser : Parser
    {
        /// <summary>Token value at the end of the text.</summary>
        public const int EofToken = -1;

        /// <summary>Token value of a word that is not a keyword of the language.</summary>
        public const int IdentifierToken = 1;

        public const int NumberToken = 2;

        public const int StringToken = 3;

        /// <summary>Token value of punctuation the language gives no value of its own.</summary>
        public const int OperatorToken = 5;

        protected class LexToken
        {
            public int Id;

            public string Text;

            public Point Start;

            public Point End;
        }

        private StringList strings = new StringList();

        private readonly SyntaxTree syntaxTree = new SyntaxTree();

        private List<LexToken> tokens = new List<LexToken>();

        private int index;

        protected Point prevPosition;

        public StringList Strings
        {
            get { return strings; }
            set { strings = value ?? new StringList(); }
        }

        public SyntaxOptions Options { get; set; }

        public ISyntaxTree SyntaxTree
        {
            get { return syntaxTree; }
        }

        public virtual ICodeSnippetsProvider CodeSnippets
        {
            get { return null; }
        }

        /// <summary>Line comment start of the language ("//", "'", "--"), or null.</summary>
        protected virtual string LineComment
        {
            get { return "//"; }
        }

        /// <summary>Whether the language has /* */ comments.</summary>
        protected virtual bool BlockComments
        {
            get { return true; }
        }

        /// <summary>The token value of a word: a keyword's own value, else IdentifierToken.</summary>
        protected virtual int WordToken(string word)
        {
            return IdentifierToken;
        }

        /// <summary>The token value of a punctuation character.</summary>
        protected virtual int CharToken(char c)
        {
            return OperatorToken;
        }

        public int Token
        {
            get { return index < tokens.Count ? tokens[index].Id : EofToken; }
        }

        public string TokenString
        {
            get { return index < tokens.Count ? tokens[index].Text : string.Empty; }
        }

        public Point TokenPosition
        {
            get
            {
                if (index < tokens.Count)
                    return tokens[index].Start;
                int last = strings.Count - 1;
                return last < 0 ? Point.Empty : new Point(strings[last].Length, last);
            }
        }

        /// <summary>The value of the token n places after the current one.</summary>
        protected int LookAhead(int n)
        {
            return index + n < tokens.Count ? tokens[index + n].Id : EofToken;
        }

        /// <summary>Line of the token before the current one, or -1 at the start.</summary>
        protected int PrevTokenLine
        {
            get { return index > 0 && index <= tokens.Count ? tokens[index - 1].Start.Y : -1; }
        }

        protected bool Eof
        {
            get { return index >= tokens.Count; }
        }

        public void MoveNext()
        {
            if (index < tokens.Count)
            {
                prevPosition = tokens[index].End;
                index++;
            }
        }

        /// <summary>Moves to the next token with the given value; false if the text ends first.</summary>
        protected bool SkipTo(int token)
        {
            while (!Eof && Token != token)
                MoveNext();
            return !Eof;
        }

        /// <summary>Consumes the current token if it has the given value.</summary>
        protected bool Expected(int token)
        {
            if (Token != token)
                return false;
            MoveNext();
            return true;
        }

        protected void AddNode(ISyntaxNode node)
        {
            ISyntaxNode parent = syntaxTree.Current;
            node.Parent = parent;
            parent.Nodes.Add(node);
        }

        protected void AddAttribute(ISyntaxAttribute attribute)
        {
            syntaxTree.Current.AddAttribute(attribute);
        }

        /// <summary>Pops every node left on the stack.</summary>
        protected bool ClearStack()
        {
            while (syntaxTree.Current != syntaxTree.Root)
                syntaxTree.Pop();
            return true;
        }

        /// <summary>Gives every node that was left without an end the end of its parent.</summary>
        protected bool FixupRegions(ISyntaxNode node)
        {
            foreach (ISyntaxNode child in node.Nodes)
            {
                if (Before(child.Range.EndPoint, child.Position))
                    child.Range.EndPoint = node.Range.EndPoint;
                FixupRegions(child);
            }
            return true;
        }

        private static bool Before(Point a, Point b)
        {
            return a.Y < b.Y || a.Y == b.Y && a.X < b.X;
        }

        /// <summary>The innermost node whose range holds the position.</summary>
        public ISyntaxNode GetNodeAt(Point position)
        {
            ISyntaxNode node = syntaxTree.Root;
            bool found = true;
            while (found)
            {
                found = false;
                foreach (ISyntaxNode child in node.Nodes)
                    if (!Before(position, child.Position) && !Before(child.Range.EndPoint, position))
                    {
                        node = child;
                        found = true;
                        break;
                    }
            }
            return node;
        }

        /// <summary>Splits the strings into tokens and parses them again from the start.</summary>
        public virtual void ReparseText()
        {
            tokens = Lex();
            index = 0;
            prevPosition = Point.Empty;
            syntaxTree.Clear();
            syntaxTree.Root.Range.EndPoint = TokenPosition;
            ParseUnit();
        }

        public virtual bool ReparseBlock(Point position, string text, out ISyntaxNode node, CodeCompletionType completionType)
        {
            ReparseText();
            node = GetNodeAt(position);
            return node != null;
        }

        /// <summary>Parses the whole text; the root node stands for it. The base only records the text's end.</summary>
        protected virtual bool ParseUnit()
        {
            while (!Eof)
                MoveNext();
            syntaxTree.Root.Range.EndPoint = prevPosition;
            return true;
        }

        private List<LexToken> Lex()
        {
            List<LexToken> list = new List<LexToken>();
            bool inComment = false;
            for (int y = 0; y < strings.Count; y++)
            {
                string line = strings[y];
                int x = 0;
                while (x < line.Length)
                {
                    char c = line[x];
                    if (inComment)
                    {
                        int close = line.IndexOf("*/", x, StringComparison.Ordinal);
                        if (close < 0)
                            break;
                        inComment = false;
                        x = close + 2;
                        continue;
                    }
                    if (char.IsWhiteSpace(c))
                    {
                        x++;
                        continue;
                    }
                    if (LineComment != null && string.CompareOrdinal(line, x, LineComment, 0, LineComment.Length) == 0)
                        break;
                    if (BlockComments && c == '/' && x + 1 < line.Length && line[x + 1] == '*')
                    {
                        inComment = true;
                        x += 2;
                        continue;
                    }
                    int start = x;
                    int id;
                    if (char.IsLetter(c) || c == '_')
                    {
                        while (x < line.Length && (char.IsLetterOrDigit(line[x]) || line[x] == '_'))
                            x++;
                        id = WordToken(line.Substring(start, x - start));
                    }
                    else if (char.IsDigit(c))
                    {
                        while (x < line.Length && (char.IsLetterOrDigit(line[x]) || line[x] == '.'))
                            x++;
                        id = NumberToken;
                    }
                    else if (c == '"' || c == '\'')
                    {
                        x++;
                        while (x < line.Length && line[x] != c)
                            x += line[x] == '\\' && c == '"' && LineComment == "//" ? 2 : 1;
                        x = Math.Min(x + 1, line.Length);
                        id = StringToken;
                    }
                    else
                    {
                        x++;
                        id = CharToken(c);
                    }
                    LexToken token = new LexToken();
                    token.Id = id;
                    token.Text = line.Substring(start, x - start);
                    token.Start = new Point(start, y);
                    token.End = new Point(x, y);
                    list.Add(token);
                }
            }
            return list;
        }
    }
}
