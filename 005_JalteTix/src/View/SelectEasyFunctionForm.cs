/*
 * Shows a small dialog that lists easy-function rule names and lets the user open one in
 * EasyFunctionsForm or create a new rule tied to the base form's trigger item and column. The
 * constructor builds the dialog in code, centred over the base form. Show fills the grid from a
 * UNION of literal selects, one per rule, and then registers the link and button handlers. Both
 * handlers start a background thread that closes this dialog once the opened editor reports it is
 * loaded.
 */
using JalteTix.Logic.EasyFunction;
using JalteTix.Logic.FieldOptimizer;
using SwissAddonFramework.Language;
using SwissAddonFramework.Utils;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace JalteTix.View
{
    internal class SelectEasyFunctionForm
    {
        private Form baseForm;
        private Form form;
        private Grid grid;
        private string triggerItemUID = string.Empty;
        private string triggerColUID = string.Empty;

        public SelectEasyFunctionForm(SwissAddonFramework.UI.Components.Form baseForm, string triggerItemUID, string triggerColUID)
        {
            this.baseForm = baseForm;
            this.triggerItemUID = triggerItemUID;
            this.triggerColUID = triggerColUID;

            this.CreateForm();
        }

        public void Show(List<EasyFunctionRule> rules)
        {
            try
            {
                this.form.Load();
                this.form.Freeze(true);

                string query = this.GenerateGridQuery(rules);
                this.SetGrid(query);

                this.RegisterHandlers();
                this.form.Visible = true;
            }
            catch (Exception x)
            {
                ModuleUtils.Log(x);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        private void CreateForm()
        {
            this.form = Form.CreateNewForm("RENROLOR_CUSTOM_SELEFRULE", SwissAddonFramework.Utils.UniqueStringGenerator.Next());

            this.form.AutoManaged = false;
            this.form.BorderStyle = SwissAddonFramework.UI.Components.Form.FormBorderStyle.FixedDialog;
            this.form.Value = LanguageManager.T("EVVILIX", "Select EasyFunction Rule");
            this.form.DefButton = "1";
            this.form.Visible = false;
            this.form.Width = 300;
            this.form.Height = 200;
            // Centres the dialog on the base form, e.g. base Left 100 and Width 800 give 100 +
            // (400 - 150) = 350. A base form no wider than 300 gets the same left edge instead;
            // Top follows the same rule.
            this.form.Left = (this.baseForm.Width > this.form.Width) ? this.baseForm.Left + (this.baseForm.Width / 2 - this.form.Width / 2) : this.baseForm.Left;
            this.form.Top = (this.baseForm.Height > this.form.Height) ? this.baseForm.Top + (this.baseForm.Height / 2 - this.form.Height / 2) : this.baseForm.Top;
            this.form.Visible = false;

            this.grid = Grid.CreateNew("G_RULES");
            this.grid.SetPosition(5, 5);
            this.grid.SetSize(280, 120);
            this.form.AddItem(this.grid);

            Button createButton = Button.CreateNew("B_CREATE");
            createButton.AffectsFormMode = true;
            createButton.Value = "Create new";
            createButton.SetPosition(5, 140);
            createButton.Width = 100;
            this.form.AddItem(createButton);
        }

        /// <summary>
        /// Each rule name becomes a literal row, with UNION between rows but not after the last.
        /// For rules A and B the query is SELECT TOP 1 'A' ... UNION SELECT TOP 1 'B' ... . Null
        /// names become empty, quotes are doubled, UNION drops repeated names, and an empty list
        /// yields an empty query.
        /// </summary>
        private string GenerateGridQuery(List<EasyFunctionRule> rules)
        {
            StringBuilder query = new StringBuilder();

            for (int i = 0; i < rules.Count; i++)
            {
                query.AppendLine(string.Format(
                    "SELECT TOP 1 '{0}' AS [Rule] FROM [@COR_CUSTOM_CONF]",
                    (rules[i].RuleName ?? string.Empty).Replace("'", "''")));

                if (i < rules.Count - 1)
                {
                    query.AppendLine("UNION");
                }
            }

            return QueryUtils.FormatQuery(query.ToString());
        }

        private void SetGrid(string query)
        {
            this.grid.ExecuteQuery(query);
            ((TextEditGridColumn)this.grid.Columns["Rule"].SpecificGridColumn).LinkObjectType = "14";
            // Sets the column's header text; the row header is hidden.
            this.grid.Columns["Rule"].Value = "Existing rules";
            this.grid.Columns["RowsHeader"].Visible = false;
            this.grid.AutoResizeColumns();
        }

        /// <summary>
        /// Runs after SetGrid, since the Rule column exists only once the query has been executed.
        /// </summary>
        private void RegisterHandlers()
        {
            ((TextEditGridColumn)this.grid.Columns["Rule"].SpecificGridColumn).AddHandler_LinkPressed(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, this.OpenRulePressed);
            Button.GetFromUID(this.form, "B_CREATE").AddHandler_ItemPressed(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, this.ButtonCreatePressed);
        }

        /// <summary>
        /// A background thread checks the editor's IsLoaded every 100 ms and closes this dialog
        /// when it is true. Being a background thread, it does not keep the process alive, and
        /// errors on it are logged.
        /// </summary>
        private void CloseWhenLoaded(EasyFunctionsForm efForm)
        {
            ThreadStart formCloser = new ThreadStart(() =>
            {
                try
                {
                    while (!efForm.IsLoaded)
                    {
                        Thread.Sleep(100);
                    }

                    this.form.Close();
                }
                catch (Exception threadEx)
                {
                    ModuleUtils.Log(threadEx);
                }
            });

            Thread thread = new Thread(formCloser);
            thread.IsBackground = true;
            thread.Start();
        }

        private void OpenRulePressed(LinkPressed e)
        {
            try
            {
                e.ExecuteSAPAction = false;

                string rule = this.grid.GetValue("Rule", e.Row);
                var efForm = new EasyFunctionsForm();

                // Started before the rule is looked up and shown, so the thread is already waiting
                // when the editor loads.
                this.CloseWhenLoaded(efForm);

                // The grid holds only names, so the rule is looked up by name rather than by key.
                var efRule = EasyFunctionRule.GetByName(rule);
                efForm.Show(efRule);
            }
            catch (Exception x)
            {
                ModuleUtils.Log(x);
            }
        }

        private void ButtonCreatePressed(SwissAddonFramework.UI.EventHandling.ItemEvents.ItemPressed e)
        {
            try
            {
                var efForm = new EasyFunctionsForm();

                this.CloseWhenLoaded(efForm);

                // Browsing is turned off and the base form and trigger UIDs are passed in, so the
                // new rule is created for the item and column that opened this dialog.
                efForm.AllowBrowsing = false;
                efForm.Show(this.baseForm, this.triggerItemUID, this.triggerColUID);
            }
            catch (Exception x)
            {
                ModuleUtils.Log(x);
            }
        }
    }
}
