using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.DOM;
using LayoutHelper.ReportEvent.Definitions;
using rensaFen;
using SpineTests;
using SwissAddonFramework;
using Xunit;
using TextBox = GarteTo.Reporting.DOM.TextBox;

namespace DesignerTests
{
    /// <summary>
    /// The designer module (016 with 015) from its start on the host stand-in: the module try
    /// (zenterel.exe --try rensaFen.RensaFen) and, in the test process, the install the module
    /// start runs and the jobs that rest on it.
    /// </summary>
    [Collection("company")]
    public class DesignerTests
    {
        private const string Module = "rensaFen.RensaFen";
        private static bool installed;

        public DesignerTests(CompanyDatabase db)
        {
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            B1Connector.GetB1Connector();
        }

        /// <summary>The module's install in this process: folders, tables, UDOs, settings, data sources.</summary>
        internal static void Install()
        {
            if (installed)
                return;
            RensaFen module = new RensaFen();
            Assert.False(module.PreInstall());
            module.Install();
            Globals.tplData = new TemplateData();
            installed = true;
        }

        /// <summary>
        /// The definitions a user makes for a document form (type 65300 here, read from the invoice
        /// tables as its form type's table replacement says): parameter DocEntry from the form's item
        /// DocEntry, layout TSTINV (queries Invoice and Lines, a data band over each) and print
        /// definition TSTPD for preview, print, e-mail, fax, PDF, Word and Excel.
        /// </summary>
        internal static void Definitions()
        {
            B1Connector b1 = B1Connector.GetB1Connector();
            b1.ExecuteNonQuery("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" IN (9101, 9102)");
            b1.ExecuteNonQuery("INSERT INTO \"OUQR\" VALUES (9101, 1, 'Invoice', 'SELECT T0.[DocEntry], T0.[DocNum], T0.[CardCode], T0.[CardName] FROM [OINV] T0 WHERE T0.[DocEntry] = [%DocEntry]'), "
                + "(9102, 1, 'Lines', 'SELECT T0.[ItemCode], T0.[Dscription], T0.[LineTotal] FROM [INV1] T0 WHERE T0.[DocEntry] = [%DocEntry] ORDER BY T0.[LineNum]')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_FORMTYPE\" WHERE \"U_FormType\" = '65300'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_FORMTYPE\" (\"Code\", \"Name\", \"U_FormType\", \"U_ObjectId\", \"U_Category\", \"U_Replace\", \"U_With\") VALUES ('TST65300', 'Test document', '65300', '13', 'DOC', '@@RDR', 'INV')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PARAM\" WHERE \"Code\" = 'TSTDocEntry'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PARAM\" (\"Code\", \"Name\", \"U_Key\", \"U_PType\", \"U_ItemId\") VALUES ('TSTDocEntry', 'DocEntry', 'DocEntry', 'N', 'DocEntry')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PARAMFTYPE\" WHERE \"Code\" = 'TSTDocEntry'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PARAMFTYPE\" (\"Code\", \"LineId\", \"U_FormType\") VALUES ('TSTDocEntry', 1, 'TST65300')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'TSTINV'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_LayTypId\", \"U_Version\", \"U_NoNull\", \"U_Category\") VALUES ('TSTINV', 'Invoice', 'T0000001', '1.0', 'Y', 'DOC')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_LAYOUTSRC\" WHERE \"Code\" = 'TSTINV'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_LAYOUTSRC\" (\"Code\", \"LineId\", \"U_QueryId\") VALUES ('TSTINV', 1, 9101), ('TSTINV', 2, 9102)");
            new Layout("TSTINV").SaveLayout(InvoiceReport(), false);
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEF\" WHERE \"U_FormType\" = 'TST65300'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEF\" (\"Code\", \"Name\", \"U_FormType\", \"U_Status\", \"U_PrnKey\", \"U_PrnN\", \"U_PrnE\", \"U_PrnF\", \"U_PrnPDF\", \"U_PrnWord\", \"U_PrnExcel\", \"U_PrnSave\", \"U_OpenExp\", \"U_AttType\", \"U_MailMode\", \"U_ToAdr\", \"U_Subject\") "
                + "VALUES ('TSTPD', 'Invoice', 'TST65300', '0', '0', 'Y', 'Y', 'Y', 'Y', 'Y', 'Y', 'N', 'N', 'P', '2', 'customer@example.com', 'Invoice')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" LIKE 'TSTPD%'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEFORD\" (\"Code\", \"LineId\", \"U_LayoutId\", \"U_CountSQL\") VALUES ('TSTPD', 1, 'TSTINV', 1)");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEFCARD\" WHERE \"Code\" LIKE 'TSTPD%'");
            Globals.tplData = new TemplateData();
        }

