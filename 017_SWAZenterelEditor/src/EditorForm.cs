/*
 * Provides the editor window that opens as an SAP form around an HTML editor, where text can be
 * typed, pasted, extended with symbol snippets and a page marker, or filled from predefined texts.
 * InitComponents builds the designer layout first, then changes the editor toolbar, sets captions
 * and loads the language combo. The combo's selection is stored in langCode, and both the Choose
 * query and the lookup in cfl_ChooseFromListEvent read it. The chosen text is converted to HTML
 * and pasted at the caret. OK calls GetHTMLValue before closing; Cancel and Escape close without
 * it.
 */
using System;
using System.Linq;
using System.Data.Common;
using System.Windows.Forms;
using SwissAddonFramework.UI.Components.Windows;

using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling;
using SwissAddonFramework.Utils;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using LayoutHelper.ControlsLayoutHelper;

namespace SWA_ZenterelEditor
{
    public partial class EditorForm : SAPDotNetForm
    {
        private int fieldSize;

        private object currentControl;
        private SAPbouiCOM.Form form;
        
        /// <summary>
        /// Candidate prefixes and suffixes checked by GetLeadingInvalidB1 and GetEndingInvalidB1,
        /// in array order.
        /// </summary>
        private string[] B1TrimChars;

        /// <summary>
        /// Value of the selected language item, put into both predefined-text queries with single
        /// quotes doubled; null is used as an empty string there.
        /// </summary>
        string langCode;

        private System.ComponentModel.IContainer components;

        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private SAPButton button2;
        private SAPButton button1;
        private SAPHtmlEditor sapHtmlEditor1;
        private Panel panel2;
        private SAPButton sapButton1;
        private SAPLabel sapLabel1;
        private System.Windows.Forms.Label label1;
        private SAPComboBox cmbPredefinedTextsLang;
        private SAPButton btnChoose;
        private string initialText;
        /// <summary>
        /// When false the editor works in plain-text mode: the toolbar is hidden and pastes are
        /// turned into plain text.
        /// </summary>
        private bool isHtml;
        private bool EditorEnabled;
        string cflSQL;
        private SwissAddonFramework.UI.Dialogs.ChooseFromList cfl;

