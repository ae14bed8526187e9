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
    }
}
