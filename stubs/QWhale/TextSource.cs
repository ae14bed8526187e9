// Stand-in for QWhale.Editor.TextSource (QWhale editor library): the text an editor shows. It keeps
// the text, its modified flag and undo/redo history, hands the text to its lexer (parser) to parse
// again on every change, and marks lines with the editor's line styles.
using System.Collections.Generic;
using System.ComponentModel;
using QWhale.Syntax;

namespace QWhale.Editor.TextSource
{
    public class LineStyles
    {
        private readonly TextSource owner;

        private readonly Dictionary<int, int> styles = new Dictionary<int, int>();

        internal LineStyles(TextSource owner)
        {
            this.owner = owner;
        }

        internal IDictionary<int, int> Styles
        {
            get { return styles; }
        }

        /// <summary>Marks the line with the editor's line style of that index.</summary>
        public void SetLineStyle(int index, int style)
        {
            styles[index] = style;
            owner.RepaintStyles();
        }

        public void RemoveLineStyle(int index)
        {
            styles.Remove(index);
            owner.RepaintStyles();
        }
    }

    public class TextSource : Component
    {
        private readonly Stack<string> undo = new Stack<string>();

        private readonly Stack<string> redo = new Stack<string>();

        private readonly LineStyles lineStyles;

        private string text = string.Empty;

        private SyntaxParser lexer;

        internal SyntaxEdit Editor;

        public TextSource()
        {
            lineStyles = new LineStyles(this);
        }

        public TextSource(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public bool Modified { get; set; }

        public bool HighlightHyperText { get; set; }

        public LineStyles LineStyles
        {
            get { return lineStyles; }
        }

        public SyntaxParser Lexer
        {
            get { return lexer; }
            set
            {
                lexer = value;
                Parse();
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                SetText(value, true);
                undo.Clear();
                redo.Clear();
            }
        }

        public StringList Lines
        {
            get
            {
                StringList lines = new StringList();
                lines.Text = text;
                return lines;
            }
        }

        /// <summary>Inserts the string at the editor's caret (at the end when no editor shows the text).</summary>
        public void Insert(string s)
        {
            if (Editor != null)
            {
                Editor.SelectedText = s;
                return;
            }
            Changed(text + s);
        }

        public bool CanUndo
        {
            get { return undo.Count > 0; }
        }

        public void Undo()
        {
            if (undo.Count == 0)
                return;
            redo.Push(text);
            SetText(undo.Pop(), true);
            Modified = true;
        }

        public void Redo()
        {
            if (redo.Count == 0)
                return;
            undo.Push(text);
            SetText(redo.Pop(), true);
            Modified = true;
        }

        /// <summary>A change made in the editor: recorded for undo and parsed.</summary>
        internal void Changed(string newText)
        {
            if (newText == text)
                return;
            undo.Push(text);
            redo.Clear();
            Modified = true;
            SetText(newText, Editor == null || Editor.SourceText != newText);
        }

        private void SetText(string value, bool toEditor)
        {
            text = value ?? string.Empty;
            if (toEditor && Editor != null)
                Editor.ShowSource();
            Parse();
        }

        private void Parse()
        {
            if (lexer == null)
                return;
            lexer.Strings.Text = text;
            lexer.ReparseText();
        }

        internal void RepaintStyles()
        {
            if (Editor != null)
                Editor.PaintLineStyles();
        }
    }
}
