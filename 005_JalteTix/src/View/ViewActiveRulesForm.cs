/*
 * Lists the customization rules that apply to one SAP form type in a grid and opens a rule's
 * editor from a link. The constructor records the base form's type and builds a hidden, centred
 * form holding the grid and an OK button. Show loads it, runs five queries over different rule
 * tables, keeps only rows whose form type matches, and fills and shows the grid. If nothing
 * matches, it reports that there are no rules and closes the form. Pressing a rule link reads that
 * row's hidden code and type columns to choose the editor.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using JalteTix.Data;
using JalteTix.Logic;
using JalteTix.Logic.EasyFunction;
using JalteTix.Logic.FieldOptimizer;
using JalteTix.Logic.FunctionButton;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Utils;
using Form = SwissAddonFramework.UI.Components.Form;

namespace JalteTix.View
{
    internal class ViewActiveRulesForm
    {
        /// <summary>
        /// Every rule query yields Active, RuleType, Code, RuleName and FormType, with a fixed type
        /// code literal. Only this query and the UDT one also select EventType. Rows whose deleted
        /// flag is 'Y' are left out.
        /// </summary>
        private const string OptimizerQuery =
            "SELECT ISNULL([U_Active],'') AS [Active], "+
                   "'OPT' AS [RuleType], "+
                   "[Code], "+
                   "ISNULL([U_RuleName],'') AS [RuleName], "+
                   "ISNULL([U_FormType],'') AS [FormType], "+
                   "ISNULL([U_EventType],'') AS [EventType] "+
            "FROM [@LANVAVEL_FIELD] "+
            "WHERE ISNULL([U_DeletedF],'') != 'Y'";

        private const string FunctionButtonQuery =
            "SELECT ISNULL([U_Active],'') AS [Active], "+
                   "'FB' AS [RuleType], "+
                   "[Code], "+
                   "ISNULL([U_FunctionName],'') AS [RuleName], "+
                   "ISNULL([U_FormType],'') AS [FormType] "+
            "FROM [@COR_CUSTOM_FUNCB] "+
            "WHERE ISNULL([U_DeletedF],'') != 'Y'";

        private const string NewItemsQuery =
            "SELECT ISNULL([U_Active],'') AS [Active], "+
                   "'NI' AS [RuleType], "+
                   "[Code], "+
                   "ISNULL([U_RuleName],'') AS [RuleName], "+
                   "ISNULL([U_FormType],'') AS [FormType] "+
            "FROM [@COR_CUSTOM_NEWITEMS] "+
            "WHERE ISNULL([U_DeletedF],'') != 'Y'";

        private const string ItemPlacementQuery =
            "SELECT ISNULL([U_Active],'') AS [Active], "+
                   "'IP' AS [RuleType], "+
                   "[Code], "+
                   "ISNULL([U_RuleName],'') AS [RuleName], "+
                   "ISNULL([U_FormType],'') AS [FormType] "+
            "FROM [@COR_CUSTOM_PLACE] "+
            "WHERE ISNULL([U_DeletedF],'') != 'Y'";

        /// <summary>
        /// Filled with one print definition name, with its quotes doubled, to fetch the form type
        /// that definition is attached to.
        /// </summary>
        private const string PrintDefQueryTemplate =
            "\r\n"+
            "            SELECT ISNULL(F.[U_FormType],'') AS [FormType]\r\n"+
            "            FROM [@TALLANIX_PRNDEF] AS P\r\n"+
            "            JOIN [@TALLANIX_FORMTYPE] AS F ON (F.[Code] = ISNULL(P.[U_FormType],''))\r\n"+
            "            WHERE ISNULL(P.[U_NameId],'') = '{0}'";

        /// <summary>
        /// Active is inverted from the inactive flag: 'N' gives 'Y', 'Y' gives 'N', and anything
        /// else, including empty, gives 'Y'. Rows are kept when they have a name, not by a deleted
        /// flag.
        /// </summary>
        private const string UDTHandlerQuery =
            "SELECT CASE ISNULL([U_InActive],'') WHEN 'N' THEN 'Y' WHEN 'Y' THEN 'N' ELSE 'Y' END AS [Active], "+
                   "'UDT' AS [RuleType], "+
                   "[Code], "+
                   "ISNULL([U_NameId],'') AS [RuleName] ,"+
                   "ISNULL([U_SrcFType],'') AS [FormType],"+
                   "'' AS [EventType] "+
            "FROM [@COR_CUSTOM_UDTCONF] "+
            "WHERE ISNULL([U_NameId],'') != ''";

        /// <summary>
        /// Type codes emitted in the queries' RuleType column; Rule.RuleType and OpenRulePressed
        /// switch on them.
        /// </summary>
        private const string RuleType_OPT = "OPT";

        private const string RuleType_FB = "FB";

        private const string RuleType_NI = "NI";

        private const string RuleType_IP = "IP";

        private const string RuleType_UDT = "UDT";

        /// <summary>
        /// An optimizer rule with this EventType lists print definition names in its FormType
        /// column instead of form types.
        /// </summary>
        private const string PrintDefEventType = "-5";

        private const Form.FormBorderStyle RulesFormBorderStyle = Form.FormBorderStyle.None;

        private const DataColumn.DataColumnTypes TextColumnType = DataColumn.DataColumnTypes.db_Alpha;

        /// <summary>
        /// -1 sets every bit, so the link handler fires in every form mode.
        /// </summary>
        private const ModeComponent.FormModes AllFormModes = unchecked((ModeComponent.FormModes)(-1));

        private Form form;

        private Grid grid;

        /// <summary>
        /// Form type the rules are matched against: case-insensitively for form types, exactly for
        /// print definitions.
        /// </summary>
        private string FormType { get; set; }

        /// <summary>
        /// Filled by AddRulesFromQuery in query order, then written to the grid by FillDataTable.
        /// </summary>
        private List<Rule> rules = new List<Rule>();


        private class Rule
        {

            public string Code { get; private set; }

            public string Name { get; private set; }

            public string RuleTypeCode { get; private set; }

            public bool Active { get; private set; }

            /// <summary>
            /// Display text for RuleTypeCode; a code outside the five known ones gives an empty
            /// string.
            /// </summary>
            public string RuleType
            {
                get
                {
                    string type = string.Empty;

                    switch (RuleTypeCode)
                    {
                        case RuleType_OPT:

                            type = "Optimizer";

                            break;

                        case RuleType_FB:

                            type = "Function Button";

                            break;

                        case RuleType_NI:

                            type = "New Items";

                            break;

                        case RuleType_IP:

                            type = "Item Placement";

                            break;

                        case RuleType_UDT:

                            type = "UDT Handler";

                            break;
                    }

                    return type;
                }
            }

            public Rule(string code, string name, string ruleTypeCode, bool active)
            {
                Code = code;

                Name = name;

                RuleTypeCode = ruleTypeCode;

                Active = active;
            }
        }


        /// <summary>
        /// Builds the dialog but keeps it invisible; Show decides whether it ever appears.
        /// </summary>
        public ViewActiveRulesForm(Form baseForm)
        {
            FormType = baseForm.Type;

            form = Form.CreateNewForm("RENROLOR_CUS_VRULE", UniqueStringGenerator.Next());            

            form.AutoManaged = false;

            form.BorderStyle = RulesFormBorderStyle;

            form.Width = 550;

            form.Height = 415;

            // Centres the dialog over a wider base form, else aligns the left edges; e.g. a base
            // at Left 100 with Width 800 gives 100 + 400 - 275 = 225.
            form.Left = (baseForm.Width > form.Width) ? baseForm.Left + baseForm.Width / 2 - form.Width / 2 : baseForm.Left;

            // Same rule vertically; a base at Top 50 with Height 600 gives 50 + 300 - 207 = 143.
            form.Top = (baseForm.Height > form.Height) ? baseForm.Top + baseForm.Height / 2 - form.Height / 2 : baseForm.Top;

            // "1" is the OK button created below.
            form.DefButton = "1";

            form.Visible = false;

            grid = Grid.CreateNew("G_RULES");

            grid.SetPosition(5, 5);

            grid.SetSize(530, 340);

            form.AddItem(grid);

            Button buttonOK = Button.CreateNew("1");

            buttonOK.AffectsFormMode = true;

            buttonOK.Value = LanguageManager.T("EVVILIX", "OK");

            buttonOK.SetPosition(5, 355);

            buttonOK.Width = 77;

            form.AddItem(buttonOK);
        }

        /// <summary>
        /// Loads and freezes the form while the grid is filled; the freeze is released in finally,
        /// and exceptions are logged rather than rethrown.
        /// </summary>
        public void Show()
        {
            try
            {
                form.Load();

                form.Freeze(true);

                SetGrid();

                // Rows exist only when some rule matched FormType; otherwise the user is told, and
                // the form is closed without being shown.
                if (grid.DataTable.Rows.Count > 0)
                {
                    RegisterHandlers();

                    form.Value = String.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX",
                                                                                        "Customize rules on form"),
                                                FormType);

                    form.Visible = true;
                }
                else
                {
                    MessageBox.Show(string.Format("{0}.",
                                                  LanguageManager.TranslateKey("EVVILIX",
                                                                               "There are no rules on this form")),
                                    LanguageManager.TranslateKey("EVVILIX", "OK"));

                    form.Close();
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Gathers rules from all five tables, adds the columns, fills the rows and lays out the
        /// grid. The columns must exist before FillDataTable writes to them, and AutoResizeColumns
        /// needs the data in place.
        /// </summary>
        private void SetGrid()
        {
            rules.Clear();
            
            AddRulesFromQuery(QueryUtils.FormatQuery(OptimizerQuery));
            
            AddRulesFromQuery(QueryUtils.FormatQuery(FunctionButtonQuery));

            AddRulesFromQuery(QueryUtils.FormatQuery(NewItemsQuery));

            AddRulesFromQuery(QueryUtils.FormatQuery(ItemPlacementQuery));

            AddRulesFromQuery(QueryUtils.FormatQuery(UDTHandlerQuery));

            CreateSchema();

            FillDataTable(rules);

            // Groups rows by the two leading columns, Active and then RuleType.
            grid.CollapseLevel = 2;

            grid.AutoResizeColumns();

            // Gives the Rule column the leftover width; e.g. with RuleType at 120 and RowsHeader
            // at 20, 530 - 120 - 20 - 18 = 372.
            grid.Columns["Rule"].Width = grid.Width - grid.Columns["RuleType"].Width - grid.Columns["RowsHeader"].Width - 18;

            // Hidden but kept, because OpenRulePressed reads Code and RuleTypeCode back for each
            // row.
            grid.Columns["RuleTypeCode"].Visible = false;

            grid.Columns["Code"].Visible = false;

            grid.Columns["IsPrintDef"].Visible = false;

            grid.Columns["Active"].Value = LanguageManager.TranslateKey("EVVILIX",
                                                                        "Rule Status");

            grid.Columns["RuleType"].Value = LanguageManager.TranslateKey("EVVILIX",
                                                                          "Rule Type");

            grid.Columns["Rule"].Value = LanguageManager.TranslateKey("EVVILIX",
                                                                      "Rule");

            ((TextEditGridColumn)grid.Columns["Rule"].SpecificGridColumn).LinkObjectType = "14";
        }

        /// <summary>
        /// Column names added here are the keys that SetGrid, FillDataTable and OpenRulePressed
        /// use.
        /// </summary>
        private void CreateSchema()
        {
            grid.DataTable.Columns.Add("Active", TextColumnType);

            grid.DataTable.Columns.Add("RuleType", TextColumnType);

            grid.DataTable.Columns.Add("RuleTypeCode", TextColumnType);

            grid.DataTable.Columns.Add("Code", TextColumnType);

            grid.DataTable.Columns.Add("Rule", TextColumnType);

            grid.DataTable.Columns.Add("IsPrintDef", TextColumnType);
        }

        /// <summary>
        /// Appends one row per rule and fills the row just added; the third rule goes to index 2.
        /// Active is written as translated group text rather than Y or N.
        /// </summary>
        private void FillDataTable(List<Rule> rules)
        {
            foreach (Rule rule in rules)
            {
                grid.DataTable.Rows.Add();

                var rowIndex = grid.DataTable.Rows.Count - 1;
                
                grid.DataTable.SetValue("Active", rowIndex, (rule.Active) ?
                                        LanguageManager.TranslateKey("EVVILIX", "Active Rules") :
                                        LanguageManager.TranslateKey("EVVILIX", "Inactive Rules"));

                grid.DataTable.SetValue("RuleType", rowIndex, rule.RuleType);

                grid.DataTable.SetValue("RuleTypeCode", rowIndex, rule.RuleTypeCode);

                grid.DataTable.SetValue("Code", rowIndex, rule.Code);

                grid.DataTable.SetValue("Rule", rowIndex, rule.Name);

            }
        }

        /// <summary>
        /// Turns each row into a Rule and keeps it only if it applies to FormType; the reader is
        /// disposed when the loop ends or throws. A rule is active only when the value is exactly
        /// "Y".
        /// </summary>
        private void AddRulesFromQuery(string query)
        {
            using (DbDataReader reader = QueryUtils.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    Rule rule = new Rule((string)reader["Code"], (string)reader["RuleName"], (string)reader["RuleType"], ((string)reader["Active"]) == "Y");

                    string formType = (string)reader["FormType"];

                    // Read only for optimizer rows, since the function button, new items and item
                    // placement queries do not select EventType.
                    string eventType = rule.RuleTypeCode == RuleType_OPT ? (string)reader["EventType"] : String.Empty;

                    // && binds tighter than ||, so an optimizer row with the print definition
                    // event type matches through its print definitions, and every other row
                    // through its form type list.
                    if (eventType != PrintDefEventType && IsMatchingFormType(formType) ||
                        eventType == PrintDefEventType && IsMatchingPrintDefinition(formType))
                    {
                        rules.Add(rule);
                    }
                }
            }
        }

        /// <summary>
        /// True when any comma-separated entry, trimmed and upper-cased, equals FormType
        /// upper-cased; "139, 140" matches "140". An empty list yields one empty entry, which
        /// matches only an empty FormType.
        /// </summary>
        private bool IsMatchingFormType(string commaSeparatedFormTypes)
        {
            bool result = false;

            string[] tokens = commaSeparatedFormTypes.Split(',');

            foreach (string token in tokens)
            {
                if (token.Trim().ToUpper() == FormType.ToUpper())
                {
                    result = true;

                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Each name is looked up separately, and the first whose form type equals FormType exactly
        /// counts as a match. Always false when ZenterelDesigner is not installed.
        /// </summary>
        private bool IsMatchingPrintDefinition(string commaSeparatedPrintDefs)
        {
            if (!ZenterelDesigner.IsInstalled)
                return false;

            bool result = false;

            string[] tokens = commaSeparatedPrintDefs.Split(',');


            foreach (string token in tokens)
            {
                // Quotes are doubled so a name containing ' stays inside the SQL literal; entries
                // are not trimmed, so "A, B" looks up " B".
                string query = QueryUtils.FormatQuery(String.Format(PrintDefQueryTemplate, token.Replace("'", "''")));

                object o = QueryUtils.ExecuteScalar(query);

                // Null results are skipped; the comparison is case-sensitive.
                if (o != null && (string)o == FormType)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }


        /// <summary>
        /// Attaches OpenRulePressed to link presses in the Rule column.
        /// </summary>
        private void RegisterHandlers()
        {
            ((TextEditGridColumn)grid.Columns["Rule"].SpecificGridColumn).AddHandler_LinkPressed(AllFormModes,
                                                                                                new LinkPressedEventHandler(OpenRulePressed));
        }

        /// <summary>
        /// Opens the editor for the pressed row by its hidden RuleTypeCode. Optimizer and function
        /// button rules are found by Code and UDT configurations by rule name, while the new items
        /// and item placement forms open without the row's rule. Failures are logged and shown on
        /// the status bar.
        /// </summary>
        private void OpenRulePressed(LinkPressed e)
        {
            // Stops SAP's own link action, so only the editor opened below appears.
            e.ExecuteSAPAction = false;

            try
            {
                string code = grid.GetValue("Code", e.Row);

                string ruleType = grid.GetValue("RuleTypeCode", e.Row);

                string rule = grid.GetValue("Rule", e.Row);

                switch (ruleType)
                {
                    case "VAL":

                        var efRule = EasyFunctionRule.GetByName(rule);

                        new EasyFunctionsForm().Show(efRule);

                        break;

                    case RuleType_OPT:

                        var optLink = OptimizerUDOLink.GetByRuleCode(code);

                        var optimizerForm = new OptimizerForm2();

                        optimizerForm.Show(optLink);

                        break;

                    case RuleType_FB:

                        var fbLink = FunctionButtonUDOLink.GetByRuleCode(code);

                        var functionButtonForm = new FunctionButtonForm2();

                        functionButtonForm.Show(fbLink);

                        break;

                    case RuleType_NI:

                        NewItemForm2.GetForm();

                        break;

                    case RuleType_IP:

                        PlacementForm2.GetObject();

                        break;

                    case RuleType_UDT:
                        // For UDT rows the displayed rule name holds U_NameId, which is what Load
                        // receives.
                        var udtConfig = new BrilaNix.View.UDTConfigForm(false);
                        udtConfig.Load(rule);

                        break;
                }
            }
            catch(Exception ex)
            {
                ModuleUtils.Log(ex);

                SwissAddonFramework.Messaging.StatusBar.WriteError("Failed to open rule");
            }
        }
    }
}
