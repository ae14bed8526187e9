using System.Collections.Generic;
using SwissAddonFramework.UI.EventHandling.MenuEvents;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// An entry of the client's menu. Click handlers are kept per menu UID and run when the user
    /// clicks the entry (before the client's own action; ExecuteSAPAction=false stops it).
    /// </summary>
    public class MenuItem
    {
        private static readonly Dictionary<string, List<MenuEventHandler>> clickHandlers = new Dictionary<string, List<MenuEventHandler>>();
        private static bool listening;

        private readonly SAPbouiCOM.MenuItem sapMenuItem;

        protected MenuItem(SAPbouiCOM.MenuItem sapMenuItem)
        {
            this.sapMenuItem = sapMenuItem;
        }

        public static MenuItem GetFromUID(string uid)
        {
            return new MenuItem(B1Connector.GetB1Connector().Application.Menus.Item(uid));
        }

        public string UniqueID { get { return sapMenuItem.UID; } }

        public string Value
        {
            get { return sapMenuItem.String; }
            set { sapMenuItem.String = value; }
        }

        public bool Enabled
        {
            get { return sapMenuItem.Enabled; }
            set { sapMenuItem.Enabled = value; }
        }

        public SubMenus SubMenus { get { return new SubMenus(sapMenuItem.SubMenus); } }

        public void AddHandler_Click(MenuEventHandler handler)
        {
            AddHandler_ClickEvent(UniqueID, handler);
        }

        public static void AddHandler_ClickEvent(string uid, MenuEventHandler handler)
        {
            lock (clickHandlers)
            {
                if (!listening)
                {
                    Global.MenuEvent += Global_MenuEvent;
                    listening = true;
                }
                List<MenuEventHandler> list;
                if (!clickHandlers.TryGetValue(uid, out list))
                {
                    list = new List<MenuEventHandler>();
                    clickHandlers.Add(uid, list);
                }
                list.Add(handler);
            }
        }

        private static void Global_MenuEvent(ref SAPbouiCOM.MenuEvent pVal, ref bool bubbleEvent)
        {
            if (!pVal.BeforeAction)
            {
                return;
            }
            List<MenuEventHandler> list;
            lock (clickHandlers)
            {
                if (!clickHandlers.TryGetValue(pVal.MenuUID, out list))
                {
                    return;
                }
                list = new List<MenuEventHandler>(list);
            }
            MenuClick click = new MenuClick(pVal.MenuUID, pVal.InnerEvent);
            foreach (MenuEventHandler handler in list)
            {
                handler(click);
            }
            bubbleEvent &= click.ExecuteSAPAction;
        }
    }
}
