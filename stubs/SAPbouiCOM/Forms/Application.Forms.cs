// Stand-in for the ERP client's UI API (SAPbouiCOM): the form part of the client application.
namespace SAPbouiCOM
{
    public partial class Application
    {
        // Made with the client, so the user's form commands exist from the start.
        private readonly Forms forms = new Forms();

        private bool mainWindowForms;

        public Forms Forms
        {
            get
            {
                if (!mainWindowForms)
                {
                    mainWindowForms = true;
                    // The status bar of the client's main window is a form of its own (F_1), with the date box 15.
                    FormCreationParams cp = new FormCreationParams();
                    cp.UniqueID = "F_1";
                    cp.FormType = "169";
                    Form bar = forms.AddEx(cp);
                    Item date = bar.Items.Add("15", BoFormItemTypes.it_EDIT);
                    date.Left = 600;
                    date.Top = 5;
                    date.Width = 80;
                    AddMainMenu(bar);
                    forms.active = null;
                }
                return forms;
            }
        }

        /// <summary>
        /// The forms part of a batch (LoadBatchActions): forms added or updated, with the items each
        /// action adds (uid, type, position, size, caption of the specific object) or moves (position, size, panes).
        /// </summary>
        partial void LoadBatchForms(System.Xml.XmlDocument doc)
        {
            foreach (System.Xml.XmlElement action in doc.SelectNodes("/Application/forms/action|/Application/Forms/action"))
            {
                foreach (System.Xml.XmlElement f in action.SelectNodes("form"))
                {
                    Form form;
                    if (action.GetAttribute("type") == "add")
                    {
                        FormCreationParams cp = new FormCreationParams();
                        cp.UniqueID = f.GetAttribute("uid");
                        cp.FormType = f.GetAttribute("FormType");
                        cp.ObjectType = f.GetAttribute("ObjectType");
                        int border;
                        cp.BorderStyle = int.TryParse(f.GetAttribute("BorderStyle"), out border) ? (BoFormBorderStyle)border : BoFormBorderStyle.fbs_Fixed;
                        form = forms.AddEx(cp);
                        form.Title = f.GetAttribute("title");
                        form.Left = Number(f, "left", form.Left);
                        form.Top = Number(f, "top", form.Top);
                        form.Width = Number(f, "width", form.Width);
                        form.Height = Number(f, "height", form.Height);
                        form.PaneLevel = Number(f, "pane", form.PaneLevel);
                        if (f.HasAttribute("default_button"))
                            form.DefButton = f.GetAttribute("default_button");
                        if (f.HasAttribute("mode"))
                            form.Mode = (BoFormMode)Number(f, "mode", (int)form.Mode);
                    }
                    else
                        form = forms.Item(f.GetAttribute("uid"));
                    foreach (System.Xml.XmlElement d in f.SelectNodes("datasources/userdatasources/action[@type='add']/datasource"))
                        form.DataSources.UserDataSources.Add(d.GetAttribute("uid"), (BoDataType)Number(d, "type", (int)BoDataType.dt_SHORT_TEXT), Number(d, "size", 254));
                    foreach (System.Xml.XmlElement d in f.SelectNodes("datasources/dbdatasources/action[@type='add']/datasource"))
                        form.DataSources.DBDataSources.Add(d.GetAttribute("tablename"));
                    // data tables with their columns (type as BoFieldsType, size)
                    foreach (System.Xml.XmlElement d in f.SelectNodes("datasources/DataTables/DataTable"))
                    {
                        DataTable table = form.DataSources.DataTables.Add(d.GetAttribute("Uid"));
                        foreach (System.Xml.XmlElement c in d.SelectNodes("Columns/Column"))
                            table.Columns.Add(c.GetAttribute("Uid"), (BoFieldsType)Number(c, "Type", (int)BoFieldsType.ft_AlphaNumeric), Number(c, "MaxLength", 254));
                    }
                    foreach (System.Xml.XmlElement i in f.SelectNodes("items/action[@type='add']/item"))
                    {
                        Item item = form.Items.Add(i.GetAttribute("uid"), (BoFormItemTypes)int.Parse(i.GetAttribute("type")));
                        item.Left = Number(i, "left", item.Left);
                        item.Top = Number(i, "top", item.Top);
                        item.Width = Number(i, "width", item.Width);
                        item.Height = Number(i, "height", item.Height);
                        item.FromPane = Number(i, "from_pane", 0);
                        item.ToPane = Number(i, "to_pane", 0);
                        item.LinkTo = i.GetAttribute("linkto");
                        item.Description = i.GetAttribute("description");
                        item.AffectsFormMode = i.GetAttribute("AffectsFormMode") != "0";
                        item.Visible = i.GetAttribute("visible") != "0";
                        item.Enabled = i.GetAttribute("enabled") != "0";
                        System.Xml.XmlElement specific = i.SelectSingleNode("specific") as System.Xml.XmlElement;
                        if (specific != null)
                            LoadSpecific(item, specific);
                    }
                    foreach (System.Xml.XmlElement i in f.SelectNodes("items/action[@type='update']/item"))
                    {
                        // an item the batch moves or resizes: one change line with its new place
                        Item item = form.Items.Item(i.GetAttribute("uid"));
                        item.Left = Number(i, "left", item.Left);
                        item.Top = Number(i, "top", item.Top);
                        item.Width = Number(i, "width", item.Width);
                        item.Height = Number(i, "height", item.Height);
                        item.FromPane = Number(i, "from_pane", item.FromPane);
                        item.ToPane = Number(i, "to_pane", item.ToPane);
                        item.Changed("position", item.Left + "," + item.Top + " size " + item.Width + "x" + item.Height);
                    }
                    // a form bound to a user-defined object opens in Add mode (or its batch mode) with one empty record
                    if (action.GetAttribute("type") == "add" && form.MainSource != null)
                        form.Mode = f.HasAttribute("mode") ? form.Mode : BoFormMode.fm_ADD_MODE;
                    if (action.GetAttribute("type") == "add" && f.GetAttribute("visible") != "0")
                        form.Visible = true;
                }
            }
        }

