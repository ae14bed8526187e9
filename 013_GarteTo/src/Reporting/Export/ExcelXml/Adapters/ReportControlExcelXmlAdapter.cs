using GarteTo.Reporting.DOM;
using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export.ExcelXml.Adapters
{
    /// <summary>
    /// Excel XML.
    /// </summary>
	[ComVisible(true)]
    public class ReportControlExcelXmlAdapter : ExcelXmlAdapter
    {
        /// <summary>
        /// Rendering.
        /// </summary>
        /// <param name="file"><see cref="ExcelXmlFile"/></param>
        /// <param name="control"><see cref="ReportControl"/></param>
        public override void Render(ExcelXmlFile file, ReportControl control)
        {
        }
	}
}
