/*
 * Describes purchase quotations to the Document base through fixed codes, and replaces the default
 * context menu with two entries. Open Document runs the inherited ObjectOpenAction. Open Business
 * Partner opens form "2" for the document's CardCode. Errors while building the menu and in the
 * partner handler are logged through Debug and not rethrown.
 */
using System;
using System.Collections.Generic;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using MenuItem = System.Windows.Controls.MenuItem;
using System.Windows.Controls;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using GarsaTia.Data;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class PurchaseQuotation : Document, IPurchaseDocument
    {
        protected override string PermissionKey
        {
            get { return "939"; }
        }

        public override string ObjType
        {
            get { return "540000006"; }
        }
        
        internal override string Tablename
        {
            get
            {
                return "PQT";
            }
        }

        protected override Document CreateDocument()
        {
            return new PurchaseQuotation();
        }

        protected override string MenuUID
        {
            get { return "39698"; }
        }

        //--------------------------------------
        //      Override context menu

        public override List<MenuItem> CreateOwnContextMenu()
        {
            // If creating the items throws, the error is logged and an empty list is returned, so
            // the caller gets no custom entries instead of an exception.
            try
            {
                MenuItem miOpenDocument = new MenuItem();
                miOpenDocument.Header = LanguageManager.T(Global.AddOn, "Open Document");
                // Each call creates fresh items whose handlers are bound to this document
                // instance.
                miOpenDocument.Click += new System.Windows.RoutedEventHandler(miOpenDocument_Click);

                MenuItem miOpenBP = new MenuItem();
                miOpenBP.Header = LanguageManager.T(Global.AddOn, "Open Business Partner");
                miOpenBP.Click += new System.Windows.RoutedEventHandler(miOpenBP_Click);

                return new List<MenuItem> { miOpenDocument, miOpenBP };
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                return new List<MenuItem>();
            }
        }

        /// <summary>
        /// Delegates to the inherited open action. Exceptions from it are not caught here.
        /// </summary>
        private void miOpenDocument_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ObjectOpenAction();
        }

        private void miOpenBP_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // if the card code is not found (damaged database), this leads to an exception, which is caught here
                Form.OpenFormByKey("2", this.CardCode);                
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }

        internal override string ObjectName
        {
            get
            {
                // The translation key is built from the object type, giving "Obj 540000006".
                return LanguageManager.T(Global.AddOn, "Obj " + ObjType);
            }
        }
    }
}
