/*
 * Saves a report as image files, one per page chosen through PagesRange; ExportDocument builds
 * each file name and subclasses draw each page in ExportPage.
 */
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Drawing.Printing;

using GarteTo.Reporting;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export.Graph
{
	public abstract class ImageExportFilter : ExportFilter
	{
		protected abstract void ExportPage(Page page, string fileName);

		public ImageExportFilter()
		{
		}
	
		protected override void ExportDocument(Document document, string fileName)
		{
			int curIndex = 1;
			PageCollection printPages = SelectPages(document.Pages);
			// A single page keeps the base name, while several pages get numbered suffixes; for
			// example, "out.x" with three pages yields out_1, out_2 and out_3, each carrying the
			// factory's extension.
			if(printPages.Count == 1)
			{
				string curFileName = Path.GetFileNameWithoutExtension(fileName) + "." +
					GetFilterFileExtension();
				ExportPage(printPages[0], Path.Combine(Path.GetDirectoryName(fileName), 
					curFileName));
			}
			else
			{
				foreach(Page page in printPages)
				{
					string curFileName = 
						Path.GetFileNameWithoutExtension(fileName) + "_" + 
						curIndex++ + "." + GetFilterFileExtension();
					
					ExportPage(page, Path.Combine(Path.GetDirectoryName(fileName), 
						curFileName));
				}
			}
		}
	}
}
