using System;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Windows.Forms
{
	/// <summary>
	/// The arguments of an action's Execute: the control or menu item that was used.
	/// </summary>
	[ComVisible(true)]
	public class ExecEventArgs : EventArgs
	{
		private object originalSender;

		public ExecEventArgs(object originalSender)
		{
			this.originalSender = originalSender;
		}

		public object OriginalSender
		{
			get { return originalSender; }
		}
	}
}
