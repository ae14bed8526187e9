using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using SeldaRix.Logic;
using Xunit;

namespace AccountingTests
{
    /// <summary>
    /// The JV import's row validation (010 SeldaRix JournalVoucherRow.Validate): the rules that need no lookup. The
    /// lookups of accounts, currencies, VAT codes and dimensions are SQL Server queries (WITH(NOLOCK)), so they
    /// and the posting stop on this HANA company database as on a HANA server.
    /// </summary>
    [Collection("company")]
    public class JournalVoucherImportTests
    {
        [Fact]
        public void ARowGetsANoteForEachMissingValueAndEachTooLongText()
        {
            JournalVoucherRow row = new JournalVoucherRow();

            Assert.False(row.Validate());

            Assert.Contains("Invalid date", row.notes);
            Assert.Contains("Empty debit or credit account", row.notes);
            Assert.Contains("Both debit amount and credit amount are zero", row.notes);
            Assert.Contains("Currency not specified", row.notes);
            Assert.False(row.isValid);

            // Texts longer than their fields.
            row = new JournalVoucherRow();
            row.date = new DateTime(2026, 3, 31);
            row.text = new string('x', 51);
            row.ref1 = new string('x', 100);
            row.ref3 = new string('x', 28);

            Assert.False(row.Validate());

            Assert.DoesNotContain("Invalid date", row.notes);
            Assert.Contains("Text is too long (max 50 characters)", row.notes);
            Assert.DoesNotContain("Ref1 is too long", row.notes);
            Assert.Contains("Ref3 is too long (max 27 characters)", row.notes);
        }

        [Fact]
        public void AnAccountColumnWithNumericAndAlphanumericCodesIsReadAsText()
        {
            // an .xls file (the Excel interop reader), as a workbook whose sheet TEMPLATE holds an account number, then a partner code
            string file = Path.Combine(Path.GetTempPath(), "jv-mixed.xls");
            File.Delete(file);
            using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
            {
                Action<string, string> add = (name, xml) => { using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write(xml); };
                add("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/></Types>");
                add("_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                add("xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"TEMPLATE\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                add("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                add("xl/worksheets/sheet1.xml", "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>"
                    + "<row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>Account</t></is></c><c r=\"B1\" t=\"inlineStr\"><is><t>Debit</t></is></c></row>"
                    + "<row r=\"2\"><c r=\"A2\"><v>1020</v></c><c r=\"B2\"><v>100</v></c></row>"
                    + "<row r=\"3\"><c r=\"A3\" t=\"inlineStr\"><is><t>C1000</t></is></c><c r=\"B3\"><v>100</v></c></row></sheetData></worksheet>");
            }

            List<JournalVoucherRow> rows = Factories.CreateExcelParser(file).Parse();

            Assert.Equal(new[] { "1020", "C1000" }, rows.ConvertAll(r => r.account).ToArray());
            Assert.Equal(100m, rows[1].amountDebit);
        }
    }
}
