using System;
using System.Drawing;
using System.Windows.Forms;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.View
{
	/// <summary>
	/// The viewer's find window: the text, case matching and direction go into the argument,
	/// and each Find click calls the viewer's search with it.
	/// </summary>
	internal class FindForm : Form
	{
		private FindTextArgument argument;
		private EventHandler<FindEventArgs> find;
		private System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox();
		private CheckBox matchCase = new CheckBox();
		private CheckBox up = new CheckBox();

		public FindForm(FindTextArgument argument, EventHandler<FindEventArgs> find)
		{
			this.argument = argument;
			this.find = find;
			Text = "Find";
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			Size = new Size(360, 130);
			textBox.SetBounds(10, 10, 240, 22);
			matchCase.Text = "Match case";
			matchCase.SetBounds(10, 40, 120, 22);
			up.Text = "Search up";
			up.SetBounds(140, 40, 110, 22);
			Button findButton = new Button();
			findButton.Text = "Find next";
			findButton.SetBounds(260, 8, 80, 26);
			findButton.Click += delegate
			{
				this.argument.FindText = textBox.Text;
				this.argument.Options.MatchCase = matchCase.Checked;
				this.argument.FindDirection = up.Checked ? FindDirection.Up : FindDirection.Down;
				if (this.find != null)
					this.find(this, new FindEventArgs(this.argument));
				this.argument.FindScope = FindScope.FromCursor;
			};
			AcceptButton = findButton;
			Controls.Add(textBox);
			Controls.Add(matchCase);
			Controls.Add(up);
			Controls.Add(findButton);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The viewer keeps the form, so closing only hides it.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}
			base.OnFormClosing(e);
		}
	}
}
