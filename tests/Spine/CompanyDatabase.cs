using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Npgsql;
using SwissAddonFramework;
using Xunit;

namespace SpineTests
{
    /// <summary>
    /// A fresh company database (zenterel_test, from stubs/company.sql) on the local server that
    /// the framework connects to; the tests of the collection share it and run one after another.
    /// </summary>
    public class CompanyDatabase
    {
        public const string Server = "Host=127.0.0.1;Port=5432;Username=zenterel;Password=zenterel";
        // ZENTEREL_TEST_DB names another database, so that two test runs on one server keep apart.
        public static readonly string Name = Environment.GetEnvironmentVariable("ZENTEREL_TEST_DB") ?? "zenterel_test";
        public static readonly string ConnectionString = Server + ";Database=" + Name;

        public CompanyDatabase()
        {
            NpgsqlConnection.ClearAllPools();
            using (NpgsqlConnection con = new NpgsqlConnection(Server + ";Database=postgres"))
            {
                con.Open();
                new NpgsqlCommand("DROP DATABASE IF EXISTS " + Name, con).ExecuteNonQuery();
                new NpgsqlCommand("CREATE DATABASE " + Name, con).ExecuteNonQuery();
            }
            using (NpgsqlConnection con = new NpgsqlConnection(ConnectionString))
            {
                con.Open();
                new NpgsqlCommand(File.ReadAllText(Path.Combine(RepoRoot, "stubs", "company.sql")), con).ExecuteNonQuery();
            }
            B1Connector.ConnectionString = ConnectionString;
        }

        /// <summary>The folder of the built add-on (bin/), one above the tests.</summary>
        public static string AddonFolder
        {
            get { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(CompanyDatabase).Assembly.Location), "..")); }
        }

        public static string RepoRoot
        {
            get { return Path.GetFullPath(Path.Combine(AddonFolder, "..")); }
        }

        /// <summary>
        /// Runs zenterel.exe of the folder under Mono with the lines as the user's input; as start.sh, "--try CLASSES
        /// CONNECTION" runs the module try (ModuleTry.exe CLASSES CONNECTION) instead.
        /// </summary>
        public static string RunZenterel(string folder, string arguments, string input, out int exitCode)
        {
            return RunZenterel(folder, arguments, delegate(TextWriter user, Func<string> output) { user.Write(input); }, out exitCode);
        }

        /// <summary>
        /// As above, the user typing while the client runs: user gets the client's input and what it has printed so far;
        /// standard input is closed when it returns.
        /// </summary>
        public static string RunZenterel(string folder, string arguments, Action<TextWriter, Func<string>> user, out int exitCode)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", arguments.StartsWith("--try ") ? "ModuleTry.exe " + arguments.Substring(6) : "zenterel.exe " + arguments);
            psi.WorkingDirectory = folder;
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            // the add-on's own ODBC connections go through the stand-in HANA ODBC driver, as start.sh sets it
            psi.EnvironmentVariables["ZENTEREL_ODBC_DRIVER"] = Path.Combine(folder, "libhanaodbc.so");
            // the client started here opens its own main window (the one of the tests' client is not its)
            psi.EnvironmentVariables.Remove("ZENTEREL_CLIENT_MDI");
            using (Process p = Process.Start(psi))
            {
                StringBuilder output = new StringBuilder();
                p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                p.ErrorDataReceived += delegate { };
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                user(p.StandardInput, delegate { lock (output) return output.ToString(); });
                p.StandardInput.Close();
                if (!p.WaitForExit(120000))
                {
                    p.Kill();
                    lock (output) throw new TimeoutException(psi.Arguments + " did not end: " + output);
                }
                p.WaitForExit();
                exitCode = p.ExitCode;
                lock (output) return output.ToString();
            }
        }

        /// <summary>A copy of the add-on folder (bin/) with the test classes beside it.</summary>
        public static string CopyAddonFolder(bool withInstaller)
        {
            string dir = Path.Combine(Path.GetTempPath(), "zenterel-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(AddonFolder))
            {
                if (withInstaller || Path.GetFileName(file) != "Installer.dll")
                {
                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
                }
            }
            return dir;
        }

        /// <summary>
        /// A copy of the add-on folder with the designer's run-time files (and those of the parts' folders named, as
        /// "005_JalteTix/EvviLix") as their projects ship them beside it.
        /// </summary>
        public static string CopyAddonFolderWithDesignerFiles(params string[] runTimeFolders)
        {
            string folder = CopyAddonFolder(true);
            foreach (string part in new[] { "016_rensaFen/TALLANIX" }.Concat(runTimeFolders))
            {
                string source = Path.Combine(RepoRoot, part);
                foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(folder, Path.GetFileName(part), file.Substring(source.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
            }
            return folder;
        }
    }

    [CollectionDefinition("company")]
    public class CompanyCollection : ICollectionFixture<CompanyDatabase>
    {
    }
}
