using System.Collections.Generic;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// The client's menus.
    /// </summary>
    public class Menu
    {
        /// <summary>The whole menu tree of the client (Modules and the other top menus with every entry under them).</summary>
        public static class MainMenu
        {
            /// <summary>Every entry of the tree by its UID.</summary>
            public static Dictionary<string, MenuItem> MenuItems
            {
                get
                {
                    Dictionary<string, MenuItem> items = new Dictionary<string, MenuItem>();
                    Collect(MenuItem.SAPMenuList, items);
                    return items;
                }
            }

            private static void Collect(SAPbouiCOM.Menus menus, Dictionary<string, MenuItem> items)
            {
                for (int i = 0; i < menus.Count; i++)
                {
                    SAPbouiCOM.MenuItem m = menus.Item(i);
                    items[m.UID] = MenuItem.GetFromUID(m.UID);
                    Collect(m.SubMenus, items);
                }
            }

            /// <summary>Clicks the entry as the user does.</summary>
            public static void Activate(string uid)
            {
                B1Connector.GetB1Connector().Application.ActivateMenuItem(uid);
            }

            public static bool Exists(string uid)
            {
                return MenuItem.SAPMenuList.Exists(uid);
            }

            /// <summary>The tree as the client's menu XML.</summary>
            public static string GetAsXml()
            {
                return MenuItem.SAPMenuList.GetAsXML();
            }
        }
    }
}
