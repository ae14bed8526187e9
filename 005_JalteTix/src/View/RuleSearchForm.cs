/*
 * Searches the add-on's configured rules of seven kinds by a text match and lists them in a grid,
 * where each rule name is a link that opens the editor for that rule's kind. The constructor loads
 * and translates the XML layout, binds the controls, ticks all four criteria and wires the search
 * button. Show fills the grid with a one-row placeholder query, and that first fill also registers
 * the link handler. A search checks the input, then GenerateQuery substitutes one filter per rule
 * kind into QueryTemplate. Each filter is built from the checkbox data sources. OpenRulePressed
 * reads the hidden type code and Code of the clicked row and opens the matching editor.
 */
using JalteTix.Logic;
using JalteTix.Logic.EasyFunction;
using JalteTix.Logic.FieldOptimizer;
using JalteTix.Logic.FunctionButton;
using JalteTix.Logic.RowFunction;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;

namespace JalteTix.View
{
    internal class RuleSearchForm
    {
        #region Members

        /// <summary>
        /// Each UNION branch returns the same four columns: a display label, a short type code read
        /// back by OpenRulePressed, the rule key and the rule name. The %..._FILTER% markers are
        /// replaced by GenerateQuery. The Easy Function and Row Function branches join child tables
        /// and use DISTINCT, since one rule can match through several child rows.
        /// </summary>
        private const string QueryTemplate = @"
            SELECT 'Optimizer' AS [RuleType], 'OPT' AS [RuleTypeCode], [Code], ISNULL([U_RuleName],'') AS [Rule] FROM [@LANVAVEL_FIELD] WHERE ISNULL([U_DeletedF],'') != 'Y' AND (%OPTIMIZER_FILTER%) UNION
            SELECT 'Function Button', 'FB', [Code], ISNULL([U_FunctionName],'') FROM [@COR_CUSTOM_FUNCB] WHERE ISNULL([U_DeletedF],'') != 'Y' AND (%FUNCTIONBUTTON_FILTER%) UNION 
            SELECT 'New Menu', 'NM', [Code], ISNULL([U_Description],'') FROM [@COR_CUSTOM_NEWMENU] WHERE ISNULL([U_DeletedF],'') != 'Y' AND (%NEWMENU_FILTER%) UNION
            SELECT 'New Items', 'NI', [Code], ISNULL([U_RuleName],'') FROM [@COR_CUSTOM_NEWITEMS] WHERE ISNULL([U_DeletedF],'') != 'Y' AND (%NEWITEMS_FILTER%) UNION
            SELECT 'Item Placement', 'IP', [Code], ISNULL([U_RuleName],'') FROM [@COR_CUSTOM_PLACE] WHERE ISNULL([U_DeletedF],'') != 'Y' AND (%ITEMPLACEMENT_FILTER%) UNION
            SELECT DISTINCT 'Easy Function', 'EF', R.[Code], ISNULL(R.[U_RuleName],'') FROM [@COR_CUSTOM_EFRULE] R LEFT JOIN [@COR_CUSTOM_EFCOND] C ON (C.[Code] = R.[Code]) WHERE (%EASYFUNCTION_FILTER%) UNION
            SELECT DISTINCT 'Row Function', 'RF', R.[Code], ISNULL(R.[U_RuleName],'') FROM [@COR_CUSTOM_RFRULE] R LEFT JOIN [@COR_CUSTOM_RFROW] ROW ON (ROW.[Code] = R.[Code]) LEFT JOIN [@COR_CUSTOM_RFACT] ACT ON (ACT.[Code] = R.[Code]) WHERE (%ROWFUNCTION_FILTER%)";
        /// <summary>
        /// Returns at most one row of empty strings with the same four column names as
        /// QueryTemplate, so the grid has its columns and the link column can be set up before any
        /// search.
        /// </summary>
        private const string InitialGridQuery = "SELECT TOP 1 '' AS [RuleType], '' AS [RuleTypeCode], '' AS [Code], '' AS [Rule] FROM [@COR_CUSTOM_CONF]";

        /// <summary>
        /// Data-source value that means a criterion checkbox is ticked.
        /// </summary>
        private const string YES_VALUE = "Y";

