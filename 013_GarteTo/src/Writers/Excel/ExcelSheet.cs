/*
 * Builds one worksheet as BIFF records: column widths, rows with their cells, merged ranges,
 * hyperlinks and tooltips. Cell positions past column 256 or row 65535 are dropped without error,
 * and merges, column widths and hyperlinks subtract one from the positions they get. Styles and
 * texts become indexes through the owning document, and rows are created on first use and kept in
 * creation order. AddRecordsToArray appends everything in a fixed order: column info, each row
 * with its cells, merges when there are any, the sheet window, hyperlinks, then tooltips.
 * AddMarginsToArray appends the margins on a separate call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Writers.Excel.BiffRecords;

namespace GarteTo.Writers.Excel
{
    /// <summary>
    /// Лист Excel
    /// </summary>
    [ComVisible(true)]
    public class ExcelSheet
    {
        #region Поля
        
        internal BofRecord bof;
        internal BoundSheetRecord boundSheetRecord;
        
        /// <summary>
        /// Наименование листа Excel
        /// </summary>
        private string name = "";

        private PageMargins margins;
        /// <summary>
        /// One record per SetColWidth call, in call order.
        /// </summary>
        private ArrayList cols = new ArrayList();
        /// <summary>
        /// Rows in the order they were first touched, which is also the order they are written;
        /// hashRows finds the same ExcelRow objects by number.
        /// </summary>
        private ArrayList rows = new ArrayList();
        private Hashtable hashRows = new Hashtable();
        /// <summary>
        /// Always holds at least one MergeCellRecord, added by the constructor; a new one is
        /// appended when the last one refuses a range.
        /// </summary>
        private ArrayList merges = new ArrayList();
        private ArrayList hyperlinks = new ArrayList();
        private ArrayList tooltips = new ArrayList();
        private ExcelDocument document;
        
        #endregion

        #region Свойства
        
        /// <summary>
        /// Наименование листа Excel
        /// </summary>
        public string Name
        {
            get { return name; }
        }


        /// <summary>
        /// Поля страницы
        /// </summary>
        public PageMargins Margins
        {
            get { return margins; }
            set { margins = value; }
        }

        /// <summary>
        /// Returns the row with this number, creating it and registering it in both collections on
        /// first request; the Hashtable indexer gives null for a missing key.
        /// </summary>
        private ExcelRow GetRow(int number)
        {
            ExcelRow row;
            object obj = hashRows[number];
            if (obj == null)
            {
                row = new ExcelRow(number);
                rows.Add(row);
                hashRows.Add(number, row);
            }
            else
                row = (ExcelRow)obj;
            return row;
        }

        /// <summary>
        /// Rows are emitted in creation order, not sorted by number. Merge records are added only
        /// if the first one holds ranges, which also covers the later ones, since a second record
        /// exists only once the first refused a range.
        /// </summary>
        internal void AddRecordsToArray(ArrayList list)
        {
            list.AddRange(cols);
            foreach (ExcelRow row in rows)
            {
                row.AddRowRecordToArray(list);
                row.AddCellsRecordToArray(list);
            }
            
            if (!((MergeCellRecord)merges[0]).IsEmpty) list.AddRange(merges);
            
            list.Add(new WindowSheetRecord());
            list.AddRange(hyperlinks);
            list.AddRange(tooltips);
        }

        private string CorrectName(string name)
        {
            // Removes these characters anywhere in the name and keeps at most 31 characters. A name
            // made only of them becomes "Sheet".
            name = string.Join("", name.Split(new char[] {':', '\\', '/', '?', '*', '[', ']', '\n', '\r'}));
            if (name.Length > 31)
                name = name.Substring(0, 31);
            if (name.Length == 0)
                return "Sheet";
            return name;
        }

        #endregion

        #region Конструкторы
        
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="document"></param>
        /// <param name="name"></param>
        internal ExcelSheet(ExcelDocument document, string name)
        {
            margins = new PageMargins(0, 0, 0, 0);
            // The empty merge record added here lets Merge and AddRecordsToArray index the list
            // without checking whether it is empty.
            this.name = CorrectName(name);
            this.document = document;
            merges.Add(new MergeCellRecord());
        }

        #endregion
        
        #region Методы
        
        /// <summary>
        /// Null text gives a blank cell that still carries the format. Otherwise carriage returns
        /// are stripped, so "a\r\nb" is stored as "a\nb", and text that becomes empty, such as
        /// "\r", also gives a blank cell. Only non-empty text is registered with the document's
        /// string list.
        /// </summary>
        private void AddCellRecord(int rowNumber, int colNumber, string text, int formatIndex)
        {
            if ((colNumber > 256) || (rowNumber > 65535)) return;
            if (text == null)
                GetRow(rowNumber).AddBlankCell(colNumber, formatIndex);
            else
            {
                text = text.Replace("\r", "");
                if (text.Length != 0)
                    GetRow(rowNumber).AddCell(colNumber, formatIndex, document.GetStringIndex(text));
                else
                    GetRow(rowNumber).AddBlankCell(colNumber, formatIndex);
            }
        }

        private void Merge(int row, int col, int height, int width)
        {
            // A 1x1 block needs no merge. The range is stored zero-based, with width and height
            // minus one as offsets to the last cell: row 2, column 3, height 2, width 4 gives
            // Rectangle(2, 1, 3, 1).
            if ((width <= 1) && (height <= 1)) return;
            // If the current merge record refuses the range, a new record is started and the range
            // goes there.
            if (!(merges[merges.Count - 1] as MergeCellRecord).AddRange(new Rectangle(col - 1, row - 1, width - 1, height - 1)))
            {
                merges.Add(new MergeCellRecord());
                (merges[merges.Count - 1] as MergeCellRecord).AddRange(new Rectangle(col - 1, row - 1, width - 1, height - 1));    
            }
        } 

        /// <summary>
        /// Записать ячейку с текстом и стилем
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="text"></param>
        /// <param name="style"></param>
        public void WriteCell(int row, int col, string text, CellStyle style)
        {
            // Single-cell write; only the anchor position is checked against the limits, inside
            // AddCellRecord.
            AddCellRecord(row, col, text, document.GetFormatIndex(style));
        }

        /// <summary>
        /// Записать пустую ячейку с стилем
        /// </summary>
        /// <param name="rowNumber"></param>
        /// <param name="colNumber"></param>
        /// <param name="text"></param>
        /// <param name="style"></param>
        public void WriteEmptyCell(int rowNumber, int colNumber, string text, CellStyle style)
        {
            // Same limits as AddCellRecord; out-of-range positions are ignored.
            if ((colNumber > 256) || (rowNumber > 65535)) return;
            int formatIndex = document.GetFormatIndex(style);
            GetRow(rowNumber).AddBlankCell(colNumber, formatIndex);
        }

        /// <summary>
        /// Записать ячейку с текстом и стилем
        /// </summary>
        /// <param name="rowNumber"></param>
        /// <param name="colNumber"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <param name="text"></param>
        /// <param name="style"></param>
        public void WriteCell(int rowNumber, int colNumber, int height, int width, string text, CellStyle style)
        {
            // The whole block must fit, or nothing is written: column 250 with width 8 ends at
            // column 257, so the call is dropped.
            if ((colNumber + width - 1 > 256) || (rowNumber + height - 1 > 65535)) return;
            int formatIndex = document.GetFormatIndex(style);
            AddCellRecord(rowNumber, colNumber, text, formatIndex);
            // The anchor holds the value, and FillBlank fills the rest of the block with blanks of
            // the same format and then merges it.
            FillBlank(rowNumber, colNumber, height, width, formatIndex);
        }

        /// <summary>
        /// Записать ячейку с числовым значением и стилем
        /// </summary>
        /// <param name="rowNumber"></param>
        /// <param name="colNumber"></param>
        /// <param name="value"></param>
        /// <param name="style"></param>
        public void WriteCell(int rowNumber, int colNumber, double value, CellStyle style)
        {
            AddCellRecord(rowNumber, colNumber, value, document.GetFormatIndex(style));
        }

        /// <summary>
        /// Записать ячейку с числовым значением и стилем
        /// </summary>
        /// <param name="rowNumber"></param>
        /// <param name="colNumber"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <param name="value"></param>
        /// <param name="style"></param>
        public void WriteCell(int rowNumber, int colNumber, int height, int width, double value, CellStyle style)
        {
            if ((colNumber + width - 1 > 256) || (rowNumber + height - 1 > 65535)) return;
            int formatIndex = document.GetFormatIndex(style);
            AddCellRecord(rowNumber, colNumber, value, formatIndex);
            FillBlank(rowNumber, colNumber, height, width, formatIndex);
        }

        /// <summary>
        /// Записать пустую ячейку c стилем
        /// </summary>
        /// <param name="rowNumber"></param>
        /// <param name="colNumber"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <param name="style"></param>
        public void WriteEmptyCell(int rowNumber, int colNumber, int height, int width, CellStyle style)
        {
            if ((colNumber + width - 1 > 256) || (rowNumber + height - 1 > 65535)) return;
            int formatIndex = document.GetFormatIndex(style);
            // Every row of the block, anchor row included, gets width blank cells starting at
            // colNumber, and then the block is merged.
            for (int i = 0; i < height; i++)
            {
                GetRow(rowNumber + i).AddBlankCells(colNumber, width, formatIndex);
            }
            Merge(rowNumber, colNumber, height, width);
        }

        /// <summary>
        /// The first row gets width-1 blanks starting after the anchor column, since the anchor
        /// already holds a cell, and the rows below get the full width. For a 2x3 block at row 5,
        /// column 2, row 5 gets columns 3 and 4 and row 6 gets columns 2 to 4.
        /// </summary>
        private void FillBlank(int rowNumber, int colNumber, int height, int width, int formatIndex)
        {
            GetRow(rowNumber).AddBlankCells(colNumber + 1, width - 1, formatIndex);
            for (int i = 1; i < height; i++)
            {
                GetRow(rowNumber + i).AddBlankCells(colNumber, width, formatIndex);
            }
            Merge(rowNumber, colNumber, height, width);
        }

        private void AddCellRecord(int rowNumber, int colNumber, double value, int formatIndex)
        {
            if ((colNumber > 256) || (rowNumber > 65535)) return;
            GetRow(rowNumber).AddRKCell(colNumber, formatIndex, value);
        }

        /// <summary>
        /// Установить высоту строки
        /// </summary>
        /// <param name="number"></param>
        /// <param name="height"></param>
        public void SetRowHeight(int number, int height)
        {
            // Rows above 65535 are ignored; setting a height creates the row if needed, so the row
            // is written even with no cells.
            if (number > 65535) return;
            GetRow(number).Height = height;
        }

        /// <summary>
        /// Установить ширину столбца
        /// </summary>
        /// <param name="number"></param>
        /// <param name="width"></param>
        public void SetColWidth(int number, int width)
        {
            // Each call adds a record for one zero-based column, so calling twice for the same
            // column adds two records and leaves the first in place.
            if (number > 256) return;
            cols.Add(new ColInfoRecord(width, number - 1, number - 1));
        }

        /// <summary>
        /// Установить объединение ячеек
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        public void SetMerge(int row, int col, int height, int width)
        {
            // Blanks with format index 0 cover the whole block, anchor included, before the merge
            // is recorded.
            for (int i = 0; i < height; i++)
                GetRow(row + i).AddBlankCells(col, width, 0);
            Merge(row, col, height, width);
        }

        /// <summary>
        /// Установить гиперссылку в ячейку
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="url"></param>
        public void WriteHyperlink(int row, int col, int width, int height, string url)
        {
            // Positions are passed as given, and HlinkRecord converts them; hyperlink records are
            // written after the sheet window record.
            hyperlinks.Add(new HlinkRecord(row, col, width, height, url));
        }
        
        public void WriteTooltip(int row, int col, int width, int height, string tooltip)
        {
            // Tooltips keep call order and are written after all hyperlinks.
            tooltips.Add(new QuicktipRecord(row, col, width, height, tooltip));
        }
        internal void AddMarginsToArray(ArrayList rs)
        {
            // Appends left, right, top and bottom margin records in that order; the caller decides
            // where they go relative to the output of AddRecordsToArray.
            rs.Add(new LeftMarginRecord(Margins.Left));
            rs.Add(new RightMarginRecord(Margins.Right));
            rs.Add(new TopMarginRecord(Margins.Top));
            rs.Add(new BottomMarginRecord(Margins.Bottom));
        } 
        #endregion
    }
}
