/*
 * Event arguments that carry the Fill involved in a FillChanged notification; the parameterless
 * form carries Fill.Empty.
 */
using System;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing.Design
{
	/// <summary>
	/// Used by UITypeEditor of Fill, FillList and derived types. Serves as argument of FillChanged event. 
	/// </summary>
	[ComVisible(true)]
	public class FillChangedEventArgs : EventArgs
	{
		private Fill fill;
		/// <summary>
		/// Read-only; it is set once by the constructor.
		/// </summary>
		public Fill Fill { get { return this.fill; } }

		public FillChangedEventArgs(Fill fill)
        {
			this.fill = fill;
		}

		public FillChangedEventArgs(): this(Fill.Empty)
		{
		}

	}
}
