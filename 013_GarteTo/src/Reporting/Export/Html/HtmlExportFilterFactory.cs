/*
 * Supplies the HTML export filter to the export framework. One lazily created factory, reached
 * through Factory, creates a new HtmlExportFilter on each CreateFilter call and reports the
 * filter's name, its "HTML" format and its "htm" extension.
 */
using GarteTo.Reporting;
using System.Drawing.Design;
using System.Drawing.Imaging;
using GarteTo.Reporting.DOM;
using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export.Html
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class HtmlExportFilterFactory: ExportFilterFactory
	{
		private static HtmlExportFilterFactory factory;

		private HtmlExportFilterFactory()
		{
		}

		public static HtmlExportFilterFactory Factory 
		{
			get 
			{
				// The first access creates the instance, and later accesses return that same
				// instance.
				if (factory == null)
					factory = new HtmlExportFilterFactory ();
				return factory;
			}
		}

		#region Overrides of ExportFilterFactory

		public override ExportFilter CreateFilter()
		{
			return new HtmlExportFilter ();
		}

		public override string GetFilterName()
		{
			return "HTML export filter";
		}

		public override string GetFilterFormat()
		{
			return "HTML";
		}

		public override string GetFilterFileExtension()
		{
			return "htm";
		}

		#endregion
	}
}
