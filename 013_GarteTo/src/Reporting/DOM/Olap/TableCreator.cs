using System.Collections;
using GarteTo.Reporting.Data.Olap;

namespace GarteTo.Reporting.DOM.Olap
{
	/// <summary>
	/// Lays the cube out as a table. Header rows, top down: the table caption (when shown), the
	/// captions of the X dimension fields, one row per X level with the column items, and the fact
	/// captions (when there are several facts or ShowSingleFact is set); the captions of the Y
	/// dimension fields stand in the last header row. Header columns: one per Y level with the row
	/// items. Body: one row per Y leaf item and, per X leaf item, one column per fact. Item blocks
	/// are merged cells: the leading cell holds the spans, the cells it covers the negative counts
	/// of the rows and columns left in the block (counting themselves).
	/// </summary>
	internal class TableCreator
	{
		private DataCube dataCube;
		private PivotTableStyles styles;
		private CellCreatingEventHandler cellCreating;
		private double rowHeight;
		private bool showTableCaption;

		private Table table;
		private int factCount;
		private int xDepth;
		private int yDepth;

		public TableCreator(DataCube dataCube, PivotTableStyles styles, CellCreatingEventHandler cellCreating, double rowHeight, bool showTableCaption)
		{
			this.dataCube = dataCube;
			this.styles = styles;
			this.cellCreating = cellCreating;
			this.rowHeight = rowHeight;
			this.showTableCaption = showTableCaption;
		}

		public Table Create()
		{
			DataPivotTable pivot = dataCube.PivotTable;
			FieldsCollection facts = dataCube.Facts;
			factCount = facts.Count;
			bool factRow = factCount > 1 || dataCube.ShowSingleFact;
			xDepth = pivot.XRoot.GetTreeDepth();
			yDepth = pivot.YRoot.GetTreeDepth();
			int captionRows = showTableCaption ? 1 : 0;
			int headerRows = captionRows + 1 + xDepth + (factRow ? 1 : 0);
			int dataColumns = pivot.XRoot.GetSheetCount() * factCount;
			table = new Table(headerRows + pivot.YRoot.GetSheetCount(), yDepth + dataColumns, headerRows, yDepth);

			SetCell(0, 0, headerRows - 1, yDepth, string.Empty, styles.TableCaptionStyle);
			if (showTableCaption)
				SetCell(0, yDepth, 1, dataColumns, dataCube.Caption, styles.TableCaptionStyle);

			// The X field captions share the data columns.
			int xCount = dataCube.XDimensions.Count;
			if (xCount == 0)
				SetCell(captionRows, yDepth, 1, dataColumns, string.Empty, styles.FieldCaptionStyle);
			for (int i = 0; i < xCount; i++)
			{
				int start = i * dataColumns / xCount;
				int end = (i + 1) * dataColumns / xCount;
				if (end > start)
					SetCell(captionRows, yDepth + start, 1, end - start, dataCube.XDimensions[i].Caption, styles.FieldCaptionStyle);
			}

			ArrayList xLeaves = new ArrayList();
			int column = 0;
			PlaceX(pivot.XRoot, 0, captionRows + 1, ref column, xLeaves);

			if (factRow)
				for (int x = 0; x < xLeaves.Count; x++)
					for (int f = 0; f < factCount; f++)
						SetCell(headerRows - 1, yDepth + x * factCount + f, 1, 1, facts[f].Caption, styles.FieldCaptionStyle);

			int yCount = dataCube.YDimensions.Count;
			if (yCount == 0)
				SetCell(headerRows - 1, 0, 1, yDepth, string.Empty, styles.FieldCaptionStyle);
			for (int i = 0; i < yCount; i++)
				SetCell(headerRows - 1, i, 1, 1, dataCube.YDimensions[i].Caption, styles.FieldCaptionStyle);

			ArrayList yLeaves = new ArrayList();
			int row = 0;
			PlaceY(pivot.YRoot, 0, headerRows, ref row, yLeaves);

			for (int y = 0; y < yLeaves.Count; y++)
				for (int x = 0; x < xLeaves.Count; x++)
					for (int f = 0; f < factCount; f++)
					{
						FieldItem yItem = (FieldItem)yLeaves[y];
						FieldItem xItem = (FieldItem)xLeaves[x];
						SetCell(headerRows + y, yDepth + x * factCount + f, 1, 1,
							GetFactText(pivot, facts[f], yItem, xItem), GetFactStyle(yItem, xItem, y));
					}

			for (int r = 0; r < table.RowCount; r++)
				table.SetRowHeight(r, rowHeight);
			// Without AutoColumnWidth the columns keep this width: four row heights.
			for (int c = 0; c < table.ColumnCount; c++)
				table.SetColumnWidth(c, 4 * rowHeight);
			return table;
		}

