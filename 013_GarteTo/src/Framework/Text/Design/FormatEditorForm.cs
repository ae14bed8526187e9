using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarteTo.Framework.Text.Design
{
	/// <summary>
	/// Picks a text format: the style, the mask of a custom format and a sample.
	/// </summary>
	internal class FormatEditorForm : Form
	{
		private ComboBox styleComboBox = new ComboBox();
		private TextBox maskTextBox = new TextBox();
		private Label sampleLabel = new Label();

		public FormatEditorForm()
		{
			Text = "Format";
			ClientSize = new Size(300, 130);
			styleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach(TextFormatStyle style in Enum.GetValues(typeof(TextFormatStyle)))
				styleComboBox.Items.Add(style);
			styleComboBox.SetBounds(10, 10, 280, 21);
			maskTextBox.SetBounds(10, 40, 280, 21);
			sampleLabel.SetBounds(10, 70, 280, 21);
			styleComboBox.SelectedIndexChanged += delegate { UpdateSample(); };
			maskTextBox.TextChanged += delegate { UpdateSample(); };
			Controls.Add(styleComboBox);
			Controls.Add(maskTextBox);
			Controls.Add(sampleLabel);
			Controls.Add(GarteTo.Framework.Drawing.Design.FillEditorForm.CreateButtons(this));
			TextFormat = new TextFormat();
		}

		public TextFormat TextFormat
		{
			get
			{
				TextFormat format = new TextFormat();
				format.FormatStyle = (TextFormatStyle)styleComboBox.SelectedItem;
				format.FormatMask = maskTextBox.Text;
				return format;
			}
			set
			{
				TextFormat format = value ?? new TextFormat();
				styleComboBox.SelectedItem = format.FormatStyle;
				maskTextBox.Text = format.FormatMask;
			}
		}

		private void UpdateSample()
		{
			if(styleComboBox.SelectedItem == null)
				return;
			maskTextBox.Enabled = (TextFormatStyle)styleComboBox.SelectedItem == TextFormatStyle.Custom;
			sampleLabel.Text = TextFormat.FormatValue(1234.5678);
		}
	}
}
