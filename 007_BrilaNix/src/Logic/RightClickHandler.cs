using System.Collections.Generic;
using BrilaNix.Data;
using BrilaNix.View;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.MenuEvents;

namespace BrilaNix.Logic {
    /// <summary>
    /// Singleton that adds one entry under the data menu per active configuration for the
    /// right-clicked form's type before the context menu opens, and removes those entries again on
    /// the after-action pass.
    /// </summary>
    class RightClickHandler {

        /// <summary>
        /// Menu UIDs are this prefix followed by the configuration code, so getUDTHandlerCode can
        /// recover the code from a clicked UID. Example: code "42" gives "RENROLOR_UDT_42".
        /// </summary>
        const string MenuUIDPrefix = "RENROLOR_UDT_";

        static RightClickHandler instance;
        /// <summary>
        /// The constructor subscribes to the global right-click event, so right-click handling
        /// starts on first access to Instance.
        /// </summary>
        public static RightClickHandler Instance {
            get {
                if (instance == null) {
                    instance = new RightClickHandler();
                }
                return instance;
            }
        }

        /// <summary>
        /// Maps each source form type to the codes of active configurations that list it. It is
        /// only used to decide whether a right-click on a form gets entries.
        /// </summary>
        Dictionary<string, List<string>> registeredFormTypes = new Dictionary<string, List<string>>();
        /// <summary>
        /// Codes of the entries currently added to the data menu; removeMenuItems removes exactly
        /// these.
        /// </summary>
        List<string> udtHandlerCodes = new List<string>();
        /// <summary>
        /// Form, matrix and row of the last right-click, read again when an entry is clicked or the
        /// prompt saves.
        /// </summary>
        ItemInfo currentItem = new ItemInfo();
        /// <summary>
        /// Entries are added under this menu, and it is reloaded after each change so the left
        /// screen submenu follows.
        /// </summary>
        MenuItem dataMenu = MenuItem.GetFromUID("1280");
        

        RightClickHandler() {
            SwissAddonFramework.Global.RightClickEvent += Global_RightClickEvent;
        }

        /// <summary>
        /// Register UDT Handlers that have a "Source" Form Type
        /// </summary>
        public void RegisterForms() {

            // Clearing first lets a re-run drop removed or deactivated configurations instead of
            // accumulating them.
            this.registeredFormTypes.Clear();
            this.udtHandlerCodes.Clear();
            
            // Errors are logged and not rethrown, so a failure leaves the map only partly filled.
            try {

                Dictionary<string,ConfigData> udtConfigDataDict = ConfigData.GetAll();
                foreach (ConfigData udtConfigData in udtConfigDataDict.Values) {
                    if (udtConfigData.Active) {
                        foreach (string sourceFormType in udtConfigData.SourceFormTypes) {
                            if (string.IsNullOrEmpty(sourceFormType)) continue;
                            if (registeredFormTypes.ContainsKey(sourceFormType) == false) {
                                this.registeredFormTypes.Add(sourceFormType, new List<string>());
                            }
                            // Keeps each code once per form type even when a configuration lists
                            // the same form type twice.
                            if (registeredFormTypes[sourceFormType].Contains(udtConfigData.Code) == false) {
                                this.registeredFormTypes[sourceFormType].Add(udtConfigData.Code);
                            }
                        }
                    }
                }
            }
            catch (System.Exception error) {
                UDTUtils.Log(error);
            }
        }

        /// <summary>
        /// Generates a menu UID for the given UDT Handler code
        /// </summary>
        /// <param name="udtHandlerCode"></param>
        /// <returns></returns>
        string generateMenuUID(string udtHandlerCode) {
            return string.Format("{0}{1}",MenuUIDPrefix, udtHandlerCode);
        }

        /// <summary>
        /// Returns the UDT Handler code from the given menu UID
        /// </summary>
        /// <param name="menuUID"></param>
        /// <returns></returns>
        string getUDTHandlerCode(string menuUID) {
            // A UID that is only the prefix, or shorter, yields an empty code; Substring would
            // throw on a shorter one.
            if (menuUID.Length <= MenuUIDPrefix.Length) {
                return string.Empty;
            }
            return menuUID.Substring(MenuUIDPrefix.Length);
        }

