using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarteTo.Framework;
using GarteTo.Framework.Localization;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Edits a text of several lines (for the text property editor).
	/// </summary>
	[ExcludeDocumentation]
	[ToolboxItem(false)]
	[ComVisible(true)]
	public class TextEditorForm : Form
	{
		public TextBox textBox;
		private Button okButton;
		private Button cancelButton;

		public TextEditorForm()
		{
			this.textBox = new TextBox();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			this.textBox.Multiline = true;
			this.textBox.AcceptsReturn = true;
			this.textBox.ScrollBars = ScrollBars.Both;
			this.textBox.Location = new Point(8, 8);
			this.textBox.Size = new Size(344, 200);
			this.textBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point(196, 216);
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.Text = Language.CurrentLanguage.GetString("Common.Dialogs", "OK", "OK");
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(277, 216);
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.Text = Language.CurrentLanguage.GetString("Common.Dialogs", "Cancel", "Cancel");
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(360, 248);
			this.Controls.AddRange(new Control[] { this.textBox, this.okButton, this.cancelButton });
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = Language.CurrentLanguage.GetString("Instrumentation.Model.Design", "TextEditor", "Text editor");
			this.ResumeLayout(false);
		}
	}
}
