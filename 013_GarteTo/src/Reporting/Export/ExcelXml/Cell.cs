using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export.ExcelXml
{
	/// <summary>
    /// Represents a cell.
    /// </summary>
    [ComVisible(true)]
	public class Cell
	{
        /// <summary>
        /// cell merge
        /// </summary>
		private int mergeAcross = 0;

        /// <summary>
        /// cell merge
        /// </summary>
		private int mergeDown = 0;

        /// <summary>
        /// cell style
        /// </summary>
		private CellStyle cellStyle;

        /// <summary>
        /// cell text
        /// </summary>
		private string text = string.Empty;

        /// <summary>
        /// Cell merge.
        /// </summary>
        public int MergeAcross
		{
			get
			{
				// This is the number of extra columns spanned beyond the cell's own, so 0 means no
				// merge and a cell three columns wide has 2.
				return this.mergeAcross;
			}
			set
			{
				this.mergeAcross = value;
			}
		}
		
        /// <summary>
        /// Cell merge.
        /// </summary>
		public int MergeDown
		{
			get
			{
				// This is the number of extra rows spanned below the cell, so 0 means no merge.
				return this.mergeDown;
			}
			set
			{
				this.mergeDown = value;
			}
		}
		
        /// <summary>
        /// Cell style.
        /// </summary>
		public CellStyle CellStyle
		{
			get
			{
				return this.cellStyle;
			}
			set
			{
				this.cellStyle = value;
			}
		}

        /// <summary>
        /// Cell text.
        /// </summary>
		public string Text
		{
			get
			{
				// Defaults to empty, which writes the cell without a Data element.
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}
	}
}
