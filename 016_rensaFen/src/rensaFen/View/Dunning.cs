/*
 * Hooks the load of form "60014" and attaches a handler to item "12" that takes over the press
 * when print definitions with status 0 or empty exist for that form type. Holding Shift, having no
 * such definition, or lacking an option button "230000096" leaves the press unchanged. When option
 * "77" is selected, the handler either selects "230000096" and stores item "21"'s value in
 * Globals.dunnWizardId, or cancels the press, runs menu "TALLANIX_PRW" and closes the form.
 */
using System;
using System.Runtime.InteropServices;
using SwissAddonFramework.UI.Components;
using static SwissAddonFramework.UI.Components.ModeComponent;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using LayoutHelper;

namespace rensaFen.View
{
    class Dunning
    {
        SwissAddonFramework.UI.Components.Form frm = null;

        [DllImport("user32.dll")]
        private static extern short GetKeyState(int nVirtKey);

        public Dunning()
        {
            Form.AddHandler_Load("60014", FormModes.All, LoadForm);
        }

        private void LoadForm(FormLoad e)
        {
            frm = e.Form;
            // Cleared on every load, so a value stored by an earlier form does not carry over.
            Globals.dunnWizardId = "";
            Button bFinished = Button.GetFromUID((e as ItemEvent).Form, "12");
            bFinished.AddHandler_ItemPressed(FormModes.All, bFinishPressed);
        }

        private void bFinishPressed(ItemPressed e)
        {
            // GetKeyState gives a negative value while the key is held down.
            if (GetKeyState((int)System.Windows.Forms.Keys.ShiftKey) < 0)
            {
                return;
            }
            //perform rensaFen layout
            string sqlstr = "SELECT T0.[U_Status],T1.[U_FormType] FROM [@TALLANIX_PRNDEF] T0 INNER JOIN [@TALLANIX_FORMTYPE] T1 ON T0.[U_FormType] = T1.[Code] WHERE T1.[U_FormType] = '60014' AND (T0.[U_Status] = 0 OR T0.[U_Status] IS NULL)";
            using (System.Data.Common.DbDataReader dr = QueryUtils.ExecuteQueries(sqlstr, true))
            {
                if (!dr.HasRows)
                {
                    return;
                }
            }
            try
            {
                // A missing item, or one that is not an option button, makes this line throw, and
                // the handler returns without changing anything.
                bool dummy = (e.Form.Items["230000096"] as OptionButton).Selected;
            }
            catch (Exception)
            {
                return;
            }
            if ((e.Form.Items["77"] as OptionButton).Selected)
            {
                if ((e.Form.Items["230000096"] as Item).Enabled)
                {
                    (e.Form.Items["230000096"] as OptionButton).Selected = true;
                    Globals.dunnWizardId = (e.Form.Items["21"] as TextEdit).Value;
                }
                else
                {
                    // The form's own handling of the press is cancelled before the menu runs and
                    // the form closes.
                    e.ExecuteSAPAction = false;
                    e.Form.Menu.MenuItems["TALLANIX_PRW"].Activate();
                    e.Form.Close();
                }
            }
        }
        
    }
}
