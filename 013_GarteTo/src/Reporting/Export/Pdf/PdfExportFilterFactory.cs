/*
 * Supplies PDF export filters through one lazily created shared factory that builds a new
 * PdfExportFilter on each request and reports "Pdf" as the format and "pdf" as the file extension.
 */
using GarteTo.Reporting.Export;
using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export.Pdf
{
	[ComVisible(true)]
	public class PdfExportFilterFactory : ExportFilterFactory
	{
		static PdfExportFilterFactory factory;
		private PdfExportFilterFactory() { }

		public static PdfExportFilterFactory Factory
		{
			get
			{
				// The instance is created on first access and reused afterwards.
				if (factory == null) factory = new PdfExportFilterFactory();
				return factory;
			}
		}

		public override ExportFilter CreateFilter()
		{
			return new PdfExportFilter();
		}

        public override string GetFilterFormat()
        {
            return "Pdf";
        }

        public override string GetFilterFileExtension()
        {
            return "pdf";
        }
	}
}
