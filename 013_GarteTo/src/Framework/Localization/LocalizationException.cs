using System;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Localization
{
	/// <summary>
	/// A language file or string that cannot be applied to a form.
	/// </summary>
	[ComVisible(true)]
	public class LocalizationException : Exception
	{
		public LocalizationException(string message) : base(message)
		{
		}

		public LocalizationException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
