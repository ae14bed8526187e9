/*
 * Picks the parser from the file extension, ignoring case: .xlsx goes to the OLE DB reader and
 * .xls to the Excel automation reader. Any other extension throws ArgumentException after the
 * existence check.
 */
using System;
using System.IO;

namespace SeldaRix.Logic
{
    class Factories
    {
        public static IExcelParser CreateExcelParser(string filePath)
        {
            if (!File.Exists(filePath))
                throw new FileNotFoundException($"{Utils.Translate("File not found")}: {filePath}");

            FileInfo fi = new FileInfo(filePath);
            if(fi.Extension.ToUpper()==".XLSX")
                return new ExcelParserOLEDB(filePath);
            else if(fi.Extension.ToUpper()==".XLS")
                return new ExcelParserInterop(filePath);
            else
                throw new ArgumentException($"Invalid file type: {fi.Extension}");
        }
    }
}