        private Form form;
        private Grid grid;
        private TextEdit txtSearch;
        private Button btnSearch;
        private UserDatasource dsRuleName;
        private UserDatasource dsExpression;
        private UserDatasource dsTriggerFormType;
        private UserDatasource dsActiveRules;

        private readonly string FormXmlPath = Constants.XMLPATH + "RuleSearchForm.xml";

        #endregion
        #region Properties

        private bool SearchRuleName
        {
            get
            {
                return this.dsRuleName.Value == YES_VALUE;
            }
        }
        private bool SearchExpression
        {
            get
            {
                return this.dsExpression.Value == YES_VALUE;
            }
        }
        /// <summary>
        /// True when the expression criterion is ticked and neither name nor form type is. New
        /// Items and Item Placement have no expression clause, so their filters would otherwise be
        /// "()" and use this to match nothing instead.
        /// </summary>
        private bool SearchExpressionOnly
        {
            get
            {
                return this.dsExpression.Value == YES_VALUE && !this.SearchRuleName && !this.SearchTriggerFormType;
            }
        }
        private bool SearchTriggerFormType
        {
            get
            {
                return this.dsTriggerFormType.Value == YES_VALUE;
            }
        }

        /// <summary>
        /// True when only the form-type criterion is ticked. New Menu, Easy Function and Row
        /// Function have no form-type clause, so their filters would otherwise be empty parentheses
        /// and use this to match nothing instead.
        /// </summary>
        private bool SearchTriggerFormTypeOnly
        {
            get
            {
                return this.dsTriggerFormType.Value == YES_VALUE && !this.SearchRuleName && !this.SearchExpression;
            }
        }

        private bool SearchActiveRules
        {
            get
            {
                return this.dsActiveRules.Value == YES_VALUE;
            }
        }

        #endregion
        #region Constructors

        public RuleSearchForm()
        {
            var formXmlDoc = new System.Xml.XmlDocument();
            formXmlDoc.Load(FormXmlPath);
            LanguageManager.TranslateXml("EVVILIX", formXmlDoc);
            // A generated suffix gives each instance its own form UID.
            this.form = Form.GetFormFromXML(formXmlDoc.OuterXml, "RENROLOR_CUSTOM_SEARCH" + UniqueStringGenerator.Next());
            this.form.Visible = false;

            this.txtSearch = TextEdit.GetFromUID(this.form, "T_SEARCH");
            this.btnSearch = Button.GetFromUID(this.form, "B_SEARCH");

            this.dsRuleName = UserDatasource.GetFromUID(this.form, "D_RULENAME");
            this.dsExpression = UserDatasource.GetFromUID(this.form, "D_EXPR");
            this.dsTriggerFormType = UserDatasource.GetFromUID(this.form, "D_TFTYPE");
            this.dsActiveRules = UserDatasource.GetFromUID(this.form, "D_ACTIVE");

            this.grid = Grid.GetFromUID(this.form, "G_RULES");
            this.grid.Enabled = false;

            // Set defaults.
            this.dsRuleName.Value = YES_VALUE;
            this.dsExpression.Value = YES_VALUE;
            this.dsTriggerFormType.Value = YES_VALUE;
            this.dsActiveRules.Value = YES_VALUE;

            this.btnSearch.AddHandler_ItemPressed(ModeComponent.FormModes.All, null, this.FindButtonPressed);
        }

        #endregion
        #region Methods
        #region Public

        /// <summary>
        /// Errors from loading or the first grid fill are only logged. The finally block unfreezes
        /// and shows the form in every case.
        /// </summary>
        public void Show()
        {
            try
            {
                this.form.Load();

                this.SetGrid(InitialGridQuery);
            }
            catch (Exception x)
            {
                ModuleUtils.Log(x);
            }
            finally
            {
                this.form.Freeze(false);
                this.form.Visible = true;
            }
        }

        #endregion
        #region Private

