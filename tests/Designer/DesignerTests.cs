using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using rensaFen;
using SpineTests;
using SwissAddonFramework;
using Xunit;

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
        private static void Install()
        {
            if (installed)
                return;
            RensaFen module = new RensaFen();
            Assert.False(module.PreInstall());
            module.Install();
            Globals.tplData = new TemplateData();
            installed = true;
        }

        private static string Try(string input)
        {
            string folder = CompanyDatabase.CopyAddonFolder(true);
            try
            {
                string source = Path.Combine(CompanyDatabase.AddonFolder, "TALLANIX");
                foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(folder, "TALLANIX", file.Substring(source.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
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
    }
}
