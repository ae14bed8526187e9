using System.Drawing;
using System.Windows.Forms;
using Style = GarteTo.Reporting.DOM.Style;

namespace GarteTo.Reporting.Designer.RibbonUI.Forms
{
	/// <summary>
	/// Shows a new style taken from the selection before it joins the style sheet: its name and
	/// its properties can be changed; OK keeps them (the caller adds the style), Cancel drops it.
	/// </summary>
	internal class CreateStyleForm : Form
	{
		private Style style;
		private TextBox nameTextBox = new TextBox();

		public CreateStyleForm(Style style)
		{
			this.style = style;
			Text = "Create Style";
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 400);
			Label nameLabel = new Label();
			nameLabel.Text = "Name:";
			nameLabel.SetBounds(8, 11, 50, 20);
			nameTextBox.SetBounds(60, 8, 252, 22);
			nameTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			nameTextBox.Text = style.Name;
			PropertyGrid grid = new PropertyGrid();
			grid.SetBounds(8, 38, 304, 316);
			grid.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
			grid.ToolbarVisible = false;
			grid.SelectedObject = style;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(156, 364, 75, 25);
			ok.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(237, 364, 75, 25);
			cancel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			Controls.Add(nameLabel);
			Controls.Add(nameTextBox);
			Controls.Add(grid);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// An empty name keeps the proposed one.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK && nameTextBox.Text.Trim().Length > 0)
				style.Name = nameTextBox.Text.Trim();
			base.OnFormClosing(e);
		}
	}
}
