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
            None = SAPbouiCOM.BoFormBorderStyle.fbs_None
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
            get { return (SAPbouiCOM.Application)B1Connector.GetB1Connector().Application; }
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

        public void Freeze(bool freeze)
        {
            if (sapForm != null)
                sapForm.Freeze(freeze);
        }

        /// <summary>The handler runs before the form closes; ExecuteSAPAction = false keeps it open.</summary>
        public void AddHandler_Close(FormModes modes, FormCloseEventHandler handler)
        {
            ItemEventDispatcher.Add(uniqueID, null, null, SAPbouiCOM.BoEventTypes.et_FORM_CLOSE, modes, handler, null);
        }

        protected override string HandlerFormUID { get { return uniqueID; } }

        protected override string HandlerItemUID { get { return null; } }
    }
}
