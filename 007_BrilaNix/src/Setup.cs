/*
 * Entry points the add-on host calls at each lifecycle stage, all gated on one SAP version check
 * made when the singleton is first built. PreInstall creates the configuration tables and UDO and
 * adds the deleted flag to configured tables. Install loads translations and function buttons, Run
 * and LanguageChanged set up menus, and CreateMenu and Terminate add or remove the add-on menu.
 * Every method logs any exception through UDTUtils.Log and rethrows it to the caller.
 */
using System;
using BrilaNix.Logic;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using System.IO;
using BrilaNix.View;
using BrilaNix.Data;

namespace BrilaNix {
    public class Setup {

        static Setup _instance;
        public static Setup Instance {
            get {
                if (_instance == null) {
                    _instance = new Setup();
                }
                return _instance;
            }
        }

        // UDT Handler requires SAP version 800200 or newer
        bool _isSAPVersionSupported;
        /// <summary>
        /// If reading Company.Version throws, sapVersion stays -1 and _isSAPVersionSupported keeps
        /// its default false, so the log shows version -1 and every lifecycle method below does
        /// nothing.
        /// </summary>
        private Setup() {

            int sapVersion = -1;
            try {
                sapVersion = UDTUtils.Company.Version;
                _isSAPVersionSupported = sapVersion >= 800200;
            }
            catch (Exception ex) {
                UDTUtils.Log(ex);
            }

            if (_isSAPVersionSupported == false) {
                UDTUtils.Log(string.Format("UDT Handler: SAP version not supported: {0}", sapVersion.ToString()));
            }

        }


        /// <summary>
        /// Returns false when the version is unsupported and also after a successful run, since the
        /// new schema needs a restart; failures are rethrown rather than returned.
        /// </summary>
        public bool PreInstall() {
            if (_isSAPVersionSupported == false) {
                return false;
            }
            try {

                // disable auto-refresh while schemas are being changed
                SwissAddonFramework.B1Connector.GetB1Connector().Application.MetadataAutoRefresh = false;
                
                ConfigTableSchema.Instance.CreateSchema();
                FieldsTableSchema.Instance.CreateSchema();
                ParamTableSchema.Instance.CreateSchema();
                ConfigUDO.Instance.CreateUDO();

                // The cache is refreshed first because SchemaManager.InitializeSchemas takes its
                // table names from ConfigData.GetAll.
                ConfigData.RefreshCache();
                SchemaManager.Instance.InitializeSchemas();

                return false; // requires restart
            }
            catch (Exception ex) {
                UDTUtils.Log(ex);
                throw;
            }
            finally {
                // re-enable metadata auto refresh
                SwissAddonFramework.B1Connector.GetB1Connector().Application.MetadataAutoRefresh = true;
            }
        }

        public void Install() {
            if (_isSAPVersionSupported == false) {
                return;
            }
            try {

                // initialize language support
                string langfile = Path.Combine(Logic.Global.Module.XmlPath, "Translations.xml");
                // A missing Translations.xml aborts Install before the function buttons are
                // registered; the exception is logged and rethrown.
                if (File.Exists(langfile) == false) {
                    throw new Exception(string.Format("Translation resource file not found: {0}", langfile));
                }
                LanguageManager.AddLanguageResourceFromFile(langfile);

                // refresh layout helper's mltext table
                if (LayoutHelper.Settings.MLTextList == null) {
                    // Refreshes only when the list has never been loaded, so repeated Install
                    // calls keep the existing text table.
                    LayoutHelper.Settings.RefreshTextTable();
                }

                // initialize function buttons
                FunctionButtonHandler.Instance.Initialize();
                FunctionButtonManager.Instance.RegisterFunctionButtons();
            }
            catch (Exception ex) {
                UDTUtils.Log(ex);
                throw;
            }
        }

        /// <summary>
        /// InitializeMenus is also called from LanguageChanged, so it can run more than once.
        /// </summary>
        public void Run() {
            if (_isSAPVersionSupported == false) {
                return;
            }
            try {
                // this must be after main menu creation.
                MenuManager.Instance.InitializeMenus();
            }
            catch (Exception ex) {
                UDTUtils.Log(ex);
                throw;
            }
        }

        public void CreateMenu() {
            if (_isSAPVersionSupported == false) {
                return;
            }
            try {
                // The menu is removed before it is initialized, so each call starts from no add-on
                // menu rather than adding a second copy.
                MenuView.Instance.RemoveMenu();
                MenuView.Instance.InitializeMenu();
                
            }
            catch (Exception ex) {
                UDTUtils.Log(ex);
                throw;
            }
        }

        public void Terminate() {
            if (_isSAPVersionSupported == false) {
                return;
            }
            try {
                MenuView.Instance.RemoveMenu();
            }
            catch (Exception ex) {
                UDTUtils.Log(ex);
                throw;
            }
        }

        /// <summary>
        /// Called when B1 language is changed to re-initialize translations
        /// </summary>
        public void LanguageChanged() {
            if (_isSAPVersionSupported == false) {
                return;
            }
            try {
                // Menus and function buttons are rebuilt so their captions follow the new
                // language; the translation file itself is not reloaded here.
                MenuManager.Instance.InitializeMenus();
                FunctionButtonManager.Instance.RegisterFunctionButtons();
            }
            catch (Exception ex) {
                UDTUtils.Log(ex);
                throw;
            }
        }

    }
}
