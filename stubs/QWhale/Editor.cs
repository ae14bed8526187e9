// Stand-in for QWhale.Editor.SyntaxEdit (QWhale editor library), written over a WinForms RichTextBox:
// it shows and edits its TextSource, colours the lines its source marks with a line style, moves the
// caret to a line, finds text, lists the parser's code snippets, and prints the text through the
// WinForms print dialogs. Syntax colouring, outlining and the gutter are not drawn (their settings
// are kept).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using QWhale.Syntax;
using QWhale.Syntax.CodeCompletion;

namespace QWhale.Editor
{
    [Flags]
    public enum GutterOptions
    {
        None = 0,
        ShowLineNumbers = 1,
        ShowLineModificationsOnLineNumberMargin = 2,
        ShowIndicatorMargin = 4,
        ShowHoverIndicatorInIndicatorMargin = 8
    }

    [Flags]
    public enum PrintOptions
    {
        None = 0,
        LineNumbers = 1,
        PageNumbers = 2,
        WordWrap = 4
    }

    public class EditLineStyle
    {
        public string Name { get; set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public int ImageIndex { get; set; }
    }

    public class Gutter
    {
        public GutterOptions Options { get; set; }
    }

    public class HyperTextEx
    {
        public bool HighlightHyperText { get; set; }
    }

    public class Outlining
    {
        public bool AllowOutlining { get; set; }
    }

    /// <summary>The print options dialog: one check box per option.</summary>
    public class PrintOptionsDialog : Form
    {
        private readonly CheckedListBox list = new CheckedListBox();

        public PrintOptionsDialog()
        {
            Text = "Print Options";
            list.Dock = DockStyle.Fill;
            list.CheckOnClick = true;
            foreach (PrintOptions option in Enum.GetValues(typeof(PrintOptions)))
                if (option != PrintOptions.None)
                    list.Items.Add(option);
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Dock = DockStyle.Bottom;
            Controls.Add(list);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public PrintOptions Options
        {
            get
            {
                PrintOptions options = PrintOptions.None;
                foreach (PrintOptions option in list.CheckedItems)
                    options |= option;
                return options;
            }
            set
            {
                for (int i = 0; i < list.Items.Count; i++)
                    list.SetItemChecked(i, (value & (PrintOptions)list.Items[i]) != 0);
            }
        }
    }

    /// <summary>Prints the editor's lines, page by page.</summary>
    public class Printing
    {
        private readonly SyntaxEdit owner;

        private readonly PrintDocument document = new PrintDocument();

        private readonly PrintOptionsDialog printOptionsDialog = new PrintOptionsDialog();

        private int nextLine;

        private int page;

        internal Printing(SyntaxEdit owner)
        {
            this.owner = owner;
            document.BeginPrint += delegate
            {
                nextLine = 0;
                page = 0;
            };
            document.PrintPage += PrintPage;
        }

        public PrintOptions Options { get; set; }

        public PrintOptionsDialog PrintOptionsDialog
        {
            get { return printOptionsDialog; }
        }

        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            string[] lines = owner.Lines;
            float y = e.MarginBounds.Top;
            float height = owner.Font.GetHeight(e.Graphics);
            page++;
            while (nextLine < lines.Length && y + height <= e.MarginBounds.Bottom)
            {
                string text = (Options & PrintOptions.LineNumbers) != 0 ? (nextLine + 1).ToString().PadLeft(5) + "  " + lines[nextLine] : lines[nextLine];
                e.Graphics.DrawString(text, owner.Font, Brushes.Black, e.MarginBounds.Left, y);
                y += height;
                nextLine++;
            }
            if ((Options & PrintOptions.PageNumbers) != 0)
                e.Graphics.DrawString(page.ToString(), owner.Font, Brushes.Black, e.MarginBounds.Right, e.MarginBounds.Bottom);
            e.HasMorePages = nextLine < lines.Length;
        }

        public DialogResult ExecutePrintDialog()
        {
            using (PrintDialog dialog = new PrintDialog())
            {
                dialog.Document = document;
                DialogResult result = dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                    document.Print();
                return result;
            }
        }

        public DialogResult ExecutePrintOptionsDialog()
        {
            printOptionsDialog.Options = Options;
            return printOptionsDialog.ShowDialog(owner);
        }

        public DialogResult ExecutePageSetupDialog()
        {
            using (PageSetupDialog dialog = new PageSetupDialog())
            {
                dialog.Document = document;
                return dialog.ShowDialog(owner);
            }
        }

        public DialogResult ExecutePrintPreviewDialog()
        {
            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                dialog.Document = document;
                return dialog.ShowDialog(owner);
            }
        }
    }

    public class SyntaxEdit : RichTextBox
    {
        private readonly Gutter gutter = new Gutter();

        private readonly HyperTextEx hyperText = new HyperTextEx();

        private readonly Outlining outlining = new Outlining();

        private readonly List<EditLineStyle> lineStyles = new List<EditLineStyle>();

        private readonly Printing printing;

        private QWhale.Editor.TextSource.TextSource source;

        private bool showing;

        public SyntaxEdit()
        {
            printing = new Printing(this);
            Multiline = true;
            WordWrap = false;
            AcceptsTab = true;
            ScrollBars = RichTextBoxScrollBars.Both;
            DetectUrls = false;
        }

