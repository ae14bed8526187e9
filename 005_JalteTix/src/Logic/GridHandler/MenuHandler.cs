/*
 * Turns active grid configurations whose OpenBy is Menu into client menu entries, and opens a grid
 * form when one of them is clicked. Initialize first removes the menus from the previous run,
 * builds one MenuItemDef per config, adds them all in a single XML batch through LoadBatchActions,
 * and then attaches click handlers. The menuList field maps each generated menu UID to its config.
 * MenuClick looks the config up there and runs a ParameterResolver that may show the parameter
 * form, and Resolver_ParametersResolved shows a GridForm once the parameters are resolved.
 * RemoveAllMenus undoes this from the same map.
 */
using JalteTix.View;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using System;
using System.Collections.Generic;
using System.Xml;

namespace JalteTix.Logic.GridHandler
{
    internal class MenuHandler
    {
        private const string ModulesMenuUID = "43520";
        private const string MenuPrefix = "COR_GRID_";

        private static MenuHandler instance;
        public static MenuHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MenuHandler();
                }
                return instance;
            }
        }

        /// <summary>
        /// Keyed by the prefixed menu UID and holding only the menus this handler created; both
        /// RemoveAllMenus and MenuClick rely on it matching what CreateMenus added.
        /// </summary>
        private Dictionary<string, GridConfig> menuList = new Dictionary<string, GridConfig>();

        private MenuHandler() { }

        public void Initialize(List<GridConfig> configs)
        {
            RemoveAllMenus();
            // This local list shadows the menuList field, which is written through this.menuList
            // below.
            List<MenuItemDef> menuList = new List<MenuItemDef>();
            foreach (GridConfig config in configs)
            {
                if (config.OpenBy == GridConfig.OpenByType.Menu && config.Active)
                {
                    String uniqueId = GetMenuUID(config.ObjectKey);
                    String value = LayoutHelper.LD.ReplaceTextParam(config.MenuName);
                    MenuItemDef item = new MenuItemDef(uniqueId, config.ParentForm, value);
                    menuList.Add(item);
                    // Indexer assignment: if two configs share an ObjectKey they get one UID, and
                    // the later config overwrites the map entry even though both definitions still
                    // go into the batch.
                    this.menuList[uniqueId] = config;
                }
            }
            CreateMenus(menuList);
            RegisterMenuHandlers(menuList);

        }

        public void RemoveAllMenus()
        {
            foreach (KeyValuePair<string, GridConfig> pair in this.menuList)
            {
                RemoveMenu(pair.Key, pair.Value);
            }
            this.menuList.Clear();
        }

        private void RemoveMenu(String menuUID, GridConfig config)
        {
            
            // Any exception is swallowed, so one missing or failing menu does not stop
            // RemoveAllMenus from handling the remaining entries.
            try
            {
                SwissAddonFramework.UI.Components.MenuItem item = SwissAddonFramework.UI.Components.MenuItem.GetFromUID(menuUID);
                // Handlers are detached first, then the UID is removed from the SubMenus of the
                // parent named by the config's ParentForm.
                item.RemoveAllHandlers();

                SwissAddonFramework.UI.Components.MenuItem parent = SwissAddonFramework.UI.Components.MenuItem.GetFromUID(config.ParentForm);
                parent.SubMenus.Remove(menuUID);
            }
            catch(Exception)
            {
                // do nothing
            }
        }

        private void CreateMenus(List<MenuItemDef> menuDefList)
        {
            // An empty list sends no batch at all.
            if (menuDefList.Count == 0) { return; }
            // Builds Application/Menus/action with type add, holding one Menu element per
            // definition with UniqueID, FatherUID taken from ParentForm, String holding the
            // caption, and fixed Type and Enabled values.
            XmlDocument batch = new XmlDocument();
            batch.AppendChild(batch.CreateXmlDeclaration("1.0", "UTF-16", null));

            XmlNode application = batch.CreateElement("Application");
            batch.AppendChild(application);

            XmlNode menus = batch.CreateElement("Menus");
            application.AppendChild(menus);

            XmlNode actions = batch.CreateElement("action");
            menus.AppendChild(actions);

            XmlAttribute aa = batch.CreateAttribute("type");
            aa.Value = "add";
            actions.Attributes.Append(aa);


            foreach (MenuItemDef menuDef in menuDefList)
            {
                XmlNode menu = batch.CreateElement("Menu");

                XmlAttribute a = batch.CreateAttribute("UniqueID");
                a.Value = menuDef.UniqueId;
                menu.Attributes.Append(a);

                a = batch.CreateAttribute("FatherUID");
                a.Value = menuDef.ParentId;
                menu.Attributes.Append(a);

                a = batch.CreateAttribute("String");
                a.Value = menuDef.Value;
                menu.Attributes.Append(a);

                a = batch.CreateAttribute("Type");
                a.Value = "1";
                menu.Attributes.Append(a);

                a = batch.CreateAttribute("Enabled");
                a.Value = "1";
                menu.Attributes.Append(a);
                actions.AppendChild(menu);
            }

            String batchStr = batch.OuterXml;
            ((SAPbouiCOM.IApplication)SwissAddonFramework.B1Connector.GetB1Connector().Application).LoadBatchActions(ref batchStr);
            // The menu item named by ModulesMenuUID is reloaded after the batch has been loaded.
            SwissAddonFramework.UI.Components.MenuItem.GetFromUID(ModulesMenuUID).Load();
        }

        private void RegisterMenuHandlers(List<MenuItemDef> menuList)
        {
            foreach (MenuItemDef menu in menuList)
            {
                SwissAddonFramework.UI.Components.MenuItem menuItem = SwissAddonFramework.UI.Components.MenuItem.GetFromUID(menu.UniqueId);
                // Clearing first means a repeated Initialize does not attach MenuClick twice to
                // the same item.
                menuItem.RemoveAllHandlers();
                menuItem.AddHandler_Click(MenuClick);
            }
        }



        /// <summary>
        /// Plain holder for one menu entry, passed from Initialize to both CreateMenus and
        /// RegisterMenuHandlers.
        /// </summary>
        public class MenuItemDef
        {
            public String UniqueId
            {
                get;
                set;
            }

            public String ParentId
            {
                get;
                set;
            }

            public String Value
            {
                get;
                set;
            }

            public MenuItemDef(String uniqueId, String parentId, String value)
            {
                this.UniqueId = uniqueId;
                this.ParentId = parentId;
                this.Value = value;
            }
        }



        /// <summary>
        /// For example, an ObjectKey of 12 gives the UID COR_GRID_12.
        /// </summary>
        private String GetMenuUID(String objectKey)
        {
            return MenuPrefix + objectKey;
        }

        private void MenuClick(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick menuEvent)
        {
            try
            {

                // A UID that is not in the map throws KeyNotFoundException, which the catch below
                // logs before reporting failure on the status bar.
                GridConfig config = this.menuList[menuEvent.UniqueId];
                ParameterResolver resolver = new ParameterResolver(config, null);
                resolver.ParametersResolved += Resolver_ParametersResolved;
                // Passing true lets the resolver open GridParameterForm when values are still
                // missing; the handler below then runs either at once or after that form closes.
                resolver.ResolveParameters(true, false);
            }
            catch (Exception exc)
            {
                ModuleUtils.Log(exc);
                SwissAddonFramework.Messaging.StatusBar.WriteError(ModuleUtils.Translate("Failed to resolve parameters"));
            }
            finally
            {
                // Set in finally, so the default action is suppressed for this menu even when
                // resolution throws.
                menuEvent.ExecuteSAPAction = false;
            }
        }

        private void Resolver_ParametersResolved(object sender)
        {
            JalteTix.View.GridForm frm = null;
            try
            {
                ParameterResolver resolver = (ParameterResolver)sender;
                
                if (resolver.Config.ParametersResolved)
                {

                    // The grid is built without a host form and uses the UID GRID.
                    GHGrid grid = new GHGrid(resolver.Config, null, "GRID");
                    frm = new GridForm(grid);
                    frm.Show();
                }
                else
                {
                    SwissAddonFramework.Messaging.StatusBar.WriteWarning(ModuleUtils.Translate("Failed to resolve parameters"));

                }
            }
            catch (Exception exc)
            {
                ModuleUtils.Log(exc);
                SwissAddonFramework.Messaging.StatusBar.WriteError(ModuleUtils.Translate("Failed to resolve parameters"));
                // Closes the form if it was created before the failure.
                if (frm != null) { frm.Close(); }
            }
        }
    }
}
