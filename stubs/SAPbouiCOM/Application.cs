using System.Collections.Generic;
using System.Linq;
// Stand-in for the ERP client's UI API (SAPbouiCOM.Application): one in-process client. It raises the
// events the client raises for the user's actions and prints what the user would see change.
// The form part of this class is in Application.Forms.cs.
using System;
using System.Xml;

namespace SAPbouiCOM
{
    public partial class Application : IApplication
    {
        private static Application current;
        private readonly Menus menus;
        private readonly Company company;
        private readonly StatusBar statusBar;
        private readonly Desktop desktop = new Desktop();

        public event _IApplicationEvents_ItemEventEventHandler ItemEvent;
        public event _IApplicationEvents_MenuEventEventHandler MenuEvent;
        public event _IApplicationEvents_FormDataEventEventHandler FormDataEvent;
        public event _IApplicationEvents_RightClickEventEventHandler RightClickEvent;
        public event _IApplicationEvents_AppEventEventHandler AppEvent;

        /// <summary>The one client of this process.</summary>
        public static Application Current
        {
            get
            {
                if (current == null)
                {
                    current = new Application();
                }
                return current;
            }
        }

        private Application()
        {
            menus = new Menus(this, null);
            company = new Company();
            statusBar = new StatusBar(this);
            // The client's own menus that the add-ons hang their entries under.
            MenuItem modules = menus.AddMenu("43520", "Modules", BoMenuType.mt_POPUP, 0, false);
            modules.SubMenus.AddMenu("43523", "Add-Ons", BoMenuType.mt_POPUP, 0, false);
            modules.SubMenus.AddMenu("1536", "Financials", BoMenuType.mt_POPUP, 1, false);
            // The client's File menu: print, preview, send and export of the active document (016's output jobs).
            MenuItem file = menus.AddMenu("512", "File", BoMenuType.mt_POPUP, 6, false);
            file.SubMenus.AddMenu("519", "Print Preview", BoMenuType.mt_STRING, 0, false);
            file.SubMenus.AddMenu("520", "Print", BoMenuType.mt_STRING, 1, false);
            MenuItem send = file.SubMenus.AddMenu("6656", "Send", BoMenuType.mt_POPUP, 2, false);
            send.SubMenus.AddMenu("6657", "E-Mail", BoMenuType.mt_STRING, 0, false);
            send.SubMenus.AddMenu("6659", "Fax", BoMenuType.mt_STRING, 1, false);
            MenuItem export = file.SubMenus.AddMenu("7168", "Export to", BoMenuType.mt_POPUP, 3, false);
            export.SubMenus.AddMenu("7169", "MS Excel", BoMenuType.mt_STRING, 0, false);
            export.SubMenus.AddMenu("7170", "MS Word", BoMenuType.mt_STRING, 1, false);
            export.SubMenus.AddMenu("7176", "PDF", BoMenuType.mt_STRING, 2, false);
            file.SubMenus.AddMenu("5895", "Layout Designer", BoMenuType.mt_STRING, 4, false);
            // Save as Draft: the document of the active form in Add mode is saved as a draft (Form.Object.cs)
            file.SubMenus.AddMenu("5907", "Save as Draft", BoMenuType.mt_STRING, 5, false);
            MenuItem data = menus.AddMenu("1280", "Data", BoMenuType.mt_POPUP, 1, false);
            data.SubMenus.AddMenu("1281", "Find", BoMenuType.mt_STRING, 0, false);
            data.SubMenus.AddMenu("1282", "Add", BoMenuType.mt_STRING, 1, false);
            data.SubMenus.AddMenu("1283", "Remove", BoMenuType.mt_STRING, 2, false);
            data.SubMenus.AddMenu("1292", "Add Row", BoMenuType.mt_STRING, 3, false);
            data.SubMenus.AddMenu("1293", "Delete Row", BoMenuType.mt_STRING, 4, false);
            data.SubMenus.AddMenu("1287", "Duplicate", BoMenuType.mt_STRING, 5, false);
            data.SubMenus.AddMenu("1291", "Last Record", BoMenuType.mt_STRING, 6, false);
            MenuItem window = menus.AddMenu("1024", "Window", BoMenuType.mt_POPUP, 2, false);
            window.SubMenus.AddMenu("1025", "Cascade", BoMenuType.mt_STRING, 0, false);
            window.SubMenus.AddMenu("1026", "Close All", BoMenuType.mt_STRING, 1, false);
            menus.AddMenu("43564", "Help", BoMenuType.mt_POPUP, 3, false);
            menus.AddMenu("768", "Edit", BoMenuType.mt_POPUP, 4, false);
            MenuItem tools = menus.AddMenu("4864", "Tools", BoMenuType.mt_POPUP, 5, false);
            // The form settings of the active form (the toolbar's Form Settings).
            tools.SubMenus.AddMenu("5890", "Form Settings", BoMenuType.mt_STRING, 0, false);
            // The client's predefined texts (the editor's "+" button, 017).
            tools.SubMenus.AddMenu("43571", "Predefined Texts", BoMenuType.mt_STRING, 0, false);
            // the default forms of the user-defined objects (entries from the registrations, SystemForms.cs)
            tools.SubMenus.AddMenu("47616", "Default Forms", BoMenuType.mt_POPUP, 0, false);
            // the client's query manager, query generator and general authorizations (016's layout form opens them)
            tools.SubMenus.AddMenu("4865", "Query Manager", BoMenuType.mt_STRING, 0, false);
            tools.SubMenus.AddMenu("4102", "Query Generator", BoMenuType.mt_STRING, 0, false);
            tools.SubMenus.AddMenu("3332", "General Authorizations", BoMenuType.mt_STRING, 0, false);
            // View > User-Defined Fields: opens/closes the side form of the active form's user fields (Forms/Form.UDF.cs)
            menus.AddMenu("6913", "User-Defined Fields", BoMenuType.mt_STRING, -1, false);
            // the client's own forms under Modules: a new form of the type, with the fields of the last one the user opened ('open')
            MenuItem sales = modules.SubMenus.AddMenu("2048", "Sales - A/R", BoMenuType.mt_POPUP, -1, false);
            sales.SubMenus.AddMenu("2050", "Sales Order", BoMenuType.mt_STRING, -1, false);
            sales.SubMenus.AddMenu("2053", "A/R Invoice", BoMenuType.mt_STRING, -1, false);
            modules.SubMenus.AddMenu("2560", "Business Partners", BoMenuType.mt_POPUP, -1, false).SubMenus.AddMenu("2561", "Business Partner Master Data", BoMenuType.mt_STRING, -1, false);
            modules.SubMenus.AddMenu("3072", "Inventory", BoMenuType.mt_POPUP, -1, false).SubMenus.AddMenu("3073", "Item Master Data", BoMenuType.mt_STRING, -1, false);
            Language = BoLanguages.ln_English;
            MetadataAutoRefresh = true;
        }

