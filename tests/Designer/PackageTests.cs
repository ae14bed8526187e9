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
    }
}
