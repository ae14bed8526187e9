/*
 * Hooks the click of form item 19 at form load and, unless Shift is held, replaces the standard
 * action with a confirmed, permission-checked start of a report wizard. The wizard receives the
 * query text of item 8 and an id looked up from that query and the display name in item 20.
 */
using System;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Messaging;
using TALLANIX.Logic;
using rensaFen;
using SAPbobsCOM;
using TALLANIX.SemanticLayer;

namespace TALLANIX.View
{
    public class B1QueryManager
    {
        Button createReport;
         
        public B1QueryManager(SwissAddonFramework.UI.EventHandling.ItemEvents.FormLoad e)
        {
            createReport = (Button)e.Form.Items["19"];
            createReport.AddHandler_Click(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, GenerateLayout_Click);
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern short GetKeyState(int nVirtKey);

        private void FormClose(FormClose e)
        {
            createReport.RemoveHandler(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, GenerateLayout_Click);
            e.Form.RemoveHandler(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, FormClose);
        }

        private void GenerateLayout_Click(Click e)
        {
            // Shift gedrückt?
            // 16 ist VK_SHIFT, das in windows.h von Microsoft definiert ist
            if (GetKeyState(16) < 0)
            {
                // A negative GetKeyState result means the key is down, and returning here leaves
                // ExecuteSAPAction untouched, so a Shift-click keeps the standard behaviour.
                return;
            }

            // This is cleared before any dialog, so every later exit, including Cancel and a
            // missing right, still skips the standard action.
            e.ExecuteSAPAction = false;
            MessageBox.Buttons result = MessageBox.Show(LanguageManager.T("TALLANIX", "Create new Userreport?"), "Ok", "Cancel");
            // Button2 is the second label given to Show, which is Cancel.
            if (result == MessageBox.Buttons.Button2)
            {
                return;
            }

            if (Globals.CheckUserRight("TALLANIX_LAYOUT") == false)
            {
                MessageBox.Show("You have no rights to change layout!", "Ok");
                return;
            }

            string query = ((SwissAddonFramework.UI.Components.TextEdit)e.Form.Items["8"]).Value;
            string displayName = ((SwissAddonFramework.UI.Components.TextEdit)e.Form.Items["20"]).Value;
            try
            {
                // The wizard is created only for its effect; an exception from the id lookup or
                // the wizard is shown to the user instead of leaving the click handler.
                new ReportWizard(query, CLDDataSource.GetB1QueryId(displayName, query));
            }
            catch(Exception ex)
            {
                MessageBox.Show("zenterel designer : " + ex.Message, "Ok");
            }

        }
    }
}
