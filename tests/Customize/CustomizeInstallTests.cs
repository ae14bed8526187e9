using System;
using System.Collections.Generic;
using JalteTix.Logic;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace CustomizeTests
{
    /// <summary>
    /// The customize module's installation (005 Logic.Installer, as its PreInstall/Install run it) on
    /// the company database of the DI stand-in.
    /// </summary>
    [Collection("company")]
    public class CustomizeInstallTests
    {
        private static long Count(string sql)
        {
            return Convert.ToInt64(B1Connector.GetB1Connector().ExecuteScalar(sql));
        }

        private static void PreInstalled()
        {
            SwissAddonFramework.Global.BaseDirectory = CompanyDatabase.AddonFolder;
            if (Count("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'COR_CUSTOM_CONF'") == 0)
            {
                Assert.False(new Installer().PreInstall());
            }
        }

        [Fact]
        public void PreInstallCreatesRuleTablesObjectsAndPermissionsOnce()
        {
            PreInstalled();

            // the DTO tables under the names their classes create, the schema tables and the UDOs over them
            foreach (string table in new[] { "COR_CUSTOM_CONF", "COR_CUSTOM_FUNCB", "COR_CUSTOM_GSCRIPT", "COR_CUSTOM_NEWITEMS",
                "COR_CUSTOM_NEWMENU", "COR_CUSTOM_PLACE", "LANVAVEL_FIELD", "LANVAVEL_USRSET", "COR_CUSTOM_FIELD2", "COR_CUSTOM_FUNCB2",
                "COR_CUSTOM_EFRULE", "COR_CUSTOM_EFCOND", "COR_CUSTOM_RFRULE", "COR_CUSTOM_RFROW", "COR_CUSTOM_RFACT", "COR_CUSTOM_GRID",
                "COR_CUSTOM_GRIDCOL", "COR_CUSTOM_GRIDDESP", "COR_CUSTOM_GRIDEFP", "RENROLOR_CUSTOM_MDM" })
            {
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = '" + table + "'"));
            }
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"CUFD\" WHERE \"TableID\" = '@RENROLOR_CUSTOM_MDM' AND \"AliasID\" = 'ExecTime'"));
            foreach (string udo in new[] { "COR_CUSTOM_FIELD2", "COR_CUSTOM_FUNCB2", "COR_CUSTOM_EFRULE", "COR_CUSTOM_RFRULE", "COR_CUSTOM_GRID", "RENROLOR_CUSTOM_MDM" })
            {
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"OUDO\" WHERE \"Code\" = '" + udo + "'"));
            }
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"UDO1\" WHERE \"Code\" = 'COR_CUSTOM_EFRULE' AND \"TableName\" = 'COR_CUSTOM_EFCOND'"));

            // the permission tree: EVVILIX with its forms node and the permission groups
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"OUPT\" WHERE \"PermId\" = 'EVVILIX'"));
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"OUPT\" WHERE \"PermId\" = 'EVVILIX_FORMS' AND \"ParentID\" = 'EVVILIX'"));
            Assert.Equal(15L, Count("SELECT COUNT(*) FROM \"OUPT\" WHERE \"PermId\" LIKE 'EVVILIX_GRP%'"));

            // the installed version is kept, so the next start installs nothing
            Assert.Equal("4.60.21323", JalteTix.Data.CustomizeConfigDTO.GetVersionNumber());
            long tables = Count("SELECT COUNT(*) FROM \"OUTB\"");
            Assert.False(new Installer().PreInstall());
            Assert.Equal(tables, Count("SELECT COUNT(*) FROM \"OUTB\""));
        }

        [Fact]
        public void FormsPermissionOfAUserDeniedTheCustomizeModuleOnHisFirstLineIsNone()
        {
            PreInstalled();
            // the forms node is made anew for a user whose only right, on his first line, is None on the customize module
            B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"OUPT\" WHERE \"PermId\" = 'EVVILIX_FORMS'");
            B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"USR3\" WHERE \"UserLink\" = 3");
            B1Connector.GetB1Connector().ExecuteNonQuery("INSERT INTO \"USR3\" (\"UserLink\", \"PermId\", \"Permission\") VALUES (3, 'EVVILIX', 'N')");

            UserPermission.SetUserPermission();

            Assert.Equal("N", Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"Permission\" FROM \"USR3\" WHERE \"UserLink\" = 3 AND \"PermId\" = 'EVVILIX_FORMS'")));
            // a user without a right on the module gets full rights on the forms
            Assert.Equal("F", Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"Permission\" FROM \"USR3\" WHERE \"UserLink\" = 2 AND \"PermId\" = 'EVVILIX_FORMS'")));
        }

        [Fact]
        public void OptimizerRuleIsSavedWithItsLinkAndLoadedFromTheRuleTable()
        {
            PreInstalled();
            UtilityDTO rule = new UtilityDTO();
            rule.RuleName = "C1 mail check";
            rule.ExpressionType = JalteTix.Logic.FieldOptimizer.ExpressionType.REGEX;
            rule.FormType = "134";
            rule.ItemUID = "60";
            rule.EventType = SAPbouiCOM.BoEventTypes.et_VALIDATE;
            rule.Expression = "^\\w+@\\w+\\.\\w+$";
            rule.IsActive = true;
            rule.Save();
            Assert.False(string.IsNullOrEmpty(rule.Code));

            // the row is in the table its class creates, its link in the UDO's table
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"Code\" = '" + rule.Code + "' AND \"U_Active\" = 'Y' AND \"U_Type\" = '" + (int)JalteTix.Logic.FieldOptimizer.ExpressionType.REGEX + "'"));
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@COR_CUSTOM_FIELD2\" WHERE \"U_RuleCode\" = '" + rule.Code + "' AND \"U_RuleName\" = 'C1 mail check'"));

            UtilityDTO loaded = UtilityDTO.GetUtilities()[rule.Code];
            Assert.Equal("C1 mail check", loaded.RuleName);
            Assert.Equal(JalteTix.Logic.FieldOptimizer.ExpressionType.REGEX, loaded.ExpressionType);
            Assert.Equal(SAPbouiCOM.BoEventTypes.et_VALIDATE, loaded.EventType);
            Assert.Equal("134", loaded.FormType);
            Assert.True(loaded.IsActive);

            // a deleted rule is no longer loaded and takes its link with it
            loaded.Deleted = true;
            loaded.Save();
            Assert.False(UtilityDTO.GetUtilities().ContainsKey(rule.Code));
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM \"@COR_CUSTOM_FIELD2\" WHERE \"U_RuleCode\" = '" + rule.Code + "'"));
        }

        [Fact]
        public void StartLinksRulesWithoutLinkAndDropsLinksOfDeletedRules()
        {
            PreInstalled();
            UtilityDTO rule = new UtilityDTO();
            rule.RuleName = "C1 unlinked";
            rule.SaveDontCreateLink();
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM \"@COR_CUSTOM_FIELD2\" WHERE \"U_RuleCode\" = '" + rule.Code + "'"));

            // as Run does at every start
            JalteTix.Logic.FieldOptimizer.OptimizerUDOLink.SynchronizeLinks();
            JalteTix.Logic.FieldOptimizer.OptimizerUDOLink.RemoveStaleLinks();
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@COR_CUSTOM_FIELD2\" WHERE \"U_RuleCode\" = '" + rule.Code + "' AND \"U_RuleName\" = 'C1 unlinked'"));

            B1Connector.GetB1Connector().ExecuteNonQuery("UPDATE \"@LANVAVEL_FIELD\" SET \"U_DeletedF\" = 'Y' WHERE \"Code\" = '" + rule.Code + "'");
            JalteTix.Logic.FieldOptimizer.OptimizerUDOLink.SynchronizeLinks();
            JalteTix.Logic.FieldOptimizer.OptimizerUDOLink.RemoveStaleLinks();
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM \"@COR_CUSTOM_FIELD2\" WHERE \"U_RuleCode\" = '" + rule.Code + "'"));
        }

        [Fact]
        public void InstallSavesThePredefinedRulesInactiveOnlyIntoEmptyRuleTables()
        {
            PreInstalled();
            B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@LANVAVEL_FIELD\"");
            B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_FUNCB\"");
            B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_NEWMENU\"");

            new Installer().Install();

            // the company is Swiss (CINF.LawsSet): the default rules without the Brazilian ones
            long optimizer = Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\"");
            Assert.True(optimizer > 10);
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_RuleName\" LIKE '%Brazil%'"));
            Assert.True(Count("SELECT COUNT(*) FROM \"@COR_CUSTOM_FUNCB\"") > 0);
            Assert.True(Count("SELECT COUNT(*) FROM \"@COR_CUSTOM_NEWMENU\"") > 0);
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_Active\" = 'Y'"));

            // the rules are read back through the rule table: the e-mail rule validates the BP's e-mail field
            Dictionary<string, UtilityDTO> rules = UtilityDTO.GetUtilities();
            Assert.Equal(optimizer, (long)rules.Count);
            UtilityDTO email = null;
            foreach (UtilityDTO rule in rules.Values)
            {
                if (rule.RuleName.EndsWith("Validate email address on business partner"))
                    email = rule;
            }
            Assert.NotNull(email);
            Assert.Equal(JalteTix.Logic.FieldOptimizer.ExpressionType.REGEX, email.ExpressionType);
            Assert.Equal("134", email.FormTypeBasis);
            Assert.Equal("60", email.ItemUIDBasis);
            Assert.False(email.IsActive);

            // with rules present a second Install adds none
            new Installer().Install();
            Assert.Equal(optimizer, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\""));
        }
    }
}
