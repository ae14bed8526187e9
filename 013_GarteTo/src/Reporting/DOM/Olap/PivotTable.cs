/*
 * Turns a data cube built from the control's data source and layout into a grid of text boxes laid
 * out across report pages. Render calls CreateTable, which recalculates a DataCube and turns it
 * into a Table, then AutoSize, which measures cells and sizes rows and columns. It then cuts the
 * table into page-sized slices with RenderPage and RenderTableFragment, which move the shared
 * Engine cursor (UsedWidth and UsedHeight) as they place each cell. The Filter and CalculateFields
 * events are passed to the data site as the ByPass and Calculate callbacks. GetScripts compiles
 * FilterExpression and the layout field expressions into handlers for those two events.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.IO;
using System.Drawing.Drawing2D;

using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.DOM.Olap;
using GarteTo.Reporting.DOM.Olap.Design;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.Data.Olap;

namespace GarteTo.Reporting.DOM.Olap
{
	/// <summary>
	/// Defines the pivot table control.
	/// </summary>
	[ToolboxImage(typeof(PivotTable))]
	public class PivotTable : RegularBandBase
	{
		/// <summary>
		/// Horizontal start position given to Engine.UsedWidth before each column slice is
		/// rendered, so every slice, including those on cross pages, starts at this offset.
		/// </summary>
		private double shift = 0.0;
		private bool dimensionOnEveryPage = false;
		private bool showSingleFact = false;
		private bool showZeroValues = false;

		private PivotTableStyles styles = new PivotTableStyles();
		private double rowHeight = 30.0;

		private AutoRowHeightMode autoRowHeight = AutoRowHeightMode.Similar;
		private bool autoColumnWidth = true;
		private bool showRepeatText = true;
		private string tableCaption = string.Empty;

		private bool showTableCaption = true;

		private string dataSource = string.Empty;
		private DataCubeLayout layout = new DataCubeLayout();

		private NestedFieldCollection nestedFields = new NestedFieldCollection();
		private string filterExpression = string.Empty;

		/// <summary>
		/// Used only by OnPaint to draw the control at design time.
		/// </summary>
		PivotTablePainter painter = new PivotTablePainter();

		[Category("Appearance")]
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.Shift", "Determines the shift on x-axis.")]
		[DefaultValue(0.0f)]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		public double Shift
		{
			get { return shift; }
			set { shift = value; }
		}

		/// <summary>
		/// Indicates whether the dimension will be displayed on each page.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.DimensionOnEveryPage", "Indicates whether the dimension will be displayed on each page.")]
		[Category("Appearance")]
		[XSerializable]
		[DefaultValue(false)]
		public bool DimensionOnEveryPage
		{
			get { return dimensionOnEveryPage; }
			set { dimensionOnEveryPage = value; }
		}

		/// <summary>
		/// Indicates whether a single fact caption should be visible.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.ShowSingleFact", "Indicates whether a single fact caption should be visible.")]
		[Category("Appearance")]
		[XSerializable]
		[DefaultValue(false)]
		public bool ShowSingleFact
		{
			get { return showSingleFact; }
			set { showSingleFact = value; }
		}

		/// <summary>
		/// Indicates whether a zero values should be visible.
		/// </summary>
		[LocalizableDescription("Reporting.ShowZeroValues", "PivotTable.ShowZeroValues", "Indicates whether a zero values should be visible.")]
		[Category("Appearance")]
		[XSerializable]
		[DefaultValue(false)]
		public bool ShowZeroValues
		{
			get { return showZeroValues; }
			set { showZeroValues = value; }
		}

		/// <summary>
		/// Determines styles for each part of a resulting table.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.Styles", "Determines styles for each part of a resulting table.")]
		[XSerializable]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public PivotTableStyles Styles
		{
			get { return styles; }
			set 
			{
				// Null is rejected because AutoSize, CreateTable and the painter read the styles
				// without checking for null.
				if (value == null)
					throw ExceptionBuilder.ArgumentNull("Styles");

				styles = value;
			}
		}

		/// <summary>
		/// Determines default row height.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.RowHeight", "Determines default row height.")]
		[XSerializable]
		[DefaultValue(30.0f)]
		public double RowHeight
		{
			get { return rowHeight; }
			set { rowHeight = value; }
		}

		/// <summary>
		/// Determines row height aligment mode.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.AutoRowHeight", "Determines row height aligment mode.")]
		[XSerializable]
		[DefaultValue(AutoRowHeightMode.Similar)]
		public AutoRowHeightMode AutoRowHeight
		{
			get { return autoRowHeight; }
			set { autoRowHeight = value; }
		}

		/// <summary>
		/// Indicates whether the column width was aligned by cell content.
		/// </summary>
		[XSerializable]
		[Category("Appearance")]
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.AutoColumnWidth", "Indicates whether the column width was aligned by cell content.")]
		[DefaultValue(true)]
		public bool AutoColumnWidth
		{
			get { return autoColumnWidth; }
			set { autoColumnWidth = value; }
		}

		/// <summary>
		/// Indicates whether the endurable text was displayed.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.ShowRepeatText", "Indicates whether the endurable text was displayed.")]
		[XSerializable]
		[DefaultValue(true)]
		public bool ShowRepeatText
		{
			get { return showRepeatText; }
			set { showRepeatText = value; }
		}

		/// <summary>
		/// Determines the table caption.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.TableCaption", "Determines the table caption.")]
		[XSerializable]
		[DefaultValue("")]
		public string TableCaption
		{
			get { return tableCaption; }
			set { tableCaption = value; }
		}

		/// <summary>
		/// Indicates whether the pivot table caption will be displayed.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.ShowTableCaption", "Indicates whether the pivot table caption will be displayed.")]
		[XSerializable]
		[DefaultValue(true)]
		public bool ShowTableCaption
		{
			get { return showTableCaption; }
			set { showTableCaption = value; }
		}

		/// <summary>
		/// Determines the data source. 
		/// </summary>
		[Category("Data")]
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.DataSource", "Determines the data source.")]
		[XSerializable]
		[Editor(typeof(DataSourceEditor), typeof(UITypeEditor))]
		[DefaultValue("")]
		public string DataSource
		{
			get { return dataSource; }
			set { dataSource = value; }
		}

		/// <summary>
		/// Determines the pivot table layout settings.
		/// </summary>
		[Category("Data")]
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.Layout", "Determines the pivot table layout settings.")]
		[XSerializable]
		[Editor(typeof(LayoutEditor), typeof(UITypeEditor))]
		[MergableProperty(false)]
		public DataCubeLayout Layout
		{
			get { return layout; }
			set
			{
				// Null is rejected because CreateTable and RunPropertyDesigner serialize the
				// layout and GetScripts walks its field collections.
				if (value == null)
					throw ExceptionBuilder.ArgumentNull("Layout");

				layout = value;
			}
		}

		/// <summary>
		/// Determines the list of nested data sources.
		/// </summary>
		[Category("Data")]
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.NestedFields", "Determines the list of nested data sources.")]
		[XSerializable]
		[Editor(typeof(DesignerCollectionEditor), typeof(UITypeEditor))]
		[MergableProperty(false)]
		public NestedFieldCollection NestedFields
		{
			get { return nestedFields ; }
			set { nestedFields = value; }
		}

		/// <summary>
		/// Determines the code for the script that will be invoked during filtering.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "PivotTable.FilterExpression", "Determines the code for the script that will be invoked during filtering.")]
		[XSerializable]
		[Editor(typeof(ScriptEditor), typeof(UITypeEditor))]
		public string FilterExpression{
			get{ return filterExpression; }
			set{ filterExpression = value; }
		}

		protected override void PopulateProperties(ReportControl production)
		{
		}

		private TextBox CreateTextBox(Table table, int row, int col, int maxRow, int maxCol, bool isStart)
		{
			// A cell that is not valid is skipped unless isStart marks it as the first visible
			// piece of a merged cell cut by a page edge. Continuation cells store their spans as
			// negatives, as AutoSize writes them, so sign turns them back into positive counts.
			CellInfo cellInfo = table[row, col];
			if (!cellInfo.IsValid && !isStart) return null;

			int sign = (!cellInfo.IsValid && isStart) ? -1 : 1;

			// Spans are clipped to the rows and columns left in the current fragment. For example,
			// a header written by AutoSize across 4 columns and cut after 2 leaves a continuation
			// cell with ColSpan -2, and sign -1 turns that into a 2-column box.
			int colSpan = Math.Min(cellInfo.ColSpan * sign, maxCol);
			int rowSpan = Math.Min(cellInfo.RowSpan * sign, maxRow);

			TextBox textBox = new TextBox();
			textBox.Size = new Vector (table.GetColumnsWidth(col, colSpan), table.GetRowsHeight(row, rowSpan));

			// Continuation pieces get the repeated caption only when ShowRepeatText is on;
			// otherwise they are drawn as empty boxes with the same style.
			if (sign == 1 || showRepeatText) textBox.Text = cellInfo.Text;

			textBox.StyleName = cellInfo.Style;
			textBox.ToolTip = ToolTip;

			return textBox;
		}

		private Table CreateTable()
		{
			// The layout travels to the cube as serialized text. The data site receives the nested
			// fields, the data source name and the ByPass and Calculate callbacks, so Filter and
			// CalculateFields handlers run while the cube reads records.
			DataCube dataCube = new DataCube();

			StringBuilder stringBuilder = new StringBuilder();
			XSerializationManager.Write(Layout, new StringWriter(stringBuilder));
			dataCube.Layout = stringBuilder.ToString();
			dataCube.DataSource = new DataCubeDataSite(NestedFields, DataSource, Engine.DataNavigationManager, new ByPassRecordDelegate(ByPass), new CalculateRecordDelegate(Calculate));
			dataCube.ShowSingleFact = ShowSingleFact;
			dataCube.ShowZeroValues = ShowZeroValues;
			dataCube.Caption = TableCaption;

			dataCube.Recalculate();

			// The creator is built before the error check, but Create is called only when
			// recalculation reported no error. On error the message, prefixed by the control name,
			// goes to Engine.Handle and null tells Render to place nothing.
			TableCreator creator = new TableCreator(dataCube, Styles, new CellCreatingEventHandler(DoCellCreating), RowHeight, ShowTableCaption);

			if (dataCube.PivotTable.Error != null)
				{
					Engine.Handle( new Exception(this.Name + " " + dataCube.PivotTable.Error.Message) );
					return null;
				}

			Engine.CheckCancel();
			return creator.Create();
		}

		/// <summary>
		/// Fires immediately before control's rendering. Allows get any cell's rendering params by cell's coordinates.
		/// </summary>
		public event CellCreatingEventHandler CellCreating;
		/// <summary>
		/// Relays cell events from the TableCreator so that subscribers see this control as the
		/// sender.
		/// </summary>
		private void DoCellCreating(object sender, CellCreatingEventArgs e)
		{
			OnCellCreating(e);
		}
		/// <summary>
		/// Fires the <b>CellCreating</b> event.
		/// </summary>
		protected void OnCellCreating (CellCreatingEventArgs e)
		{
			if (CellCreating != null) 
				CellCreating(this, e);
		}

		/// <summary>
		/// Counts how many whole rows from startRow fit in freeHeight. For example, rows of 30, 30
		/// and 30 with 70 free give 2, because the third row pushes the running total to 90. The
		/// result can be 0, so RenderPage raises it to 1.
		/// </summary>
		private int GetFreeRowCount (Table table, int startRow, double freeHeight)
		{
			double freeRowsHeight = 0;
			int count = 0;

			for (int i = startRow; i < table.RowCount; i++)
			{
				freeRowsHeight += table.GetRowHeight(i);

				if (freeRowsHeight > freeHeight) break;
				count ++;
			}

			return count;
		}

		/// <summary>
		/// Counts columns the same way as GetFreeRowCount, against the free width.
		/// </summary>
		private int GetFreeColumnCount(Table table, int startColumn, double freeWidht)
		{
			double freeColumnsWidth = 0;
			int count = 0;

			for (int i = startColumn; i < table.ColumnCount; i++)
			{
				freeColumnsWidth += table.GetColumnWidth(i);

				if (freeColumnsWidth > freeWidht) break;
				count ++;
			}

			return count;
		}

		/// <summary>
		/// Draws one page slice as up to four blocks: the corner where header rows meet header
		/// columns, the column headers, the row headers and the data body. Each RenderTableFragment
		/// call moves the Engine cursor, so the cursor is reset to startCoord plus the header sizes
		/// before every block. The returned Size is a pair of counts, width being the data columns
		/// and height the data rows drawn.
		/// </summary>
		private Size RenderPage(Table table, int startRow, int startColumn, bool outYDimension, bool outXDimension)
		{
			// Header rows are drawn only when the X dimension is output and header columns only
			// when the Y dimension is output; otherwise their size is 0 and the body moves up or
			// left.
			int dimctrY = outXDimension ? table.HeaderRowCount : 0;
			int dimctrX = outYDimension ? table.HeaderColumnCount : 0;

			double dimWidth = table.GetColumnsWidth(0, dimctrX);
			double dimHeight = table.GetRowsHeight(0, dimctrY);

			// startRow and startColumn count data rows and columns only, so the header counts are
			// added to get real table indices. The header sizes are subtracted from the free space
			// first.
			int freeRowCount = GetFreeRowCount(table, startRow + table.HeaderRowCount, Engine.FreeHeight - dimHeight);
			int freeColumnCount = GetFreeColumnCount(table, startColumn + table.HeaderColumnCount, Engine.FreeWidth - dimWidth);
			// At least one row and column is always drawn, even if it overflows, so Render's loops
			// always advance.
			freeRowCount = Math.Max(freeRowCount, 1);
			freeColumnCount = Math.Max(freeColumnCount, 1);
			
			Vector startCoord = new Vector(Engine.UsedWidth, Engine.UsedHeight);

			if (outXDimension)
			{
				if (outYDimension) RenderTableFragment(table, 0, dimctrY, 0, dimctrX);
			}

			Engine.UsedWidth = startCoord.X;
			Engine.UsedHeight = startCoord.Y;

			Engine.UsedWidth += dimWidth;

			if (outXDimension) RenderTableFragment(table, 0, dimctrY, startColumn + table.HeaderColumnCount, freeColumnCount);

			Engine.UsedWidth = startCoord.X;
			Engine.UsedHeight = startCoord.Y + dimHeight;

			if (outYDimension) RenderTableFragment(table, startRow + table.HeaderRowCount, freeRowCount, 0, dimctrX);

			Engine.UsedWidth = startCoord.X + dimWidth;
			Engine.UsedHeight = startCoord.Y + dimHeight;

			RenderTableFragment(table, startRow + table.HeaderRowCount, freeRowCount, startColumn + table.HeaderColumnCount, freeColumnCount);

			// Render advances its column cursor by the width and its row cursor by the height of
			// this Size.
			return new Size(freeColumnCount, freeRowCount);
		}

		/// <summary>
		/// Places rows rowsCount by columnsCount of the table, starting at the current Engine
		/// cursor. UsedWidth goes back to the fragment's left edge on each row, and UsedHeight
		/// grows by each row's height.
		/// </summary>
		private void RenderTableFragment (Table table, int startRow, int rowsCount, int startColumn, int columnsCount)
		{
			double startUsedWidth = Engine.UsedWidth;

			for (int row = 0; row < rowsCount; row++)
			{
				Engine.UsedWidth = startUsedWidth;

				for (int col = 0; col < columnsCount; col++)
				{
					bool isStart = false;

					// On a fragment's first column, the cell is treated as a merged piece to start
					// here when its left neighbour has a span wider than one, unless the cell
					// above spans rows.
					if (col == 0 && startColumn != 0)
					{
						CellInfo cellInfo = table[startRow + row, startColumn + col - 1];
						isStart = Math.Abs(cellInfo.ColSpan) > 1;

						if (startRow + row > 0 && isStart)
						{
							cellInfo = table[startRow + row - 1, startColumn + col];
							isStart = Math.Abs(cellInfo.RowSpan) <= 1;
						}
					}

					// On a fragment's first row the same test runs vertically. When both the
					// first-row and first-column conditions hold, this result replaces the one
					// above.
					if (row == 0 && startRow != 0)
					{
						CellInfo cellInfo = table[startRow + row - 1, startColumn + col];
						isStart = Math.Abs(cellInfo.RowSpan) > 1;

						if (startColumn + col > 0 && isStart)
						{
							cellInfo = table[startRow + row, startColumn + col - 1];
							isStart = Math.Abs(cellInfo.ColSpan) <= 1;
						}
					}

					TextBox textBox = CreateTextBox(table, row + startRow, col + startColumn, rowsCount - row, columnsCount - col, isStart);
					
					if (textBox != null)
					{
						// The cursor is relative to the render area, so the page render area
						// offset is added to get the page position.
						textBox.Location = new Vector (Engine.UsedWidth + Engine.PageRenderArea.Left, Engine.UsedHeight + Engine.PageRenderArea.Top);
						Engine.ProductionPage.Controls.Add(textBox);

						Engine.IsClearPage = false;
					}

					// The cursor advances even when no box was created, so cells after a merged
					// cell still land in their own columns.
					Engine.UsedWidth += table.GetColumnWidth(col + startColumn);
				}

				Engine.UsedHeight += table.GetRowHeight(row + startRow);
			}
		}

		/// <summary>
		/// Returns how many columns, starting at col, are needed to cover width. For example, with
		/// columns 50 wide and width 120, the totals 50 and 100 fit and 150 breaks the loop, giving
		/// 3. The result is never below 1.
		/// </summary>
		private int GetSpan (Table table, int col, double width)
		{
			int span = 1;
			double summaryWidth = 0;

			for (int i = col; i < table.ColumnCount; i++)
			{
				summaryWidth += table.GetColumnWidth(i);

				if (summaryWidth > width) break;
				span++;
			}

			return span;
		}

		/// <summary>
		/// Resizes rows and columns to the measured text of their cells, then spreads the first
		/// header row's cells over the data columns by rewriting their spans. It changes the table
		/// in place and must run before any rendering, because every later step reads these sizes
		/// and spans.
		/// </summary>
		private void AutoSize (Table table)
		{
			if (!AutoColumnWidth && AutoRowHeight == AutoRowHeightMode.None)
				return;

			StyleSheet styleSheet = Document.StyleSheet;
			FontDescriptor defaultFont = new TextBox().Font;
			FontDescriptor cellFont = null;

			// Sizes are reset to 1 so that the measuring loop below can only grow them to fit the
			// text.
			if (AutoRowHeight != AutoRowHeightMode.None)
				for (int r = 0; r < table.RowCount; r++)
					table.SetRowHeight(r, 1);

			if (AutoColumnWidth)
				for (int c = 0; c < table.ColumnCount; c++)
					table.SetColumnWidth(c, 1);

			// Rows below this index, the caption and the first header row, never widen a column;
			// the header row is fitted by the merge step instead.
			int skipRowCount = ShowTableCaption ? 2 : 1;

			Graphics graphics = Engine.GetGraphics();

			for (int r = 0; r < table.RowCount; r++)
			{
				for (int c = 0; c < table.ColumnCount; c++)
				{
					CellInfo cell = table[r, c];

					if (!cell.IsValid) continue;

					Style style = styleSheet.Styles[cell.Style];
					if (style != null)
					{
						cellFont = style.Font;
					}
					else
					{
						cellFont = defaultFont;
					}

					using (Font font = cellFont.GetFont())
					{
						SizeF textSize;

						// With automatic widths the text is measured on one line. Otherwise it
						// wraps at the current column width, so only the height can grow.
						if (AutoColumnWidth)
							textSize = graphics.MeasureString(cell.Text, font);
						else
							textSize = graphics.MeasureString(cell.Text, font, (int)table.GetColumnWidth(c));

						if (AutoRowHeight != AutoRowHeightMode.None && textSize.Height > table.GetRowHeight(r))
							table.SetRowHeight(r, textSize.Height);

						if (AutoColumnWidth && textSize.Width > table.GetColumnWidth(c) && r >= skipRowCount)
							table.SetColumnWidth(c, textSize.Width);
					}
				}
			}

			//Align columns width if cell is merged
			if (AutoColumnWidth)
			{
				// One slot per data column, since at most one valid header cell exists per column.
				CellInfo[] mergeCells = new CellInfo[table.ColumnCount - table.HeaderColumnCount];
				int[] mergeSpans = new int[table.ColumnCount - table.HeaderColumnCount];
				int mergeCellCount = 0;

				int headerColumnRow = ShowTableCaption ? 1: 0;

				for (int c = table.HeaderColumnCount; c < table.ColumnCount; c++)
				{
					CellInfo cell = table[headerColumnRow, c];
					if (!cell.IsValid) continue;

					Style style = styleSheet.Styles[cell.Style];
					if (style != null)
					{
						cellFont = style.Font;
					}
					else
					{
						cellFont = defaultFont;
					}

					using (Font font = cellFont.GetFont())
					{
						SizeF textSize = graphics.MeasureString(cell.Text, font);
						mergeSpans[mergeCellCount] = GetSpan(table, c, textSize.Width);
					}

					mergeCells[mergeCellCount++] = cell;
				}

				// alignedSpan is the running offset from the first data column. Each header cell
				// is rewritten as a start cell spanning span columns, followed by continuation
				// cells whose negative column span counts the columns left. For example, with 6
				// data columns and two header cells needing 2 and 3, the first covers offsets 0 to
				// 1 and the last, which takes every remaining column, covers offsets 2 to 5.
				int alignedSpan = 0;

				for (int i = 0; i < mergeCellCount; i++)
				{
					CellInfo cell = mergeCells[i];
					int span = mergeSpans[i];

					if (i == mergeCellCount - 1) span = table.ColumnCount - table.HeaderColumnCount - alignedSpan;

					if (table.HeaderColumnCount + alignedSpan < table.ColumnCount) 
						table[headerColumnRow, table.HeaderColumnCount + alignedSpan] = new CellInfo(cell.Text, cell.Style, 1, span);
                                            
					for (int si = 1; si < span; si++)
						table[headerColumnRow, table.HeaderColumnCount + alignedSpan + si] = new CellInfo(cell.Text, cell.Style, -1, -(span - si));

					// The offset moves by the measured span, not by the span stretched for the
					// last cell.
					alignedSpan += mergeSpans[i];
				}
			}

			//Align row height if selected option allowing this
			if (this.AutoRowHeight == AutoRowHeightMode.Similar)
			{
				double maxRowHeight = 0;
				for (int r = 0; r < table.RowCount; r++)
				{
					if (table.GetRowHeight(r) > maxRowHeight) maxRowHeight = table.GetRowHeight(r);
				}

				for (int r = 0; r < table.RowCount; r++)
				{
					table.SetRowHeight(r, maxRowHeight);
				}
			}
		}

		public override void Render()
		{
			if (! Visible) return;
			
			// The table is built before any page break, so a data error is reported even though
			// the forced break still happens.
			Table table = CreateTable();

			if (NewPageBefore)
			{
				// IsClearPage is set to false before NewPage so that the break is taken even on an
				// empty page, then set to true because nothing is on the new page yet.
				Engine.IsClearPage = false;
				Engine.NewPage(true);
				Engine.IsClearPage = true;
			}

			if (table == null) 
				return;

			Engine.CheckCancel();

			AutoSize(table);

			// The outer loop walks bands of data rows and the inner loop walks column slices of
			// each band. outX (column headers) is on for the first band and outY (row headers) for
			// the first slice of each band; later pieces repeat them only when
			// DimensionOnEveryPage is set. A table with no data rows places nothing.
			int row = 0;
			bool outY = true;
			bool outX = true;

			int startPage = Engine.PageNumber;
			int endPage = Engine.PageNumber;

			while (row < table.RowCount - table.HeaderRowCount)
			{
				int rendered = 0;
				int col = 0;
				outY = true;
				startPage = Engine.PageNumber;
				while (col < table.ColumnCount - table.HeaderColumnCount)
				{
					Engine.UsedWidth = Shift;
					Size size = RenderPage(table, row, col, outY, outX);
					col += size.Width;
					// Each slice of a band covers the same rows, so the last slice's row count is
					// the band height.
					rendered = size.Height;
					if (col < table.ColumnCount - table.HeaderColumnCount) 
					{
						Engine.NewCrossPage();
						Engine.UsedHeight = 0;
						outY = DimensionOnEveryPage;
					}
				}

				row += rendered;

				// A cross page is started only while rows remain, so the last band ends on the
				// current page.
				if (col < table.ColumnCount - table.HeaderColumnCount || row < table.RowCount - table.HeaderRowCount)
				{
					Engine.NewCrossPage();
					Engine.UsedHeight = 0;
				}

				outX = DimensionOnEveryPage;
			}

			if (!NewPageAfter)
			{
				// The argument is the page number at the start of the last row band minus the page
				// number when rendering began, as endPage is never updated.
				Engine.ResetCrossToLastLine(startPage - endPage);
			}
			else
			{
				Engine.ResetCross();
				Engine.NewPage(true);
				Engine.IsClearPage = false;
			}

			Engine.ResetCross();
		}

		#region IReportControl Members

		/// <summary>
		/// The table builds its own content, so no child controls are accepted.
		/// </summary>
		public override bool IsValidChild(ReportControl c)
		{
			return false;
		}

		public override void InitNew()
		{
		}

		protected override void OnPaint(PaintArguments args)
		{
			base.OnPaint (args);

			GraphicsState gp = args.Graphics.Save();
			try
			{
				// Drawing is clipped to the control's bounds, and the saved graphics state is
				// restored in finally even if the painter throws.
				args.Graphics.Clip = new Region( new RectangleF(PointF.Empty, Size) );
				painter.Draw(args, this);
			}
			finally
			{
				args.Graphics.Restore(gp);
			}
		}

		#endregion

		/// <summary>Fires before filtering control to define fact to rendering</summary>
		public event PivotFilterEventHandler Filter;
		protected virtual void OnFilter(PivotFilterEventArgs e)
		{
			if (Filter != null)
				Filter(this, e);
		}

		/// <summary>
		/// Called by the data site for each record. PassBy starts as true, so records pass unless a
		/// Filter handler sets it to false, as the script generated from FilterExpression does.
		/// </summary>
		private bool ByPass()
		{
			PivotFilterEventArgs eFilter = new PivotFilterEventArgs();
			eFilter.PassBy = true;
			OnFilter(eFilter);
			return eFilter.PassBy;
		}

		/// <summary>
		/// Returns a collection of events for the control.
		/// </summary>
		public override void GetScripts(ScriptInfoCollection scripts)
		{
			base.GetScripts(scripts);
			// FilterExpression is inserted as a raw expression on the right of e.PassBy = ..., so
			// it must be a valid boolean expression in the script language.
			if (filterExpression != string.Empty)
			{
				ScriptInfo sInfo = new ScriptInfo();
				sInfo.Control = this;
				sInfo.EventArgType = typeof(PivotFilterEventArgs);
				sInfo.EventDelegateType = typeof(PivotFilterEventHandler);
				sInfo.EventName = "Filter";
				System.CodeDom.CodeStatementCollection statements = new System.CodeDom.CodeStatementCollection();
				System.CodeDom.CodeAssignStatement assignStatement = new System.CodeDom.CodeAssignStatement();
				assignStatement.LinePragma = ScriptGenerator.ErrorInfo.GetStatementLinePragma("FilterExpression");
				assignStatement.Left = new System.CodeDom.CodePropertyReferenceExpression(new System.CodeDom.CodeArgumentReferenceExpression("e"), "PassBy");
				assignStatement.Right = new System.CodeDom.CodeSnippetExpression(filterExpression);
				statements.Add(assignStatement);
				sInfo.Statements = statements;
				scripts.Add(sInfo);
			}

			// Builds one CalculateFields handler that reports the value of every X dimension, Y
			// dimension and fact expression through e.AddFieldValue.
			if (Layout != null)
			{
				ScriptInfo sInfo = new ScriptInfo();
				sInfo.Control = this;
				sInfo.EventArgType = typeof(CalculateFieldsEventArgs);
				sInfo.EventDelegateType = typeof(CalculateFieldsEventHandler);
				sInfo.EventName = "CalculateFields";

				System.CodeDom.CodeStatementCollection statements = new System.CodeDom.CodeStatementCollection();
				
				AddCodeStatement(statements, Layout.XDimensions, "XDimensions");
				AddCodeStatement(statements, Layout.YDimensions, "YDimensions");
				AddCodeStatement(statements, Layout.Facts, "Facts");

				sInfo.Statements = statements;
				scripts.Add(sInfo);
			}
		}

		private void AddCodeStatement(System.CodeDom.CodeStatementCollection statements, FieldsCollection fields, string collectionName)
		{
			for (int i = 0; i < fields.Count; i++)
			{
				string expression = fields[i].Expression;
				statements.Add(GetStatement(expression, string.Format("Layout.{0}[{1}].Expression", collectionName, i)));

				expression = fields[i].DisplayExpression;
				if (expression.Trim().Length != 0)
					statements.Add(GetStatement(expression, string.Format("Layout.{0}[{1}].Expression", collectionName, i)));
			}
		}

		/// <summary>
		/// Builds e.AddFieldValue("text", text): the expression's source string is the key and its
		/// evaluated value the value, so the cube can find values by expression text.
		/// </summary>
		private System.CodeDom.CodeStatement GetStatement(string expression, string propName)
		{
			System.CodeDom.CodeMethodReferenceExpression mehod = new System.CodeDom.CodeMethodReferenceExpression(new System.CodeDom.CodeArgumentReferenceExpression("e"), "AddFieldValue");

			System.CodeDom.CodeMethodInvokeExpression invoke = new System.CodeDom.CodeMethodInvokeExpression();
			invoke.Method = mehod;
			invoke.Parameters.Add(new System.CodeDom.CodePrimitiveExpression(expression));
			invoke.Parameters.Add(new System.CodeDom.CodeSnippetExpression(expression));

			System.CodeDom.CodeStatement statement = new System.CodeDom.CodeExpressionStatement(invoke);
			statement.LinePragma = ScriptGenerator.ErrorInfo.GetStatementLinePragma(propName);
			
			return statement;
		}

		/// <summary>Fires before the data being got from data source for calculate fields.</summary>
		public event CalculateFieldsEventHandler CalculateFields;
		protected virtual void OnCalculateFields(CalculateFieldsEventArgs e)
		{
			if (CalculateFields != null)
				CalculateFields(this, e);
		}

		/// <summary>
		/// Called by the data site to get computed field values for the current record; the
		/// hashtable holds whatever the CalculateFields handlers added.
		/// </summary>
		private Hashtable Calculate()
		{
			CalculateFieldsEventArgs eCalculadeFields = new CalculateFieldsEventArgs();
			OnCalculateFields(eCalculadeFields);
			return eCalculadeFields.FieldValues;
		}


        /// <summary>
        /// Opens the layout editor on a serialized copy of Layout, so cancelling leaves the control
        /// unchanged. When a designer service is present, the editor gets a navigator for the
        /// current data source, or one made from null when there is no data source manager.
        /// </summary>
        public override void RunPropertyDesigner(GarteTo.Reporting.Designer.IReportDesignerService service)
        {
            using (LayoutEditorForm f = new LayoutEditorForm(service))
            {
                StringBuilder writer = new StringBuilder();
                XSerializationManager.Write(Layout, new StringWriter( writer ));
                f.NestedFields = this.NestedFields;
                if (service != null)
                {
                    DataNavigator dataNavigator = DataNavigator.CreateNavigator(null);
                    if(service.DataSourceManager != null)
                        dataNavigator = DataNavigator.CreateNavigator(service.DataSourceManager.GetDataSource(this.DataSource));

                    f.DataNavigator = dataNavigator;
                    f.DataSource = this.DataSource;
                }
                f.DataCubeSettings = writer.ToString();


                if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The service is told of the change before the assignment, so at that call
                    // this.Layout is still the old value and newLayout the new one.
                    DataCubeLayout newLayout = (DataCubeLayout)XSerializationManager.Read(new StringReader(f.DataCubeSettings));
                    if (service != null)
                        service.ObjectPropertyChanged(this, "Layout", this.Layout, newLayout);
                    this.Layout = newLayout;
                }
            }
        }

        /// <summary>
        /// None leaves row heights as they are, Similar gives all rows the tallest measured height,
        /// and Dissimilar keeps each row's measured height.
        /// </summary>
        public enum AutoRowHeightMode
		{
			None,
			Similar,
			Dissimilar
		}
	}
}