        /// <summary>
        /// Shared by the placeholder fill and real searches. Column visibility, sizing and link
        /// setup are reapplied after every ExecuteQuery.
        /// </summary>
        private void SetGrid(string query)
        {
            this.grid.ExecuteQuery(query);
            this.grid.CollapseLevel = 1;

            this.grid.AutoResizeColumns();
            this.grid.Columns["RuleTypeCode"].Visible = false;
            this.grid.Columns["Code"].Visible = false;
            // The Rule column takes the width left over, e.g. grid 500, RuleType 120, row header
            // 20 gives 500 - 120 - 20 - 18 = 342.
            this.grid.Columns["Rule"].Width = this.grid.Width - this.grid.Columns["RuleType"].Width - this.grid.Columns["RowsHeader"].Width - 18 /* Compensating for scrollbar. */;
            ((TextEditGridColumn)this.grid.Columns["Rule"].SpecificGridColumn).LinkObjectType = "14";

            // The link handler is added only when the placeholder query is loaded, so later
            // searches through SetGrid add no further handlers.
            if (query == InitialGridQuery)
            {
                ((TextEditGridColumn)this.grid.Columns["Rule"].SpecificGridColumn).AddHandler_LinkPressed(ModeComponent.FormModes.All, this.OpenRulePressed);
            }
        }

        private string GenerateQuery()
        {
            StringBuilder query = new StringBuilder(QueryTemplate);

            // Quotes are doubled so the text stays inside the SQL string literals of every filter;
            // for example, it's becomes it''s.
            string searchString = this.txtSearch.Value.Trim().Replace("'", "''");

            // Since not all rule types have the exact same structure, we need to use different queries.
            string optimizerFilter = this.GetOptimizerFilter(searchString);
            string functionButtonFilter = this.GetFunctionButtonFilter(searchString);
            string newMenuFilter = this.GetNewMenuFilter(searchString);
            string newItemFilter = this.GetNewItemFilter(searchString);
            string itemPlacementFilter = this.GetItemPlacementFilter(searchString);
            string easyFunctionFilter = this.GetEasyFunctionFilter(searchString);
            string rowFunctionFilter = this.GetRowFunctionFilter(searchString);

            query.Replace("%OPTIMIZER_FILTER%", optimizerFilter);
            query.Replace("%FUNCTIONBUTTON_FILTER%", functionButtonFilter);
            query.Replace("%NEWMENU_FILTER%", newMenuFilter);
            query.Replace("%NEWITEMS_FILTER%", newItemFilter);
            query.Replace("%ITEMPLACEMENT_FILTER%", itemPlacementFilter);
            query.Replace("%EASYFUNCTION_FILTER%", easyFunctionFilter);
            query.Replace("%ROWFUNCTION_FILTER%", rowFunctionFilter);

            return QueryUtils.FormatQuery(query.ToString());
        }

        /// <summary>
        /// Each filter builder starts with "(", so a length of 1 means no clause has been written
        /// yet. For "(" nothing is added; after "(ISNULL(...) LIKE '%x%'" an " OR " is appended.
        /// </summary>
        private void AppendOrIfNotEmpty(StringBuilder input)
        {
            if (input.Length > 1)
            {
                input.Append(" OR ");
            }
        }

        /// <summary>
        /// With name and form type ticked, active ticked and text abc, the result is
        /// "(ISNULL([U_RuleName],'') LIKE '%abc%' OR ISNULL([U_FormType],'') LIKE '%abc%') AND
        /// ISNULL([U_Active],'') = 'Y'". FindButtonPressed makes sure at least one of the three
        /// clauses is present.
        /// </summary>
        private string GetOptimizerFilter(string searchString)
        {
            StringBuilder filter = new StringBuilder();
            filter.Append("(");

            if (this.SearchRuleName)
            {
                filter.Append(string.Format("ISNULL([U_RuleName],'') LIKE '%{0}%'", searchString));
            }

            if (this.SearchExpression)
            {
                this.AppendOrIfNotEmpty(filter);

                filter.Append(string.Format("ISNULL([U_Expression],'') LIKE '%{0}%'", searchString));
            }

            if (this.SearchTriggerFormType)
            {
                this.AppendOrIfNotEmpty(filter);

                filter.Append(string.Format("ISNULL([U_FormType],'') LIKE '%{0}%'", searchString));
            }

            filter.Append(")");

            if (this.SearchActiveRules)
            {
                filter.Append(" AND ISNULL([U_Active],'') = 'Y'");
            }

            return filter.ToString();
        }

