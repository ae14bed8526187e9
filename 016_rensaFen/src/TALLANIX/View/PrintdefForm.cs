/*
 * Sets up the form that edits @TALLANIX_PRNDEF records. The constructor clears the form's handlers
 * and registers an activate handler plus one form-data handler for both load and add. That
 * form-data handler locks most fields and tags the title when U_DefType is "SB". Each activation
 * re-attaches the name-id field handlers and, while Globals.PrintdefFormNeedsRefresh is set,
 * refills the combo boxes from SQL. Name-id validation refuses a value that already exists in
 * U_NameId.
 */
using System;
using System.Linq;
using rensaFen;

using SwissAddonFramework;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using ItemEvents = SwissAddonFramework.UI.EventHandling.ItemEvents;
using Messaging = SwissAddonFramework.Messaging;

namespace TALLANIX.View
{
    public class PrintdefForm
    {
        public PrintdefForm(FormLoad e)
        {
            // Handlers already on the form are removed before the three below are attached, so
            // earlier ones don't keep running beside them.
            e.Form.RemoveAllHandlers();
            e.Form.AddHandler_Activate(Form.FormModes.All, null, formActivate);
            e.Form.AddHandler_FormData(Form.FormDataType.Load, null, (FormDataEventHandler)HandleFormDataLoad);
            // Add mode uses the same handler as load, so a new record also gets its field states
            // from U_DefType.
            e.Form.AddHandler_FormData(Form.FormDataType.Add, null, (FormDataEventHandler)HandleFormDataLoad);

            
        }

        private void HandleFormDataLoad(FormData e)
        {
            FormState(e.Form);
        }


        private void FormState(Form f)
        {
            // Reads row 0 of the form's data source and trims it. For example, "SB " becomes "SB"
            // and marks a subscription definition.
            string docType = f.SystemDataSources["@TALLANIX_PRNDEF"].GetValue("U_DefType", 0).Trim();
            bool isSubscription = (docType == "SB");

            // Each item is disabled for subscriptions and enabled again otherwise, so moving to a
            // non-subscription record restores them.
            Item.GetFromUID(f, "DocRow").Enabled               = !isSubscription;
            Item.GetFromUID(f, "Card").Enabled                 = !isSubscription;
            Item.GetFromUID(f, "cPrnKey").Enabled              = !isSubscription;
            Item.GetFromUID(f, "cPrnN").Enabled                = !isSubscription;
            Item.GetFromUID(f, "cPrnE").Enabled                = !isSubscription;
            Item.GetFromUID(f, "cPrnF").Enabled                = !isSubscription;
            Item.GetFromUID(f, "cPrnPDF").Enabled              = !isSubscription;
            Item.GetFromUID(f, "cPrnExcel").Enabled            = !isSubscription;
            Item.GetFromUID(f, "cPrnWord").Enabled             = !isSubscription;
            Item.GetFromUID(f, "cAftSave").Enabled             = !isSubscription;
            Item.GetFromUID(f, "cFType").Enabled               = !isSubscription;
            Item.GetFromUID(f, "cStatus").Enabled              = !isSubscription;

            // Only these two PrnOrd columns are locked; the other matrix columns keep their
            // editability.
            Matrix matrix = Matrix.GetFromUID(f, "PrnOrd");
            matrix.Columns["cCountSQL"].Editable = !isSubscription;
            matrix.Columns["cLayout"].Editable = !isSubscription;
            
            string subscription_caption = " (Subscription)";

            //add/remove "(Subscription)info" from title
            if (isSubscription)
            {
                // The Contains check keeps repeated loads from appending the suffix twice;
                // "Printdef (Subscription)" stays unchanged.
                if (!f.Value.Contains(subscription_caption))
                {
                    f.Value += subscription_caption;
                }
            }
            else
            {
                // Replace removes every occurrence of the suffix; a title without it is left as it
                // is.
                f.Value = f.Value.Replace(subscription_caption, "");
            }

           
        }

        private void TimeCallBack(object oObject)
        {
            Form myForm = (Form)oObject;
            Item.GetFromUID(myForm, "DocRow").Enabled = false;
            Item.GetFromUID(myForm, "Card").Enabled = false;
        }

        private void ValidateNameId(ItemEvents.Validate e)
        {
            // Only a changed value is checked, and an empty field skips the lookup entirely.
            if (e.ItemChanged)
            {
                TextEdit textEdit = TextEdit.GetFromUID(e.Form, "txtNid");
                if (!String.IsNullOrEmpty(textEdit.Value))
                {
                    string nameSpace = string.Empty;
                    try
                    {
                        // Single quotes are doubled so the value stays one SQL literal, e.g.
                        // O'Neil becomes 'O''Neil'.
                        string query = "SELECT [U_NameId] FROM [@TALLANIX_PRNDEF] WHERE [U_NameId] = '" + textEdit.Value.Replace("'", "''") + "'";

                        nameSpace = LayoutHelper.LD.QueryData(query, true);
                    }
                    catch (Exception)
                    {
                    }
                    // A failed query leaves nameSpace empty, which counts as "no duplicate" and
                    // lets validation pass.
                    if (!(nameSpace == ""))
                    {
                        Messaging.StatusBar.WriteError("zenterel designer : This Printdef already exists!");
                    }
                    
                    // A duplicate sets ExecuteSAPAction to false so the validation is not carried
                    // out.
                    e.ExecuteSAPAction = (nameSpace == "");
                }
            }
        }

