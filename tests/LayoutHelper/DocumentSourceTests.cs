using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using LayoutHelper.ReportEvent.Definitions;
using rensaFen;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace LayoutHelperTests
{
    /// <summary>
    /// A layout on 004's document data source (Document_90) printed from the client's document forms: its
    /// queries read the tables of the form type it is printed from (the designer's [O@@RDR] replacement).
    /// </summary>
    [Collection("company")]
    public class DocumentSourceTests
    {
        public DocumentSourceTests(CompanyDatabase db)
        {
            B1Connector.GetB1Connector();
            DesignerTests.DesignerTests.Install();
            DesignerTests.DesignerTests.Definitions();
        }

        [Fact]
        public void DocumentSourceLayoutPrintsTheInvoiceAndTheSalesOrderEachFromItsOwnTables()
        {
            B1Connector b1 = B1Connector.GetB1Connector();
            string folder = Path.Combine(Path.GetTempPath(), "tstdocsrc" + Guid.NewGuid().ToString("N"));
            // The user's definitions: form types A/R invoice (133) and sales order (139) with their tables, parameter
            // DocEntry, a layout on the data source (the test layout's report, its bands on the source's Document and
            // Row) and a PDF print definition per form type.
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_FORMTYPE\" WHERE \"U_FormType\" IN ('133', '139')");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_FORMTYPE\" (\"Code\", \"Name\", \"U_FormType\", \"U_ObjectId\", \"U_Category\", \"U_Replace\", \"U_With\") VALUES "
                + "('TSTD133', 'A/R invoice', '133', '13', 'DOC', '@@RDR', 'INV'), ('TSTD139', 'Sales order', '139', '17', 'DOC', '@@RDR', 'RDR')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PARAMFTYPE\" WHERE \"Code\" = 'TSTDocEntry' AND \"LineId\" > 1");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PARAMFTYPE\" (\"Code\", \"LineId\", \"U_FormType\") VALUES ('TSTDocEntry', 2, 'TSTD133'), ('TSTDocEntry', 3, 'TSTD139')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'TSTDOC'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_LayTypId\", \"U_Version\", \"U_NoNull\", \"U_Category\", \"U_UseDataId\", \"U_OptimizeQ\", \"U_UsedTables\") "
                + "VALUES ('TSTDOC', 'DocSource', 'T0000001', '1.0', 'Y', 'DOC', 'Document_90', 'Y', 'Document,Row,')");
            Layout invoice = new Layout("TSTINV");
            new Layout("TSTDOC").SaveLayout(invoice.GetLayoutData("TSTINV").Replace("Invoice.CardName", "Document.CardCode").Replace("B1_Data.Invoice", "B1_Data.Document").Replace("B1_Data.Lines", "B1_Data.Row"), false);
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEF\" WHERE \"Code\" IN ('TSTDPD1', 'TSTDPD2')");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEF\" (\"Code\", \"Name\", \"U_FormType\", \"U_Status\", \"U_PrnKey\", \"U_PrnPDF\", \"U_PrnSave\", \"U_OpenExp\", \"U_ExpPath\") VALUES "
                + "('TSTDPD1', 'Invoice', 'TSTD133', '0', '0', 'Y', 'N', 'N', '" + folder.Replace('/', '\\') + "\\133'), ('TSTDPD2', 'Order', 'TSTD139', '0', '0', 'Y', 'N', 'N', '" + folder.Replace('/', '\\') + "\\139')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" IN ('TSTDPD1', 'TSTDPD2')");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEFORD\" (\"Code\", \"LineId\", \"U_LayoutId\", \"U_CountSQL\") VALUES ('TSTDPD1', 1, 'TSTDOC', 1), ('TSTDPD2', 1, 'TSTDOC', 1)");
            Globals.tplData = new TemplateData();

            // The invoice (DocEntry 1, C20000: Desk and Chair) and the sales order (DocEntry 2, C1000: Chair).
            string invoicePdf, orderPdf;
            try
            {
                invoicePdf = Pdf(folder + "/133", "133", "1");
                orderPdf = Pdf(folder + "/139", "139", "2");
            }
            finally
            {
                // Other tests define these form types in their own way.
                b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_FORMTYPE\" WHERE \"Code\" IN ('TSTD133', 'TSTD139')");
                Globals.tplData = new TemplateData();
            }

            Assert.Contains("C20000", invoicePdf);
            Assert.Contains("A1000", invoicePdf);
            Assert.Contains("A2000", invoicePdf);
            Assert.Contains("C1000", orderPdf);
            Assert.Contains("A2000", orderPdf);
            Assert.DoesNotContain("A1000", orderPdf);
            Directory.Delete(folder, true);
        }

        /// <summary>File > Export to > PDF (7176) on the client's form of the type open on the document: the text of the PDF written.</summary>
        private static string Pdf(string folder, string formType, string docEntry)
        {
            SAPbouiCOM.Form form = DesignerTests.DesignerTests.ClientForm(formType);
            ((SAPbouiCOM.EditText)form.Items.Item("DocEntry").Specific).Value = docEntry;
            ManualResetEvent done = new ManualResetEvent(false);
            ReportEventHandler.ReportEvent_Handler end = e =>
            {
                if (!e.IsBefore && e.PrintDef == null && e.LayoutDef == null)
                    done.Set();
            };
            ReportEventHandler.ReportEvent += end;
            LayoutHelper.LD.FormUID = form.UniqueID;
            try
            {
                PrintHandling.PrintHandler(new PrintdefResolver(form, "7176"));
                Assert.True(done.WaitOne(120000));
            }
            finally
            {
                ReportEventHandler.ReportEvent -= end;
                LayoutHelper.LD.FormUID = "";
                form.Close();
            }
            iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(File.ReadAllBytes(Directory.GetFiles(folder, "DocSource*.pdf").Single()));
            string text = Tests.Reporting.ExportTests.PageText(reader, 1);
            reader.Close();
            return text;
        }
    }
}
