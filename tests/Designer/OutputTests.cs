using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using LayoutHelper.ReportEvent.Definitions;
using rensaFen;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace DesignerTests
{
    /// <summary>
    /// The designer's output jobs of a print definition (export files, e-mail and fax through the
    /// client's mail) and the rules they rest on: the mail mode's mailer and the job queue.
    /// </summary>
    [Collection("company")]
    public class OutputTests
    {
        public OutputTests(CompanyDatabase db)
        {
            B1Connector.GetB1Connector();
            DesignerTests.Install();
            DesignerTests.Definitions();
        }

        /// <summary>The print definition's export folder, typed as in the client (a Windows path).</summary>
        internal static string ExportFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tstexport" + Guid.NewGuid().ToString("N"));
            B1Connector.GetB1Connector().ExecuteNonQuery("UPDATE \"@TALLANIX_PRNDEF\" SET \"U_ExpPath\" = '" + folder.Replace('/', '\\') + "' WHERE \"Code\" = 'TSTPD'");
            return folder;
        }

        /// <summary>What the client prints while the action runs (its mail and fax lines).</summary>
        private static string Client(Action action)
        {
            TextWriter before = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(before);
            }
            return output.ToString();
        }

        /// <summary>The client's output menu on the form, as the module hands it on: a job of the queue, awaited.</summary>
        internal static void Job(SAPbouiCOM.Form form, string menuID)
        {
            // As the module's menu handler: the layouts' form data come from this form (until the test closes it).
            LayoutHelper.LD.FormUID = form.UniqueID;
            try
            {
                Job(new PrintdefResolver(form, menuID));
            }
            finally
            {
                LayoutHelper.LD.FormUID = "";
            }
        }

        private static void Job(PrintdefResolver pr)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            // The queue's end event: no print or layout definition (those of the job's own steps have one).
            ReportEventHandler.ReportEvent_Handler end = e =>
            {
                if (!e.IsBefore && e.PrintDef == null && e.LayoutDef == null)
                    done.Set();
            };
            ReportEventHandler.ReportEvent += end;
            try
            {
                PrintHandling.PrintHandler(pr);
                Assert.True(done.WaitOne(120000));
            }
            finally
            {
                ReportEventHandler.ReportEvent -= end;
            }
        }

        [Fact]
        public void ExportMenusWriteTheDocumentAsPdfExcelAndWordFileInThePrintDefinitionsPath()
        {
            string folder = ExportFolder();
            SAPbouiCOM.Form form = DesignerTests.ClientForm("65300");
            try
            {
                Job(form, "7176");
                Job(form, "7169");
                Job(form, "7170");
            }
            finally
            {
                form.Close();
            }

            Assert.StartsWith("%PDF", File.ReadAllText(Directory.GetFiles(folder, "Invoice*.pdf").Single()));
            // The workbook (BIFF) keeps the cell texts as UTF-16 strings.
            Encoding bytes = Encoding.GetEncoding("ISO-8859-1");
            string xls = bytes.GetString(File.ReadAllBytes(Directory.GetFiles(folder, "Invoice*.xls").Single()));
            Assert.True(xls.IndexOf(bytes.GetString(Encoding.Unicode.GetBytes("Muster AG")), StringComparison.Ordinal) >= 0);
            Assert.True(xls.IndexOf(bytes.GetString(Encoding.Unicode.GetBytes("A1000")), StringComparison.Ordinal) >= 0);
            string rtf = File.ReadAllText(Directory.GetFiles(folder, "Invoice*.rtf").Single());
            Assert.StartsWith("{\\rtf1", rtf);
            Assert.Contains("Invoice 1", rtf);
            Assert.Contains("A2000", rtf);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EmailAndFaxMenusSendTheExportedAttachmentThroughTheClientsMail()
        {
            string folder = ExportFolder();
            B1Connector b1 = B1Connector.GetB1Connector();
            SAPbouiCOM.Form form = DesignerTests.ClientForm("65300");
            string mail, fax;
            try
            {
                mail = Client(() => Job(form, "6657"));
                // Mail mode 9: the definition's fax goes out through the client's fax to its receiver.
                b1.ExecuteNonQuery("UPDATE \"@TALLANIX_PRNDEF\" SET \"U_MailMode\" = '9', \"U_ToAdr\" = '+41 44 000 00 00' WHERE \"Code\" = 'TSTPD'");
                fax = Client(() => Job(form, "6659"));
            }
            finally
            {
                form.Close();
            }

            string[] files = Directory.GetFiles(folder, "*.pdf");
            Assert.Equal(2, files.Length);
            Assert.Contains("MAIL: to customer@example.com subject \"Invoice\"", mail);
            Assert.Contains("FAX: to +41 44 000 00 00 subject \"Invoice\"", fax);
            Assert.DoesNotContain("MAIL:", fax);
            Assert.Contains(Path.GetFileName(files.OrderBy(f => File.GetLastWriteTime(f)).First()), mail);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EmailOfSeveralEntriesNamesEachFileByTheMailModeOfItsOwnDefinition()
        {
            string folder = ExportFolder();
            B1Connector b1 = B1Connector.GetB1Connector();
            // TSTPD mails through simple MAPI (mode 6, which keeps file names to ASCII) and names its file "Müller";
            // form type 65301 has its own definition, mailed by the client's mail (mode 2).
            b1.ExecuteNonQuery("UPDATE \"@TALLANIX_PRNDEF\" SET \"U_MailMode\" = '6' WHERE \"Code\" = 'TSTPD'");
            b1.ExecuteNonQuery("UPDATE \"@TALLANIX_PRNDEFORD\" SET \"U_EFileName\" = 'Müller' WHERE \"Code\" = 'TSTPD'");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_FORMTYPE\" WHERE \"U_FormType\" = '65301'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_FORMTYPE\" (\"Code\", \"Name\", \"U_FormType\", \"U_ObjectId\", \"U_Category\") VALUES ('TST65301', 'Test document 2', '65301', '13', 'DOC')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEF\" WHERE \"Code\" = 'TSTPDB'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEF\" (\"Code\", \"Name\", \"U_FormType\", \"U_Status\", \"U_PrnKey\", \"U_PrnE\", \"U_OpenExp\", \"U_AttType\", \"U_MailMode\", \"U_ToAdr\", \"U_Subject\", \"U_ExpPath\") "
                + "VALUES ('TSTPDB', 'Credit', 'TST65301', '0', '0', 'Y', 'N', 'P', '2', 'customer@example.com', 'Credit', '" + folder.Replace('/', '\\') + "')");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEFORD\" (\"Code\", \"LineId\", \"U_LayoutId\", \"U_CountSQL\") VALUES ('TSTPDB', 1, 'TSTINV', 1)");
            // Three entries: a document of 65300, one of 65301, and again one of 65300.
            PrintdefResolver pr = new PrintdefResolver("Email");
            pr.paramList.Clear();
            foreach (string formType in new[] { "65300", "65301", "65300" })
            {
                System.Collections.Hashtable ht = new System.Collections.Hashtable();
                ht["DocEntry"] = new FormParam(pr.paramList.Count, "DocEntry", "N", "1");
                LDParams.AddDefaultParams(ht);
                ((FormParam)ht["FormType"]).paramVal = formType;
                pr.paramList.Add(ht);
            }
            LayoutHelper.LD.FormUID = "";
            try
            {
                Client(() => Job(pr));
            }
            finally
            {
                b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" = 'TSTPDB'");
                b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEF\" WHERE \"Code\" = 'TSTPDB'");
            }

            string[] files = Directory.GetFiles(folder).Select(Path.GetFileName).ToArray();
            Assert.Contains("Mller.pdf", files);
            Assert.DoesNotContain("Müller.pdf", files);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void PrintDefinitionWithAGridQueryOpensTheRowSelectionWithTheDocumentsRows()
        {
            string folder = ExportFolder();
            // The saved query the user chose in the definition's grid query list (its key): the document's lines.
            B1Connector.GetB1Connector().ExecuteNonQuery("UPDATE \"@TALLANIX_PRNDEF\" SET \"U_GridQry\" = '9102' WHERE \"Code\" = 'TSTPD'");
            SAPbouiCOM.Form form = DesignerTests.ClientForm("65300");
            try
            {
                Job(form, "7176");
            }
            finally
            {
                form.Close();
            }

            SAPbouiCOM.Form selection = B1Connector.GetB1Connector().Application.Forms.Cast<SAPbouiCOM.Form>().Last(f => f.TypeEx == "GridSelect65300");
            SAPbouiCOM.DataTable rows = ((SAPbouiCOM.Grid)selection.Items.Item("grdSelect").Specific).DataTable;
            Assert.Equal(2, rows.Rows.Count);
            Assert.Equal("A1000", rows.GetValue("ItemCode", 0));
            Assert.Equal("A2000", rows.GetValue("ItemCode", 1));
            selection.Close();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ExportWithoutAPathWritesIntoTheExportsFolderTheStartMade()
        {
            string exports = Path.Combine(Path.GetTempPath(), "TALLANIX", "exports");
            B1Connector.GetB1Connector().ExecuteNonQuery("UPDATE \"@TALLANIX_PRNDEF\" SET \"U_ExpPath\" = NULL WHERE \"Code\" = 'TSTPD'");
            // The module's start makes the designer's folders.
            if (Directory.Exists(exports))
                Directory.Delete(exports, true);
            new RensaFen().PreInstall();
            SAPbouiCOM.Form form = DesignerTests.ClientForm("65300");
            try
            {
                Job(form, "7176");
            }
            finally
            {
                form.Close();
            }

            Assert.StartsWith("%PDF", File.ReadAllText(Directory.GetFiles(exports, "Invoice*.pdf").Single()));
        }

        [Fact]
        public void SubscriptionRunsItsOwnPrintDefinitionWithoutTheChooser()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tstsub" + Guid.NewGuid().ToString("N"));
            B1Connector b1 = B1Connector.GetB1Connector();
            // The subscription's own print definition (type SB, its name id) shares the form type with TSTPD.
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEF\" (\"Code\", \"Name\", \"U_FormType\", \"U_NameId\", \"U_DefType\", \"U_Status\", \"U_PrnKey\", \"U_PrnN\", \"U_PrnPDF\", \"U_OpenExp\", \"U_ExpPath\") "
                + "VALUES ('TSTSBO', 'Invoices', 'TST65300', 'TSTSUBO', 'SB', '0', '0', 'Y', 'Y', 'N', '" + folder.Replace('/', '\\') + "')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" = 'TSTSBO'");
            // One copy per row of the subscription's query: the copies query TALLANIX_1 (as the layout package brings it).
            b1.ExecuteNonQuery("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9393");
            b1.ExecuteNonQuery("INSERT INTO \"OUQR\" (\"IntrnalKey\", \"QCategory\", \"QName\", \"QString\") VALUES (9393, 1, 'TALLANIX_1', 'SELECT 1 FROM DUMMY')");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEFORD\" (\"Code\", \"LineId\", \"U_LayoutId\", \"U_CountMSQL\") VALUES ('TSTSBO', 1, 'TSTINV', 9393)");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTSUBO'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_SUBSCR2\" (\"Code\", \"Name\", \"U_NameId\", \"U_Active\", \"U_A_Export\", \"U_Query\", \"U_M_ColDocType\") "
                + "VALUES ('TSTSUBO', 'Invoices', 'TSTSUBO', 'N', 'Y', 'SELECT T0.[DocEntry] FROM [OINV] T0', '65300 (Test)')");
            ManualResetEvent done = new ManualResetEvent(false);
            ReportEventHandler.ReportEvent_Handler end = e =>
            {
                if (!e.IsBefore && e.PrintDef == null && e.LayoutDef == null)
                    done.Set();
            };
            ReportEventHandler.ReportEvent += end;
            try
            {
                // As the subscriptions' checker runs a due subscription.
                typeof(RensaFen).Assembly.GetType("rensaFen.PrintHandlers.SubscriptionHandler").GetMethod("ExecuteSubscription").Invoke(null, new object[] { "TSTSUBO", false });
                Assert.True(done.WaitOne(120000));
            }
            finally
            {
                ReportEventHandler.ReportEvent -= end;
                b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTSUBO'");
                b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" = 'TSTSBO'");
            }

            Assert.DoesNotContain(b1.Application.Forms.Cast<SAPbouiCOM.Form>(), f => f.TypeEx == "TALLANIX_PRNDEFPOP");
            Assert.StartsWith("%PDF", File.ReadAllText(Directory.GetFiles(folder, "Invoice*.pdf").Single()));
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Runs a subscription with the given action (U_A_...) and query as its checker does: its own print definition (type
        /// SB) mails or exports the invoice layout, one entry per row, while the handler sees the report events; the client's output.
        /// </summary>
        private static string Subscription(string action, string query, string folder, ReportEventHandler.ReportEvent_Handler handler, int jobs = 1)
        {
            B1Connector b1 = B1Connector.GetB1Connector();
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEF\" WHERE \"Code\" = 'TSTSBG'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEF\" (\"Code\", \"Name\", \"U_FormType\", \"U_NameId\", \"U_DefType\", \"U_Status\", \"U_PrnKey\", \"U_PrnN\", \"U_PrnE\", \"U_PrnPDF\", \"U_OpenExp\", \"U_AttType\", \"U_MailMode\", \"U_ToAdr\", \"U_Subject\", \"U_ExpPath\") "
                + "VALUES ('TSTSBG', 'Invoices', 'TST65300', 'TSTSUBG', 'SB', '0', '0', 'Y', 'Y', 'Y', 'N', 'P', '2', 'customer@example.com', 'Invoice', '" + folder.Replace('/', '\\') + "')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" = 'TSTSBG'");
            // One copy per row: the copies query TALLANIX_1 (as the layout package brings it).
            b1.ExecuteNonQuery("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9393");
            b1.ExecuteNonQuery("INSERT INTO \"OUQR\" (\"IntrnalKey\", \"QCategory\", \"QName\", \"QString\") VALUES (9393, 1, 'TALLANIX_1', 'SELECT 1 FROM DUMMY')");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEFORD\" (\"Code\", \"LineId\", \"U_LayoutId\", \"U_CountMSQL\") VALUES ('TSTSBG', 1, 'TSTINV', 9393)");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTSUBG'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_SUBSCR2\" (\"Code\", \"Name\", \"U_NameId\", \"U_Active\", \"" + action + "\", \"U_Query\", \"U_M_ColDocType\") "
                + "VALUES ('TSTSUBG', 'Invoices', 'TSTSUBG', 'N', 'Y', '" + query.Replace("'", "''") + "', '65300 (Test)')");
            CountdownEvent done = new CountdownEvent(jobs);
            ReportEventHandler.ReportEvent_Handler end = e =>
            {
                if (!e.IsBefore && e.PrintDef == null && e.LayoutDef == null && !done.IsSet)
                    done.Signal();
            };
            ReportEventHandler.ReportEvent += handler;
            ReportEventHandler.ReportEvent += end;
            try
            {
                return Client(() =>
                {
                    typeof(RensaFen).Assembly.GetType("rensaFen.PrintHandlers.SubscriptionHandler").GetMethod("ExecuteSubscription").Invoke(null, new object[] { "TSTSUBG", false });
                    Assert.True(done.Wait(120000));
                });
            }
            finally
            {
                ReportEventHandler.ReportEvent -= end;
                ReportEventHandler.ReportEvent -= handler;
                b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTSUBG'");
                b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" = 'TSTSBG'");
            }
        }

        [Fact]
        public void GroupedMailOfASubscriptionGoesOutWhenItsLastEntryIsCancelled()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tstgrp" + Guid.NewGuid().ToString("N"));
            // Two rows, one mail group (AttGroup empty); a report event cancels the second entry's print definition.
            string output = Subscription("U_A_SendEmail", "SELECT T0.[DocEntry] FROM [OINV] T0 UNION ALL SELECT T0.[DocEntry] FROM [OINV] T0", folder, e =>
            {
                if (e.IsBefore && e.PrintDef != null && e.LayoutDef == null && e.GeneralData.SubmittedParams.GetCurrentSetId() == 1)
                    e.CancelAction();
            });

            Assert.Contains("MAIL: to customer@example.com subject \"Invoice\"", output);
            Assert.Contains(Path.GetFileName(Directory.GetFiles(folder, "*.pdf").Single()), output);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void FileGroupOfASubscriptionIsExportedWhenItsLastLayoutIsCancelled()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tstgrp" + Guid.NewGuid().ToString("N"));
            // Two rows in file group G1; a report event cancels the second entry's layout.
            Subscription("U_A_Export", "SELECT T0.[DocEntry], 'G1' AS [TALLANIX_FileGroup] FROM [OINV] T0 UNION ALL SELECT T0.[DocEntry], 'G1' FROM [OINV] T0", folder, e =>
            {
                if (e.IsBefore && e.LayoutDef != null && e.GeneralData.SubmittedParams.GetCurrentSetId() == 1)
                    e.CancelAction();
            });

            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(folder, "G1.pdf")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void MailSubscriptionWhoseReportEventAsksForPdfExportsEachEntryOnce()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tstgrp" + Guid.NewGuid().ToString("N"));
            // Two rows; a report event turns the mail into a PDF export: the job is queued again as PDF.
            Subscription("U_A_SendEmail", "SELECT T0.[DocEntry] FROM [OINV] T0 UNION ALL SELECT T0.[DocEntry] FROM [OINV] T0", folder, e =>
            {
                if (e.IsBefore && e.PrintDef != null && e.LayoutDef == null && e.Mode == LayoutHelper.LayoutOpener.OpenLayoutModes.Email)
                    e.Mode = LayoutHelper.LayoutOpener.OpenLayoutModes.PDF;
            }, 2);

            Assert.Equal(2, Directory.GetFiles(folder, "*.pdf").Length);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void PreviewOfACrystalReportOpensItsViewer()
        {
            string file = Path.Combine(Path.GetTempPath(), "tstcrystal.rpt");
            File.WriteAllText(file, "report");
            B1Connector b1 = B1Connector.GetB1Connector();
            // The print definition's layout is an external Crystal report, kept as a file, its data handed over as a data set.
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'TSTRPT'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_LayTypId\", \"U_Version\", \"U_Status\", \"U_FileId\", \"U_PrwPath\", \"U_DataExpId\", \"U_FromDB\") "
                + "VALUES ('TSTRPT', 'Crystal invoice', 'T0000030', '1.0', '0', 'TSTRPT', '" + file + "', '5', 'N')");
            b1.ExecuteNonQuery("UPDATE \"@TALLANIX_PRNDEFORD\" SET \"U_LayoutId\" = 'TSTRPT' WHERE \"Code\" = 'TSTPD'");
            SAPbouiCOM.Form form = DesignerTests.ClientForm("65300");
            string output;
            try
            {
                output = Client(() => Job(form, "519"));
            }
            finally
            {
                form.Close();
            }

            Assert.DoesNotContain("Error in Crystal Viewer", output);
            Assert.Contains(b1.Application.Forms.Cast<SAPbouiCOM.Form>(), f => f.TypeEx == "COR_CrystalViewer");
            // Its window opens on a thread of its own; the user closes it once it is there.
            TALLANIX.ExternalReport.View.CrystalViewer window = null;
            for (int i = 0; i < 100 && window == null; i++)
            {
                Thread.Sleep(100);
                window = System.Windows.Forms.Application.OpenForms.OfType<TALLANIX.ExternalReport.View.CrystalViewer>().FirstOrDefault();
            }
            window.Invoke(new System.Windows.Forms.MethodInvoker(window.Close));
        }

        [Fact]
        public void DataViewShowsTheLayoutsDataForItsParameters()
        {
            // As the layout form's button "Open Data Viewer" hands it on: the layout and its form type.
            PrintdefResolver pr = new PrintdefResolver("DataView");
            pr.LayoutId = "TSTINV";
            System.Collections.Hashtable ht = (System.Collections.Hashtable)pr.paramList[0];
            ((FormParam)ht["FormType"]).paramVal = "65300";
            ht["DocEntry"] = new FormParam(0, "DocEntry", "N", "1");
            // No document form's data with it.
            LayoutHelper.LD.FormUID = "";
            System.Data.DataSet data = null;
            ReportEventHandler.ReportEvent_Handler layout = e =>
            {
                if (e.IsBefore && e.LayoutDef != null)
                    data = ((DefinitionPos)e.LayoutDef).B1_Data;
            };
            ReportEventHandler.ReportEvent += layout;
            try
            {
                Job(pr);
            }
            finally
            {
                ReportEventHandler.ReportEvent -= layout;
            }

            Assert.Equal("Muster AG", data.Tables["Invoice"].Rows[0]["CardName"]);
            SAPbouiCOM.Form viewer = B1Connector.GetB1Connector().Application.Forms.Cast<SAPbouiCOM.Form>().Last(f => f.TypeEx == "TALLANIX_DATAVIEW");
            for (int i = 0; i < 100 && !System.Windows.Forms.Application.OpenForms.OfType<DataViewer>().Any(); i++)
                Thread.Sleep(100);
            viewer.Close();
        }

        [Fact]
        public void DataViewOfALayoutNotYetSavedTellsTheUserWhy()
        {
            // The layout form's "Open Data Viewer" on a new layout code the user has not saved yet.
            PrintdefResolver pr = new PrintdefResolver("DataView");
            pr.LayoutId = "TSTNEW";

            string output = Client(() => Job(pr));

            Assert.Contains("MESSAGEBOX: zenterel designer: Layout TSTNEW not found.", output);
        }

        [Fact]
        public void PerLayoutUserMenuOpensItsLayoutWithItsData()
        {
            LayoutManagementTests.Install();
            B1Connector b1 = B1Connector.GetB1Connector();
            b1.ExecuteNonQuery("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9103");
            b1.ExecuteNonQuery("INSERT INTO \"OUQR\" VALUES (9103, 1, 'Customers', 'SELECT T0.[CardCode], T0.[CardName] FROM [OCRD] T0 ORDER BY T0.[CardCode]')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'TSTMENU'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_LayTypId\", \"U_Version\", \"U_NoNull\") VALUES ('TSTMENU', 'Customer list', 'T0000001', '1.0', 'Y')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_LAYOUTSRC\" WHERE \"Code\" = 'TSTMENU'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_LAYOUTSRC\" (\"Code\", \"LineId\", \"U_QueryId\") VALUES ('TSTMENU', 1, 9103)");
            new Layout("TSTMENU").SaveLayout("<?xml version=\"1.0\"?><root type=\"GarteTo.Reporting.DOM.Document\"/>", false);
            // The entry Menus.AddUserQueriesMenus makes for the layout's first user menu line.
            if (!b1.Application.Menus.Exists("SWALDU01TSTMENU"))
                b1.Application.Menus.Item("TALLANIX_COR").SubMenus.Add("SWALDU01TSTMENU", "Customer list", SAPbouiCOM.BoMenuType.mt_STRING, 0);
            DefinitionPos layout = null;
            ReportEventHandler.ReportEvent_Handler before = e =>
            {
                if (e.IsBefore && e.LayoutDef != null)
                {
                    layout = (DefinitionPos)e.LayoutDef;
                    // The preview window itself is the preview job's test.
                    e.CancelAction();
                }
            };
            ReportEventHandler.ReportEvent += before;
            try
            {
                // The user clicks it (what the stand-in's "menu" command does).
                b1.Application.ActivateMenuItem("SWALDU01TSTMENU");
                for (int i = 0; i < 100 && layout == null; i++)
                    Thread.Sleep(100);
            }
            finally
            {
                ReportEventHandler.ReportEvent -= before;
            }

            Assert.Equal("TSTMENU", layout.Code);
            Assert.Equal("Muster AG", layout.B1_Data.Tables["Customers"].Rows[0]["CardName"]);
        }

        [Fact]
        public void MailModeChoosesTheMailer()
        {
            string attachment = Path.GetTempFileName();
            Func<rensaFen.Email.EmailInfo> info = () =>
            {
                rensaFen.Email.EmailInfo e = new rensaFen.Email.EmailInfo();
                e.To = "a@example.com;b@example.com";
                e.Subject = "Invoice 1";
                e.Body = "Body";
                e.AddAttachment(attachment);
                return e;
            };
            bool sent = false;
            // 2: the client's mail at once, one message to every receiver.
            string output = Client(() => sent = Globals.MailHandler(info(), "2"));
            Assert.True(sent);
            Assert.Contains("MAIL: to a@example.com subject \"Invoice 1\"", output);
            Assert.Contains("MAIL: to b@example.com subject \"Invoice 1\"", output);
            // 0: Outlook, the mail shown to the user.
            output = Client(() => sent = Globals.MailHandler(info(), "0"));
            Assert.True(sent);
            Assert.Contains("outlook mail: to=a@example.com;b@example.com", output);
            Assert.DoesNotContain("MAIL:", output);
            // 9: the client's fax.
            output = Client(() => sent = Globals.MailHandler(info(), "9"));
            Assert.True(sent);
            Assert.Contains("FAX: to a@example.com", output);
            Assert.DoesNotContain("MAIL:", output);
            // 1: the e-mail form for the user to check; nothing is sent yet.
            SAPbouiCOM.Application app = B1Connector.GetB1Connector().Application;
            output = Client(() => sent = Globals.MailHandler(info(), "1"));
            Assert.True(sent);
            Assert.DoesNotContain("MAIL:", output);
            SAPbouiCOM.Form mailForm = app.Forms.Cast<SAPbouiCOM.Form>().Last(f => f.TypeEx == "TALLANIX_EMAIL");
            // Its window opens on a thread of its own; the user closes the form once it is there.
            for (int i = 0; i < 100 && !System.Windows.Forms.Application.OpenForms.OfType<rensaFen.UI.Controls.EMailForm>().Any(); i++)
                Thread.Sleep(100);
            mailForm.Close();
            // 5: the desktop's simple MAPI, which is not here: reported as not sent.
            Assert.False(Globals.MailHandler(info(), "5"));
            File.Delete(attachment);
        }

        [Fact]
        public void JobQueueRunsJobsInTheirOrderAndCancelDropsTheWaitingOnes()
        {
            List<string> started = new List<string>();
            ManualResetEvent release = new ManualResetEvent(false);
            ReportEventHandler.ReportEvent_Handler handler = e =>
            {
                if (!e.IsBefore)
                    return;
                string job = e.GeneralData.OriginatingFormType;
                lock (started)
                    started.Add(job);
                // The first job keeps the worker busy until the test lets it go on.
                if (job == "A")
                    release.WaitOne();
            };
            Func<string, PrintdefResolver> Job = name =>
            {
                PrintdefResolver pr = new PrintdefResolver("Unknown");
                pr.OrigFormType = name;
                return pr;
            };
            Func<int, bool> Started = n =>
            {
                for (int i = 0; i < 100 && started.Count < n; i++)
                    Thread.Sleep(100);
                return started.Count >= n;
            };
            ReportEventHandler.ReportEvent += handler;
            try
            {
                WorkerQueue queue = WorkerQueue.GetQueue();
                queue.Enqueue(Job("A"));
                queue.Enqueue(Job("B"));
                queue.Enqueue(Job("C"));
                Assert.True(Started(1));
                Assert.Equal(2, queue.GetQueueCount());
                release.Set();
                Assert.True(Started(3));
                Assert.Equal(new[] { "A", "B", "C" }, started);

                // Cancel (TALLANIX_CPR) while A runs and B waits: the queue is emptied and the worker ends.
                release.Reset();
                started.Clear();
                queue.Enqueue(Job("A"));
                queue.Enqueue(Job("B"));
                Assert.True(Started(1));
                queue.Clear();
                queue.Abort();
                release.Set();
                Thread.Sleep(1000);
                Assert.Equal(new[] { "A" }, started);
                Assert.NotSame(queue, WorkerQueue.GetQueue());
                Assert.Equal(0, WorkerQueue.GetQueue().GetQueueCount());
            }
            finally
            {
                release.Set();
                ReportEventHandler.ReportEvent -= handler;
            }
        }
    }
}
