/*
 * Fourth wizard page: lists the modules from the configuration metadata with their activation
 * check boxes prefilled. Pressing the info picture in a row shows a short text for that module. On
 * Next, the page writes the choice back and marks every active module as active in the module
 * table before opening step 5. Construction follows the same order as the other steps: controls,
 * hidden load, grid fill, show, handlers, then closing the previous page. The info-column handler
 * can only be attached after InitGrid, because that column exists only once the grid query has
 * run.
 */
using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace privoRa.Administration
{
    internal class WizardForm_Step4 : WizardForm_Base
    {
        public WizardForm_Step4(IWizardForm previousForm)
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
            this.lblTitle.Value = "zenterel country package installation wizard - STEP 4 of 6";
            this.lblDescription.Value = LanguageManager.T(Administration.GUID, "Based on the previous selection, the following modules have been selected for you");

            Label lbl2 = Label.CreateNew("LBL_P1");
            lbl2.Width = 400;
            lbl2.Value = LanguageManager.T(Administration.GUID, "Please confirm the module selection:");
            lbl2.SetPosition(this.lblDescription);
            lbl2.Top = lbl2.Top + lbl2.Height + 70;
            lbl2.Enabled = false;

            Grid grid = Grid.CreateNew("GRID_1");
            grid.SetPosition(lbl2);
            grid.Top = lbl2.Top + lbl2.Height + 5;
            grid.Width = lbl2.Width;
            grid.Height = 150;

            // The rectangle frames the description box. Its caption label overlaps the top border
            // by 8 units, and the text box is inset 5 units from the left and 10 from the top,
            // being 10 narrower and 15 shorter than the frame.
            Rectangle rect = Rectangle.CreateNew();
            rect.UniqueID = "RECT_1";
            rect.SetPosition(grid);
            rect.Top = grid.Top + grid.Height + 15;
            rect.Width = grid.Width;
            rect.Height = 80;

            Label lbl1 = Label.CreateNew("LBL_P2");
            lbl1.SetPosition(rect);
            lbl1.Left += 15;
            lbl1.Top -= 8;
            lbl1.Value = LanguageManager.T(Administration.GUID, "Module description");
            lbl1.Width = 110;


            ExtendedTextEdit tb1 = ExtendedTextEdit.CreateNew("TXT_1");
            tb1.SetPosition(rect);
            tb1.Left = tb1.Left + 5;
            tb1.Top = tb1.Top + 10;
            tb1.Width = rect.Width - 10;
            tb1.Height = rect.Height - 15;
            tb1.Value = LanguageManager.T(Administration.GUID, "Click the 'i' Info Button to retrieve detailed info about a module");
            // Disabled so the text cannot be edited; only ShowDescriptionEvent changes it.
            tb1.Enabled = false;


            this.f.AddItem(lbl2);
            this.f.AddItem(grid);
            this.f.AddItem(rect);
            this.f.AddItem(lbl1);
            this.f.AddItem(tb1);
        }

        public override STEP GetStepId()
        {
            return STEP.STEP_4;
        }

        public override INSTALL_TYPE GetInstallType()
        {
            return previousForm.GetInstallType();
        }

        private void InitHandlers()
        {
            Grid.GetFromUID(f, "GRID_1").Columns["info"].AddHandler_ItemPressed(ModeComponent.FormModes.All, null, ShowDescriptionEvent);
            Button.GetFromUID(f, "BTN_1").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, ButtonNextPressed);
        }

        private void ButtonNextPressed(ItemPressed ev)
        {
            try
            {
                // Saving runs first. If it throws, step 5 is never opened and the catch closes
                // this page.
                this.SaveActivatedModules();
                new WizardForm_Step5(this);
            }
            catch (Exception ex)
            {
                StatusBar.WriteError("An error occurred in the wizard / step 4" + ex.Message);
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                f.Close();
            }
        }

        private void SaveActivatedModules()
        {
            ConfigMetaData cfgMeta = this.GetConfigMetaData();

            Grid grid = Grid.GetFromUID(f, "GRID_1");
            cfgMeta.SetModuleConfiguration(grid);

            foreach (ConfigMetaData.Module m in cfgMeta.GetModuleList())
            {
                if (m.Active)
                {
                    // Single quotes in the GUID are doubled so the value stays inside the SQL
                    // literal, and a null GUID is searched as an empty string.
                    string query = "SELECT TOP 1 Code FROM [@COR_COR_MODULES] WHERE U_ModuleGuid = '" + (m.ModuleGUID ?? "").Replace("'", "''") + "'";
                    // ExecuteScalar yields null when no row matches, and the IsNullOrEmpty check
                    // below treats that the same as an empty Code.
                    string moduleCode = (string)B1Connector.GetB1Connector().ExecuteScalar(query);

                    if (String.IsNullOrEmpty(moduleCode))
                    {
                        //No data in DB. So lets create the record for the DB
                        new Loader.Data.ModuleDTO()
                        {
                            IsActive = "Active",
                            ModuleGuid = m.ModuleGUID,
                            ProductName = m.DbModuleName
                        }.Save();
                    }
                    else
                    {
                        //we found data in the DB. So just update in the record
                        Loader.Data.ModuleDTO module = new Loader.Data.ModuleDTO();
                        module.Code = moduleCode;
                        module.Load();
                        module.IsActive = "Active";
                        module.Save();
                    }
                }

            }
        }

        private void ShowDescriptionEvent(ItemPressed e)
        {
            // Row -1 carries no data row, so there is no module to describe.
            if (e.Row == -1)
            {
                return;
            }

            Grid grid = Grid.GetFromUID(f, "GRID_1");
            string module = grid.GetValue("module", e.Row);

            // The hidden module text must match one of these four names exactly. Any other value
            // gets the fallback text.
            switch (module)
            {
                case "enterprise search":
                    ExtendedTextEdit.GetFromUID(f, "TXT_1").Value = LanguageManager.T(Administration.GUID, "enterprise search: find it in a flash");
                    break;
                case "designer":
                    ExtendedTextEdit.GetFromUID(f, "TXT_1").Value = LanguageManager.T(Administration.GUID, "zenterel designer: the best design, efficient management");
                    break;
                case "accounting":
                    ExtendedTextEdit.GetFromUID(f, "TXT_1").Value = LanguageManager.T(Administration.GUID, "zenterel accounting: standard financial reports for SAP® Business One.");
                    break;
                case "customize":
                    ExtendedTextEdit.GetFromUID(f, "TXT_1").Value = LanguageManager.T(Administration.GUID, "zenterel customize: easy, individual modifications");
                    break;
                default:
                    ExtendedTextEdit.GetFromUID(f, "TXT_1").Value = LanguageManager.T(Administration.GUID, "no information available...");
                    break;
            }
        }

        private void InitGrid()
        {
            //read from THIS file. not from SAP
            ConfigMetaData cfgMeta = this.GetConfigMetaData();
            List<ConfigMetaData.Module> all = cfgMeta.GetModuleList();

            //get the data from the file, not from SAP
            string query = "";
            foreach (ConfigMetaData.Module m in all)
            {
                // Each module becomes one SELECT followed by "UNION ". For two modules, one
                // active, the string is "SELECT 'Y' ... UNION SELECT 'N' ... UNION ", and the
                // trailing 6 characters "UNION " are cut off after the loop.
                string line = "SELECT '@@isActive' AS [is active], '@@moduleName' AS module, '@@picturePath' AS info  UNION ";
                line = line.Replace("@@isActive", m.Active ? "Y" : "N");
                // Quotes in the name and the path are doubled so they stay inside the SQL
                // literals. The info column holds the same picture path in every row.
                line = line.Replace("@@moduleName", (m.UIModuleName ?? "").Replace("'", "''"));
                line = line.Replace("@@picturePath", (Global.BaseDirectory + "\\PririNix\\wizardInfo.png").Replace("'", "''"));
                query += line;
            }
            // Plain UNION drops identical rows, so two modules with the same UI name and flag
            // appear only once. With an empty module list the query is still empty here, and
            // Remove gets a start index of -6, which throws.
            query = query.Remove(query.Length - 6, 6); //without the last UNION

            Grid grid = Grid.GetFromUID(f, "GRID_1");
            grid.ExecuteQuery(query);
            grid.Columns["is active"].Type = GridColumn.Types.CheckBox;
            grid.Columns["is active"].Width = 50;

            // The PICTURE type makes the info column show the image, and pressing it raises
            // ShowDescriptionEvent.
            grid.Columns["info"].Type = GridColumn.Types.PICTURE;
            grid.Columns["info"].Width = 50;

            grid.Columns["module"].Editable = false;
            grid.Columns["module"].Width = grid.Width - 150;
            grid.AutoResizeColumns();
        }
    }
}