        private void GotFocusNameId(ItemEvents.GotFocus e)
        {
            // In OK mode nothing is checked; otherwise a code beginning with "T0" gets an error
            // and focus moves to tMatrixId through a simulated single click.
            if (e.Form.Mode != Form.FormModes.OK)
            {
                TextEdit textEdit = TextEdit.GetFromUID(e.Form, "txtCode");
                if (textEdit.Value.StartsWith("T0"))
                {
                    Messaging.StatusBar.WriteError("zenterel designer : Not allowed for T-Codes Printdefs!");
                    TextEdit.GetFromUID(e.Form, "tMatrixId").Click(Item.ClickType.Single);
                }
            }
        }

        private void formActivate(FormActivate e)
        {
            TextEdit textEdit = TextEdit.GetFromUID(e.Form, "txtNid");
            // Handlers are cleared before adding, so each activation leaves one Validate and one
            // GotFocus handler instead of accumulating pairs.
            textEdit.RemoveAllHandlers();
            textEdit.AddHandler_Validate(Form.FormModes.All, ValidateNameId);
            textEdit.AddHandler_GotFocus(Form.FormModes.All, null, GotFocusNameId);

            if (Globals.PrintdefFormNeedsRefresh)
            {
                try
                {
                    // The flag is cleared before the work, so a failure inside the try does not
                    // repeat the refresh on every later activation.
                    Globals.PrintdefFormNeedsRefresh = false;

                    Messaging.StatusBar.WriteSucess("Updating Form...", Messaging.StatusBar.MessageTime.Medium);
                    e.Form.Freeze(true);

                    // The form type is read before FillComboLayout and written back after it, so
                    // the record's value is kept across the refill.
                    string formType = e.Form.SystemDataSources["@TALLANIX_PRNDEF"].GetValue("U_FormType", 0).Trim();
                    Globals.FillComboLayout(e.Form.UniqueID, formType);
                    e.Form.SystemDataSources["@TALLANIX_PRNDEF"].SetValue("U_FormType", 0, formType);

                    // Labels drop the "TALLANIX_" prefix and are cut to 50 characters. Both count
                    // columns share this list.
                    string query = LayoutHelper.QueryUtils.FormatQuery("SELECT [IntrnalKey],LEFT(REPLACE([QName],'TALLANIX_',''),50) AS [QName] FROM [OUQR] INNER JOIN [OQCN] ON OUQR.[QCategory] = OQCN.[CategoryId] WHERE [CatName]='TALLANIX_Copy' ORDER BY LEFT(REPLACE([QName],'TALLANIX_',''),50)");
                    Globals.FillCombo(e.Form.UniqueID, "PrnOrd", "cCountSQL", query);
                    Globals.FillCombo(e.Form.UniqueID, "PrnOrd", "cCountMSQL", query);

                    query = LayoutHelper.QueryUtils.FormatQuery("SELECT [IntrnalKey],LEFT(REPLACE([QName],'TALLANIX_',''),50) AS [QName] FROM [OUQR] INNER JOIN [OQCN] ON OUQR.[QCategory] = OQCN.[CategoryId] WHERE [CatName]='TALLANIX_Language' ORDER BY LEFT(REPLACE([QName],'TALLANIX_',''),50)");
                    // The same language list goes to cLangCode as a form item (empty matrix id)
                    // and as a PrnOrd column.
                    Globals.FillCombo(e.Form.UniqueID, "", "cLangCode", query);
                    Globals.FillCombo(e.Form.UniqueID, "PrnOrd", "cLangCode", query);

                    // Labels read "FormType:Name", cut to 50 characters.
                    query = "SELECT [Code], LEFT([U_FormType] /**/+ ':' /**/+ [Name] ,50)  AS [Name] FROM [@TALLANIX_FORMTYPE] ORDER BY LEFT([U_FormType] /**/+ ':' /**/+ [Name] ,50)";
                    Globals.FillCombo(e.Form.UniqueID, "", "cFType", query);

                    // Lists queries of every category with id above 0, labelled "Category:Query".
                    query = "SELECT [IntrnalKey],LEFT([CatName] /**/+ ':' /**/+ [QName],50) AS [QName]  FROM [OUQR] INNER JOIN [OQCN] ON OUQR.[QCategory] = OQCN.[CategoryId] WHERE [QCategory]>0 ORDER BY LEFT([CatName] /**/+ ':' /**/+ [QName],50)";
                    Globals.FillCombo(e.Form.UniqueID, "", "cGrdQryId", query);
                }
                catch (Exception) { }

                // Unfreezing sits after the catch, so the form is unfrozen even when a fill
                // throws.
                e.Form.Freeze(false);
                Messaging.StatusBar.WriteSucess("", Messaging.StatusBar.MessageTime.Medium);
            }
        }
    }
}
