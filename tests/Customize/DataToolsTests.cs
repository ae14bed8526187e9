using System;
using System.Collections.Generic;
using System.IO;
using JalteTix.Logic;
using JalteTix.Logic.CustomDLL;
using JalteTix.Logic.EasyFunction;
using JalteTix.Logic.GridHandler;
using JalteTix.Logic.ImportExport;
using JalteTix.Logic.RowFunction;
using SpineTests;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using Xunit;

namespace CustomizeTests
{
    /// <summary>
    /// The customize module's data tools (005): rules exported to a .cocu file and imported back through the
    /// import form, .cocu files imported at the start, rules of modules that are not loaded switched off, rule search.
    /// </summary>
    [Collection("company")]
    public class DataToolsTests
    {
        private static long Count(string sql)
        {
            return Convert.ToInt64(B1Connector.GetB1Connector().ExecuteScalar(sql));
        }

        private static void PreInstalled()
        {
            SwissAddonFramework.Global.BaseDirectory = CompanyDatabase.AddonFolder;
            // The customize module runs behind the designer module, whose tables exist first.
            if (Count("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'TALLANIX_PARAM'") == 0)
            {
                rensaFen.Install.MainClass.AddTablesAndUDOs();
            }
            if (Count("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'COR_CUSTOM_CONF'") == 0)
            {
                new Installer().PreInstall();
                BrilaNix.Setup.Instance.PreInstall();
            }
        }

        private static SAPbouiCOM.Form NewestForm(string type)
        {
            SAPbouiCOM.Forms forms = B1Connector.GetB1Connector().Application.Forms;
            SAPbouiCOM.Form found = null;
            for (int i = 0; i < forms.Count; i++)
            {
                if (forms.Item(i).TypeEx == type)
                    found = forms.Item(i);
            }
            return found;
        }

        private static UtilityDTO SaveRule(string name, string dependency, bool active)
        {
            UtilityDTO rule = new UtilityDTO();
            rule.RuleName = name;
            rule.ExpressionType = JalteTix.Logic.FieldOptimizer.ExpressionType.REGEX;
            rule.FormType = "134";
            rule.ItemUID = "60";
            rule.EventType = SAPbouiCOM.BoEventTypes.et_VALIDATE;
            rule.Expression = "^C3[0-9]+$";
            rule.Dependency = dependency;
            rule.RuleId = dependency == null ? null : name;
            rule.IsActive = active;
            rule.Save();
            return rule;
        }

        private static string ExportFile(params ILogicDTO[] rules)
        {
            string path = Path.Combine(Path.GetTempPath(), "c3-" + Guid.NewGuid().ToString("N") + ".cocu");
            Assert.True(Export.Write(new List<ILogicDTO>(rules), new List<EasyFunctionRule>(), new List<RowFunctionRule>(),
                new List<BrilaNix.Logic.ImportExport.Config>(), new List<UDT>(), new List<GridConfig>(), path));
            return path;
        }

        private static long LiveRules(string name)
        {
            return Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_RuleName\" = '" + name + "' AND COALESCE(\"U_DeletedF\",'') <> 'Y'");
        }

