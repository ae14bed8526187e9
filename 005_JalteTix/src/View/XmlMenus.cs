/*
 * Supplies the menu definition text from MenuResources.MenuEntries, replacing every "$path$" with
 * the add-on base directory, and throws when that text is null or empty.
 */
using System;
using SwissAddonFramework;

namespace JalteTix.View
{
    class XmlMenus
    {
        protected string menus = MenuResources.MenuEntries;
        protected string basePath = SwissAddonFramework.Global.BaseDirectory;

        public XmlMenus()
        {

        }

        public string GetMenus()
        {
            if (string.IsNullOrEmpty(menus))
            {
                throw new Exception("Menus cannot be null.");
            }

            return menus.Replace("$path$", basePath);
        }

    }
}
