using System;
using System.Drawing;
using System.Windows.Forms;
using GarteTo.Reporting.Rendering;

namespace GarteTo.Reporting.Windows.Forms
{
	/// <summary>
	/// Asks the user what to do about an error raised while a report renders: ignore it, ignore
	/// all further errors, or abort the rendering.
	/// </summary>
	public class ExceptionDialog : Form
	{
		private TextBox messageBox = new TextBox();

		public ExceptionDialog()
		{
			Text = "Rendering error";
			Size = new Size(460, 240);
			StartPosition = FormStartPosition.CenterParent;
			messageBox.Multiline = true;
			messageBox.ReadOnly = true;
			messageBox.ScrollBars = ScrollBars.Vertical;
			messageBox.Dock = DockStyle.Fill;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.AutoSize = true;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Controls.Add(CreateButton("Abort", DialogResult.Abort));
			buttons.Controls.Add(CreateButton("Ignore all", DialogResult.Retry));
			buttons.Controls.Add(CreateButton("Ignore", DialogResult.Ignore));
			Controls.Add(messageBox);
			Controls.Add(buttons);
		}

		private static Button CreateButton(string text, DialogResult result)
		{
			Button button = new Button();
			button.Text = text;
			button.DialogResult = result;
			return button;
		}

		public ExceptionQueryResult ShowException(Exception e, IWin32Window owner)
		{
			// Called from the render thread: the dialog is shown on the owner's thread.
			Control c = owner as Control;
			if (c != null && c.InvokeRequired)
				return (ExceptionQueryResult)c.Invoke((Func<ExceptionQueryResult>)(() => ShowException(e, owner)));
			messageBox.Text = e.Message;
			switch (ShowDialog(owner))
			{
				case DialogResult.Abort:
					return ExceptionQueryResult.Abort;
				case DialogResult.Retry:
					return ExceptionQueryResult.IgnoreAll;
				default:
					return ExceptionQueryResult.Ignore;
			}
		}
	}
}
