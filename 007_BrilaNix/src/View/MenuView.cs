/*
 * Adds, removes and handles one configuration menu item for UDT Handlers, placed under the
 * Customize popup inside the add-ons menu. A single lazily created instance holds no state of its
 * own. InitializeMenu adds the item and wires its click handler. RemoveMenu takes it out again. A
 * click opens the configuration form and reports any failure through the log and the status bar
 * instead of throwing.
 */
using BrilaNix.Logic;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using System;

namespace BrilaNix.View
{
    /// <summary>
    /// Singleton class with menu options.
    /// </summary>
    class MenuView
    {
        private const string ADDONS_POPUP_MENU_UID = "43523";
        private const string CUSTOMIZE_POPUP_MENU_UID = "COR_CUS_M1";
        private const string UDTCONFIG_MENU_UID = "COR_UDT_CF";

        // Singleton Implementation
        private static MenuView _instance;
        /// <summary>
        /// The instance is created on the first read of this property and reused afterwards.
        /// </summary>
        public static MenuView Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MenuView();
                }
                return _instance;
            }
        }
        private MenuView() { }
        // End of singleton implementation

        /// <summary>
        /// Initializes the menu options.
        /// </summary>
        public void InitializeMenu()
        {
            // Customize is fetched only after confirming it exists under the add-ons popup.
            // Otherwise the item is not created and only a log entry is written.
            if (MenuItem.GetFromUID(ADDONS_POPUP_MENU_UID).SubMenus.Exists(CUSTOMIZE_POPUP_MENU_UID))
            {
                MenuItem customizeMenu = MenuItem.GetFromUID(CUSTOMIZE_POPUP_MENU_UID);
                MenuItem udtCfgMenuItem = MenuItem.CreateNew(UDTCONFIG_MENU_UID);
                udtCfgMenuItem.Type = MenuItem.MenuType.mt_STRING;
                udtCfgMenuItem.Value = UDTUtils.Translate("LBL_UDTHandlerConfigMenu");
                udtCfgMenuItem.AddHandler_Click(udtMenuClicked);

                customizeMenu.SubMenus.AddMenuItem(udtCfgMenuItem);

                customizeMenu.Load();
            }
            else
            {
                UDTUtils.Log("Cannot create UDT Handler menu: Customize menu does not exist.");
            }
        }

        /// <summary>
        /// Removes the menu options.
        /// </summary>
        public void RemoveMenu()
        {
            if (MenuItem.GetFromUID(ADDONS_POPUP_MENU_UID).SubMenus.Exists(CUSTOMIZE_POPUP_MENU_UID))
            {
                MenuItem customizeMenu = MenuItem.GetFromUID(CUSTOMIZE_POPUP_MENU_UID);
                // The item is removed only when present, so calling RemoveMenu twice, or without a
                // prior InitializeMenu, does nothing.
                if (customizeMenu.SubMenus.Exists(UDTCONFIG_MENU_UID))
                {
                    customizeMenu.SubMenus.Remove(UDTCONFIG_MENU_UID);
                }
            }
        }

        /// <summary>
        /// <see cref="MenuEventHandler"/> of Click event for UDT Handler -> Config option.
        /// </summary>
        private void udtMenuClicked(MenuClick e)
        {
            try
            {
                // Any exception from building or loading the form is caught below, logged with its
                // details and shown as a translated status-bar error.
                UDTConfigForm cfgForm = new UDTConfigForm(false);
                cfgForm.Load();
            }
            catch (Exception ex)
            {
                String msg = UDTUtils.Translate("ERR_FailedToLoadConfigForm");
                UDTUtils.Log(msg, ex);
                StatusBar.WriteError(msg);
            }
            finally
            {
                // Set in finally so the flag is cleared both when the form opens and when it
                // fails.
                e.ExecuteSAPAction = false;
            }
        }
    }
}
