/*
 * Shows a modal message with OK and a "don't show again" check box, and reports whether the user
 * asked to suppress the message.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework.Windows.Forms
{
	/// <exclude/>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MessageForm : Form
	{
		#region InitializeComponent
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.selectionCheckBox = new System.Windows.Forms.CheckBox();
			this.messageLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.selectionCheckBox, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.messageLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.okButton, 0, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			lp.SetLocalization(this.tableLayoutPanel1, new LocalizationBindCollection(lp, new LocalizationBind[] {
			}));
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 47.36842F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 22.55639F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30.07519F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(283, 134);
			this.tableLayoutPanel1.TabIndex = 2;
			this.selectionCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.selectionCheckBox.AutoSize = true;
			lp.SetLocalization(this.selectionCheckBox, new LocalizationBindCollection(lp, new LocalizationBind[] {
				new LocalizationBind("Fraemwork.Windows.Forms.MessageForm", "DonNotShowAgain", "Text", "Don't show this message again"),
			}));
			this.selectionCheckBox.Location = new System.Drawing.Point(3, 69);
			this.selectionCheckBox.Name = "selectionCheckBox";
			this.selectionCheckBox.Size = new System.Drawing.Size(172, 17);
			this.selectionCheckBox.TabIndex = 1;
			this.selectionCheckBox.Text = "Don\'t show this message again";
			this.selectionCheckBox.UseVisualStyleBackColor = true;
			this.messageLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.messageLabel.AutoSize = true;
			lp.SetLocalization(this.messageLabel, new LocalizationBindCollection(lp, new LocalizationBind[] {
			}));
			this.messageLabel.Location = new System.Drawing.Point(3, 25);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(49, 13);
			this.messageLabel.TabIndex = 2;
			this.messageLabel.Text = "message";
			this.okButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.okButton.AutoSize = true;
			this.okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			lp.SetLocalization(this.okButton, new LocalizationBindCollection(lp, new LocalizationBind[] {
				new LocalizationBind("Common.Dialogs", "OK", "Text", "OK"),
			}));
			this.okButton.Location = new System.Drawing.Point(104, 102);
			this.okButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			lp.SetLocalization(this.lp, new LocalizationBindCollection(lp, new LocalizationBind[] {
			}));
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(283, 134);
			this.Controls.Add(this.tableLayoutPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			lp.SetLocalization(this, new LocalizationBindCollection(lp, new LocalizationBind[] {
			}));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "MessageForm";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Private, so instances come only from Show.
		/// </summary>
		private MessageForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns true only when the dialog closes with OK and the box is checked; any other close
		/// returns false.
		/// </summary>
		public static bool Show(string message, string caption)
		{
			using (MessageForm form = new MessageForm())
			{
				form.messageLabel.Text = message;
				form.Text = caption;
				return form.ShowDialog() == DialogResult.OK && form.selectionCheckBox.Checked;
			}
		}

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.CheckBox selectionCheckBox;
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Button okButton;
		private LocalizationProvider lp;
		protected override void OnLoad(EventArgs e)
		{
			// Localizing before base.OnLoad replaces the texts before Load handlers run and before
			// the form is first shown.
			lp.Localize();
			base.OnLoad(e);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
