/*
 * Fifth wizard page: on the left, a list of unlocked users; on the right, the selected user's
 * licence rows. Each licence row has a "Use licence" check box and shows the available count and
 * expiry taken from LicenceManager. Clicking a user rebuilds the licence grid. Ticking or
 * unticking a licence checks the remaining count, saves the flag through LicenceDTO and rebuilds
 * the grid so the counts refresh. After building, the page clicks the row of the logged-in company
 * user. Next only opens step 6, because each tick is saved as it happens.
 */
using privoRa.Licencing;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Utils;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace privoRa.Administration
{
    internal class WizardForm_Step5 : WizardForm_Base
    {
        /// <summary>
        /// The user grid is filled first and selects row 0, so InitGrid_Modules has a user to
        /// query. SelectCurrentUser runs after InitHandlers, so the user grid's press handler is
        /// attached before the cell is clicked.
        /// </summary>
        public WizardForm_Step5(IWizardForm previousForm)
        {
            this.InitForm(previousForm);
            this.InitComponents();

            this.f.Visible = false; //prevent bubbling issues
            this.f.Load();
            this.InitGrid_Users();
            this.InitGrid_Modules();
            this.f.Visible = true;

            this.InitHandlers();

            this.SelectCurrentUser();

            previousForm.GetBaseForm().Close();
        }

        internal override void InitComponents()
        {
            this.lblTitle.Value = "zenterel country package installation wizard - STEP 5 of 6";
            this.lblDescription.Value = LanguageManager.T(Administration.GUID, "The following products require a licence. Please assign a licence to the user");

            Grid grid = Grid.CreateNew("GRID_1");
            grid.SetPosition(lblDescription);
            grid.Left = lblDescription.Left;
            grid.Top = 170;
            // The grids start at a fixed top of 170 and take the form height minus 270. The module
            // grid copies that size and position, then sits 5 units to the right of the 150-wide
            // user grid.
            grid.Height = f.Height - 270;
            grid.Width = 150;
            grid.SelectionMode = Grid.SelectionModes.RowOnly;

            Grid grid2 = Grid.CreateNew("GRID_2");
            grid2.SetSizeAndPosition(grid);
            grid2.Left = grid.Left + grid.Width + 5;
            grid2.Width = 500;
            grid2.SelectionMode = Grid.SelectionModes.RowOnly;


            this.f.AddItem(grid);
            this.f.AddItem(grid2);
        }

        public override STEP GetStepId()
        {
            return STEP.STEP_5;
        }

        public override INSTALL_TYPE GetInstallType()
        {
            return previousForm.GetInstallType();
        }

        private void InitHandlers()
        {
            Grid.GetFromUID(f, "GRID_1").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, GridUser_ItemPressed);

            Grid.GetFromUID(f, "GRID_2").Columns["Use licence"].AddHandler_ItemPressed(ModeComponent.FormModes.All, null, GridModules_ItemPressed);

            Button.GetFromUID(f, "BTN_1").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, ButtonNextPressed);
        }

        private void ButtonNextPressed(ItemPressed ev)
        {
            try
            {
                new WizardForm_Step6(this);
            }
            catch (Exception ex)
            {
                StatusBar.WriteError("An error occurred in the wizard / step 5" + ex.Message);
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                f.Close();
            }
        }

        private void GridUser_ItemPressed(ItemPressed e)
        {
            Grid gridUser = Grid.GetFromUID(f, "GRID_1");

            // The pressed row is added to the selection and the licence grid is rebuilt for it.
            // With an empty user list nothing happens.
            if (gridUser.Rows.Count > 0)
            {
                gridUser.SelectedRows.Add(e.Row);
                this.InitGrid_Modules();
            }


        }

        private void InitGrid_Users()
        {
            Grid gridUser = Grid.GetFromUID(f, "GRID_1");

            // Locked users and users in group 99 are left out. SelectCurrentUser repeats this
            // filter and the USER_CODE ordering to work out a row index, so both places must stay
            // identical.
            string query = "SELECT USERID AS id, USER_CODE AS Usercode FROM OUSR WHERE Locked != 'Y' AND GROUPS != 99 ORDER BY USER_CODE";

            gridUser.ExecuteQuery(query);
            gridUser.Columns["id"].Visible = false;

            gridUser.Columns["Usercode"].Editable = false;
            // The column title shows the number of users, e.g. "Usercode (12)" for twelve rows.
            gridUser.Columns["Usercode"].Value = "Usercode (" + gridUser.Rows.Count + ")";
            gridUser.AutoResizeColumns();

            if (gridUser.Rows.Count > 0)
            {
                // Preselects the first user so the module grid built next in the constructor has
                // data.
                gridUser.SelectedRows.Add(0);
            }
        }

        private void InitGrid_Modules()
        {
            Grid gridModules = Grid.GetFromUID(f, "GRID_2");
            Grid gridUsers = Grid.GetFromUID(f, "GRID_1");

            // Without a selected user, the licence grid is left as it is.
            if(gridUsers.SelectedRows.Count == 0)
            {
                return;
            }

            try
            {
                if (gridUsers.SelectedRows.Count == 0)
                {
                    return;
                }

                // Freezing stops redraws during the rebuild. The finally block unfreezes the form
                // even when the query or a parse fails, because errors are only logged here and
                // not rethrown.
                f.Freeze(true);

                Dictionary<string, Licence> licences = LicenceManager.GetLicences();

                // Takes the user id from the first entry of the selection.
                string userId = gridUsers.GetValue("id", gridUsers.SelectedRows.RowIndex(0));

                // Returns one row per licence record of this user. Name and Version come from the
                // module table and are '' when it has no record for the GUID. Available first
                // holds, as text, the number of used licences of that module held by unlocked
                // users outside group 99. Valid until is an empty placeholder that is filled from
                // the licence below.
                string query_constantPart = @"SELECT T1.Code as id,
	                                T1.U_ModuleGuid AS ModuleGuid,
                                    ISNULL(T1.U_IsLUsed,'N') AS 'Use licence',
	                                ISNULL((SELECT T0.U_ProductName FROM [@COR_COR_MODULES] T0 WHERE T0.U_ModuleGuid=T1.U_ModuleGuid),'') AS Name, 
	                                ISNULL((SELECT T0.U_ProductVersion FROM [@COR_COR_MODULES] T0 WHERE T0.U_ModuleGuid=T1.U_ModuleGuid),'') AS Version,
	                                ISNULL( CONVERT(varchar, (SELECT COUNT(T2.Code) FROM [@COR_COR_LICENCE] T2 WHERE T2.U_ModuleGuid=T1.U_ModuleGuid AND ISNULL(T2.U_IsLUsed, 'N') = 'Y' AND T2.U_UserId IN (SELECT USERID FROM OUSR WHERE Locked != 'Y' AND GROUPS != 99))), '0') AS 'Available',
	                                CONVERT(varchar, '') AS 'Valid until'
                                FROM [@COR_COR_LICENCE] T1
                                WHERE T1.U_UserId = '" + (userId ?? "").Replace("'", "''") + @"'
                                ORDER BY Name, T1.U_ModuleGuid ASC";

                gridModules.ExecuteQuery(query_constantPart);
                gridModules.Columns["id"].Visible = false;
                gridModules.Columns["ModuleGuid"].Visible = false;
                gridModules.Columns["Name"].Editable = false;
                gridModules.Columns["Name"].Value = "Name";
                gridModules.Columns["Version"].Editable = false;
                gridModules.Columns["Version"].Value = "Version";
                gridModules.Columns["Use licence"].Type = GridColumn.Types.CheckBox;
                gridModules.Columns["Use licence"].Value = "Use licence";

                gridModules.Columns["Available"].Editable = false;
                gridModules.Columns["Available"].Value = "Available";
                gridModules.Columns["Valid until"].Editable = false;
                gridModules.Columns["Valid until"].Value = "Valid until";


                for (int i = 0; i < gridModules.Rows.Count; i++)
                {
                    string moduleGuid = gridModules.GetValue("ModuleGuid", i);
                    if (!licences.ContainsKey(moduleGuid))
                    {
                        //this might happen in freeware mode / test phase...

                        Debug.WriteMessage("Licence not in list for module " + moduleGuid, Debug.DebugLevel.WARNING);
                        // Such rows keep the raw used count in Available and an empty Valid until.
                        continue;
                    }
                    Licence licence = licences[moduleGuid];

                    // Name falls back to the licence's module name and then to its GUID; Version
                    // falls back to the licence version.
                    if (gridModules.GetValue("Name", i) == "")
                    {
                        gridModules.SetValue("Name", i, string.IsNullOrEmpty(licence.ModuleName) ? licence.ModuleGuid : licence.ModuleName);
                    }

                    if (gridModules.GetValue("Version", i) == "")
                    {
                        gridModules.SetValue("Version", i, licence.ModuleVersion);
                    }

                    // Turns the used count into remaining/total: with 5 licenced users and 2 in
                    // use, the cell becomes "3/5".
                    gridModules.SetValue("Available", i, (licence.NOfLicencedUsers - int.Parse(gridModules.GetValue("Available", i))) + "/" + licence.NOfLicencedUsers);
                    gridModules.SetValue("Valid until", i, licence.ValidUntil.ToShortDateString());

                }

                gridModules.AutoResizeColumns();

            }
            catch (Exception ex)
            {
                Debug.WriteMessage("DoLicenceGridQuery: " + ex.Message, Debug.DebugLevel.ERROR);
            }
            finally
            {
                f.Freeze(false);
            }
        }

        protected void GridModules_ItemPressed(ItemPressed e)
        {
            Grid gridModules = Grid.GetFromUID(f, "GRID_2");

            // The handler is attached to the column, but the column id is checked again and
            // presses with no data row are ignored. A value of 'Y' is treated as a new tick.
            if (e.ColUID == "Use licence" && e.Row >= 0)
            {
                bool checkMarked = gridModules.GetValue("Use licence", e.Row) == "Y" ? true : false;
                string moduleGuid = gridModules.GetValue("ModuleGuid", e.Row);

                int noOfUsers;

                //Check if we have one more license left.
                try
                {
                    // If counting fails, the user is told and the change is neither checked nor
                    // saved, though the tick stays in the grid.
                    noOfUsers = LicenceManager.CountLicencedUsers(moduleGuid);
                }
                catch (Exception)
                {
                    Dictionary<string, string> prms = new Dictionary<string, string>();
                    prms.Add("@prmTot", moduleGuid);

                    Debug.WriteMessage("Could not count total user licence (" + moduleGuid + ") number", Debug.DebugLevel.WARNING);
                    MessageBox.Show("Could not count total user licence (@prmTot) number", "OK");
                    return;
                }

                //Get the number of users, to well, count the noOfUsers
                Dictionary<string, Licence> licences = LicenceManager.GetLicences();

                // A tick is refused when one more user would go over the licence: with 3 licenced
                // users and 3 already counted, 3 + 1 > 3, so the cell is reset to 'N' and nothing
                // is saved. Unticking, or a module missing from the licence list, skips this
                // check.
                if (licences.ContainsKey(moduleGuid) && checkMarked == true && noOfUsers + 1 > licences[moduleGuid].NOfLicencedUsers)
                {
                    gridModules.SetValue(e.ColUID, e.Row, "N");

                    MessageBox.Show("No more licences available for this product", "OK");
                    return;
                }


                //Save the data in the system
                Loader.Data.LicenceDTO lau = new Loader.Data.LicenceDTO();
                // The hidden id is the licence record's Code. The record is loaded by it, given
                // the cell's 'Y' or 'N' and saved.
                lau.Code = gridModules.GetValue("id", e.Row);
                lau.Load();
                lau.IsLUsed = gridModules.GetValue(e.ColUID, e.Row);
                lau.Save();

                // Rebuilding recomputes the remaining counts after the change.
                this.InitGrid_Modules();
            }
        }

        private void SelectCurrentUser()
        {
            // ROW_NUMBER over the same filter and ordering as InitGrid_Users gives the user's
            // 1-based position in GRID_1.
            string query = @"SELECT RowId FROM
                            (
                            SELECT USERID AS id, USER_CODE AS Usercode, ROW_NUMBER() OVER(ORDER BY USER_CODE) AS RowId
                            FROM OUSR 
                            WHERE Locked != 'Y' AND GROUPS != 99
                            --ORDER BY USER_CODE
                            ) T1
                            WHERE T1.Usercode = '@userCode'";

            // The logged-in company user name is put into the literal with its single quotes
            // doubled.
            query = query.Replace("@userCode", (B1Connector.GetB1Connector().Company.UserName ?? "").Replace("'", "''"));

            int rowIndex = -1;

            using (SqlDataReader oRecordSet = B1Connector.GetB1Connector().ExecuteQuery(query))
            {
                if (oRecordSet.Read())
                {
                    // Converts the 1-based row number into the grid's 0-based index: RowId 3
                    // becomes row 2.
                    rowIndex = Convert.ToInt32(oRecordSet[0]) - 1;
                }
            }

            // If the user is not in the list, for example because the account is locked, the
            // first-row selection made earlier stays.
            if (rowIndex >= 0)
            {
                Grid gridUser = Grid.GetFromUID(f, "GRID_1");
                gridUser.Columns["Usercode"].Cells[rowIndex].Click();
            }
        }
    }
}
