using System;
using System.Collections.Generic;
using SwissAddonFramework.UI.EventHandling;
using SwissAddonFramework.UI.EventHandling.ItemEvents;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A form of the client. A new form (CreateNewForm) collects its settings, items and user data
    /// sources until Load creates it in the client; a loaded form passes every change straight on.
    /// </summary>
    public class Form : ModeComponent
    {
        public enum FormBorderStyle
        {
            Fixed = SAPbouiCOM.BoFormBorderStyle.fbs_Fixed,
            Sizable = SAPbouiCOM.BoFormBorderStyle.fbs_Sizable,
            FixedDialog = SAPbouiCOM.BoFormBorderStyle.fbs_Fixed,
            FixedToolWindow = SAPbouiCOM.BoFormBorderStyle.fbs_Floating,
            None = SAPbouiCOM.BoFormBorderStyle.fbs_None
        }

        /// <summary>The modes a form managed by the client (AutoManaged) supports.</summary>
        [Flags]
        public enum AutoFormMode
        {
            DefaultOnly = 0,
            Ok = 1,
            Add = 2,
            Find = 4,
            All = 7
        }

        /// <summary>The kinds of form data events (the client's event types).</summary>
        public enum FormDataType
        {
            Add = SAPbouiCOM.BoEventTypes.et_FORM_DATA_ADD,
            Update = SAPbouiCOM.BoEventTypes.et_FORM_DATA_UPDATE,
            Delete = SAPbouiCOM.BoEventTypes.et_FORM_DATA_DELETE,
            Load = SAPbouiCOM.BoEventTypes.et_FORM_DATA_LOAD,
            Visible = SAPbouiCOM.BoEventTypes.et_FORM_VISIBLE,
            /// <summary>Every data event (add, update, delete, load).</summary>
            All = -1
        }

        public enum FormStateEnum
        {
            Restore = SAPbouiCOM.BoFormStateEnum.fs_Restore,
            Minimized = SAPbouiCOM.BoFormStateEnum.fs_Minimized,
            Maximized = SAPbouiCOM.BoFormStateEnum.fs_Maximized
        }

        private SAPbouiCOM.Form sapForm;
        private readonly string uniqueID;
        private readonly string type;
        private readonly List<Item> items = new List<Item>();
        private readonly List<UserDatasource> userDatasources = new List<UserDatasource>();
        private string value = "";
        private int width = 400;
        private int height = 500;
        private int left;
        private int top;
        private bool visible = true;
        private string defButton;

        private Form(string type, string uniqueID)
        {
            this.type = type;
            this.uniqueID = uniqueID;
        }

        private Form(SAPbouiCOM.Form sapForm)
        {
            this.sapForm = sapForm;
            uniqueID = sapForm.UniqueID;
            type = sapForm.TypeEx;
        }

        internal static SAPbouiCOM.Application App
        {
            get { return B1Connector.GetB1Connector().Application; }
        }

        internal SAPbouiCOM.Form SAPForm { get { return sapForm; } }

        public static Form CreateNewForm(string type, string uniqueID)
        {
            return new Form(type, uniqueID);
        }

        /// <summary>The open form with this unique id, or null.</summary>
        public static Form GetFormFromUID(string uniqueID)
        {
            foreach (SAPbouiCOM.Form f in AllSapForms())
                if (f.UniqueID == uniqueID)
                    return new Form(f);
            return null;
        }

        /// <summary>The open form of the type with the count (1 = the first one opened), null when there is none.</summary>
        public static Form GetFormFromType(string formType, int typeCount)
        {
            foreach (SAPbouiCOM.Form f in AllSapForms())
                if (f.TypeEx == formType && f.TypeCount == typeCount)
                    return new Form(f);
            return null;
        }

        /// <summary>The form the user works in, or null.</summary>
        public static Form GetActiveForm()
        {
            SAPbouiCOM.Form f = App.Forms.ActiveForm;
            return f != null ? new Form(f) : null;
        }

        /// <summary>Opens the client's own form of the object type (e.g. "2" business partner) on the record with the key.</summary>
        public static void OpenFormByKey(string objectType, string key)
        {
            int type;
            if (int.TryParse(objectType, out type))
                App.OpenForm((SAPbouiCOM.BoFormObjectEnum)type, "", key);
            else
                App.OpenForm(SAPbouiCOM.BoFormObjectEnum.fo_UserDefinedObject, objectType, key);
        }

        /// <summary>The handler runs each time a form of the type opens (after the client loaded it).</summary>
        public static void AddHandler_Load(string formType, FormModes modes, FormLoadEventHandler handler)
        {
            ItemEventDispatcher.AddForFormType(formType, SAPbouiCOM.BoEventTypes.et_FORM_LOAD, modes, null, handler);
        }

        public static void RemoveHandler(string formType, FormModes modes, FormLoadEventHandler handler)
        {
            ItemEventDispatcher.RemoveForFormType(formType, handler);
        }

        /// <summary>Creates the form of a batch XML under the unique id the XML gives it.</summary>
        public static Form GetFormFromXML(string xml)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(xml);
            System.Xml.XmlElement f = (System.Xml.XmlElement)doc.SelectSingleNode("/Application/forms/action/form|/Application/Forms/action/form");
            return GetFormFromXML(xml, f.GetAttribute("uid"));
        }

        /// <summary>Creates the form of a batch XML (the client's form XML) under the unique id and returns it.</summary>
        public static Form GetFormFromXML(string xml, string uniqueID)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(xml);
            System.Xml.XmlElement f = (System.Xml.XmlElement)doc.SelectSingleNode("/Application/forms/action/form|/Application/Forms/action/form");
            f.SetAttribute("uid", uniqueID);
            string batch = doc.OuterXml;
            App.LoadBatchActions(ref batch);
            return GetFormFromUID(uniqueID);
        }

        public static List<Form> GetAllForms()
        {
            List<Form> forms = new List<Form>();
            foreach (SAPbouiCOM.Form f in AllSapForms())
                forms.Add(new Form(f));
            return forms;
        }

        private static IEnumerable<SAPbouiCOM.Form> AllSapForms()
        {
            SAPbouiCOM.Forms forms = App.Forms;
            List<SAPbouiCOM.Form> list = new List<SAPbouiCOM.Form>();
            for (int i = 0; i < forms.Count; i++)
                list.Add(forms.Item(i));
            return list;
        }

        public string UniqueID { get { return uniqueID; } }

        /// <summary>The form's mode (one flag); setting it switches the client's form.</summary>
        public FormModes Mode
        {
            get { return sapForm != null ? ToFormModes((int)sapForm.Mode) : FormModes.OK; }
            set { if (sapForm != null) sapForm.Mode = ToBoFormMode(value); }
        }

        /// <summary>The pane the form shows; items show on the panes from FromPane to ToPane.</summary>
        public int PaneLevel
        {
            get { return sapForm != null ? sapForm.PaneLevel : 0; }
            set { if (sapForm != null) sapForm.PaneLevel = value; }
        }

        /// <summary>The form's DB data sources by table name.</summary>
        public Dictionary<string, SystemDatasource> SystemDataSources
        {
            get
            {
                Dictionary<string, SystemDatasource> all = new Dictionary<string, SystemDatasource>();
                for (int i = 0; sapForm != null && i < sapForm.DataSources.DBDataSources.Count; i++)
                {
                    SAPbouiCOM.DBDataSource d = sapForm.DataSources.DBDataSources.Item(i);
                    all[d.TableName] = new SystemDatasource(d);
                }
                return all;
            }
        }

        /// <summary>The form's user data sources by unique id.</summary>
        public Dictionary<string, UserDatasource> UserDataSources
        {
            get
            {
                Dictionary<string, UserDatasource> all = new Dictionary<string, UserDatasource>();
                foreach (UserDatasource u in userDatasources)
                    all[u.UniqueID] = u;
                for (int i = 0; sapForm != null && i < sapForm.DataSources.UserDataSources.Count; i++)
                {
                    SAPbouiCOM.UserDataSource d = sapForm.DataSources.UserDataSources.Item(i);
                    if (!all.ContainsKey(d.UID))
                        all[d.UID] = UserDatasource.FromSource(d);
                }
                return all;
            }
        }

        /// <summary>The items of the form by unique id, each as the component of its type.</summary>
        public Dictionary<string, Item> Items
        {
            get
            {
                Dictionary<string, Item> all = new Dictionary<string, Item>();
                if (sapForm == null)
                {
                    foreach (Item item in items)
                        all[item.UniqueID] = item;
                    return all;
                }
                for (int i = 0; i < sapForm.Items.Count; i++)
                {
                    SAPbouiCOM.Item item = sapForm.Items.Item(i);
                    all[item.UniqueID] = Item.GetFromUID(this, item.UniqueID);
                }
                return all;
            }
        }

        /// <summary>The form type.</summary>
        public string Type { get { return type; } }

        /// <summary>The title.</summary>
        public string Value
        {
            get { return sapForm != null ? sapForm.Title : value; }
            set { this.value = value; if (sapForm != null) sapForm.Title = value; }
        }

        public int Width
        {
            get { return sapForm != null ? sapForm.Width : width; }
            set { width = value; if (sapForm != null) sapForm.Width = value; }
        }

        public int Height
        {
            get { return sapForm != null ? sapForm.Height : height; }
            set { height = value; if (sapForm != null) sapForm.Height = value; }
        }

        public int Left
        {
            get { return sapForm != null ? sapForm.Left : left; }
            set { left = value; if (sapForm != null) sapForm.Left = value; }
        }

        public int Top
        {
            get { return sapForm != null ? sapForm.Top : top; }
            set { top = value; if (sapForm != null) sapForm.Top = value; }
        }

        public bool Visible
        {
            get { return sapForm != null ? sapForm.Visible : visible; }
            set { visible = value; if (sapForm != null) sapForm.Visible = value; }
        }

        /// <summary>Takes effect when the form is loaded.</summary>
        public FormBorderStyle BorderStyle { get; set; }

        public string DefButton
        {
            get { return sapForm != null ? sapForm.DefButton : defButton; }
            set { defButton = value; if (sapForm != null) sapForm.DefButton = value; }
        }

        public void AddItem(Item item)
        {
            item.form = this;
            items.Add(item);
            if (sapForm != null)
                item.Attach(sapForm);
        }

        public void AddUserDatasource(UserDatasource userDatasource)
        {
            userDatasources.Add(userDatasource);
            if (sapForm != null)
                userDatasource.Attach(sapForm);
        }

        /// <summary>
        /// Creates the form in the client with everything added so far and shows it, unless Visible
        /// was set to false.
        /// </summary>
        public void Load()
        {
            // A form made from XML (GetFormFromXML) is in the client already.
            if (sapForm != null && !sapForm.Closed)
                return;
            SAPbouiCOM.FormCreationParams cp = new SAPbouiCOM.FormCreationParams();
            cp.UniqueID = uniqueID;
            cp.FormType = type;
            cp.BorderStyle = (SAPbouiCOM.BoFormBorderStyle)BorderStyle;
            sapForm = App.Forms.AddEx(cp);
            sapForm.Title = value;
            sapForm.Width = width;
            sapForm.Height = height;
            sapForm.Left = left;
            sapForm.Top = top;
            foreach (UserDatasource u in userDatasources)
                u.Attach(sapForm);
            foreach (Item item in items)
                item.Attach(sapForm);
            if (defButton != null)
                sapForm.DefButton = defButton;
            sapForm.Visible = visible;
        }

        public void Close()
        {
            if (sapForm != null)
                sapForm.Close();
        }

        /// <summary>The uid of the item with the focus; setting it moves the focus.</summary>
        public string ActiveItem
        {
            get { return sapForm != null ? sapForm.ActiveItem : ""; }
            set { if (sapForm != null) sapForm.ActiveItem = value; }
        }

        public bool ContainsItem(string uniqueID)
        {
            if (sapForm == null)
                return items.Exists(i => i.UniqueID == uniqueID);
            for (int i = 0; i < sapForm.Items.Count; i++)
                if (sapForm.Items.Item(i).UniqueID == uniqueID)
                    return true;
            return false;
        }

        /// <summary>The form of the user-defined fields beside a client form, null when it has none.</summary>
        public Form UDFForm
        {
            get { return sapForm != null && !string.IsNullOrEmpty(sapForm.UDFFormUID) ? GetFormFromUID(sapForm.UDFFormUID) : null; }
        }

        /// <summary>The number of this form among the open forms of its type (from 1).</summary>
        public int TypeCount { get { return sapForm != null ? sapForm.TypeCount : 1; } }

        /// <summary>The form as batch XML (Application/forms/action/form/items/action/item).</summary>
        public string GetAsXML()
        {
            return sapForm.GetAsXML();
        }

        /// <summary>Whether the client switches the form's modes (find, add, ok) and its items by itself.</summary>
        public bool AutoManaged
        {
            get { return sapForm != null && sapForm.AutoManaged; }
            set { if (sapForm != null) sapForm.AutoManaged = value; }
        }

        /// <summary>Minimized, maximized or restored.</summary>
        public FormStateEnum State
        {
            get { return sapForm != null ? (FormStateEnum)sapForm.State : FormStateEnum.Restore; }
            set { if (sapForm != null) sapForm.State = (SAPbouiCOM.BoFormStateEnum)value; }
        }

        /// <summary>Whether the client shows its toolbar (find, add, browse) for the form; the stand-in draws none.</summary>
        public bool ShowToolbar { get; set; }

        public AutoFormMode SupportedModes
        {
            get { return sapForm != null ? (AutoFormMode)sapForm.SupportedModes : AutoFormMode.All; }
            set { if (sapForm != null) sapForm.SupportedModes = (int)value; }
        }

        public int ClientWidth
        {
            get { return sapForm != null ? sapForm.ClientWidth : width; }
            set { width = value; if (sapForm != null) sapForm.ClientWidth = value; }
        }

        public int ClientHeight
        {
            get { return sapForm != null ? sapForm.ClientHeight : height; }
            set { height = value; if (sapForm != null) sapForm.ClientHeight = value; }
        }

        /// <summary>Enables or disables one of the client's menu entries (e.g. 1282 Add) for this form.</summary>
        public void EnableMenu(string menuUID, bool enable)
        {
            if (sapForm != null)
                sapForm.EnableMenu(menuUID, enable);
        }

        public void Update()
        {
            if (sapForm != null)
                sapForm.Update();
        }

        /// <summary>The form's menus (the client's entries while the form is active).</summary>
        public FormMenu Menu { get { return new FormMenu(); } }

        /// <summary>Whether the form is the active form.</summary>
        public bool Selected
        {
            get { return sapForm != null && App.Forms.ActiveForm == sapForm; }
        }

        /// <summary>Makes the form the active form.</summary>
        public void Select()
        {
            if (sapForm != null)
                sapForm.Select();
        }

        public void Freeze(bool freeze)
        {
            if (sapForm != null)
                sapForm.Freeze(freeze);
        }

        /// <summary>before runs before the client's action (ExecuteSAPAction = false stops it), after when it is done.</summary>
        public void AddHandler_FormData(FormDataType type, FormDataEventHandler before, FormDataEventHandler after)
        {
            if (type != FormDataType.All)
                ItemEventDispatcher.Add(uniqueID, null, null, (SAPbouiCOM.BoEventTypes)type, FormModes.All, before, after);
            else
                foreach (FormDataType t in new[] { FormDataType.Add, FormDataType.Update, FormDataType.Delete, FormDataType.Load })
                    AddHandler_FormData(t, before, after);
        }

        public void AddHandler_KeyDown(FormModes modes, FormKeyDownEventHandler after)
        {
            ItemEventDispatcher.Add(uniqueID, null, null, SAPbouiCOM.BoEventTypes.et_FORM_KEY_DOWN, modes, null, after);
        }

        /// <summary>The handler runs before the client's action.</summary>
        public void AddHandler_FormData(FormDataType type, FormDataEventHandler before)
        {
            AddHandler_FormData(type, before, null);
        }

        public void AddHandler_Activate(FormModes modes, FormActiveEventHandler before, FormActiveEventHandler after)
        {
            ItemEventDispatcher.Add(uniqueID, null, null, SAPbouiCOM.BoEventTypes.et_FORM_ACTIVATE, modes, before, after);
        }

        public void AddHandler_Deactivate(FormModes modes, FormDeactivateEventHandler before, FormDeactivateEventHandler after)
        {
            ItemEventDispatcher.Add(uniqueID, null, null, SAPbouiCOM.BoEventTypes.et_FORM_DEACTIVATE, modes, before, after);
        }

        public void AddHandler_Resize(FormModes modes, FormResizeEventHandler before, FormResizeEventHandler after)
        {
            ItemEventDispatcher.Add(uniqueID, null, null, SAPbouiCOM.BoEventTypes.et_FORM_RESIZE, modes, before, after);
        }

        public void AddHandler_Resize(FormModes modes, FormResizeEventHandler after)
        {
            AddHandler_Resize(modes, null, after);
        }

        /// <summary>The handler runs before the form closes; ExecuteSAPAction = false keeps it open.</summary>
        public void AddHandler_Close(FormModes modes, FormCloseEventHandler handler)
        {
            ItemEventDispatcher.Add(uniqueID, null, null, SAPbouiCOM.BoEventTypes.et_FORM_CLOSE, modes, handler, null);
        }

        public void AddHandler_Close(FormModes modes, FormCloseEventHandler before, FormCloseEventHandler after)
        {
            ItemEventDispatcher.Add(uniqueID, null, null, SAPbouiCOM.BoEventTypes.et_FORM_CLOSE, modes, before, after);
        }

        protected override string HandlerFormUID { get { return uniqueID; } }

        protected override string HandlerItemUID { get { return null; } }
    }
}
