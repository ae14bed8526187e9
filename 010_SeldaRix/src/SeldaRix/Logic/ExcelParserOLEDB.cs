/*
 * Reads a workbook through the ACE OLE DB provider into a DataTable for ExcelParserBase. It opens
 * a connection on the file and checks the schema for a sheet table named TEMPLATE$. It then fills
 * the table with a SELECT * on that sheet, and the provider takes column names from the sheet's
 * first row.
 */
using System;
using System.Data.OleDb;
using System.Data;

namespace SeldaRix.Logic
{
    class ExcelParserOLEDB : ExcelParserBase, IExcelParser
    {
        /// <summary>
        /// The provider exposes each worksheet as a table whose name ends in '$'; the comparison
        /// below is exact, so case matters here, unlike in the Excel automation reader.
        /// </summary>
        const string SheetName = "TEMPLATE$";
        const string ConnectionStringTemplate = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=Excel 12.0;";
        public ExcelParserOLEDB(string filePath) : base(filePath)
        {
        }

        protected override DataTable GetDataTable()
        {
            DataTable dt = new DataTable();
            string connectionString = string.Format(ConnectionStringTemplate, FilePath);
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                conn.Open();
                DataTable sheets = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (sheets == null)
                    throw new Exception(Utils.Translate("Error reading the sheet name"));
                bool sheetIsValid = false;
                // The loop keeps scanning after a match; it only records whether any schema row
                // has the expected name.
                for (int i = 0; i < sheets.Rows.Count; i++)
                {
                    if (sheets.Rows[i]["TABLE_NAME"].ToString() == SheetName)
                    {
                        sheetIsValid = true;
                    }
                }
                if (!sheetIsValid)
                    throw new Exception(Utils.Translate("The Excel should have the template in a sheet called TEMPLATE"));

                string query = string.Format("SELECT * FROM [{0}]", SheetName);
                using (OleDbDataAdapter dataAdapter = new OleDbDataAdapter(query, conn))
                {
                    dataAdapter.Fill(dt);
                }
                conn.Close();
            }
            return dt;
        }



    }
}
