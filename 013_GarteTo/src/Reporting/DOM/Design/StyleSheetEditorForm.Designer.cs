using System;
using System.Text;
using GarteTo.Framework.Localization;
using System.Collections.Generic;

namespace GarteTo.Reporting.DOM.Design
{
	public class StyleSheetEditorForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.GroupBox stylesGroupBox;
		private System.Windows.Forms.GroupBox propertiesGroupBox;
		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.SplitContainer splitContainer2;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton openStyleSheetToolStripButton;
		private System.Windows.Forms.ToolStripButton saveStyleSheetToolStripButton;
		private System.Windows.Forms.ToolStripButton addToolStripButton;
		private System.Windows.Forms.ToolStripButton removeToolStripButton;
		private System.Windows.Forms.ToolStripButton upToolStripButton;
		private System.Windows.Forms.ToolStripButton downToolStripButton;
		private System.Windows.Forms.ListBox stylesListBox;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.TextBox titleTextBox;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Label descriptionLabel;
		private System.Windows.Forms.TextBox descriptionTextBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private GarteTo.Framework.Windows.Forms.LocalizablePropertyGrid localizablePropertyGrid;
		private System.Windows.Forms.ToolStripButton copyFromMasterToolStripButton;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private LocalizationProvider lp;
		private Document document;

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleSheetEditorForm));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.stylesGroupBox = new System.Windows.Forms.GroupBox();
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.stylesListBox = new System.Windows.Forms.ListBox();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.titleTextBox = new System.Windows.Forms.TextBox();
			this.titleLabel = new System.Windows.Forms.Label();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.descriptionTextBox = new System.Windows.Forms.TextBox();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.openStyleSheetToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.saveStyleSheetToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.addToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.removeToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.upToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.downToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.copyFromMasterToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.propertiesGroupBox = new System.Windows.Forms.GroupBox();
			this.localizablePropertyGrid = new GarteTo.Framework.Windows.Forms.LocalizablePropertyGrid();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.tableLayoutPanel1.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.stylesGroupBox.SuspendLayout();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.RightToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.propertiesGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.okButton, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.cancelButton, 1, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel1, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(544, 457);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// splitContainer1
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.splitContainer1, 2);
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.splitContainer1, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.splitContainer1.Location = new System.Drawing.Point(3, 3);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.stylesGroupBox);
			this.lp.SetLocalization(this.splitContainer1.Panel1, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.propertiesGroupBox);
			this.lp.SetLocalization(this.splitContainer1.Panel2, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.splitContainer1.Size = new System.Drawing.Size(538, 419);
			this.splitContainer1.SplitterDistance = 284;
			this.splitContainer1.TabIndex = 0;
			// 
			// stylesGroupBox
			// 
			this.stylesGroupBox.Controls.Add(this.toolStripContainer1);
			this.stylesGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.stylesGroupBox, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
			new LocalizationBind("Reporting.DOM.Design.StyleSheetEditorForm", "Styles", "Text", "Styles")}));
			this.stylesGroupBox.Location = new System.Drawing.Point(0, 0);
			this.stylesGroupBox.Name = "stylesGroupBox";
			this.stylesGroupBox.Size = new System.Drawing.Size(284, 419);
			this.stylesGroupBox.TabIndex = 0;
			this.stylesGroupBox.TabStop = false;
			this.stylesGroupBox.Text = "Styles";
			// 
			// toolStripContainer1
			// 
			// 
			// toolStripContainer1.BottomToolStripPanel
			// 
			this.toolStripContainer1.BottomToolStripPanel.BackColor = System.Drawing.SystemColors.Control;
			this.lp.SetLocalization(this.toolStripContainer1.BottomToolStripPanel, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.toolStripContainer1.BottomToolStripPanel.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// toolStripContainer1.ContentPanel
			// 
			this.toolStripContainer1.ContentPanel.AutoScroll = true;
			this.toolStripContainer1.ContentPanel.Controls.Add(this.splitContainer2);
			this.lp.SetLocalization(this.toolStripContainer1.ContentPanel, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(254, 375);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// toolStripContainer1.LeftToolStripPanel
			// 
			this.toolStripContainer1.LeftToolStripPanel.BackColor = System.Drawing.SystemColors.Control;
			this.lp.SetLocalization(this.toolStripContainer1.LeftToolStripPanel, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.toolStripContainer1.LeftToolStripPanel.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.lp.SetLocalization(this.toolStripContainer1, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.toolStripContainer1.Location = new System.Drawing.Point(3, 16);
			this.toolStripContainer1.Name = "toolStripContainer1";
			// 
			// toolStripContainer1.RightToolStripPanel
			// 
			this.toolStripContainer1.RightToolStripPanel.BackColor = System.Drawing.SystemColors.Control;
			this.toolStripContainer1.RightToolStripPanel.Controls.Add(this.toolStrip1);
			this.lp.SetLocalization(this.toolStripContainer1.RightToolStripPanel, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.toolStripContainer1.RightToolStripPanel.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStripContainer1.Size = new System.Drawing.Size(278, 400);
			this.toolStripContainer1.TabIndex = 0;
			this.toolStripContainer1.Text = "toolStripContainer1";
			// 
			// toolStripContainer1.TopToolStripPanel
			// 
			this.toolStripContainer1.TopToolStripPanel.BackColor = System.Drawing.SystemColors.Control;
			this.lp.SetLocalization(this.toolStripContainer1.TopToolStripPanel, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.toolStripContainer1.TopToolStripPanel.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.splitContainer2, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.stylesListBox);
			this.lp.SetLocalization(this.splitContainer2.Panel1, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.tableLayoutPanel2);
			this.lp.SetLocalization(this.splitContainer2.Panel2, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.splitContainer2.Size = new System.Drawing.Size(254, 375);
			this.splitContainer2.SplitterDistance = 217;
			this.splitContainer2.TabIndex = 0;
			// 
			// stylesListBox
			// 
			this.stylesListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.stylesListBox.FormattingEnabled = true;
			this.lp.SetLocalization(this.stylesListBox, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.stylesListBox.Location = new System.Drawing.Point(0, 0);
			this.stylesListBox.Name = "stylesListBox";
			this.stylesListBox.Size = new System.Drawing.Size(254, 217);
			this.stylesListBox.TabIndex = 0;
			this.stylesListBox.SelectedIndexChanged += new System.EventHandler(this.styleListBox_SelectedIndexChanged);
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel2.ColumnCount = 2;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add(this.titleTextBox, 1, 0);
			this.tableLayoutPanel2.Controls.Add(this.titleLabel, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.descriptionLabel, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.descriptionTextBox, 0, 2);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel2, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 3;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(254, 154);
			this.tableLayoutPanel2.TabIndex = 0;
			// 
			// titleTextBox
			// 
			this.titleTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lp.SetLocalization(this.titleTextBox, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.titleTextBox.Location = new System.Drawing.Point(36, 3);
			this.titleTextBox.Name = "titleTextBox";
			this.titleTextBox.Size = new System.Drawing.Size(215, 20);
			this.titleTextBox.TabIndex = 1;
			this.titleTextBox.TextChanged += new System.EventHandler(this.styleTitleTextBox_TextChanged);
			// 
			// titleLabel
			// 
			this.titleLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.titleLabel.AutoSize = true;
			this.lp.SetLocalization(this.titleLabel, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
			new LocalizationBind("Reporting.DOM.Design.StyleSheetEditorForm", "Title", "Text", "Title")}));
			this.titleLabel.Location = new System.Drawing.Point(3, 6);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(27, 13);
			this.titleLabel.TabIndex = 0;
			this.titleLabel.Text = "Title";
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.AutoSize = true;
			this.tableLayoutPanel2.SetColumnSpan(this.descriptionLabel, 2);
			this.descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.descriptionLabel, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
			new LocalizationBind("Reporting.DOM.Design.StyleSheetEditorForm", "Description", "Text", "Description")}));
			this.descriptionLabel.Location = new System.Drawing.Point(3, 26);
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new System.Drawing.Size(248, 13);
			this.descriptionLabel.TabIndex = 2;
			this.descriptionLabel.Text = "Description";
			// 
			// descriptionTextBox
			// 
			this.tableLayoutPanel2.SetColumnSpan(this.descriptionTextBox, 2);
			this.descriptionTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.descriptionTextBox, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.descriptionTextBox.Location = new System.Drawing.Point(3, 42);
			this.descriptionTextBox.Multiline = true;
			this.descriptionTextBox.Name = "descriptionTextBox";
			this.descriptionTextBox.Size = new System.Drawing.Size(248, 109);
			this.descriptionTextBox.TabIndex = 3;
			this.descriptionTextBox.TextChanged += new System.EventHandler(this.styleDescriptionTextBox_TextChanged);
			// 
			// toolStrip1
			// 
			this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.openStyleSheetToolStripButton,
			this.saveStyleSheetToolStripButton,
			this.addToolStripButton,
			this.removeToolStripButton,
			this.upToolStripButton,
			this.downToolStripButton,
			this.copyFromMasterToolStripButton});
			this.lp.SetLocalization(this.toolStrip1, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.toolStrip1.Location = new System.Drawing.Point(0, 3);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStrip1.Size = new System.Drawing.Size(24, 163);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.TabStop = true;
			// 
			// openStyleSheetToolStripButton
			// 
			this.openStyleSheetToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.openStyleSheetToolStripButton.Image = global::GarteTo.Reporting.Properties.Resources.Open;
			this.openStyleSheetToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.openStyleSheetToolStripButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
			new LocalizationBind("Common.Dialogs", "Open", "ToolTipText", "Open")}));
			this.openStyleSheetToolStripButton.Name = "openStyleSheetToolStripButton";
			this.openStyleSheetToolStripButton.Size = new System.Drawing.Size(22, 20);
			this.openStyleSheetToolStripButton.Text = "Open StyleSheet";
			this.openStyleSheetToolStripButton.ToolTipText = "Open";
			this.openStyleSheetToolStripButton.Click += new System.EventHandler(this.openStyleSheetToolStripButton_Click);
			// 
			// saveStyleSheetToolStripButton
			// 
			this.saveStyleSheetToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.saveStyleSheetToolStripButton.Image = global::GarteTo.Reporting.Properties.Resources.Save;
			this.saveStyleSheetToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.saveStyleSheetToolStripButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
			new LocalizationBind("Common.Dialogs", "Save", "ToolTipText", "Save")}));
			this.saveStyleSheetToolStripButton.Name = "saveStyleSheetToolStripButton";
			this.saveStyleSheetToolStripButton.Size = new System.Drawing.Size(22, 20);
			this.saveStyleSheetToolStripButton.Text = "Save StyleSheet";
			this.saveStyleSheetToolStripButton.ToolTipText = "Save";
			this.saveStyleSheetToolStripButton.Click += new System.EventHandler(this.saveStyleSheetToolStripButton_Click);
			// 
			// addToolStripButton
			// 
			this.addToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.addToolStripButton.Image = global::GarteTo.Reporting.Properties.Resources.plus;
			this.lp.SetLocalization(this.addToolStripButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
			new LocalizationBind("Reporting.DOM.Design.StyleSheetEditorForm", "AddStyle", "ToolTipText", "Add style")}));
			this.addToolStripButton.Name = "addToolStripButton";
			this.addToolStripButton.Size = new System.Drawing.Size(22, 20);
			this.addToolStripButton.Text = "Add style";
			this.addToolStripButton.ToolTipText = "Add style";
			this.addToolStripButton.Click += new System.EventHandler(this.addToolStripButton_Click);
			// 
			// removeToolStripButton
			// 
			this.removeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.removeToolStripButton.Image = global::GarteTo.Reporting.Properties.Resources.substract;
			this.lp.SetLocalization(this.removeToolStripButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
			new LocalizationBind("Reporting.DOM.Design.StyleSheetEditorForm", "RemoveStyle", "ToolTipText", "Remove style")}));
			this.removeToolStripButton.Name = "removeToolStripButton";
			this.removeToolStripButton.Size = new System.Drawing.Size(22, 20);
			this.removeToolStripButton.Text = "Remove style";
			this.removeToolStripButton.ToolTipText = "Remove style";
			this.removeToolStripButton.Click += new System.EventHandler(this.removeToolStripButton_Click);
			// 
			// upToolStripButton
			// 
			this.upToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.upToolStripButton.Image = global::GarteTo.Reporting.Properties.Resources.up;
			this.lp.SetLocalization(this.upToolStripButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
			new LocalizationBind("Reporting.DOM.Design.StyleSheetEditorForm", "MoveUpStyle", "ToolTipText", "Move up style")}));
			this.upToolStripButton.Name = "upToolStripButton";
			this.upToolStripButton.Size = new System.Drawing.Size(22, 20);
			this.upToolStripButton.Text = "Move up";
			this.upToolStripButton.ToolTipText = "Move up style";
			this.upToolStripButton.Click += new System.EventHandler(this.upToolStripButton_Click);
			// 
			// downToolStripButton
			// 
			this.downToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.downToolStripButton.Image = global::GarteTo.Reporting.Properties.Resources.down;
			this.lp.SetLocalization(this.downToolStripButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
			new LocalizationBind("Reporting.DOM.Design.StyleSheetEditorForm", "MoveDownStyle", "ToolTipText", "Move down style")}));
			this.downToolStripButton.Name = "downToolStripButton";
			this.downToolStripButton.Size = new System.Drawing.Size(22, 20);
			this.downToolStripButton.Text = "Move down";
			this.downToolStripButton.ToolTipText = "Move down style";
			this.downToolStripButton.Click += new System.EventHandler(this.downToolStripButton_Click);
			// 
			// copyFromMasterToolStripButton
			// 
			this.copyFromMasterToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.copyFromMasterToolStripButton.Image = global::GarteTo.Reporting.Properties.Resources.Copyfrommaster;
			this.lp.SetLocalization(this.copyFromMasterToolStripButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.copyFromMasterToolStripButton.Name = "copyFromMasterToolStripButton";
			this.copyFromMasterToolStripButton.Size = new System.Drawing.Size(22, 20);
			this.copyFromMasterToolStripButton.Text = "Copy from master";
			this.copyFromMasterToolStripButton.Click += new System.EventHandler(this.copyFromMasterToolStripButton_Click);
			// 
			// propertiesGroupBox
			// 
			this.propertiesGroupBox.Controls.Add(this.localizablePropertyGrid);
			this.propertiesGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.propertiesGroupBox, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
			new LocalizationBind("Reporting.DOM.Design.StyleSheetEditorForm", "Properties", "Text", "Properties")}));
			this.propertiesGroupBox.Location = new System.Drawing.Point(0, 0);
			this.propertiesGroupBox.Name = "propertiesGroupBox";
			this.propertiesGroupBox.Size = new System.Drawing.Size(250, 419);
			this.propertiesGroupBox.TabIndex = 0;
			this.propertiesGroupBox.TabStop = false;
			this.propertiesGroupBox.Text = "Properties";
			// 
			// localizablePropertyGrid
			// 
			this.localizablePropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.localizablePropertyGrid, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.localizablePropertyGrid.Location = new System.Drawing.Point(3, 16);
			this.localizablePropertyGrid.Name = "localizablePropertyGrid";
			this.localizablePropertyGrid.Size = new System.Drawing.Size(244, 400);
			this.localizablePropertyGrid.TabIndex = 0;
			this.localizablePropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.localizablePropertyGrid_PropertyValueChanged);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.AutoSize = true;
			this.okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.lp.SetLocalization(this.okButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
			new LocalizationBind("Common.Dialogs", "OK", "Text", "OK")}));
			this.okButton.Location = new System.Drawing.Point(385, 428);
			this.okButton.Margin = new System.Windows.Forms.Padding(6, 3, 3, 6);
			this.okButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.AutoSize = true;
			this.cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Dock = System.Windows.Forms.DockStyle.Right;
			this.lp.SetLocalization(this.cancelButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
			new LocalizationBind("Common.Dialogs", "Cancel", "Text", "Cancel")}));
			this.cancelButton.Location = new System.Drawing.Point(466, 428);
			this.cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.cancelButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "rss";
			this.openFileDialog.Filter = "StyleSheet files (*.rss)|*.rss|Xml files(*.xml)|*.xml|All files(*.*)|*.*";
			this.lp.SetLocalization(this.openFileDialog, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.openFileDialog.Title = "Load style sheet";
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "rss";
			this.saveFileDialog.FileName = "Style1";
			this.saveFileDialog.Filter = "StyleSheet files (*.rss)|*.rss|Xml files(*.xml)|*.xml|All files(*.*)|*.*";
			this.lp.SetLocalization(this.saveFileDialog, new LocalizationBindCollection(this.lp, new LocalizationBind[] {}));
			this.saveFileDialog.Title = "Save style sheet";
			// 
			// lp
			// 
			this.lp.SetLocalization(this.lp, new LocalizationBindCollection(this.lp, new LocalizationBind[]
			{
			}));
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(544, 457);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.lp.SetLocalization(this, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
			new LocalizationBind("Reporting.DOM.Design.StyleSheetEditorForm", "StyleSheetEditor", "Text", "Style Sheet Editor")}));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(500, 400);
			this.Name = "StyleSheetEditorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Style Sheet Editor";
			this.VisibleChanged += new System.EventHandler(StyleSheetEditorForm_VisibleChanged);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(Form_KeyDown);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.stylesGroupBox.ResumeLayout(false);
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.RightToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.RightToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.Panel2.PerformLayout();
			this.splitContainer2.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.propertiesGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		public StyleSheetEditorForm(IServiceProvider provider)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			localizablePropertyGrid.Provider = provider;
		}

		public StyleSheetEditorForm(StyleSheet styleSheet, IServiceProvider provider) : 
				this(provider)
		{
			this.StyleSheet = styleSheet;
#if REPORT_DESIGNER
			var d = provider.GetService(typeof(GarteTo.Reporting.Designer.IReportDesignerService)) as GarteTo.Reporting.Designer.ReportDesigner;
			if (d != null && d.reportSlot != null && d.Document != null && d.reportSlot.Manager != null)
			{
				document = d.reportSlot.Manager.GetSubReportTemplate(d.Document.MasterReport);
			}
#endif
			copyFromMasterToolStripButton.Visible = (document != null && document.StyleSheet != null && document.StyleSheet.Styles.Count != 0);
		}

		StyleSheet styleSheet;

		public StyleSheet StyleSheet
		{
			get
			{
				return styleSheet;
			}
			set
			{
				var copy = new StyleSheet();
				copy.Title = value.Title;
				copy.Description = value.Description;
				foreach (Style style in value.Styles)
				{
					copy.Styles.Add((Style)style.Clone());
				}
				styleSheet = copy;
				UpdateControls();
				titleTextBox.Text = styleSheet.Title;
				descriptionTextBox.Text = styleSheet.Description;
			}
		}

		private void UpdateControls()
		{
			var selected = (Style)stylesListBox.SelectedItem;
			stylesListBox.BeginUpdate();
			stylesListBox.Items.Clear();
			foreach (Style item in StyleSheet.Styles)
			{
				stylesListBox.Items.Add(item);
			}
			if (stylesListBox.Items.Count > 0)
			{
				if (selected != null)
				{
					stylesListBox.SelectedItem = selected;
				}
				else
				{
					stylesListBox.SelectedIndex = 0;
				}
			}
			stylesListBox.EndUpdate();
		}

		private void LoadStyleSheet()
		{
			openFileDialog.Title = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Reporting.DOM.Design.StyleSheetEditor", "LoadStyleSheet", "Load style sheet");
			if (openFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
			{
				using (var input = new System.IO.FileStream(openFileDialog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				{
					System.IO.Stream rss = input;
					System.Xml.XmlReader xmlReader = new System.Xml.XmlTextReader(input) { XmlResolver = null };
					while (xmlReader.Read())
					{
						if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
						{
							break;
						}
					}
					var version = xmlReader.GetAttribute("version");
					input.Position = 0L;
					if (version == null || version.Length == 0)
					{
						//this style sheet doesn't contain version
						var newStream = new System.IO.MemoryStream();
						GarteTo.Reporting.Designer.DocumentConverter.Convert(input, newStream);
						newStream.Position = 0L;
						rss = newStream;
						System.Windows.Forms.MessageBox.Show("The style sheet has been converted to Report Sharp-Shooter 2.x format!", "Information", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					}
					StyleSheet = (StyleSheet)GarteTo.Framework.Serialization.XSerializationManager.Read(rss);
				}
			}
		}

		private void SaveStyleSheet()
		{
			saveFileDialog.Title = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Reporting.DOM.Design.StyleSheetEditor", "SaveStyleSheet", "Save style sheet");
			if (saveFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
			{
				GarteTo.Framework.Serialization.XSerializationManager.Write(StyleSheet, saveFileDialog.FileName);
			}
		}

		private void MoveUpStyle()
		{
			var index = stylesListBox.SelectedIndex;
			if (index > 0)
			{
				var style = StyleSheet.Styles[index];
				StyleSheet.Styles.RemoveAt(index);
				StyleSheet.Styles.Insert(index - 1, style);
				UpdateControls();
				stylesListBox.SelectedIndex = index - 1;
			}
		}

		private void MoveDownStyle()
		{
			var index = stylesListBox.SelectedIndex;
			if (index >= 0 && index < stylesListBox.Items.Count - 1)
			{
				var style = StyleSheet.Styles[index];
				StyleSheet.Styles.RemoveAt(index);
				StyleSheet.Styles.Insert(index + 1, style);
				UpdateControls();
				stylesListBox.SelectedIndex = index + 1;
			}
		}

		private bool IsStyleAlreadyExist(string styleName)
		{
			foreach (Style style in StyleSheet.Styles)
			{
				if (style.Name == styleName)
				{
					return true;
				}
			}
			return false;
		}

		private void CopyFromMaster()
		{
			if (document != null && document.StyleSheet != null && document.StyleSheet.Styles.Count != 0)
			{
				foreach (Style style in document.StyleSheet.Styles)
				{
					var s = (Style)style.Clone();
					if (IsStyleAlreadyExist(s.Name))
					{
						s.Name = "master_" + s.Name;
					}
					StyleSheet.Styles.Add(s);
				}
			}
			UpdateControls();
		}

		private void AddStyle()
		{
			var style = new Style();
			style.Name = "New Style";
			StyleSheet.Styles.Add(style);
			UpdateControls();
			stylesListBox.SelectedIndex = stylesListBox.Items.Count - 1;
			localizablePropertyGrid.Focus();
		}

		private void RemoveStyle()
		{
			if (stylesListBox.SelectedIndex != -1)
			{
				var index = stylesListBox.SelectedIndex;
				StyleSheet.Styles.RemoveAt(index);
				UpdateControls();
				if (stylesListBox.Items.Count > 0)
				{
					if (index > stylesListBox.Items.Count - 1)
					{
						stylesListBox.SelectedIndex = stylesListBox.Items.Count - 1;
					}
					else
					{
						stylesListBox.SelectedIndex = index;
					}
				}
			}
		}

		private void styleListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (stylesListBox.SelectedItem != null)
			{
				localizablePropertyGrid.SelectedObject = (Style)stylesListBox.SelectedItem;
			}
			else
			{
				localizablePropertyGrid.SelectedObject = null;
			}
		}

		private void StyleSheetEditorForm_VisibleChanged(object sender, System.EventArgs e)
		{
			if (Visible)
			{
				stylesListBox.Focus();
				if (stylesListBox.Items.Count > 0)
				{
					stylesListBox.SelectedIndex = 0;
				}
			}
		}

		private void propertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			stylesListBox.Items[stylesListBox.SelectedIndex] = stylesListBox.Items[stylesListBox.SelectedIndex];
		}

		private void styleTitleTextBox_TextChanged(object sender, System.EventArgs e)
		{
			StyleSheet.Title = titleTextBox.Text;
		}

		private void styleDescriptionTextBox_TextChanged(object sender, System.EventArgs e)
		{
			StyleSheet.Description = descriptionTextBox.Text;
		}

		private void saveFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (System.IO.File.Exists(saveFileDialog.FileName) && (System.IO.File.GetAttributes(saveFileDialog.FileName) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
			{
				System.Windows.Forms.MessageBox.Show("File is read-only", "Report Sharp-Shooter", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				e.Cancel = true;
			}
		}

		private void openStyleSheetToolStripButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				LoadStyleSheet();
			}
			catch (System.IO.IOException ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
			catch (System.Xml.XmlException)
			{
				System.Windows.Forms.MessageBox.Show("Unexpected file format or the file is corrupted", ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
			catch (System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		private void saveStyleSheetToolStripButton_Click(object sender, System.EventArgs e)
		{
			SaveStyleSheet();
		}

		private void addToolStripButton_Click(object sender, System.EventArgs e)
		{
			AddStyle();
		}

		private void removeToolStripButton_Click(object sender, System.EventArgs e)
		{
			RemoveStyle();
		}

		private void upToolStripButton_Click(object sender, System.EventArgs e)
		{
			MoveUpStyle();
		}

		private void downToolStripButton_Click(object sender, System.EventArgs e)
		{
			MoveDownStyle();
		}

		private void copyFromMasterToolStripButton_Click(object sender, System.EventArgs e)
		{
			CopyFromMaster();
			copyFromMasterToolStripButton.Enabled = false;
		}

		/// <summary>
		/// Способ, который вызывается перед первым отображением формы впервые после запуска.
		/// По умолчанию вызов вызывает событие Load. Невозможно отменить.
		/// Переопределите метод "OnLoad" класса наследника формы вместо добавочного события. 
		///  Если переопределить OnLoad, обязательно вызовите способ OnLoad базового класса, 
		/// чтобы быть уверенным, что событие Load принимается, соответственно.  
		/// </summary>
		/// <param name="e">A EventArgs, содержащий данные события.</param>
		protected override void OnLoad(EventArgs e)
		{
			GarteTo.Framework.Utilities.UserSettingsManager.LoadSettings(this);
			base.OnLoad(e);
			lp.Localize();
		}

		protected override void OnFormClosed(System.Windows.Forms.FormClosedEventArgs e)
		{
			GarteTo.Framework.Utilities.UserSettingsManager.SaveSettings(this);
			base.OnFormClosed(e);
		}

		private void Form_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyData == (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Enter))
			{
				DialogResult = System.Windows.Forms.DialogResult.OK;
			}
		}
		private string DublicateList()
		{
			StringBuilder strDublicate = new StringBuilder();
			List<string> ListStyle = new List<string>();
			List<string> ListDublicate = new List<string>();
			for (int i = 0; i < styleSheet.Styles.Count; i++)
			{
				if (ListStyle.IndexOf(styleSheet.Styles[i].Name) > -1)
					ListDublicate.Add(styleSheet.Styles[i].Name);
				ListStyle.Add(styleSheet.Styles[i].Name);
			}
			ListDublicate.Sort();
			for (int i = 0; i < ListDublicate.Count; i++)
				strDublicate.Append("\n" + ListDublicate[i]);
			return strDublicate.ToString();
		}
		private void okButton_Click(object sender, System.EventArgs e)
		{
			string strDublicte = DublicateList();
			if (strDublicte != "")
			{
				System.Windows.Forms.MessageBox.Show("List contains dublicate name styles:" + strDublicte, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
				return;
			}
			DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void localizablePropertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			if (e.ChangedItem.Label == "Name")
			{
				stylesListBox.Items[stylesListBox.SelectedIndex] = stylesListBox.SelectedItem;
			}
		}
	}
}
