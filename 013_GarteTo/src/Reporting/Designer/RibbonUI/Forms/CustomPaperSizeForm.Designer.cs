using System;
using GarteTo.Reporting.Designer.RibbonUI.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace GarteTo.Reporting.Designer.RibbonUI.Forms
{
	partial class CustomPaperSizeForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._widthLabel = new System.Windows.Forms.Label();
			this._heightLabel = new System.Windows.Forms.Label();
			this._widthTextBox = new System.Windows.Forms.TextBox();
			this._heightTextBox = new System.Windows.Forms.TextBox();
			this._unitLabel1 = new System.Windows.Forms.Label();
			this._unitLabel2 = new System.Windows.Forms.Label();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this._widthLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._heightLabel, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this._widthTextBox, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this._heightTextBox, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this._unitLabel1, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this._unitLabel2, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 2);
			this.lp.SetLocalization( this.tableLayoutPanel1, new GarteTo.Framework.Localization.LocalizationBindCollection( this.lp, new GarteTo.Framework.Localization.LocalizationBind[ 0 ] ) );
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 3);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(164, 82);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// _widthLabel
			// 
			this._widthLabel.AutoSize = true;
			this.lp.SetLocalization( this._widthLabel, new GarteTo.Framework.Localization.LocalizationBindCollection( this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind( "Common.Properties", "Width", "Text", "Width" ) } ) );
			this._widthLabel.Location = new System.Drawing.Point(3, 6);
			this._widthLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
			this._widthLabel.Name = "_widthLabel";
			this._widthLabel.Size = new System.Drawing.Size(35, 13);
			this._widthLabel.TabIndex = 0;
			this._widthLabel.Text = "Width";
			// 
			// _heightLabel
			// 
			this._heightLabel.AutoSize = true;
			this.lp.SetLocalization( this._heightLabel, new GarteTo.Framework.Localization.LocalizationBindCollection( this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind( "Common.Properties", "Height", "Text", "Height" ) } ) );
			this._heightLabel.Location = new System.Drawing.Point(3, 32);
			this._heightLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
			this._heightLabel.Name = "_heightLabel";
			this._heightLabel.Size = new System.Drawing.Size(38, 13);
			this._heightLabel.TabIndex = 2;
			this._heightLabel.Text = "Height";
			// 
			// _widthTextBox
			// 
			this._widthTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization( this._widthTextBox, new GarteTo.Framework.Localization.LocalizationBindCollection( this.lp, new GarteTo.Framework.Localization.LocalizationBind[ 0 ] ) );
			this._widthTextBox.Location = new System.Drawing.Point(47, 3);
			this._widthTextBox.Name = "_widthTextBox";
			this._widthTextBox.Size = new System.Drawing.Size(87, 20);
			this._widthTextBox.TabIndex = 5;
			// 
			// _heightTextBox
			// 
			this._heightTextBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.lp.SetLocalization( this._heightTextBox, new GarteTo.Framework.Localization.LocalizationBindCollection( this.lp, new GarteTo.Framework.Localization.LocalizationBind[ 0 ] ) );
			this._heightTextBox.Location = new System.Drawing.Point(47, 29);
			this._heightTextBox.Name = "_heightTextBox";
			this._heightTextBox.Size = new System.Drawing.Size(87, 20);
			this._heightTextBox.TabIndex = 6;
			// 
			// _unitLabel1
			// 
			this._unitLabel1.AutoSize = true;
			this.lp.SetLocalization( this._unitLabel1, new GarteTo.Framework.Localization.LocalizationBindCollection( this.lp, new GarteTo.Framework.Localization.LocalizationBind[ 0 ] ) );
			this._unitLabel1.Location = new System.Drawing.Point(140, 6);
			this._unitLabel1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
			this._unitLabel1.Name = "_unitLabel1";
			this._unitLabel1.Size = new System.Drawing.Size(21, 13);
			this._unitLabel1.TabIndex = 7;
			this._unitLabel1.Text = "cm";
			// 
			// _unitLabel2
			// 
			this._unitLabel2.AutoSize = true;
			this.lp.SetLocalization( this._unitLabel2, new GarteTo.Framework.Localization.LocalizationBindCollection( this.lp, new GarteTo.Framework.Localization.LocalizationBind[ 0 ] ) );
			this._unitLabel2.Location = new System.Drawing.Point(140, 32);
			this._unitLabel2.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
			this._unitLabel2.Name = "_unitLabel2";
			this._unitLabel2.Size = new System.Drawing.Size(21, 13);
			this._unitLabel2.TabIndex = 8;
			this._unitLabel2.Text = "cm";
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel2.ColumnCount = 3;
			this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 3);
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.Controls.Add(this._okButton, 1, 0);
			this.tableLayoutPanel2.Controls.Add(this._cancelButton, 2, 0);
			this.lp.SetLocalization( this.tableLayoutPanel2, new GarteTo.Framework.Localization.LocalizationBindCollection( this.lp, new GarteTo.Framework.Localization.LocalizationBind[ 0 ] ) );
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 52);
			this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 1;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.Size = new System.Drawing.Size(164, 30);
			this.tableLayoutPanel2.TabIndex = 4;
			// 
			// _okButton
			// 
			this._okButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.lp.SetLocalization( this._okButton, new GarteTo.Framework.Localization.LocalizationBindCollection( this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind( "Common.Dialogs", "OK", "Text", "OK" ) } ) );
			this._okButton.Location = new System.Drawing.Point(5, 3);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(75, 23);
			this._okButton.TabIndex = 0;
			this._okButton.Text = "OK";
			this._okButton.UseVisualStyleBackColor = true;
			// 
			// _cancelButton
			// 
			this._cancelButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.lp.SetLocalization( this._cancelButton, new GarteTo.Framework.Localization.LocalizationBindCollection( this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind( "Common.Dialogs", "Cancel", "Text", "Cancel" ) } ) );
			this._cancelButton.Location = new System.Drawing.Point(86, 3);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(75, 23);
			this._cancelButton.TabIndex = 1;
			this._cancelButton.Text = "Cancel";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// lp
			// 
			this.lp.SetLocalization( this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection( this.lp, new GarteTo.Framework.Localization.LocalizationBind[ 0 ] ) );
			// 
			// CustomPaperSizeForm
			// 
			this.AcceptButton = this._okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.CancelButton = this._cancelButton;
			this.ClientSize = new System.Drawing.Size(164, 85);
			this.Controls.Add(this.tableLayoutPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = RibbonResources.RSS_icon;
			this.lp.SetLocalization( this, new GarteTo.Framework.Localization.LocalizationBindCollection( this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind( "Reporting.Designer.RibbonUI.CustomPaperSizeForm", "CustomPaperSizeForm", "Text", "Paper Size Editor" ) } ) );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(170, 110);
			this.Name = "CustomPaperSizeForm";
			this.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Paper Size Editor";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CustomPaperSizeForm_FormClosing);
			this.Shown += new System.EventHandler(this.CustomPaperSizeForm_Shown);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label _widthLabel;
		private System.Windows.Forms.Label _heightLabel;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private GarteTo.Framework.Localization.LocalizationProvider lp;
		private System.Windows.Forms.Label _unitLabel2;
		private System.Windows.Forms.Label _unitLabel1;
		private System.Windows.Forms.TextBox _widthTextBox;
		private System.Windows.Forms.TextBox _heightTextBox;
	}
}
