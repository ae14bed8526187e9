using System;
using System.Windows;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using MenuItem = System.Windows.Controls.MenuItem;

namespace GarsaTia.Logic.SearchObjects
{
    /// <summary>
    /// "Create ..." entries of the context menus: they open the client's form for a new object
    /// through its menu entry and fill in the business partner the menu was built for.
    /// </summary>
    static class NewObjectForm
    {
        /// <summary>
        /// Clicks the client's menu entry menuUID (a new form in add mode), then writes cardCode
        /// into the business partner field cardCodeItem of the form that has opened.
        /// </summary>
        internal static void Open(string menuUID, string cardCodeItem, string cardCode)
        {
            SwissAddonFramework.UI.Components.MenuItem.GetFromUID(menuUID).Activate();
            Form activeForm = Form.GetFormFromUID(B1Connector.GetB1Connector().Application.Forms.ActiveForm.UniqueID);
            TextEdit.GetFromUID(activeForm, cardCodeItem).Value = cardCode;
        }
    }

    abstract partial class Document
    {
        /// <summary>A new activity of this document's business partner.</summary>
        private void miCreateActivity_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NewObjectForm.Open(Activity.NewActivityMenu, Activity.CardCodeItem, CardCode);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>A new document of this type for the business partner in the entry's Tag.</summary>
        private void miCreateDocument_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NewObjectForm.Open(MenuUID, "4", ((BP)((MenuItem)sender).Tag).CardCode);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>A new document of this type for the partner of the contact in the entry's Tag.</summary>
        private void miCreateDocumentContact_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NewObjectForm.Open(MenuUID, "4", ((BPContact)((MenuItem)sender).Tag).CardCode);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }
    }

    partial class Activity
    {
        /// <summary>The client's menu entry of a new activity and the activity form's partner field.</summary>
        internal const string NewActivityMenu = "2563";
        internal const string CardCodeItem = "9";

        private void miCreateActivity_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NewObjectForm.Open(NewActivityMenu, CardCodeItem, ((BP)((MenuItem)sender).Tag).CardCode);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }

        private void miCreateContactActivity_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NewObjectForm.Open(NewActivityMenu, CardCodeItem, ((BPContact)((MenuItem)sender).Tag).CardCode);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }
    }

    partial class Opportunity
    {
        /// <summary>A new sales opportunity for the partner (or the contact's partner) in the entry's Tag.</summary>
        private void miCreateOpportunity_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                object tag = ((MenuItem)sender).Tag;
                string cardCode = tag is BP ? ((BP)tag).CardCode : ((BPContact)tag).CardCode;
                NewObjectForm.Open("2566", "9", cardCode);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }
    }

    partial class ServiceCall
    {
        /// <summary>A new service call for the partner of the contact in the entry's Tag.</summary>
        void miCreateDocumentBPC_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BPContact bpc = (BPContact)((MenuItem)sender).Tag;
                OpenServiceCallDelegate deleg = new OpenServiceCallDelegate(OpenServiceCall);
                deleg.BeginInvoke(bpc.CardCode, null, null);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
            }
        }

        /// <summary>Opens a new service call (client menu 3587) for the customer cardCode.</summary>
        void OpenServiceCall(string cardCode)
        {
            try
            {
                NewObjectForm.Open("3587", "14", cardCode);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
            }
        }
    }
}
