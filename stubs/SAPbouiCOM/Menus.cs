// Stand-in for the ERP client's UI API (SAPbouiCOM.Menus / MenuItem / MenuCreationParams): the client's menu
// tree. Adding and removing an entry prints it; clicking one is Application.ActivateMenuItem.
using System;
using System.Collections.Generic;

namespace SAPbouiCOM
{
    public class Menus : System.Collections.IEnumerable
    {
        private readonly Application application;
        private readonly MenuItem owner;
        private readonly List<MenuItem> items = new List<MenuItem>();

        internal Menus(Application application, MenuItem owner)
        {
            this.application = application;
            this.owner = owner;
        }

        public int Count
        {
            get
            {
                // the client lists the default forms of the objects registered so far
                if (owner != null && owner.UID == "47616")
                    application.DefaultFormMenus();
                return items.Count;
            }
        }

        /// <summary>From the top menus: any entry of the tree by UID; from a submenu: a child by UID or index.</summary>
        public MenuItem Item(object Index)
        {
            if (Index is int)
            {
                return items[(int)Index];
            }
            MenuItem found = Find(Index.ToString());
            if (found == null)
            {
                throw new Exception("Menu - Not found  [66000-27]: " + Index);
            }
            return found;
        }

        public bool Exists(string UniqueID)
        {
            return Find(UniqueID) != null;
        }

        private MenuItem Find(string uid)
        {
            if (owner == null)
            {
                return FindIn(items, uid);
            }
            return items.Find(m => m.UID == uid);
        }

        private static MenuItem FindIn(List<MenuItem> list, string uid)
        {
            foreach (MenuItem m in list)
            {
                if (m.UID == uid) return m;
                MenuItem sub = FindIn(m.SubMenus.items, uid);
                if (sub != null) return sub;
            }
            return null;
        }

        public MenuItem Add(string UniqueID, string String, BoMenuType Type, int Position)
        {
            return AddMenu(UniqueID, String, Type, Position, true);
        }

        public MenuItem AddEx(MenuCreationParams oMenuCreationParams)
        {
            MenuItem item = AddMenu(oMenuCreationParams.UniqueID, oMenuCreationParams.String, oMenuCreationParams.Type, oMenuCreationParams.Position, true);
            item.Enabled = oMenuCreationParams.Enabled;
            item.Checked = oMenuCreationParams.Checked;
            item.Image = oMenuCreationParams.Image;
            return item;
        }

        internal MenuItem AddMenu(string uid, string text, BoMenuType type, int position, bool print)
        {
            if (application.Menus != null && application.Menus.Exists(uid))
            {
                throw new Exception("Menu - Already exists  [66000-68]: " + uid);
            }
            MenuItem item = new MenuItem(application, uid, text, type, owner);
            items.Insert(position < 0 || position > items.Count ? items.Count : position, item);
            if (print)
            {
                // Where the real client draws the new entry in its menu bar, this stub only keeps
                // it in an in-memory list and prints a line naming the UID, caption, parent and
                // popup flag.
                StandIn.Print("MENU ADDED: " + uid + " \"" + text + "\" under " + (owner == null ? "(top)" : owner.UID) + (type == BoMenuType.mt_POPUP ? " (popup)" : ""));
            }
            return item;
        }

        /// <summary>Removes the entry from the tree below (a child or any entry under the children).</summary>
        public void RemoveEx(string UniqueID)
        {
            MenuItem item = FindIn(items, UniqueID) ?? Item(UniqueID);
            Menus parent = item.Father == null ? application.Menus : item.Father.SubMenus;
            parent.items.Remove(item);
            // Removal here only drops the entry from the stub's list and prints its UID, while the
            // real client also takes it off the displayed menu.
            StandIn.Print("MENU REMOVED: " + UniqueID);
        }

        public MenuCreationParams CreateMenuCreationParams()
        {
            return new MenuCreationParams();
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return new List<MenuItem>(items).GetEnumerator();
        }

        /// <summary>The menu tree as the client writes it: Application/Menus/action/Menu, each with its own Menus.</summary>
        public string GetAsXML()
        {
            System.Text.StringBuilder xml = new System.Text.StringBuilder("<Application>");
            AppendXml(xml);
            return xml.Append("</Application>").ToString();
        }

        private void AppendXml(System.Text.StringBuilder xml)
        {
            xml.Append("<Menus><action type=\"add\">");
            foreach (MenuItem m in items)
            {
                xml.Append("<Menu Checked=\"" + (m.Checked ? 1 : 0) + "\" Enabled=\"" + (m.Enabled ? 1 : 0) + "\" FatherUID=\""
                    + System.Security.SecurityElement.Escape(owner == null ? "" : owner.UID) + "\" String=\"" + System.Security.SecurityElement.Escape(m.String ?? "")
                    + "\" Type=\"" + (int)m.Type + "\" UniqueID=\"" + System.Security.SecurityElement.Escape(m.UID) + "\">");
                m.SubMenus.AppendXml(xml);
                xml.Append("</Menu>");
            }
            xml.Append("</action></Menus>");
        }
    }

    public class MenuItem
    {
        private readonly Menus subMenus;

        internal MenuItem(Application application, string uid, string text, BoMenuType type, MenuItem father)
        {
            UID = uid;
            String = text;
            Type = type;
            Father = father;
            Enabled = true;
            subMenus = new Menus(application, this);
        }

        public string UID { get; private set; }
        public string String { get; set; }
        public BoMenuType Type { get; private set; }
        public bool Enabled { get; set; }
        public bool Checked { get; set; }
        public string Image { get; set; }
        public Menus SubMenus { get { return subMenus; } }
        internal MenuItem Father { get; private set; }
    }

    public class MenuCreationParams
    {
        public MenuCreationParams()
        {
            Enabled = true;
            Position = -1;
        }

        public string UniqueID { get; set; }
        public string String { get; set; }
        public BoMenuType Type { get; set; }
        public int Position { get; set; }
        public bool Enabled { get; set; }
        public bool Checked { get; set; }
        public string Image { get; set; }
    }
}
