using System.Runtime.InteropServices;

namespace GarteTo.Framework.Text
{
	/// <summary>
	/// Converts the source text to formatted.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public abstract class FormattedTextReader
	{
		/// <summary>
		/// Appends the text to the formatting.
		/// </summary>
		/// <param name="formattedText">Formatting where the text appends.</param>
		/// <param name="text">Text.</param>
		public abstract void AppendText(IFormattedText formattedText, string text);
	}
}