        /// <summary>
        /// Forms.AddEx with XmlData: the form of that batch XML under the creation package's unique id, form type
        /// and object, not yet visible (the add-on shows it).
        /// </summary>
        internal Form AddFromXml(FormCreationParams cp, string xml)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(xml);
            if (doc.DocumentElement.Name != "Application")
                doc.LoadXml("<Application><forms><action type=\"add\">" + doc.DocumentElement.OuterXml + "</action></forms></Application>");
            System.Xml.XmlElement f = (System.Xml.XmlElement)doc.SelectSingleNode("/Application/forms/action/form|/Application/Forms/action/form");
            ((System.Xml.XmlElement)f.ParentNode).SetAttribute("type", "add");
            string uid = !string.IsNullOrEmpty(cp.UniqueID) ? cp.UniqueID : f.GetAttribute("uid") != "" ? f.GetAttribute("uid") : "F_" + (forms.Count + 1);
            f.SetAttribute("uid", uid);
            if (!string.IsNullOrEmpty(cp.FormType))
                f.SetAttribute("FormType", cp.FormType);
            if (!string.IsNullOrEmpty(cp.ObjectType))
                f.SetAttribute("ObjectType", cp.ObjectType);
            f.SetAttribute("visible", "0");
            LoadBatchForms(doc);
            return forms.Item(uid);
        }

