using GarteTo.Reporting.DOM;
using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export.ExcelXml.Adapters
{
	/// <summary>
    /// Excel XML адаптер для поля.
    /// </summary>
	[ComVisible(true)]
    public class TextBoxExcelXmlAdapter : TextControlExcelXmlAdapter
    {
        /// <summary>
        /// Оверрайд.
        /// </summary>
        protected override string GetText(TextControl textControl)
        {
            // This adapter is registered for TextBox, so the control is expected to be one.
            return (textControl as TextBox).Text;
        }
	}
}
