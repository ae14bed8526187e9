/*
 * Holds one pivot-table cell: its text, a style name, and how many rows and columns it spans. The
 * two-argument constructor gives a 1x1 cell. Table stores these cells in its grid.
 */
namespace GarteTo.Reporting.DOM.Olap
{
    internal struct CellInfo
    {
        private string text;
        private string style;
        private int rowSpan;
        private int colSpan;

        public CellInfo(string text,string style,int rowSpan,int colSpan)
        {
            this.text=text;
            this.style=style;
            this.rowSpan=rowSpan;
            this.colSpan=colSpan;
        }

        public CellInfo(string text, string style)
            : this(text,style,1,1)
        {            
        }

        public string Text
        {
          get{return text;}
        }

        public string Style
        {
            get {return style; }
        }

        public int RowSpan
        {
            get{return rowSpan;}
        }

        public int ColSpan
        {
            get{return colSpan;}
        }

        /// <summary>
        /// A default CellInfo, such as a Table slot that was never assigned, has both spans at 0,
        /// so this returns false for it.
        /// </summary>
        public bool IsValid
        {
            get 
            {
                return (colSpan > 0)&&(rowSpan > 0);
            }
        }
    }
}