        /// <summary>The item's specific part of a batch: caption, bound data source, valid values, matrix columns.</summary>
        private static void LoadSpecific(Item item, System.Xml.XmlElement specific)
        {
            object s = item.Specific;
            string caption = specific.GetAttribute("caption");
            if (specific.HasAttribute("caption"))
            {
                if (s is StaticText) ((StaticText)s).Caption = caption;
                else if (s is Button) ((Button)s).Caption = caption;
                else if (s is CheckBox) ((CheckBox)s).Caption = caption;
                else if (s is OptionBtn) ((OptionBtn)s).Caption = caption;
                else if (s is Folder) ((Folder)s).Caption = caption;
            }
            // The values a check box, option button or folder gives its bound data source when on and off.
            if (specific.HasAttribute("val_on"))
            {
                if (s is CheckBox) ((CheckBox)s).ValOn = specific.GetAttribute("val_on");
                else if (s is OptionBtn) ((OptionBtn)s).ValOn = specific.GetAttribute("val_on");
                else if (s is Folder) ((Folder)s).ValOn = specific.GetAttribute("val_on");
            }
            if (specific.HasAttribute("val_off"))
            {
                if (s is CheckBox) ((CheckBox)s).ValOff = specific.GetAttribute("val_off");
                else if (s is OptionBtn) ((OptionBtn)s).ValOff = specific.GetAttribute("val_off");
                else if (s is Folder) ((Folder)s).ValOff = specific.GetAttribute("val_off");
            }
            System.Xml.XmlElement bind = specific.SelectSingleNode("databind") as System.Xml.XmlElement;
            if (bind != null)
            {
                DataBind db = s is EditText ? ((EditText)s).DataBind : s is CheckBox ? ((CheckBox)s).DataBind : s is OptionBtn ? ((OptionBtn)s).DataBind : s is ComboBox ? ((ComboBox)s).DataBind : s is Folder ? ((Folder)s).DataBind : null;
                if (db != null)
                    db.SetBound(bind.GetAttribute("databound") == "1", bind.GetAttribute("table"), bind.GetAttribute("alias"));
            }
            // a grid shows the form's data table named in its specific
            if (s is Grid && specific.HasAttribute("DataTable"))
                ((Grid)s).DataTable = item.form.DataSources.DataTables.Item(specific.GetAttribute("DataTable"));
            if (s is ComboBox)
                foreach (System.Xml.XmlElement v in specific.SelectNodes("ValidValues/action[@type='add']/ValidValue"))
                    ((ComboBox)s).ValidValues.Add(v.GetAttribute("value"), v.GetAttribute("description"));
            if (s is Matrix)
                foreach (System.Xml.XmlElement c in specific.SelectNodes("columns/action[@type='add']/column"))
                {
                    Column column = ((Matrix)s).Columns.Add(c.GetAttribute("uid"), (BoFormItemTypes)Number(c, "type", (int)BoFormItemTypes.it_EDIT));
                    column.TitleObject.Caption = c.GetAttribute("title");
                    column.Description = c.GetAttribute("description");
                    column.Width = Number(c, "width", column.Width);
                    column.Visible = c.GetAttribute("visible") != "0";
                    column.Editable = c.GetAttribute("editable") != "0";
                    column.AffectsFormMode = c.GetAttribute("AffectsFormMode") != "0";
                    System.Xml.XmlElement cbind = c.SelectSingleNode("databind") as System.Xml.XmlElement;
                    if (cbind != null)
                        column.DataBind.SetBound(cbind.GetAttribute("databound") == "1", cbind.GetAttribute("table"), cbind.GetAttribute("alias"));
                    foreach (System.Xml.XmlElement v in c.SelectNodes("ValidValues/action[@type='add']/ValidValue"))
                        column.ValidValues.Add(v.GetAttribute("value"), v.GetAttribute("description"));
                }
        }

        private static int Number(System.Xml.XmlElement e, string attribute, int otherwise)
        {
            int n;
            return int.TryParse(e.GetAttribute(attribute), out n) ? n : otherwise;
        }

        /// <summary>The client's own query on the company database, as its data tables run it.</summary>
        internal System.Data.DataTable RunQuery(string query)
        {
            SAPbobsCOM.Company c = (SAPbobsCOM.Company)Company.GetDICompany();
            SAPbobsCOM.Recordset rs = (SAPbobsCOM.Recordset)c.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            rs.DoQuery(query);
            System.Data.DataTable t = new System.Data.DataTable();
            for (int i = 0; i < rs.Fields.Count; i++)
                t.Columns.Add(rs.Fields.Item(i).Name, typeof(object));
            while (!rs.EoF)
            {
                object[] row = new object[rs.Fields.Count];
                for (int i = 0; i < row.Length; i++)
                    row[i] = rs.Fields.Item(i).Value;
                t.Rows.Add(row);
                rs.MoveNext();
            }
            return t;
        }
    }
}
