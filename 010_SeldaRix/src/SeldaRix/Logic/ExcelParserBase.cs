/*
 * Turns a spreadsheet into a list of JournalVoucherRow objects. Parse checks that the file exists,
 * asks the subclass for a DataTable through GetDataTable, then maps each table row onto a new
 * JournalVoucherRow by header name. Subclasses only supply the table, and the mapping from column
 * to field is shared here. A missing column or an empty cell leaves that field at its default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;

namespace SeldaRix.Logic
{
    abstract class ExcelParserBase
    {
        protected string FilePath { get; set; }
        /// <summary>
        /// The path is not checked here; Parse checks it before any reading starts.
        /// </summary>
        public ExcelParserBase(string filePath)
        {
            FilePath = filePath;
        }
        /// <summary>
        /// Throws FileNotFoundException before reading, so a file that vanished after
        /// Factories.CreateExcelParser checked it fails with the same translated message.
        /// </summary>
        public List<JournalVoucherRow> Parse()
        {
            List<JournalVoucherRow> items = null;
            if (!File.Exists(FilePath))
                throw new FileNotFoundException($"{Utils.Translate("File not found")}: {FilePath}");

            // The table is disposed once its rows have been copied into new JournalVoucherRow
            // objects.
            using (DataTable dt = GetDataTable())
            {
                items = ProcessRows(dt);
            }
            return items;
        }

        /// <summary>
        /// Each concrete parser overrides this to load the sheet into a table whose column names
        /// are the header texts that ProcessRows looks up.
        /// </summary>
        protected virtual DataTable GetDataTable()
        {
            return null;
        }

        private List<JournalVoucherRow> ProcessRows(DataTable dt)
        {
            dt.TableName = "Excel";
            List<JournalVoucherRow> items = new List<JournalVoucherRow>();
            // Starts at -1 so the pre-increment gives the first table row the index 0; the index
            // counts table rows, not spreadsheet lines.
            int row = -1;
            JournalVoucherRow jvr;
            foreach (DataRow r in dt.Rows)
            {
                jvr = new JournalVoucherRow();
                jvr.row = ++row;
                // A field is set only when its column exists and the cell text is non-empty, and
                // DBNull gives empty text, so blank cells keep the default. Date and amount cells
                // go through Convert, which throws on text it cannot parse, such as 'abc' in
                // Debit.
                if (dt.Columns.Contains("Date") && !string.IsNullOrEmpty(r["Date"].ToString()))
                    jvr.date = Convert.ToDateTime(r["Date"]);
                if (dt.Columns.Contains("Due Date") && !string.IsNullOrEmpty(r["Due Date"].ToString()))
                    jvr.dueDate = Convert.ToDateTime(r["Due Date"]);
                if (dt.Columns.Contains("Account") && !string.IsNullOrEmpty(r["Account"].ToString()))
                    jvr.account = Convert.ToString(r["Account"]);
                if (dt.Columns.Contains("Debit") && !string.IsNullOrEmpty(r["Debit"].ToString()))
                    jvr.amountDebit = Convert.ToDecimal(r["Debit"]);
                if (dt.Columns.Contains("Credit") && !string.IsNullOrEmpty(r["Credit"].ToString()))
                    jvr.amountCredit = Convert.ToDecimal(r["Credit"]);
                if (dt.Columns.Contains("Currency") && !string.IsNullOrEmpty(r["Currency"].ToString()))
                    jvr.currency = Convert.ToString(r["Currency"]);
                if (dt.Columns.Contains("Text") && !string.IsNullOrEmpty(r["Text"].ToString()))
                    jvr.text = Convert.ToString(r["Text"]);
                if (dt.Columns.Contains("VatCode") && !string.IsNullOrEmpty(r["VatCode"].ToString()))
                    jvr.vatCode = Convert.ToString(r["VatCode"]);
                if (dt.Columns.Contains("Profit Center") && !string.IsNullOrEmpty(r["Profit Center"].ToString()))
                    jvr.profitCenter = Convert.ToString(r["Profit Center"]);
                if (dt.Columns.Contains("Dimension 2") && !string.IsNullOrEmpty(r["Dimension 2"].ToString()))
                    jvr.dimension2 = Convert.ToString(r["Dimension 2"]);
                if (dt.Columns.Contains("Dimension 3") && !string.IsNullOrEmpty(r["Dimension 3"].ToString()))
                    jvr.dimension3 = Convert.ToString(r["Dimension 3"]);
                if (dt.Columns.Contains("Dimension 4") && !string.IsNullOrEmpty(r["Dimension 4"].ToString()))
                    jvr.dimension4 = Convert.ToString(r["Dimension 4"]);
                if (dt.Columns.Contains("Dimension 5") && !string.IsNullOrEmpty(r["Dimension 5"].ToString()))
                    jvr.dimension5 = Convert.ToString(r["Dimension 5"]);
                if (dt.Columns.Contains("Project") && !string.IsNullOrEmpty(r["Project"].ToString()))
                    jvr.project = Convert.ToString(r["Project"]);
                if (dt.Columns.Contains("Ref1") && !string.IsNullOrEmpty(r["Ref1"].ToString()))
                    jvr.ref1 = Convert.ToString(r["Ref1"]);
                if (dt.Columns.Contains("Ref2") && !string.IsNullOrEmpty(r["Ref2"].ToString()))
                    jvr.ref2 = Convert.ToString(r["Ref2"]);
                if (dt.Columns.Contains("Ref3") && !string.IsNullOrEmpty(r["Ref3"].ToString()))
                    jvr.ref3 = Convert.ToString(r["Ref3"]);
                items.Add(jvr);
            }
            return items;
        }
    }
}
