// Stand-in for the ERP client's UI API (SAPbouiCOM): the form part of the client application.
namespace SAPbouiCOM
{
    public partial class Application
    {
        // Made with the client, so the user's form commands exist from the start.
        private readonly Forms forms = new Forms();

        public Forms Forms
        {
            get { return forms; }
        }

        /// <summary>
        /// The forms part of a batch (LoadBatchActions): forms added or updated, with the items each
        /// action adds (uid, type, position, size, caption of the specific object).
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
                        form = forms.AddEx(cp);
                        form.Title = f.GetAttribute("title");
                    }
                    else
                        form = forms.Item(f.GetAttribute("uid"));
                    foreach (System.Xml.XmlElement i in f.SelectNodes("items/action[@type='add']/item"))
                    {
                        Item item = form.Items.Add(i.GetAttribute("uid"), (BoFormItemTypes)int.Parse(i.GetAttribute("type")));
                        item.Left = Number(i, "left", item.Left);
                        item.Top = Number(i, "top", item.Top);
                        item.Width = Number(i, "width", item.Width);
                        item.Height = Number(i, "height", item.Height);
                        item.LinkTo = i.GetAttribute("linkto");
                        item.Description = i.GetAttribute("description");
                        System.Xml.XmlElement specific = i.SelectSingleNode("specific") as System.Xml.XmlElement;
                        if (specific != null && specific.HasAttribute("caption"))
                        {
                            object s = item.Specific;
                            if (s is StaticText) ((StaticText)s).Caption = specific.GetAttribute("caption");
                            else if (s is Button) ((Button)s).Caption = specific.GetAttribute("caption");
                            else if (s is CheckBox) ((CheckBox)s).Caption = specific.GetAttribute("caption");
                            else if (s is OptionBtn) ((OptionBtn)s).Caption = specific.GetAttribute("caption");
                        }
                    }
                    if (action.GetAttribute("type") == "add" && f.GetAttribute("visible") != "0")
                        form.Visible = true;
                }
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
