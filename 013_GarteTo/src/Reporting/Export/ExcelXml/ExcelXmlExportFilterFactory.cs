using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export.ExcelXml
{
    /// <summary>
    /// Factory for <see cref="ExcelXmlExportFilter"/>.
    /// </summary>
	[ComVisible(true)]
    public class ExcelXmlExportFilterFactory : ExportFilterFactory
    {
        /// <summary>
        /// Factory instance.
        /// </summary>
        private static ExcelXmlExportFilterFactory factory;

        /// <summary>
        /// It is not available to create Excel XML filter factory.
        /// </summary>
		private ExcelXmlExportFilterFactory()
		{
		}

        /// <summary>
        /// It is available to get Excel XML filter factory object.
        /// </summary>
        public static ExcelXmlExportFilterFactory Factory
        {
            get
            {
                // The instance is made on first access and the same one is returned afterwards.
                // ExcelXmlExportFilter registers it from its static constructor.
                if (factory == null)
                {
                    factory = new ExcelXmlExportFilterFactory();
                }
				return factory;
            }
        }

        /// <summary>
        /// Create filter.
        /// </summary>
        /// <returns></returns>
        public override ExportFilter CreateFilter()
        {
            return new ExcelXmlExportFilter();
        }

        /// <summary>
        /// Returns filter format.
        /// </summary>
        /// <returns></returns>
        public override string GetFilterFormat()
        {
            return "Excel(Xml)";
        }

        /// <summary>
        /// Returns filter file extension.
        /// </summary>
        /// <returns></returns>
        public override string GetFilterFileExtension()
        {
            // Files get the "xls" extension although their content is SpreadsheetML XML.
            return "xls";
        }
	}
}
