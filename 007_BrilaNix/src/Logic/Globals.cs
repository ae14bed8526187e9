using System.Collections;
using SwissAddonFramework;

namespace BrilaNix.Logic {
    /// <summary>
    /// The menus a UDT handler's menu entry can be put under: every popup of the client's menu, by UID, with
    /// its path as text ("Modules > Add-Ons"). Filled once on first use by the configuration form.
    /// </summary>
    class Globals {
        public static SortedList menuList;

        public static void FillMenuList() {
            menuList = new SortedList();
            SAPbouiCOM.Menus menus = B1Connector.GetB1Connector().Application.Menus;
            for (int i = 0; i < menus.Count; i++) {
                AddPopup(menus.Item(i), string.Empty);
            }
        }

        private static void AddPopup(SAPbouiCOM.MenuItem item, string path) {
            if (item.Type != SAPbouiCOM.BoMenuType.mt_POPUP) {
                return;
            }
            string text = path + item.String;
            menuList[item.UID] = text;
            for (int i = 0; i < item.SubMenus.Count; i++) {
                AddPopup(item.SubMenus.Item(i), text + " > ");
            }
        }
    }
}
