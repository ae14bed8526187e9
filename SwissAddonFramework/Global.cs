using System;
using System.Collections.Generic;
using System.IO;

namespace SwissAddonFramework
{
    /// <summary>
    /// Shared state of the add-on and the client's events. The events are fed from the client's
    /// application once B1Connector has connected.
    /// </summary>
    public static class Global
    {
        public enum DATABASE
        {
            MSSQL,
            HANA,
            SAPDB,
            Oracle
        }

        public class ModuleInfo
        {
            public string ModuleGuid { get; set; }
            public string ModuleName { get; set; }
            public string ModuleVersion { get; set; }
        }

        public delegate void ItemEventHandler(string formUID, ref SAPbouiCOM.ItemEvent pVal, ref bool bubbleEvent);
        public delegate void MenuEventHandler(ref SAPbouiCOM.MenuEvent pVal, ref bool bubbleEvent);
        public delegate void FormDataEventHandler(ref SAPbouiCOM.BusinessObjectInfo businessObjectInfo, ref bool bubbleEvent);
        public delegate void RightClickHandler(ref SAPbouiCOM.ContextMenuInfo eventInfo, ref bool bubbleEvent);
        public delegate void FormLoadedEventHandler(string formUID, string formTypeEX, object pVal, ref bool bubbleEvent);
        public delegate void ApplicationEventHandler(SAPbouiCOM.BoAppEventTypes eventType);

        public static event ItemEventHandler ItemEvent;
        public static event MenuEventHandler MenuEvent;
        public static event FormDataEventHandler FormDataEvent;
        public static event RightClickHandler RightClickEvent;
        public static event FormLoadedEventHandler FormLoadedEvent;
        public static event ApplicationEventHandler ApplicationEvent;

        private static Dictionary<string, ModuleInfo> loadedModules = new Dictionary<string, ModuleInfo>();
        private static string baseDirectory = Path.GetDirectoryName(typeof(Global).Assembly.Location);

        public static DATABASE DbType { get; set; }

        /// <summary>The client's version number (e.g. 1000190).</summary>
        public static int SAPVersion
        {
            get { return B1Connector.GetB1Connector().Company.Version; }
        }

        public static bool IsB1OnDemand { get; set; }

        /// <summary>
        /// Whether the client's action of the event being handled goes on: the add-on's scripts clear it to stop the
        /// action (the handler hands it on as BubbleEvent); set to true as each event of the client arrives, so it is
        /// true unless a script cleared it during this event.
        /// </summary>
        public static bool SAPAction { get; set; } = true;

        /// <summary>Folder of the add-on's assemblies and files.</summary>
        public static string BaseDirectory
        {
            get { return baseDirectory; }
            set { baseDirectory = value; }
        }

        /// <summary>Every module the loader created, keyed by ModuleGuid.</summary>
        public static Dictionary<string, ModuleInfo> LoadedModules { get { return loadedModules; } }

        public static string FrameworkVersion
        {
            get { return typeof(Global).Assembly.GetName().Version.ToString(); }
        }

        internal static void Attach(SAPbouiCOM.Application application)
        {
            application.ItemEvent += delegate(string formUID, ref SAPbouiCOM.ItemEvent pVal, out bool bubbleEvent)
            {
                bubbleEvent = true;
                SAPAction = true;
                if (ItemEvent != null)
                {
                    ItemEvent(formUID, ref pVal, ref bubbleEvent);
                }
                if (FormLoadedEvent != null && pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_LOAD && !pVal.BeforeAction)
                {
                    FormLoadedEvent(formUID, pVal.FormTypeEx, pVal, ref bubbleEvent);
                }
            };
            application.MenuEvent += delegate(ref SAPbouiCOM.MenuEvent pVal, out bool bubbleEvent)
            {
                bubbleEvent = true;
                SAPAction = true;
                if (MenuEvent != null)
                {
                    MenuEvent(ref pVal, ref bubbleEvent);
                }
            };
            application.FormDataEvent += delegate(ref SAPbouiCOM.BusinessObjectInfo info, out bool bubbleEvent)
            {
                bubbleEvent = true;
                SAPAction = true;
                if (FormDataEvent != null)
                {
                    FormDataEvent(ref info, ref bubbleEvent);
                }
            };
            application.RightClickEvent += delegate(ref SAPbouiCOM.ContextMenuInfo info, out bool bubbleEvent)
            {
                bubbleEvent = true;
                SAPAction = true;
                if (RightClickEvent != null)
                {
                    RightClickEvent(ref info, ref bubbleEvent);
                }
            };
            application.AppEvent += delegate(SAPbouiCOM.BoAppEventTypes eventType)
            {
                if (ApplicationEvent != null)
                {
                    ApplicationEvent(eventType);
                }
            };
        }
    }
}
