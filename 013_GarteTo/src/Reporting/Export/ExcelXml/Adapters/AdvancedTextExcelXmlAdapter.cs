/*
 * Supplies the Excel XML text adapter with an advanced text element's cell text, taken from its
 * formatted text converted to a string.
 */
using GarteTo.Reporting.DOM;
using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export.ExcelXml.Adapters
{
	/// <summary>
    /// Excel XML адаптер для поля.
    /// </summary>
	[ComVisible(true)]
    public class AdvancedTextExcelXmlAdapter : TextControlExcelXmlAdapter
    {
        /// <summary>
        /// Оверрайд.
        /// </summary>
        protected override string GetText(TextControl control)
        {
            // The cast is unchecked; by default the filter routes AdvancedText and its subclasses
            // here.
            AdvancedText advancedText = (AdvancedText)control;
            return advancedText.GetFormattedText().ToString();
        }
	}
}
