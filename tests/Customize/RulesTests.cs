using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalteTix.Logic;
using JalteTix.Logic.Code;
using JalteTix.Rules;
using SpineTests;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using Xunit;

namespace CustomizeTests
{
    /// <summary>
    /// The customize rules at work (005): the predefined rules and their scripts, the rule engines
    /// (optimizer, function buttons, new menus, easy and row functions) and the parsers they rest on.
    /// </summary>
    [Collection("company")]
    public class RulesTests
    {
        private static long Count(string sql)
        {
            return Convert.ToInt64(B1Connector.GetB1Connector().ExecuteScalar(sql));
        }

        /// <summary>The module's tables (PreInstall) and its event dispatcher (as Run creates it).</summary>
        private static void Started()
        {
            SwissAddonFramework.Global.BaseDirectory = CompanyDatabase.AddonFolder;
            if (Count("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'COR_CUSTOM_CONF'") == 0)
            {
                Assert.False(new Installer().PreInstall());
            }
            CustomizeEventHandler.GetCustomizeEventHandler();
        }

        /// <summary>An open form of the type with a button "1" and edit fields, as the client shows it.</summary>
        private static Form OpenForm(string type, params string[] edits)
        {
            Form form = Form.CreateNewForm(type, SwissAddonFramework.Utils.UniqueStringGenerator.Next());
            form.AddItem(Button.CreateNew("1"));
            foreach (string uid in edits)
            {
                form.AddItem(TextEdit.CreateNew(uid));
            }
            form.Load();
            return form;
        }

        /// <summary>What the client shows (the stand-in's lines) while the user acts.</summary>
        private static string Client(Action act)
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

        /// <summary>The user's action as the stand-in's input line gives it (menu clicks as the client's ActivateMenuItem).</summary>
        private static void User(string command, params string[] args)
        {
            if (command == "menu")
            {
                B1Connector.GetB1Connector().Application.ActivateMenuItem(args[0]);
                return;
            }
            SAPbouiCOM.StandIn.Dispatch(command, args);
        }

        private static UtilityDTO OptimizerRule(string name, JalteTix.Logic.FieldOptimizer.ExpressionType type, string expression)
        {
            UtilityDTO rule = new UtilityDTO();
            rule.RuleName = name;
            rule.ExpressionType = type;
            rule.Expression = expression;
            rule.FormType = "134";
            rule.ItemUID = "1";
            rule.Column = "";
            rule.FormTypeBasis = "";
            rule.ItemUIDBasis = "";
            rule.ColumnBasis = "";
            rule.EventType = SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED;
            rule.FormMode = ModeComponent.FormModes.All;
            rule.IsActive = true;
            return rule;
        }

        [Fact]
        public void FieldOptimizerRulesRunOnTheirFormEvent()
        {
            Started();
            // the predefined e-mail check, switched on; an SQL rule filling the name; a C# rule
            JalteTix.Data.UtilityDTO mail = (JalteTix.Data.UtilityDTO)new JalteTix.Rules.Optimizer.O0009_BUP_ValidateEmail().DTO;
            mail.Active = "Y";
            mail.Save();
            UtilityDTO sql = OptimizerRule("C2 SQL fills the name", JalteTix.Logic.FieldOptimizer.ExpressionType.SQL, "SELECT \"CardName\" FROM \"OCRD\" WHERE \"CardCode\" = '$[$5.0.0]'");
            sql.Action = JalteTix.Logic.FieldOptimizer.Action.CHANGE_VALUES;
            sql.FormTypeBasis = "134";
            sql.ItemUIDBasis = "7";
            sql.Save();
            UtilityDTO cs = OptimizerRule("C2 C# rule", JalteTix.Logic.FieldOptimizer.ExpressionType.CSCODE, "TextEdit.GetFromUID(pVal.Form, \"43\").Value = \"pressed in \" + pVal.Form.Type;");
            cs.Save();
            try
            {
                JalteTix.View.OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
                Form form = OpenForm("134", "5", "7", "43", "60");
                string cardCode = Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT MIN(\"CardCode\") FROM \"OCRD\""));
                string cardName = Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"CardName\" FROM \"OCRD\" WHERE \"CardCode\" = '" + cardCode + "'"));
                User("set", form.UniqueID, "5", cardCode);

                // "a@b" is refused before the press: the warning, and the after-press rules do not run
                User("set", form.UniqueID, "60", "a@b");
                string shown = Client(() => User("press", form.UniqueID, "1"));
                Assert.Contains("STATUS ERROR: No valid email address.", shown);
                Assert.Equal("", TextEdit.GetFromUID(form, "7").Value);
                Assert.Equal("", TextEdit.GetFromUID(form, "43").Value);

