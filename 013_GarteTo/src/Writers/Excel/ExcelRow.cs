using System;
using System.Collections;
using GarteTo.Writers.Excel.BiffRecords;

namespace GarteTo.Writers.Excel
{
	/// <summary>
	/// The cells of one sheet row. Numbers given here are 1-based, as the sheet gives them; the
	/// records get them 0-based.
	/// </summary>
	internal class ExcelRow
	{
		private int number;
		private int height = 17;
		private SortedList cells = new SortedList();

		public ExcelRow(int number)
		{
			this.number = number;
		}

		public int Number
		{
			get { return number; }
		}

		/// <summary>
		/// Height in points.
		/// </summary>
		public int Height
		{
			get { return height; }
			set { height = value; }
		}

		public void AddCell(int col, int formatIndex, int stringIndex)
		{
			cells[col] = new LabelCellRecord(number - 1, col - 1, stringIndex, formatIndex);
		}

		public void AddRKCell(int col, int formatIndex, double value)
		{
			cells[col] = new NumberCellRecord(number - 1, col - 1, formatIndex, value);
		}

		/// <summary>
		/// A blank cell keeps a cell that already holds a value.
		/// </summary>
		public void AddBlankCell(int col, int formatIndex)
		{
			if(col > 256 || cells.ContainsKey(col))
				return;
			cells[col] = new BlankCellRecord(number - 1, col - 1, formatIndex);
		}

		public void AddBlankCells(int col, int count, int formatIndex)
		{
			for(int i = 0; i < count; i++)
				AddBlankCell(col + i, formatIndex);
		}

		internal void AddRowRecordToArray(ArrayList list)
		{
			int firstCol = cells.Count > 0 ? (int)cells.GetKey(0) - 1 : 0;
			int lastCol = cells.Count > 0 ? (int)cells.GetKey(cells.Count - 1) : 0;
			list.Add(new RowRecord(number - 1, firstCol, lastCol, height));
		}

		internal void AddCellsRecordToArray(ArrayList list)
		{
			list.AddRange(cells.Values);
		}
	}
}
