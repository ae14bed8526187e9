using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export.ExcelXml.Adapters
{
	/// <summary>
    /// Базовый адаптер для Excel XML.
    /// </summary>
	[ComVisible(true)]
    public abstract class ExcelXmlAdapter
	{
        /// <summary>
        /// Rendering control.
        /// </summary>
        /// <param name="file"><see cref="ExcelXmlFile"/></param>
        /// <param name="control"><see cref="ReportControl"/></param>
        public abstract void Render(ExcelXmlFile file, ReportControl control);
	}
}
