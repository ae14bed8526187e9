/*
 * Shows a panel where the report designer user picks a horizontal alignment, a vertical alignment
 * and the area to align within, each as a group of radio buttons. InitializeComponent builds the
 * buttons and registers their caption bindings. The three read-only properties turn whichever
 * buttons are checked into AlignAction and AlignBoundKind values. Each group sits in its own
 * container, so WinForms lets only one button per group be checked. The defaults are None, None
 * and Selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GarteTo.Reporting.Designer
{
	internal class AlignControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Owns the localization provider, because lp is built with this container, so disposing it
		/// in Dispose also releases lp.
		/// </summary>
		private IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.hAlignGroupBox = new System.Windows.Forms.GroupBox();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.hAlignNoneRadioButton = new System.Windows.Forms.RadioButton();
			this.hAlignLeftRadioButton = new System.Windows.Forms.RadioButton();
			this.hAlignCenterRadioButton = new System.Windows.Forms.RadioButton();
			this.hAlignRightRadioButton = new System.Windows.Forms.RadioButton();
			this.hAlignJustifyRadioButton = new System.Windows.Forms.RadioButton();
			this.vAlignGroupBox = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.vAlignNoneRadioButton = new System.Windows.Forms.RadioButton();
			this.vAlignTopRadioButton = new System.Windows.Forms.RadioButton();
			this.vAlignCenterRadioButton = new System.Windows.Forms.RadioButton();
			this.vAlignBottomRadioButton = new System.Windows.Forms.RadioButton();
			this.vAlignJustifyRadioButton = new System.Windows.Forms.RadioButton();
			this.withinGroupBox = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this.pageRadioButton = new System.Windows.Forms.RadioButton();
			this.selectionRadioButton = new System.Windows.Forms.RadioButton();
			this.bandRadioButton = new System.Windows.Forms.RadioButton();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.tableLayoutPanel1.SuspendLayout();
			this.hAlignGroupBox.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.vAlignGroupBox.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.withinGroupBox.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			this.SuspendLayout();
			//
			// tableLayoutPanel1
			//
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.hAlignGroupBox, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.vAlignGroupBox, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.withinGroupBox, 1, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				}));
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(324, 188);
			this.tableLayoutPanel1.TabIndex = 0;
			//
			// hAlignGroupBox
			//
			this.hAlignGroupBox.AutoSize = true;
			this.hAlignGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.SetColumnSpan(this.hAlignGroupBox, 2);
			this.hAlignGroupBox.Controls.Add(this.flowLayoutPanel1);
			this.hAlignGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.hAlignGroupBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Horizontal", "Text", "Horizontal")}));
			this.hAlignGroupBox.Location = new System.Drawing.Point(3, 3);
			this.hAlignGroupBox.Name = "hAlignGroupBox";
			this.hAlignGroupBox.Size = new System.Drawing.Size(318, 42);
			this.hAlignGroupBox.TabIndex = 0;
			this.hAlignGroupBox.TabStop = false;
			this.hAlignGroupBox.Text = "Horizontal";
			//
			// flowLayoutPanel1
			//
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.Controls.Add(this.hAlignNoneRadioButton);
			this.flowLayoutPanel1.Controls.Add(this.hAlignLeftRadioButton);
			this.flowLayoutPanel1.Controls.Add(this.hAlignCenterRadioButton);
			this.flowLayoutPanel1.Controls.Add(this.hAlignRightRadioButton);
			this.flowLayoutPanel1.Controls.Add(this.hAlignJustifyRadioButton);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.flowLayoutPanel1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				}));
			this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 16);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(312, 23);
			this.flowLayoutPanel1.TabIndex = 0;
			//
			// hAlignNoneRadioButton
			//
			this.hAlignNoneRadioButton.AutoSize = true;
			this.hAlignNoneRadioButton.Checked = true;
			this.lp.SetLocalization(this.hAlignNoneRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "None", "Text", "None")}));
			this.hAlignNoneRadioButton.Location = new System.Drawing.Point(3, 3);
			this.hAlignNoneRadioButton.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.hAlignNoneRadioButton.Name = "hAlignNoneRadioButton";
			this.hAlignNoneRadioButton.Size = new System.Drawing.Size(51, 17);
			this.hAlignNoneRadioButton.TabIndex = 0;
			this.hAlignNoneRadioButton.TabStop = true;
			this.hAlignNoneRadioButton.Text = "None";
			this.hAlignNoneRadioButton.UseVisualStyleBackColor = true;
			//
			// hAlignLeftRadioButton
			//
			this.hAlignLeftRadioButton.AutoSize = true;
			this.lp.SetLocalization(this.hAlignLeftRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Left", "Text", "Left")}));
			this.hAlignLeftRadioButton.Location = new System.Drawing.Point(67, 3);
			this.hAlignLeftRadioButton.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.hAlignLeftRadioButton.Name = "hAlignLeftRadioButton";
			this.hAlignLeftRadioButton.Size = new System.Drawing.Size(43, 17);
			this.hAlignLeftRadioButton.TabIndex = 1;
			this.hAlignLeftRadioButton.Text = "Left";
			this.hAlignLeftRadioButton.UseVisualStyleBackColor = true;
			//
			// hAlignCenterRadioButton
			//
			this.hAlignCenterRadioButton.AutoSize = true;
			this.lp.SetLocalization(this.hAlignCenterRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Center", "Text", "Center")}));
			this.hAlignCenterRadioButton.Location = new System.Drawing.Point(123, 3);
			this.hAlignCenterRadioButton.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.hAlignCenterRadioButton.Name = "hAlignCenterRadioButton";
			this.hAlignCenterRadioButton.Size = new System.Drawing.Size(56, 17);
			this.hAlignCenterRadioButton.TabIndex = 2;
			this.hAlignCenterRadioButton.Text = "Center";
			this.hAlignCenterRadioButton.UseVisualStyleBackColor = true;
			//
			// hAlignRightRadioButton
			//
			this.hAlignRightRadioButton.AutoSize = true;
			this.lp.SetLocalization(this.hAlignRightRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Right", "Text", "Right")}));
			this.hAlignRightRadioButton.Location = new System.Drawing.Point(192, 3);
			this.hAlignRightRadioButton.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.hAlignRightRadioButton.Name = "hAlignRightRadioButton";
			this.hAlignRightRadioButton.Size = new System.Drawing.Size(50, 17);
			this.hAlignRightRadioButton.TabIndex = 3;
			this.hAlignRightRadioButton.Text = "Right";
			this.hAlignRightRadioButton.UseVisualStyleBackColor = true;
			//
			// hAlignJustifyRadioButton
			//
			this.hAlignJustifyRadioButton.AutoSize = true;
			this.lp.SetLocalization(this.hAlignJustifyRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Justify", "Text", "Justify")}));
			this.hAlignJustifyRadioButton.Location = new System.Drawing.Point(255, 3);
			this.hAlignJustifyRadioButton.Name = "hAlignJustifyRadioButton";
			this.hAlignJustifyRadioButton.Size = new System.Drawing.Size(54, 17);
			this.hAlignJustifyRadioButton.TabIndex = 4;
			this.hAlignJustifyRadioButton.Text = "Justify";
			this.hAlignJustifyRadioButton.UseVisualStyleBackColor = true;
			//
			// vAlignGroupBox
			//
			this.vAlignGroupBox.AutoSize = true;
			this.vAlignGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.vAlignGroupBox.Controls.Add(this.tableLayoutPanel2);
			this.vAlignGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.vAlignGroupBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Vertical", "Text", "Vertical")}));
			this.vAlignGroupBox.Location = new System.Drawing.Point(3, 51);
			this.vAlignGroupBox.Name = "vAlignGroupBox";
			this.vAlignGroupBox.Size = new System.Drawing.Size(77, 134);
			this.vAlignGroupBox.TabIndex = 1;
			this.vAlignGroupBox.TabStop = false;
			this.vAlignGroupBox.Text = "Vertical";
			//
			// tableLayoutPanel2
			//
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel2.ColumnCount = 1;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100.0F));
			this.tableLayoutPanel2.Controls.Add(this.vAlignNoneRadioButton, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.vAlignTopRadioButton, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.vAlignCenterRadioButton, 0, 2);
			this.tableLayoutPanel2.Controls.Add(this.vAlignBottomRadioButton, 0, 3);
			this.tableLayoutPanel2.Controls.Add(this.vAlignJustifyRadioButton, 0, 4);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel2, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				}));
			this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 6;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100.0F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(71, 115);
			this.tableLayoutPanel2.TabIndex = 0;
			//
			// vAlignNoneRadioButton
			//
			this.vAlignNoneRadioButton.AutoSize = true;
			this.vAlignNoneRadioButton.Checked = true;
			this.vAlignNoneRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.vAlignNoneRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "None", "Text", "None")}));
			this.vAlignNoneRadioButton.Location = new System.Drawing.Point(3, 3);
			this.vAlignNoneRadioButton.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.vAlignNoneRadioButton.Name = "vAlignNoneRadioButton";
			this.vAlignNoneRadioButton.Size = new System.Drawing.Size(58, 17);
			this.vAlignNoneRadioButton.TabIndex = 0;
			this.vAlignNoneRadioButton.TabStop = true;
			this.vAlignNoneRadioButton.Text = "None";
			this.vAlignNoneRadioButton.UseVisualStyleBackColor = true;
			//
			// vAlignTopRadioButton
			//
			this.vAlignTopRadioButton.AutoSize = true;
			this.vAlignTopRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.vAlignTopRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Top", "Text", "Top")}));
			this.vAlignTopRadioButton.Location = new System.Drawing.Point(3, 26);
			this.vAlignTopRadioButton.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.vAlignTopRadioButton.Name = "vAlignTopRadioButton";
			this.vAlignTopRadioButton.Size = new System.Drawing.Size(58, 17);
			this.vAlignTopRadioButton.TabIndex = 1;
			this.vAlignTopRadioButton.Text = "Top";
			this.vAlignTopRadioButton.UseVisualStyleBackColor = true;
			//
			// vAlignCenterRadioButton
			//
			this.vAlignCenterRadioButton.AutoSize = true;
			this.vAlignCenterRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.vAlignCenterRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Center", "Text", "Center")}));
			this.vAlignCenterRadioButton.Location = new System.Drawing.Point(3, 49);
			this.vAlignCenterRadioButton.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.vAlignCenterRadioButton.Name = "vAlignCenterRadioButton";
			this.vAlignCenterRadioButton.Size = new System.Drawing.Size(58, 17);
			this.vAlignCenterRadioButton.TabIndex = 2;
			this.vAlignCenterRadioButton.Text = "Center";
			this.vAlignCenterRadioButton.UseVisualStyleBackColor = true;
			//
			// vAlignBottomRadioButton
			//
			this.vAlignBottomRadioButton.AutoSize = true;
			this.vAlignBottomRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.vAlignBottomRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Bottom", "Text", "Bottom")}));
			this.vAlignBottomRadioButton.Location = new System.Drawing.Point(3, 72);
			this.vAlignBottomRadioButton.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.vAlignBottomRadioButton.Name = "vAlignBottomRadioButton";
			this.vAlignBottomRadioButton.Size = new System.Drawing.Size(58, 17);
			this.vAlignBottomRadioButton.TabIndex = 3;
			this.vAlignBottomRadioButton.Text = "Bottom";
			this.vAlignBottomRadioButton.UseVisualStyleBackColor = true;
			//
			// vAlignJustifyRadioButton
			//
			this.vAlignJustifyRadioButton.AutoSize = true;
			this.vAlignJustifyRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.vAlignJustifyRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Justify", "Text", "Justify")}));
			this.vAlignJustifyRadioButton.Location = new System.Drawing.Point(3, 95);
			this.vAlignJustifyRadioButton.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
			this.vAlignJustifyRadioButton.Name = "vAlignJustifyRadioButton";
			this.vAlignJustifyRadioButton.Size = new System.Drawing.Size(58, 17);
			this.vAlignJustifyRadioButton.TabIndex = 4;
			this.vAlignJustifyRadioButton.Text = "Justify";
			this.vAlignJustifyRadioButton.UseVisualStyleBackColor = true;
			//
			// withinGroupBox
			//
			this.withinGroupBox.AutoSize = true;
			this.withinGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.withinGroupBox.Controls.Add(this.tableLayoutPanel3);
			this.withinGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.withinGroupBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Within", "Text", "Within")}));
			this.withinGroupBox.Location = new System.Drawing.Point(86, 51);
			this.withinGroupBox.Name = "withinGroupBox";
			this.withinGroupBox.Size = new System.Drawing.Size(235, 134);
			this.withinGroupBox.TabIndex = 2;
			this.withinGroupBox.TabStop = false;
			this.withinGroupBox.Text = "Within";
			//
			// tableLayoutPanel3
			//
			this.tableLayoutPanel3.AutoSize = true;
			this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel3.ColumnCount = 1;
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100.0F));
			this.tableLayoutPanel3.Controls.Add(this.pageRadioButton, 0, 0);
			this.tableLayoutPanel3.Controls.Add(this.selectionRadioButton, 0, 1);
			this.tableLayoutPanel3.Controls.Add(this.bandRadioButton, 0, 2);
			this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel3, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				}));
			this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 16);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.RowCount = 4;
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100.0F));
			this.tableLayoutPanel3.Size = new System.Drawing.Size(229, 115);
			this.tableLayoutPanel3.TabIndex = 0;
			//
			// pageRadioButton
			//
			this.pageRadioButton.AutoSize = true;
			this.pageRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.pageRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Page", "Text", "Page")}));
			this.pageRadioButton.Location = new System.Drawing.Point(3, 3);
			this.pageRadioButton.Name = "pageRadioButton";
			this.pageRadioButton.Size = new System.Drawing.Size(223, 17);
			this.pageRadioButton.TabIndex = 0;
			this.pageRadioButton.Text = "Page";
			this.pageRadioButton.UseVisualStyleBackColor = true;
			//
			// selectionRadioButton
			//
			this.selectionRadioButton.AutoSize = true;
			this.selectionRadioButton.Checked = true;
			this.selectionRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.selectionRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Selection", "Text", "Selection")}));
			this.selectionRadioButton.Location = new System.Drawing.Point(3, 26);
			this.selectionRadioButton.Name = "selectionRadioButton";
			this.selectionRadioButton.Size = new System.Drawing.Size(223, 17);
			this.selectionRadioButton.TabIndex = 1;
			this.selectionRadioButton.TabStop = true;
			this.selectionRadioButton.Text = "Selection";
			this.selectionRadioButton.UseVisualStyleBackColor = true;
			//
			// bandRadioButton
			//
			this.bandRadioButton.AutoSize = true;
			this.bandRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.bandRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.AlignControl", "Band", "Text", "Band")}));
			this.bandRadioButton.Location = new System.Drawing.Point(3, 49);
			this.bandRadioButton.Name = "bandRadioButton";
			this.bandRadioButton.Size = new System.Drawing.Size(223, 17);
			this.bandRadioButton.TabIndex = 2;
			this.bandRadioButton.Text = "Band";
			this.bandRadioButton.UseVisualStyleBackColor = true;
			//
			// lp
			//
			this.lp.SetLocalization(this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				}));
			//
			// AlignControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tableLayoutPanel1);
			this.lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				}));
			this.Name = "AlignControl";
			this.Size = new System.Drawing.Size(324, 188);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.hAlignGroupBox.ResumeLayout(false);
			this.hAlignGroupBox.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.vAlignGroupBox.ResumeLayout(false);
			this.vAlignGroupBox.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.withinGroupBox.ResumeLayout(false);
			this.withinGroupBox.PerformLayout();
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.GroupBox hAlignGroupBox;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.RadioButton hAlignNoneRadioButton;
		private System.Windows.Forms.RadioButton hAlignLeftRadioButton;
		private System.Windows.Forms.RadioButton hAlignCenterRadioButton;
		private System.Windows.Forms.RadioButton hAlignRightRadioButton;
		private System.Windows.Forms.RadioButton hAlignJustifyRadioButton;
		private System.Windows.Forms.GroupBox vAlignGroupBox;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.RadioButton vAlignNoneRadioButton;
		private System.Windows.Forms.RadioButton vAlignTopRadioButton;
		private System.Windows.Forms.RadioButton vAlignCenterRadioButton;
		private System.Windows.Forms.RadioButton vAlignBottomRadioButton;
		private System.Windows.Forms.RadioButton vAlignJustifyRadioButton;
		private System.Windows.Forms.GroupBox withinGroupBox;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private System.Windows.Forms.RadioButton pageRadioButton;
		private System.Windows.Forms.RadioButton selectionRadioButton;
		private System.Windows.Forms.RadioButton bandRadioButton;
		private GarteTo.Framework.Localization.LocalizationProvider lp;
		#endregion

		public AlignControl()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}

		/// <summary>
		/// Left maps to Near and Right to Far, so the same values serve both axes. If no button is
		/// checked, the chain falls through to None.
		/// </summary>
		public AlignAction HAlign
		{
			get
			{
				if (this.hAlignLeftRadioButton.Checked)
					return AlignAction.Near;
				else if (this.hAlignCenterRadioButton.Checked)
					return AlignAction.Center;
				else if (this.hAlignRightRadioButton.Checked)
					return AlignAction.Far;
				else if (this.hAlignJustifyRadioButton.Checked)
					return AlignAction.Justify;
				else
					return AlignAction.None;
			}
		}

		public AlignAction VAlign
		{
			get
			{
				// Top maps to Near and Bottom to Far, matching how HAlign uses Left and Right.
				if (this.vAlignTopRadioButton.Checked)
					return AlignAction.Near;
				else if (this.vAlignCenterRadioButton.Checked)
					return AlignAction.Center;
				else if (this.vAlignBottomRadioButton.Checked)
					return AlignAction.Far;
				else if (this.vAlignJustifyRadioButton.Checked)
					return AlignAction.Justify;
				else
					return AlignAction.None;
			}
		}

		public AlignBoundKind AlignBoundKind
		{
			get
			{
				// Band is the fallback, so it is returned whenever neither Page nor Selection is
				// checked.
				if (this.pageRadioButton.Checked)
					return AlignBoundKind.Page;
				else if (this.selectionRadioButton.Checked)
					return AlignBoundKind.Selection;
				else
					return AlignBoundKind.Band;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Runs after base.OnLoad and replaces the designer-set captions using the bindings
			// registered in InitializeComponent.
			this.lp.Localize();
		}
	}
}
