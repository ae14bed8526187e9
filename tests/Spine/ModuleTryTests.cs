using System.IO;
using Xunit;

namespace SpineTests
{
    /// <summary>The module try: zenterel.exe --try ClassName starts a module on the stand-in.</summary>
    [Collection("company")]
    public class ModuleTryTests
    {
        [Fact]
        public void TryStartsTheModuleAndTheUserClicksItsMenu()
        {
            string folder = CompanyDatabase.CopyAddonFolder(true);
            try
            {
                File.Copy(typeof(SpineModule).Assembly.Location, Path.Combine(folder, "SpineModules.dll"));
                int exitCode;
                string output = CompanyDatabase.RunZenterel(folder, "--try SpineTests.SpineModule \"" + CompanyDatabase.ConnectionString + "\"", "menu SPINE_TRY\nquit\n", out exitCode);

                Assert.Contains("makes no licence check", output);
                Assert.Contains("MENU ADDED: SPINE_TRY \"Spine try\" under 43520", output);
                Assert.Contains("STATUS SUCCESS: Spine try clicked by user 1", output);
                Assert.Contains("CLIENT: shutting down", output);
                Assert.Equal(0, exitCode);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
