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
        /// <summary>The kind of a menu entry (the client's BoMenuType).</summary>
        public enum MenuType
        {
            mt_STRING = SAPbouiCOM.BoMenuType.mt_STRING,
            mt_POPUP = SAPbouiCOM.BoMenuType.mt_POPUP,
            mt_SEPERATOR = SAPbouiCOM.BoMenuType.mt_SEPERATOR
        }

        private static readonly Dictionary<string, List<MenuEventHandler>> clickHandlers = new Dictionary<string, List<MenuEventHandler>>();
        private static readonly Dictionary<string, List<MenuEventHandler>> afterHandlers = new Dictionary<string, List<MenuEventHandler>>();
        private static bool listening;

        private readonly SAPbouiCOM.MenuItem sapMenuItem;

        // An entry made with CreateNew is not in the client until its parent's Load adds it.
        private readonly string newUid;
        private string newValue;
        private bool newEnabled = true;
        private string newImage;
        private int newPosition = -1;
        internal readonly List<MenuItem> pendingItems = new List<MenuItem>();

        protected MenuItem(SAPbouiCOM.MenuItem sapMenuItem)
        {
            this.sapMenuItem = sapMenuItem;
        }

        private MenuItem(string uid)
        {
            newUid = uid;
            Type = MenuType.mt_STRING;
        }

        /// <summary>A new entry; it is added to the client under the parent it is given to (SubMenus.AddMenuItem, then Load).</summary>
        public static MenuItem CreateNew(string uid)
        {
            return new MenuItem(uid);
        }

        private MenuType type;

        /// <summary>An entry of the client has the client's kind.</summary>
        public MenuType Type
        {
            get { return sapMenuItem == null ? type : (MenuType)sapMenuItem.Type; }
            set { type = value; }
        }

        /// <summary>Adds the entries given to SubMenus.AddMenuItem to the client (those not there yet).</summary>
        public void Load()
        {
            Load(sapMenuItem.SubMenus, pendingItems);
        }

        /// <summary>Adds the entries to the client's menu, each with the entries given to its own SubMenus (a new popup's).</summary>
        private static void Load(SAPbouiCOM.Menus menus, List<MenuItem> pendingItems)
        {
            foreach (MenuItem item in pendingItems)
            {
                if (menus.Exists(item.UniqueID))
                {
                    Load(menus.Item(item.UniqueID).SubMenus, item.pendingItems);
                    continue;
                }
                SAPbouiCOM.MenuCreationParams creation = B1Connector.GetB1Connector().Application.Menus.CreateMenuCreationParams();
                creation.UniqueID = item.UniqueID;
                creation.String = item.newValue;
                creation.Type = (SAPbouiCOM.BoMenuType)item.Type;
                creation.Enabled = item.newEnabled;
                creation.Image = item.newImage;
                creation.Position = item.newPosition;
                Load(menus.AddEx(creation).SubMenus, item.pendingItems);
            }
            pendingItems.Clear();
        }

        /// <summary>The client's whole menu tree (its top menus).</summary>
        public static SAPbouiCOM.Menus SAPMenuList
        {
            get { return B1Connector.GetB1Connector().Application.Menus; }
        }

        public static MenuItem GetFromUID(string uid)
        {
            return new MenuItem(B1Connector.GetB1Connector().Application.Menus.Item(uid));
        }

        public string UniqueID { get { return sapMenuItem == null ? newUid : sapMenuItem.UID; } }

        public string Value
        {
            get { return sapMenuItem == null ? newValue : sapMenuItem.String; }
            set { if (sapMenuItem == null) newValue = value; else sapMenuItem.String = value; }
        }

        public bool Enabled
        {
            get { return sapMenuItem == null ? newEnabled : sapMenuItem.Enabled; }
            set { if (sapMenuItem == null) newEnabled = value; else sapMenuItem.Enabled = value; }
        }

        /// <summary>The entry's picture (a file path).</summary>
        public string Image
        {
            get { return sapMenuItem == null ? newImage : sapMenuItem.Image; }
            set { if (sapMenuItem == null) newImage = value; else sapMenuItem.Image = value; }
        }

        /// <summary>Where a new entry goes among its parent's entries (-1: at the end).</summary>
        public int Position
        {
            get { return newPosition; }
            set { newPosition = value; }
        }

        public SubMenus SubMenus { get { return new SubMenus(sapMenuItem == null ? null : sapMenuItem.SubMenus, this); } }

        /// <summary>Clicks the entry as the user does.</summary>
        public void Activate()
        {
            B1Connector.GetB1Connector().Application.ActivateMenuItem(UniqueID);
        }

        public void AddHandler_Click(MenuEventHandler handler)
        {
            AddHandler_ClickEvent(UniqueID, handler);
        }

        /// <summary>before runs before the client's action (ExecuteSAPAction = false stops it), after when it is done.</summary>
        public void AddHandler_Click(MenuEventHandler before, MenuEventHandler after)
        {
            if (before != null)
                AddHandler_ClickEvent(UniqueID, before);
            if (after != null)
                AddHandler(afterHandlers, UniqueID, after);
        }

        public void RemoveHandler(MenuEventHandler handler)
        {
            lock (clickHandlers)
            {
                List<MenuEventHandler> list;
                if (clickHandlers.TryGetValue(UniqueID, out list))
                    list.Remove(handler);
                if (afterHandlers.TryGetValue(UniqueID, out list))
                    list.Remove(handler);
            }
        }

        public void RemoveAllHandlers()
        {
            lock (clickHandlers)
            {
                clickHandlers.Remove(UniqueID);
                afterHandlers.Remove(UniqueID);
            }
        }

        public static void AddHandler_ClickEvent(string uid, MenuEventHandler handler)
        {
            AddHandler(clickHandlers, uid, handler);
        }

        private static void AddHandler(Dictionary<string, List<MenuEventHandler>> handlers, string uid, MenuEventHandler handler)
        {
            lock (clickHandlers)
            {
                if (!listening)
                {
                    Global.MenuEvent += Global_MenuEvent;
                    listening = true;
                }
                List<MenuEventHandler> list;
                if (!handlers.TryGetValue(uid, out list))
                {
                    list = new List<MenuEventHandler>();
                    handlers.Add(uid, list);
                }
                list.Add(handler);
            }
        }

        private static void Global_MenuEvent(ref SAPbouiCOM.MenuEvent pVal, ref bool bubbleEvent)
        {
            List<MenuEventHandler> list;
            lock (clickHandlers)
            {
                if (!(pVal.BeforeAction ? clickHandlers : afterHandlers).TryGetValue(pVal.MenuUID, out list))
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
