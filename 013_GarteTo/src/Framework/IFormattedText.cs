using System.Runtime.InteropServices;
using GarteTo.Framework.Text;

namespace GarteTo.Framework
{
	/// <summary>
	/// What the RTF and HTML readers fill: paragraphs, styled text and line breaks.
	/// </summary>
	[ComVisible(true)]
	public interface IFormattedText
	{
		void AddParagraph(ParagraphStyle style);

		void AddText(string text, TextStyle style);

		void LineBreak(TextStyle style);
	}
}
