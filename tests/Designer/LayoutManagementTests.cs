using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using rensaFen;
using SpineTests;
using SwissAddonFramework;
using TALLANIX.View;
using Xunit;

namespace DesignerTests
{
    /// <summary>
    /// The designer's own jobs (016) from the module's start on the host stand-in: the layout management
    /// (TALLANIX.View.LayoutManagement: export file, import, the form's actions), "Create Report" from a
    /// form's context menu, the designer's save, texts export/import and external reports.
    /// </summary>
    [Collection("company")]
    public class LayoutManagementTests
    {
        private static bool installed;

        public LayoutManagementTests(CompanyDatabase db)
        {
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            B1Connector.GetB1Connector();
            Install();
        }

        /// <summary>The module's start in this process, as the Loader runs it: PreInstall, Install, CreateMenu, Run.</summary>
        internal static void Install()
        {
            if (installed)
                return;
            RensaFen module = new RensaFen();
            module.PreInstall();
            AddExternalReport();
            module.Install();
            module.CreateMenu(null);
            module.Run();
            installed = true;
        }

        private static readonly string DashboardFile = Path.Combine(Path.GetTempPath(), "dash_f2b_test.txt");

        /// <summary>
        /// Form type 60091 with its parameter DocEntry and a print definition ordering an external report (layout type
        /// T0000030) kept as a file, its data exported as data.xml (id 2): made before the module starts, as the
        /// designer's forms would have saved them.
        /// </summary>
        private static void AddExternalReport()
        {
            Sql("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9312");
            Sql("INSERT INTO \"OUQR\" VALUES (9312, 1, 'Invoice', 'SELECT T0.[DocNum], T0.[CardName] FROM [OINV] T0 WHERE T0.[DocEntry] = [%DocEntry]')");
            Sql("DELETE FROM \"@TALLANIX_FORMTYPE\" WHERE \"Code\" = 'FX6009'");
            Sql("INSERT INTO \"@TALLANIX_FORMTYPE\" (\"Code\", \"Name\", \"U_FormType\", \"U_ObjectId\", \"U_Replace\", \"U_With\") VALUES ('FX6009', 'A/R Reserve Invoice', '60091', '13', '@@RDR', 'INV')");
            Sql("DELETE FROM \"@TALLANIX_PARAM\" WHERE \"Code\" = 'PXDOC'");
            Sql("INSERT INTO \"@TALLANIX_PARAM\" (\"Code\", \"Name\", \"U_Key\", \"U_PType\", \"U_ItemId\") VALUES ('PXDOC', 'DocEntry', 'DocEntry', 'N', 'DocEntry')");
            Sql("DELETE FROM \"@TALLANIX_PARAMFTYPE\" WHERE \"Code\" = 'PXDOC'");
            Sql("INSERT INTO \"@TALLANIX_PARAMFTYPE\" (\"Code\", \"LineId\", \"U_FormType\") VALUES ('PXDOC', 1, 'FX6009')");
            // An external report (layout type T0000030) kept as a file that only gets its data (data.xml, id 2) written.
            Sql("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'DASH1'");
            Sql("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_LayTypId\", \"U_FormType\", \"U_Status\", \"U_FileId\", \"U_PrwPath\", \"U_DataExpId\", \"U_DataTimer\", \"U_FromDB\", \"U_OnlyData\") VALUES ('DASH1', 'Invoice dashboard', 'T0000030', 'FX6009', '0', 'DASH1', '" + DashboardFile + "', '2', 0, 'N', 'Y')");
            Sql("DELETE FROM \"@TALLANIX_LAYOUTSRC\" WHERE \"Code\" = 'DASH1'");
            Sql("INSERT INTO \"@TALLANIX_LAYOUTSRC\" (\"Code\", \"LineId\", \"U_QueryId\") VALUES ('DASH1', 1, 9312)");
            Sql("DELETE FROM \"@TALLANIX_PRNDEF\" WHERE \"U_FormType\" = 'FX6009'");
            Sql("INSERT INTO \"@TALLANIX_PRNDEF\" (\"Code\", \"Name\", \"U_FormType\", \"U_Status\", \"U_PrnN\") VALUES ('PDD1', 'Invoice dashboard', 'FX6009', '0', 'Y')");
            Sql("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" = 'PDD1'");
            Sql("INSERT INTO \"@TALLANIX_PRNDEFORD\" (\"Code\", \"LineId\", \"U_LayoutId\", \"U_CountSQL\") VALUES ('PDD1', 1, 'DASH1', 1)");
        }

        private static void Sql(string sql)
        {
            B1Connector.GetB1Connector().ExecuteNonQuery(sql);
        }

        private static string Scalar(string sql)
        {
            return Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar(sql));
        }

