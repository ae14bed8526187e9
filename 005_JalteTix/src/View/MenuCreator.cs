/*
 * Builds the add-on's menus through one shared instance created on first use. LoadBatchMenuItems
 * reads menu definitions from XmlMenus, translates them with MenuTranslator against a translations
 * file, and hands the resulting text to the SAP Business One client in a single LoadBatchActions
 * call. BatchMenuItem describes one menu entry, and Add appends such entries to an in-memory list
 * kept by the shared instance.
 */
using System.Collections.Generic;

#region Custom
using SAPbouiCOM;

using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
#endregion

namespace JalteTix.View {
    class MenuCreator {
        #region 싱글톤
        private static MenuCreator menuCreator;
        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static MenuCreator GetInstance() {
            if (menuCreator == null) {
                menuCreator = new MenuCreator();
            }
            return menuCreator;
        }

        /// <summary>
        /// Private, so the only way to obtain an instance is GetInstance.
        /// </summary>
        private MenuCreator() {
            
        }
        #endregion


        /// <summary>
        /// Mutable description of one menu entry. By default it hangs under parent "43520" with
        /// position "-1", is a string-type entry, enabled and unchecked.
        /// </summary>
        public class BatchMenuItem {

            protected bool isChecked = false;
            protected string uniqueId = "";
            /// <summary>
            /// Fields set here or through the constructors skip the Position setter's check, so
            /// "-1" or any other unparsed text can be stored this way.
            /// </summary>
            protected string position = "-1";
            protected string parentUniqueId = "43520";
            protected string value = "";
            protected SwissAddonFramework.UI.Components.MenuItem.MenuType type = SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_STRING;
            protected string picture = "";
            protected bool enabled = true;


            public BatchMenuItem() {
            }
            public BatchMenuItem(string uniqueId, string parentUniqueId, string value, string position, SwissAddonFramework.UI.Components.MenuItem.MenuType type, string picturePath) {
                this.uniqueId = uniqueId;
                this.parentUniqueId = parentUniqueId;
                this.value = value;
                this.position = position;
                this.type = type;
                this.picture = picturePath;
            }

            /// <summary>
            /// Same as the six-argument constructor, but also sets whether the entry starts
            /// enabled.
            /// </summary>
            public BatchMenuItem(string uniqueId, string parentUniqueId, string value, string position, SwissAddonFramework.UI.Components.MenuItem.MenuType type, string picturePath, bool enabled) {
                this.uniqueId = uniqueId;
                this.parentUniqueId = parentUniqueId;
                this.value = value;
                this.position = position;
                this.type = type;
                this.picture = picturePath;
                this.enabled = enabled;
            }


            public string UniqueId {
                get { return uniqueId; }

                set { uniqueId = value; }
            }

            public string Position {
                get { return position; }

                // Keeps only text that parses as an int. For example, "5" is stored as "5", while
                // "abc", "" or null all become "999".
                set {
                    int k;
                    if (!string.IsNullOrEmpty(value) && int.TryParse(value, out k)) {
                        position = value;
                    } else {
                        position = "999";
                    }
                }
            }
            public string ParentUniqueId {
                get { return parentUniqueId; }

                set { parentUniqueId = value; }
            }
            public string Value {
                get { return value; }

                set { this.value = value; }
            }
            public SwissAddonFramework.UI.Components.MenuItem.MenuType Type {
                get { return type; }

                set { type = value; }
            }
            public string Picture {
                get { return picture; }

                set { picture = value; }
            }
            public bool Enabled {
                get { return enabled; }

                set { enabled = value; }
            }
            public bool Checked {
                get { return isChecked; }
                set { isChecked = value; }
            }
        }

        MenuTranslator translator = new MenuTranslator();
        List<BatchMenuItem> batchMenuItems = new List<BatchMenuItem>();


        /// <summary>
        /// Translates the menu definitions using translations.xml from the EvviLix\XML folder
        /// under the base directory. The resulting text goes to the client in one LoadBatchActions
        /// call.
        /// </summary>
        public void LoadBatchMenuItems() {
            // The translations path is joined with backslashes onto the framework's base
            // directory. If BaseDirectory already ends in a backslash, the path gets a doubled
            // separator.
            string result = translator.GetTranslatedMenus(new XmlMenus().GetMenus(), SwissAddonFramework.Global.BaseDirectory + "\\EvviLix\\XML\\translations.xml");

            //For API
            B1Connector.GetB1Connector().Application.LoadBatchActions(ref result);
        }

        List<string> addedMenuUIDList = new List<string>();

        /// <summary>
        /// Appends the entry as given, with no check for a duplicate UniqueId or a null item.
        /// </summary>
        public void Add(BatchMenuItem item) {
            batchMenuItems.Add(item);
        }


    }
}