        /// <summary>
        /// NOTE: The left screen submenu is dependent on the context menu, therefore it must be refreshed too.
        /// 
        /// Detailed Exercise to figure out where the actual data was stored.
        /// 1. Datasubmenu works separately from the context menu.
        /// 2. There are actually levels, the data submenu only follows the first level.
        /// </summary>
        /// <param name="formType"></param>
        void addMenuItems(string formType) {

            // Rebuilt on each right-click so removeMenuItems takes out exactly what this call
            // adds.
            this.udtHandlerCodes.Clear();

            List<ConfigData> configDataList = ConfigData.GetByFormType(formType);
            foreach (ConfigData udtConfigData in configDataList) {
                if (udtConfigData.Active) {
                    this.udtHandlerCodes.Add(udtConfigData.Code);
                }
            }

            foreach (string udtHandlerCode in this.udtHandlerCodes) {
                string menuUID = generateMenuUID(udtHandlerCode);
                string menuDesc = ConfigData.GetByCode(udtHandlerCode).MenuDesc;
                MenuItem udtHandlerMenu = MenuItem.CreateNew(menuUID);
                // Text parameters in the menu description are replaced by LayoutHelper before
                // display.
                udtHandlerMenu.Value = LayoutHelper.LD.ReplaceTextParam(menuDesc);
                udtHandlerMenu.Type = MenuItem.MenuType.mt_STRING;
                udtHandlerMenu.Enabled = true;
                // All entries share one click handler, which recovers the code from the clicked
                // UID.
                udtHandlerMenu.AddHandler_Click(rcMenuClicked);
                dataMenu.SubMenus.AddMenuItem(udtHandlerMenu);
            }

            // refresh the data menu
            dataMenu.Load();

        }

        /// <summary>
        /// As per suggestion of Global and all items created on the right click must be removed.
        /// This is to avoid overlapping with other UDT Handler right click menu.
        /// </summary>
        void removeMenuItems() {
            foreach (string udtHandlerCode in this.udtHandlerCodes) {
                string menuUID = generateMenuUID(udtHandlerCode);
                if (dataMenu.SubMenus.Exists(menuUID)) {
                    MenuItem udtHandlerMenu = MenuItem.GetFromUID(menuUID);
                    // Handlers are detached before removal so an entry recreated with the same UID
                    // on a later right-click does not keep the old handler.
                    udtHandlerMenu.RemoveAllHandlers();
                    dataMenu.SubMenus.Remove(menuUID);
                }
            }

            // The menu is reloaded only when something was taken out.
            if (this.udtHandlerCodes.Count > 0) {
                dataMenu.Load();
            }

            this.udtHandlerCodes.Clear();
        }

        /// <summary>
        /// Get parameters from form and process the definition
        /// </summary>
        /// <param name="udtConfigData"></param>
        void showUDTHandler(ConfigData udtConfigData) {

            // we do not want to modify the ParamData in the cache
            var parameterClones = udtConfigData.CloneParameters();
            // Fills the clones from the form items, the matrix and the right-clicked row.
            udtConfigData.PopulateParametersFromForm(currentItem.Form, currentItem.MatrixUID, currentItem.Row, parameterClones);

            // check if any parameter cannot be filled in
            bool promptForInput = false;
            // The first parameter without a value decides the outcome. If it is bound to a matrix
            // column, no row was selected. If it is bound to a form item, a message box names it.
            // Otherwise the user is prompted.
            foreach (ConfigData.Parameter param in parameterClones.Values) {
                // row id validation
                if (param.HasValue == false && string.IsNullOrEmpty(param.MatrixId) == false) {
                    string msg = UDTUtils.Translate(TranslationKeys.ERR_NoSelectedRow);
                    StatusBar.WriteError(msg, StatusBar.MessageTime.Short);
                    return;
                }
                // item id validation
                if (param.HasValue == false && string.IsNullOrEmpty(param.ItemId) == false) {
                    string msg = string.Format("Missing parameter: {0}", param.Description);
                    SwissAddonFramework.UI.Dialogs.MessageBox.Show(msg, UDTUtils.Translate(TranslationKeys.OK));
                    return;
                }
                if (param.HasValue == false) {
                    promptForInput = true;
                    break;
                }
            }

            if (promptForInput) {
                // The view is opened later from promptForm_ParamsSaved, using the values the user
                // entered.
                UDTPromptForm prompt = new UDTPromptForm(udtConfigData, parameterClones, currentItem.Form.Type);
                prompt.ParamsSaved += promptForm_ParamsSaved;
                prompt.Start();
            }
            else {
                UDTForm udtForm = new UDTForm(udtConfigData, parameterClones, currentItem.Form);
                // UDTForm.Start runs on its own thread, so the menu click returns without waiting
                // for the view.
                System.Threading.Thread thread = new System.Threading.Thread(udtForm.Start);
                thread.Start();
            }

        }
        

