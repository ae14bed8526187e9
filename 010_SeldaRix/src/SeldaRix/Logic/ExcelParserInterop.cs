/*
 * Reads a workbook through Excel automation into a DataTable for ExcelParserBase. It opens the
 * file in a new Excel instance and finds the sheet named TEMPLATE, ignoring case. It takes the
 * first row of that sheet's used range as column names and the rows below as data, guessing each
 * column's type from its cells. The thread culture is set to en-US while reading and restored
 * afterwards, and Excel is closed in a finally block even when reading fails.
 */
using System;
using System.Data;

namespace SeldaRix.Logic
{
    class ExcelParserInterop : ExcelParserBase, IExcelParser
    {
        /// <summary>
        /// Compared in lower case, so 'template' or 'Template' also match.
        /// </summary>
        const string SheetName = "TEMPLATE";

        public ExcelParserInterop(string filePath)
            : base(filePath)
        {
        }

        protected override DataTable GetDataTable()
        {
            DataTable dt = new DataTable();
            System.Globalization.CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            Microsoft.Office.Interop.Excel.Application exApp = null;
            Microsoft.Office.Interop.Excel.Workbook exWorkbook = null;
            try
            {
                // Set before Excel starts, so the automation calls run under en-US; the culture
                // captured above is put back in the inner finally.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                exApp = new Microsoft.Office.Interop.Excel.ApplicationClass();
                exWorkbook = exApp.Workbooks.Open(FilePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                Microsoft.Office.Interop.Excel.Worksheet exWork1 = null;
                Microsoft.Office.Interop.Excel.Worksheet exWork;
                // Excel worksheets are numbered from 1; the loop stops at the first sheet whose
                // name matches.
                for (int i = 1; i <= exWorkbook.Worksheets.Count; i++)
                {
                    exWork = (Microsoft.Office.Interop.Excel.Worksheet)exWorkbook.Sheets[i];
                    if (exWork.Name.ToLower() == SheetName.ToLower())
                    {
                        exWork1 = exWork;
                        break;
                    }
                }
                if (exWork1 == null)
                    throw new Exception(Utils.Translate("The Excel should have the template in a sheet called TEMPLATE"));

                // Row and column numbers below are relative to UsedRange, so Cells[1, c] is its
                // first row, which is read as the header.
                Microsoft.Office.Interop.Excel.Range range = exWork1.UsedRange;
                for (int colNumber = 1; colNumber <= range.Columns.Count; colNumber++)
                {
                    DataColumn column = new DataColumn();
                    // An empty header cell leaves ColumnName unset, so DataTable gives the column
                    // a default name such as Column1, which ProcessRows never looks up.
                    if (range.Rows.Count > 0)
                    {
                        var val = ((Microsoft.Office.Interop.Excel.Range)range.Cells[1, colNumber]).get_Value(Type.Missing);
                        if (val != null)
                        {
                            column.ColumnName = val.ToString();
                        }
                    }
                    // The type of each column is inferred from row 2. If a later cell in that
                    // column holds text, the column is read as string. With only a header row,
                    // every column stays string.
                    if (range.Rows.Count > 1)
                    {
                        var val = ((Microsoft.Office.Interop.Excel.Range)range.Cells[2, colNumber]).get_Value(Type.Missing);
                        if (val != null)
                        {
                            // Example: if row 2 holds 12.5 the column starts as Double; a text
                            // cell such as 'n/a' further down switches it to String.
                            column.DataType = val.GetType();
                            for (int row = 3; row <= range.Rows.Count; row++)
                            {
                                var other = ((Microsoft.Office.Interop.Excel.Range)range.Cells[row, colNumber]).get_Value(Type.Missing);
                                if (other is string)
                                {
                                    column.DataType = typeof(string);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            column.DataType = typeof(string);
                        }
                    }
                    dt.Columns.Add(column);
                }

                // Data starts at used-range row 2, right after the header; empty cells become
                // DBNull, which ProcessRows treats as blank.
                for (int i = 2; i <= range.Rows.Count; i++)
                {
                    DataRow dr = dt.NewRow();
                    for (int colNumber = 1; colNumber <= range.Columns.Count; colNumber++)
                    {
                        var val = ((Microsoft.Office.Interop.Excel.Range)range.Cells[i, colNumber]).get_Value(Type.Missing);
                        if (val == null)
                        {
                            dr[colNumber - 1] = DBNull.Value;
                        }
                        else
                        {
                            dr[colNumber - 1] = val;
                        }
                    }
                    dt.Rows.Add(dr);
                }
            }
            finally
            {
                try
                {
                    if (exApp != null)
                    {
                        // Alerts are turned off so closing the workbooks does not wait on a save
                        // prompt before Quit.
                        exApp.DisplayAlerts = false;
                        exApp.Workbooks.Close();
                        exApp.Quit();
                        exApp = null;
                    }
                }
                finally
                {
                    // Runs even if closing Excel throws, so the caller's thread culture is
                    // restored either way.
                    System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                }
            }
            return dt;
        }
    }
}
