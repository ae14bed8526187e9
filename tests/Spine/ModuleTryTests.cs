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
