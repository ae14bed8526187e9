using System;
using System.Windows.Forms;

namespace GarteTo.Framework.Windows.Forms
{
	/// <summary>
	/// A tool strip drop-down showing one editor control: InitControl fills the control each time
	/// the drop-down opens, and EnterControl takes its value when the user presses Enter in it.
	/// </summary>
	public class ToolStripDropDownFormControl<T> : ToolStripDropDown where T : Control, new()
	{
		public class ControlEventArgs : EventArgs
		{
			private T control;

			public ControlEventArgs(T control)
			{
				this.control = control;
			}

			public T Control
			{
				get { return control; }
			}
		}

		private T control = new T();

		public event EventHandler<ControlEventArgs> InitControl;
		public event EventHandler<ControlEventArgs> EnterControl;

		public ToolStripDropDownFormControl()
		{
			ToolStripControlHost host = new ToolStripControlHost(control);
			host.AutoSize = false;
			host.Size = control.Size;
			Padding = Padding.Empty;
			Items.Add(host);
			HookKeys(control);
		}

		public T Control
		{
			get { return control; }
		}

		private void HookKeys(Control target)
		{
			target.KeyDown += OnControlKeyDown;
			foreach (Control child in target.Controls)
				HookKeys(child);
		}

		private void OnControlKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				e.Handled = true;
				if (EnterControl != null)
					EnterControl(this, new ControlEventArgs(control));
				Close(ToolStripDropDownCloseReason.Keyboard);
			}
		}

		protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
		{
			if (InitControl != null)
				InitControl(this, new ControlEventArgs(control));
			base.OnOpening(e);
		}
	}
}
