namespace GarteTo.Framework.Drawing.Design
{
    partial class SphericalFillEditorControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.deltaGroupBox = new System.Windows.Forms.GroupBox();
            this.deltaNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.startColorGroupBox = new System.Windows.Forms.GroupBox();
            this.startColorEditorControl = new GarteTo.Framework.Drawing.Design.ColorEditorControl();
            this.angleGroupBox = new System.Windows.Forms.GroupBox();
            this.angleNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.angleEditorControl = new GarteTo.Framework.Drawing.Design.AngleEditorControl();
            this.endColorGroupBox = new System.Windows.Forms.GroupBox();
            this.endColorEditorControl = new GarteTo.Framework.Drawing.Design.ColorEditorControl();
            this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.deltaGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.deltaNumericUpDown)).BeginInit();
            this.startColorGroupBox.SuspendLayout();
            this.angleGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.angleNumericUpDown)).BeginInit();
            this.endColorGroupBox.SuspendLayout();
            this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.deltaGroupBox, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.startColorGroupBox, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.angleGroupBox, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.endColorGroupBox, 0, 3);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(333, 207);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// deltaGroupBox
			// 
			this.deltaGroupBox.AutoSize = true;
			this.deltaGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.deltaGroupBox.Controls.Add(this.deltaNumericUpDown);
			this.deltaGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.deltaGroupBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Framework.Drawing.Design.SphericalFillEditorControl", "delta", "Text", "Delta")}));
			this.deltaGroupBox.Location = new System.Drawing.Point(196, 3);
			this.deltaGroupBox.MinimumSize = new System.Drawing.Size(50, 40);
			this.deltaGroupBox.Name = "deltaGroupBox";
			this.deltaGroupBox.Size = new System.Drawing.Size(134, 40);
			this.deltaGroupBox.TabIndex = 2;
			this.deltaGroupBox.TabStop = false;
			this.deltaGroupBox.Text = "Delta";

            this.deltaNumericUpDown.DecimalPlaces = 2;
            this.deltaNumericUpDown.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.deltaNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.lp.SetLocalization(this.deltaNumericUpDown, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
            this.deltaNumericUpDown.Location = new System.Drawing.Point(3, 17);
            this.deltaNumericUpDown.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.deltaNumericUpDown.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.deltaNumericUpDown.MinimumSize = new System.Drawing.Size(50, 0);
            this.deltaNumericUpDown.Name = "deltaNumericUpDown";
            this.deltaNumericUpDown.Size = new System.Drawing.Size(128, 20);
            this.deltaNumericUpDown.TabIndex = 0;
            this.deltaNumericUpDown.ValueChanged += new System.EventHandler(this.EditorControl_ValueChanged);
			// 
			// startColorGroupBox
			// 
			this.startColorGroupBox.AutoSize = true;
			this.startColorGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.startColorGroupBox.Controls.Add(this.startColorEditorControl);
			this.startColorGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.startColorGroupBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Framework.Drawing.Design.SphericalFillEditorControl", "startColor", "Text", "Start Color")}));
			this.startColorGroupBox.Location = new System.Drawing.Point(3, 3);
			this.startColorGroupBox.Name = "startColorGroupBox";
			this.tableLayoutPanel1.SetRowSpan(this.startColorGroupBox, 3);
			this.startColorGroupBox.Size = new System.Drawing.Size(187, 113);
			this.startColorGroupBox.TabIndex = 0;
			this.startColorGroupBox.TabStop = false;
			this.startColorGroupBox.Text = "Start Color";
			// 
			// startColorEditorControl
			// 
			this.startColorEditorControl.AutoSize = true;
			this.startColorEditorControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.startColorEditorControl.Color = System.Drawing.Color.Empty;
			this.startColorEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.startColorEditorControl, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.startColorEditorControl.Location = new System.Drawing.Point(3, 16);
			this.startColorEditorControl.MinimumSize = new System.Drawing.Size(181, 94);
			this.startColorEditorControl.Name = "startColorEditorControl";
			this.startColorEditorControl.Size = new System.Drawing.Size(181, 94);
			this.startColorEditorControl.TabIndex = 0;
			this.startColorEditorControl.ValueChanged += new System.EventHandler(this.EditorControl_ValueChanged);
			// 
			// angleGroupBox
			// 
			this.angleGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.angleGroupBox.Controls.Add(this.angleNumericUpDown);
			this.angleGroupBox.Controls.Add(this.angleEditorControl);
			this.lp.SetLocalization(this.angleGroupBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Framework.Drawing.Design.SphericalFillEditorControl", "angle", "Text", "Angle")}));
			this.angleGroupBox.Location = new System.Drawing.Point(196, 49);
			this.angleGroupBox.MinimumSize = new System.Drawing.Size(130, 67);
			this.angleGroupBox.Name = "angleGroupBox";
			this.angleGroupBox.Size = new System.Drawing.Size(130, 67);
			this.angleGroupBox.TabIndex = 3;
			this.angleGroupBox.TabStop = false;
			this.angleGroupBox.Text = "Angle";
			// 
			// angleNumericUpDown
			// 
            this.angleNumericUpDown.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
			this.lp.SetLocalization(this.angleNumericUpDown, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.angleNumericUpDown.Location = new System.Drawing.Point(47, 41);
			this.angleNumericUpDown.Name = "angleNumericUpDown";
			this.angleNumericUpDown.Size = new System.Drawing.Size(77, 20);
			this.angleNumericUpDown.TabIndex = 1;
			this.angleNumericUpDown.ValueChanged += new System.EventHandler(this.AngleNumericUpDownValueChanged);
			// 
			// angleEditorControl
			// 
			this.angleEditorControl.Angle = 0D;
			this.angleEditorControl.AutoScroll = true;
			this.angleEditorControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.angleEditorControl.Delta = 1D;
			this.lp.SetLocalization(this.angleEditorControl, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.angleEditorControl.Location = new System.Drawing.Point(3, 16);
			this.angleEditorControl.Margin = new System.Windows.Forms.Padding(3, 7, 3, 7);
			this.angleEditorControl.MaximumSize = new System.Drawing.Size(50, 50);
			this.angleEditorControl.MinimumSize = new System.Drawing.Size(40, 40);
			this.angleEditorControl.Name = "angleEditorControl";
			this.angleEditorControl.Size = new System.Drawing.Size(45, 45);
			this.angleEditorControl.TabIndex = 0;
			this.angleEditorControl.ValueChanged += new System.EventHandler(this.EditorControl_ValueChanged);
			// 
			// endColorGroupBox
			// 
			this.endColorGroupBox.AutoSize = true;
			this.endColorGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.endColorGroupBox.Controls.Add(this.endColorEditorControl);
			this.lp.SetLocalization(this.endColorGroupBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Framework.Drawing.Design.SphericalFillEditorControl", "endColor", "Text", "End Color")}));
			this.endColorGroupBox.Location = new System.Drawing.Point(3, 122);
			this.endColorGroupBox.Name = "endColorGroupBox";
			this.endColorGroupBox.Size = new System.Drawing.Size(187, 82);
			this.endColorGroupBox.TabIndex = 1;
			this.endColorGroupBox.TabStop = false;
			this.endColorGroupBox.Text = "End Color";
			// 
			// endColorEditorControl
			// 
			this.endColorEditorControl.AutoSize = true;
			this.endColorEditorControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.endColorEditorControl.Color = System.Drawing.Color.Empty;
			this.endColorEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.endColorEditorControl, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.endColorEditorControl.Location = new System.Drawing.Point(3, 16);
			this.endColorEditorControl.MinimumSize = new System.Drawing.Size(181, 63);
			this.endColorEditorControl.Name = "endColorEditorControl";
			this.endColorEditorControl.Size = new System.Drawing.Size(181, 63);
			this.endColorEditorControl.TabIndex = 0;
			this.endColorEditorControl.ValueChanged += new System.EventHandler(this.EditorControl_ValueChanged);
			// 
			// lp
			// 
			this.lp.SetLocalization(this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			// 
			// SphericalFillEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tableLayoutPanel1);
			this.lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.Name = "SphericalFillEditorControl";
			this.Size = new System.Drawing.Size(333, 207);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.deltaGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.deltaNumericUpDown)).EndInit();
			this.startColorGroupBox.ResumeLayout(false);
			this.startColorGroupBox.PerformLayout();
			this.angleGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.angleNumericUpDown)).EndInit();
			this.endColorGroupBox.ResumeLayout(false);
			this.endColorGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ColorEditorControl startColorEditorControl;
        private AngleEditorControl angleEditorControl;
        private GarteTo.Framework.Localization.LocalizationProvider lp;
		private System.Windows.Forms.NumericUpDown deltaNumericUpDown;
		private ColorEditorControl endColorEditorControl;
		private System.Windows.Forms.GroupBox deltaGroupBox;
		private System.Windows.Forms.GroupBox angleGroupBox;
		private System.Windows.Forms.NumericUpDown angleNumericUpDown;
		private System.Windows.Forms.GroupBox startColorGroupBox;
		private System.Windows.Forms.GroupBox endColorGroupBox;
    }
}
