using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GarteTo.Framework.Windows.Forms
{
	/// <summary>
	/// A drop-down panel holding an editor control with OK and Cancel (and an optional close
	/// button). Closed tells whether the edit was cancelled.
	/// </summary>
	[ComVisible(true)]
	public class FormControl : UserControl
	{
		public class CloseEventArgs : EventArgs
		{
			private bool cancel;

			public CloseEventArgs(bool cancel)
			{
				this.cancel = cancel;
			}

			public bool Cancel { get { return cancel; } }
		}

		public delegate void CloseEventHandler(object sender, CloseEventArgs e);

		private Control control;
		private Button closeButton = new Button();

		public FormControl(Control control)
		{
			this.control = control;
			control.Dock = DockStyle.Fill;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Height = 30;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.Click += delegate { OnClosed(new CloseEventArgs(true)); };
			Button ok = new Button();
			ok.Text = "OK";
			ok.Click += delegate { OnClosed(new CloseEventArgs(false)); };
			closeButton.Text = "x";
			closeButton.Width = 24;
			closeButton.Click += delegate { OnClosed(new CloseEventArgs(true)); };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			buttons.Controls.Add(closeButton);
			Controls.Add(control);
			Controls.Add(buttons);
			Size = new Size(Math.Max(200, control.Width), control.Height + buttons.Height);
		}

		public Control Control
		{
			get { return control; }
		}

		public bool ShowCloseButton
		{
			get { return closeButton.Visible; }
			set { closeButton.Visible = value; }
		}

		public event CloseEventHandler Closed;

		protected virtual void OnClosed(CloseEventArgs e)
		{
			if(Closed != null)
				Closed(this, e);
		}
	}
}
