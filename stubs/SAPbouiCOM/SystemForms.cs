// Stand-in for the ERP client's UI API (SAPbouiCOM.Application.OpenForm): opens one of the client's own forms
// (business partner, item, journal entry ...) on a record. The stand-in has none of the client's own forms:
// it prints which form the user would now see; a draft opens in a form of its document like 'open' (one edit text per
// ODRF field). A user-defined object registered with a default form gets the
// plain form the client generates for it from the registration (OpenDefaultForm).
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SAPbouiCOM
{
    /// <summary>The client's forms by object type.</summary>
    public enum BoFormObjectEnum
    {
        fo_UserDefinedObject = -1,
        fo_BusinessPartner = 2,
        fo_Items = 4,
        fo_JournalPosting = 30,
        fo_Contact = 33,
        fo_SalesOpportunity = 97,
        fo_Drafts = 112,
        fo_Employee = 171,
        fo_InstallBase = 176,
        fo_ServiceContract = 190,
        fo_ServiceCall = 191,
        fo_ProductionOrder = 202
    }

    public partial class Application
    {
        /// <summary>ObjectType names the user-defined object for fo_UserDefinedObject.</summary>
        public void OpenForm(BoFormObjectEnum FormType, string ObjectType, string ObjectKey)
        {
            string objectType = FormType == BoFormObjectEnum.fo_UserDefinedObject ? ObjectType : ((int)FormType).ToString();
            // the add-on's open form bound to the user-defined object comes to the front, on the key or in Add mode
            Form udoForm = FormType == BoFormObjectEnum.fo_UserDefinedObject ? Forms.All.LastOrDefault(f => f.ObjectType == ObjectType && !f.Closed) : null;
            if (udoForm != null)
            {
                udoForm.Select();
                if (string.IsNullOrEmpty(ObjectKey))
                    udoForm.Mode = BoFormMode.fm_ADD_MODE;
                else
                    udoForm.LoadByKey(ObjectKey);
                return;
            }
            // a user-defined object registered with a default form: the client builds that form
            udoForm = FormType == BoFormObjectEnum.fo_UserDefinedObject ? OpenDefaultForm(ObjectType) : null;
            if (udoForm != null)
            {
                if (!string.IsNullOrEmpty(ObjectKey))
                    udoForm.LoadByKey(ObjectKey);
                return;
            }
            // a draft: the client opens it in the form of its document, showing the draft's fields
            int draftEntry;
            if (FormType == BoFormObjectEnum.fo_Drafts && int.TryParse(ObjectKey, out draftEntry))
            {
                System.Data.DataTable t = RunQuery("SELECT * FROM \"ODRF\" WHERE \"DocEntry\" = " + draftEntry);
                string formType = t.Rows.Count == 0 ? null : Forms.DocumentObjects.FirstOrDefault(d => d.Value == t.Rows[0]["ObjType"].ToString()).Key;
                if (formType != null)
                {
                    List<string> a = new List<string> { formType };
                    foreach (System.Data.DataColumn col in t.Columns)
                        if (!(t.Rows[0][col] is System.DBNull))
                            a.Add(col.ColumnName + "=" + (t.Rows[0][col] is System.DateTime ? ((System.DateTime)t.Rows[0][col]).ToString("yyyyMMdd") : System.Convert.ToString(t.Rows[0][col], System.Globalization.CultureInfo.InvariantCulture)));
                    Forms.OpenClientForm(a.ToArray(), "ODRF").ObjectType = "112";
                    return;
                }
            }
            StandIn.Print("CLIENT: form of object " + objectType + " opened on key " + ObjectKey);
        }

        /// <summary>The client's Tools > Default Forms (47616): one entry per user-defined object registered with a default form.</summary>
        internal void DefaultFormMenus()
        {
            System.Data.DataTable t;
            try
            {
                t = RunQuery("SELECT \"Code\", \"Name\" FROM \"OUDO\" WHERE \"CanDefForm\" = 'Y' ORDER BY \"Code\"");
            }
            catch (System.Exception)
            {
                return;
            }
            foreach (System.Data.DataRow r in t.Rows)
                if (!menus.Exists("47616_" + r[0]))
                    menus.Item("47616").SubMenus.AddMenu("47616_" + r[0], r[0] + " - " + r[1], BoMenuType.mt_STRING, -1, false);
        }

        /// <summary>
        /// The client's default form of a user-defined object registered with one (CanCreateDefaultForm): form type
        /// UDO_FT_code, one edit text per form column of the main table (UDO3, son 0) bound to its DB data source,
        /// one matrix per child table bound to that table (its form columns, else its user fields), buttons 1 and 2.
        /// It opens in Add mode and behaves as every form bound to the object (Form.Object.cs). Null without one.
        /// </summary>
        internal Form OpenDefaultForm(string code)
        {
            SAPbobsCOM.UserObjectsMD udo;
            try
            {
                SAPbobsCOM.Company c = (SAPbobsCOM.Company)Company.GetDICompany();
                udo = (SAPbobsCOM.UserObjectsMD)c.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserObjectsMD);
                if (!udo.GetByKey(code) || udo.CanCreateDefaultForm != SAPbobsCOM.BoYesNoEnum.tYES)
                    return null;
            }
            catch (System.Exception)
            {
                return null;
            }
            System.Func<string, string> esc = System.Security.SecurityElement.Escape;
            StringBuilder sources = new StringBuilder("<datasource tablename=\"@" + esc(udo.TableName) + "\"/>");
            StringBuilder items = new StringBuilder();
            int top = 5;
            for (int i = 0; i < udo.FormColumns.Count; i++)
            {
                udo.FormColumns.SetCurrentLine(i);
                if (string.IsNullOrEmpty(udo.FormColumns.FormColumnAlias) || udo.FormColumns.SonNumber != 0)
                    continue;
                string alias = esc(udo.FormColumns.FormColumnAlias);
                items.Append("<item uid=\"l" + alias + "\" type=\"8\" left=\"5\" top=\"" + top + "\" width=\"120\" height=\"14\" linkto=\"" + alias + "\"><specific caption=\"" + esc(udo.FormColumns.FormColumnDescription ?? "") + "\"/></item>");
                items.Append("<item uid=\"" + alias + "\" type=\"16\" left=\"130\" top=\"" + top + "\" width=\"200\" height=\"14\"><specific><databind databound=\"1\" table=\"@" + esc(udo.TableName) + "\" alias=\"" + alias + "\"/></specific></item>");
                top += 16;
            }
            List<string> children = new List<string>();
            for (int i = 0; i < udo.ChildTables.Count; i++)
            {
                udo.ChildTables.SetCurrentLine(i);
                string table = "@" + udo.ChildTables.TableName;
                children.Add(table);
                sources.Append("<datasource tablename=\"" + esc(table) + "\"/>");
                StringBuilder columns = new StringBuilder("<column uid=\"#\" type=\"16\" title=\"#\" editable=\"0\"/>");
                for (int j = 0; j < udo.FormColumns.Count; j++)
                {
                    udo.FormColumns.SetCurrentLine(j);
                    if (!string.IsNullOrEmpty(udo.FormColumns.FormColumnAlias) && udo.FormColumns.SonNumber == i + 1)
                        columns.Append("<column uid=\"" + esc(udo.FormColumns.FormColumnAlias) + "\" type=\"16\" title=\"" + esc(udo.FormColumns.FormColumnDescription ?? "") + "\"><databind databound=\"1\" table=\"" + esc(table) + "\" alias=\"" + esc(udo.FormColumns.FormColumnAlias) + "\"/></column>");
                }
                items.Append("<item uid=\"" + esc(udo.ChildTables.TableName) + "\" type=\"127\" left=\"5\" top=\"" + top + "\" width=\"500\" height=\"120\"><specific><columns><action type=\"add\">" + columns + "</action></columns></specific></item>");
                top += 125;
            }
            items.Append("<item uid=\"1\" type=\"4\" left=\"5\" top=\"" + (top + 5) + "\" width=\"65\" height=\"19\"><specific caption=\"OK\"/></item>");
            items.Append("<item uid=\"2\" type=\"4\" left=\"75\" top=\"" + (top + 5) + "\" width=\"65\" height=\"19\"><specific caption=\"Cancel\"/></item>");
            FormCreationParams cp = new FormCreationParams();
            cp.FormType = "UDO_FT_" + code;
            cp.ObjectType = code;
            Form form = AddFromXml(cp, "<form title=\"" + esc(udo.Name ?? code) + "\" left=\"100\" top=\"50\" width=\"520\" height=\"" + (top + 60) + "\" default_button=\"1\"><datasources><dbdatasources><action type=\"add\">"
                + sources + "</action></dbdatasources></datasources><items><action type=\"add\">" + items + "</action></items></form>");
            // a child table without form columns of its own: its user fields
            foreach (string table in children)
            {
                Matrix matrix = (Matrix)form.Items.Item(table.Substring(1)).Specific;
                if (matrix.Columns.Count > 1)
                    continue;
                foreach (Field field in form.DataSources.DBDataSources.Item(table).Fields.list)
                    if (field.Name.StartsWith("U_"))
                        matrix.Columns.Add(field.Name, BoFormItemTypes.it_EDIT).DataBind.SetBound(true, table, field.Name);
            }
            form.Mode = BoFormMode.fm_ADD_MODE;
            form.Visible = true;
            return form;
        }
    }
}