        /// <summary>
        /// Same shape as the optimizer filter, but the name is U_FunctionName and the expression is
        /// U_Function.
        /// </summary>
        private string GetFunctionButtonFilter(string searchString)
        {
            StringBuilder filter = new StringBuilder();
            filter.Append("(");

            if (this.SearchRuleName)
            {
                filter.Append(string.Format("ISNULL([U_FunctionName],'') LIKE '%{0}%'", searchString));
            }

            if (this.SearchExpression)
            {
                this.AppendOrIfNotEmpty(filter);

                filter.Append(string.Format("ISNULL([U_Function],'') LIKE '%{0}%'", searchString));
            }

            if (this.SearchTriggerFormType)
            {
                this.AppendOrIfNotEmpty(filter);

                filter.Append(string.Format("ISNULL([U_FormType],'') LIKE '%{0}%'", searchString));
            }
            
            filter.Append(")");

            if (this.SearchActiveRules)
            {
                filter.Append(" AND ISNULL([U_Active],'') = 'Y'");
            }

            return filter.ToString();
        }

        /// <summary>
        /// Menu entries have no form-type column. If only form type is ticked, "1 != 1" returns no
        /// rows from this branch rather than leaving "()".
        /// </summary>
        private string GetNewMenuFilter(string searchString)
        {
            StringBuilder filter = new StringBuilder();

            if (this.SearchTriggerFormTypeOnly)
            {
                filter.Append("1 != 1");
            }
            else
            {
                filter.Append("(");

                if (this.SearchRuleName)
                {
                    filter.Append(string.Format("ISNULL([U_Description],'') LIKE '%{0}%'", searchString));
                }

                if (this.SearchExpression)
                {
                    this.AppendOrIfNotEmpty(filter);

                    filter.Append(string.Format("ISNULL([U_Function],'') LIKE '%{0}%'", searchString));
                }

                filter.Append(")");

                if (this.SearchActiveRules)
                {
                    filter.Append(" AND ISNULL([U_Active],'') = 'Y'");
                }
            }

            return filter.ToString();
        }

        /// <summary>
        /// New-item rules have no expression column. If only expression is ticked, "1 != 1" empties
        /// this branch.
        /// </summary>
        private string GetNewItemFilter(string searchString)
        {
            StringBuilder filter = new StringBuilder();

            if (this.SearchExpressionOnly)
            {
                filter.Append("1 != 1");
            }
            else
            {
                filter.Append("(");

                if (this.SearchRuleName)
                {
                    filter.Append(string.Format("ISNULL([U_RuleName],'') LIKE '%{0}%'", searchString));
                }

                if (this.SearchTriggerFormType)
                {
                    this.AppendOrIfNotEmpty(filter);

                    filter.Append(string.Format("ISNULL([U_FormType],'') LIKE '%{0}%'", searchString));
                }

                filter.Append(")");

                if (this.SearchActiveRules)
                {
                    filter.Append(" AND ISNULL([U_Active],'') = 'Y'");
                }
            }

            return filter.ToString();
        }

        /// <summary>
        /// Same rules as the new-item filter: name or form type only, and nothing when only
        /// expression is ticked.
        /// </summary>
        private string GetItemPlacementFilter(string searchString)
        {
            StringBuilder filter = new StringBuilder();

            if (this.SearchExpressionOnly)
            {
                filter.Append("1 != 1");
            }
            else
            {
                filter.Append("(");

                if (this.SearchRuleName)
                {
                    filter.Append(string.Format("ISNULL([U_RuleName],'') LIKE '%{0}%'", searchString));
                }

                if (this.SearchTriggerFormType)
                {
                    this.AppendOrIfNotEmpty(filter);

                    filter.Append(string.Format("ISNULL([U_FormType],'') LIKE '%{0}%'", searchString));
                }

                filter.Append(")");

                if (this.SearchActiveRules)
                {
                    filter.Append(" AND ISNULL([U_Active],'') = 'Y'");
                }
            }

            return filter.ToString();
        }

        /// <summary>
        /// No active clause is appended here even when the active criterion is ticked. An
        /// expression match is on the rule's query or on any joined condition's commands, using the
        /// R and C aliases from QueryTemplate.
        /// </summary>
        private string GetEasyFunctionFilter(string searchString)
        {
            StringBuilder filter = new StringBuilder();

            if (this.SearchTriggerFormTypeOnly)
            {
                filter.Append("1 != 1");
            }
            else
            {
                filter.Append("(");

                if (this.SearchRuleName)
                {
                    filter.Append(string.Format("ISNULL(R.[U_RuleName],'') LIKE '%{0}%'", searchString));
                }

                if (this.SearchExpression)
                {
                    this.AppendOrIfNotEmpty(filter);

                    filter.Append(string.Format(
                        "(ISNULL(R.[U_Query],'') LIKE '%{0}%' OR ISNULL(C.[U_Commands],'') LIKE '%{0}%')",
                        searchString));
                }

                filter.Append(")");
            }

            return filter.ToString();
        }