        public SyntaxEdit(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public event CodeCompletionEvent NeedCodeCompletion;

        public Gutter Gutter
        {
            get { return gutter; }
        }

        public HyperTextEx HyperText
        {
            get { return hyperText; }
        }

        public Outlining Outlining
        {
            get { return outlining; }
        }

        public List<EditLineStyle> LineStyles
        {
            get { return lineStyles; }
        }

        public Printing Printing
        {
            get { return printing; }
        }

        public QWhale.Editor.TextSource.TextSource Source
        {
            get { return source; }
            set
            {
                if (source != null)
                    source.Editor = null;
                source = value;
                if (source != null)
                {
                    source.Editor = this;
                    ShowSource();
                }
            }
        }

        /// <summary>Shows the source's text (a change that came from the source, not the user).</summary>
        internal void ShowSource()
        {
            showing = true;
            try
            {
                Text = source.Text;
            }
            finally
            {
                showing = false;
            }
            PaintLineStyles();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!showing && source != null)
                source.Changed(SourceText);
            base.OnTextChanged(e);
        }

        /// <summary>The text with the client platform's line ends ("\r\n"), as the editor hands it on.</summary>
        internal string SourceText
        {
            get { return Text.Replace("\r\n", "\n").Replace("\n", "\r\n"); }
        }

        internal void PaintLineStyles()
        {
            if (source == null)
                return;
            int start = SelectionStart;
            int length = SelectionLength;
            showing = true;
            try
            {
                SelectAll();
                SelectionColor = ForeColor;
                SelectionBackColor = BackColor;
                foreach (KeyValuePair<int, int> marked in source.LineStyles.Styles)
                {
                    if (marked.Key < 0 || marked.Key >= Lines.Length || marked.Value < 0 || marked.Value >= lineStyles.Count)
                        continue;
                    Select(GetFirstCharIndexFromLine(marked.Key), Lines[marked.Key].Length);
                    SelectionColor = lineStyles[marked.Value].ForeColor;
                    SelectionBackColor = lineStyles[marked.Value].BackColor;
                }
                Select(start, length);
            }
            finally
            {
                showing = false;
            }
        }

        public void ResetModified()
        {
            Modified = false;
            if (source != null)
                source.Modified = false;
        }

        /// <summary>Puts the caret at the start of the line (0-based).</summary>
        public void MoveToLine(int line)
        {
            if (Lines.Length == 0)
                return;
            line = Math.Max(0, Math.Min(line, Lines.Length - 1));
            Select(GetFirstCharIndexFromLine(line), 0);
            ScrollToCaret();
        }

        public void MoveLineEnd()
        {
            int line = GetLineFromCharIndex(SelectionStart);
            if (line < Lines.Length)
                Select(GetFirstCharIndexFromLine(line) + Lines[line].Length, 0);
        }

        /// <summary>A find dialog: each Find Next selects the next match after the caret, wrapping at the end.</summary>
        public void DisplaySearchDialog()
        {
            Form dialog = new Form();
            dialog.Text = "Find";
            dialog.Size = new Size(360, 90);
            dialog.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            TextBox what = new TextBox();
            what.SetBounds(8, 8, 230, 20);
            what.Text = SelectedText;
            Button next = new Button();
            next.Text = "Find Next";
            next.SetBounds(246, 6, 90, 24);
            next.Click += delegate
            {
                if (what.Text.Length == 0)
                    return;
                int at = Find(what.Text, Math.Min(SelectionStart + SelectionLength, TextLength), RichTextBoxFinds.None);
                if (at < 0)
                    at = Find(what.Text, 0, RichTextBoxFinds.None);
                if (at >= 0)
                    ScrollToCaret();
            };
            dialog.Controls.Add(what);
            dialog.Controls.Add(next);
            dialog.AcceptButton = next;
            dialog.Show(this);
        }

        /// <summary>Lists the lexer's code snippets; the chosen one is announced through NeedCodeCompletion and inserted.</summary>
        public void CodeSnippets()
        {
            ICodeSnippetsProvider snippets = source == null || source.Lexer == null ? null : source.Lexer.CodeSnippets;
            if (snippets == null || snippets.Count == 0)
                return;
            ContextMenuStrip menu = new ContextMenuStrip();
            for (int i = 0; i < snippets.Count; i++)
            {
                int index = i;
                ToolStripItem item = menu.Items.Add(snippets.GetName(i));
                item.ToolTipText = snippets.GetDescription(i);
                item.Click += delegate
                {
                    CodeCompletionArgs args = new CodeCompletionArgs();
                    args.CompletionType = CodeCompletionType.CodeSnippets;
                    args.Provider = snippets;
                    args.SelIndex = index;
                    if (NeedCodeCompletion != null)
                        NeedCodeCompletion(this, args);
                    if (!args.Handled)
                        SelectedText = snippets.GetText(index);
                };
            }
            menu.Show(this, GetPositionFromCharIndex(SelectionStart));
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.Space))
            {
                CodeCompletionArgs args = new CodeCompletionArgs();
                args.CompletionType = CodeCompletionType.CompleteWord;
                if (NeedCodeCompletion != null)
                    NeedCodeCompletion(this, args);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
