using System.IO;
using System.Linq;
using Xunit;

namespace SpineTests
{
    /// <summary>The module try: ModuleTry.exe ClassName starts a module on the stand-in.</summary>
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

        [Fact]
        public void ManyLinesTypedAtOnceRunInTheOrderTyped()
        {
            string[] lines = Enumerable.Range(1, 40).Select(i => "line" + i).ToArray();
            int exitCode;
            // "file" with no file dialog open holds the reading for its wait (10 s), so the lines after it are typed
            // while the client runs, as a user types them.
            string output = CompanyDatabase.RunZenterel(CompanyDatabase.AddonFolder, "--try privoRa.Administration.Administration \"" + CompanyDatabase.ConnectionString + "\"", "file none\n" + string.Join("\n", lines) + "\nquit\n", out exitCode);

            string[] run = output.Split('\n').Where(l => l.StartsWith("ERROR: unknown command ")).Select(l => l.Split(' ')[3]).ToArray();
            Assert.Equal(lines, run);
            Assert.Equal(0, exitCode);
        }
    }
}
