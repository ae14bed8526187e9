using System;
using System.IO;
using rensaFen;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace DesignerTests
{
    /// <summary>The layout package the module's start installs (TALLANIX_ldpack.xml beside the add-on).</summary>
    [Collection("company")]
    public class PackageTests
    {
        public PackageTests(CompanyDatabase db)
        {
            System.Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            B1Connector.GetB1Connector();
            LayoutManagementTests.Install();
        }

        [Fact]
        public void StartInstallsThePackageSoTheReportMenuShowsItsText()
        {
            Assert.Equal("zenterel reports", B1Connector.GetB1Connector().Application.Menus.Item("TALLANIX_COR").String);
            Assert.Equal("Financials", B1Connector.GetB1Connector().Application.Menus.Item("TALLANIX_FI").String);
        }

        [Fact]
        public void InstallOfTextsGoesOnPastAnEntryWithOnlyTheMainLanguage()
        {
            B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@TALLANIX_TEXT\" WHERE \"Code\" IN ('TXML1', 'TXML2')");
            string main = Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"ShortName\" FROM \"OLNG\" WHERE \"Code\" = " + LayoutHelper.Settings.DefaultLangCode));
            string file = Path.Combine(Path.GetTempPath(), "texts_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<text><textentry code=\"TXML1\"><lang id=\"" + main + "\" text=\"Due date\"/></textentry>"
                + "<textentry code=\"TXML2\"><lang id=\"" + main + "\" text=\"Order date\"/></textentry></text>");
            try
            {
                Globals.ImportText(file, LayoutHelper.Settings.DefaultLangCode, false, "");

                Assert.Equal("Order date", Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"U_Text\" FROM \"@TALLANIX_TEXT\" WHERE \"Code\" = 'TXML2'")));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FillLinksAParameterNestedUnderTwoFormTypesToBoth()
        {
            B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@TALLANIX_FORMTYPE\" WHERE \"U_FormType\" IN ('97001', '97002')");
            B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@TALLANIX_PARAM\" WHERE \"Code\" = 'TXP97'");
            B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@TALLANIX_PARAMFTYPE\" WHERE \"Code\" = 'TXP97'");
            string parameter = "<parameter code=\"TXP97\" u_key=\"DocEntry\" u_ptype=\"N\" u_itemid=\"8\" u_matrixid=\"\" u_visorder=\"1\"/>";
            string file = Path.Combine(Globals.StartFolder.Replace('\\', '/'), "templates/formparamdefs/nested97.xml");
            File.WriteAllText(file, "<formparamdef><formtypes>"
                + "<formtype formtype=\"97001\" code=\"TX9701\" name=\"Offer\" u_objectid=\"23\" replace=\"@@RDR\" with=\"QUT\">" + parameter + "</formtype>"
                + "<formtype formtype=\"97002\" code=\"TX9702\" name=\"Order\" u_objectid=\"17\" replace=\"@@RDR\" with=\"RDR\">" + parameter + "</formtype>"
                + "</formtypes></formparamdef>");
            try
            {
                rensaFen.Install.MainClass.FillValues1();

                Assert.Equal("TX9701,TX9702", Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT string_agg(\"U_FormType\", ',' ORDER BY \"U_FormType\") FROM \"@TALLANIX_PARAMFTYPE\" WHERE \"Code\" = 'TXP97'")));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