        /// <summary>The client's menu entries that open its own forms (menu -> form type).</summary>
        private static readonly Dictionary<string, string> ClientFormMenus = new Dictionary<string, string>
        {
            { "2050", "139" }, { "2053", "133" }, { "2561", "134" }, { "3073", "150" }
        };

        public Menus Menus { get { return menus; } }
        public Company Company { get { return company; } }
        public StatusBar StatusBar { get { return statusBar; } }
        public Desktop Desktop { get { return desktop; } }
        public BoLanguages Language { get; set; }
        public bool MetadataAutoRefresh { get; set; }

        /// <summary>Height of the client's font (the client's default is 10); add-ons scale their forms by it.</summary>
        public int FontHeight { get; set; } = 10;

        /// <summary>A new object of the UI API (here: the creation package of a form).</summary>
        public object CreateObject(BoCreatableObjectType ObjectType)
        {
            if (ObjectType == BoCreatableObjectType.cot_FormCreationParams)
                return new FormCreationParams();
            throw new System.NotSupportedException("CreateObject " + ObjectType + " is not in the UI API stand-in");
        }
        public bool FocusRestored { get; set; }
        public int AppId { get { return 1; } }

        public void SetStatusBarMessage(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Medium, bool IsError = true)
        {
            statusBar.SetText(Text, Seconds, IsError ? BoStatusBarMessageType.smt_Error : BoStatusBarMessageType.smt_Warning);
        }