                User("set", form.UniqueID, "60", "a@b.ch");
                shown = Client(() => User("press", form.UniqueID, "1"));
                Assert.DoesNotContain("No valid email address.", shown);
                Assert.Equal(cardName, TextEdit.GetFromUID(form, "7").Value);
                Assert.Equal("pressed in 134", TextEdit.GetFromUID(form, "43").Value);
                form.Close();
            }
            finally
            {
                mail.Active = "N";
                mail.Save();
                sql.IsActive = false;
                sql.Save();
                cs.IsActive = false;
                cs.Save();
                JalteTix.View.OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
            }
        }

        private static FunctionButtonDTO Button134(string name, JalteTix.Logic.FunctionButton.FunctionType type, string function)
        {
            FunctionButtonDTO button = new FunctionButtonDTO();
            button.FunctionName = name;
            button.Description = name;
            button.Type = type;
            button.FormType = "134";
            button.Function = function;
            button.IsActive = true;
            button.Save();
            return button;
        }

        [Fact]
        public void FunctionButtonsAppearOnTheirFormAndRunTheirBody()
        {
            Started();
            string file = Path.Combine(Path.GetTempPath(), "c2_button_C1000");
            File.Delete(file);
            FunctionButtonDTO cs = Button134("C2 C# button", JalteTix.Logic.FunctionButton.FunctionType.CSCODE, "TextEdit.GetFromUID(pVal.Form, \"7\").Value = \"C# button on \" + pVal.Form.Type;");
            FunctionButtonDTO vb = Button134("C2 VB button", JalteTix.Logic.FunctionButton.FunctionType.VBCODE, "TextEdit.GetFromUID(pVal.Form, \"43\").Value = \"VB button\"");
            FunctionButtonDTO shell = Button134("C2 shell button", JalteTix.Logic.FunctionButton.FunctionType.SHELL, "touch " + Path.GetTempPath() + "c2_button_$[$5.0.0]");
            try
            {
                JalteTix.View.FunctionButtonForm.RefreshUserRules(FunctionButtonDTO.GetFunctionButtons());
                Form form = null;
                string shown = Client(() => form = OpenForm("134", "5", "7", "43"));
                foreach (FunctionButtonDTO button in new[] { cs, vb, shell })
                {
                    Assert.Contains(" RENROLOR_CUS_" + button.Code + "_134 caption \"" + button.FunctionName + "\"", shown);
                }
                User("set", form.UniqueID, "5", "C1000");
                foreach (FunctionButtonDTO button in new[] { cs, vb, shell })
                {
                    User("press", form.UniqueID, "RENROLOR_CUS_" + button.Code + "_134");
                }
                Assert.Equal("C# button on 134", TextEdit.GetFromUID(form, "7").Value);
                Assert.Equal("VB button", TextEdit.GetFromUID(form, "43").Value);
                for (int i = 0; i < 50 && !File.Exists(file); i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
                Assert.True(File.Exists(file));
                form.Close();
            }
            finally
            {
                foreach (FunctionButtonDTO button in new[] { cs, vb, shell })
                {
                    button.Deleted = true;
                    button.Save();
                }
                JalteTix.View.FunctionButtonForm.RefreshUserRules(FunctionButtonDTO.GetFunctionButtons());
                File.Delete(file);
            }
        }

        [Fact]
        public void NewMenuEntriesAppearAndRunTheirAction()
        {
            Started();
            List<NewMenuDTO> menus = new List<NewMenuDTO>();
            foreach (string language in new[] { "CS", "VB" })
            {
                NewMenuDTO menu = new NewMenuDTO();
                menu.Description = "C2 " + language + " menu";
                menu.MenuName = "C2 " + language + " menu";
                menu.MenuUID = "C2_NM_" + language;
                menu.Parent = "43523";
                menu.Position = "-1";
                menu.MenuType = MenuItem.MenuType.mt_STRING;
                menu.FunctionType = language == "CS" ? JalteTix.Logic.FunctionButton.FunctionType.CSCODE : JalteTix.Logic.FunctionButton.FunctionType.VBCODE;
                menu.Function = language == "CS"
                    ? "StatusBar.WriteSucess(\"C# menu \" + pVal.RuleInfo.RuleName + \" clicked\");"
                    : "StatusBar.WriteSucess(\"VB menu clicked\")";
                menu.IsActive = true;
                menu.Save();
                menus.Add(menu);
            }
            // a menu left without a parent (listed before the others) is not created; the others still answer their clicks
            NewMenuDTO orphan = new NewMenuDTO();
            orphan.Description = "C2 A menu without parent";
            orphan.MenuName = "C2 A menu without parent";
            orphan.MenuUID = "C2_NM_ORPHAN";
            orphan.Parent = "";
            orphan.MenuType = MenuItem.MenuType.mt_STRING;
            orphan.FunctionType = JalteTix.Logic.FunctionButton.FunctionType.SHELL;
            orphan.Function = "true";
            orphan.IsActive = true;
            orphan.Save();
            menus.Add(orphan);
            try
            {
                string shown = Client(() => JalteTix.View.NewMenuForm.RefreshUserRules(NewMenuDTO.GetDTOs()));
                Assert.Contains("MENU ADDED: C2_NM_CS \"C2 CS menu\" under 43523", shown);
                Assert.Contains("MENU ADDED: C2_NM_VB \"C2 VB menu\" under 43523", shown);
                shown = Client(() => { User("menu", "C2_NM_CS"); User("menu", "C2_NM_VB"); });
                Assert.Contains("STATUS SUCCESS: C# menu C2 CS menu clicked", shown);
                Assert.Contains("STATUS SUCCESS: VB menu clicked", shown);
            }
            finally
            {
                foreach (NewMenuDTO menu in menus)
                {
                    menu.IsActive = false;
                    menu.Save();
                }
                JalteTix.View.NewMenuForm.RefreshUserRules(NewMenuDTO.GetDTOs());
            }
        }

        [Fact]
        public void EasyFunctionRuleRunsTheCommandsOfTheConditionItsQueryPicks()
        {
            Started();
            string name = "C2 EF " + SwissAddonFramework.Utils.UniqueStringGenerator.Next();
            JalteTix.Logic.EasyFunction.EasyFunctionRule rule = new JalteTix.Logic.EasyFunction.EasyFunctionRule(name, "C2 easy function",
                "SELECT CASE WHEN '$[$5.0]' = '' THEN 'empty' ELSE 'filled' END", false);
            string command = ((int)JalteTix.Logic.EasyFunction.EasyFunctionCondition.ConditionType.Command).ToString();
            rule.Conditions = new Dictionary<string, JalteTix.Logic.EasyFunction.EasyFunctionCondition>();
            rule.Conditions.Add("empty", new JalteTix.Logic.EasyFunction.EasyFunctionCondition("empty", command,
                "StatusBarError(\"Code missing\")", true, false));
            rule.Conditions.Add("filled", new JalteTix.Logic.EasyFunction.EasyFunctionCondition("filled", command,
                "SetValue(\"$[$7.0]|$[$5.0] checked\")\r-- a comment line\rSetValue(\"$[$43.0]|SQLQuery(\"SELECT 6*7\")\")\rStatusBarSuccess(\"Code $[$5.0] given\")", false, false));
            rule.Import();
            UtilityDTO trigger = OptimizerRule("C2 EF trigger", JalteTix.Logic.FieldOptimizer.ExpressionType.EASYFUNCTION,
                JalteTix.Logic.EasyFunction.CustomizeCodeGenerator.CreateOptimizerCode(JalteTix.Logic.EasyFunction.CustomizeCodeGenerator.RuleType.EasyFunction, name));
            trigger.EasyFunctionRule = name;
            trigger.BeforeEvent = true;
            trigger.Save();
            try
            {
                JalteTix.View.OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
                Form form = OpenForm("134", "5", "7", "43");

                // no code: the "empty" condition's message, and the press is stopped
                string shown = Client(() => User("press", form.UniqueID, "1"));
                Assert.Contains("STATUS ERROR: Code missing", shown);

                User("set", form.UniqueID, "5", "C1000");
                shown = Client(() => User("press", form.UniqueID, "1"));
                Assert.Contains("STATUS SUCCESS: Code C1000 given", shown);
                Assert.Equal("C1000 checked", TextEdit.GetFromUID(form, "7").Value);
                Assert.Equal("42", TextEdit.GetFromUID(form, "43").Value);
                form.Close();
            }
            finally
            {
                trigger.IsActive = false;
                trigger.Save();
                JalteTix.View.OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
                rule.Delete();
            }
        }

        [Fact]
        public void RowFunctionAggregatesMatrixRowsIntoItsTargets()
        {
            Started();
            string name = "C2 RF " + SwissAddonFramework.Utils.UniqueStringGenerator.Next();
            JalteTix.Logic.RowFunction.RowFunctionRule rule = new JalteTix.Logic.RowFunction.RowFunctionRule(name, "C2 row function",
                "SELECT CASE WHEN $[$38.qty.Number] > 0 THEN 'pos' ELSE 'zero' END", false, false, false, "38",
                JalteTix.Logic.RowFunction.RowFunctionRule.ScanDirection.TopDown);
            rule.Conditions = new Dictionary<string, List<JalteTix.Logic.RowFunction.RowFunctionRow>>();
            rule.Conditions.Add("pos", new List<JalteTix.Logic.RowFunction.RowFunctionRow> { new JalteTix.Logic.RowFunction.RowFunctionRow("pos",
                ((int)JalteTix.Logic.RowFunction.RowFunctionRow.ConditionType.DoNothing).ToString(), "", "qty", "$[$38.qty]", false, false) });
            rule.EndResults = new List<JalteTix.Logic.RowFunction.RowFunctionAction> { new JalteTix.Logic.RowFunction.RowFunctionAction("SELECT 1",
                ((int)JalteTix.Logic.RowFunction.RowFunctionRow.ConditionType.Command).ToString(),
                "SetValue(\"$[$7.0]|$[SUM.qty]\")\rSetValue(\"$[$43.0]|$[COUNT.qty] of $[CONCATENATE.qty]\")", false, "totals", "") };
            rule.Import();
            UtilityDTO trigger = OptimizerRule("C2 RF trigger", JalteTix.Logic.FieldOptimizer.ExpressionType.ROWFUNCTION,
                JalteTix.Logic.EasyFunction.CustomizeCodeGenerator.CreateOptimizerCode(JalteTix.Logic.EasyFunction.CustomizeCodeGenerator.RuleType.RowFunction, name));
            trigger.EasyFunctionRule = name;
            trigger.Save();
            try
            {
                JalteTix.View.OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
                string uid = SwissAddonFramework.Utils.UniqueStringGenerator.Next();
                string batch = "<Application><forms><action type=\"add\"><form FormType=\"134\" uid=\"" + uid
                    + "\" title=\"\"><items><action type=\"add\"><item uid=\"1\" type=\"4\"/><item uid=\"7\" type=\"16\"/><item uid=\"43\" type=\"16\"/>"
                    + "<item uid=\"38\" type=\"127\"><specific><columns><action type=\"add\"><column uid=\"qty\" type=\"16\"/></action></columns></specific></item>"
                    + "</action></items></form></action></forms></Application>";
                B1Connector.GetB1Connector().Application.LoadBatchActions(ref batch);
                Form form = Form.GetFormFromUID(uid);
                Matrix matrix = Matrix.GetFromUID(form, "38");
                string[] quantities = { "2", "0", "5" };
                for (int row = 1; row <= quantities.Length; row++)
                {
                    matrix.AddRow();
                    User("cell", uid, "38", "qty", row.ToString(), quantities[row - 1]);
                }

                User("press", uid, "1");
                Assert.Equal(7m, decimal.Parse(TextEdit.GetFromUID(form, "7").Value, System.Globalization.CultureInfo.InvariantCulture));
                Assert.StartsWith("2 of 2", TextEdit.GetFromUID(form, "43").Value);
                form.Close();
            }
            finally
            {
                trigger.IsActive = false;
                trigger.Save();
                JalteTix.View.OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
                rule.Delete();
            }
        }

        [Fact]
        public void RowFunctionConditionThatStopsTheBusinessActionStopsThePress()
        {
            Started();
            string name = "C2 RF stop " + SwissAddonFramework.Utils.UniqueStringGenerator.Next();
            JalteTix.Logic.RowFunction.RowFunctionRule rule = new JalteTix.Logic.RowFunction.RowFunctionRule(name, "C2 row function stop",
                "SELECT CASE WHEN $[$38.qty.Number] > 0 THEN 'pos' ELSE 'zero' END", false, false, false, "38",
                JalteTix.Logic.RowFunction.RowFunctionRule.ScanDirection.TopDown);
            // a row with a quantity stops the business action (the row's StopB1Action); no end results
            rule.Conditions = new Dictionary<string, List<JalteTix.Logic.RowFunction.RowFunctionRow>>();
            rule.Conditions.Add("pos", new List<JalteTix.Logic.RowFunction.RowFunctionRow> { new JalteTix.Logic.RowFunction.RowFunctionRow("pos",
                ((int)JalteTix.Logic.RowFunction.RowFunctionRow.ConditionType.DoNothing).ToString(), "", "qty", "$[$38.qty]", false, true) });
            rule.EndResults = new List<JalteTix.Logic.RowFunction.RowFunctionAction>();
            rule.Import();
            UtilityDTO trigger = OptimizerRule("C2 RF stop trigger", JalteTix.Logic.FieldOptimizer.ExpressionType.ROWFUNCTION,
                JalteTix.Logic.EasyFunction.CustomizeCodeGenerator.CreateOptimizerCode(JalteTix.Logic.EasyFunction.CustomizeCodeGenerator.RuleType.RowFunction, name));
            trigger.EasyFunctionRule = name;
            trigger.BeforeEvent = true;
            trigger.Save();
            string uid = SwissAddonFramework.Utils.UniqueStringGenerator.Next();
            bool pressed = false;
            SAPbouiCOM._IApplicationEvents_ItemEventEventHandler after = (string formUID, ref SAPbouiCOM.ItemEvent pVal, out bool bubbleEvent) =>
            {
                bubbleEvent = true;
                pressed |= formUID == uid && pVal.EventType == SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED && !pVal.BeforeAction;
            };
            B1Connector.GetB1Connector().Application.ItemEvent += after;
            try
            {
                JalteTix.View.OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
                string batch = "<Application><forms><action type=\"add\"><form FormType=\"134\" uid=\"" + uid
                    + "\" title=\"\"><items><action type=\"add\"><item uid=\"1\" type=\"4\"/>"
                    + "<item uid=\"38\" type=\"127\"><specific><columns><action type=\"add\"><column uid=\"qty\" type=\"16\"/></action></columns></specific></item>"
                    + "</action></items></form></action></forms></Application>";
                B1Connector.GetB1Connector().Application.LoadBatchActions(ref batch);
                Form form = Form.GetFormFromUID(uid);
                Matrix.GetFromUID(form, "38").AddRow();
                User("cell", uid, "38", "qty", "1", "2");

                User("press", uid, "1");
                Assert.False(pressed);
                form.Close();
            }
            finally
            {
                B1Connector.GetB1Connector().Application.ItemEvent -= after;
                trigger.IsActive = false;
                trigger.Save();
                JalteTix.View.OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
                rule.Delete();
            }
        }

        [Fact]
        public void PlacementMovesAnItemAndNewItemsAppearOnTheirForm()
        {
            Started();
            PlacementDTO move = new PlacementDTO();
            move.RuleName = "C2 move name field";
            move.FormType = "134";
            move.ItemUID = "7";
            move.Left = "150";
            move.Top = "40";
            move.Width = "220";
            move.Height = "15";
            move.IsActive = true;
            move.Save();
            NewItemDTO field = new NewItemDTO();
            field.RuleName = "C2 new field";
            field.FormType = "134";
            field.ItemUID = "NI_C2";
            field.ItemType = JalteTix.Logic.NewItem.ItemType.TEXTEDIT;
            field.Description = "C2 field";
            field.Left = "10";
            field.Top = "80";
            field.Width = "120";
            field.Height = "15";
            field.IsActive = true;
            field.Save();
            try
            {
                JalteTix.View.PlacementForm2.RefreshUserRules(PlacementDTO.GetPlacements());
                JalteTix.View.NewItemForm2.RefreshUserRules(NewItemDTO.GetAllDTOs());
                Form form = null;
                string shown = Client(() => form = OpenForm("134", "5", "7"));
                Assert.Contains("item " + form.UniqueID + " 7 position 150,40 size 220x15", shown);
                Assert.Contains("item added item NI_C2 edit", shown);
                form.Close();
            }
            finally
            {
                move.IsActive = false;
                move.Save();
                field.IsActive = false;
                field.Save();
                JalteTix.View.PlacementForm2.RefreshUserRules(PlacementDTO.GetPlacements());
                JalteTix.View.NewItemForm2.RefreshUserRules(NewItemDTO.GetAllDTOs());
            }
        }

        [Fact]
        public void ExtendedCodeIsUsedByRulesAndACompileErrorOpensTheEditor()
        {
            Started();
            JalteTix.Data.GlobalScriptDTO global = JalteTix.Data.GlobalScriptDTO.GetCSInstance();
            string usings = global.Usings, script = global.Script;
            global.Usings = "using System.Text;";
            global.Script = "public string Greeting(string name) { return new StringBuilder(\"hello \").Append(name).ToString(); }";
            global.Save();
            FunctionButtonDTO button = Button134("C2 global code button", JalteTix.Logic.FunctionButton.FunctionType.CSCODE,
                "TextEdit.GetFromUID(pVal.Form, \"7\").Value = Greeting(pVal.Form.Type);");
            try
            {
                // the saved global usings and code, as the module's Run loads them
                JalteTix.View.ExtendedCodeForm.RefreshUserRules(JalteTix.Data.GlobalScriptDTO.GetCSInstance());
                JalteTix.View.FunctionButtonForm.RefreshUserRules(FunctionButtonDTO.GetFunctionButtons());
                Form form = OpenForm("134", "7");
                User("press", form.UniqueID, "RENROLOR_CUS_" + button.Code + "_134");
                Assert.Equal("hello 134", TextEdit.GetFromUID(form, "7").Value);

                // global code that does not compile: the press shows the compiler's error in the code editor
                global.Script = "public string Greeting(string name) { return name }";
                global.Save();
                JalteTix.View.ExtendedCodeForm.RefreshUserRules(JalteTix.Data.GlobalScriptDTO.GetCSInstance());
                SwissAddonFramework.UI.Components.Windows.SAPDotNetFormsManager windows = SwissAddonFramework.UI.Components.Windows.SAPDotNetFormsManager.GetManager();
                List<System.Windows.Forms.Form> earlier = windows.CurrentForms.ToList();
                string shown = Client(() => User("press", form.UniqueID, "RENROLOR_CUS_" + button.Code + "_134"));
                Assert.Contains("MESSAGEBOX: Compiler error.", shown);
                Assert.Contains(" type=COR_CUST_EDITOR ", shown);
                // the editor window opens on its own thread (the user closes it, below)
                for (int i = 0; i < 50 && !windows.CurrentForms.Any(w => w is JalteTix.View.CodeEditor && !earlier.Contains(w)); i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
                Assert.Contains(windows.CurrentForms, w => w is JalteTix.View.CodeEditor && !earlier.Contains(w));
                // the error is marked and listed with its line once the window is built; the editor is then read-only
                JalteTix.View.CodeEditor editor = (JalteTix.View.CodeEditor)windows.CurrentForms.Last(w => w is JalteTix.View.CodeEditor && !earlier.Contains(w));
                Assert.False(editor.SaveButton);
                System.Windows.Forms.ListView errors = (System.Windows.Forms.ListView)editor.Controls.Find("lstError", true).Single();
                Assert.NotEmpty(errors.Items);
                form.Close();
            }
            finally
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
                global.Usings = usings;
                global.Script = script;
                global.Save();
                JalteTix.View.ExtendedCodeForm.RefreshUserRules(JalteTix.Data.GlobalScriptDTO.GetCSInstance());
                button.Deleted = true;
                button.Save();
                JalteTix.View.FunctionButtonForm.RefreshUserRules(FunctionButtonDTO.GetFunctionButtons());
            }
        }

        [Fact]
        public void CountryFlagShowsBesideTheBusinessPartnerAndTheEventLoggerListsEvents()
        {
            Started();
            BPCountryFlags.RegisterFlags();
            string uid = SwissAddonFramework.Utils.UniqueStringGenerator.Next();
            string batch = "<Application><forms><action type=\"add\"><form FormType=\"134\" uid=\"" + uid + "\" title=\"\">"
                + "<datasources><dbdatasources><action type=\"add\"><datasource tablename=\"OCRD\"/></action></dbdatasources></datasources>"
                + "<items><action type=\"add\"><item uid=\"1\" type=\"4\"/><item uid=\"5\" type=\"16\"/><item uid=\"40\" type=\"16\" left=\"100\" top=\"20\" width=\"80\"/>"
                + "</action></items></form></action></forms></Application>";
            B1Connector.GetB1Connector().Application.LoadBatchActions(ref batch);
            Form form = Form.GetFormFromUID(uid);

            // the client loads a business partner into the form: its country's flag beside item 40
            form.SystemDataSources["OCRD"].Query();
            string country = form.SystemDataSources["OCRD"].GetValue("Country", 0).Trim().ToLower();
            SAPbouiCOM.BusinessObjectInfo load = new SAPbouiCOM.BusinessObjectInfo();
            load.FormUID = uid;
            load.FormTypeEx = "134";
            load.EventType = SAPbouiCOM.BoEventTypes.et_FORM_DATA_LOAD;
            load.ActionSuccess = true;
            string shown = Client(() => B1Connector.GetB1Connector().Application.RaiseFormDataEvent(load));
            Assert.Contains("item added item PB_FLAG picture", shown);
            Assert.EndsWith("Flags" + Path.DirectorySeparatorChar + "24" + Path.DirectorySeparatorChar + country + ".png", PictureBox.GetFromUID(form, "PB_FLAG").Value.Replace('\\', Path.DirectorySeparatorChar));
            Assert.Equal(190, Item.GetFromUID(form, "PB_FLAG").Left);
            // the client's own form opened on a partner holds its record (OCRD): its flag shows as the form loads
            User("open", "134", "5=S2000", "40=");
            Form opened = Form.GetAllForms().Last(f => f.Type == "134");
            Assert.EndsWith("de.png", PictureBox.GetFromUID(opened, "PB_FLAG").Value);
            opened.Close();

            // the event logger lists the user's events on the form
            JalteTix.View.EventLogger logger = JalteTix.View.EventLogger.GetEventLogger(form);
            logger.ShowWindow();
            User("press", uid, "5");
            Form loggerForm = Form.GetAllForms().Last(f => f.Type == "RENROLOR_CUSTOM_EL");
            User("press", loggerForm.UniqueID, "B_Ref");
            Grid grid = Grid.GetFromUID(loggerForm, "Grid");
            List<string> logged = new List<string>();
            for (int row = 0; row < grid.DataTable.Rows.Count; row++)
            {
                logged.Add(grid.DataTable.GetValue("Event", row) + " " + grid.DataTable.GetValue("FormType", row) + " " + grid.DataTable.GetValue("ItemUID", row));
            }
            Assert.Contains("et_ITEM_PRESSED 134 5", logged);
            User("close", loggerForm.UniqueID);
            Assert.False(JalteTix.View.EventLogger.IsEventLoggerOn());
            form.Close();
        }

        [Fact]
        public void GridDefinitionOpensItsGridByMenuWithItsParameterResolved()
        {
            Started();
            string name = "C2 grid " + SwissAddonFramework.Utils.UniqueStringGenerator.Next();
            System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
            xml.LoadXml("<RENROLOR_CUSTOM_GRID U_NameId=\"" + name + "\" U_Active=\"Y\" U_FormTitle=\"C2 partners\" U_ParamSyntax=\"0\" U_OpenBy=\"0\""
                + " U_ParentForm=\"43520\" U_ParentItem=\"\" U_MenuName=\"C2 partners grid\" U_FormWidth=\"400\" U_FormHeight=\"300\" U_FormType=\"\" U_DSType=\"1\""
                + " U_QueryId=\"\" U_Query=\"SELECT &quot;CardCode&quot;, &quot;CardName&quot; FROM &quot;OCRD&quot; WHERE &quot;Country&quot; = '@@country' ORDER BY 1\""
                + " U_CollapseLevel=\"0\" U_WBNewLine=\"N\">"
                + "<RENROLOR_CUSTOM_GRIDEFP U_Parameter=\"@@country\" U_ParamDesc=\"Country\" U_DesignValue=\"SELECT 'DE'\"/></RENROLOR_CUSTOM_GRID>");
            JalteTix.Logic.GridHandler.GridConfig config = JalteTix.Logic.GridHandler.GridConfig.GetFromXml(xml.DocumentElement);
            config.Import();
            try
            {
                string shown = Client(() => JalteTix.Logic.GridHandler.GridHandler.Instance.Initialize());
                Assert.Contains("MENU ADDED: COR_GRID_" + config.ObjectKey + " \"C2 partners grid\" under 43520", shown);

                // the menu resolves the parameter (its design value, a query) and shows the grid of its query
                User("menu", "COR_GRID_" + config.ObjectKey);
                Form gridForm = Form.GetAllForms().Last(f => f.Value == "C2 partners");
                Grid grid = (Grid)gridForm.Items.Values.First(i => i is Grid);
                long expected = Count("SELECT COUNT(*) FROM \"OCRD\" WHERE \"Country\" = 'DE'");
                Assert.True(expected > 0);
                Assert.Equal(expected, (long)grid.DataTable.Rows.Count);
                Assert.Equal(Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT MIN(\"CardName\") FROM \"OCRD\" WHERE \"Country\" = 'DE'")), grid.DataTable.GetValue("CardName", 0));
                gridForm.Close();
            }
            finally
            {
                JalteTix.Logic.GridHandler.GridConfig.Get(config.ObjectKey).Delete();
                JalteTix.Logic.GridHandler.GridHandler.Instance.Initialize();
            }
        }

        [Fact]
        public void CommandsPlaceholdersAndTokensParseAsTheRulesWriteThem()
        {
            Started();
            // easy-function commands: Name("args"), comment lines, unknown names and a missing quote
            Assert.True(JalteTix.Logic.EasyFunction.SyntaxChecker.ValidateCommand("SetValue(\"$[$7.0]|a \"quoted\" text\")"));
            Assert.True(JalteTix.Logic.EasyFunction.SyntaxChecker.ValidateCommand("-- a comment"));
            Assert.False(JalteTix.Logic.EasyFunction.SyntaxChecker.ValidateCommand("SetValue($[$7.0]|x)"));
            Assert.False(JalteTix.Logic.EasyFunction.SyntaxChecker.ValidateCommand("NoSuchCommand(\"x\")"));
            Assert.False(JalteTix.Logic.EasyFunction.SyntaxChecker.ValidateCommand("ShowMessage(\"x\") trailing"));

            // form and table placeholders, with a matrix column, format and row
            List<string> found = JalteTix.Logic.EasyFunction.PlaceHolderParser.GetPlaceHolders("SELECT $[$38.qty.Number.2], $[OCRD.CardName], $[nothing] FROM DUMMY");
            Assert.Equal(new[] { "$[$38.qty.Number.2]", "$[OCRD.CardName]" }, found.OrderBy(x => x.Length).Reverse().ToArray());
            JalteTix.Logic.EasyFunction.PlaceHolderParser.FormInfo cell = JalteTix.Logic.EasyFunction.PlaceHolderParser.GetFormInfo("$[$38.qty.Number.2]");
            Assert.Equal(new object[] { "38", "qty", "Number", 2 }, new object[] { cell.FieldIndex, cell.Column, cell.Format, cell.Row });
            Assert.Equal("CardName", JalteTix.Logic.EasyFunction.PlaceHolderParser.GetTableInfo("$[OCRD.CardName]").FieldName);

            // query parameters '@@name', row-function tokens and the user placeholder
            Assert.Equal(new[] { "country", "group" }, JalteTix.Logic.EasyFunction.ParameterParser.GetParametersFromQuery("WHERE a = '@@country' AND b = '@@group'").ToArray());
            System.Text.StringBuilder query = new System.Text.StringBuilder("WHERE a = '@@country'");
            JalteTix.Logic.EasyFunction.ParameterParser.ReplaceParametersInQuery(query);
            Assert.Equal("WHERE a = 'country'", query.ToString());
            Assert.True(JalteTix.Logic.RowFunction.RowFunctionTokenParser.IsRowFunctionToken("$[SUM.qty]"));
            Assert.True(JalteTix.Logic.RowFunction.RowFunctionTokenParser.IsRowFunctionToken("$[LINENUM]"));
            Assert.False(JalteTix.Logic.RowFunction.RowFunctionTokenParser.IsRowFunctionToken("$[AVG.qty]"));
            System.Text.StringBuilder user = new System.Text.StringBuilder("by $[USERNAME] ($[USER])");
            JalteTix.Logic.EasyFunction.SpecialPlaceHolderParser.ResolveAll(user);
            Assert.Equal("by " + JalteTix.Logic.EasyFunction.SpecialPlaceHolderParser.GetUserName() + " (" + B1Connector.GetB1Connector().UserId + ")", user.ToString());
        }

        [Fact]
        public void RegExRuleIsEditedAndTriedInItsEditorFromTheOptimizerList()
        {
            Started();
            UtilityDTO rule = OptimizerRule("C2 postcode", JalteTix.Logic.FieldOptimizer.ExpressionType.REGEX, "^[0-9]{4}$");
            rule.Save();
            try
            {
                JalteTix.View.OptimizerForm list = JalteTix.View.OptimizerForm.GetOptimizerForm();
                Form listForm = Form.GetAllForms().Last(f => f.Type == "COR_CUSTOM_FO");
                Grid grid = Grid.GetFromUID(listForm, "Grid");
                int row = Enumerable.Range(0, grid.DataTable.Rows.Count).First(r => grid.GetValue("Code", r) == rule.Code);

                // a double click on the expression opens the editor with it; the user tries a value and saves a new one
                User("dblclick", listForm.UniqueID, "Grid", "Expression", row.ToString());
                Form editor = Form.GetAllForms().Last(f => f.Type == "RENROLOR_CUSTOM_REGEX");
                Assert.Equal("^[0-9]{4}$", TextEdit.GetFromUID(editor, "T_EXPR").Value);
                User("set", editor.UniqueID, "T_TEST", "80001");
                User("press", editor.UniqueID, "B_TEST");
                Assert.Equal("The test value does not match.", Item.GetFromUID(editor, "L_RESULT").Value);
                User("set", editor.UniqueID, "T_EXPR", "^[0-9]{4,5}$");
                User("press", editor.UniqueID, "B_TEST");
                Assert.Equal("The test value matches.", Item.GetFromUID(editor, "L_RESULT").Value);
                User("set", editor.UniqueID, "T_EXPR", "^[0-9");
                string shown = Client(() => User("press", editor.UniqueID, "B_OK"));
                Assert.Contains("STATUS ERROR: Invalid expression", shown);
                User("set", editor.UniqueID, "T_EXPR", "^[0-9]{4,5}$");
                User("press", editor.UniqueID, "B_OK");
                Assert.DoesNotContain(Form.GetAllForms(), f => f.UniqueID == editor.UniqueID);
                Assert.Equal(ModeComponent.FormModes.Update, listForm.Mode);
                User("press", listForm.UniqueID, "1");
                Assert.Equal("^[0-9]{4,5}$", UtilityDTO.GetUtilities()[rule.Code].Expression);
                User("close", listForm.UniqueID);
            }
            finally
            {
                rule.Deleted = true;
                rule.Save();
            }
        }

        private static string Errors(CodeCompilerException ex)
        {
            return string.Join("\n", ex.Errors.Cast<System.CodeDom.Compiler.CompilerError>().Where(e => !e.IsWarning).Select(e => e.Line + ": " + e.ErrorText));
        }

        [Fact]
        public void PredefinedRuleScriptsCompileInTheHelperClasses()
        {
            // the rule types' own assembly references (the designer's report event) are loaded, as in the client
            Assert.NotNull(typeof(LayoutHelper.ReportEvent.ReportEvent));
            List<Rule> rules = RuleManager.GetInstance().GetRules(Rule.RuleLocalisation.Brazil);
            Assert.Equal(44, rules.Count);
            List<string> cs = new List<string>();
            List<string> vb = new List<string>();
            foreach (Rule rule in rules)
            {
                string key = null;
                bool vbCode = false;
                OptimizerRule optimizer = rule as OptimizerRule;
                FunctionButtonRule button = rule as FunctionButtonRule;
                MenuRule menu = rule as MenuRule;
                string code = rule.FunctionCode;
                if (optimizer != null && (optimizer.ExpressionType == JalteTix.Logic.FieldOptimizer.ExpressionType.CSCODE || optimizer.ExpressionType == JalteTix.Logic.FieldOptimizer.ExpressionType.VBCODE))
                {
                    vbCode = optimizer.ExpressionType == JalteTix.Logic.FieldOptimizer.ExpressionType.VBCODE;
                    key = "FO_RENROLOR_CUS_T" + rule.Code;
                    code += vbCode ? "\nReturn SwissAddonFramework.Global.SAPAction" : "\nreturn SwissAddonFramework.Global.SAPAction;";
                }
                else if (button != null && (button.Type == JalteTix.Logic.FunctionButton.FunctionType.CSCODE || button.Type == JalteTix.Logic.FunctionButton.FunctionType.VBCODE))
                {
                    vbCode = button.Type == JalteTix.Logic.FunctionButton.FunctionType.VBCODE;
                    key = "FB_T" + rule.Code + (vbCode ? "VB" : "CS");
                }
                else if (menu != null && (menu.FunctionType == JalteTix.Logic.FunctionButton.FunctionType.CSCODE || menu.FunctionType == JalteTix.Logic.FunctionButton.FunctionType.VBCODE))
                {
                    vbCode = menu.FunctionType == JalteTix.Logic.FunctionButton.FunctionType.VBCODE;
                    key = "NM_T" + rule.Code + (vbCode ? "VB" : "CS");
                }
                if (key == null)
                {
                    continue;
                }
                Assert.False(string.IsNullOrEmpty(code), rule.ToString());
                (vbCode ? CodeManager.GetVBManager() : CodeManager.GetCSManager()).AddMethod(key, code);
                (vbCode ? vb : cs).Add(key);
            }
            Assert.Equal(19, cs.Count);
            Assert.Equal(15, vb.Count);
            try
            {
                try
                {
                    Assert.NotNull(CodeManager.GetCSManager().HelperObject);
                }
                catch (CodeCompilerException ex)
                {
                    Assert.Fail("C#: " + Errors(ex));
                }
                try
                {
                    Assert.NotNull(CodeManager.GetVBManager().HelperObject);
                }
                catch (CodeCompilerException ex)
                {
                    Assert.Fail("VB: " + Errors(ex));
                }
            }
            finally
            {
                cs.ForEach(CodeManager.GetCSManager().RemoveMethod);
                vb.ForEach(CodeManager.GetVBManager().RemoveMethod);
            }
        }
    }
}