        /// <summary>
        /// A layout of form type 139 with a query, a parameter, a text and a print definition using it.
        /// </summary>
        private static void AddLayoutWithPrintdef(string layout, string printdef, string report)
        {
            // one form type per client form: another form type of 139 (an earlier Create Report's) goes with its print definitions
            Sql("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" IN (SELECT P.\"Code\" FROM \"@TALLANIX_PRNDEF\" P JOIN \"@TALLANIX_FORMTYPE\" F ON P.\"U_FormType\" = F.\"Code\" WHERE F.\"U_FormType\" = '139')");
            Sql("DELETE FROM \"@TALLANIX_PRNDEF\" WHERE \"U_FormType\" IN (SELECT \"Code\" FROM \"@TALLANIX_FORMTYPE\" WHERE \"U_FormType\" = '139')");
            Sql("DELETE FROM \"@TALLANIX_FORMTYPE\" WHERE \"Code\" = 'UFT139' OR \"U_FormType\" = '139'");
            Sql("INSERT INTO \"@TALLANIX_FORMTYPE\" (\"Code\", \"Name\", \"U_FormType\") VALUES ('UFT139', 'Delivery', '139')");
            Sql("DELETE FROM \"@TALLANIX_PARAM\" WHERE \"Code\" = 'UPA01'");
            Sql("INSERT INTO \"@TALLANIX_PARAM\" (\"Code\", \"Name\", \"U_Key\", \"U_PType\") VALUES ('UPA01', 'Document', 'DocKey', 'N')");
            Sql("DELETE FROM \"@TALLANIX_PARAMFTYPE\" WHERE \"Code\" = 'UPA01'");
            Sql("INSERT INTO \"@TALLANIX_PARAMFTYPE\" (\"Code\", \"LineId\", \"U_FormType\") VALUES ('UPA01', 1, 'UFT139')");
            Sql("DELETE FROM \"@TALLANIX_TEXT\" WHERE \"Code\" = 'TXLM1'");
            Sql("INSERT INTO \"@TALLANIX_TEXT\" (\"Code\", \"Name\", \"U_Text\") VALUES ('TXLM1', 'TXLM1', 'Total amount')");
            Sql("DELETE FROM \"OQCN\" WHERE \"CategoryId\" = 93");
            Sql("INSERT INTO \"OQCN\" (\"CategoryId\", \"CatName\") VALUES (93, 'Invoices')");
            Sql("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9311");
            Sql("INSERT INTO \"OUQR\" VALUES (9311, 93, 'Invoice head', 'SELECT T0.[DocNum] FROM [OINV] T0 WHERE T0.[DocEntry] = [%DocKey]')");
            Sql("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = '" + layout + "'");
            Sql("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_FormType\", \"U_Status\", \"U_Version\") VALUES ('" + layout + "', 'Invoice LM', 'UFT139', '0', '1.0')");
            Sql("DELETE FROM \"@TALLANIX_LAYOUTSRC\" WHERE \"Code\" = '" + layout + "'");
            Sql("INSERT INTO \"@TALLANIX_LAYOUTSRC\" (\"Code\", \"LineId\", \"U_QueryId\") VALUES ('" + layout + "', 1, 9311)");
            Sql("DELETE FROM \"@TALLANIX_LAYOUTPARAM\" WHERE \"Code\" = '" + layout + "'");
            Sql("INSERT INTO \"@TALLANIX_LAYOUTPARAM\" (\"Code\", \"LineId\", \"U_ParamId\", \"U_ParDesc\") VALUES ('" + layout + "', 1, 'UPA01', 'Document')");
            new Layout(layout).SaveLayout(report, false);
            Sql("DELETE FROM \"@TALLANIX_PRNDEF\" WHERE \"Code\" = '" + printdef + "'");
            Sql("INSERT INTO \"@TALLANIX_PRNDEF\" (\"Code\", \"Name\", \"U_FormType\", \"U_NameId\", \"U_Status\") VALUES ('" + printdef + "', 'Invoice print', 'UFT139', '" + printdef + "Invoice', '0')");
            Sql("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" = '" + printdef + "'");
            Sql("INSERT INTO \"@TALLANIX_PRNDEFORD\" (\"Code\", \"LineId\", \"U_LayoutId\") VALUES ('" + printdef + "', 1, '" + layout + "')");
        }

        private static SortedList Actions(params string[] typeCodeNewCode)
        {
            SortedList actions = new SortedList();
            for (int i = 0; i < typeCodeNewCode.Length; i += 3)
            {
                ActionContainer action = new ActionContainer(typeCodeNewCode[i], typeCodeNewCode[i + 1], "");
                action.ObjectNewCode = typeCodeNewCode[i + 2];
                actions.Add(typeCodeNewCode[i] + typeCodeNewCode[i + 2], action);
            }
            return actions;
        }

        [Fact]
        public void ExportWritesTheLayoutWithItsDependenciesUnderTheNewCode()
        {
            string report = "<root><script text=\"LD.OpenLayout(&quot;LMX01&quot;, 1)\"/><text value=\"[@TXLM1]\"/></root>";
            AddLayoutWithPrintdef("LMX01", "PDX01", report);
            string file = Path.Combine(Path.GetTempPath(), "lm_export_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                new LayoutManagement(Actions("Layout", "LMX01", "LMX02", "Printdef", "PDX01", "PDX01"), null, null, file, true);

                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                XmlElement layout = (XmlElement)doc.SelectSingleNode("/Export/Layouts/Layout");
                Assert.Equal("LMX02", layout.GetAttribute("Code"));
                Assert.Equal("Invoice LM", layout.GetAttribute("Name"));
                Assert.Equal("139", layout.GetAttribute("FormType"));
                XmlElement query = (XmlElement)layout.SelectSingleNode("Query");
                Assert.Equal("Invoice head", query.GetAttribute("QueryName"));
                Assert.Equal("Invoices", query.GetAttribute("QueryCatName"));
                Assert.Equal("DocKey", ((XmlElement)layout.SelectSingleNode("LayParam")).GetAttribute("ParamKey"));
                // The layout's own call follows its new code; the text it uses is exported with it.
                string template = Encoding.UTF8.GetString(Convert.FromBase64String(layout.SelectSingleNode("Template").InnerText));
                Assert.Equal(report.Replace("OpenLayout(&quot;LMX01&quot;", "OpenLayout(&quot;LMX02&quot;"), template);
                Assert.Equal("Total amount", ((XmlElement)doc.SelectSingleNode("/Export/Text/textentry[@code='TXLM1']/lang")).GetAttribute("text"));
                Assert.NotNull(doc.SelectSingleNode("/Export/Parameters/Param[@U_Key='DocKey']/FormType[@Key='139']"));
                Assert.NotNull(doc.SelectSingleNode("/Export/Formtypes/FormType[@U_FormType='139']"));
                XmlElement document = (XmlElement)doc.SelectSingleNode("/Export/Printdefs/Printdef[@Code='PDX01']/Document");
                Assert.Equal("LMX02", document.GetAttribute("U_LayoutId"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ImportOfAnExportAddsTheLayoutAndAPrintdefUnderAFreeCode()
        {
            string report = "<root><text value=\"[@TXLM1]\"/></root>";
            AddLayoutWithPrintdef("LMR01", "PDR01", report);
            string file = Path.Combine(Path.GetTempPath(), "lm_roundtrip_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                new LayoutManagement(Actions("Layout", "LMR01", "LMR02", "Printdef", "PDR01", "PDR01"), null, null, file, true);
                Sql("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'LMR02'");

                PackageInfo package = new PackageInfo();
                package.PackageId = "lmtest";
                package.XmlContent = File.ReadAllText(file);
                package.Layouts["LMR02"] = "Add new";
                package.Printdefs["PDR01"] = "Add new";
                new LayoutManagement(package);

                Assert.Equal("Invoice LM", Scalar("SELECT \"Name\" FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'LMR02'"));
                Assert.Equal("UFT139", Scalar("SELECT \"U_FormType\" FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'LMR02'"));
                Assert.Equal("9311", Scalar("SELECT \"U_QueryId\" FROM \"@TALLANIX_LAYOUTSRC\" WHERE \"Code\" = 'LMR02'"));
                Assert.Equal("UPA01", Scalar("SELECT \"U_ParamId\" FROM \"@TALLANIX_LAYOUTPARAM\" WHERE \"Code\" = 'LMR02'"));
                Assert.Equal(report, new Layout("LMR02").LayoutData);
                // PDR01 is taken, so the print definition came in under a new code, pointing at the new layout.
                string newPrintdef = Scalar("SELECT \"Code\" FROM \"@TALLANIX_PRNDEFORD\" WHERE \"U_LayoutId\" = 'LMR02'");
                Assert.NotEqual("", newPrintdef);
                Assert.NotEqual("PDR01", newPrintdef);
                Assert.Equal("Invoice print", Scalar("SELECT \"Name\" FROM \"@TALLANIX_PRNDEF\" WHERE \"Code\" = '" + newPrintdef + "'"));
                Assert.Equal("PDR01", Scalar("SELECT \"Code\" FROM \"@TALLANIX_PRNDEFORD\" WHERE \"U_LayoutId\" = 'LMR01'"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ImportKeepsTheMenuEntryOfALayoutThatHasNoSort()
        {
            AddLayoutWithPrintdef("LMS01", "PDS01", "<root/>");
            Sql("DELETE FROM \"@TALLANIX_LAYOUTMENU\" WHERE \"Code\" IN ('LMS01', 'LMS02')");
            Sql("INSERT INTO \"@TALLANIX_LAYOUTMENU\" (\"Code\", \"LineId\", \"U_MenuId\", \"U_MenuDesc\") VALUES ('LMS01', 1, '43520', 'Invoice list')");
            string file = Path.Combine(Path.GetTempPath(), "lm_menu_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                new LayoutManagement(Actions("Layout", "LMS01", "LMS02"), null, null, file, true);
                Sql("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'LMS02'");

                PackageInfo package = new PackageInfo();
                package.PackageId = "lmtest";
                package.XmlContent = File.ReadAllText(file);
                package.Layouts["LMS02"] = "Add new";
                new LayoutManagement(package);

                Assert.Equal("Invoice list", Scalar("SELECT \"U_MenuDesc\" FROM \"@TALLANIX_LAYOUTMENU\" WHERE \"Code\" = 'LMS02'"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ImportIntoACategoryNoGroupMaySeeLeavesItsPermissionsAsTheyWere()
        {
            AddLayoutWithPrintdef("LMQ01", "PDQ01", "<root/>");
            Sql("DELETE FROM \"OUQR\" WHERE \"QCategory\" = 94");
            Sql("DELETE FROM \"OQCN\" WHERE \"CategoryId\" = 94");
            Sql("INSERT INTO \"OQCN\" (\"CategoryId\", \"CatName\", \"PermMask\") VALUES (94, 'Restricted', 'NNNNNNNNNNNNNNNNNNNN')");
            string file = Path.Combine(Path.GetTempPath(), "lm_perm_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                new LayoutManagement(Actions("Layout", "LMQ01", "LMQ02"), null, null, file, true);
                Sql("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'LMQ02'");

                PackageInfo package = new PackageInfo();
                package.PackageId = "lmtest";
                package.XmlContent = File.ReadAllText(file).Replace("QueryCatName=\"Invoices\"", "QueryCatName=\"Restricted\"");
                package.Layouts["LMQ02"] = "Add new";
                new LayoutManagement(package);

                Assert.Equal("Invoice head", Scalar("SELECT Q.\"QName\" FROM \"@TALLANIX_LAYOUTSRC\" S JOIN \"OUQR\" Q ON S.\"U_QueryId\" = Q.\"IntrnalKey\" WHERE S.\"Code\" = 'LMQ02' AND Q.\"QCategory\" = 94"));
                Assert.Equal("NNNNNNNNNNNNNNNNNNNN", Scalar("SELECT \"PermMask\" FROM \"OQCN\" WHERE \"CategoryId\" = 94"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    
        [Fact]
        public void LayoutManagementDeactivatesTheLayoutChosenInItsList()
        {
            AddLayoutWithPrintdef("LMA01", "PDA01", "<root/>");
            new LayoutManagement();
            SAPbouiCOM.Form form = null;
            foreach (SAPbouiCOM.Form f in B1Connector.GetB1Connector().Application.Forms)
            {
                if (f.TypeEx == "TALLANIX_LAYOUTMANAGEMENT")
                    form = f;
            }
            Assert.NotNull(form);
            try
            {
                SAPbouiCOM.DataTable list = ((SAPbouiCOM.Grid)form.Items.Item("grdDef").Specific).DataTable;
                int row = -1;
                for (int i = 0; i < list.Rows.Count && row < 0; i++)
                {
                    if (Convert.ToString(list.GetValue("LayoutCode", i)) == "LMA01")
                        row = i;
                }
                Assert.True(row >= 0);

                SAPbouiCOM.StandIn.Dispatch("cell", new[] { form.UniqueID, "grdDef", "Layout", row.ToString() });
                SAPbouiCOM.StandIn.Dispatch("press", new[] { form.UniqueID, "bActivate" });
                SAPbouiCOM.StandIn.Dispatch("press", new[] { form.UniqueID, "bOk" });

                Assert.Equal("1", Scalar("SELECT \"U_Status\" FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'LMA01'"));
                Assert.Equal(3, form.PaneLevel);
                Assert.Contains("Deactivate Layout : LMA01", ((SAPbouiCOM.EditText)form.Items.Item("tMsg").Specific).Value);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void TextsExportedToAFileComeBackWithTheirTranslations()
        {
            Sql("DELETE FROM \"@TALLANIX_TEXT\" WHERE \"Code\" = 'TXRT1'");
            Sql("INSERT INTO \"@TALLANIX_TEXT\" (\"Code\", \"Name\", \"U_Text\") VALUES ('TXRT1', 'TXRT1', 'Delivery date')");
            Sql("DELETE FROM \"MLT1\" WHERE \"TranEntry\" = 9201");
            Sql("DELETE FROM \"OMLT\" WHERE \"TranEntry\" = 9201");
            Sql("INSERT INTO \"OMLT\" VALUES (9201, '@TALLANIX_TEXT', 'U_Text', 'TXRT1')");
            Sql("INSERT INTO \"MLT1\" VALUES (9201, 9, 'Lieferdatum')");
            string file = Path.Combine(Path.GetTempPath(), "texts_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                Globals.ExportText(file, "E");
                Sql("DELETE FROM \"MLT1\" WHERE \"TranEntry\" = 9201");
                Sql("DELETE FROM \"OMLT\" WHERE \"TranEntry\" = 9201");
                Sql("DELETE FROM \"@TALLANIX_TEXT\" WHERE \"Code\" = 'TXRT1'");

                Globals.ImportText(file, "E", true, "");

                Assert.Equal("Delivery date", Scalar("SELECT \"U_Text\" FROM \"@TALLANIX_TEXT\" WHERE \"Code\" = 'TXRT1'"));
                Assert.Equal("Lieferdatum", Scalar("SELECT T1.\"Trans\" FROM \"OMLT\" T0 INNER JOIN \"MLT1\" T1 ON T0.\"TranEntry\" = T1.\"TranEntry\" WHERE T0.\"PK\" = 'TXRT1' AND T1.\"LangCode\" = 9"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    
        [Fact]
        public void PreviewOfAnExternalReportWritesTheDocumentsDataBesideTheReport()
        {
            File.WriteAllText(DashboardFile, "invoice dashboard");
            string data = Path.Combine(Globals.ExternalReportPath.Replace('\\', '/'), "DASH1", "data.xml");
            File.Delete(data);

            SAPbouiCOM.StandIn.Dispatch("open", new[] { "60091", "DocEntry=1" });
            try
            {
                B1Connector.GetB1Connector().Application.ActivateMenuItem("TALLANIX_PRW");
                for (int i = 0; i < 60 && !File.Exists(data); i++)
                    System.Threading.Thread.Sleep(500);
                System.Threading.Thread.Sleep(500);

                XmlDocument doc = new XmlDocument();
                doc.Load(data);
                Assert.Equal("Muster AG", doc.SelectSingleNode("/B1_Data/Invoice/CardName").InnerText);
            }
            finally
            {
                B1Connector.GetB1Connector().Application.Forms.Item("C_60091_1").Close();
                // The menu handler took the form as the layouts' form; it is closed now.
                LayoutHelper.LD.FormUID = "";
                File.Delete(DashboardFile);
            }
        }

        [Fact]
        public void DesignerSavesTheLayoutWithABackupAndPreviewsIt()
        {
            string template = File.ReadAllText(Path.Combine(Globals.InstallFolder.Replace('\\', '/'), "designer/templates/layouttemplates/templates/standardemptytemplate.rst"));
            Sql("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'LMD01'");
            Sql("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_LayTypId\", \"U_Status\", \"U_Version\") VALUES ('LMD01', 'Designed LM', 'T0000001', '0', '1.0')");
            new Layout("LMD01").SaveLayout(template, false);
            string backups = Path.Combine(Globals.TempFolder.Replace('\\', '/'), "backups");
            foreach (string old in Directory.GetFiles(backups, "Save_Designed LM_*"))
                File.Delete(old);

            // As the designer start prepares it: the layout for design with its data and parameters (opened from
            // no client form here).
            LayoutHelper.LD.FormUID = "";
            Layout layout = new Layout("LMD01", true, "");
            PrintdefResolver design = new PrintdefResolver("Design");
            layout.PrepareData((Hashtable)design.paramList[0], design);
            SAPbouiCOM.Form viewer = null;
            using (rensaFen.Designer.rensaFenDesigner designer = new rensaFen.Designer.rensaFenDesigner(layout))
            {
                designer.Designer.Actions["Save"].ExecuteAction();
                // The designer's preview renders the layout into the preview window.
                designer.Designer.Actions["Preview"].ExecuteAction();
                for (int i = 0; i < 60 && viewer == null; i++)
                {
                    System.Threading.Thread.Sleep(250);
                    foreach (SAPbouiCOM.Form f in B1Connector.GetB1Connector().Application.Forms)
                    {
                        if (f.TypeEx == "TALLANIX_VIEWER")
                            viewer = f;
                    }
                }
            }
            Assert.NotNull(viewer);
            Assert.Equal("Designed LM", viewer.Title);
            // The preview window (a .NET form on a thread of its own) is closed as the user would.
            System.Windows.Forms.Form window = null;
            for (int i = 0; i < 100 && window == null; i++)
            {
                System.Threading.Thread.Sleep(100);
                foreach (System.Windows.Forms.Form f in SwissAddonFramework.UI.Components.Windows.SAPDotNetFormsManager.GetManager().CurrentForms)
                {
                    if (f.IsHandleCreated)
                        window = f;
                }
            }
            Assert.NotNull(window);
            window.Invoke(new Action(window.Close));

            string[] saved = Directory.GetFiles(backups, "Save_Designed LM_*");
            Assert.Single(saved);
            string stored = new Layout("LMD01").LayoutData;
            Assert.Equal(File.ReadAllText(saved[0], Encoding.Unicode), stored);
            Assert.Contains("GarteTo.Reporting.DOM.Document", stored);
        }
    }
}
