/*
 * Event data with a Handled flag, false by default, that handlers can set.
 */
#region using directives

using System;

#endregion

namespace GarteTo.Reporting.Windows.Forms
{
	#region ExecutingEventArgs

	public class ExecutingEventArgs : EventArgs
	{
		public bool Handled
		{
			get { return handled; }
			set { handled = value; }
		}

		#region Fields

		private bool handled;

		#endregion
	}

	#endregion
}
