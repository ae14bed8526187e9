/*
 * Holds what rendering records about one page: the page object, its number, its render area and
 * the height used so far. The page and its number are fixed at construction, while the area and
 * the used height stay settable.
 */
using GarteTo.Reporting.DOM;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Rendering
{
	[GarteTo.Framework.ExcludeDocumentation]
	public class PageInfo
    {
		private Page page;
		private int pageNumber;
		private VectorRectangle pageRenderArea;
        private double usedHeight;

		public PageInfo(Page page, int pageNumber, float usedHeight, VectorRectangle pageRenderArea)
        {
            // The float height is widened to double when it is stored.
            this.usedHeight = usedHeight;

            this.page = page;
            this.pageNumber = pageNumber;
            this.pageRenderArea = pageRenderArea;
        }

		public Page Page
        {
            get { return page; }
        }

        public int PageNumber
        {
            get { return pageNumber; }
        }

        public VectorRectangle PageRenderArea
        {
            get { return pageRenderArea; }
            set { pageRenderArea = value; }
        }

        public double UsedHeight
        {
            get { return usedHeight; }
            set { usedHeight = value; }
        }
	}
}
