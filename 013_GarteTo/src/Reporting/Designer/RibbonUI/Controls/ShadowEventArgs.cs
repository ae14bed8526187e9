/*
 * Carries a Shadow value to event handlers; the value is set once in the constructor and exposed
 * read-only.
 */
using System;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Designer.RibbonUI.Controls
{
	/// <summary>
	/// Specifies shadow params.
	/// </summary>
	internal class ShadowEventArgs : EventArgs
	{
		private GarteTo.Framework.Drawing.Shadow _shadow;

		public GarteTo.Framework.Drawing.Shadow Shadow
		{
			get { return _shadow; }
		}

		public ShadowEventArgs(GarteTo.Framework.Drawing.Shadow shadow)
		{
			_shadow = shadow;
		}
	}
}
