/*
 * A modal editor for a DocumentDataSourceCollection. Assigning DataSourceCollection fills a list
 * box with what each source's Clone() returns, and reading it back wraps whatever the list holds
 * in a new collection. The Add button opens a menu of concrete DocumentDataSource types; choosing
 * one creates an instance with a unique default name. Selecting an entry binds it to the property
 * grid for editing. The isModify flag records adds, deletes and property edits, so that cancelling
 * can ask before the changes are dropped.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing;
using GarteTo.Framework.Windows.Forms;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Utilities;

namespace GarteTo.Reporting.Data.Design
{
	internal class DocumentDataSourceCollectioinEditorForm : Form
	{
        /// <summary>
        /// Cleared whenever a collection is assigned and set by add, delete and property edits;
        /// read only by the closing handler.
        /// </summary>
        private bool isModify = false;
        private IContainer components;
        private ContextMenuStrip contextMenu1;
        private TableLayoutPanel tableLayoutPanel2;
        private Button okButton;
        private Button cancelButton;
        private GroupBox groupBox1;
        private TableLayoutPanel tableLayoutPanel1;
        private SplitContainer splitContainer1;
        private ListBox sourcesListBox;
        private LocalizablePropertyGrid sourcePropertyGrid;
        private Button addButton;
        private Button deleteButton;
        private LocalizationProvider lp;

        public DocumentDataSourceCollectioinEditorForm()
		{
            this.InitializeComponent();
		}

	    /// <summary>
	    /// The getter builds a new collection on every read, holding the objects currently in the
	    /// list box, so reading it after the dialog closes returns the edited entries.
	    /// </summary>
	    public DocumentDataSourceCollection DataSourceCollection
	    {
            get { return this.GetDataSourceCollection(); }
            set { this.SetDataSourceCollection(value); }
	    }

        private void SetDataSourceCollection(DocumentDataSourceCollection documentDataSourceCollection)
        {
            // Assigning a collection resets the flag, so loading data never counts as a change.
            isModify = false;
            this.sourcesListBox.Items.Clear();

            if (documentDataSourceCollection != null)
            {
                // The list holds what Clone() returns rather than the caller's objects, and the
                // property grid later edits those list items.
                foreach (DocumentDataSource source in documentDataSourceCollection)
                    this.sourcesListBox.Items.Add(source.Clone());
            }
        }

        private DocumentDataSourceCollection GetDataSourceCollection()
		{
            DocumentDataSourceCollection result = new DocumentDataSourceCollection();
            
            foreach (DocumentDataSource source in this.sourcesListBox.Items)
                result.Add(source);

            return result;

		}

        private void FillTypes(ContextMenuStrip typeContextMenu)
        {
            try
            {

                // Each concrete derived type becomes a menu item whose Tag carries the Type for
                // contextMenu1_ItemClicked; abstract types are skipped because they cannot be
                // instantiated.
                Type[] types = TypeUtilities.GetAllDerived(typeof(DocumentDataSource));

                foreach (Type type in types)
                {
                    if (type.IsAbstract)
                        continue;

                    ToolStripMenuItem item = new ToolStripMenuItem(type.Name);
                    item.Tag = type;

                    typeContextMenu.Items.Add(item);
                }
            }
            catch (System.Reflection.ReflectionTypeLoadException)
            {
            }
        }

        private void DocumentDataSourceCollectioinEditorForm_Load(object sender, EventArgs e)
        {
            this.lp.Localize();
            UserSettingsManager.LoadSettings(this);
            // Selecting index 0 raises SelectedIndexChanged, which enables Delete and shows the
            // first source in the grid.
            this.FillTypes(contextMenu1);
            if (this.sourcesListBox.Items.Count > 0)
                this.sourcesListBox.SelectedIndex = 0;
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            string message = Language.CurrentLanguage.GetString("Common.Dialog", "ConfirmDelete", "Are you sure you want to delete?");
            if (MessageBox.Show(this, message, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            // The question is asked before the selection is checked.
            int index=this.sourcesListBox.SelectedIndex;
            if (index < 0)
                return;

            isModify = true;
            this.sourcesListBox.Items.RemoveAt(index);
            // After a removal the same index now points to the next item, so it stays selected; if
            // the last item was removed, the one before it is selected. For example, deleting
            // index 4 of 5 selects 3, and deleting the only item leaves no selection.
            if (index < this.sourcesListBox.Items.Count)
                this.sourcesListBox.SelectedIndex = index;
            else
            {
                if (index > 0)
                    this.sourcesListBox.SelectedIndex = index - 1;
            }
        }

 
        /// <summary>
        /// The entry passed as self is skipped by reference, so an item does not clash with its own
        /// name; null compares against every entry.
        /// </summary>
        private bool ExistName(string name, object self)
        {
            foreach (DocumentDataSource source in this.sourcesListBox.Items)
                if (!object.ReferenceEquals(source, self) && source.Name == name)
                    return true;
            return false;

        }

        private void contextMenu1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            Type type=(Type)e.ClickedItem.Tag;
            try
            {
                // CreateInstance needs a public parameterless constructor. Any exception it throws
                // is shown in a message box, and nothing is added.
                DocumentDataSource newSource = (DocumentDataSource)Activator.CreateInstance(type);
                string name = "DataSource";
                
                // Tries DataSource1, DataSource2 and so on, and takes the first unused name: with
                // DataSource1 and DataSource3 present, the new source becomes DataSource2.
                for (int s = 1; ; s++)
                    if (!this.ExistName(name + s.ToString(), null))
                    {
                        newSource.Name = name + s.ToString();
                        break;
                    }
                // Items.Add returns the new index; selecting it shows the new source in the grid
                // at once.
                this.sourcesListBox.SelectedIndex = this.sourcesListBox.Items.Add(newSource);
 
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void sourcesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool enabled=this.sourcesListBox.SelectedIndex >= 0;
            this.deleteButton.Enabled = enabled;
            
            // The grid edits the list item itself, so changes show up in what DataSourceCollection
            // returns.
            this.sourcePropertyGrid.SelectedObject =  enabled ? this.sourcesListBox.Items[this.sourcesListBox.SelectedIndex] : null;
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            // The flag is set as soon as the menu opens, even if no type is then chosen.
            this.isModify = true;
            Point p = new Point(0, this.addButton.Bounds.Height);
            // Opens the menu just below the button, at its bottom-left corner.
            this.contextMenu1.Show(this.addButton, p);
        }

        private void sourcesListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // DrawItem can be raised with index -1 when there is nothing to draw.
            if (e.Index == -1)
                return;

            Graphics g = e.Graphics;

            Color back = Color.White;
            Color text = Color.Black;

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                back = SystemColors.Highlight;
                text = SystemColors.HighlightText;
            }

            g.FillRectangle(new SolidBrush(back), e.Bounds);
            // The 32-pixel item height is split into two 16-pixel rows: the type name in bold on
            // top and the source name in italics below.
            Rectangle textRect = new Rectangle(e.Bounds.Location.X,e.Bounds.Location.Y,e.Bounds.Width,e.Bounds.Height/2);
            Rectangle typeRect = new Rectangle(e.Bounds.Location.X,e.Bounds.Location.Y+e.Bounds.Height/2,e.Bounds.Width,e.Bounds.Height/2);
           
           
            string str1 = this.sourcesListBox.Items[e.Index].GetType().Name;
            g.DrawString(str1, new Font(this.Font, FontStyle.Bold),new SolidBrush(text),textRect);
                
            string str2 = "Data Source Name =  " + this.sourcesListBox.Items[e.Index].ToString();
            g.DrawString(str2,new Font(this.Font, FontStyle.Italic),new SolidBrush(text),typeRect);

        }

        private void DocumentDataSourceCollectioinEditorForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            UserSettingsManager.SaveSettings(this);
        }

        private void DocumentDataSourceCollectioinEditorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a cancelled close with pending changes asks for confirmation; answering
            // anything but Yes keeps the dialog open.
            if (!e.Cancel && this.DialogResult == DialogResult.Cancel && this.isModify)
            {
                string message = Language.CurrentLanguage.GetString("Common.Dialog", "ConfirmResetChanges", "Are you sure you want to reset the changes?");
                e.Cancel = (MessageBox.Show(this, message, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes);
            }
        }
  


        private void sourcePropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            this.isModify = true;
        }


        private void DocumentDataSourceCollectioinEditorForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Because KeyPreview is on, the form sees this key first; an exact Ctrl+Enter sets
            // DialogResult to OK, which closes a modal dialog.
            if (e.KeyData == (Keys.Control | Keys.Enter))
                this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            // components owns contextMenu1 and lp, so they are disposed here.
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list box is owner-drawn with 32-pixel items, OK and Cancel are the accept and cancel
        /// buttons, and the Load, closing and key handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DocumentDataSourceCollectioinEditorForm));
            this.contextMenu1 = new ContextMenuStrip(this.components);
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.groupBox1 = new GroupBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.splitContainer1 = new SplitContainer();
            this.sourcesListBox = new ListBox();
            this.sourcePropertyGrid = new LocalizablePropertyGrid();
            this.addButton = new Button();
            this.deleteButton = new Button();
            this.lp = new LocalizationProvider(this.components);
            this.tableLayoutPanel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenu1
            // 
            this.lp.SetLocalization(this.contextMenu1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.contextMenu1.Name = "contextMenu1";
            this.contextMenu1.ShowImageMargin = false;
            this.contextMenu1.Size = new Size(36, 4);
            this.contextMenu1.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMenu1_ItemClicked);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.okButton, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.cancelButton, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.tableLayoutPanel2, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.tableLayoutPanel2.Location = new Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.Size = new Size(534, 416);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.okButton.AutoSize = true;
            this.okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.okButton.DialogResult = DialogResult.OK;
            this.lp.SetLocalization(this.okButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Common.Dialogs", "OK", "Text", "OK")}));
            this.okButton.Location = new Point(372, 387);
            this.okButton.Margin = new Padding(6, 6, 3, 6);
            this.okButton.MinimumSize = new Size(75, 23);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.AutoSize = true;
            this.cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.lp.SetLocalization(this.cancelButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Common.Dialogs", "Cancel", "Text", "Cancel")}));
            this.cancelButton.Location = new Point(453, 387);
            this.cancelButton.Margin = new Padding(3, 6, 6, 6);
            this.cancelButton.MinimumSize = new Size(75, 23);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.AutoSize = true;
            this.groupBox1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.SetColumnSpan(this.groupBox1, 2);
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.groupBox1.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.groupBox1, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Reporting.Data.Design.DocumentDataSourceCollectionEditorForm", "GroupBoxCaption", "Text", "Document Data Sources")}));
            this.groupBox1.Location = new Point(6, 3);
            this.groupBox1.Margin = new Padding(6, 3, 6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(522, 372);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Document Data Sources";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.addButton, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.deleteButton, 1, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.tableLayoutPanel1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.tableLayoutPanel1.Location = new Point(3, 16);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new Size(516, 353);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.splitContainer1, 4);
            this.splitContainer1.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.splitContainer1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.splitContainer1.Location = new Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.sourcesListBox);
            this.lp.SetLocalization(this.splitContainer1.Panel1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.splitContainer1.Panel2.Controls.Add(this.sourcePropertyGrid);
            this.lp.SetLocalization(this.splitContainer1.Panel2, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.splitContainer1.Size = new Size(510, 315);
            this.splitContainer1.SplitterDistance = 233;
            this.splitContainer1.TabIndex = 0;
            this.splitContainer1.TabStop = false;
            // 
            // sourcesListBox
            // 
            this.sourcesListBox.Dock = DockStyle.Fill;
            this.sourcesListBox.DrawMode = DrawMode.OwnerDrawVariable;
            this.sourcesListBox.FormattingEnabled = true;
            this.sourcesListBox.ItemHeight = 32;
            this.lp.SetLocalization(this.sourcesListBox, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.sourcesListBox.Location = new Point(0, 0);
            this.sourcesListBox.MinimumSize = new Size(150, 150);
            this.sourcesListBox.Name = "sourcesListBox";
            this.sourcesListBox.Size = new Size(233, 315);
            this.sourcesListBox.TabIndex = 0;
            this.sourcesListBox.DrawItem += new DrawItemEventHandler(this.sourcesListBox_DrawItem);
            this.sourcesListBox.SelectedIndexChanged += new EventHandler(this.sourcesListBox_SelectedIndexChanged);
            // 
            // sourcePropertyGrid
            // 
            this.sourcePropertyGrid.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.sourcePropertyGrid, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.sourcePropertyGrid.Location = new Point(0, 0);
            this.sourcePropertyGrid.MinimumSize = new Size(150, 150);
            this.sourcePropertyGrid.Name = "sourcePropertyGrid";
            this.sourcePropertyGrid.Size = new Size(273, 315);
            this.sourcePropertyGrid.TabIndex = 0;
            this.sourcePropertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.sourcePropertyGrid_PropertyValueChanged);
            // 
            // addButton
            // 
            this.addButton.AutoSize = true;
            this.addButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lp.SetLocalization(this.addButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Common.Dialogs", "Add", "Text", "&Add")}));
            this.addButton.Location = new Point(6, 324);
            this.addButton.Margin = new Padding(6, 3, 3, 6);
            this.addButton.MinimumSize = new Size(75, 23);
            this.addButton.Name = "addButton";
            this.addButton.Size = new Size(75, 23);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "&Add";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new EventHandler(this.addButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.AutoSize = true;
            this.deleteButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.deleteButton.Enabled = false;
            this.lp.SetLocalization(this.deleteButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Common.Dialogs", "Delete", "Text", "&Delete")}));
            this.deleteButton.Location = new Point(87, 324);
            this.deleteButton.Margin = new Padding(3, 3, 6, 6);
            this.deleteButton.MinimumSize = new Size(75, 23);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new Size(75, 23);
            this.deleteButton.TabIndex = 1;
            this.deleteButton.Text = "&Delete";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new EventHandler(this.deleteButton_Click);
            // 
            // lp
            // 
            this.lp.SetLocalization(this.lp, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            // 
            // DocumentDataSourceCollectioinEditorForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(534, 416);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.KeyPreview = true;
            this.lp.SetLocalization(this, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Reporting.Data.Design.DocumentDataSourceCollectionEditorForm", "FormCaption", "Text", "Document Data Source Editor")}));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(400, 300);
            this.Name = "DocumentDataSourceCollectioinEditorForm";
            this.SizeGripStyle = SizeGripStyle.Show;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Document Data Source Editor";
            this.FormClosing += new FormClosingEventHandler(this.DocumentDataSourceCollectioinEditorForm_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.DocumentDataSourceCollectioinEditorForm_FormClosed);
            this.Load += new EventHandler(this.DocumentDataSourceCollectioinEditorForm_Load);
            this.KeyDown += new KeyEventHandler(this.DocumentDataSourceCollectioinEditorForm_KeyDown);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

	}
}
