using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;
using privoRa.Licencing;
using privoRa.Loader;
using privoRa.Loader.Data;
using privoRa.Loader.Module;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using Xunit;

namespace SpineTests
{
    /// <summary>The Loader's rules behind the splash: module scan, tables, activation, licences.</summary>
    [Collection("company")]
    public class LoaderRulesTests
    {
        private static object CallLoader(string method, params object[] args)
        {
            Loader loader = new Loader();
            typeof(Loader).GetField("startupConfiguration", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(loader, StartupConfiguration.StartupConfig);
            try
            {
                return typeof(Loader).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(loader, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        private static void Compile(string folder, string assemblyName, string code)
        {
            CompilerParameters options = new CompilerParameters();
            options.OutputAssembly = Path.Combine(folder, assemblyName + ".dll");
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(options, code);
            Assert.False(results.Errors.HasErrors);
        }

        [Fact]
        public void ScanFindsModuleAndPluginClassesSkipsListedFilesAndKeepsHelpers()
        {
            string folder = Path.Combine(Path.GetTempPath(), "zenterel-scan-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string tests = typeof(SpineModule).Assembly.Location;
                File.Copy(tests, Path.Combine(folder, "SpineModules.dll"));
                File.Copy(tests, Path.Combine(folder, "QWhaleSpine.dll"));
                File.Copy(typeof(Loader).Assembly.Location, Path.Combine(folder, "Loader.dll"));
                Compile(folder, "BarcodeHelperSpine", "public class Barcode { }");
                Compile(folder, "PlainSpine", "public class Plain { }");

                Dictionary<string, List<string>> found = new Dictionary<string, List<string>>();
                CallLoader("FindAssemblies", folder, found);

                Assert.Equal(2, found.Count);
                List<string> types = found[typeof(SpineModule).Assembly.GetName().FullName];
                Assert.Contains("SpineTests.SpineModule", types);
                Assert.Contains("SpineTests.SpinePlugin", types);
                Assert.Contains("SpineTests.SpineAlwaysRunPlugin", types);
                Assert.DoesNotContain("SpineTests.LoaderRulesTests", types);
                Assert.Empty(found[AssemblyName.GetAssemblyName(Path.Combine(folder, "BarcodeHelperSpine.dll")).FullName]);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CoreTablesAreCreatedAndSettingDefaultsWritten()
        {
            CallLoader("CreateInternalTables");
            CallLoader("CreateInternalTables");

            foreach (string table in new string[] { "COR_COR_MODULES", "COR_COR_MODULESUSER", "COR_COR_LICENCE", "COR_COR_SETTINGS", "COR_COR_FS", "SWA_LICENCES", "SWA_MODULES" })
            {
                Assert.Equal(1L, B1Connector.GetB1Connector().ExecuteScalar("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = '" + table + "'"));
            }
            Assert.Equal(8, new SettingsDTO().DAO.GetByWhereClause("WHERE [U_DeletedF]<>'Y'").Count);
            Assert.Equal("30", SettingsDTO.GetValue(SettingsDTO.KEYS.InternetUpdateTimeout));
            Assert.Equal("N", SettingsDTO.GetValue(SettingsDTO.KEYS.ModulesInactiveByDefault));
            Assert.Equal("", SettingsDTO.GetValue(SettingsDTO.KEYS.ProxyAddress));
        }

        [Fact]
        public void LicenceReadFindsTheLoadersLicenceTableAndNoLicence()
        {
            CallLoader("CreateInternalTables");
            TextWriter log = Console.Error;
            StringWriter written = new StringWriter();
            Console.SetError(written);
            try
            {
                LicenceManager.RefreshLicenseList();
            }
            finally
            {
                Console.SetError(log);
            }
            Assert.Empty(LicenceManager.GetLicences());
            Assert.DoesNotContain("Getting licensefile from database", written.ToString());
        }

        private static ModuleUserDTO UserRow(string guid)
        {
            ModuleUserDTO row = new ModuleUserDTO { ModuleGuid = guid, UserId = "1" };
            return (ModuleUserDTO)row.DAO.Search("ModuleGuid", "UserId")[0];
        }

        private static ModuleDTO ModuleRow(string guid)
        {
            return (ModuleDTO)new ModuleDTO { ModuleGuid = guid }.DAO.Search("ModuleGuid")[0];
        }

        [Fact]
        public void NewModuleIsStoredInactiveAndUserRowsDecide()
        {
            new ModuleDTO().DAO.CreateTable();
            new ModuleUserDTO().DAO.CreateTable();
            ModuleConfiguration configuration = new ModuleConfiguration();
            NamedModule module = new NamedModule("SPINE_ACTIVATION");

            Assert.False(configuration.IsActive(module));
            Assert.Equal("Inactive", ModuleRow("SPINE_ACTIVATION").IsActive);
            Assert.Equal(3, new ModuleUserDTO { ModuleGuid = "SPINE_ACTIVATION" }.DAO.Search("ModuleGuid").Count);
            Assert.Equal("Default", UserRow("SPINE_ACTIVATION").IsActive);

            ModuleUserDTO user = UserRow("SPINE_ACTIVATION");
            user.IsActive = "Active";
            user.Save();
            Assert.True(configuration.IsActive(module));

            user.IsActive = "Default";
            user.Save();
            ModuleDTO row = ModuleRow("SPINE_ACTIVATION");
            row.IsActive = "Active";
            row.Save();
            Assert.True(configuration.IsActive(module));

            user.IsActive = "Inactive";
            user.Save();
            Assert.False(configuration.IsActive(module));
        }

        [Fact]
        public void LicenceCheckRefusesWithoutLicence()
        {
            new LicenceDTO().DAO.CreateTable();

            // Without ILicence (as the administration module) there is nothing to check.
            Assert.True((bool)CallLoader("CheckIfModuleIsLicenced", new NamedModule("SPINE_FREE")));

            // No licence row and no licence installed: refused with the Loader's message.
            Exception ex = Assert.ThrowsAny<Exception>(() => CallLoader("CheckIfModuleIsLicenced", new LicencedModule("SPINE_LIC")));
            Assert.Equal("No licence for the module Spine module (1.0) found.", ex.Message);
            Assert.Empty(LicenceManager.GetLicences());

            // A user row with no flag is set to "N" and refused; "N" stays refused.
            LicenceDTO row = new LicenceDTO { ModuleGuid = "SPINE_LIC", UserId = "1", IsLUsed = "" };
            row.Save();
            Assert.False((bool)CallLoader("CheckIfModuleIsLicenced", new LicencedModule("SPINE_LIC")));
            row.Load();
            Assert.Equal("N", row.IsLUsed);
            Assert.False((bool)CallLoader("CheckIfModuleIsLicenced", new LicencedModule("SPINE_LIC")));
        }

        [Fact]
        public void ImportRejectsUnsignedAndWronglySignedLicenceFiles()
        {
            string licence = "<licences><licence><moduleguid>COR_CUSTOMIZE</moduleguid><modulename>Customize</modulename>"
                + "<noflicencedusers>5</noflicencedusers><validuntil>2099-12-31</validuntil><sapkey>0020123456</sapkey></licence>";
            string signature = "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignedInfo>"
                + "<CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\" />"
                + "<SignatureMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#rsa-sha1\" />"
                + "<Reference URI=\"\"><Transforms><Transform Algorithm=\"http://www.w3.org/2000/09/xmldsig#enveloped-signature\" /></Transforms>"
                + "<DigestMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#sha1\" /><DigestValue>" + Convert.ToBase64String(new byte[20]) + "</DigestValue></Reference>"
                + "</SignedInfo><SignatureValue>" + Convert.ToBase64String(new byte[128]) + "</SignatureValue></Signature>";
            TextWriter console = Console.Out;
            StringWriter shown = new StringWriter();
            Console.SetOut(shown);
            try
            {
                Assert.False(LicenceManager.ImportLicenceFile(licence + "</licences>"));
                Assert.False(LicenceManager.ImportLicenceFile(licence + signature + "</licences>"));
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("MESSAGEBOX: License signature is missing. License not installed. [1:OK]", shown.ToString());
            Assert.Contains("MESSAGEBOX: License signature is wrong. License not installed. [1:OK]", shown.ToString());
        }
    }
}
