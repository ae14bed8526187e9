using System;
using System.IO;
using System.Linq;
using System.Reflection;
using privoRa.Loader.Module;
using COR_Customize_Start = JalteTix.COR_Customize_Start;
using Global = SwissAddonFramework.Global;
using JalteTix.Logic;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace CustomizeTests
{
    /// <summary>
    /// The customize module's start (COR_Customize_Start through PreInstall, Install, CreateMenu and Run, as the
    /// Loader runs a module behind its licence check) and its main menu entries opening their forms on the stand-in.
    /// </summary>
    [Collection("company")]
    public class CustomizeStartTests
    {
        private const string Designer = "Swiss Layout Designer";
        private static bool started;

        private static SAPbouiCOM.Application App
        {
            get { return B1Connector.GetB1Connector().Application; }
        }

        private static long Count(string sql)
        {
            return Convert.ToInt64(B1Connector.GetB1Connector().ExecuteScalar(sql));
        }

        /// <summary>The module started once, with the designer module loaded before it as the Loader loads every module first.</summary>
        private static void Started()
        {
            Global.BaseDirectory = CompanyDatabase.AddonFolder;
            if (started)
            {
                return;
            }
            B1Connector.GetB1Connector();
            // the designer module (016) from the add-on folder, as the Loader finds it, and its PreInstall (its tables)
            IModule designer = (IModule)Assembly.LoadFrom(Path.Combine(CompanyDatabase.AddonFolder, "TALLANIX_Layouter.dll")).CreateInstance("rensaFen.RensaFen");
            Global.LoadedModules[designer.ModuleGuid] = new Global.ModuleInfo { ModuleGuid = designer.ModuleGuid };
            designer.PreInstall();
            COR_Customize_Start module = new COR_Customize_Start();
            Assert.False(module.PreInstall());
            module.Install();
            module.CreateMenu(null);
            module.Run();
            // Run started the master data scheduler (a timer of one to two minutes): stopped, so that no batch runs
            // in the middle of the other tests of the process
            ((System.Timers.Timer)typeof(JalteTix.Logic.MasterDataManagement.Scheduler).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(JalteTix.Logic.MasterDataManagement.Scheduler.Instance)).Stop();
            started = true;
        }

        /// <summary>The newest open form of the type.</summary>
        private static SAPbouiCOM.Form NewestForm(string type)
        {
            SAPbouiCOM.Form result = null;
            for (int i = 0; i < App.Forms.Count; i++)
            {
                if (App.Forms.Item(i).TypeEx == type)
                {
                    result = App.Forms.Item(i);
                }
            }
            return result;
        }

        [Fact]
        public void StartInstallsTheModuleAddsItsMenusAndRuns()
        {
            Started();

            // PreInstall: the rule tables and the UDT handler's (007) configuration tables
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'LANVAVEL_FIELD'"));
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'COR_CUSTOM_UDTCONF'"));
            // Install: the predefined rules
            Assert.True(Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\"") > 0);
            // CreateMenu: the main menu, the right-click entries and the UDT handler's entry
            Assert.True(App.Menus.Item("43523").SubMenus.Exists("COR_CUS_M1"));
            Assert.True(App.Menus.Item("COR_CUS_M1").SubMenus.Exists("COR_CUS_FO"));
            Assert.True(App.Menus.Item("1280").SubMenus.Exists("COR_CUS_RWF"));
            Assert.True(App.Menus.Item("COR_CUS_RWF").SubMenus.Exists("COR_CUS_RMAN"));
            Assert.True(App.Menus.Item("COR_CUS_M1").SubMenus.Exists("COR_UDT_CF"));
            // Run: every optimizer rule is linked to its UDO record
            Assert.Equal(Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE COALESCE(\"U_DeletedF\", 'N') <> 'Y'"),
                Count("SELECT COUNT(*) FROM \"@COR_CUSTOM_FIELD2\""));
        }

        [Fact]
        public void WithoutTheDesignerModuleTheModuleSwitchesItselfOff()
        {
            Global.BaseDirectory = CompanyDatabase.AddonFolder;
            Global.ModuleInfo designer;
            bool loaded = Global.LoadedModules.TryGetValue(Designer, out designer);
            Global.LoadedModules.Remove(Designer);
            try
            {
                COR_Customize_Start module = new COR_Customize_Start();
                Assert.False(module.PreInstall());
                long menus = App.Menus.Count;
                module.CreateMenu(null);
                Assert.Equal(menus, App.Menus.Count);
            }
            finally
            {
                if (loaded)
                {
                    Global.LoadedModules[Designer] = designer;
                }
            }
        }

        [Theory]
        [InlineData("COR_CUS_FO", "COR_CUSTOM_FO")]         // rule list (grid over the rule table)
        [InlineData("COR_CUS_FO2", "COR_CUSTOM_FO2")]       // rule record form
        [InlineData("COR_CUS_EF", "COR_CUSTOM_EFRULE")]     // rule with condition lines (matrix)
        [InlineData("COR_CUS_EC", "COR_CUSTOM_EC")]         // global code (bound to user data sources)
        [InlineData("COR_CUS_GRD", "COR_CUSTOM_GRID")]      // grid configuration (folders, matrices)
        public void MenuEntryOpensItsForm(string menu, string formType)
        {
            Started();

            App.ActivateMenuItem(menu);

            SAPbouiCOM.Form form = NewestForm(formType);
            Assert.NotNull(form);
            Assert.True(form.Visible);
            if (menu == "COR_CUS_FO")
            {
                // the grid lists the rules of the table, one row each
                SAPbouiCOM.Grid grid = (SAPbouiCOM.Grid)form.Items.Item("Grid").Specific;
                Assert.Equal(Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE COALESCE(\"U_DeletedF\", 'N') <> 'Y'"), (long)grid.Rows.Count);
            }
            if (menu == "COR_CUS_EC")
            {
                // the C# global code is shown first
                Assert.Equal("0", ((SAPbouiCOM.ComboBox)form.Items.Item("CB_CTYPE").Specific).Value);
            }
            // closed as the user does: Cancel where the form has it (a rule form in Add mode refuses a bare close)
            for (int i = 0; i < form.Items.Count; i++)
            {
                if (form.Items.Item(i).UniqueID == "2")
                {
                    SAPbouiCOM.StandIn.Dispatch("press", new[] { form.UniqueID, "2" });
                    break;
                }
            }
            if (NewestForm(formType) == form)
            {
                form.Close();
            }
            Assert.Null(NewestForm(formType));
        }

        [Fact]
        public void RuleListSavesTheUsersChangesOnUpdate()
        {
            Started();
            App.ActivateMenuItem("COR_CUS_FO");
            SAPbouiCOM.Form form = NewestForm("COR_CUSTOM_FO");
            SAPbouiCOM.Grid grid = (SAPbouiCOM.Grid)form.Items.Item("Grid").Specific;
            string code = Convert.ToString(grid.DataTable.GetValue("Code", 0));
            string active = Convert.ToString(grid.DataTable.GetValue("Active", 0)) == "Y" ? "N" : "Y";

            // the user renames the rule, ticks its Active box and presses Update
            SAPbouiCOM.StandIn.Dispatch("cell", new[] { form.UniqueID, "Grid", "RuleName", "0", "renamed by the user" });
            SAPbouiCOM.StandIn.Dispatch("cell", new[] { form.UniqueID, "Grid", "Active", "0", active });
            SAPbouiCOM.StandIn.Dispatch("press", new[] { form.UniqueID, "1" });

            Assert.Equal("renamed by the user", Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"U_RuleName\" FROM \"@LANVAVEL_FIELD\" WHERE \"Code\" = '" + code + "'")));
            Assert.Equal(active, Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"U_Active\" FROM \"@LANVAVEL_FIELD\" WHERE \"Code\" = '" + code + "'")));
            form.Close();
        }

        [Fact]
        public void EnableWizardTogglesTheUsersWizardFlag()
        {
            Started();
            string flag = "SELECT \"U_EnableWizardF\" FROM \"@LANVAVEL_USRSET\" WHERE \"U_UserCode\" = '" + B1Connector.GetB1Connector().UserId + "'";

            App.ActivateMenuItem("COR_CUS_EW");
            string first = Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar(flag));
            App.ActivateMenuItem("COR_CUS_EW");
            string second = Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar(flag));

            Assert.Contains(first, new[] { "Y", "N" });
            Assert.NotEqual(first, second);
            Assert.Equal(second == "Y" ? "Disable Wizard" : "Enable Wizard", App.Menus.Item("COR_CUS_EW").String);
        }

        [Fact]
        public void PermissionGroupsOfTheUserGrantARule()
        {
            Global.BaseDirectory = CompanyDatabase.AddonFolder;
            int user = B1Connector.GetB1Connector().UserId;
            B1Connector.GetB1Connector().ExecuteNonQuery("UPDATE \"OUSR\" SET \"SUPERUSER\" = 'N' WHERE \"USERID\" = " + user);
            B1Connector.GetB1Connector().ExecuteNonQuery("INSERT INTO \"USR3\" (\"UserLink\", \"PermId\", \"Permission\") VALUES (" + user + ", 'EVVILIX_GRP2', 'F')");
            B1Connector.GetB1Connector().ExecuteNonQuery("INSERT INTO \"USR3\" (\"UserLink\", \"PermId\", \"Permission\") VALUES (" + user + ", 'EVVILIX_GRP3', 'R')");
            try
            {
                // one '1'/'0' per group: the rule is granted to the groups at the positions holding '1'
                Assert.True(Constants.CheckPermission("010000000000000"));
                Assert.False(Constants.CheckPermission("100000000000000"));
                // a read right is no grant
                Assert.False(Constants.CheckPermission("001000000000000"));
                // a rule without permission is everyone's
                Assert.True(Constants.CheckPermission(""));
            }
            finally
            {
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"USR3\" WHERE \"UserLink\" = " + user + " AND \"PermId\" IN ('EVVILIX_GRP2', 'EVVILIX_GRP3')");
                B1Connector.GetB1Connector().ExecuteNonQuery("UPDATE \"OUSR\" SET \"SUPERUSER\" = 'Y' WHERE \"USERID\" = " + user);
            }
            // a super user passes every rule
            Assert.True(Constants.CheckPermission("100000000000000"));
        }

        /// <summary>The user picks an entry of the form wizard's context menu (the right click on FORM ITEM, or on the form).</summary>
        private static void Wizard(string menu, params string[] rightClick)
        {
            JalteTix.Data.UserSettingsDTO.GetUserSettings(B1Connector.GetB1Connector().UserId.ToString()).EnableWizard = true;
            SAPbouiCOM.StandIn.Dispatch("rightclick", rightClick);
            App.ActivateMenuItem(menu);
        }

        private static void Act(string command, params string[] args)
        {
            SAPbouiCOM.StandIn.Dispatch(command, args);
        }

        private static bool HasItem(SAPbouiCOM.Form form, string uid)
        {
            for (int i = 0; i < form.Items.Count; i++)
            {
                if (form.Items.Item(i).UniqueID == uid)
                {
                    return true;
                }
            }
            return false;
        }

        [Fact]
        public void UserFieldOfTheSideFormIsAddedToTheFormByTheAdvancedWizardAndRemovedAgain()
        {
            Started();
            string rules = "SELECT COUNT(*) FROM \"@COR_CUSTOM_NEWITEMS\" WHERE \"U_FormType\" = '134' AND \"U_Source\" = 'OCRD' AND \"U_Alias\" = 'U_Region' AND \"U_DeletedF\" <> 'Y'";
            long before = Count(rules);
            Act("open", "134", "5=C1000", "7=Name");
            // View > User-Defined Fields: the side form of the business partner's user fields
            App.ActivateMenuItem("6913");
            SAPbouiCOM.Form side = NewestForm("-134");
            Assert.Equal(NewestForm("134").UniqueID, side.UDFFormUID);

            // "Add new UDF (Advanced)": the reference item and the position typed into the parameter form
            Wizard("COR_CUS_NITA", side.UniqueID, "U_Region");
            Act("set", "RENROLOR_PARAM", "IT_1", "7");
            Act("select", "RENROLOR_PARAM", "IT_2", "1");
            Act("press", "RENROLOR_PARAM", "BU1");
            Assert.Equal(before + 1, Count(rules));
            string item = Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT MAX(\"U_ItemUID\") FROM \"@COR_CUSTOM_NEWITEMS\" WHERE \"U_RefItem\" = '7' AND \"U_DeletedF\" <> 'Y'"));
            // the form opened again from its menu shows the field below item 7
            Assert.True(HasItem(NewestForm("134"), item));

            // "Remove UDF" on the new field
            Wizard("COR_CUS_NIT", NewestForm("134").UniqueID, item);
            Assert.Equal(before, Count(rules));
            Assert.False(HasItem(NewestForm("134"), item));
            NewestForm("134").Close();
        }

        /// <summary>The new empty item wizard on the newest form 134, its parameter form filled in (reference item 7); the rule's code.</summary>
        private static string EmptyItem(string description, string type, string position)
        {
            new JalteTix.Logic.Wizards.NewEmptyItemWizard().AddRule(NewestForm("134").UniqueID, "");
            Act("set", "RENROLOR_PARAM", "IT_0", description);
            Act("select", "RENROLOR_PARAM", "IT_1", type);
            Act("set", "RENROLOR_PARAM", "IT_2", "7");
            Act("select", "RENROLOR_PARAM", "IT_3", position);
            Act("press", "RENROLOR_PARAM", "BU1");
            return Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"Code\" FROM \"@COR_CUSTOM_NEWITEMS\" WHERE \"U_Description\" = '" + description + "' AND \"U_DeletedF\" <> 'Y'"));
        }

        [Fact]
        public void EmptyItemIsAddedAsTheTypeChosenInTheParameterForm()
        {
            Started();
            Act("open", "134", "5=C1000", "7=Name");
            // a check box below item 7, then a text field above it: two items of their own
            string[] codes = { EmptyItem("Approved", "2", "1"), EmptyItem("Checked", "0", "0") };
            string[] items = codes.Select(code => Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"U_ItemUID\" FROM \"@COR_CUSTOM_NEWITEMS\" WHERE \"Code\" = '" + code + "'"))).ToArray();
            try
            {
                // the form opened again from its menu shows both
                SAPbouiCOM.Items onForm = NewestForm("134").Items;
                Assert.Equal(SAPbouiCOM.BoFormItemTypes.it_CHECK_BOX, onForm.Item(items[0]).Type);
                Assert.True(onForm.Item(items[0]).Top > onForm.Item("7").Top);
                Assert.Equal(SAPbouiCOM.BoFormItemTypes.it_EDIT, onForm.Item(items[1]).Type);
                Assert.True(onForm.Item(items[1]).Top < onForm.Item("7").Top);
            }
            finally
            {
                foreach (string code in codes)
                {
                    new JalteTix.Logic.Wizards.NewItemWizard2().DeleteRule(NewestForm("134").UniqueID, code);
                }
                NewestForm("134").Close();
            }
        }

        [Fact]
        public void UserFieldOfTheSideFormIsAddedBelowTheLabelClickedOnTheForm()
        {
            Started();
            Act("open", "134", "5=C1000", "7=Name");
            // the form's label of field 7
            NewestForm("134").Items.Add("L7", SAPbouiCOM.BoFormItemTypes.it_STATIC);
            App.ActivateMenuItem("6913");

            // "Add new UDF": the field is placed below the label the user clicks next
            Wizard("COR_CUS_NIT", NewestForm("-134").UniqueID, "U_Region");
            Act("press", NewestForm("134").UniqueID, "L7");
            string code = Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"Code\" FROM \"@COR_CUSTOM_NEWITEMS\" WHERE \"U_FormType\" = '134' AND \"U_Alias\" = 'U_Region' AND \"U_RefItem\" = 'L7' AND \"U_Top\" = '+H' AND \"U_DeletedF\" <> 'Y'"));
            Assert.NotEqual("", code);
            new JalteTix.Logic.Wizards.NewItemWizard2().DeleteRule(NewestForm("134").UniqueID, code);
            NewestForm("134").Close();
        }

        [Fact]
        public void HiddenFieldIsShownAgainByShowAllOfTheContextMenu()
        {
            Started();
            Act("open", "134", "5=C1000", "7=Name");
            SAPbouiCOM.Form form = NewestForm("134");
            Wizard("COR_CUS_RINV", form.UniqueID, "7");
            Assert.False(form.Items.Item("7").Visible);

            // the context menu lists the hidden fields under "Show Invisible Fields", "Show all" first
            Wizard("COR_CUS_SALL", form.UniqueID, "5");
            Assert.True(form.Items.Item("7").Visible);
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM \"@COR_CUSTOM_PLACE\" WHERE \"U_FormType\" = '134' AND \"U_ItemUID\" = '7' AND \"U_Active\" = 'Y' AND \"U_DeletedF\" <> 'Y'"));
            Assert.False(App.Menus.Exists("COR_CUS_SALL"));
            form.Close();
        }

        [Fact]
        public void HiddenFieldFollowsItsOwnRuleAndItsLabelKeepsItsMove()
        {
            Started();
            Act("open", "134", "5=C1000", "9=X");
            SAPbouiCOM.Form form = NewestForm("134");
            // the field's label, moved by a rule of its own, and its linked button
            form.Items.Add("L9", SAPbouiCOM.BoFormItemTypes.it_STATIC).LinkTo = "9";
            form.Items.Add("B9", SAPbouiCOM.BoFormItemTypes.it_LINKED_BUTTON).LinkTo = "9";
            PlacementDTO move = new PlacementDTO();
            move.RuleName = "C49 move label";
            move.FormType = "134";
            move.ItemUID = "L9";
            move.Left = "300";
            move.From_pane = "0";
            move.To_pane = "0";
            move.IsActive = true;
            move.Save();
            string hidden = "SELECT COUNT(*) FROM \"@COR_CUSTOM_PLACE\" WHERE \"U_FormType\" = '134' AND \"U_From_pane\" = '42' AND \"U_Active\" = 'Y' AND \"U_DeletedF\" <> 'Y' AND \"U_ItemUID\" = ";
            try
            {
                // the linked button hidden first, on its own
                Wizard("COR_CUS_RINV", form.UniqueID, "B9");
                Assert.Equal(1L, Count(hidden + "'B9'"));

                // the field hidden, and its label with it (Yes)
                Wizard("COR_CUS_RINV", form.UniqueID, "9");
                Assert.Equal(1L, Count(hidden + "'9'"));
                Assert.False(form.Items.Item("9").Visible);
                Assert.Equal(1L, Count(hidden + "'L9'"));
                Assert.False(form.Items.Item("L9").Visible);
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@COR_CUSTOM_PLACE\" WHERE \"U_RuleName\" = 'C49 move label' AND \"U_From_pane\" = '0' AND \"U_Active\" = 'Y'"));
            }
            finally
            {
                B1Connector.GetB1Connector().ExecuteNonQuery("UPDATE \"@COR_CUSTOM_PLACE\" SET \"U_DeletedF\" = 'Y' WHERE \"U_FormType\" = '134' AND \"U_ItemUID\" IN ('9', 'L9', 'B9')");
                JalteTix.View.PlacementForm2.RefreshUserRules(PlacementDTO.GetPlacements());
                form.Close();
            }
        }

        [Theory]
        // a query in the database's own quotes; a query that sorts already, written in lower case
        [InlineData("SELECT \"CardCode\", \"CardName\" FROM \"OCRD\"")]
        [InlineData("SELECT [CardCode], [CardName] FROM [OCRD] order by [CardName]")]
        public void ChooseFromListAddedToAFieldListsTheRowsOfItsQuery(string query)
        {
            Started();
            Act("open", "134", "5=C1000");
            Wizard("COR_CUS_NCFL", NewestForm("134").UniqueID, "5");
            Act("set", "RENROLOR_PARAM", "IT_0", query);
            Act("set", "RENROLOR_PARAM", "IT_1", "CardCode");
            Act("press", "RENROLOR_PARAM", "BU1");

            // the form opened again from its menu: a value that names no single partner opens the list
            SAPbouiCOM.Form form = NewestForm("134");
            Act("set", form.UniqueID, "5", "C");
            SAPbouiCOM.Form list = NewestForm("SAF_CFL");
            Assert.NotNull(list);
            Assert.Equal(Count("SELECT COUNT(*) FROM \"OCRD\" WHERE \"CardCode\" LIKE 'C%'"), (long)((SAPbouiCOM.Grid)list.Items.Item("G_CFL").Specific).DataTable.Rows.Count);
            Act("press", list.UniqueID, "2");

            // "Remove CFL" on the field
            Wizard("COR_CUS_NCFL", form.UniqueID, "5");
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_FormType\" = '134' AND \"U_EventType\" = '16' AND \"U_Expression\" LIKE '%string itemUID = \"5\";%' AND \"U_DeletedF\" <> 'Y'"));
            form.Close();
        }

        [Fact]
        public void FieldIsMovedBelowTheClickedItemAndSetBack()
        {
            Started();
            string rule = "SELECT COUNT(*) FROM \"@COR_CUSTOM_PLACE\" WHERE \"U_FormType\" = '134' AND \"U_ItemUID\" = '5' AND \"U_RefItem\" = '9' AND \"U_DeletedF\" <> 'Y'";
            Act("open", "134", "5=C1000", "9=X");
            Wizard("COR_CUS_MF", NewestForm("134").UniqueID, "5");
            Act("press", NewestForm("134").UniqueID, "9");
            Assert.Equal(1L, Count(rule));

            // "Set field back" on the moved field
            Wizard("COR_CUS_MF", NewestForm("134").UniqueID, "5");
            Assert.Equal(0L, Count(rule));
            NewestForm("134").Close();
        }

        [Fact]
        public void ValidationOfTheContextMenuSavesAnEasyFunctionRuleAndItsOptimizerRule()
        {
            Started();
            Act("open", "134", "5=C1000");
            Wizard("COR_CUS_VAL", NewestForm("134").UniqueID, "5");
            SAPbouiCOM.Form editor = NewestForm("COR_CUSTOM_EFRULE");
            Assert.Equal("134|5", ((SAPbouiCOM.EditText)editor.Items.Item("T_VFIELD").Specific).Value);
            Act("set", editor.UniqueID, "T_RULENAME", "C33_validation");
            Act("set", editor.UniqueID, "T_QUERY", "SELECT 1 FROM DUMMY");
            Act("press", editor.UniqueID, "1");

            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@COR_CUSTOM_EFRULE\" WHERE \"U_RuleName\" = 'C33_validation' AND \"U_Query\" = 'SELECT 1 FROM DUMMY'"));
            // the field's validation (event 10) runs the rule
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_EasyFunctionRule\" = 'C33_validation' AND \"U_FormType\" = '134' AND \"U_ItemUID\" = '5' AND \"U_EventType\" = '10' AND \"U_Active\" = 'Y'"));
            // after the add the client shows the form empty again, which the editor waits for (on a thread of its
            // own) before it closes itself
            for (int i = 0; i < 50 && !editor.Closed; i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.True(editor.Closed);
            NewestForm("134").Close();
        }

        /// <summary>The row of a popup in the client's Main Menu window (F_1, tree 6), as it lists the menu now.</summary>
        private static int MainMenuRow(string text)
        {
            Act("rightclick", "F_1", "6", "53", "1");
            SAPbouiCOM.Matrix tree = (SAPbouiCOM.Matrix)App.Forms.Item("F_1").Items.Item("6").Specific;
            for (int row = 1; row <= tree.RowCount; row++)
            {
                if (((SAPbouiCOM.EditText)tree.Columns.Item("53").Cells.Item(row).Specific).Value == text)
                {
                    return row;
                }
            }
            return -1;
        }

        [Fact]
        public void MenuEntryAndUserQueryAreAddedUnderTheMainMenuPopupRightClicked()
        {
            Started();
            string row = MainMenuRow("Add-Ons").ToString();
            Wizard("COR_CUS_NMN", "F_1", "6", "53", row);
            Act("set", "RENROLOR_WIZ_NMU", "T_DESC", "C33 notes");
            Act("set", "RENROLOR_WIZ_NMU", "T_PATH", "/bin/true");
            Act("press", "RENROLOR_WIZ_NMU", "1");
            string menu = Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"U_MenuUID\" FROM \"@COR_CUSTOM_NEWMENU\" WHERE \"U_MenuName\" = 'C33 notes' AND \"U_Parent\" = '43523' AND \"U_DeletedF\" <> 'Y'"));
            Assert.Equal("C33 notes", App.Menus.Item("43523").SubMenus.Item(menu).String);

            B1Connector.GetB1Connector().ExecuteNonQuery("INSERT INTO \"OUQR\" (\"IntrnalKey\", \"QCategory\", \"QName\", \"QString\") VALUES (9333, 1, 'C33 partners', 'SELECT 1 FROM DUMMY')");
            try
            {
                Wizard("COR_CUS_UQR", "F_1", "6", "53", row);
                SAPbouiCOM.Form wizard = NewestForm("COR_WIZ_AUQ");
                SAPbouiCOM.DataTable queries = ((SAPbouiCOM.Grid)wizard.Items.Item("G_QRY").Specific).DataTable;
                int query = 0;
                while (Convert.ToString(queries.GetValue("QName", query)) != "C33 partners")
                {
                    query++;
                }
                Act("cell", wizard.UniqueID, "G_QRY", "Selected", query.ToString(), "Y");
                Act("press", wizard.UniqueID, "1");
                menu = Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"U_MenuUID\" FROM \"@COR_CUSTOM_NEWMENU\" WHERE \"U_MenuName\" = 'C33 partners' AND \"U_Parent\" = '43523' AND \"U_DeletedF\" <> 'Y'"));
                Assert.Equal("C33 partners", App.Menus.Item("43523").SubMenus.Item(menu).String);
            }
            finally
            {
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9333");
            }
        }

        [Fact]
        public void NewOptimizerRuleOfTheContextMenuIsForTheRightClickedForm()
        {
            Started();
            Act("open", "134", "5=C1000");
            Wizard("COR_CUS_NOPT", NewestForm("134").UniqueID, "5");
            SAPbouiCOM.Form editor = NewestForm("COR_CUSTOM_FO2");
            Assert.Equal("134", ((SAPbouiCOM.EditText)editor.Items.Item("T_FTYPE").Specific).Value);
            // a check of field 5 (regular expression on validate), saved with its link record
            Act("set", editor.UniqueID, "T_RULENAME", "C33 digits");
            Act("select", editor.UniqueID, "C_RULETYPE", "20");
            Act("select", editor.UniqueID, "C_EVTTYPE", "10");
            Act("set", editor.UniqueID, "T_ITEMUID", "5");
            Act("select", editor.UniqueID, "C_FORMMODE", "127");
            Act("select", editor.UniqueID, "C_ACTION", "0");
            Act("set", editor.UniqueID, "T_EXPR", "^[0-9]+$");
            // the client shows the form empty after the add; the editor (on a thread of its own) brings the new rule back:
            // the form is in OK mode once the record is found, and the editor fills its fields when the record's load is done
            System.Threading.ManualResetEvent loaded = new System.Threading.ManualResetEvent(false);
            SAPbouiCOM._IApplicationEvents_FormDataEventEventHandler load = delegate(ref SAPbouiCOM.BusinessObjectInfo info, out bool bubble)
            {
                bubble = true;
                if (info.FormUID == editor.UniqueID && info.EventType == SAPbouiCOM.BoEventTypes.et_FORM_DATA_LOAD && !info.BeforeAction)
                {
                    loaded.Set();
                }
            };
            App.FormDataEvent += load;
            Act("press", editor.UniqueID, "1");
            bool back = loaded.WaitOne(5000);
            App.FormDataEvent -= load;
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" T0 JOIN \"@COR_CUSTOM_FIELD2\" T1 ON T1.\"U_RuleCode\" = T0.\"Code\" WHERE T0.\"U_RuleName\" = 'C33 digits' AND T0.\"U_FormType\" = '134' AND T0.\"U_ItemUID\" = '5' AND T0.\"U_Expression\" = '^[0-9]+$'"));
            Assert.True(back);
            Assert.Equal("C33 digits", ((SAPbouiCOM.EditText)editor.Items.Item("T_RULENAME").Specific).Value);
            // its editor button opens the regular expression editor on the rule's expression; the edited one is saved by Update
            Act("press", editor.UniqueID, "B_EDITOR");
            SAPbouiCOM.Form regex = NewestForm("RENROLOR_CUSTOM_REGEX");
            Assert.Equal("^[0-9]+$", ((SAPbouiCOM.EditText)regex.Items.Item("T_EXPR").Specific).Value);
            Act("set", regex.UniqueID, "T_EXPR", "^[0-9]{5}$");
            Act("press", regex.UniqueID, "B_OK");
            Act("press", editor.UniqueID, "1");
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_RuleName\" = 'C33 digits' AND \"U_Expression\" = '^[0-9]{5}$'"));
            editor.Close();
            NewestForm("134").Close();
        }

        [Fact]
        public void NewFunctionButtonRuleAfterOneOfAnEasyFunctionIsLinkedToNone()
        {
            Started();
            FunctionButtonDTO rule = new FunctionButtonDTO();
            rule.FunctionName = "C6 easy button";
            rule.Type = JalteTix.Logic.FunctionButton.FunctionType.EASYFUNCTION;
            rule.EasyFunctionRule = "C6 easy rule";
            rule.FormType = "134";
            rule.Save();
            App.ActivateMenuItem("COR_CUS_FB2");
            SAPbouiCOM.Form editor = NewestForm("COR_CUSTOM_FB2");
            try
            {
                // the user finds the rule, which shows its easy function, then starts a new rule
                App.ActivateMenuItem("1281");
                Act("set", editor.UniqueID, "T_RULENAME", "C6 easy button");
                Act("press", editor.UniqueID, "1");
                Assert.Equal("C6 easy rule", ((SAPbouiCOM.EditText)editor.Items.Item("T_EFRULE").Specific).Value);
                App.ActivateMenuItem("1282");
                Assert.Equal("", ((SAPbouiCOM.EditText)editor.Items.Item("T_EFRULE").Specific).Value);
            }
            finally
            {
                editor.Close();
                rule.Deleted = true;
                rule.Save();
            }
        }

        [Fact]
        public void FunctionButtonRuleKeepsItsPermissionsWhenItIsUpdated()
        {
            Started();
            FunctionButtonDTO rule = new FunctionButtonDTO();
            rule.FunctionName = "A5 button";
            rule.Description = "A5 button";
            rule.Type = JalteTix.Logic.FunctionButton.FunctionType.SHELL;
            rule.FormType = "134";
            rule.Function = "echo 1";
            rule.Permission = "101111111111111";
            rule.Save();
            App.ActivateMenuItem("COR_CUS_FB2");
            SAPbouiCOM.Form editor = NewestForm("COR_CUSTOM_FB2");
            try
            {
                // the user finds the rule, edits its command in the code editor and saves it by Update
                App.ActivateMenuItem("1281");
                Act("set", editor.UniqueID, "T_RULENAME", "A5 button");
                Act("press", editor.UniqueID, "1");
                Act("press", editor.UniqueID, "B_EDITOR");
                TypeInCodeEditor("echo 2");
                Act("press", editor.UniqueID, "1");
                Assert.Equal("echo 2", Scalar("SELECT \"U_Function\" FROM \"@COR_CUSTOM_FUNCB\" WHERE \"Code\" = '" + rule.Code + "'"));
                Assert.Equal("101111111111111", Scalar("SELECT \"U_Permission\" FROM \"@COR_CUSTOM_FUNCB\" WHERE \"Code\" = '" + rule.Code + "'"));
            }
            finally
            {
                CloseCodeEditors();
                editor.Close();
                rule.Deleted = true;
                rule.Save();
            }
        }

        [Fact]
        public void FunctionButtonRuleOfAModuleNotLoadedIsNotTickedActive()
        {
            Started();
            // an inactive rule of a module that is not loaded (as a rule file brings it), with its link, whose key is not the rule's code
            FunctionButtonDTO rule = new FunctionButtonDTO();
            rule.Code = "90000040";
            rule.FunctionName = "A40 button";
            rule.Description = "A40 button";
            rule.Type = JalteTix.Logic.FunctionButton.FunctionType.SHELL;
            rule.FormType = "134";
            rule.Dependency = "A40 module";
            rule.SaveDontCreateLink();
            B1Connector.GetB1Connector().ExecuteNonQuery("INSERT INTO \"@COR_CUSTOM_FUNCB2\" (\"Code\", \"Name\", \"U_RuleCode\", \"U_RuleName\") VALUES ('90000041', '90000041', '90000040', 'A40 button')");
            JalteTix.View.FunctionButtonForm2 rules = new JalteTix.View.FunctionButtonForm2();
            rules.Show(JalteTix.Logic.FunctionButton.FunctionButtonUDOLink.GetByRuleCode("90000040"));
            SAPbouiCOM.Form editor = NewestForm("COR_CUSTOM_FB2");
            try
            {
                // the permission form's OK puts the form in Update mode, then the user ticks the rule active
                rules.PermissionUpdate("", "111111111111111");
                Assert.Contains("a dependent module has not been loaded: A40 module", Shown(() => Act("press", editor.UniqueID, "C_ACTIVE")));
                Assert.False(((SAPbouiCOM.CheckBox)editor.Items.Item("C_ACTIVE").Specific).Checked);
            }
            finally
            {
                editor.Close();
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_FUNCB2\" WHERE \"U_RuleName\" = 'A40 button'");
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_FUNCB\" WHERE \"U_FunctionName\" = 'A40 button'");
            }
        }

        /// <summary>In the permission form of the rule's editor (its authorization link) the user unticks group 2 and presses OK.</summary>
        private static void UntickSecondGroup(SAPbouiCOM.Form editor)
        {
            Act("press", editor.UniqueID, "B_AUTH");
            SAPbouiCOM.Form permissions = NewestForm("COR_CUSTOM_PERM");
            Act("cell", permissions.UniqueID, "Grid", "Permission", "1", "N");
            Act("press", permissions.UniqueID, "1");
            Act("close", permissions.UniqueID);
        }

        [Fact]
        public void NewFunctionButtonRuleIsAddedWithThePermissionsSetWhileItIsMade()
        {
            Started();
            App.ActivateMenuItem("COR_CUS_FB2");
            SAPbouiCOM.Form editor = NewestForm("COR_CUSTOM_FB2");
            try
            {
                Act("set", editor.UniqueID, "T_RULENAME", "A27 button");
                Act("set", editor.UniqueID, "T_DESCR", "A27 button");
                Act("select", editor.UniqueID, "C_RULETYPE", "10");
                Act("set", editor.UniqueID, "T_FORMTYPE", "134");
                UntickSecondGroup(editor);
                Act("press", editor.UniqueID, "1");
                Assert.Equal("101111111111111", Scalar("SELECT \"U_Permission\" FROM \"@COR_CUSTOM_FUNCB\" WHERE \"U_FunctionName\" = 'A27 button'"));
                // the editor (on a thread of its own) brings the new rule back
                for (int i = 0; i < 50 && editor.Mode != SAPbouiCOM.BoFormMode.fm_OK_MODE; i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            finally
            {
                editor.Close();
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_FUNCB2\" WHERE \"U_RuleCode\" IN (SELECT \"Code\" FROM \"@COR_CUSTOM_FUNCB\" WHERE \"U_FunctionName\" = 'A27 button')");
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_FUNCB\" WHERE \"U_FunctionName\" = 'A27 button'");
            }
        }

        [Fact]
        public void OptimizerRuleOfAModuleNotLoadedIsNotTickedActive()
        {
            Started();
            // an inactive rule of a module that is not loaded (as a rule file brings it), with its link, whose key is not the rule's code
            UtilityDTO rule = new UtilityDTO();
            rule.Code = "90000040";
            rule.RuleName = "A40 digits";
            rule.ExpressionType = JalteTix.Logic.FieldOptimizer.ExpressionType.REGEX;
            rule.EventType = SAPbouiCOM.BoEventTypes.et_VALIDATE;
            rule.FormType = "134";
            rule.ItemUID = "5";
            rule.FormMode = SwissAddonFramework.UI.Components.ModeComponent.FormModes.All;
            rule.Expression = "^[0-9]+$";
            rule.Dependency = "A40 module";
            rule.SaveDontCreateLink();
            B1Connector.GetB1Connector().ExecuteNonQuery("INSERT INTO \"@COR_CUSTOM_FIELD2\" (\"Code\", \"Name\", \"U_RuleCode\", \"U_RuleName\") VALUES ('90000041', '90000041', '90000040', 'A40 digits')");
            App.ActivateMenuItem("COR_CUS_FO2");
            SAPbouiCOM.Form editor = NewestForm("COR_CUSTOM_FO2");
            try
            {
                App.ActivateMenuItem("1281");
                Act("set", editor.UniqueID, "T_RULENAME", "A40 digits");
                Act("press", editor.UniqueID, "1");
                // the user edits the rule's expression, which puts the form in Update mode, then ticks it active
                Act("press", editor.UniqueID, "B_EDITOR");
                SAPbouiCOM.Form regex = NewestForm("RENROLOR_CUSTOM_REGEX");
                Act("set", regex.UniqueID, "T_EXPR", "^[0-9]{5}$");
                Act("press", regex.UniqueID, "B_OK");
                Assert.Contains("a dependent module has not been loaded: A40 module", Shown(() => Act("press", editor.UniqueID, "C_ACTIVE")));
                Assert.False(((SAPbouiCOM.CheckBox)editor.Items.Item("C_ACTIVE").Specific).Checked);
            }
            finally
            {
                editor.Close();
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_FIELD2\" WHERE \"U_RuleName\" = 'A40 digits'");
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@LANVAVEL_FIELD\" WHERE \"U_RuleName\" = 'A40 digits'");
            }
        }

        [Fact]
        public void PermissionFormOpensAgainAfterItsFormCouldNotBeMade()
        {
            Started();
            App.ActivateMenuItem("COR_CUS_FO2");
            SAPbouiCOM.Form editor = NewestForm("COR_CUSTOM_FO2");
            string xml = Path.Combine(CompanyDatabase.AddonFolder, "EvviLix", "XML", "Permissions.xml");
            File.Move(xml, xml + ".away");
            try
            {
                Act("press", editor.UniqueID, "B_AUTH");
            }
            finally
            {
                File.Move(xml + ".away", xml);
            }
            Assert.Null(NewestForm("COR_CUSTOM_PERM"));
            // with its form file back, the next click opens it
            Act("press", editor.UniqueID, "B_AUTH");
            SAPbouiCOM.Form permissions = NewestForm("COR_CUSTOM_PERM");
            Assert.NotNull(permissions);
            Act("close", permissions.UniqueID);
            editor.Close();
        }

        [Fact]
        public void PermissionFormShowsARuleNameWithAnAmpersand()
        {
            Started();
            App.ActivateMenuItem("COR_CUS_FO2");
            SAPbouiCOM.Form editor = NewestForm("COR_CUSTOM_FO2");
            Act("set", editor.UniqueID, "T_RULENAME", "Price & discount");
            Act("press", editor.UniqueID, "B_AUTH");
            SAPbouiCOM.Form permissions = NewestForm("COR_CUSTOM_PERM");
            Assert.NotNull(permissions);
            Assert.Equal("Permissions Price & discount", permissions.Title);
            Act("close", permissions.UniqueID);
            editor.Close();
        }

        [Fact]
        public void PermissionFormListsTheGroupsInOrder()
        {
            Started();
            App.ActivateMenuItem("COR_CUS_FO2");
            SAPbouiCOM.Form editor = NewestForm("COR_CUSTOM_FO2");
            Act("press", editor.UniqueID, "B_AUTH");
            SAPbouiCOM.Form permissions = NewestForm("COR_CUSTOM_PERM");
            // the ticks are read back by row: row 0 is group 1, row 14 group 15
            SAPbouiCOM.DataTable rows = ((SAPbouiCOM.Grid)permissions.Items.Item("Grid").Specific).DataTable;
            string[] groups = Enumerable.Range(0, rows.Rows.Count).Select(i => Convert.ToString(rows.GetValue("Group", i))).ToArray();
            Act("close", permissions.UniqueID);
            editor.Close();
            Assert.Equal(Enumerable.Range(1, 15).Select(i => "Group " + i), groups);
        }
            /// <summary>What the client shows (the stand-in's lines) while the user acts.</summary>
        private static string Shown(Action act)
        {
            TextWriter saved = Console.Out;
            StringWriter lines = new StringWriter();
            Console.SetOut(lines);
            try
            {
                act();
            }
            finally
            {
                Console.SetOut(saved);
            }
            return lines.ToString();
        }

        private static string Scalar(string sql)
        {
            return Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar(sql));
        }

        /// <summary>The code editor window the add-on opened last (on its own thread): the user types the text and saves it.</summary>
        private static void TypeInCodeEditor(string text)
        {
            SwissAddonFramework.UI.Components.Windows.SAPDotNetFormsManager windows = SwissAddonFramework.UI.Components.Windows.SAPDotNetFormsManager.GetManager();
            JalteTix.View.CodeEditor editor = null;
            for (int i = 0; i < 100 && (editor == null || !editor.IsHandleCreated); i++)
            {
                System.Threading.Thread.Sleep(100);
                editor = (JalteTix.View.CodeEditor)windows.CurrentForms.LastOrDefault(w => w is JalteTix.View.CodeEditor);
            }
            Assert.NotNull(editor);
            editor.Invoke(new Action(() =>
            {
                Control(editor, "SyntaxEdit").Text = text;
                ((System.Windows.Forms.ToolStrip)Control(editor, "ToolStrip")).Items["tsSave"].PerformClick();
            }));
        }

        /// <summary>The first control of the window of the type (by its name).</summary>
        private static System.Windows.Forms.Control Control(System.Windows.Forms.Control parent, string typeName)
        {
            foreach (System.Windows.Forms.Control c in parent.Controls)
            {
                System.Windows.Forms.Control found = c.GetType().Name == typeName ? c : Control(c, typeName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static void CloseCodeEditors()
        {
            SwissAddonFramework.UI.Components.Windows.SAPDotNetFormsManager windows = SwissAddonFramework.UI.Components.Windows.SAPDotNetFormsManager.GetManager();
            foreach (System.Windows.Forms.Form window in windows.CurrentForms.Where(w => w is JalteTix.View.CodeEditor))
            {
                window.BeginInvoke(new Action(window.Close));
            }
            for (int i = 0; i < 50 && windows.CurrentForms.Any(w => w is JalteTix.View.CodeEditor); i++)
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        [Fact]
        public void EasyFunctionCommandsTypedInTheEditorAreSavedAsOneCommandPerLine()
        {
            Started();
            App.ActivateMenuItem("COR_CUS_EF");
            SAPbouiCOM.Form form = NewestForm("COR_CUSTOM_EFRULE");
            try
            {
                Act("set", form.UniqueID, "T_RULENAME", "C24EF");
                Act("set", form.UniqueID, "T_QUERY", "SELECT 'c1' FROM DUMMY");
                App.ActivateMenuItem("1292");
                Act("cell", form.UniqueID, "M_COND", "Name", "1", "c1");
                Act("cell", form.UniqueID, "M_COND", "Rule", "1", "-1");
                // the condition's commands, two lines typed in the code editor and saved
                Act("link", form.UniqueID, "M_COND", "Expr", "1");
                TypeInCodeEditor("StatusBarSuccess(\"one\")\nStatusBarSuccess(\"two\")");
                Act("press", form.UniqueID, "1");

                JalteTix.Logic.EasyFunction.EasyFunctionRule rule = JalteTix.Logic.EasyFunction.EasyFunctionRule.GetByName("C24EF");
                Assert.Equal(2, rule.Conditions["c1"].CreateCommands(null).Count);
            }
            finally
            {
                CloseCodeEditors();
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_EFCOND\" WHERE \"Code\" IN (SELECT \"Code\" FROM \"@COR_CUSTOM_EFRULE\" WHERE \"U_RuleName\" = 'C24EF')");
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_EFRULE\" WHERE \"U_RuleName\" = 'C24EF'");
                if (NewestForm("COR_CUSTOM_EFRULE") != null)
                {
                    Act("press", NewestForm("COR_CUSTOM_EFRULE").UniqueID, "2");
                }
            }
        }

        [Fact]
        public void RowFunctionIsSavedWithItsConditionAndEndResultRows()
        {
            Started();
            App.ActivateMenuItem("COR_CUS_RF");
            SAPbouiCOM.Form form = NewestForm("COR_CUSTOM_RFRULE");
            try
            {
                Act("set", form.UniqueID, "T_RULENAME", "C24RF");
                Act("set", form.UniqueID, "T_QUERY", "SELECT 'A' FROM DUMMY");
                Act("set", form.UniqueID, "T_MXID", "38");
                Act("press", form.UniqueID, "F2");
                App.ActivateMenuItem("1292");
                Act("cell", form.UniqueID, "M_ROW", "Name", "1", "A");
                Act("cell", form.UniqueID, "M_ROW", "ParamName", "1", "P1");
                Act("press", form.UniqueID, "F3");
                App.ActivateMenuItem("1292");
                Act("press", form.UniqueID, "1");

                string code = Scalar("SELECT \"Code\" FROM \"@COR_CUSTOM_RFRULE\" WHERE \"U_RuleName\" = 'C24RF' AND \"U_MatrixId\" = '38'");
                Assert.NotEqual("", code);
                Assert.Equal("A|P1", Scalar("SELECT \"U_ConditionName\" || '|' || \"U_ParamName\" FROM \"@COR_CUSTOM_RFROW\" WHERE \"Code\" = '" + code + "'"));
                Assert.Equal("SELECT 'TRUE' FROM DUMMY", Scalar("SELECT \"U_Query\" FROM \"@COR_CUSTOM_RFACT\" WHERE \"Code\" = '" + code + "'"));
            }
            finally
            {
                foreach (string table in new[] { "RFROW", "RFACT" })
                {
                    B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_" + table + "\" WHERE \"Code\" IN (SELECT \"Code\" FROM \"@COR_CUSTOM_RFRULE\" WHERE \"U_RuleName\" = 'C24RF')");
                }
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_RFRULE\" WHERE \"U_RuleName\" = 'C24RF'");
                Act("press", form.UniqueID, "2");
            }
        }

        [Fact]
        public void GridConfigurationIsSavedWithItsColumnsAndGetsItsMenu()
        {
            Started();
            App.ActivateMenuItem("COR_CUS_GRD");
            SAPbouiCOM.Form form = NewestForm("COR_CUSTOM_GRID");
            try
            {
                Act("set", form.UniqueID, "T_NAMEID", "C24GRID");
                Act("set", form.UniqueID, "T_FTITLE", "Partners");
                Act("select", form.UniqueID, "C_PFORM1", "43523");
                Act("set", form.UniqueID, "T_MNAME1", "C24 partner grid");
                Act("press", form.UniqueID, "F_QUERY");
                // the query text is chosen over the saved query (one option of the group on)
                Act("press", form.UniqueID, "O_QUERYTXT");
                Assert.False(((SAPbouiCOM.OptionBtn)form.Items.Item("O_OUQR").Specific).Selected);
                Act("set", form.UniqueID, "X_QUERYTXT", "SELECT \"CardCode\", \"CardName\" FROM \"OCRD\"");
                Act("press", form.UniqueID, "F_CCONF");
                Act("press", form.UniqueID, "B_READCOLS");
                string shown = Shown(() => Act("press", form.UniqueID, "1"));

                Assert.Equal("0|43523|C24 partner grid|1", Scalar("SELECT \"U_OpenBy\" || '|' || \"U_ParentForm\" || '|' || \"U_MenuName\" || '|' || \"U_DSType\" FROM \"@COR_CUSTOM_GRID\" WHERE \"U_NameId\" = 'C24GRID'"));
                Assert.Equal("CardCode,CardName", Scalar("SELECT STRING_AGG(\"U_ColName\", ',' ORDER BY \"LineId\") FROM \"@COR_CUSTOM_GRIDCOL\" WHERE \"Code\" = (SELECT \"Code\" FROM \"@COR_CUSTOM_GRID\" WHERE \"U_NameId\" = 'C24GRID')"));
                Assert.Contains("\"C24 partner grid\" under 43523", shown);
            }
            finally
            {
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_GRIDCOL\" WHERE \"Code\" IN (SELECT \"Code\" FROM \"@COR_CUSTOM_GRID\" WHERE \"U_NameId\" = 'C24GRID')");
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_GRID\" WHERE \"U_NameId\" = 'C24GRID'");
                Act("press", form.UniqueID, "2");
                if (NewestForm("COR_CUSTOM_GRID") == form)
                {
                    form.Close();
                }
            }
        }

        [Fact]
        public void ExtendedCodeEditedInTheCodeEditorIsSavedByUpdate()
        {
            Started();
            JalteTix.Data.GlobalScriptDTO global = JalteTix.Data.GlobalScriptDTO.GetCSInstance();
            string script = global.Script;
            App.ActivateMenuItem("COR_CUS_EC");
            SAPbouiCOM.Form form = NewestForm("COR_CUSTOM_EC");
            try
            {
                // the form is in OK mode after loading: Edit opens the code editor
                Assert.Equal(SAPbouiCOM.BoFormMode.fm_OK_MODE, form.Mode);
                Act("press", form.UniqueID, "B_Edit1");
                TypeInCodeEditor("public int C24() { return 24; }");
                Assert.Equal(SAPbouiCOM.BoFormMode.fm_UPDATE_MODE, form.Mode);
                Act("press", form.UniqueID, "1");

                Assert.Equal("public int C24() { return 24; }", JalteTix.Data.GlobalScriptDTO.GetCSInstance().Script);
            }
            finally
            {
                CloseCodeEditors();
                global.Script = script;
                global.Save();
                form.Close();
            }
        }

        [Fact]
        public void MasterDataConfigurationMadeInTheFormIsRunByTheScheduler()
        {
            Started();
            B1Connector b1 = B1Connector.GetB1Connector();
            b1.ExecuteNonQuery("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"CreditLine\") VALUES ('C24BP', 'C24', 'C', 0)");
            App.ActivateMenuItem("COR_CUS_MDM");
            SAPbouiCOM.Form form = NewestForm("COR_CUSTOM_MDM");
            System.Timers.Timer timer = (System.Timers.Timer)typeof(JalteTix.Logic.MasterDataManagement.Scheduler).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(JalteTix.Logic.MasterDataManagement.Scheduler.Instance);
            double interval = timer.Interval;
            try
            {
                Act("set", form.UniqueID, "T_NAME", "C24 credit limit");
                Act("set", form.UniqueID, "T_NAMEID", "C24MDM");
                Act("select", form.UniqueID, "C_OBJTYPE", "2");
                Act("press", form.UniqueID, "O_QEDITOR");
                Act("set", form.UniqueID, "X_QUERYTXT", "SELECT \"CardCode\" FROM \"OCRD\" WHERE \"CardCode\" = 'C24BP'");
                // the Action folder opens its partner tabs (its own folder selects are inner events)
                Act("press", form.UniqueID, "F_ACTION");
                Act("set", form.UniqueID, "T_BPCLIM", "5000");
                Act("select", form.UniqueID, "C_PKCOL", "CardCode");
                // an unsaved configuration is not run: the before guard of Execute refuses the press
                Assert.Contains("STATUS ERROR: Please save the configuration first", Shown(() => Act("press", form.UniqueID, "B_EXEC")));
                Act("press", form.UniqueID, "F_SCHED");
                Act("press", form.UniqueID, "C_ACTIVE");
                Act("set", form.UniqueID, "T_AFROM", DateTime.Today.AddDays(-1).ToString("yyyyMMdd"));
                Act("set", form.UniqueID, "T_ATO", DateTime.Today.AddDays(1).ToString("yyyyMMdd"));
                Act("set", form.UniqueID, "T_EXTIME", "0000");
                Act("select", form.UniqueID, "C_REC", "D");
                Act("press", form.UniqueID, "1");
                Assert.Equal("0", Scalar("SELECT \"CreditLine\" FROM \"OCRD\" WHERE \"CardCode\" = 'C24BP'").TrimEnd('0').TrimEnd('.'));

                // the scheduler's next round runs the due configuration
                timer.Interval = 100;
                timer.Start();
                for (int i = 0; i < 100 && Scalar("SELECT COALESCE(\"U_ExecCount\", 0) FROM \"@RENROLOR_CUSTOM_MDM\" WHERE \"U_NameId\" = 'C24MDM'") == "0"; i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
                timer.Stop();
                Assert.Equal(5000m, Convert.ToDecimal(b1.ExecuteScalar("SELECT \"CreditLine\" FROM \"OCRD\" WHERE \"CardCode\" = 'C24BP'")));
                Assert.Equal("1|N|" + DateTime.Today.ToString("yyyy-MM-dd"), Scalar("SELECT \"U_ExecCount\" || '|' || \"U_Processing\" || '|' || TO_CHAR(\"U_LastExecDate\", 'YYYY-MM-DD') FROM \"@RENROLOR_CUSTOM_MDM\" WHERE \"U_NameId\" = 'C24MDM'"));
            }
            finally
            {
                timer.Stop();
                timer.Interval = interval;
                b1.ExecuteNonQuery("DELETE FROM \"@RENROLOR_CUSTOM_MDM\" WHERE \"U_NameId\" = 'C24MDM'");
                b1.ExecuteNonQuery("DELETE FROM \"OCRD\" WHERE \"CardCode\" = 'C24BP'");
                form.Close();
            }
        }

        [Fact]
        public void AnnualScheduleIsDueOnlyOnItsDayOfItsMonth()
        {
            // an annual configuration of this month, run at 00:00, never run yet
            JalteTix.Logic.MasterDataManagement.Scheduler.ScheduledObject job = new JalteTix.Logic.MasterDataManagement.Scheduler.ScheduledObject();
            job.ActiveFrom = DateTime.MinValue;
            job.ActiveTo = DateTime.MaxValue;
            job.LastExecDate = DateTime.MinValue;
            job.Recurrence = "A";
            job.Month = DateTime.Today.Month;
            job.Day = DateTime.Today.Day % 28 + 1;
            Assert.False(job.MustExecute());
            job.Day = DateTime.Today.Day;
            Assert.True(job.MustExecute());
        }

        [Fact]
        public void RefusedSaveOfARuleLeavesItsButtonForTheCorrectedSave()
        {
            Started();
            App.ActivateMenuItem("COR_CUS_FO2");
            SAPbouiCOM.Form editor = NewestForm("COR_CUSTOM_FO2");
            try
            {
                // the two-argument press handler is the before guard: it turns the button off before the add, and the
                // refused add turns it on again, so the user corrects the rule and saves
                Assert.Contains("Please enter a value for Rule Name", Shown(() => Act("press", editor.UniqueID, "1")));
                Assert.True(editor.Items.Item("1").Enabled);
                Act("set", editor.UniqueID, "T_RULENAME", "C24 digits");
                Act("select", editor.UniqueID, "C_RULETYPE", "20");
                Act("select", editor.UniqueID, "C_EVTTYPE", "10");
                Act("set", editor.UniqueID, "T_FTYPE", "134");
                Act("set", editor.UniqueID, "T_ITEMUID", "5");
                Act("select", editor.UniqueID, "C_FORMMODE", "127");
                Act("select", editor.UniqueID, "C_ACTION", "0");
                Act("set", editor.UniqueID, "T_EXPR", "^[0-9]+$");
                // the permissions set while the rule is made are added with it
                UntickSecondGroup(editor);
                Act("press", editor.UniqueID, "1");
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"@LANVAVEL_FIELD\" WHERE \"U_RuleName\" = 'C24 digits'"));
                Assert.Equal("101111111111111", Scalar("SELECT \"U_Permission\" FROM \"@LANVAVEL_FIELD\" WHERE \"U_RuleName\" = 'C24 digits'"));
                // the editor (on a thread of its own) brings the new rule back
                for (int i = 0; i < 50 && editor.Mode != SAPbouiCOM.BoFormMode.fm_OK_MODE; i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            finally
            {
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_FIELD2\" WHERE \"U_RuleCode\" IN (SELECT \"Code\" FROM \"@LANVAVEL_FIELD\" WHERE \"U_RuleName\" = 'C24 digits')");
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@LANVAVEL_FIELD\" WHERE \"U_RuleName\" = 'C24 digits'");
                editor.Close();
            }
        }
    }
}
