using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace GarteTo.Reporting.Designer.RibbonUI.Forms
{
	/// <summary>
	/// The settings dialog of the application menu: the colour scheme (palette) of the designer.
	/// OK takes the chosen palette; Cancel leaves DesignerPaletteMode as it was.
	/// </summary>
	internal class PaletteSettings : Form
	{
		private ComboBox paletteComboBox = new ComboBox();
		private PaletteModeManager designerPaletteMode;

		public PaletteSettings()
		{
			Text = "Settings";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(280, 80);
			Label label = new Label();
			label.Text = "Palette:";
			label.SetBounds(10, 13, 70, 20);
			paletteComboBox.SetBounds(85, 10, 185, 22);
			paletteComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (PaletteModeManager mode in Enum.GetValues(typeof(PaletteModeManager)))
				if (mode != PaletteModeManager.Custom)
					paletteComboBox.Items.Add(mode);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(115, 45, 75, 25);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(195, 45, 75, 25);
			Controls.Add(label);
			Controls.Add(paletteComboBox);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public PaletteModeManager DesignerPaletteMode
		{
			get { return designerPaletteMode; }
			set
			{
				designerPaletteMode = value;
				paletteComboBox.SelectedItem = value;
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK && paletteComboBox.SelectedItem != null)
				designerPaletteMode = (PaletteModeManager)paletteComboBox.SelectedItem;
			base.OnFormClosing(e);
		}
	}
}
