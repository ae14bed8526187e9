/*
 * Adds a "Grid Handler" popup under the platform's data menu, whose entries open configured grids
 * from a right-click. Initialize keeps the active right-click configs, maps each form-type/item
 * pair to the configs it serves, and creates all entries disabled in one batch. HandleRightClick
 * enables the matching entries before the context menu shows, disables all of them afterwards, and
 * records the form that was clicked. Clicking an entry maps its UID back to its config and
 * resolves the parameters against that form. Once they resolve, a grid form is shown.
 */
using System;
using System.Collections.Generic;
using JalteTix.View;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using SwissAddonFramework.Utils;

namespace JalteTix.Logic.GridHandler
{
    internal class RightClickHandler
    {
        /// <summary>
        /// Pairs a menu UID with the caption its entry is created with.
        /// </summary>
        public class RightClickMenuItem
        {
            public string UniqueId { get; set; }
            public string Value { get; set; }

            public RightClickMenuItem(string uniqueId, string value)
            {
                UniqueId = uniqueId;
                Value = value;
            }
        }

        /// <summary>
        /// The data menu is looked up by this fixed UID and the popup under it by GridMenuUID. Each
        /// entry's UID is MenuPrefix plus the config's ObjectKey.
        /// </summary>
        private const string DataMenuUID = "1280";
        private const string GridMenuUID = "COR_CUS_GRID";
        private const string MenuPrefix = "COR_GRID_";

        private MenuItem dataMenu;
        /// <summary>
        /// Single shared instance, created on first access of Instance; the private constructor
        /// keeps other code from making more.
        /// </summary>
        private static RightClickHandler instance;
        /// <summary>
        /// Form of the most recent right-click; MenuClick passes it to the parameter resolver, so a
        /// click works on whatever form was right-clicked last.
        /// </summary>
        private Form currentForm;