        /// <summary>
        /// Prints the message box and waits for "answer N"; returns the button number (1-3).
        /// </summary>
        public int MessageBox(string Text, int DefaultBtn = 1, string Btn1Caption = "Ok", string Btn2Caption = "", string Btn3Caption = "")
        {
            string line = "MESSAGEBOX: " + (Text ?? "").Replace("\r", "").Replace("\n", " | ");
            string[] captions = new string[] { Btn1Caption, Btn2Caption, Btn3Caption };
            for (int i = 0; i < captions.Length; i++)
            {
                if (!string.IsNullOrEmpty(captions[i]))
                {
                    line += " [" + (i + 1) + ":" + captions[i].Replace("&", "") + "]";
                }
            }
            StandIn.Print(line);
            return StandIn.WaitForAnswer(DefaultBtn);
        }

        /// <summary>Menu and form changes in the client's batch XML.</summary>
        public void LoadBatchActions(ref string Actions)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Actions);
            foreach (XmlElement action in doc.SelectNodes("/Application/Menus/action"))
            {
                string type = action.GetAttribute("type");
                foreach (XmlElement m in action.SelectNodes("Menu"))
                {
                    string uid = m.GetAttribute("UniqueID");
                    if (type == "add")
                    {
                        Menus father = m.GetAttribute("FatherUID") == "" ? menus : menus.Item(m.GetAttribute("FatherUID")).SubMenus;
                        int pos;
                        int.TryParse(m.GetAttribute("Position"), out pos);
                        MenuItem item = father.AddMenu(uid, m.GetAttribute("String"), (BoMenuType)int.Parse(m.GetAttribute("Type")), pos, true);
                        item.Enabled = m.GetAttribute("Enabled") != "0";
                    }
                    else if (type == "remove" || type == "del")
                    {
                        menus.RemoveEx(uid);
                    }
                    else if (type == "update")
                    {
                        MenuItem item = menus.Item(uid);
                        if (m.HasAttribute("String")) item.String = m.GetAttribute("String");
                        if (m.HasAttribute("Enabled")) item.Enabled = m.GetAttribute("Enabled") != "0";
                    }
                }
            }
            if (doc.SelectSingleNode("/Application/forms") != null || doc.SelectSingleNode("/Application/Forms") != null)
            {
                LoadBatchForms(doc);
            }
        }

        /// <summary>The form part (Application.Forms.cs) builds the forms of a batch.</summary>
        partial void LoadBatchForms(XmlDocument doc);

        /// <summary>
        /// Clicks a menu entry as the user does: the menu event before the action, the client's
        /// action, the menu event after it.
        /// </summary>
        /// <summary>
        /// The entries of the context menu (1280) as it opened on the last right click: the user picks from
        /// what was shown, also when an add-on takes its entry out again after the right click.
        /// </summary>
        internal readonly Dictionary<string, MenuItem> contextMenu = new Dictionary<string, MenuItem>();

        /// <summary>
        /// Whether each entry of that context menu (with its sub-entries) was enabled when it opened: the user's
        /// next pick is judged by what was shown, also when an add-on disables the entries after the right click.
        /// </summary>
        internal readonly Dictionary<string, bool> contextMenuEnabled = new Dictionary<string, bool>();

        /// <summary>The after-event of the last right click, raised when its context menu closes (Forms.cs RightClick).</summary>
        internal Action pendingContextClose;
        private int menuDepth;

        /// <summary>The open context menu closes (the user picked from it or did something else): the right click's after-event.</summary>
        internal void CloseContextMenu()
        {
            Action close = pendingContextClose;
            pendingContextClose = null;
            if (close != null)
                close();
        }

        /// <summary>
        /// A pick from the open context menu runs its menu event, then the context menu closes (the right click's after-event);
        /// any other pick by the user closes the context menu first. Picks made by the add-on inside a pick change neither.
        /// </summary>
        public void ActivateMenuItem(string MenuUID)
        {
            if (menuDepth == 0 && !contextMenu.ContainsKey(MenuUID))
                CloseContextMenu();
            menuDepth++;
            try
            {
                PickMenuItem(MenuUID);
            }
            finally
            {
                menuDepth--;
                if (menuDepth == 0)
                    CloseContextMenu();
            }
        }

        private void PickMenuItem(string MenuUID)
        {
            if (MenuUID.StartsWith("47616_"))
                DefaultFormMenus();
            MenuItem item = !menus.Exists(MenuUID) && contextMenu.ContainsKey(MenuUID) ? contextMenu[MenuUID] : menus.Item(MenuUID);
            bool shownEnabled;
            bool enabled = contextMenuEnabled.TryGetValue(MenuUID, out shownEnabled) ? shownEnabled : item.Enabled;
            contextMenuEnabled.Clear();
            if (!enabled)
            {
                StandIn.Print("MENU: " + MenuUID + " is disabled");
                return;
            }
            StandIn.Print("MENU CLICKED: " + MenuUID + " \"" + item.String + "\"");
            if (!RaiseMenuEvent(new MenuEvent { MenuUID = MenuUID, BeforeAction = true }))
            {
                return;
            }
            // Find (1281) and Add (1282) switch the active form bound to an object to that mode
            Form active = Forms.ActiveForm;
            if ((MenuUID == "1281" || MenuUID == "1282") && active != null && !string.IsNullOrEmpty(active.ObjectType))
            {
                active.Mode = MenuUID == "1281" ? BoFormMode.fm_FIND_MODE : BoFormMode.fm_ADD_MODE;
            }
            if (MenuUID == "5907" && active != null)
                active.SaveAsDraft();
            // Add Row (1292) on an object's default form: a row in its matrix with the focus, else its first
            if (MenuUID == "1292" && active != null && active.TypeEx.StartsWith("UDO_FT_"))
            {
                Item matrix = active.Items.All.FirstOrDefault(i => i.Specific is Matrix && i.UniqueID == active.ActiveItem) ?? active.Items.All.FirstOrDefault(i => i.Specific is Matrix);
                if (matrix != null)
                    ((Matrix)matrix.Specific).AddRow();
            }
            if (MenuUID == "6913" && active != null)
                active.ToggleUDFForm();
            string clientFormType;
            if (ClientFormMenus.TryGetValue(MenuUID, out clientFormType))
                Forms.OpenClientForm(clientFormType);
            // Tools > Default Forms: the object's default form
            if (item.Father != null && item.Father.UID == "47616")
                OpenDefaultForm(MenuUID.Substring(6));
            // Tools > Query Manager: the client's query manager form (QueryManager.cs)
            if (MenuUID == "4865")
                OpenQueryManager();
            // Last Record (1291) brings the active form bound to a user-defined object up on its last record (by DocEntry)
            if (MenuUID == "1291" && active != null && active.MainSource != null)
            {
                DBDataSource all = new DBDataSource(active, active.MainSource.TableName);
                all.QueryWhere(new System.Collections.Generic.Dictionary<string, string>(), "DocEntry");
                if (all.Size > 0)
                    active.LoadByKey(all.GetValue("Code", all.Size - 1));
            }
            RaiseMenuEvent(new MenuEvent { MenuUID = MenuUID, BeforeAction = false });
        }

        /// <summary>Calls each handler in turn; the client goes on with the action only when every handler lets it (BubbleEvent).</summary>
        private static bool Raise(Delegate handlers, Func<Delegate, bool> call)
        {
            bool bubble = true;
            if (handlers != null)
            {
                foreach (Delegate h in handlers.GetInvocationList())
                {
                    bubble &= call(h);
                }
            }
            return bubble;
        }

        public bool RaiseItemEvent(string formUID, ItemEvent pVal)
        {
            return Raise(ItemEvent, h => { bool b; ((_IApplicationEvents_ItemEventEventHandler)h)(formUID, ref pVal, out b); return b; });
        }

        public bool RaiseMenuEvent(MenuEvent pVal)
        {
            return Raise(MenuEvent, h => { bool b; ((_IApplicationEvents_MenuEventEventHandler)h)(ref pVal, out b); return b; });
        }

        public bool RaiseFormDataEvent(BusinessObjectInfo info)
        {
            return Raise(FormDataEvent, h => { bool b; ((_IApplicationEvents_FormDataEventEventHandler)h)(ref info, out b); return b; });
        }

        public bool RaiseRightClickEvent(ContextMenuInfo info)
        {
            return Raise(RightClickEvent, h => { bool b; ((_IApplicationEvents_RightClickEventEventHandler)h)(ref info, out b); return b; });
        }

        public void RaiseAppEvent(BoAppEventTypes eventType)
        {
            if (AppEvent != null)
            {
                AppEvent(eventType);
            }
        }
    }

    public interface IApplication
    {
        Menus Menus { get; }
        Company Company { get; }
        StatusBar StatusBar { get; }
        int MessageBox(string Text, int DefaultBtn = 1, string Btn1Caption = "Ok", string Btn2Caption = "", string Btn3Caption = "");
        void SetStatusBarMessage(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Medium, bool IsError = true);
        void LoadBatchActions(ref string Actions);
    }
}