        /// <summary>
        /// An expression match is on the rule's query, any joined row's commands or any joined
        /// action's commands, using the R, ROW and ACT aliases from QueryTemplate. No active clause
        /// is appended.
        /// </summary>
        private string GetRowFunctionFilter(string searchString)
        {
            StringBuilder filter = new StringBuilder();

            if (this.SearchTriggerFormTypeOnly)
            {
                filter.Append("1 != 1");
            }
            else
            {
                filter.Append("(");

                if (this.SearchRuleName)
                {
                    filter.Append(string.Format("ISNULL(R.[U_RuleName],'') LIKE '%{0}%'", searchString));
                }

                if (this.SearchExpression)
                {
                    this.AppendOrIfNotEmpty(filter);

                    filter.Append(string.Format(
                        "(ISNULL(R.[U_Query],'') LIKE '%{0}%' OR ISNULL(ROW.[U_Commands],'') LIKE '%{0}%' OR ISNULL(ACT.[U_Commands],'') LIKE '%{0}%')",
                        searchString));
                }

                filter.Append(")");
            }

            return filter.ToString();
        }

        /// <summary>
        /// The early returns still pass through finally, so the form is always unfrozen.
        /// </summary>
        private void FindButtonPressed(ItemPressed e)
        {
            try
            {
                this.form.Freeze(true);

                if (string.IsNullOrEmpty(this.txtSearch.Value.Trim()))
                {
                    StatusBar.WriteError(LanguageManager.TranslateKey("EVVILIX", "Please enter a search string."));
                    return;
                }

                // At least one of the three text criteria must be ticked; the active criterion
                // alone does not count. Otherwise the optimizer and function-button filters would
                // be empty parentheses.
                if (!this.SearchRuleName &&
                    !this.SearchExpression &&
                    !this.SearchTriggerFormType)
                {
                    StatusBar.WriteError(LanguageManager.TranslateKey("EVVILIX", "Please select search criteria."));
                    return;
                }

                string query = this.GenerateQuery();

                this.SetGrid(query);
            }
            catch (Exception x)
            {
                ModuleUtils.Log(x);

                // When a debugger is attached, the handler breaks into it after logging.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        private void OpenRulePressed(LinkPressed e)
        {
            // Turned off before the lookup, so only the dispatch below reacts to the link.
            e.ExecuteSAPAction = false;

            try
            {
                var type = this.grid.GetValue("RuleTypeCode", e.Row);
                var code = this.grid.GetValue("Code", e.Row);

                // The codes match the RuleTypeCode literals in QueryTemplate. NM, NI and IP open
                // their forms without using the row's Code, and an unknown code does nothing.
                switch (type)
                {
                    case "OPT":
                        var link = JalteTix.Logic.FieldOptimizer.OptimizerUDOLink.GetByRuleCode(code);
                        var optForm = new OptimizerForm2();
                        optForm.Show(link);
                        break;
                    case "FB":
                        var udoLink = JalteTix.Logic.FunctionButton.FunctionButtonUDOLink.GetByRuleCode(code);
                        var fuForm = new FunctionButtonForm2();
                        fuForm.Show(udoLink);
                        break;
                    case "NM":
                        NewMenuForm.GetForm();
                        break;
                    case "NI":
                        NewItemForm2.GetForm();
                        break;
                    case "IP":
                        PlacementForm2.GetObject();
                        break;
                    case "EF":
                        var ef = EasyFunctionRule.GetByKey(code);
                        var efForm = new EasyFunctionsForm();
                        efForm.Show(ef);
                        break;
                    case "RF":
                        var rf = RowFunctionRule.GetByKey(code);
                        var rfForm = new RowFunctionsForm();
                        rfForm.Show(rf);
                        break;
                }
            }
            catch (Exception x)
            {
                ModuleUtils.Log(x);

                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
        }

        #endregion
        #endregion
    }
}