        [Fact]
        public void ExportedRuleIsImportedBackThroughTheImportForm()
        {
            PreInstalled();
            UtilityDTO rule = SaveRule("C3 exported rule", null, true);
            string path = ExportFile(rule);
            Assert.Contains("<LANVAVEL_FIELD ", File.ReadAllText(path));
            rule.Delete();
            Assert.Equal(0L, LiveRules("C3 exported rule"));

            JalteTix.View.ImportForm.GetImportForm();
            SAPbouiCOM.StandIn.Dispatch("set", new[] { "COR_CUSTOM_IM", "T_PATH", path });
            SAPbouiCOM.StandIn.Dispatch("press", new[] { "COR_CUSTOM_IM", "B_SHOW" });
            SAPbouiCOM.StandIn.Dispatch("press", new[] { "COR_CUSTOM_IM", "1" });

            Assert.Equal(1L, LiveRules("C3 exported rule"));
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_RuleName\" = 'C3 exported rule' AND COALESCE(\"U_DeletedF\",'') <> 'Y' AND \"U_Expression\" = '^C3[0-9]+$'"));
        }

        [Fact]
        public void DeleteConfirmedOnTheFirstOfTwoDeleteFormsTakesItsOwnTicks()
        {
            PreInstalled();
            NewMenuDTO menu = new NewMenuDTO();
            menu.Description = "C3 kept menu";
            menu.MenuName = "C3 kept menu";
            menu.MenuUID = "C3_NM_KEPT";
            menu.Parent = "43523";
            menu.Save();
            JalteTix.View.ImportForm.GetImportForm();
            SAPbouiCOM.StandIn.Dispatch("press", new[] { "COR_CUSTOM_IM", "B_DELETE" });
            SAPbouiCOM.Form first = NewestForm("COR_CUSTOM_DR");
            SAPbouiCOM.StandIn.Dispatch("press", new[] { "COR_CUSTOM_IM", "B_DELETE" });
            SAPbouiCOM.Form second = NewestForm("COR_CUSTOM_DR");
            // the menus are ticked on the second form; the first, with nothing ticked, is confirmed (answer 1: Yes)
            SAPbouiCOM.StandIn.Dispatch("press", new[] { second.UniqueID, "CHB_NM" });
            ((System.Collections.Concurrent.BlockingCollection<int>)typeof(SAPbouiCOM.StandIn).GetField("answers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Add(1);
            SAPbouiCOM.StandIn.Dispatch("press", new[] { first.UniqueID, "B_DEL" });

            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@COR_CUSTOM_NEWMENU\" WHERE \"U_MenuName\" = 'C3 kept menu' AND COALESCE(\"U_DeletedF\",'') <> 'Y'"));
            Assert.Equal(second.UniqueID, NewestForm("COR_CUSTOM_DR").UniqueID);
            SAPbouiCOM.StandIn.Dispatch("close", new[] { second.UniqueID });
            SAPbouiCOM.StandIn.Dispatch("close", new[] { "COR_CUSTOM_IM" });
            menu.Deleted = true;
            menu.Save();
        }

        [Fact]
        public void CocuFileInTheCocuFolderIsImportedAtStartAndMovedToBackup()
        {
            PreInstalled();
            UtilityDTO rule = SaveRule("C3 cocu rule", "C3_MODULE", true);
            string exported = ExportFile(rule);
            rule.Delete();
            string folder = Path.Combine(CompanyDatabase.AddonFolder, "EvviLix", "COCU");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "c3.cocu");
            File.Copy(exported, file, true);
            try
            {
                CocuLoader.ImportCocuFiles();

                Assert.Equal(1L, LiveRules("C3 cocu rule"));
                // its module is not loaded: stored without asking, switched off
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_RuleName\" = 'C3 cocu rule' AND COALESCE(\"U_DeletedF\",'') <> 'Y' AND \"U_Active\" = 'N'"));
                Assert.False(File.Exists(file));
                Assert.True(File.Exists(Path.Combine(folder, "Backup", "C3 cocu rule_C3_MODULE_C3 cocu rule.cocu")));
            }
            finally
            {
                File.Delete(file);
                if (Directory.Exists(Path.Combine(folder, "Backup")))
                    Directory.Delete(Path.Combine(folder, "Backup"), true);
            }
        }

        [Fact]
        public void ActiveRuleOfAModuleThatIsNotLoadedIsSwitchedOff()
        {
            PreInstalled();
            SwissAddonFramework.Global.LoadedModules["C3_LOADED"] = new SwissAddonFramework.Global.ModuleInfo { ModuleGuid = "C3_LOADED" };
            SaveRule("C3 rule of a missing module", "C3_MISSING", true);
            SaveRule("C3 rule of a loaded module", "C3_LOADED", true);

            DependencyChecker.DisableRulesWithoutLoadedDependencies();

            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_RuleName\" = 'C3 rule of a missing module' AND \"U_Active\" = 'N'"));
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_RuleName\" = 'C3 rule of a loaded module' AND \"U_Active\" = 'Y'"));
        }

        [Fact]
        public void MandatoryFieldWizardSavesItsRuleForTheClickedField()
        {
            PreInstalled();
            SAPbouiCOM.StandIn.Dispatch("open", new[] { "134", "5=C1000" });
            SAPbouiCOM.Form clientForm = NewestForm("134");

            new JalteTix.Logic.Wizards.MandatoryFieldWizard().AddRule(clientForm.UniqueID, "5", "", 0);
            SAPbouiCOM.StandIn.Dispatch("press", new[] { "RENROLOR_PARAM", "BU1" });

            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_RuleName\" = 'WIZARD: Mandatory field (Field:5 Form:134)' AND \"U_FormTypeBasis\" = '134' AND \"U_ItemUIDBasis\" = '5' AND \"U_Active\" = 'Y' AND COALESCE(\"U_DeletedF\",'') <> 'Y'"));
        }

        [Fact]
        public void MandatoryFieldWizardOnAMatrixComboTakesTheClickedRowAndTheDefaultButtonAndTogglesOff()
        {
            PreInstalled();
            string uid = SwissAddonFramework.Utils.UniqueStringGenerator.Next();
            string batch = "<Application><forms><action type=\"add\"><form FormType=\"C3MAN\" uid=\"" + uid + "\" title=\"\" default_button=\"BT\">"
                + "<items><action type=\"add\"><item uid=\"BT\" type=\"4\"/><item uid=\"M\" type=\"127\"><specific><columns><action type=\"add\">"
                + "<column uid=\"C\" type=\"113\"><ValidValues><action type=\"add\"><ValidValue value=\"A\" description=\"a\"/><ValidValue value=\"B.1\" description=\"b\"/></action></ValidValues></column>"
                + "</action></columns></specific></item></action></items></form></action></forms></Application>";
            B1Connector.GetB1Connector().Application.LoadBatchActions(ref batch);
            SAPbouiCOM.Form form = B1Connector.GetB1Connector().Application.Forms.Item(uid);
            SAPbouiCOM.Matrix matrix = (SAPbouiCOM.Matrix)form.Items.Item("M").Specific;
            matrix.AddRow(2);
            ((SAPbouiCOM.ComboBox)matrix.Columns.Item("C").Cells.Item(1).Specific).Select("A", SAPbouiCOM.BoSearchKey.psk_ByValue);
            ((SAPbouiCOM.ComboBox)matrix.Columns.Item("C").Cells.Item(2).Specific).Select("B.1", SAPbouiCOM.BoSearchKey.psk_ByValue);
            try
            {
                // the right click on the combo cell of row 2 (matrix rows count from 1): its value is forbidden before
                // the form's default button
                new JalteTix.Logic.Wizards.MandatoryFieldWizard().AddRule(uid, "M", "C", 2);
                SAPbouiCOM.StandIn.Dispatch("press", new[] { "RENROLOR_PARAM", "BU1" });
                Assert.Equal("BT|^(?(?=^B\\.1$)|.*)$|Y", Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"U_ItemUID\" || '|' || \"U_Expression\" || '|' || \"U_Active\" FROM \"@LANVAVEL_FIELD\" WHERE \"U_FormTypeBasis\" = 'C3MAN'")));

                // the same pick again switches that rule off
                new JalteTix.Logic.Wizards.MandatoryFieldWizard().AddRule(uid, "M", "C", 2);
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_FormTypeBasis\" = 'C3MAN'"));
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_FormTypeBasis\" = 'C3MAN' AND \"U_Active\" = 'N'"));
            }
            finally
            {
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@LANVAVEL_FIELD\" WHERE \"U_FormTypeBasis\" = 'C3MAN'");
                form.Close();
            }
        }

        private static JalteTix.Logic.MasterDataManagement.MasterDataManagementConfig BatchOfPartners(string query)
        {
            JalteTix.Logic.MasterDataManagement.MasterDataManagementConfig config = new JalteTix.Logic.MasterDataManagement.MasterDataManagementConfig();
            config.ObjectType = "2";
            config.DSType = "T";
            config.QueryText = query;
            config.PKColumn = "CardCode";
            config.RollBackOnError = "Y";
            config.DataXml = "<Data Name=\"$[$G_PRES.NewName]\" Currency=\"$[$G_PRES.NewCur]\" P3=\"Y\" />";
            return config;
        }

        [Fact]
        public void BatchUpdatesBusinessPartnersInOneTransactionAndRollsBackOnAFailingRow()
        {
            PreInstalled();
            // two partners of this test only, so the demo partners stay as they are
            B1Connector.GetB1Connector().ExecuteNonQuery("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"Currency\") VALUES ('C3BP1', 'One', 'C', 'CHF'), ('C3BP2', 'Two', 'S', 'CHF')");
            try
            {
                List<string> results = new List<string>();

                // a row that fails (a currency code longer than the column) takes back the rows before it
                JalteTix.Logic.MasterDataManagement.IBatchUpdater failing = JalteTix.Logic.MasterDataManagement.BatchUpdaterFactory.CreateBatchUpdater(BatchOfPartners(
                    "SELECT \"CardCode\", 'C3 ' || \"CardName\" AS \"NewName\", CASE WHEN \"CardCode\" = 'C3BP2' THEN 'TOOLONG' ELSE 'EUR' END AS \"NewCur\" FROM \"OCRD\" WHERE \"CardCode\" IN ('C3BP1', 'C3BP2') ORDER BY \"CardCode\""));
                failing.RowProcessed += r => results.Add(r.Key + (r.Success ? " ok" : " failed"));
                failing.ProcessBatch();
                Assert.Equal(new[] { "C3BP1 ok", "C3BP2 failed" }, results.ToArray());
                Assert.Equal(0L, Count("SELECT COUNT(*) FROM \"OCRD\" WHERE \"CardName\" LIKE 'C3 %'"));

                JalteTix.Logic.MasterDataManagement.BatchUpdaterFactory.CreateBatchUpdater(BatchOfPartners(
                    "SELECT \"CardCode\", 'C3 ' || \"CardName\" AS \"NewName\", 'EUR' AS \"NewCur\" FROM \"OCRD\" WHERE \"CardCode\" IN ('C3BP1', 'C3BP2')")).ProcessBatch();
                Assert.Equal(2L, Count("SELECT COUNT(*) FROM \"OCRD\" WHERE \"CardName\" LIKE 'C3 %' AND \"Currency\" = 'EUR' AND \"QryGroup3\" = 'Y'"));
            }
            finally
            {
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"OCRD\" WHERE \"CardCode\" IN ('C3BP1', 'C3BP2')");
            }
        }

        [Fact]
        public void RuleSearchFindsRulesByText()
        {
            PreInstalled();
            SaveRule("C3 searchable rule", null, true);
            new JalteTix.View.RuleSearchForm().Show();

            SAPbouiCOM.StandIn.Dispatch("set", new[] { "COR_CUSTOM_SEARCH", "T_SEARCH", "searchable" });
            SAPbouiCOM.StandIn.Dispatch("press", new[] { "COR_CUSTOM_SEARCH", "B_SEARCH" });

            SAPbouiCOM.Form form = NewestForm("COR_CUSTOM_SEARCH");
            SAPbouiCOM.DataTable rows = ((SAPbouiCOM.Grid)form.Items.Item("G_RULES").Specific).DataTable;
            string found = rows.SerializeAsXML(SAPbouiCOM.BoDataTableXmlSelect.dxs_DataOnly);
            Assert.True(found.Contains("C3 searchable rule"), found);
            form.Close();
        }
    }
}
