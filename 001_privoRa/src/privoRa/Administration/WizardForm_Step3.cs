/*
 * Third wizard page: shows a fixed list of optional functions as check-box rows and, on Next,
 * hands the grid to the configuration metadata before opening step 4. The constructor builds the
 * controls, loads the form hidden, fills the grid, shows the form, attaches the Next handler and
 * then closes the page that opened it. Like the other steps, it takes its install type from the
 * previous form.
 */
using SwissAddonFramework.DI;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Utils;
using System;

namespace privoRa.Administration
{
    internal class WizardForm_Step3 : WizardForm_Base
    {
        /// <summary>
        /// Order matters here. The grid can only be queried after Load has put it on the form. The
        /// previous page is closed only once this page is fully built, so an exception before that
        /// point leaves the previous page open.
        /// </summary>
        public WizardForm_Step3(IWizardForm previousForm)
        {
            this.InitForm(previousForm);
            this.InitComponents();

            this.f.Visible = false; //prevent bubbling issues
            this.f.Load();
            this.InitGrid();
            this.f.Visible = true;

            this.InitHandlers();

            previousForm.GetBaseForm().Close();
        }

        internal override void InitComponents()
        {
            this.lblTitle.Value = "zenterel country package installation wizard - STEP 3 of 6";
            this.lblDescription.Value = "";

            Label lbl2 = Label.CreateNew("LBL_P1");
            lbl2.Width = 500;
            lbl2.Value = LanguageManager.T(Administration.GUID, "Please choose which functionalities you would like to enable:");
            lbl2.SetPosition(this.lblDescription);
            // The label starts from the description label's position and is then pushed down by
            // its own height plus a 70-unit gap.
            lbl2.Top = lbl2.Top + lbl2.Height + 70;
            lbl2.Enabled = false;

            Grid grid = Grid.CreateNew("GRID_1");
            grid.SetPosition(lbl2);
            // The grid sits 5 units under the prompt and takes the prompt's 500 width.
            grid.Top = lbl2.Top + lbl2.Height + 5;
            grid.Width = lbl2.Width;
            grid.Height = 200;


            this.f.AddItem(lbl2);
            this.f.AddItem(grid);
        }

        public override STEP GetStepId()
        {
            return STEP.STEP_3;
        }

        public override INSTALL_TYPE GetInstallType()
        {
            return previousForm.GetInstallType();
        }

        private void InitHandlers()
        {
            // The Next button BTN_1 is looked up on the loaded form, and its handler runs in all
            // form modes.
            Button.GetFromUID(f, "BTN_1").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, ButtonNextPressed);
        }

        private void ButtonNextPressed(ItemPressed ev)
        {
            try
            {
                // SetModuleConfiguration receives the whole grid. It must run before step 4 is
                // constructed, because step 4 fills its own grid from GetModuleList inside its
                // constructor.
                ConfigMetaData cfgMeta = this.GetConfigMetaData();

                Grid grid = Grid.GetFromUID(f, "GRID_1");
                cfgMeta.SetModuleConfiguration(grid);
                new WizardForm_Step4(this);
            }
            catch (Exception ex)
            {
                // Any failure goes to the status bar and the debug log, and the form is closed,
                // which ends the wizard at this step.
                StatusBar.WriteError("An error occurred in the wizard / step 3" + ex.Message);
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                f.Close();
            }
        }

        private void InitGrid()
        {
            // Sixteen literal rows are joined with UNION ALL, so rows that share a module name are
            // all kept. Every row starts unticked ('N'), and the module column groups the
            // descriptions under four module names.
            string query = @"SELECT 'N' AS [is active], 'enterprise search' AS module, 'fast search engine for all your marketing documents and master data' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'enterprise search' AS module, 'see all documents recently modified in one view' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'enterprise search' AS module, 'see all your own open documents in one view' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'designer' AS module, 'report engine to create reports' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'designer' AS module, 'attractive layout for all your marketing documents and master data' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'designer' AS module, 'create and send marketing campaigns to customers' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'accounting' AS module, 'full package of financial, sales and service reports' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'customize' AS module, 'create your own validation behaviors' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'customize' AS module, 'modify and personalize SAP standard workflows' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'customize' AS module, 'validate email address on Business Partner' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'customize' AS module, 'wallpaper on SAP Business One' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'customize' AS module, 'prevent adding the same BP multiple times' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'customize' AS module, 'create activities on batch printing' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'customize' AS module, 'copy BP Data on clipboard' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'customize' AS module, 'add new menus to SAP Business One' AS description
                                UNION ALL
                                SELECT 'N' AS [is active], 'customize' AS module, 'move fields on SAP forms' AS description";

            Grid grid = Grid.GetFromUID(f, "GRID_1");
            grid.ExecuteQuery(query);
            // The 'N'/'Y' text of "is active" is shown as a check box. The module column stays in
            // the grid data and is only hidden, so its value is still there for each row.
            grid.Columns["is active"].Type = GridColumn.Types.CheckBox;
            grid.Columns["module"].Visible = false;
            grid.Columns["description"].Editable = false;
            grid.AutoResizeColumns();
        }

    }
}