        public static RightClickHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RightClickHandler();
                }
                return instance;
            }
        }

        /// <summary>
        /// Looked up by UID once, then cached for the life of the handler.
        /// </summary>
        private MenuItem DataMenu
        {
            get
            {
                if (dataMenu == null)
                {
                    dataMenu = MenuItem.GetFromUID(DataMenuUID);
                }
                return dataMenu;
            }
        }

        /// <summary>
        /// configList maps ObjectKey to config for MenuClick; triggerList maps a combined
        /// form-type/item hash to the ObjectKeys whose entries it enables; menuUIDList holds every
        /// created entry UID so all can be disabled after the event.
        /// </summary>
        Dictionary<string, GridConfig> configList = new Dictionary<string, GridConfig>();
        Dictionary<int, List<string>> triggerList = new Dictionary<int, List<string>>();
        List<string> menuUIDList = new List<string>();

        private RightClickHandler()
        {
        }

        /// <summary>
        /// Rebuilds everything, so it can be called again with a new config list: the three
        /// collections are cleared and the old popup is removed before anything is added.
        /// </summary>
        public void Initialize(List<GridConfig> configs)
        {
            configList.Clear();
            triggerList.Clear();
            menuUIDList.Clear();

            var rcMenus = new List<RightClickMenuItem>();
            RemoveAllMenus();

            foreach (var config in configs)
            {
                // Only configs opened by form or item right-click and marked Active get triggers
                // and an entry; the rest are skipped.
                if (config.OpenBy == GridConfig.OpenByType.FormRightClick || config.OpenBy == GridConfig.OpenByType.ItemRightClick)
                {
                    if (config.Active)
                    {
                        AddTriggers(config);
                        var menuUID = GetMenuUID(config.ObjectKey);
                        rcMenus.Add(new RightClickMenuItem(menuUID, config.MenuName));
                        menuUIDList.Add(menuUID);
                        // Dictionary.Add throws on a repeated ObjectKey, which ends Initialize
                        // after the old popup was removed and before any new menu is created.
                        configList.Add(config.ObjectKey, config);
                    }
                }
            }
            // Entries must exist before handlers can be attached to them by UID, hence this order.
            CreateRightClickMenu(rcMenus);
            RegisterMenuHandlers(rcMenus);
        }

        public void RemoveAllMenus()
        {
            // Checked first, so calling this when no popup exists does nothing.
            if (DataMenu.SubMenus.Exists(GridMenuUID))
            {
                DataMenu.SubMenus.Remove(GridMenuUID);
            }
        }

        private void CreateRightClickMenu(List<RightClickMenuItem> rcMenus)
        {
            // With no active right-click configs the popup is not created, leaving the data menu
            // as RemoveAllMenus left it.
            if (rcMenus.Count == 0) { return; }

            var menuItem = MenuItem.CreateNew(GridMenuUID);
            menuItem.Value = "Grid Handler";
            menuItem.Type = MenuItem.MenuType.mt_POPUP;
            DataMenu.SubMenus.AddMenuItem(menuItem);
            DataMenu.Load();

            // Entries are added as one XML batch of Application/Menus/action type="add", with one
            // Menu element per entry whose FatherUID is the popup created above.
            var xml = new System.Xml.XmlDocument();
            xml.AppendChild(xml.CreateXmlDeclaration("1.0", "UTF-16", null));

            System.Xml.XmlNode root = xml.CreateElement("Application");
            xml.AppendChild(root);

            System.Xml.XmlNode menus = xml.CreateElement("Menus");
            root.AppendChild(menus);

            System.Xml.XmlNode action = xml.CreateElement("action");
            menus.AppendChild(action);

            System.Xml.XmlAttribute actionTypeAttr = xml.CreateAttribute("type");
            actionTypeAttr.Value = "add";
            action.Attributes.Append(actionTypeAttr);

            foreach (var rcMenu in rcMenus)
            {
                System.Xml.XmlNode node = xml.CreateElement("Menu");

                System.Xml.XmlAttribute uniqueIdAttr = xml.CreateAttribute("UniqueID");
                uniqueIdAttr.Value = rcMenu.UniqueId;
                node.Attributes.Append(uniqueIdAttr);

                System.Xml.XmlAttribute parentAttr = xml.CreateAttribute("FatherUID");
                parentAttr.Value = GridMenuUID;
                node.Attributes.Append(parentAttr);

                System.Xml.XmlAttribute caption = xml.CreateAttribute("String");
                // The caption is MenuName passed through ReplaceTextParam, not the raw text.
                caption.Value = LayoutHelper.LD.ReplaceTextParam(rcMenu.Value);
                node.Attributes.Append(caption);

                System.Xml.XmlAttribute typeAttr = xml.CreateAttribute("Type");
                typeAttr.Value = "1";
                node.Attributes.Append(typeAttr);

                System.Xml.XmlAttribute enabledAttr = xml.CreateAttribute("Enabled");
                // Entries start disabled; HandleRightClick enables only those whose trigger
                // matches the right-click.
                enabledAttr.Value = "0";
                node.Attributes.Append(enabledAttr);

                action.AppendChild(node);
            }

            string result = xml.OuterXml;
            B1Connector.GetB1Connector().Application.LoadBatchActions(ref result);
            // The popup is reloaded after the batch so the new entries appear under it.
            MenuItem.GetFromUID(GridMenuUID).Load();
        }

        private void RegisterMenuHandlers(List<RightClickMenuItem> rcMenus)
        {
            foreach (var rcMenu in rcMenus)
            {
                var menu = MenuItem.GetFromUID(rcMenu.UniqueId);
                // Existing handlers are cleared first so that re-running Initialize leaves exactly
                // one MenuClick handler per entry.
                menu.RemoveAllHandlers();
                menu.AddHandler_Click(MenuClick);
            }
        }

        /// <summary>
        /// Registers the config under every combination of its comma-separated parent forms and
        /// items; e.g. ParentForm "139,140" with ParentItem "38" gives two triggers, each listing
        /// this ObjectKey.
        /// </summary>
        private void AddTriggers(GridConfig config)
        {
            var parentForms = SplitFormTypes(config.ParentForm);
            foreach (var parentForm in parentForms)
            {
                var parentItems = SplitFormTypes(config.ParentItem);
                foreach (var parentItem in parentItems)
                {
                    var trigger = CalculateTrigger(parentForm, parentItem);
                    if (!triggerList.ContainsKey(trigger))
                    {
                        triggerList.Add(trigger, new List<string>());
                    }
                    triggerList[trigger].Add(config.ObjectKey);
                }
            }
        }

        /// <summary>
        /// E.g. ObjectKey "ORDERS" gives "COR_GRID_ORDERS"; ExtractObjectKey drops the
        /// nine-character prefix to return "ORDERS".
        /// </summary>
        private string GetMenuUID(string objectKey)
        {
            return MenuPrefix + objectKey;
        }

        private string ExtractObjectKey(string menuUID)
        {
            return menuUID.Substring(MenuPrefix.Length);
        }

        /// <summary>
        /// Splits on commas, trims each part and drops repeats, keeping first-seen order: " 139,
        /// 140,139" gives ["139","140"]. An empty string yields one empty entry, and null throws.
        /// </summary>
        private List<string> SplitFormTypes(string formTypes)
        {
            var list = new List<string>();
            var types = formTypes.Split(',');
            foreach (var type in types)
            {
                if (!list.Contains(type.Trim()))
                {
                    list.Add(type.Trim());
                }
            }
            return list;
        }

        /// <summary>
        /// Combines 31 times the form type's hash code with 29 times the item's. Initialize and
        /// HandleRightClick both call this, so a right-click matches when its pair gives the same
        /// number as a registered pair.
        /// </summary>
        private int CalculateTrigger(string formType, string itemUID)
        {
            int result = (31 * formType.GetHashCode()) + (29 * itemUID.GetHashCode());
            return result;
        }

        private void MenuClick(MenuClick e)
        {
            try
            {
                // The clicked UID carries the ObjectKey; a key missing from configList makes the
                // indexer throw, which the catch below reports.
                var objectKey = ExtractObjectKey(e.UniqueId);
                var config = configList[objectKey];
                var resolver = new ParameterResolver(config, currentForm);
                resolver.ParametersResolved += Resolver_ParametersResolved;
                // The grid is shown from the ParametersResolved callback, not here.
                resolver.ResolveParameters(true, false);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(ModuleUtils.Translate("Failed to resolve parameters"));
            }
            finally
            {
                // Set in finally so the platform's own handling of the click is suppressed whether
                // or not resolution started.
                e.ExecuteSAPAction = false;
            }
        }

        private void Resolver_ParametersResolved(object sender)
        {
            try
            {
                var resolver = (ParameterResolver)sender;
                // The grid is shown only if the resolver marked the config's parameters as
                // resolved; otherwise a warning is written.
                if (resolver.Config.ParametersResolved)
                {
                    var grid = new GHGrid(resolver.Config, resolver.Form, "GRID");
                    var gridForm = new GridForm(grid);
                    gridForm.Show();
                }
                else
                {
                    StatusBar.WriteWarning(ModuleUtils.Translate("Failed to resolve parameters"));
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(ModuleUtils.Translate("Failed to resolve parameters"));
            }
        }

        public void HandleRightClick(SAPbouiCOM.ContextMenuInfo eventVal)
        {
            try
            {
                // Before the context menu opens, the handler remembers the form and enables the
                // entries tied to its type and the clicked item.
                if (eventVal.BeforeAction)
                {
                    var form = Form.GetFormFromUID(eventVal.FormUID);
                    currentForm = form;
                    var trigger = CalculateTrigger(form.Type, eventVal.ItemUID);
                    if (triggerList.ContainsKey(trigger))
                    {
                        var list = triggerList[trigger];
                        foreach (var objectKey in list)
                        {
                            var menuUid = GetMenuUID(objectKey);
                            MenuItem.GetFromUID(menuUid).Enabled = true;
                        }
                    }
                }
                else
                {
                    // After the event, every entry is disabled again so the next right-click
                    // starts with none enabled.
                    foreach (var menuUid in menuUIDList)
                    {
                        MenuItem.GetFromUID(menuUid).Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(ModuleUtils.Translate("Failed to open Grid Handler"));
            }
        }
    }
}
