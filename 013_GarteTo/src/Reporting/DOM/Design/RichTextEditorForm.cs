/*
 * A modal dialog for editing a report field's text as rich text, read with tags through RtfText or
 * as plain text through SimpleText. Callers set one of these, show the form through the IFormBase
 * members, and read the text back when the result is OK. OK comes from the OK button or
 * Ctrl+Enter, and Cancel from the Cancel button or Escape. Window settings are restored on load
 * and saved on close, and the toolbar loads or saves .rtf files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GarteTo.Framework.Windows.Forms;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Properties;

namespace GarteTo.Reporting.DOM.Design
{
	/// <summary>
	/// Provides a dialog box that allows editing text of a field in the RichText format. 
	/// </summary>
	public class RichTextEditorForm : Form, IFormBase
	{
		/// <exclude/>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) 
				components.Dispose();
			base.Dispose(disposing);
		}

		#region InitializeComponent
		/// <summary>
		/// Builds a three-row table: the toolbar across all columns, the editor in the stretching
		/// middle row, and OK and Cancel in the bottom row. KeyPreview lets the form see Ctrl+Enter
		/// before the editor does.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RichTextEditorForm));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.openFromFileToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.saveToFileToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.richText = new RichEditExtended();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.tableLayoutPanel1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.cancelButton, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this.okButton, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.toolStrip1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.richText, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(400, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(646, 521);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// cancelButton
			// 
			this.cancelButton.AutoSize = true;
			this.cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.lp.SetLocalization(this.cancelButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Common.Dialogs", "Cancel", "Text", "Cancel")}));
			this.cancelButton.Location = new System.Drawing.Point(568, 492);
			this.cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.cancelButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// okButton
			// 
			this.okButton.AutoSize = true;
			this.okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.lp.SetLocalization(this.okButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Common.Dialogs", "OK", "Text", "OK")}));
			this.okButton.Location = new System.Drawing.Point(487, 492);
			this.okButton.Margin = new System.Windows.Forms.Padding(6, 3, 3, 6);
			this.okButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// toolStrip1
			// 
			this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
			this.tableLayoutPanel1.SetColumnSpan(this.toolStrip1, 3);
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openFromFileToolStripButton,
            this.saveToFileToolStripButton});
			this.lp.SetLocalization(this.toolStrip1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStrip1.Size = new System.Drawing.Size(646, 25);
			this.toolStrip1.TabIndex = 0;
			// 
			// openFromFileToolStripButton
			// 
			this.openFromFileToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.openFromFileToolStripButton.Image = global::GarteTo.Reporting.Properties.Resources.Open;
			this.openFromFileToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.openFromFileToolStripButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.DOM.Design.RichTextEditorForm", "OpenFile", "ToolTipText", "Open file")}));
			this.openFromFileToolStripButton.Name = "openFromFileToolStripButton";
			this.openFromFileToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.openFromFileToolStripButton.Text = "Open rich text file";
			this.openFromFileToolStripButton.ToolTipText = "Open file";
			this.openFromFileToolStripButton.Click += new System.EventHandler(this.loadFromFileToolStripButton_Click);
			// 
			// saveToFileToolStripButton
			// 
			this.saveToFileToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.saveToFileToolStripButton.Image = global::GarteTo.Reporting.Properties.Resources.Save;
			this.saveToFileToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.saveToFileToolStripButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.DOM.Design.RichTextEditorForm", "SaveToFile", "ToolTipText", "Save to file")}));
			this.saveToFileToolStripButton.Name = "saveToFileToolStripButton";
			this.saveToFileToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.saveToFileToolStripButton.Text = "Save rich text to file";
			this.saveToFileToolStripButton.ToolTipText = "Save to file";
			this.saveToFileToolStripButton.Click += new System.EventHandler(this.saveToFileToolStripButton_Click);
			// 
			// richText
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.richText, 3);
			this.richText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.richText, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.richText.Location = new System.Drawing.Point(3, 28);
			this.richText.Name = "richText";
			this.richText.Size = new System.Drawing.Size(640, 458);
			this.richText.TabIndex = 1;
			this.richText.Text = "";
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Rich Text Format(*.rtf)|*.rtf| All Files(*.*)|*.*";
			this.lp.SetLocalization(this.openFileDialog, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.Filter = "Rich Text Format(*.rtf)|*.rtf";
			this.lp.SetLocalization(this.saveFileDialog, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			// 
			// lp
			// 
			this.lp.SetLocalization(this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			// 
			// RichTextEditorForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(646, 521);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.DOM.Design.RichTextEditorForm", "RichTextEditor", "Text", "RichText editor")}));
			this.MinimumSize = new System.Drawing.Size(400, 300);
			this.Name = "RichTextEditorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "RichText Editor";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RichTextEditorForm_KeyDown);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private IContainer components;
		private ToolStrip toolStrip1;
		private ToolStripButton openFromFileToolStripButton;
		private ToolStripButton saveToFileToolStripButton;
		private TableLayoutPanel tableLayoutPanel1;
		private RichEditExtended richText;
		private Button okButton;
		private Button cancelButton;
		private OpenFileDialog openFileDialog;
		private SaveFileDialog saveFileDialog;
		private LocalizationProvider lp;

		public RichTextEditorForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The text that contains rtf tags.
		/// </summary>
		public string RtfText
		{
			get
			{
				return richText.Rtf;
			}
			set
			{
				richText.Rtf = value;
			}
		}


		/// <summary>
		/// The string that does not contain rtf tags.
		/// </summary>
		public string SimpleText
		{
			get
			{
				return richText.Text;
			}
			set
			{
				richText.Text = value;
			}
		}

		/// <exclude/>
		private void LoadFromFile()
		{
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{	
				try
				{	
					// Any exception from loading is shown in a message box instead of propagating,
					// so the dialog stays open.
					richText.LoadFile(openFileDialog.FileName);
				}
				catch (Exception err)
				{
					MessageBox.Show(err.Message, "Report Sharp-Shooter", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		/// <exclude/>
		private void SaveToFile()
		{
			if (saveFileDialog.ShowDialog(this)== DialogResult.OK) 
			{	
				try
				{
					richText.SaveFile(saveFileDialog.FileName);
				}
				catch (Exception err)
				{
					MessageBox.Show(err.Message, "Report Sharp-Shooter", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}
		
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed (e);
			Framework.Utilities.UserSettingsManager.SaveSettings(this);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Saved window settings are applied first, then Localize swaps in the translated texts
			// bound in InitializeComponent.
			Framework.Utilities.UserSettingsManager.LoadSettings(this);
			lp.Localize();
		}

		/// <exclude/>
		private void loadFromFileToolStripButton_Click(object sender, EventArgs e)
		{
			LoadFromFile();
		}

		/// <exclude/>
		private void saveToFileToolStripButton_Click(object sender, EventArgs e)
		{
			SaveToFile();
		}

		/// <exclude/>
		private void RichTextEditorForm_KeyDown(object sender, KeyEventArgs e)
		{
			//do this for close on Ctrl+Enter
			if (e.KeyData == (Keys.Control | Keys.Enter) )
				DialogResult = DialogResult.OK;
		}

		#region IFormBase Members

		/// <exclude/>
		DialogResult IFormBase.ShowDialog()
		{
			// The IFormBase members forward to the Form's own methods so callers can drive the
			// dialog through the interface.
			return ShowDialog();
		}

		/// <exclude/>
		DialogResult IFormBase.ShowDialog(IWin32Window owner)
		{
			return ShowDialog(owner);
		}

		/// <exclude/>
		void IFormBase.Show()
		{
			Show();
		}

		/// <exclude/>
		void IFormBase.Show(IWin32Window owner)
		{
			Show(owner);
		}

		/// <exclude/>
		void IFormBase.Close()
		{
			Close();
		}

		#endregion
	}
}
