/*
 * Adds a menu entry under a chosen parent menu for every active configuration and opens the
 * matching form when an entry is clicked. InitializeMenus builds the entries and records each menu
 * ID, with its configuration Code and parent, in _menuMapping. menuClicked uses that map to find
 * the configuration, and RemoveAllMenus uses it to take the entries out again. All callers reach a
 * single shared instance through Instance, so they all work on the same map.
 */
using BrilaNix.Data;
using BrilaNix.View;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using System;
using System.Collections.Generic;
using System.Threading;

namespace BrilaNix.Logic
{
    class MenuManager
    {
        private static MenuManager _instance;
        /// <summary>
        /// The instance is created on first access and then kept in the static field.
        /// </summary>
        public static MenuManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MenuManager();
                }
                return _instance;
            }
        }

        struct MenuData
        {
            public string Code;
            public string FatherId;
        }

        /// <summary>
        /// The key is the menu's unique ID, and the value holds the configuration Code to open and
        /// the parent menu ID used for removal.
        /// </summary>
        Dictionary<string, MenuData> _menuMapping = new Dictionary<string, MenuData>();

        private MenuManager()
        {

        }

        public void RemoveAllMenus()
        {
            foreach (KeyValuePair<string, MenuData> pair in _menuMapping)
            {
                // Only entries still present under their parent are removed, and the map is
                // emptied afterwards either way.
                if (MenuItem.GetFromUID(pair.Value.FatherId).SubMenus.Exists(pair.Key))
                {
                    MenuItem.GetFromUID(pair.Value.FatherId).SubMenus.Remove(pair.Key);
                }
            }
            _menuMapping.Clear();
        }

        public void InitializeMenus()
        {
            // This clears the map only; entries already in the UI are taken out by RemoveAllMenus,
            // not here.
            _menuMapping.Clear();

            Dictionary<string, ConfigData> configDataList = ConfigData.GetAll();

            foreach (ConfigData configData in configDataList.Values)
            {
                // Inactive configurations and those without a menu ID or parent are skipped.
                if (configData.Active && !String.IsNullOrEmpty(configData.MenuId) && !String.IsNullOrEmpty(configData.MenuFather))
                {
                    try
                    {
                        MenuItem menuItem = MenuItem.CreateNew(configData.MenuId);
                        menuItem.Type = MenuItem.MenuType.mt_STRING;
                        menuItem.Value = configData.MenuDesc;
                        // Any earlier registration of menuClicked is dropped before the handler is
                        // added again.
                        menuItem.RemoveHandler(menuClicked);
                        menuItem.AddHandler_Click(menuClicked);

                        MenuItem fatherMenu = MenuItem.GetFromUID(configData.MenuFather);
                        fatherMenu.SubMenus.AddMenuItem(menuItem);
                        fatherMenu.Load();

                        MenuData mData = new MenuData();
                        mData.Code = configData.Code;
                        mData.FatherId = configData.MenuFather;
                        // The mapping is stored only after the item has been added and loaded, so
                        // a failure above leaves no entry for it. Add throws on a repeated menu
                        // ID, and that is logged like any other failure.
                        _menuMapping.Add(configData.MenuId, mData);
                    }
                    catch (Exception ex)
                    {
                        UDTUtils.Log(ex);
                    }
                }
            }
            MenuItem.GetFromUID("43520").Load();
        }

        private void menuClicked(MenuClick e)
        {
            try
            {
                try
                {
                    // Clicks on IDs that are not in the map do nothing here.
                    if (_menuMapping.ContainsKey(e.UniqueId))
                    {
                        string code = _menuMapping[e.UniqueId].Code;

                        ConfigData configData = ConfigData.GetByCode(code);
                        Dictionary<string, ConfigData.Parameter> formParameters = configData.CloneParameters();
                        bool promptParams = false;
                        // A single parameter without a value is enough to show the prompt form
                        // first.
                        foreach (ConfigData.Parameter param in formParameters.Values)
                        {
                            if (!param.HasValue)
                            {
                                promptParams = true;
                                break;
                            }
                        }

                        if (promptParams)
                        {
                            // The form opens only after the prompt raises ParamsSaved, which
                            // promptForm_ParamsSaved handles.
                            UDTPromptForm promptForm = new UDTPromptForm(configData, formParameters, null);
                            promptForm.ParamsSaved += promptForm_ParamsSaved;
                            promptForm.Start();
                        }
                        else
                        {
                            UDTForm js = new UDTForm(configData, formParameters, null);
                            // The form runs on its own thread, so the click handler returns at
                            // once.
                            Thread t = new Thread(js.Start);
                            t.Start();
                        }
                    }
                }
                catch(Exception ex)
                {
                    string msg = UDTUtils.Translate("ERR_UnexpectedError");
                    UDTUtils.Log(msg, ex);
                    StatusBar.WriteError(msg);
                }
            }
            finally
            {
                // Set in finally so it is cleared whether or not opening the form failed.
                e.ExecuteSAPAction = false;
            }
        }

        private void promptForm_ParamsSaved(ConfigData data, Dictionary<string, ConfigData.Parameter> formParameters)
        {
            try
            {
                UDTForm js = new UDTForm(data, formParameters, null);
                Thread t = new Thread(js.Start);
                t.Start();
            }
            catch (Exception ex)
            {
                string msg = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(msg, ex);
                StatusBar.WriteError(msg);
            }
        }
    }
}
