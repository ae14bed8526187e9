/*
 * A user control that edits the JPEG quality of a JpegExport and nests an ImageExportDialog bound
 * to the same export. Setting Export hands the export to the nested dialog and copies its quality
 * into the numeric field. Edits flow back through ValueChanged, Validating or a click on the
 * control. The start flag blocks writing back while the field is being filled from the export.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using GarteTo.Framework.Localization;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace GarteTo.Framework.Export
{
    [ToolboxItem(false), ExcludeDocumentation]
	internal class JpegExportDialog : UserControl
	{
		public JpegExportDialog()
		{
			InitializeComponent();
		}

		#region Component Designer generated code

		private LocalizationProvider lp;
		private Label label1;
		private ImageExportDialog imageExportDialog;
		private NumericUpDown jpegQualityFileld;
		private TableLayoutPanel tableLayoutPanel1;
		private IContainer components;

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
			this.lp = new LocalizationProvider(this.components);
			this.label1 = new Label();
			this.jpegQualityFileld = new NumericUpDown();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.imageExportDialog = new ImageExportDialog();
			((ISupportInitialize)(this.jpegQualityFileld)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lp
			// 
			this.lp.SetLocalization(this.lp, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
			// 
			// label1
			// 
			this.label1.Anchor = AnchorStyles.Right;
			this.label1.AutoSize = true;
			this.lp.SetLocalization(this.label1, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
				new LocalizationBind("Framework.Export.JpegExportDialog", "JpegQuality", "Text", "Jpeg quality")}));
			this.label1.Location = new Point(3, 64);
			this.label1.Name = "label1";
			this.label1.Size = new Size(63, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Jpeg quality";
			// 
			// jpegQualityFileld
			// 
			this.jpegQualityFileld.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.jpegQualityFileld.AutoSize = true;
			this.lp.SetLocalization(this.jpegQualityFileld, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
			this.jpegQualityFileld.Location = new Point(72, 61);
			this.jpegQualityFileld.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
			this.jpegQualityFileld.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.jpegQualityFileld.Name = "jpegQualityFileld";
			this.jpegQualityFileld.Size = new Size(37, 20);
			this.jpegQualityFileld.TabIndex = 2;
			this.jpegQualityFileld.Value = new decimal(new int[] { 75, 0, 0, 0 });
			this.jpegQualityFileld.ValueChanged += new EventHandler(this.ValueChanged);
			this.jpegQualityFileld.Validating += new CancelEventHandler(this.jpegQualityFileld_Validating);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 43F));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.imageExportDialog, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.jpegQualityFileld, 1, 1);
			this.tableLayoutPanel1.Dock = DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
			this.tableLayoutPanel1.Location = new Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new Size(453, 84);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// imageExportDialog
			// 
			this.imageExportDialog.AutoSize = true;
			this.imageExportDialog.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.SetColumnSpan(this.imageExportDialog, 3);
			this.imageExportDialog.Dock = DockStyle.Fill;
			this.imageExportDialog.Export = null;
			this.lp.SetLocalization(this.imageExportDialog, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
			this.imageExportDialog.Location = new Point(3, 3);
			this.imageExportDialog.MinimumSize = new Size(300, 50);
			this.imageExportDialog.Name = "imageExportDialog";
			this.imageExportDialog.Size = new Size(447, 52);
			this.imageExportDialog.TabIndex = 0;
			// 
			// JpegExportDialog
			// 
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tableLayoutPanel1);
			this.lp.SetLocalization(this, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
			this.MinimumSize = new Size(453, 78);
			this.Name = "JpegExportDialog";
			this.Size = new Size(453, 84);
			this.Click += new EventHandler(this.ValueChanged);
			((ISupportInitialize)(this.jpegQualityFileld)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Properties

		public JpegExport Export
		{
			get
			{
				return export;
			}
			set
			{
				export = value;
				imageExportDialog.Export = value;
				UpdateFields();
			}
		}

		#endregion

		#region Functions

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			UpdateFields();
			lp.Localize();
		}

		private void ValueChanged(object sender, EventArgs e)
		{
			UpdateExport();
		}

		private void UpdateFields()
		{
			if (Export == null)
			{
				return;
			}
			// Cleared so that the ValueChanged raised by the next assignment does not write back
			// through UpdateExport. Until the first UpdateFields runs with a non-null export,
			// start stays false and edits are ignored.
			start = false;
			jpegQualityFileld.Value = Export.JpegQuality;
			start = true;
		}

		private void UpdateExport()
		{
			if (Export == null || !start)
			{
				return;
			}
			// The field allows 1 to 500 with no decimal places, so the cast yields that integer.
			Export.JpegQuality = (int)jpegQualityFileld.Value;
		}

		private void jpegQualityFileld_Validating(object sender, CancelEventArgs e)
		{
			UpdateExport();
		}

		#endregion

	    private JpegExport export = null;
		private bool start = false;
	}
}
