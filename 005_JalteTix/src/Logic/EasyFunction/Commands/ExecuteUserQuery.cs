using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using System;
using System.Collections.Generic;

namespace JalteTix.Logic.EasyFunction.Commands {
    class ExecuteUserQuery : CommandBase, ICommand {

        private const int expectedArgCount = 2;
        /// <summary>
        /// Menu UID under which the query categories are searched.
        /// </summary>
        private const string UserQueriesMenuUID = "53248";

        public ExecuteUserQuery(string args, CustomizeEvent pVal) : base(args, pVal, expectedArgCount) {}

        /// <summary>
        /// Expects category, then query name. Both are placeholder-resolved and matched against
        /// menu captions ignoring case.
        /// </summary>
        public override void Execute() {
            try {
                ResolvePlaceHolders(ref Args[0]);
                ResolvePlaceHolders(ref Args[1]);
                
                MenuItem categoryMenu = GetMenuItem(UserQueriesMenuUID, Args[0], MenuItem.MenuType.mt_POPUP);
                if (categoryMenu == null) {
                    throw new EasyFunctionException(String.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid query category"), Args[0]));
                }
                MenuItem queryMenu = GetMenuItem(categoryMenu.UniqueID, Args[1], MenuItem.MenuType.mt_STRING);
                if (queryMenu == null) {
                    throw new EasyFunctionException(String.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid query name"), Args[1]));
                }

                queryMenu.Activate();
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Searches only the direct children of the parent, and the first child of the requested
        /// type wins. Returns null when no caption matches.
        /// </summary>
        private MenuItem GetMenuItem(string parentMenuUID, string value, MenuItem.MenuType menuType) {
            MenuItem menuItem = null;
            foreach (KeyValuePair<string, MenuItem> kvp in Menu.MainMenu.MenuItems[parentMenuUID].SubMenus.MenuItems) {
                if(kvp.Value.Type == menuType && kvp.Value.Value.ToLower() == value.ToLower()) {
                    menuItem = kvp.Value;
                    break;
                }
            }
            return menuItem;
        }
    }
}
