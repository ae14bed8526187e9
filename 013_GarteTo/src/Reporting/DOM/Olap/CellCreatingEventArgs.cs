using System;

namespace GarteTo.Reporting.DOM.Olap
{
	/// <summary>
	/// Data of the pivot table's CellCreating event: a cell of the result table by its row and
	/// column, whose text and style a handler may change before the cell is drawn.
	/// </summary>
	public class CellCreatingEventArgs : EventArgs
	{
		private int row;
		private int column;
		private string text;
		private string style;

		public CellCreatingEventArgs(int row, int column, string text, string style)
		{
			this.row = row;
			this.column = column;
			this.text = text;
			this.style = style;
		}

		public int Row
		{
			get { return row; }
		}

		public int Column
		{
			get { return column; }
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public string Style
		{
			get { return style; }
			set { style = value; }
		}
	}
}
