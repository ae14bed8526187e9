using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace DesignerTests
{
    /// <summary>
    /// The designer's forms from the module's start (ModuleTry.exe rensaFen.RensaFen), acting as the user on
    /// the forms of InstallFolder\xml: the configuration (TALLANIX_MAIN), a subscription (TALLANIX_SUBSCR2) and the
    /// print definition of design mode (TALLANIX_PRNDEF).
    /// </summary>
    [Collection("company")]
    public class ConfigSubscriptionTests
    {
        public ConfigSubscriptionTests(CompanyDatabase db)
        {
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            B1Connector.GetB1Connector();
        }

        /// <summary>
        /// The module try in a copy of the add-on folder; each input line is given when the step before it had its
        /// time (a job on a thread of its own, a file dialog).
        /// </summary>
        private static string Try(params string[] lines)
        {
            string folder = CompanyDatabase.CopyAddonFolderWithDesignerFiles();
            try
            {
                int exitCode;
                return CompanyDatabase.RunZenterel(folder, "--try rensaFen.RensaFen \"" + CompanyDatabase.ConnectionString + "\"", delegate(TextWriter user, Func<string> output)
                {
                    foreach (string line in lines)
                    {
                        user.WriteLine(line);
                        Thread.Sleep(line.StartsWith("menu") || line.StartsWith("file") || line.Contains(" 1") ? 3000 : 300);
                    }
                    user.WriteLine("quit");
                }, out exitCode);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static string Scalar(string sql)
        {
            return Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar(sql));
        }

        [Fact]
        public void ConfigurationFormSavesTheSettingsAndExportsTheTexts()
        {
            string file = Path.Combine(Path.GetTempPath(), "forms_texts_" + Guid.NewGuid().ToString("N") + ".xml");
            DesignerTests.Install();
            string mode = Scalar("SELECT \"U_MailMode\" FROM \"@TALLANIX_MAIN\"");
            string server = Scalar("SELECT \"U_SmtpSrv\" FROM \"@TALLANIX_MAIN\"");
            try
            {
                string output = Try("menu TALLANIX_CFG", "press TALLANIX_MAIN pMail", "select TALLANIX_MAIN cMailMode 4",
                    "set TALLANIX_MAIN tSmtpSrv smtp.forms.example", "press TALLANIX_MAIN 1",
                    "press TALLANIX_MAIN pText", "press TALLANIX_MAIN bTxtExp", "file " + file);

                // The form opens on the one settings record; its save writes the record.
                Assert.Contains("item txtCode edit \"00000001\" (hidden)", output);
                Assert.Contains("form TALLANIX_MAIN pane 2", output);
                Assert.Equal("4", Scalar("SELECT \"U_MailMode\" FROM \"@TALLANIX_MAIN\""));
                Assert.Equal("smtp.forms.example", Scalar("SELECT \"U_SmtpSrv\" FROM \"@TALLANIX_MAIN\""));
                // Export texts: the file of the dialog holds the texts' list.
                Assert.Contains("<text", File.ReadAllText(file));
            }
            finally
            {
                B1Connector.GetB1Connector().ExecuteNonQuery("UPDATE \"@TALLANIX_MAIN\" SET \"U_MailMode\" = '" + mode + "', \"U_SmtpSrv\" = " + (server == "" ? "NULL" : "'" + server + "'"));
                File.Delete(file);
            }
        }

        [Fact]
        public void SubscriptionFormSavesTheSubscriptionWithItsOwnPrintDefinitionAndStartsIt()
        {
            DesignerTests.Install();
            DesignerTests.Definitions();
            B1Connector b1 = B1Connector.GetB1Connector();
            // What a layout package brings: the copies query, the subscription's template print definition, and a
            // report layout (a document layout is not offered for subscriptions).
            b1.ExecuteNonQuery("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9392");
            b1.ExecuteNonQuery("DELETE FROM \"OQCN\" WHERE \"CategoryId\" = 9391");
            b1.ExecuteNonQuery("INSERT INTO \"OQCN\" (\"CategoryId\", \"CatName\") VALUES (9391, 'TALLANIX_Copy')");
            b1.ExecuteNonQuery("INSERT INTO \"OUQR\" (\"IntrnalKey\", \"QCategory\", \"QName\", \"QString\") VALUES (9392, 9391, 'TALLANIX_1', 'SELECT 1 FROM DUMMY')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'TSTREP'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_LayTypId\", \"U_Version\", \"U_NoNull\", \"U_Category\") VALUES ('TSTREP', 'Invoice report', 'T0000002', '1.0', 'Y', 'SAR')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" IN (SELECT \"Code\" FROM \"@TALLANIX_PRNDEF\" WHERE \"U_DefType\" = 'SB')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEF\" WHERE \"U_DefType\" = 'SB'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEF\" (\"Code\", \"Name\", \"U_FormType\", \"U_NameId\", \"U_DefType\", \"U_Status\", \"U_PrnKey\", \"U_PrnN\") VALUES ('TSTSB', 'Template', 'TST65300', 'TALLANIX_TemplateSubscription', 'SB', '0', '0', 'Y')");
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTS1'");
            try
            {
                string output = Try("menu TALLANIX_SUB", "select TALLANIX_SUBSCR2 cInterval S", "set TALLANIX_SUBSCR2 txtCode TSTS1",
                    "set TALLANIX_SUBSCR2 tName Invoices", "set TALLANIX_SUBSCR2 tRecS 30", "set TALLANIX_SUBSCR2 tNameId TSTSUB1",
                    "press TALLANIX_SUBSCR2 pActions", "set TALLANIX_SUBSCR2 tQuery \"SELECT T0.[DocEntry] FROM [OINV] T0\"",
                    "press TALLANIX_SUBSCR2 cExport", "press TALLANIX_SUBSCR2 1", "press TALLANIX_SUBSCR2 pDocType",
                    "cell TALLANIX_SUBSCR2 grdReports Selected 0 Y", "press TALLANIX_SUBSCR2 1", "press TALLANIX_SUBSCR2 bStart");

                Assert.Contains("form opened TALLANIX_SUBSCR2", output);
                // The name id saved the subscription at once and copied the template into its own print definition.
                string printDef = Scalar("SELECT \"Code\" FROM \"@TALLANIX_PRNDEF\" WHERE \"U_NameId\" = 'TSTSUB1' AND \"U_DefType\" = 'SB'");
                Assert.NotEqual("", printDef);
                Assert.Equal("Invoices", Scalar("SELECT \"Name\" FROM \"@TALLANIX_PRNDEF\" WHERE \"Code\" = '" + printDef + "'"));
                // The report ticked on the Documents tab is the print definition's layout.
                Assert.Equal("TSTREP", Scalar("SELECT \"U_LayoutId\" FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" = '" + printDef + "'"));
                Assert.Equal("S|30|SELECT T0.[DocEntry] FROM [OINV] T0|Y|Y", Scalar("SELECT \"U_T_Interval\" || '|' || \"U_T_Seconds\" || '|' || \"U_Query\" || '|' || \"U_A_Export\" || '|' || \"U_Active\" FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTS1'"));
            }
            finally
            {
                b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTS1'");
            }
        }

        [Fact]
        public void DesignModeOpensThePrintDefinitionOfTheFormAndSavesIt()
        {
            DesignerTests.Install();
            DesignerTests.Definitions();

            string output = Try("open 65300 DocEntry=1", "menu 5895", "set TALLANIX_PRNDEF tName \"Invoice (designed)\"", "press TALLANIX_PRNDEF 1");

            // The form type's one print definition opens with its layouts and the designer's function buttons.
            Assert.Contains("form opened TALLANIX_PRNDEF", output);
            Assert.Contains("item txtCode edit \"TSTPD\" (disabled)", output);
            Assert.Contains("item TALLANIX_PRNDEF TALLANIX_PRNDEF_LAYOUT caption \"New Layoutdefinition\"", output);
            Assert.Contains("item PrnOrd matrix rows=1", output);
            Assert.Equal("Invoice (designed)", Scalar("SELECT \"Name\" FROM \"@TALLANIX_PRNDEF\" WHERE \"Code\" = 'TSTPD'"));
        }
    }
}
