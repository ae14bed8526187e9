using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using privoRa.Loader.Data;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace AdminTests
{
    /// <summary>
    /// The administration module (001) tried from its start on the host stand-in:
    /// zenterel.exe --try privoRa.Administration.Administration, acted on through standard input.
    /// </summary>
    [Collection("company")]
    public class AdministrationTests
    {
        private const string Module = "privoRa.Administration.Administration";

        /// <summary>A copy of the add-on folder with the module's PririNix files and the Loader's tables.</summary>
        private static string Prepare()
        {
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            new ModuleDTO().DAO.CreateTable();
            new ModuleUserDTO().DAO.CreateTable();
            new LicenceDTO().DAO.CreateTable();
            new SettingsDTO().DAO.CreateTable();
            SettingsDTO.SetDefaultValues();
            string folder = CompanyDatabase.CopyAddonFolder(true);
            string source = Path.Combine(CompanyDatabase.AddonFolder, "PririNix");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(folder, "PririNix", file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return folder;
        }

        /// <summary>The address of a port that is free now, for the service stand-in.</summary>
        private static string FreeAddress()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://localhost:" + port + "/";
        }

        private static string Try(string folder, string input)
        {
            int exitCode;
            string output = CompanyDatabase.RunZenterel(folder, "--try " + Module + " \"" + CompanyDatabase.ConnectionString + "\"", input + "quit\n", out exitCode);
            Assert.Equal(0, exitCode);
            return output;
        }

        [Fact]
        public void StartCreatesThePermissionForBothFormsAndOpensNoWizardOnHana()
        {
            string folder = Prepare();
            try
            {
                string output = Try(folder, "");

                Assert.Contains("TRY: PreInstall zenterel administration -> False", output);
                Assert.Contains("TRY: Run done", output);
                Assert.Equal(2L, B1Connector.GetB1Connector().ExecuteScalar("SELECT COUNT(*) FROM \"UPT1\" WHERE \"PermId\" = 'SWA_ADM' AND \"FormId\" IN ('COR_COR_Admin', 'COR_WIZ')"));
                // IsFirstInstallation runs SQL Server syntax only; on HANA it answers false.
                Assert.DoesNotContain("type=COR_WIZ", output);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AdministrationFormRefusesAnUnsignedLicenceFile()
        {
            string folder = Prepare();
            try
            {
                string licence = Path.Combine(folder, "unsigned.xml");
                File.WriteAllText(licence, "<licences><licence><moduleguid>IXBEREL</moduleguid><noflicencedusers>5</noflicencedusers></licence></licences>");

                string output = Try(folder, "menu PririNix\nset COR_COR_Admin TXT_LIC \"" + licence + "\"\npress COR_COR_Admin BTN_IMP\nanswer 1\n");

                Assert.Contains("type=COR_COR_Admin title=\"zenterel administration\"", output);
                Assert.Contains("item TXT_1 edit \"30\"", output);
                Assert.Contains("MESSAGEBOX: License signature is missing. License not installed.", output);
                Assert.DoesNotContain("Licence installed.", output);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AdministrationFormSwitchesAModuleOffAndSavesTheSettings()
        {
            string folder = Prepare();
            try
            {
                // the module try registers the modules it starts (an accounting try may have stored IXBEREL inactive)
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_COR_MODULES\" WHERE \"U_ModuleGuid\" = 'IXBEREL'");
                new ModuleDTO { ModuleGuid = "IXBEREL", ProductName = "zenterel accounting", IsActive = "Active" }.Save();

                string output = Try(folder, "menu PririNix\ncell COR_COR_Admin GRID_MOD \"is active\" 0\nset COR_COR_Admin TXT_1 45\npress COR_COR_Admin BTN_SAVE\n");

                Assert.Contains("STATUS SUCCESS: IXBEREL: Inactive", output);
                Assert.Equal("Inactive", B1Connector.GetB1Connector().ExecuteScalar("SELECT \"U_IsActive\" FROM \"@COR_COR_MODULES\" WHERE \"U_ModuleGuid\" = 'IXBEREL'"));
                Assert.Equal("45", SettingsDTO.GetValue(SettingsDTO.KEYS.InternetUpdateTimeout));
            }
            finally
            {
                SettingsDTO.SetValue(SettingsDTO.KEYS.InternetUpdateTimeout, "30");
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void WizardGoesForthAndBackKeepsTheInstallTypeAndTurnsFeaturesIntoModules()
        {
            string folder = Prepare();
            try
            {
                string output = Try(folder,
                    "menu COR_Wiz\npress COR_WIZ BTN_1\n" +            // step 0 -> 1
                    "press COR_WIZ CB_1\npress COR_WIZ BTN_1\n" +       // productive -> step 2
                    "press COR_WIZ BTN_1\npress COR_WIZ BTN_2\n" +      // step 3 and back to step 2
                    "press COR_WIZ BTN_1\n" +                           // step 2 -> 3
                    "cell COR_WIZ GRID_1 \"is active\" 0\ncell COR_WIZ GRID_1 \"is active\" 3\n" +
                    "press COR_WIZ BTN_1\nforms\n");                    // step 3 -> 4

                Assert.Contains("STEP 1 of 6", output);
                // Step 2 comes twice (the second time back from step 3), both times for the productive choice of step 1.
                Assert.Equal(2, Count(output, "item LBL_2 static \"Import your licence file.\""));
                Assert.Contains("STEP 3 of 6", output);
                // Ticked features: "enterprise search" (row 0) and "designer" (row 3) preselect their modules.
                Assert.Contains("Y | enterprise search |", output);
                Assert.Contains("Y | designer |", output);
                Assert.Contains("N | accounting |", output);
                Assert.Contains("N | customize |", output);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TrialLicenceRequestIsRefusedByTheLicenceService()
        {
            string folder = Prepare();
            string address = FreeAddress();
            System.Net.HttpListener services = PririNixServices.Services.Start(address);
            try
            {
                // The licence service's address is the setting PririNix.Zalrotra2.Service of the program's config.
                string config = Path.Combine(folder, "ModuleTry.exe.config");
                File.WriteAllText(config, File.ReadAllText(config).Replace("<configuration>",
                    "<configuration><appSettings><add key=\"PririNix.Zalrotra2.Service\" value=\"" + address + "Zalrotra2/Service.asmx\" /></appSettings>"));
                string output = Try(folder, "menu COR_Wiz\npress COR_WIZ BTN_1\npress COR_WIZ BTN_1\npress COR_WIZ BTN_IMP\nanswer 1\n");

                Assert.Contains("item LBL_2 static \"Request trial licences for this system.\"", output);
                Assert.Contains("MESSAGEBOX: The licence could not be installed: The licence service grants no licence to this system.", output);
            }
            finally
            {
                services.Close();
                Directory.Delete(folder, true);
            }
        }

        private static int Count(string text, string part)
        {
            int n = 0;
            for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1))
            {
                n++;
            }
            return n;
        }
    }
}
