using System.Collections.Generic;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// The menus of a form: while the form is active these are the client's menu entries, its own context
    /// menu entries among them.
    /// </summary>
    public class FormMenu
    {
        internal FormMenu()
        {
        }

        /// <summary>Every entry by its UID.</summary>
        public Dictionary<string, MenuItem> MenuItems { get { return Menu.MainMenu.MenuItems; } }
    }
}
