// Stand-in for Microsoft.Office.Interop.Excel: the Excel automation object model the callers use
// (010 ExcelParserInterop). Excel itself is not installed here: the application object opens a
// workbook by reading the file with the ExcelDataReader package into sheets of cell values, and the
// worksheet, range and cell objects answer from those values as Excel would (1-based rows and
// columns; UsedRange spans the cells that hold a value).
using System;
using System.Collections.Generic;
using System.IO;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        Workbooks Workbooks { get; }

        bool DisplayAlerts { get; set; }

        void Quit();
    }

    public interface Workbooks
    {
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad);

        void Close();
    }

    public interface Workbook
    {
        Sheets Worksheets { get; }

        Sheets Sheets { get; }
    }

    public interface Sheets
    {
        int Count { get; }

        object this[object Index] { get; }
    }

    public interface Worksheet
    {
        string Name { get; set; }

        Range UsedRange { get; }
    }

    public interface Range
    {
        Range Columns { get; }

        Range Rows { get; }

        Range Cells { get; }

        int Count { get; }

        object this[object RowIndex, object ColumnIndex] { get; }

        object get_Value(object RangeValueDataType);
    }

    public class ApplicationClass : Application, Workbooks
    {
        private readonly List<Workbook> open = new List<Workbook>();

        public Workbooks Workbooks
        {
            get { return this; }
        }

        public bool DisplayAlerts { get; set; } = true;

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            WorkbookData workbook = new WorkbookData();
            using (FileStream stream = File.Open(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    SheetData sheet = new SheetData(reader.Name);
                    int row = 0;
                    while (reader.Read())
                    {
                        row++;
                        for (int column = 0; column < reader.FieldCount; column++)
                        {
                            object value = reader.GetValue(column);
                            if (value != null && !(value is string && ((string)value).Length == 0))
                                sheet.Cells[new KeyValuePair<int, int>(row, column + 1)] = value;
                        }
                    }
                    workbook.Sheets.Add(sheet);
                }
                while (reader.NextResult());
            }
            open.Add(workbook);
            return workbook;
        }

        public void Close()
        {
            open.Clear();
        }

        public void Quit()
        {
            open.Clear();
        }
    }

    internal class WorkbookData : Workbook, Sheets
    {
        internal readonly List<SheetData> Sheets = new List<SheetData>();

        Sheets Workbook.Worksheets
        {
            get { return this; }
        }

        Sheets Workbook.Sheets
        {
            get { return this; }
        }

        public int Count
        {
            get { return Sheets.Count; }
        }

        public object this[object Index]
        {
            get { return Sheets[Convert.ToInt32(Index) - 1]; }
        }
    }

    internal class SheetData : Worksheet
    {
        internal readonly Dictionary<KeyValuePair<int, int>, object> Cells = new Dictionary<KeyValuePair<int, int>, object>();

        internal SheetData(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public Range UsedRange
        {
            get
            {
                if (Cells.Count == 0)
                    return new RangeData(this, 1, 1, 1, 1);
                int top = int.MaxValue, left = int.MaxValue, bottom = 0, right = 0;
                foreach (KeyValuePair<int, int> cell in Cells.Keys)
                {
                    top = Math.Min(top, cell.Key);
                    bottom = Math.Max(bottom, cell.Key);
                    left = Math.Min(left, cell.Value);
                    right = Math.Max(right, cell.Value);
                }
                return new RangeData(this, top, left, bottom - top + 1, right - left + 1);
            }
        }
    }

    /// <summary>A block of cells of a sheet; Rows and Columns count its rows and columns, Cells indexes it from 1.</summary>
    internal class RangeData : Range
    {
        private readonly SheetData sheet;

        private readonly int top;

        private readonly int left;

        private readonly int rows;

        private readonly int columns;

        private readonly int count;

        internal RangeData(SheetData sheet, int top, int left, int rows, int columns)
            : this(sheet, top, left, rows, columns, rows * columns)
        {
        }

        private RangeData(SheetData sheet, int top, int left, int rows, int columns, int count)
        {
            this.sheet = sheet;
            this.top = top;
            this.left = left;
            this.rows = rows;
            this.columns = columns;
            this.count = count;
        }

        public Range Rows
        {
            get { return new RangeData(sheet, top, left, rows, columns, rows); }
        }

        public Range Columns
        {
            get { return new RangeData(sheet, top, left, rows, columns, columns); }
        }

        public Range Cells
        {
            get { return this; }
        }

        public int Count
        {
            get { return count; }
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            get { return new RangeData(sheet, top + Convert.ToInt32(RowIndex) - 1, left + Convert.ToInt32(ColumnIndex) - 1, 1, 1); }
        }

        /// <summary>The value of the range's first cell, or null when it is empty.</summary>
        public object get_Value(object RangeValueDataType)
        {
            object value;
            return sheet.Cells.TryGetValue(new KeyValuePair<int, int>(top, left), out value) ? value : null;
        }
    }
}