		/// <summary>
		/// An item is drawn as one cell (a leaf) when it has no children or is collapsed.
		/// </summary>
		private static bool IsLeaf(FieldItem item)
		{
			return item.ChildItems == null || item.ChildItems.Count == 0 || item.Collapsed;
		}

		private void PlaceX(FieldItem parent, int level, int firstRow, ref int column, ArrayList leaves)
		{
			foreach (FieldItem item in parent.ChildItems)
			{
				int width = item.GetSheetCount() * factCount;
				if (IsLeaf(item))
				{
					SetCell(firstRow + level, table.HeaderColumnCount + column, xDepth - level, width, GetText(item), styles.XDimensionStyle);
					leaves.Add(item);
					column += width;
				}
				else
				{
					SetCell(firstRow + level, table.HeaderColumnCount + column, 1, width, GetText(item), styles.XDimensionStyle);
					PlaceX(item, level + 1, firstRow, ref column, leaves);
				}
			}
		}

		private void PlaceY(FieldItem parent, int level, int firstRow, ref int row, ArrayList leaves)
		{
			foreach (FieldItem item in parent.ChildItems)
			{
				int height = item.GetSheetCount();
				if (IsLeaf(item))
				{
					SetCell(firstRow + row, level, height, yDepth - level, GetText(item), styles.YDimensionStyle);
					leaves.Add(item);
					row += height;
				}
				else
				{
					SetCell(firstRow + row, level, height, 1, GetText(item), styles.YDimensionStyle);
					PlaceY(item, level + 1, firstRow, ref row, leaves);
				}
			}
		}

		private static string GetText(FieldItem item)
		{
			return item.DisplayValue != null ? item.DisplayValue.ToString() : string.Empty;
		}

		/// <summary>
		/// The aggregate of the records of both items; empty where no record falls, and for zero
		/// unless ShowZeroValues. A percent fact shows its share of the fact's grand total.
		/// </summary>
		private string GetFactText(DataPivotTable pivot, Field fact, FieldItem yItem, FieldItem xItem)
		{
			FactTable facts = pivot.GetTable(fact);
			if (!facts.IsValid(yItem.Index, xItem.Index))
				return string.Empty;
			double value = facts.GetResult(yItem.Index, xItem.Index);
			if (value == 0 && !dataCube.ShowZeroValues)
				return string.Empty;
			if (!fact.ShowPercent)
				return value.ToString();
			double total = facts.GetResult(pivot.YRoot.Index, pivot.XRoot.Index);
			return total == 0 ? string.Empty : (value * 100 / total).ToString("0.##") + "%";
		}

		/// <summary>
		/// Grand total of both axes: MainTotalStyle; of one axis: TotalStyle; a group total:
		/// GroupTotalStyle; else the odd (first, third ...) and even body rows.
		/// </summary>
		private string GetFactStyle(FieldItem yItem, FieldItem xItem, int bodyRow)
		{
			bool yTotal = yItem.IsTotal && yItem.Parent.Parent == null;
			bool xTotal = xItem.IsTotal && xItem.Parent.Parent == null;
			if (yTotal && xTotal)
				return styles.MainTotalStyle;
			if (yTotal || xTotal)
				return styles.TotalStyle;
			if (yItem.IsTotal || xItem.IsTotal)
				return styles.GroupTotalStyle;
			return bodyRow % 2 == 0 ? styles.OddRowFactStyle : styles.EvenRowFactStyle;
		}

		/// <summary>
		/// Fills a block: CellCreating may change the text and style of its leading cell.
		/// </summary>
		private void SetCell(int row, int column, int rowSpan, int columnSpan, string text, string style)
		{
			if (rowSpan <= 0 || columnSpan <= 0)
				return;
			if (cellCreating != null)
			{
				CellCreatingEventArgs e = new CellCreatingEventArgs(row, column, text, style);
				cellCreating(this, e);
				text = e.Text;
				style = e.Style;
			}
			for (int r = 0; r < rowSpan; r++)
				for (int c = 0; c < columnSpan; c++)
					table[row + r, column + c] = r == 0 && c == 0
						? new CellInfo(text, style, rowSpan, columnSpan)
						: new CellInfo(text, style, -(rowSpan - r), -(columnSpan - c));
		}
	}
}
