// Stand-in for the ERP client's UI API (SAPbouiCOM): the user-defined fields beside one of the client's forms.
// The client shows the user fields of a form's main table in a separate side form, whose type is the negative of
// the form's type ("-134" beside 134); View > User-Defined Fields (menu 6913) opens and closes it for the active
// form, and each of the two names the other in UDFFormUID. The side form holds one label and one edit text per user
// field of the table (CUFD), the edit text bound to the field (item id = the field's alias "U_...").
using System;
using System.Collections.Generic;

namespace SAPbouiCOM
{
    public partial class Form
    {
        /// <summary>The form on the other side: the side form of a main form, the main form of a side form.</summary>
        private Form udfPartner;

        /// <summary>The main table of the client's forms whose user fields a side form shows (form type -> table).</summary>
        private static readonly Dictionary<string, string> MainTables = new Dictionary<string, string>
        {
            { "134", "OCRD" }, { "150", "OITM" }, { "133", "OINV" }, { "60091", "OINV" }, { "179", "ORIN" }, { "140", "ODLN" },
            { "180", "ORDN" }, { "139", "ORDR" }, { "149", "OQUT" }, { "141", "OPCH" }, { "181", "ORPC" }, { "143", "OPDN" },
            { "182", "ORPD" }, { "142", "OPOR" }
        };

        /// <summary>Menu 6913: opens the side form of this form (or of the main form of this side form), or closes it when open.</summary>
        internal void ToggleUDFForm()
        {
            Form main = TypeEx.StartsWith("-") && udfPartner != null ? udfPartner : this;
            if (main.udfPartner != null && !main.udfPartner.Closed)
            {
                main.udfPartner.Close();
                return;
            }
            string table;
            System.Data.DataTable fields = MainTables.TryGetValue(main.TypeEx, out table)
                ? app.RunQuery("SELECT \"AliasID\", \"Descr\" FROM \"CUFD\" WHERE \"TableID\" = '" + table + "' ORDER BY \"FieldID\"") : null;
            if (fields == null || fields.Rows.Count == 0)
            {
                StandIn.Print("form " + main.UniqueID + " has no user-defined fields");
                return;
            }
            FormCreationParams cp = new FormCreationParams();
            cp.FormType = "-" + main.TypeEx;
            cp.UniqueID = main.UniqueID + "_UDF";
            Form side = app.Forms.AddEx(cp);
            side.Title = "User-Defined Fields";
            side.DataSources.DBDataSources.Add(table);
            int top = 5;
            foreach (System.Data.DataRow r in fields.Rows)
            {
                string alias = "U_" + r[0];
                Item label = side.Items.Add("L_" + r[0], BoFormItemTypes.it_STATIC);
                ((StaticText)label.Specific).Caption = Convert.ToString(r[1]);
                label.LinkTo = alias;
                label.Top = top;
                Item field = side.Items.Add(alias, BoFormItemTypes.it_EDIT);
                ((EditText)field.Specific).DataBind.SetBound(true, table, alias);
                field.Description = Convert.ToString(r[1]);
                field.Top = top;
                field.Left = 100;
                top += 16;
            }
            main.udfPartner = side;
            side.udfPartner = main;
            side.Visible = true;
        }
    }
}
