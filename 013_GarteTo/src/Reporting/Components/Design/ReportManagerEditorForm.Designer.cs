using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using GarteTo.Framework.Localization;

namespace GarteTo.Reporting.Components.Design
{
	internal partial class ReportManagerEditorForm
	{
		private IContainer components;
		private TableLayoutPanel tableLayoutPanel1;
		private TabControl tabControl1;
		private TabPage reportEditor;
		private TabPage dataSource;
		private Button okButton;
		private Button cancelButton;
		private ReportSlotCollectionEditorControl reportSlotCollectionEditorControl1;
		private ObjectPointerCollectionEditorControl objectPointerCollectionEditorControl1;
		private LocalizationProvider lp;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.tabControl1 = new TabControl();
			this.reportEditor = new TabPage();
			this.reportSlotCollectionEditorControl1 = new ReportSlotCollectionEditorControl();
			this.dataSource = new TabPage();
			this.objectPointerCollectionEditorControl1 = new ObjectPointerCollectionEditorControl();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.lp = new LocalizationProvider(this.components);
			this.tableLayoutPanel1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.reportEditor.SuspendLayout();
			this.dataSource.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.tabControl1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.okButton, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.cancelButton, 2, 1);
			this.tableLayoutPanel1.Dock = DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
			this.tableLayoutPanel1.Location = new Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.Size = new Size(639, 485);
			this.tableLayoutPanel1.TabIndex = 0;
			this.tableLayoutPanel1.SetColumnSpan(this.tabControl1, 3);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.reportEditor);
			this.tabControl1.Controls.Add(this.dataSource);
			this.tabControl1.Dock = DockStyle.Fill;
			this.lp.SetLocalization(this.tabControl1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
			this.tabControl1.Location = new Point(3, 3);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new Size(633, 450);
			this.tabControl1.TabIndex = 0;
			// 
			// reportEditor
			// 
			this.reportEditor.Controls.Add(this.reportSlotCollectionEditorControl1);
			this.lp.SetLocalization(this.reportEditor, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
				new LocalizationBind("Reporting.Components.Design.ReportManagerEditor", "Reports", "Text", "Reports")}));
			this.reportEditor.Location = new Point(4, 22);
			this.reportEditor.Name = "reportEditor";
			this.reportEditor.Padding = new Padding(3);
			this.reportEditor.Size = new Size(625, 424);
			this.reportEditor.TabIndex = 0;
			this.reportEditor.Text = "Reports";
			this.reportEditor.UseVisualStyleBackColor = true;
			// 
			// reportSlotCollectionEditorControl1
			// 
			this.reportSlotCollectionEditorControl1.Dock = DockStyle.Fill;
			this.lp.SetLocalization(this.reportSlotCollectionEditorControl1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
			this.reportSlotCollectionEditorControl1.Location = new Point(3, 3);
			this.reportSlotCollectionEditorControl1.Manager = null;
			this.reportSlotCollectionEditorControl1.Name = "reportSlotCollectionEditorControl1";
			this.reportSlotCollectionEditorControl1.Objects = null;
			this.reportSlotCollectionEditorControl1.Size = new Size(619, 418);
			this.reportSlotCollectionEditorControl1.TabIndex = 0;
			// 
			// dataSource
			// 
			this.dataSource.Controls.Add(this.objectPointerCollectionEditorControl1);
			this.lp.SetLocalization(this.dataSource, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
				new LocalizationBind("Reporting.Components.Design.ReportManagerEditor", "DataSources", "Text", "Data sources")}));
			this.dataSource.Location = new Point(4, 22);
			this.dataSource.Name = "dataSource";
			this.dataSource.Padding = new Padding(3);
			this.dataSource.Size = new Size(625, 424);
			this.dataSource.TabIndex = 1;
			this.dataSource.Text = "Data sources";
			this.dataSource.UseVisualStyleBackColor = true;
			// 
			// objectPointerCollectionEditorControl1
			// 
			this.objectPointerCollectionEditorControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.objectPointerCollectionEditorControl1.IsObjectPointerCollectionChange = false;
			this.lp.SetLocalization(this.objectPointerCollectionEditorControl1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
			this.objectPointerCollectionEditorControl1.Location = new Point(6, 6);
			this.objectPointerCollectionEditorControl1.Name = "objectPointerCollectionEditorControl1";
			this.objectPointerCollectionEditorControl1.Objects = new ObjectPointerCollection(new string[0], new object[0]);
			this.objectPointerCollectionEditorControl1.Reference = null;
			this.objectPointerCollectionEditorControl1.Size = new Size(614, 412);
			this.objectPointerCollectionEditorControl1.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.DialogResult = DialogResult.OK;
			this.lp.SetLocalization(this.okButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
				new LocalizationBind("Common.Dialogs", "OK", "Text", "OK")}));
			this.okButton.Location = new Point(480, 459);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.lp.SetLocalization(this.cancelButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
				new LocalizationBind("Common.Dialogs", "Cancel", "Text", "Cancel")}));
			this.cancelButton.Location = new Point(561, 459);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
			// 
			// lp
			// 
			this.lp.SetLocalization(this.lp, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
			// 
			// ReportManagerEditorForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(639, 485);
			this.Controls.Add(this.tableLayoutPanel1);
			this.KeyPreview = true;
			this.lp.SetLocalization(this, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
				new LocalizationBind("Reporting.Components.Design.ReportManagerEditor", "ReportManagerEditor", "Text", "ReportManager editor")}));
			this.MinimumSize = new Size(400, 250);
			this.Name = "ReportManagerEditorForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "ReportManager editor";
			this.KeyDown += new KeyEventHandler(this.ReportManagerEditorForm_KeyDown);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.reportEditor.ResumeLayout(false);
			this.dataSource.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
