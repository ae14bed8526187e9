/*
 * A lazily created singleton that adds an "Import JV from Excel" entry under the menu with UID
 * "1536" and removes it again. The entry is added only when Utils.IsSupportedLocalization is true,
 * and a click on it builds and loads a new ImportUIWrapper form. Opening failures are logged and
 * shown on the status bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using SwissAddonFramework.Messaging;

using SeldaRix.Logic;

namespace SeldaRix.View
{
    class MenuView
    {
        #region Singleton Instance

        /// <summary>
        /// Created on the first read of Instance; later reads return the same object.
        /// </summary>
        private static MenuView _instance = null;
        public static MenuView Instance
        {
            get {
                if (_instance == null)
                {
                    _instance = new MenuView();
                }
                return _instance;
            }
            
        }

        #endregion

        private const string FinancialsMenuUID = "1536";
        private const string MenuUID = "COR_JVImport";

        private MenuView()
        {
        }

        #region Methods

        /// <summary>
        /// When the localization is not supported, no menu entry is created at all.
        /// </summary>
        public void InitializeMenu()
        {

            if (Utils.IsSupportedLocalization)
            {
                MenuItem finMenu = MenuItem.GetFromUID(FinancialsMenuUID);
                MenuItem importJVMenu = MenuItem.CreateNew(MenuUID);
                importJVMenu.Value = Utils.Translate("Import JV from Excel");
                importJVMenu.Type = MenuItem.MenuType.mt_STRING;
                finMenu.SubMenus.AddMenuItem(importJVMenu);
                importJVMenu.AddHandler_Click(this.OpenImportJE);

                finMenu.Load();
            }
        }

        public void RemoveMenu()
        {
            MenuItem finMenu = MenuItem.GetFromUID(FinancialsMenuUID);
            // Removes the entry only if it exists, so calling this when InitializeMenu added
            // nothing has no effect.
            if (finMenu.SubMenus.MenuItems.ContainsKey(MenuUID))
            {
                finMenu.SubMenus.Remove(MenuUID);
            }
        }

        #endregion

        /// <summary>
        /// Each click creates a separate form instance, with savePos set to true.
        /// </summary>
        private void OpenImportJE(MenuClick e)
        {
            try
            {
                View.ImportUIWrapper form = new View.ImportUIWrapper(true);
                form.LoadToSap(false, true);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
                SwissAddonFramework.Messaging.StatusBar.WriteError($"{Utils.Translate("Failed to load Journal Voucher import form")}: {ex.Message}");
            }
        }
    }
}
