using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarteTo.Framework.Text.Design
{
	/// <summary>
	/// The text format editor of the designer's tool strip drop-down: the format style and, for
	/// a custom style, its mask.
	/// </summary>
	public class FormatEditorControl : UserControl
	{
		private ComboBox styleComboBox = new ComboBox();
		private TextBox maskTextBox = new TextBox();

		public FormatEditorControl()
		{
			Size = new Size(220, 56);
			styleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (TextFormatStyle style in Enum.GetValues(typeof(TextFormatStyle)))
				styleComboBox.Items.Add(style);
			styleComboBox.SetBounds(4, 4, 212, 21);
			maskTextBox.SetBounds(4, 30, 212, 21);
			styleComboBox.SelectedIndexChanged += delegate { maskTextBox.Enabled = (TextFormatStyle)styleComboBox.SelectedItem == TextFormatStyle.Custom; };
			Controls.Add(styleComboBox);
			Controls.Add(maskTextBox);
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
	}
}