        /// <summary>
        /// The designer container holds the SAPButtons that were created with it, so disposing it
        /// releases them as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a two-row table: the editor spans both columns of the top row and takes the
        /// remaining height. The fixed 32-pixel bottom row has the OK/Cancel panel in the left 40%
        /// and the predefined-text panel in the right 60%.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.sapHtmlEditor1 = new SwissAddonFramework.UI.Components.Windows.SAPHtmlEditor();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnChoose = new SwissAddonFramework.UI.Components.Windows.SAPButton(this.components);
            this.cmbPredefinedTextsLang = new SwissAddonFramework.UI.Components.Windows.SAPComboBox();
            this.sapButton1 = new SwissAddonFramework.UI.Components.Windows.SAPButton(this.components);
            this.sapLabel1 = new SwissAddonFramework.UI.Components.Windows.SAPLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.button2 = new SwissAddonFramework.UI.Components.Windows.SAPButton(this.components);
            this.button1 = new SwissAddonFramework.UI.Components.Windows.SAPButton(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel1.Controls.Add(this.sapHtmlEditor1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(800, 550);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // sapHtmlEditor1
            // 
            this.sapHtmlEditor1.BackColor = System.Drawing.SystemColors.Control;
            this.sapHtmlEditor1.DefaultComposeSettings.BackColor = System.Drawing.Color.White;
            this.sapHtmlEditor1.DefaultComposeSettings.ComposeEnabled = false;
            this.sapHtmlEditor1.DefaultComposeSettings.CssColorEnabled = false;
            this.sapHtmlEditor1.DefaultComposeSettings.CssEnabled = true;
            this.sapHtmlEditor1.DefaultComposeSettings.DefaultFont = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sapHtmlEditor1.DefaultComposeSettings.ForeColor = System.Drawing.Color.Black;
            this.sapHtmlEditor1.DefaultPreamble = SwissAddonFramework.UI.Components.Windows.EncodingType.Unicode;
            this.sapHtmlEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sapHtmlEditor1.DocumentEncoding = SwissAddonFramework.UI.Components.Windows.EncodingType.UTF8;
            this.sapHtmlEditor1.DoParagraphReplacement = true;
            this.sapHtmlEditor1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sapHtmlEditor1.IsActiveContentEnabled = false;
            this.sapHtmlEditor1.IsContextMenuEnabled = false;
            this.sapHtmlEditor1.IsDesignMode = true;
            this.sapHtmlEditor1.Location = new System.Drawing.Point(3, 3);
            this.sapHtmlEditor1.Name = "sapHtmlEditor1";
            this.sapHtmlEditor1.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.sapHtmlEditor1.SelectionBackColor = System.Drawing.Color.Empty;
            this.sapHtmlEditor1.SelectionBold = false;
            this.sapHtmlEditor1.SelectionBullets = false;
            this.sapHtmlEditor1.SelectionFont = null;
            this.sapHtmlEditor1.SelectionForeColor = System.Drawing.Color.Empty;
            this.sapHtmlEditor1.SelectionItalic = false;
            this.sapHtmlEditor1.SelectionNumbering = false;
            this.sapHtmlEditor1.SelectionUnderline = false;
            this.tableLayoutPanel1.SetColumnSpan(this.sapHtmlEditor1, 2);
            this.sapHtmlEditor1.Size = new System.Drawing.Size(794, 512);
            this.sapHtmlEditor1.TabIndex = 1;
            this.sapHtmlEditor1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.sapHtmlEditor1_PreviewKeyDown);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnChoose);
            this.panel2.Controls.Add(this.cmbPredefinedTextsLang);
            this.panel2.Controls.Add(this.sapButton1);
            this.panel2.Controls.Add(this.sapLabel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.panel2.Location = new System.Drawing.Point(323, 521);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(474, 26);
            this.panel2.TabIndex = 5;
            // 
            // btnChoose
            // 
            this.btnChoose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChoose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChoose.Font = new System.Drawing.Font("Arial", 8F);
            this.btnChoose.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(77)))), ((int)(((byte)(74)))));
            this.btnChoose.Location = new System.Drawing.Point(333, 3);
            this.btnChoose.Name = "btnChoose";
            this.btnChoose.Size = new System.Drawing.Size(117, 20);
            this.btnChoose.TabIndex = 16;
            this.btnChoose.Text = "Choose";
            this.btnChoose.UseVisualStyleBackColor = false;
            this.btnChoose.Click += new System.EventHandler(this.btnChoose_Click);
            // 
            // cmbPredefinedTextsLang
            // 
            this.cmbPredefinedTextsLang.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbPredefinedTextsLang.BackColor = System.Drawing.Color.White;
            this.cmbPredefinedTextsLang.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbPredefinedTextsLang.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPredefinedTextsLang.DropDownWidth = 120;
            this.cmbPredefinedTextsLang.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbPredefinedTextsLang.Font = new System.Drawing.Font("Arial", 8F);
            this.cmbPredefinedTextsLang.ForeColor = System.Drawing.Color.Black;
            this.cmbPredefinedTextsLang.FormattingEnabled = true;
            this.cmbPredefinedTextsLang.Location = new System.Drawing.Point(285, 3);
            this.cmbPredefinedTextsLang.MaxDropDownItems = 25;
            this.cmbPredefinedTextsLang.Name = "cmbPredefinedTextsLang";
            this.cmbPredefinedTextsLang.ReadOnly = true;
            this.cmbPredefinedTextsLang.Size = new System.Drawing.Size(42, 21);
            this.cmbPredefinedTextsLang.TabIndex = 15;
            this.cmbPredefinedTextsLang.SelectedIndexChanged += new System.EventHandler(this.cmbPredefinedTextsLang_SelectedIndexChanged);
            // 
            // sapButton1
            // 
            this.sapButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sapButton1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sapButton1.Font = new System.Drawing.Font("Arial", 8F);
            this.sapButton1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(77)))), ((int)(((byte)(74)))));
            this.sapButton1.Location = new System.Drawing.Point(456, 3);
            this.sapButton1.Name = "sapButton1";
            this.sapButton1.Size = new System.Drawing.Size(16, 20);
            this.sapButton1.TabIndex = 14;
            this.sapButton1.Text = "+";
            this.sapButton1.UseVisualStyleBackColor = true;
            this.sapButton1.Click += new System.EventHandler(this.sapButton1_Click);
            // 
            // sapLabel1
            // 
            this.sapLabel1.AutoSize = true;
            this.sapLabel1.Font = new System.Drawing.Font("Arial", 8F);
            this.sapLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(77)))), ((int)(((byte)(74)))));
            this.sapLabel1.LinkTo = null;
            this.sapLabel1.Location = new System.Drawing.Point(3, 7);
            this.sapLabel1.Name = "sapLabel1";
            this.sapLabel1.Size = new System.Drawing.Size(114, 13);
            this.sapLabel1.TabIndex = 13;
            this.sapLabel1.Text = "Insert predefined &text";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.button2);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.panel1.Location = new System.Drawing.Point(3, 521);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(314, 26);
            this.panel1.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.ControlText;
            this.label1.Location = new System.Drawing.Point(36, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(8, 1);
            this.label1.TabIndex = 4;
            this.label1.Text = "label1";
            // 
            // button2
            // 
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Font = new System.Drawing.Font("Arial", 8F);
            this.button2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(77)))), ((int)(((byte)(74)))));
            this.button2.Location = new System.Drawing.Point(89, 4);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(80, 20);
            this.button2.TabIndex = 4;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.SystemColors.Control;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(77)))), ((int)(((byte)(74)))));
            this.button1.Location = new System.Drawing.Point(3, 4);
            this.button1.Name = "button1";
            this.button1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.button1.Size = new System.Drawing.Size(80, 20);
            this.button1.TabIndex = 3;
            this.button1.Text = "Ok";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            this.button1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.button1_PreviewKeyDown);
            // 
            // EditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Mode = SwissAddonFramework.UI.Components.ModeComponent.FormModes.All;
            this.Name = "EditorForm";
            this.Size = new System.Drawing.Size(800, 550);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Events
        /// <summary>
        /// Handler signature that receives the editor content as an HTML string.
        /// </summary>
        public delegate void GetEditorTextEvent_Handler(string html);
        public event GetEditorTextEvent_Handler GetEditorText;
        #endregion

        /// <summary>
        /// Handles a pick in the choose-from-list dialog. Nothing happens unless PrimaryFieldValue
        /// parses as an int, so the entry number goes into the SQL as a plain number.
        /// </summary>
        private void cfl_ChooseFromListEvent(SwissAddonFramework.UI.Dialogs.ChooseFromListEvent e)
        {
            int absEntry;
            if (!string.IsNullOrEmpty(e.PrimaryFieldValue) && int.TryParse(e.PrimaryFieldValue, out absEntry))
            {

                // Uses the translation for the selected language if one exists, otherwise
                // OPDT.Text. A code such as O'x is written as O''x so it stays inside the quoted
                // literal.
                string SQL = "SELECT ISNULL(MLT1.[Trans],OPDT.[Text]) AS [Text] FROM [OPDT] "
                    + "LEFT OUTER JOIN [OMLT] ON CAST(OPDT.[AbsEntry] AS NVARCHAR) = "
                    + "OMLT.[PK] AND OMLT.[FieldAlias] = 'Text' LEFT OUTER JOIN [MLT1] "
                    + "ON OMLT.[TranEntry] = MLT1.[TranEntry] AND MLT1.[LangCode] = '" + (langCode ?? "").Replace("'", "''") + "' "
                    + "WHERE [AbsEntry] = " + absEntry;

                using (DbDataReader dr = LayoutHelper.QueryUtils.ExecuteQueries(SQL, true))
                {
                    // Only the first row is read, and text is assigned only when a row comes back.
                    if (dr.Read())
                    {
                        text = dr["Text"].ToString();
                    }

                    // Converts line breaks and page markers to tags and pastes the result over the
                    // current selection.
                    text = ReplaceWithHTMLTags(text);
                    setHtmlText(text);
                }
            }
        }

        protected override void InitComponents()
        {
            // Must run first, because every later step uses sapHtmlEditor1 and its toolbar.
            this.InitializeComponent();
            if (!isHtml)
            {
                sapHtmlEditor1.toolMainStrip.Visible = false;
                sapHtmlEditor1.BeforePaste += new HtmlEditor.BeforePasteHandler(sapHtmlEditor1_BeforePaste);
            }
            // Hides the link and list items, in HTML mode as well.
            sapHtmlEditor1.toolMainStrip.Items["toolSep2"].Visible = false;
            sapHtmlEditor1.toolMainStrip.Items["toolInsertLink"].Visible = false;
            sapHtmlEditor1.toolMainStrip.Items["toolBulletList"].Visible = false;
            sapHtmlEditor1.toolMainStrip.Items["toolIndexList"].Visible = false;
            ToolStripSeparator ts = new ToolStripSeparator();
            ts.Size = new System.Drawing.Size(6, 25);
            sapHtmlEditor1.toolMainStrip.Items.Add(ts);

            #region New Page
            // Button that inserts the single page marker, handled by tb_Click.
            ToolStripButton tb;
            tb = new ToolStripButton();
            tb.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tb.Image = global::SWA_ZenterelEditor.Properties.Resources.NextPageHS;
            tb.ImageTransparentColor = System.Drawing.Color.Magenta;
            tb.Size = new System.Drawing.Size(23, 20);
            tb.Text = "-";
            tb.ToolTipText = LanguageManager.T("TALLANIX", "InsertNewPage");
            tb.Click += new EventHandler(tb_Click);
            sapHtmlEditor1.toolMainStrip.Items.Add(tb);
            #endregion

            if (isHtml)
                this.SAPForm.Value = "zenterel editor";
            else
                this.SAPForm.Value = LanguageManager.T("TALLANIX", "zenterel Textfield");

            this.btnChoose.Text = LanguageManager.T("TALLANIX", "Choose");

            // On every activation the language list is reloaded, but only if
            // EditorFormControl.PredefinedTextRefresh has been set.
            this.SAPForm.AddHandler_Activate(ModeComponent.FormModes.All, null, EditorActivated);


            ts = new ToolStripSeparator();
            ts.Size = new System.Drawing.Size(6, 25);
            sapHtmlEditor1.toolMainStrip.Items.Add(ts);

            #region Snippets
            // Each button inserts its own Text at the selection through snippetInsert_Click.
            string[] snippets = new string[] { "Ø", "▪", "»", "\u008D", "²", "³" };
            foreach (string snippet in snippets)
            {
                tb = new ToolStripButton();
                tb.Size = new System.Drawing.Size(23, 20);
                tb.Text = snippet;
                tb.ToolTipText = snippet;
                tb.Click += new EventHandler(snippetInsert_Click);
                sapHtmlEditor1.toolMainStrip.Items.Add(tb);
            }
            #endregion
            ToolStripSeparator tsColors = new ToolStripSeparator();
            tsColors.Size = new System.Drawing.Size(6, 25);
            sapHtmlEditor1.toolMainStrip.Items.Add(tsColors);

            SetHTMLValue();
            // Selecting the item that matches langCode raises SelectedIndexChanged, which writes
            // the same value back into langCode.
            this.FillPredefinedTextLanguages();
            this.sapLabel1.Text = LanguageManager.T("TALLANIX", "PredefinedTexts");
            this.button2.Text = LanguageManager.T("TALLANIX", "Cancel");
            // The plus button is enabled only while main menu item 43571 is enabled, and clicking
            // it activates that item.
            sapButton1.Enabled = SwissAddonFramework.UI.Components.Menu.MainMenu.MenuItems["43571"].Enabled;
        }

        /// <summary>
        /// Cancels the editor's own paste and inserts the clipboard text through setText instead,
        /// so any formatting from the clipboard is dropped.
        /// </summary>
        void sapHtmlEditor1_BeforePaste(object s, HtmlEditor.BeforePasteArgs e)
        {
            string oText = Clipboard.GetText();
            setText(oText);
            e.Cancel = true;
        }

        void FillPredefinedTextLanguages()
        {
            // Returns one row per language that occurs in MLT1, sorted by short name, and shows it
            // as "ShortName : Name".
            string SQLPredefinedTextLang = "SELECT T1.[LangCode],T2.[ShortName] /**/+ ' : ' /**/+ T2.[Name] AS [ShortName] FROM [MLT1] T1 INNER JOIN [OLNG] T2 ON T1.[LangCode] = T2.[Code] GROUP BY T1.[LangCode], T2.[ShortName], T2.[Name] ORDER BY T2.[ShortName]";

            cmbPredefinedTextsLang.Items.Clear();
            cmbPredefinedTextsLang.ValueMember = "value";

            // The empty first item allows a selection with no language.
            cmbPredefinedTextsLang.Items.Add(new ValueDescContainer("", ""));


            using (var dr = LayoutHelper.QueryUtils.ExecuteQueries(SQLPredefinedTextLang, true))
            {
                while (dr.Read())
                {
                    ValueDescContainer obj = new ValueDescContainer(dr["LangCode"].ToString(),
                                                                        dr["ShortName"].ToString());
                    cmbPredefinedTextsLang.Items.Add(obj);
                }
            }

            // Selects the first item whose value equals langCode, and the item "8" also matches
            // when langCode is "3". If nothing matches, no item is selected.
            foreach (ValueDescContainer obj in cmbPredefinedTextsLang.Items)
                if (obj.value == langCode || (obj.value == "8" && langCode == "3"))
                {
                    cmbPredefinedTextsLang.SelectedItem = obj;
                    break;
                }

        }

        void EditorActivated(SwissAddonFramework.UI.EventHandling.ItemEvents.FormActivate fe)
        {
            if (EditorFormControl.PredefinedTextRefresh)
            {

                FillPredefinedTextLanguages();
                // Resetting the flag means one refresh request causes only one reload.
                EditorFormControl.PredefinedTextRefresh = false;
            }
        }

        protected override SwissAddonFramework.UI.Components.Form CreateSAPForm()
        {
            SwissAddonFramework.UI.Components.Form ret = base.CreateSAPForm();
            ret.BorderStyle = SwissAddonFramework.UI.Components.Form.FormBorderStyle.None;
            return ret;
        }

        protected override System.Drawing.Rectangle GetInitialDimensions()
        {

            // The window opens at position 100,100 with a size of 605 by 492.
            System.Drawing.Rectangle rec = new System.Drawing.Rectangle(100, 100, 605, 492);
            return rec;
        }

        /// <summary>
        /// Returns the first B1TrimChars entry that s starts with, or "" if none does. If entries
        /// "a" and "ab" are listed in that order, "abc" returns "a".
        /// </summary>
        string GetLeadingInvalidB1(string s)
        {
            foreach (string b1Char in B1TrimChars)
            {
                if (s.StartsWith(b1Char))
                    return b1Char;
            }
            return "";
        }
        /// <summary>
        /// Same as GetLeadingInvalidB1, but checks the end of s.
        /// </summary>
        string GetEndingInvalidB1(string s)
        {
            foreach (string b1Char in B1TrimChars)
            {
                if (s.EndsWith(b1Char))
                    return b1Char;
            }
            return "";
        }

        /// <summary>
        /// Replace string html for HTML display
        /// ie. replace line breaks with <BR> tag 
        /// and page markers with <HR>
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        private string ReplaceWithHTMLTags(string html)
        {

            // Only a trailing "&" or "<" is escaped, so the fragment cannot end in a half entity
            // or tag. For example, "A&" becomes "A&amp;".
            if (html.EndsWith("&")) html = html.Substring(0, html.Length - 1) + "&amp;";
            if (html.EndsWith("<")) html = html.Substring(0, html.Length - 1) + "&lt;";
            // Each carriage return becomes a tag, so "a\r\nb" becomes "a<BR>\nb".
            html = html.Replace("\r", "<BR>");
            html = html.Replace("\r", "<BR>");
            // A page marker followed by a break collapses into one <HR>. This step has to run
            // after the \r replacement and before the bare-marker replacements, or "</np>\r" would
            // end up as "<HR><BR>".
            html = html.Replace("</np><BR>", "<HR>");
            html = html.Replace("</np><br>", "<HR>");
            html = html.Replace("</NP>", "<HR>");
            html = html.Replace("</np>", "<HR>");

            if (LayoutHelper.Settings.ReplaceSpaceByNBSP)
                html = LayoutHelper.LD.ReplaceValueSpacesWithNBSP(html);


            return html;
        }

        #region event handler

        /// <summary>
        /// Allows only one page marker: &lt;HR&gt; is inserted at the start of the body only if the
        /// body source has none yet. Otherwise a message is shown.
        /// </summary>
        protected void tb_Click(object sender, System.EventArgs e)
        {
            if (!sapHtmlEditor1.GetDocumentBodySource().Contains("<HR>"))
                sapHtmlEditor1.HtmlDocument2.GetBody().insertAdjacentHTML("AfterBegin", "<HR>");
            else
                System.Windows.Forms.MessageBox.Show(LanguageManager.T("TALLANIX", "AlreadyInsertedPage"), "zenterel Editor");
        }

        protected void snippetInsert_Click(object sender, System.EventArgs e)
        {
            setText(((ToolStripButton)sender).Text);
        }
        /// <summary>
        /// If no document exists yet, the text is HTML-encoded, CRLF and CR are both turned into
        /// &lt;BR&gt;, and it is loaded as the whole document. For example "a&lt;b\r\nc" is loaded
        /// as "a&amp;lt;b&lt;BR&gt;c". Otherwise the text replaces the selection as literal text.
        /// Errors are logged, not thrown.
        /// </summary>
        protected void setText(string txt)
        {
            try
            {
                if (sapHtmlEditor1.HtmlDocument2 == null)
                {
                    txt = System.Web.HttpUtility.HtmlEncode(txt);
                    txt = txt.Replace("\r\n", "\r").Replace("\r", "<BR>");
                    sapHtmlEditor1.LoadDocument(txt);
                }
                else
                {
                    // set selected text to text
                    ((HtmlEditor.IHTMLTxtRange)sapHtmlEditor1.HtmlDocument2.GetSelection().createRange()).text = txt;
                }

            }
            catch (System.Exception exc) { Debug.WriteMessage("zenterel editor set text: " + exc, Debug.DebugLevel.ERROR); }
        }

        /// <summary>
        /// Unlike setText, pastes the string as markup into the selection and needs a loaded
        /// document. Failures are only logged.
        /// </summary>
        protected void setHtmlText(string txt)
        {
            try
            {
                // set selected text to text
                ((HtmlEditor.IHTMLTxtRange)sapHtmlEditor1.HtmlDocument2.GetSelection().createRange()).pasteHTML(txt);
            }
            catch (System.Exception exc) { Debug.WriteMessage("zenterel editor set HTML text: " + exc, Debug.DebugLevel.ERROR); }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            this.SaveAndExit();
        }
        /// <summary>
        /// GetHTMLValue runs before Close. If it throws, the form stays open and the message is
        /// shown.
        /// </summary>
        private void SaveAndExit()
        {
            try
            {
                // do the saving stuff and exit
                GetHTMLValue();
                this.Close();
            }
            catch (Exception ex)
            {
                SwissAddonFramework.UI.Dialogs.MessageBox.Show(ex.Message, "Ok");
            }
        }

        private void sapButton1_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from activating the menu item is ignored.
                SwissAddonFramework.UI.Components.Menu.MainMenu.MenuItems["43571"].Activate();
            }
            catch (Exception)
            {
            }
        }

        private void sapHtmlEditor1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.Alt && e.KeyCode == Keys.O)
            {
                SaveAndExit();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
            else if (e.Alt && e.KeyCode == Keys.I)
                btnChoose.PerformClick();
        }

        private void button1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // When the OK button has focus, Enter saves as well.
            if ((e.Alt && e.KeyCode == Keys.O) || e.KeyCode == Keys.Enter)
                SaveAndExit();
            else if (e.Alt && e.KeyCode == Keys.I)
                btnChoose.PerformClick();
            else if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        private void cmbPredefinedTexts_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // The two checks are separate ifs, each handling its own key.
            if (e.Alt && e.KeyCode == Keys.O)
            {
                SaveAndExit();
            }
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        #endregion

        /// <summary>
        /// Combo item that pairs a language code with its display text. ToString returns desc, so
        /// the combo shows the description while value holds the code.
        /// </summary>
        class ValueDescContainer
        {
            public string value = "";
            public string desc = "";

            public ValueDescContainer(string value, string desc)
            {
                this.value = value;
                this.desc = desc;
            }
            public override string ToString()
            {
                return this.desc;
            }
        }

        private void cmbPredefinedTextsLang_SelectedIndexChanged(object sender, EventArgs e)
        {
            langCode = ((ValueDescContainer)((System.Windows.Forms.ComboBox)sender).SelectedItem).value;
        }

        private void btnChoose_Click(object sender, EventArgs e)
        {
            cfl.Query.Query = cflSQL.Replace("@@LangCode", langCode);
            // The query that cfl finally gets lists AbsEntry, TextCode and the translated text,
            // falling back to OPDT.Text and cast to NVARCHAR(100), and is converted by
            // ConvertSqlQuery2HanaQuery.
            cfl.Query.Query = SwissAddonFramework.Utils.Hana.ConvertSqlQuery2HanaQuery("SELECT [AbsEntry],[TextCode],CAST(ISNULL(MLT1.[Trans],OPDT.[Text]) AS NVARCHAR(100)) AS [Text] FROM [OPDT] "
                    + "LEFT OUTER JOIN [OMLT] ON CAST(OPDT.[AbsEntry] AS NVARCHAR) = "
                    + "OMLT.[PK] AND OMLT.[FieldAlias] = 'Text' LEFT OUTER JOIN [MLT1] "
                    + "ON OMLT.[TranEntry] = MLT1.[TranEntry] AND MLT1.[LangCode] = '" + (langCode ?? "").Replace("'", "''") + "' ");

            try
            {
                // If the dialog cannot be opened, the error text is shown in a message box.
                cfl.ShowInstance(false);
            }
            catch (Exception ex)
            {
                SwissAddonFramework.UI.Dialogs.MessageBox.Show(ex.Message, "Ok");
            }
        }



    }


}