        /// <summary>The layout's report: the invoice number and customer, then one line per document line.</summary>
        private static string InvoiceReport()
        {
            Document document = new Document();
            document.Name = "Invoice";
            document.ScriptLanguage = ScriptLanguage.CSharp;
            Page page = new Page();
            document.Pages.Add(page);
            page.Controls.Add(Band("B1_Data.Invoice", Text("=\"Invoice \" + GetData(\"B1_Data.Invoice.DocNum\")"), Text("=GetData(\"B1_Data.Invoice.CardName\")")));
            page.Controls.Add(Band("B1_Data.Lines", Text("=GetData(\"B1_Data.Lines.ItemCode\")"), Text("=GetData(\"B1_Data.Lines.LineTotal\")")));
            StringWriter writer = new StringWriter();
            XSerializationManager.Write(document, writer);
            return writer.ToString();
        }

        /// <summary>The report script finds controls by name: each gets its own.</summary>
        private static int names;

        private static DataBand Band(string dataSource, params TextBox[] boxes)
        {
            Detail detail = new Detail();
            detail.Name = "detail" + ++names;
            detail.Size = new Vector(Unit.Convert(190, Unit.Millimeter, Unit.InternalUnit), Unit.Convert(8, Unit.Millimeter, Unit.InternalUnit));
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].Location = new Vector(Unit.Convert(10 + 90 * i, Unit.Millimeter, Unit.InternalUnit), 0);
                detail.Controls.Add(boxes[i]);
            }
            DataBand band = new DataBand();
            band.Name = "band" + names;
            band.DataSource = dataSource;
            band.Size = detail.Size;
            band.Controls.Add(detail);
            return band;
        }

        private static TextBox Text(string expression)
        {
            TextBox box = new TextBox();
            box.Name = "text" + ++names;
            box.Size = new Vector(Unit.Convert(80, Unit.Millimeter, Unit.InternalUnit), Unit.Convert(6, Unit.Millimeter, Unit.InternalUnit));
            box.DataBindings.Add(new ReportDataBinding("Value", expression.Substring(1)));
            return box;
        }

        /// <summary>The client's document form of the type on document 1, as the user has it open.</summary>
        internal static SAPbouiCOM.Form ClientForm(string formType)
        {
            SAPbouiCOM.FormCreationParams cp = new SAPbouiCOM.FormCreationParams();
            cp.FormType = formType;
            cp.UniqueID = "TST" + formType;
            SAPbouiCOM.Form form = B1Connector.GetB1Connector().Application.Forms.AddEx(cp);
            ((SAPbouiCOM.EditText)form.Items.Add("DocEntry", SAPbouiCOM.BoFormItemTypes.it_EDIT).Specific).Value = "1";
            form.Visible = true;
            return form;
        }

        private static string Try(string input)
        {
            string folder = CompanyDatabase.CopyAddonFolderWithDesignerFiles();
            try
            {
                int exitCode;
                string output = CompanyDatabase.RunZenterel(folder, "--try " + Module + " \"" + CompanyDatabase.ConnectionString + "\"", input + "quit\n", out exitCode);
                Assert.Equal(0, exitCode);
                return output;
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ModuleStartInstallsTheTablesAndAddsTheDesignerMenuTree()
        {
            string output = Try("");

            Assert.Contains("TRY: PreInstall zenterel designer -> False", output);
            Assert.Contains("TRY: Run done", output);
            // The entry 005 looks for (menu 43523 holds TALLANIX) and the output menu of the forms.
            Assert.Contains("MENU ADDED: TALLANIX \"zenterel designer\" under 43523", output);
            Assert.Contains("MENU ADDED: TALLANIX_PRW", output);
            Assert.Contains("MENU ADDED: TALLANIX_CPR", output);
            // The report tree: TALLANIX_COR with 18 category popups (14 under TALLANIX_FI, 4 under TALLANIX_COR).
            Assert.Equal(14, Regex.Matches(output, "MENU ADDED: TALLANIX_[A-Z_]+ \"[^\"]*\" under TALLANIX_FI").Count);
            Assert.Equal(5, Regex.Matches(output, "MENU ADDED: TALLANIX_[A-Z_]+ \"[^\"]*\" under TALLANIX_COR").Count);
            Assert.Equal(1L, Convert.ToInt64(B1Connector.GetB1Connector().ExecuteScalar("SELECT COUNT(*) FROM \"@TALLANIX_MAIN\"")));
            Assert.Equal(1L, Convert.ToInt64(B1Connector.GetB1Connector().ExecuteScalar("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'TALLANIX_LAYOUTBLOB'")));
        }

        [Fact]
        public void LayoutKeepsItsReportAndFillsItsQueriesWithTheJobParameters()
        {
            Install();
            B1Connector b1 = B1Connector.GetB1Connector();
            b1.ExecuteNonQuery("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9001");
            b1.ExecuteNonQuery("INSERT INTO \"OUQR\" VALUES (9001, 1, 'Customer', 'SELECT T0.[CardCode], T0.[CardName], T0.[CardFName] FROM [OCRD] T0 WHERE T0.[CardCode] = ''[%CardCode]''')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'TST01'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_LayTypId\", \"U_Version\", \"U_NoNull\") VALUES ('TST01', 'Customer sheet', 'T0000001', '1.0', 'Y')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_LAYOUTSRC\" WHERE \"Code\" = 'TST01'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_LAYOUTSRC\" (\"Code\", \"LineId\", \"U_QueryId\") VALUES ('TST01', 1, 9001)");

            string report = "<?xml version=\"1.0\"?><root type=\"GarteTo.Reporting.DOM.Document\" text=\"it's\"/>";
            new Layout("TST01").SaveLayout(report, false);

            Layout layout = new Layout("TST01", false, "");
            Assert.Equal("Customer sheet", layout.Desc);
            Assert.Equal(report, layout.LayoutData);

            PrintdefResolver pr = new PrintdefResolver("Preview");
            Hashtable ht = (Hashtable)pr.paramList[0];
            ht["CardCode"] = new FormParam(0, "CardCode", "A", "C1000");
            layout.PrepareData(ht, pr);

            DataTable customer = layout.DataSet.Tables["Customer"];
            Assert.Equal(1, customer.Rows.Count);
            Assert.Equal("Muster AG", customer.Rows[0]["CardName"]);
            // U_NoNull: the database nulls come as empty text.
            Assert.Equal("", customer.Rows[0]["CardFName"]);
            Assert.Equal("C1000", layout.LDParams.Param.Tables["Par"].Rows[0]["CardCode"]);
            Assert.Equal("TST01", layout.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefCode"]);
        }

        [Fact]
        public void LayoutQueryTakesATextParameterWithACommaAndAQuoteAsItIs()
        {
            Install();
            B1Connector b1 = B1Connector.GetB1Connector();
            b1.ExecuteNonQuery("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9002");
            b1.ExecuteNonQuery("INSERT INTO \"OUQR\" VALUES (9002, 1, 'Customer', 'SELECT T0.[CardCode], ''[%Contact]'' AS [Contact] FROM [OCRD] T0 WHERE T0.[CardCode] = ''[%CardCode]''')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'TST02'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_LayTypId\", \"U_Version\", \"U_NoNull\") VALUES ('TST02', 'Customer contact', 'T0000001', '1.0', 'Y')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_LAYOUTSRC\" WHERE \"Code\" = 'TST02'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_LAYOUTSRC\" (\"Code\", \"LineId\", \"U_QueryId\") VALUES ('TST02', 1, 9002)");
            new Layout("TST02").SaveLayout("<?xml version=\"1.0\"?><root type=\"GarteTo.Reporting.DOM.Document\"/>", false);

            Layout layout = new Layout("TST02", false, "");
            PrintdefResolver pr = new PrintdefResolver("Preview");
            Hashtable ht = (Hashtable)pr.paramList[0];
            ht["CardCode"] = new FormParam(0, "CardCode", "A", "C1000");
            // A name as the user types it: a comma and an apostrophe.
            ht["Contact"] = new FormParam(0, "Contact", "A", "O'Neill, Mary");
            layout.PrepareData(ht, pr);

            Assert.Equal("O'Neill, Mary", layout.DataSet.Tables["Customer"].Rows[0]["Contact"]);
        }

        [Fact]
        public void OutputMenusOfAFormBecomeTheModesOfItsPrintJob()
        {
            Install();
            SAPbouiCOM.FormCreationParams cp = new SAPbouiCOM.FormCreationParams();
            cp.FormType = "133";
            cp.UniqueID = "TST133";
            SAPbouiCOM.Form form = B1Connector.GetB1Connector().Application.Forms.AddEx(cp);
            try
            {
                Assert.Equal("Preview", new PrintdefResolver(form, "519").Mode);
                Assert.Equal("Print", new PrintdefResolver(form, "520").Mode);
                Assert.Equal("Email", new PrintdefResolver(form, "6657").Mode);
                Assert.Equal("Fax", new PrintdefResolver(form, "6659").Mode);
                Assert.Equal("Excel", new PrintdefResolver(form, "7169").Mode);
                Assert.Equal("Word", new PrintdefResolver(form, "7170").Mode);
                Assert.Equal("PDF", new PrintdefResolver(form, "7176").Mode);
                Assert.Equal("Design", new PrintdefResolver(form, "5895").Mode);
                Assert.Equal("Unknown", new PrintdefResolver(form, "1281").Mode);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void PreviewOfADocumentRendersItsLayoutWithTheDocumentsDataInTheViewer()
        {
            Install();
            Definitions();
            SAPbouiCOM.Form form = ClientForm("65300");
            DataSet data = null;
            ReportEventHandler.ReportEvent_Handler afterLayout = e =>
            {
                if (!e.IsBefore && e.LayoutDef != null)
                    data = ((DefinitionPos)e.LayoutDef).B1_Data;
            };
            ReportEventHandler.ReportEvent += afterLayout;
            try
            {
                new ViewerStarter(new PrintdefResolver(form, "519")).Start();
            }
            finally
            {
                ReportEventHandler.ReportEvent -= afterLayout;
                form.Close();
            }

            Assert.NotNull(data);
            Assert.Equal("Muster AG", data.Tables["Invoice"].Rows[0]["CardName"]);
            Assert.Equal(new[] { "A1000", "A2000" }, data.Tables["Lines"].Rows.Cast<DataRow>().Select(r => r["ItemCode"].ToString()));
            SAPbouiCOM.Form viewer = B1Connector.GetB1Connector().Application.Forms.Cast<SAPbouiCOM.Form>().Last(f => f.TypeEx == "TALLANIX_VIEWER");
            Assert.Equal("Invoice", viewer.Title);
            // The preview window stays open until the user closes it.
            System.Windows.Forms.Form window = null;
            for (int i = 0; i < 100 && window == null; i++)
            {
                System.Threading.Thread.Sleep(100);
                window = SwissAddonFramework.UI.Components.Windows.SAPDotNetFormsManager.GetManager().CurrentForms.FirstOrDefault(f => f is rensaFen.Viewer.ViewerForm && f.IsHandleCreated);
            }
            Assert.NotNull(window);
            window.Invoke(new Action(window.Close));
        }

        [Fact]
        public void LayoutWhoseScriptCallsTheLayoutScriptApiRendersItsValues()
        {
            Install();
            Definitions();
            // As the designer makes a layout: LayoutHelper imported, the text boxes call LD.
            Document document = Globals.AddDefaultDocumentProperties(new Document());
            document.ScriptLanguage = ScriptLanguage.CSharp;
            Page page = new Page();
            document.Pages.Add(page);
            page.Controls.Add(Band("B1_Data.Lines", Text("=\"Amount \" + LD.FStr(GetData(\"B1_Data.Lines.LineTotal\"), \"0.00\")"),
                Text("=\"Week \" + LD.WeekOfYearISO8601(LD.QueryDataDate(\"SELECT T0.[DocDate] FROM [OINV] T0 WHERE T0.[DocEntry] = 1\"))")));
            StringWriter writer = new StringWriter();
            XSerializationManager.Write(document, writer);
            new Layout("TSTINV").SaveLayout(writer.ToString(), false);
            string folder = OutputTests.ExportFolder();
            SAPbouiCOM.Form form = ClientForm("65300");
            try
            {
                OutputTests.Job(form, "7170");
            }
            finally
            {
                form.Close();
            }

            string rtf = File.ReadAllText(Directory.GetFiles(folder, "Invoice*.rtf").Single());
            Directory.Delete(folder, true);
            Assert.Contains("Amount 400.00", rtf);
            // The invoice's date 2026-12-01 is in ISO week 49.
            Assert.Contains("Week 49", rtf);
        }

        [Fact]
        public void CreateReportOrdersTheLayoutAndOpensTheDesignerWhileTheClientGoesOnAnswering()
        {
            LayoutManagementTests.Install();
            // No layout package: no copy-count query TALLANIX_1.
            B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"OUQR\" WHERE \"QName\" = 'TALLANIX_1'");
            // From the module's start, where the client's UI thread is the process's one (a second UI thread in the
            // test process would stall Mono's X11 driver).
            string folder = CompanyDatabase.CopyAddonFolderWithDesignerFiles("005_JalteTix/EvviLix");
            string output;
            try
            {
                int exitCode;
                output = CompanyDatabase.RunZenterel(folder, "--try " + Module + ",JalteTix.COR_Customize_Start \"" + CompanyDatabase.ConnectionString + "\"", delegate(TextWriter user, Func<string> printed)
                {
                    user.WriteLine("open 141 4=C1000");
                    // The designer's window (titled by the layout) opens; the client answers while it is open.
                    Action<int> createReport = report =>
                    {
                        user.WriteLine("rightclick C_141_1 4");
                        user.WriteLine("menu SWALDCRRP");
                        for (int i = 0; i < 90 && !DesignerOpened(printed(), report); i++)
                        {
                            System.Threading.Thread.Sleep(1000);
                            user.WriteLine("forms");
                        }
                    };
                    createReport(1);
                    // A modal dialog closed on the client's UI thread (the customize wizard's colour dialog, cancelled):
                    // a second Create Report opens a second designer the same way.
                    user.WriteLine("rightclick C_141_1 4");
                    user.WriteLine("menu COR_CUS_RCOL");
                    for (int i = 0; i < 90 && !printed().Contains("DIALOG: [Color]"); i++)
                        System.Threading.Thread.Sleep(1000);
                    user.WriteLine("answer 3");
                    // (the stand-in presses the dialog's button within 200 ms; a command typed before would run inside
                    // the dialog's loop)
                    System.Threading.Thread.Sleep(2000);
                    createReport(2);
                    user.WriteLine("quit");
                }, out exitCode);
            }
            finally
            {
                Directory.Delete(folder, true);
            }

            Assert.Contains("DIALOG: [Color]", output);
            Assert.True(DesignerOpened(output, 1));
            Assert.True(DesignerOpened(output, 2));
            Assert.Contains("CLIENT: shutting down", output);
            // A print definition orders the new layout (without a copy count).
            Assert.Equal(1L, Convert.ToInt64(B1Connector.GetB1Connector().ExecuteScalar("SELECT COUNT(*) FROM \"@TALLANIX_PRNDEFORD\" WHERE \"U_CountSQL\" IS NULL AND \"U_LayoutId\" = "
                + "(SELECT MAX(\"Code\") FROM \"@TALLANIX_LAYOUT\" WHERE \"Name\" = 'client form 141')")));
        }

        /// <summary>True when the client listed the designer's window after the report-th Create Report.</summary>
        private static bool DesignerOpened(string output, int report)
        {
            string[] runs = output.Split(new[] { "MENU CLICKED: SWALDCRRP" }, StringSplitOptions.None);
            return runs.Length > report && runs[report].Contains("window \"client form 141\" at ");
        }

        [Fact]
        public void PrintDefinitionIsChosenByFormTypeCustomerAndOutputType()
        {
            Install();
            Definitions();
            B1Connector b1 = B1Connector.GetB1Connector();
            // A second definition only for customer C99999, and one that is switched off (status 1).
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEF\" (\"Code\", \"Name\", \"U_FormType\", \"U_Status\", \"U_PrnKey\", \"U_PrnN\", \"U_PrnPDF\") VALUES "
                + "('TSTPD2', 'Invoice C99999', 'TST65300', '0', '0', 'Y', 'N'), ('TSTPD3', 'Old invoice', 'TST65300', '1', '0', 'Y', 'Y')");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEFCARD\" (\"Code\", \"LineId\", \"U_CardCode\") VALUES ('TSTPD2', 1, 'C99999')");
            Globals.prnMode = "";

            Assert.Equal("TSTPD", Lookup("Preview", "C20000").code);
            // For C99999 both active definitions would print; as PDF only TSTPD has the PDF flag.
            Assert.Equal("TSTPD", Lookup("PDF", "C99999").code);
        }

        private static PrintDef Lookup(string mode, string cardCode)
        {
            PrintdefResolver pr = new PrintdefResolver(mode);
            Hashtable ht = (Hashtable)pr.paramList[0];
            ((FormParam)ht["FormType"]).paramVal = "65300";
            if (cardCode != "")
                ht["CardCode"] = new FormParam(0, "CardCode", "A", cardCode);
            return PrintDef.GetPrintDefs(pr, ht);
        }
    }
}
