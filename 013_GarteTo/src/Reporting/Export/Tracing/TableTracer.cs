/*
 * Lays positioned report controls out as a grid. Each accepted control becomes a cell whose edges
 * go into the X and Y coordinate lists, with values closer than Accuracy merged, and overlapping
 * cells are trimmed or dropped. Pages are stacked vertically into one grid. FillRows then
 * subdivides the grid and files cells under the rows they cover, for row-by-row reading through
 * GetCell and GetCellSpan. X, Y, Cells and rows accumulate across Trace calls until ClearTable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export.Tracing
{
	/// <summary>
	/// One grid row: cells keyed by left edge, so they iterate left to right, and the height up to
	/// the next Y line.
	/// </summary>
	[ExcludeDocumentation]
	internal class Row
	{
		private SortedList cells = new SortedList();
		private double height;
		
		public SortedList Cells
		{
			get { return cells; }
		}

		public double Height
		{
			get { return height; }
			set { height = value; }
		}
	}

	[ExcludeDocumentation]
public class TableTracer
{
	/// <summary>
	/// The support callback decides whether a control becomes a cell; the render callback runs once
	/// for each control actually added.
	/// </summary>
	[ExcludeDocumentation]
	public delegate bool SupportControlCallback(ReportControl control);
	public delegate void RenderControlCallback(ReportControl control);

	private readonly double maxColWidth;
	private readonly double maxRowHeight;
	private ArrayList rows = new ArrayList();
	private ArrayList currentRowCells = new ArrayList();
	/// <summary>
	/// Row cached in currentRowCells; -1 means none, so the first lookup always builds the cache.
	/// </summary>
	private int currentRow = -1;
	private double accuracy = .1;
	private double yPosition = 0.0;
	private DoubleCollection x = new DoubleCollection();
	private DoubleCollection y = new DoubleCollection();
	private CellCollection cells;

	public TableTracer():
		this(0, 0) {	}

	public TableTracer(double maxColWidth, double maxRowHeight)
	{
		cells = new CellCollection(Accuracy);
		this.maxColWidth = maxColWidth;
		this.maxRowHeight = maxRowHeight;		
	}
		
	public void Trace(PageCollection pages)
	{
		Trace(pages, SupportAllControls, RenderControl);
	}
	
	public void Trace(Page page)
	{
		Trace(page, SupportAllControls, RenderControl);
	}
	
	public void Trace(PageCollection pages, 
		SupportControlCallback callbackSupport)
	{
		Trace(pages, callbackSupport, RenderControl);
	}

	public void Trace(Page page, 
		SupportControlCallback callbackSupport)
	{
		Trace(page, callbackSupport, RenderControl);
	}

	public void Trace(PageCollection pages, RenderControlCallback callbackRender)
	{
		Trace(pages, SupportAllControls, callbackRender);
	}
	
	public void Trace(Page page, RenderControlCallback callbackRender)
	{
		Trace(page, SupportAllControls, callbackRender);
	}

	public void Trace(PageCollection pages, SupportControlCallback callbackSupport, RenderControlCallback callbackRender)
	{
		foreach (Page page in pages)
		{
			TracePage(page, callbackSupport, callbackRender);
			// The next page starts below this one's bottom margin: with height 297 and bottom
			// margin 10, its controls shift down by 287.
			yPosition += page.Size.Height - page.Margins.Bottom;
		}
		FillRows();
	}
	
	public void Trace(Page page, 
		SupportControlCallback callbackSupport, 
		RenderControlCallback callbackRender)
	{
		TracePage(page, callbackSupport, callbackRender);
		FillRows();
	}
	
	private void TracePage(
		Page page, 
		SupportControlCallback callbackSupport, 
		RenderControlCallback callbackRender)
	{
		//build x and y indexes 
		if (!X.Contains(0, Accuracy))
		{
			X.Add(0);
		}
		if (!Y.Contains(0, Accuracy))
		{
			Y.Add(0);
		}
		// Walking from last to first makes a later control a cell first, so an earlier control
		// that collides with it is the one trimmed.
		for (int i = page.Controls.Count - 1; i >= 0; i--)
		{
			ReportControl control = page.Controls[i];
			if (callbackSupport(control))
			{
				if (control.Size.Width > accuracy)
				{
					if (control.Size.Height > accuracy)
					{					
						Cell newCell = new Cell();
						newCell.Control = control;
						newCell.Bounds = new VectorRectangle(newCell.Control.Bounds.Left, newCell.Control.Bounds.Top + yPosition, newCell.Control.Bounds.Width, newCell.Control.Bounds.Height);
						// If the trimmed cell still matches, the control is dropped: no cell, no
						// edges and no render call.
						if (Cells.Contains(newCell))
						{
							FixCell(newCell);
						} 
						if (!Cells.Contains(newCell))
						{
							Cells.Add(newCell);
							if (!Y.Contains(newCell.Bounds.Top, Accuracy))
							{
								Y.Add(newCell.Bounds.Top);
							}
							if (!X.Contains(newCell.Bounds.Left, Accuracy))
							{
								X.Add(newCell.Bounds.Left);
							}
							if (!X.Contains(newCell.Bounds.Right, Accuracy))
							{
								X.Add(newCell.Bounds.Right);
							}
							if (!Y.Contains(newCell.Bounds.Bottom, Accuracy))
							{
								Y.Add(newCell.Bounds.Bottom);
							}
							callbackRender(control);
						}
					}
				}
			}
		}	
	}
	
	/// <summary>
	/// Trims fixingCell against the cell Cells matched. The overlap is removed along the axis where
	/// it is relatively smaller. Example with accuracy 0.1: existing (0,0,10,10) and new
	/// (8,2,10,10) give xDeltaRight 2 and yDeltaBottom 8; 8/10 wins, so the new cell becomes
	/// (10,2,8,10).
	/// </summary>
	private void FixCell(Cell fixingCell)
	{
		int fixedCellIndex = Cells.GetIndex(fixingCell);
		Cell fixedCell = Cells[fixedCellIndex];
		
		double xFix = fixingCell.Bounds.Left;
		double yFix = fixingCell.Bounds.Top;
		double widthFix = fixingCell.Bounds.Width;
		double heightFix = fixingCell.Bounds.Height;
		
		double xDeltaLeft = 0;
		double yDeltaTop = 0;
		double xDeltaRight =0;
		double yDeltaBottom = 0;
		
		if (xFix - fixedCell.Bounds.Left < accuracy)
		{
			xDeltaLeft = widthFix - (fixedCell.Bounds.Left - xFix);
		} else
		{
			xDeltaRight = fixedCell.Bounds.Right - xFix;
		}
		
		if (yFix - fixedCell.Bounds.Top < accuracy)
		{
			yDeltaTop = heightFix - (fixedCell.Bounds.Top - yFix);
		} else
		{
			yDeltaBottom = fixedCell.Bounds.Bottom - yFix;
		}
		
		// If no ratio is strictly largest, neither branch runs and the bounds stay unchanged.
		if (yDeltaTop / heightFix > yDeltaBottom / heightFix 
			&& yDeltaTop / heightFix > xDeltaLeft / widthFix
			&& yDeltaTop / heightFix > xDeltaRight / widthFix 
			|| yDeltaBottom / heightFix > yDeltaTop / heightFix 
			&& yDeltaBottom / heightFix > xDeltaLeft / widthFix
			&& yDeltaBottom / heightFix > xDeltaRight / widthFix) 
		{
			if (xDeltaRight == 0)
			{
				widthFix -= xDeltaLeft;
			} else
			{
				widthFix -= xDeltaRight;
				xFix = fixedCell.Bounds.Right;
			}
		}
		else if (xDeltaLeft / widthFix > xDeltaRight / widthFix 
				 && xDeltaLeft / widthFix > yDeltaTop / heightFix
				 && xDeltaLeft / widthFix > yDeltaBottom / heightFix 
				 || xDeltaRight / widthFix > xDeltaLeft / widthFix 
				 && xDeltaRight / widthFix > yDeltaTop / heightFix
				 && xDeltaRight / widthFix > yDeltaBottom / heightFix)
		{
			if (yDeltaBottom == 0)
			{
				heightFix -= yDeltaTop;
			} else
			{
				heightFix -= yDeltaBottom;
				yFix = fixedCell.Bounds.Bottom;
			}
		}
		fixingCell.Bounds = new VectorRectangle(xFix, yFix, widthFix, heightFix);
	}		
		
	public void ClearTable()
	{
		X.Clear();
		Y.Clear();
		rows.Clear();
		Cells.Clear();
		currentRowCells.Clear();
		currentRow = -1;
		yPosition = 0.0;
	}

	/// <summary>
	/// Example: with X = 0,10,20,30, a cell from 10 to 30 starts at index 1; 20 lies below 30 -
	/// Accuracy and 30 does not, so the width span is 2.
	/// </summary>
	public Vector GetCellSpan(int col, int row)
	{
		int widthSpan = 1;
		int heightSpan = 1;
		Cell cell = GetCell(col, row);
		int index = 0;
		
		while (index < X.Count && X[index] < cell.Bounds.Left - Accuracy)
		{
			index++;
		}
		while (index + widthSpan < X.Count && X[index + widthSpan] < cell.Bounds.Right - Accuracy)
		{
			widthSpan++;
		}
		while (row + heightSpan < Y.Count)
		{
			if (Y[row + heightSpan] < cell.Bounds.Bottom - Accuracy)
			{
				heightSpan++;
			} else
			{
				break;
			}
		}
		
		return new Vector(new System.Drawing.Point(widthSpan, heightSpan));
	}

	/// <summary>
	/// CountXCells and GetCell rebuild currentRowCells only when asked for a different row.
	/// </summary>
	public int CountXCells(int row)
	{
		if (row != currentRow)
		{
			GetRowCells(row, currentRowCells);
			currentRow = row;
		}
		return currentRowCells.Count;
	}

	public Cell GetCell(int col, int row)
	{
		if (row != currentRow)
		{
			GetRowCells(row, currentRowCells);
			currentRow = row;
		}
		return currentRowCells[col] as Cell;
	}

	/// <summary>
	/// Inserts empty cells with no Control into gaps wider than Accuracy, up to the last X.
	/// Example: one cell from 10 to 20 with the last X at 30 yields empty 0–10, the cell, then
	/// empty 20–30.
	/// </summary>
	public void GetRowCells(int row, ArrayList rowCells)
	{
		Row rowInfo = rows[row] as Row;
		double xPosition = 0;
		rowCells.Clear();
		for (int i = 0; i < rowInfo.Cells.Count; i++)
		{
			Cell cell = rowInfo.Cells.GetByIndex(i) as Cell;
			if (cell.Bounds.Left - xPosition > Accuracy)
			{
				rowCells.Add(new Cell(new VectorRectangle(xPosition, Y[row], cell.Bounds.Left - xPosition, rowInfo.Height)));
			}
			rowCells.Add(cell);
			xPosition = cell.Bounds.Right;
		}
		if (X[X.Count - 1] - xPosition > Accuracy)
		{
			rowCells.Add(new Cell(new VectorRectangle(xPosition, Y[row], X[X.Count - 1] - xPosition, rowInfo.Height)));
		}
	}

	private bool SupportAllControls(ReportControl control)
	{
		return true;
	}

	private void RenderControl(ReportControl control) { }

	/// <summary>
	/// Splits each gap wider than limit into equal parts narrower than limit; a limit of 0 leaves
	/// the list alone. Example: 0 and 25 with limit 10 give count 2 and step 25/3, adding about
	/// 8.33 and 16.67. Values are appended only after the scan, so the scan sees only the original
	/// neighbours.
	/// </summary>
	private void DivSize(DoubleCollection array, double limit)
	{
		if (limit != 0)
		{
			ArrayList divArray = new ArrayList();
			for (int i = 0; i < array.Count - 1; i++)
			{
				double delta = array[i + 1] - array[i];
				if (delta > limit)
				{
					int count = (int) (delta / limit);
					double subDelta = delta / (count + 1);
					for (int j = 0; j < count; j++)
					{
						divArray.Add(array[i] + subDelta * (j + 1));
					}
				}
			}
			foreach (double value in divArray)
			{
				array.Add(value);
			}
		}
	}

	/// <summary>
	/// Builds one row per gap between consecutive Y values, then files each cell under the row its
	/// top matches and under every following row it spans.
	/// </summary>
	private void FillRows()
	{
		DivSize(X, maxColWidth);
		DivSize(Y, maxRowHeight);
		
		for (int i = 0; i < Y.Count - 1; i++)
		{
			Row row = new Row();
			row.Height = Y[i + 1] - Y[i];
			rows.Add(row);
		}
		
		// The scan relies on cells ordered by top and on Y ascending: it stops at the first cell
		// whose top doesn't match Y[i], and the next row resumes from that cell.
		int startCell = 0;
		for (int i = 0; i < rows.Count; i++)
		{
			Row curRow = (rows[i] as Row);
			for (int j = startCell; j < cells.Count; j++)
			{
				Cell cell = cells[j];

				double cy1 = cell.Bounds.Top;
				double cy2 = cell.Bounds.Bottom;
				double ry = Y[i];
				
				if (Math.Abs(cy1 - ry) < Accuracy)
				{
					if (!curRow.Cells.Contains(cell.Bounds.Left))
					{
						curRow.Cells.Add( cell.Bounds.Left, cell);
					}
					// A cell spans a lower row while that row's centre lies strictly inside it:
					// with Y = 0,10,20,30, a cell from 0 to 20 covers row 1 (centre 15) but stops
					// at row 2 (centre 25).
					for (int k = i + 1; k < rows.Count; k++)
					{
						double rowCenter = (Y[k] + Y[k + 1]) / 2;
						if (cy1 < rowCenter && cy2 > rowCenter)
						{
							if (!(rows[k] as Row).Cells.Contains(cell.Bounds.Left))
							{
								(rows[k] as Row).Cells.Add( cell.Bounds.Left, cell);
							}
						} else
						{
							break;
						}
					}
				} else
				{
					startCell = j;
					break;
				}
			}
		}
	}

	internal System.Drawing.Rectangle IndexPosition(VectorRectangle rect)
	{
		int xIndex = X.LessIndexOf(rect.X, Accuracy);
		int yIndex = Y.LessIndexOf(rect.Y, Accuracy);
		return new System.Drawing.Rectangle(xIndex, yIndex, X.GreaterIndexOf(rect.X + rect.Width, Accuracy) - xIndex, Y.GreaterIndexOf(rect.Y + rect.Height, Accuracy) - yIndex);
	}
			
	internal ReportControl GetObject(int x, int y)
	{
		return GetCell(x, y).Control;
	}
	
	/// <summary>
	/// Returns null for GetRowCells filler cells, which have no control, and for cells already
	/// marked Rendered.
	/// </summary>
	internal ReportControl GetObjectRender(int x, int y)
	{
		Cell cell = GetCell(x, y);
		if (cell.Control == null || cell.Rendered)
		{
			return null;
		} else
		{
			return cell.Control;
		}
	}
	
	public CellCollection Cells
	{
		get { return cells; }
	}

	public double Accuracy
	{
		get { return accuracy; }
		set
		{
			// Stores the absolute value, so -0.5 becomes 0.5; zero throws, and so does NaN,
			// because the comparison fails.
			if (Math.Abs(value) > 0)
			{
				accuracy = Math.Abs(value);
			} else 
			{
				throw ExceptionBuilder.ArgumentInvalid("Accuracy");
			}
		}
	}

	public DoubleCollection X
	{
		get { return x; }
	}

	public DoubleCollection Y
	{
		get { return y; }
	}
}
}
