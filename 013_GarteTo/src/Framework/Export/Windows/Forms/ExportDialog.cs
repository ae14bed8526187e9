using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework.Export.Windows.Forms
{
	/// <summary>
	/// Lets the user pick the format a picture is exported to; GetExport returns the chosen one.
	/// </summary>
	[ExcludeDocumentation]
	[ToolboxItem(false)]
	[ComVisible(true)]
	public class ExportDialog : Form
	{
		private ComboBox formatComboBox;
		private Button okButton;
		private Button cancelButton;
		private Label formatLabel;

		public ExportDialog()
		{
			this.formatLabel = new Label();
			this.formatComboBox = new ComboBox();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			this.formatLabel.Location = new Point(12, 15);
			this.formatLabel.Size = new Size(80, 20);
			this.formatLabel.Text = Language.CurrentLanguage.GetString("Common.Dialogs", "ExportDialog.Format", "Format:");
			this.formatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.formatComboBox.Location = new Point(95, 12);
			this.formatComboBox.Size = new Size(220, 21);
			this.formatComboBox.Items.AddRange(new object[] { new PngExport(), new BmpExport(), new GifExport(), new JpegExport(), new TiffExport(), new FlashExport(), new SVGExport() });
			this.formatComboBox.SelectedIndex = 0;
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point(159, 48);
			this.okButton.Text = Language.CurrentLanguage.GetString("Common.Dialogs", "OK", "OK");
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(240, 48);
			this.cancelButton.Text = Language.CurrentLanguage.GetString("Common.Dialogs", "Cancel", "Cancel");
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(327, 83);
			this.Controls.AddRange(new Control[] { this.formatLabel, this.formatComboBox, this.okButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = Language.CurrentLanguage.GetString("Common.Dialogs", "ExportDialog", "Export ...");
			this.ResumeLayout(false);
		}

		public Export GetExport()
		{
			return (Export)this.formatComboBox.SelectedItem;
		}
	}
}
