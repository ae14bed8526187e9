using DraviRo.Logic;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms.Integration;

namespace DraviRo.View {
    /// <summary>
    /// Singleton that adds the Booking Wizard entry under the accounting postings menu and removes
    /// it again.
    /// </summary>
    class MenuView {

        // UID for the Accounting Postings menu item, used to find the correct parent
        private const string ParentMenuUID = "1536";

        // UID for the BookingWizard submenu item
        private const string WizardMenuUID = "RENROLOR_BKW_WIZ";

        private static MenuView _instance = null;

        // Constructor
        public static MenuView Instance {
            get {
                // Created on first use. Every caller shares the same instance.
                if (_instance == null) {
                    _instance = new MenuView();
                }
                return _instance;
            }
        }
        private MenuView() { }

        // Methods
        public void InitializeMenu() {
            // Find parent
            MenuItem parentMenu = MenuItem.GetFromUID(ParentMenuUID);
            // Create new submenu item for BookingWizard
            MenuItem wizardMenu = MenuItem.CreateNew(WizardMenuUID);
            // The label is translated through the DraviRo language set.
            wizardMenu.Value = LanguageManager.T("DraviRo", "Booking Wizard");
            wizardMenu.Type = MenuItem.MenuType.mt_STRING;
            wizardMenu.AddHandler_Click(new MenuEventHandler(wizardMenuClicked));
            parentMenu.SubMenus.AddMenuItem(wizardMenu);
            // Load the menu structure
            parentMenu.Load();
        }

        public void RemoveMenu() {
            MenuItem pm = MenuItem.GetFromUID(ParentMenuUID);
            // Checked first so removal does nothing when the entry was never added.
            if (pm.SubMenus.MenuItems.ContainsKey(MenuView.WizardMenuUID)) {
                pm.SubMenus.Remove(MenuView.WizardMenuUID);
            }
        }

        // Event Handlers
        private void wizardMenuClicked(MenuClick e) {
            // Failures while opening the form are logged and shown on the status bar instead of
            // escaping the menu event.
            try {
                WizardForm f = new WizardForm();
                f.Show();
            }
            catch (Exception ex) {
                Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
                StatusBar.WriteError(LanguageManager.T("DraviRo","Failed to create form"));
                return;
            }
        }
    }
}
