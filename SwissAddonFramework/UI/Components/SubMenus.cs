using System.Collections.Generic;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>The entries under a menu entry.</summary>
    public class SubMenus
    {
        private readonly SAPbouiCOM.Menus sapMenus;

        internal SubMenus(SAPbouiCOM.Menus sapMenus)
        {
            this.sapMenus = sapMenus;
        }

        private readonly MenuItem owner;

        internal SubMenus(SAPbouiCOM.Menus sapMenus, MenuItem owner)
            : this(sapMenus)
        {
            this.owner = owner;
        }

        /// <summary>Queues a new entry (MenuItem.CreateNew) under this menu; the menu's Load adds it to the client.</summary>
        public void AddMenuItem(MenuItem item)
        {
            owner.pendingItems.Add(item);
        }

        /// <summary>The entries by their UID.</summary>
        public Dictionary<string, MenuItem> MenuItems
        {
            get
            {
                Dictionary<string, MenuItem> items = new Dictionary<string, MenuItem>();
                for (int i = 0; i < sapMenus.Count; i++)
                {
                    string uid = sapMenus.Item(i).UID;
                    items.Add(uid, MenuItem.GetFromUID(uid));
                }
                return items;
            }
        }

        public bool Exists(string uid)
        {
            return sapMenus.Exists(uid);
        }

        public void Remove(string uid)
        {
            sapMenus.RemoveEx(uid);
        }
    }
}
