using System.IO;
using Xunit;

namespace SpineTests
{
    /// <summary>The start: zenterel.exe -> Downloader -> Installer -> Loader.Start.</summary>
    [Collection("company")]
    public class StartTests
    {
        [Fact]
        public void StartRunsTheChainAndEndsInItsErrorDialogWhereTheSplashCannotShow()
        {
            int exitCode;
            string output = CompanyDatabase.RunZenterel(CompanyDatabase.AddonFolder, "\"" + CompanyDatabase.ConnectionString + "\"", "", out exitCode);

            // Loader.Start needs the WPF splash, which Mono lacks: the call fails and the
            // downloader's own handler reports it.
            Assert.Contains("DIALOG: [zenterel] zenterel.exe: | Crash detected.", output);
            Assert.Equal(1, exitCode);
        }

        [Fact]
        public void DownloaderWithoutInstallerShowsItsDialog()
        {
            string folder = CompanyDatabase.CopyAddonFolder(false);
            try
            {
                int exitCode;
                string output = CompanyDatabase.RunZenterel(folder, "\"" + CompanyDatabase.ConnectionString + "\"", "", out exitCode);

                Assert.Contains("DIALOG: [zenterel] zenterel.exe: | Could not load Installer.dll.", output);
                Assert.Equal(1, exitCode);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