        #region Event Handlers


        /// <summary>
        /// Context of one right-click. Clear sets Row to -1 and MatrixUID to empty, meaning no row.
        /// </summary>
        private class ItemInfo
        {
            public Form Form { get; set; }
            public string MatrixUID { get; set; }
            public int Row { get; set; }
            
            public void Clear()
            {
                this.Form = null;
                this.MatrixUID = string.Empty;
                this.Row = -1;
            }
        }

        /// <summary>
        /// Intercepts before action true for registered form type and displays.
        /// </summary>
        /// <param name="eventInfo"></param>
        void Global_RightClickEvent(ref SAPbouiCOM.ContextMenuInfo eventInfo, ref bool bubbleEvent) {

            // initialize
            this.currentItem.Clear();

            // is before action
            if (eventInfo.BeforeAction) {
                // Only forms whose type was registered get entries; other forms are left
                // untouched.
                try {

                    // get from EventInfo
                    Form eventForm = Form.GetFormFromUID(eventInfo.FormUID);
                    if (this.registeredFormTypes.ContainsKey(eventForm.Type)) {
                        this.currentItem.Form = Form.GetFormFromUID(eventInfo.FormUID);
                        // clear the matrix uid if no selected row.
                        this.currentItem.MatrixUID = eventInfo.Row >= 0 ? eventInfo.ItemUID : string.Empty;
                        this.currentItem.Row = eventInfo.Row;
                        // Entries are added on the before-action pass so they are already present
                        // in the menu that is about to open.
                        this.addMenuItems(this.currentItem.Form.Type);
                    }

                }
                catch (System.Exception ex) {
                    UDTUtils.Log(ex);
                    string fmt = UDTUtils.Translate(TranslationKeys.ERR_UnexpectedError);
                    StatusBar.WriteError(fmt);
                }

            }
            else if (eventInfo.BeforeAction == false && this.registeredFormTypes.Count > 0) {
                try {
                    removeMenuItems();
                }
                catch (System.Exception ex) {
                    UDTUtils.Log(ex);
                    string fmt = UDTUtils.Translate(TranslationKeys.ERR_UnexpectedError);
                    StatusBar.WriteError(fmt);
                }

            }

        }

        /// <summary>
        /// An unknown code finds no configuration and does nothing, apart from suppressing the SAP
        /// action.
        /// </summary>
        private void rcMenuClicked(MenuClick e) {
            try
            {
                string udtHandlerCode = getUDTHandlerCode(e.UniqueId);
                ConfigData udtConfigData = ConfigData.GetByCode(udtHandlerCode);
                if (udtConfigData != null)
                {
                    showUDTHandler(udtConfigData);
                }
            }
            catch (System.Exception ex) {
                UDTUtils.Log(ex);
                string fmt = UDTUtils.Translate(TranslationKeys.ERR_UnexpectedError);
                StatusBar.WriteError(fmt);
            }
            finally {
                // cancel execution of sap action
                e.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Uses the form stored in currentItem at the time the prompt's values are saved.
        /// </summary>
        void promptForm_ParamsSaved(ConfigData data, Dictionary<string,ConfigData.Parameter> formParameters) {

            try {

                UDTForm udtForm = new UDTForm(data, formParameters, currentItem.Form);
                System.Threading.Thread thread = new System.Threading.Thread(udtForm.Start);
                thread.Start();

            }
            catch (System.Exception ex) {
                UDTUtils.Log(ex);
                string fmt = UDTUtils.Translate(TranslationKeys.ERR_UnexpectedError);
                StatusBar.WriteError(fmt);
            }

        }
        #endregion
    }
}
