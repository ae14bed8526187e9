using System;
using System.IO;
using privoRa.Licencing;
using privoRa.Loader.Data;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;

namespace privoRa.Administration
{
    /// <summary>
    /// The administration form (menu "PririNix", form type COR_COR_Admin): imports a licence file,
    /// switches the installed modules on and off (COR_COR_MODULES) and edits the internet settings
    /// (proxy and timeout, COR_COR_SETTINGS).
    /// </summary>
    internal class AdministrationForm
    {
        private static readonly SettingsDTO.KEYS[] settingKeys = new SettingsDTO.KEYS[]
        {
            SettingsDTO.KEYS.InternetUpdateTimeout,
            SettingsDTO.KEYS.ProxyAddress,
            SettingsDTO.KEYS.ProxyPort,
            SettingsDTO.KEYS.ProxyUseTrusted,
            SettingsDTO.KEYS.ProxyUser,
            SettingsDTO.KEYS.ProxyPW,
            SettingsDTO.KEYS.ProxyDomain
        };

        private Form f;

        public AdministrationForm()
        {
            f = Form.CreateNewForm("COR_COR_Admin", SwissAddonFramework.Utils.UniqueStringGenerator.Next());
            f.Width = 600;
            f.Height = 520;
            f.Value = LanguageManager.T(Administration.GUID, "zenterel administration");

            //Licence file
            Label lblLicence = Label.CreateNew("LBL_LIC");
            lblLicence.Top = 10;
            lblLicence.Left = 10;
            lblLicence.Width = 150;
            lblLicence.Value = LanguageManager.T(Administration.GUID, "Licence file");

            TextEdit txtLicence = TextEdit.CreateNew("TXT_LIC");
            txtLicence.SetPosition(lblLicence);
            txtLicence.Left += lblLicence.Width + 5;
            txtLicence.Width = 300;

            Button btnImport = Button.CreateNew("BTN_IMP");
            btnImport.SetPosition(txtLicence);
            btnImport.Left += txtLicence.Width + 5;
            btnImport.Width = 100;
            btnImport.Value = LanguageManager.T(Administration.GUID, "Import");

            //Modules
            Label lblModules = Label.CreateNew("LBL_MOD");
            lblModules.SetPosition(lblLicence);
            lblModules.Top += 30;
            lblModules.Width = 300;
            lblModules.Value = LanguageManager.T(Administration.GUID, "Installed modules");

            Grid grid = Grid.CreateNew("GRID_MOD");
            grid.SetPosition(lblModules);
            grid.Top += lblModules.Height + 5;
            grid.Width = 560;
            grid.Height = 150;

            f.AddItem(lblLicence);
            f.AddItem(txtLicence);
            f.AddItem(btnImport);
            f.AddItem(lblModules);
            f.AddItem(grid);

            //Internet settings: one label and one field per key
            int top = grid.Top + grid.Height + 15;
            foreach (SettingsDTO.KEYS key in settingKeys)
            {
                Label lbl = Label.CreateNew("LBL_" + (int)key);
                lbl.Top = top;
                lbl.Left = 10;
                lbl.Width = 150;
                lbl.Value = LanguageManager.T(Administration.GUID, key.ToString());

                TextEdit txt = TextEdit.CreateNew("TXT_" + (int)key);
                txt.SetPosition(lbl);
                txt.Left += lbl.Width + 5;
                txt.Width = 300;
                txt.Value = SettingsDTO.GetValue(key);

                f.AddItem(lbl);
                f.AddItem(txt);
                top += 20;
            }

            Button btnSave = Button.CreateNew("BTN_SAVE");
            btnSave.Top = top + 10;
            btnSave.Left = 10;
            btnSave.Width = 100;
            btnSave.Value = LanguageManager.T(Administration.GUID, "Save settings");
            f.AddItem(btnSave);

            f.Load();
            InitGrid();

            Button.GetFromUID(f, "BTN_IMP").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, ButtonImportPressed);
            Button.GetFromUID(f, "BTN_SAVE").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, ButtonSavePressed);
            Grid.GetFromUID(f, "GRID_MOD").Columns["is active"].AddHandler_ItemPressed(ModeComponent.FormModes.All, null, ModuleActivePressed);
        }

        private void InitGrid()
        {
            Grid grid = Grid.GetFromUID(f, "GRID_MOD");
            grid.ExecuteQuery(@"SELECT [Code] AS [id], [U_ModuleGuid] AS [ModuleGuid], [U_ProductName] AS [Name], ISNULL([U_ProductVersion], '') AS [Version],
                                    CASE WHEN [U_IsActive] = 'Active' THEN 'Y' ELSE 'N' END AS [is active]
                                FROM [@COR_COR_MODULES] ORDER BY [U_ProductName]");
            grid.Columns["id"].Visible = false;
            grid.Columns["ModuleGuid"].Editable = false;
            grid.Columns["Name"].Editable = false;
            grid.Columns["Version"].Editable = false;
            grid.Columns["is active"].Type = GridColumn.Types.CheckBox;
            grid.AutoResizeColumns();
        }

        private void ButtonImportPressed(ItemPressed ev)
        {
            string file = TextEdit.GetFromUID(f, "TXT_LIC").Value;
            try
            {
                // ImportLicenceFile tells the user itself why a file is refused.
                if (LicenceManager.ImportLicenceFile(File.ReadAllText(file)))
                {
                    StatusBar.WriteSucess(LanguageManager.T(Administration.GUID, "Licence installed."));
                    InitGrid();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("Licence import: " + ex, Debug.DebugLevel.ERROR);
                MessageBox.Show(LanguageManager.T(Administration.GUID, "The licence file could not be read: ") + ex.Message, "OK");
            }
        }

        private void ModuleActivePressed(ItemPressed e)
        {
            if (e.Row < 0)
            {
                return;
            }
            Grid grid = Grid.GetFromUID(f, "GRID_MOD");
            ModuleDTO module = new ModuleDTO();
            module.Code = grid.GetValue("id", e.Row);
            module.Load();
            module.IsActive = grid.GetValue("is active", e.Row) == "Y" ? "Active" : "Inactive";
            module.Save();
            StatusBar.WriteSucess(module.ModuleGuid + ": " + module.IsActive);
        }

        private void ButtonSavePressed(ItemPressed ev)
        {
            foreach (SettingsDTO.KEYS key in settingKeys)
            {
                SettingsDTO.SetValue(key, TextEdit.GetFromUID(f, "TXT_" + (int)key).Value);
            }
            StatusBar.WriteSucess(LanguageManager.T(Administration.GUID, "Settings saved."));
        }
    }
}
