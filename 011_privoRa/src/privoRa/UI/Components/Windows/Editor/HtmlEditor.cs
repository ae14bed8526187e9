// A plain HTML editor control: the document body's source is edited as text (no browser engine here), with the
// tool strip of formatting buttons the callers look up by name. The selection of the text box is the range that
// text and pasteHTML replace.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LayoutHelper.ControlsLayoutHelper
{
    public class HtmlEditor : UserControl
    {
        public delegate void BeforePasteHandler(object sender, BeforePasteArgs e);

        /// <summary>A paste about to happen; Cancel = true stops it.</summary>
        public class BeforePasteArgs : EventArgs
        {
            public bool Cancel { get; set; }
        }

        /// <summary>A range of the document (the selection) that text or HTML replaces.</summary>
        public interface IHTMLTxtRange
        {
            string text { get; set; }
            void pasteHTML(string html);
        }

        /// <summary>The settings a new document starts with.</summary>
        public class ComposeSettings
        {
            public Color BackColor { get; set; }
            public bool ComposeEnabled { get; set; }
            public bool CssColorEnabled { get; set; }
            public bool CssEnabled { get; set; }
            public Font DefaultFont { get; set; }
            public Color ForeColor { get; set; }
        }

        /// <summary>The loaded document: its body and the user's selection in it.</summary>
        public class HtmlDocument
        {
            private readonly HtmlEditor editor;

            internal HtmlDocument(HtmlEditor editor)
            {
                this.editor = editor;
            }

            public HtmlBody GetBody()
            {
                return new HtmlBody(editor);
            }

            public HtmlSelection GetSelection()
            {
                return new HtmlSelection(editor);
            }
        }

        public class HtmlBody
        {
            private readonly HtmlEditor editor;

            internal HtmlBody(HtmlEditor editor)
            {
                this.editor = editor;
            }

            /// <summary>Inserts HTML at the start ("AfterBegin") or the end ("BeforeEnd") of the body.</summary>
            public void insertAdjacentHTML(string where, string html)
            {
                if (string.Equals(where, "AfterBegin", StringComparison.OrdinalIgnoreCase))
                    editor.body.Text = html + editor.body.Text;
                else
                    editor.body.Text = editor.body.Text + html;
            }
        }

        public class HtmlSelection
        {
            private readonly HtmlEditor editor;

            internal HtmlSelection(HtmlEditor editor)
            {
                this.editor = editor;
            }

            public object createRange()
            {
                return new TextRange(editor);
            }
        }

        private class TextRange : IHTMLTxtRange
        {
            private readonly HtmlEditor editor;

            internal TextRange(HtmlEditor editor)
            {
                this.editor = editor;
            }

            public string text
            {
                get { return editor.body.SelectedText; }
                set { editor.body.SelectedText = System.Net.WebUtility.HtmlEncode(value ?? "").Replace("\r\n", "\r").Replace("\r", "<BR>"); }
            }

            public void pasteHTML(string html)
            {
                editor.body.SelectedText = html ?? "";
            }
        }

        public event BeforePasteHandler BeforePaste;

        public ToolStrip toolMainStrip;
        private readonly TextBox body;
        private HtmlDocument document;

        public HtmlEditor()
        {
            DefaultComposeSettings = new ComposeSettings();
            toolMainStrip = new ToolStrip();
            toolMainStrip.Dock = DockStyle.Top;
            foreach (string name in new[] { "toolBold", "toolItalic", "toolUnderline", "toolSep1", "toolInsertLink", "toolSep2", "toolBulletList", "toolIndexList" })
            {
                ToolStripItem item = name.StartsWith("toolSep") ? (ToolStripItem)new ToolStripSeparator() : new ToolStripButton(name.Substring(4));
                item.Name = name;
                toolMainStrip.Items.Add(item);
            }
            toolMainStrip.Items["toolBold"].Click += delegate { Wrap("B"); };
            toolMainStrip.Items["toolItalic"].Click += delegate { Wrap("I"); };
            toolMainStrip.Items["toolUnderline"].Click += delegate { Wrap("U"); };
            body = new TextBox();
            body.Multiline = true;
            body.AcceptsReturn = true;
            body.ScrollBars = ScrollBars.Vertical;
            body.Dock = DockStyle.Fill;
            body.KeyDown += Body_KeyDown;
            Controls.Add(body);
            Controls.Add(toolMainStrip);
        }

        public ComposeSettings DefaultComposeSettings { get; private set; }
        public SwissAddonFramework.UI.Components.Windows.EncodingType DefaultPreamble { get; set; }
        public SwissAddonFramework.UI.Components.Windows.EncodingType DocumentEncoding { get; set; }
        public bool DoParagraphReplacement { get; set; }
        public bool IsActiveContentEnabled { get; set; }
        public bool IsContextMenuEnabled { get; set; }
        public bool IsDesignMode { get; set; }
        public HorizontalAlignment SelectionAlignment { get; set; }
        public Color SelectionBackColor { get; set; }
        public bool SelectionBold { get; set; }
        public bool SelectionBullets { get; set; }
        public Font SelectionFont { get; set; }
        public Color SelectionForeColor { get; set; }
        public bool SelectionItalic { get; set; }
        public bool SelectionNumbering { get; set; }
        public bool SelectionUnderline { get; set; }

        /// <summary>The loaded document, null until LoadDocument.</summary>
        public HtmlDocument HtmlDocument2 { get { return document; } }

        /// <summary>Loads the HTML as the document's body.</summary>
        public void LoadDocument(string html)
        {
            body.Text = html ?? "";
            document = new HtmlDocument(this);
        }

        /// <summary>The HTML source of the body.</summary>
        public string GetDocumentBodySource()
        {
            return document != null ? body.Text : null;
        }

        private void Wrap(string tag)
        {
            body.SelectedText = "<" + tag + ">" + body.SelectedText + "</" + tag + ">";
        }

        /// <summary>Ctrl+V: BeforePaste may take the paste over.</summary>
        private void Body_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.V && BeforePaste != null)
            {
                BeforePasteArgs args = new BeforePasteArgs();
                BeforePaste(this, args);
                if (args.Cancel)
                    e.SuppressKeyPress = true;
            }
        }
    }
}
