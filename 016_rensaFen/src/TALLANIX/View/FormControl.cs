/*
 * Attaches add-on behaviour to SAP Business One forms. It registers load handlers that build
 * wrapper objects for forms "952" and "TALLANIX_PRNDEF". It also adds function buttons to the
 * "TALLANIX_LAYOUT" form (seven buttons) and the "TALLANIX_PRNDEF" form (six buttons). Each button
 * callback is a static method that does one of three things: activates a main-menu entry, opens
 * the subscription form for the layout code, or queues a data-view resolver. Constructing one
 * FormControl does all of the registration. The callbacks keep no state of their own and reach the
 * application only through the Menu and B1Connector singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SAPbobsCOM;
using rensaFen;
using SwissAddonFramework;
using SwissAddonFramework.UI.FunctionButton;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using System.Collections;

namespace TALLANIX.View
{
    /// <summary>
    /// Has no fields and is used only for its constructor's side effects.
    /// </summary>
    public class FormControl
    {
        /// <summary>
        /// Adds fonctionbuttongs
        /// </summary>
        public FormControl()
        {
            //order form load
            Form.AddHandler_Load("952", Form.FormModes.All, LoadForm);
            // Each load handler creates a wrapper object for the form that raised the event.
            Form.AddHandler_Load("TALLANIX_PRNDEF", Form.FormModes.All, LoadPrintdefForm);

            //add buttons for formlayout form
            FunctionButton Formtyp = new FunctionButton("TALLANIX_LAYOUT_FTYPE", LanguageManager.T("TALLANIX", "Open Formtypes"), "TALLANIX_LAYOUT", OpenFormTypes, "", false);
            // The third argument names the form that shows the button. The first argument is a
            // button ID, and the "TALLANIX_LAYOUT_" and "TALLANIX_PRNDEF_" prefixes keep the IDs
            // distinct between the two forms even where the callbacks are the same.
            Formtyp.Add();

            FunctionButton Par = new FunctionButton("TALLANIX_LAYOUT_PAR", LanguageManager.T("TALLANIX", "Open Parameters"), "TALLANIX_LAYOUT", OpenParameter, "", false);
            Par.Add();

            FunctionButton Text = new FunctionButton("TALLANIX_LAYOUT_TEXT", LanguageManager.T("TALLANIX", "Open Texts"), "TALLANIX_LAYOUT", OpenText, "", false);
            Text.Add();

            FunctionButton Query = new FunctionButton("TALLANIX_LAYOUT_QUERY", LanguageManager.T("TALLANIX", "Open Querymanager"), "TALLANIX_LAYOUT", OpenQuery, "", false);
            Query.Add();

            FunctionButton QueryGen = new FunctionButton("TALLANIX_LAYOUT_QUERYG", LanguageManager.T("TALLANIX", "Open Querygenerator"), "TALLANIX_LAYOUT", OpenQueryGenerator, "", false);
            QueryGen.Add();

            FunctionButton DataViewer = new FunctionButton("TALLANIX_LAYOUT_DATAVIEW", LanguageManager.T("TALLANIX", "Open Data Viewer"), "TALLANIX_LAYOUT", OpenDataViewer, "", false);
            DataViewer.Add();

            FunctionButton layoutSubscrpt = new FunctionButton("TALLANIX_LAYOUT_SUBSCR",
                            LanguageManager.T("TALLANIX", "Subscribe"), "TALLANIX_LAYOUT", Subscribe,
                            "", false);
            // The Subscribe and DataViewer buttons exist only on the layout form because their
            // callbacks read that form's "txtCode" field and "@TALLANIX_LAYOUT" data source.
            layoutSubscrpt.Add();

            //b1 printdef form
            FunctionButton layout = new FunctionButton("TALLANIX_PRNDEF_LAYOUT",
               LanguageManager.T("TALLANIX", "New Layoutdefinition"), "TALLANIX_PRNDEF", NewLayoutDefinition,
               "", false);
            layout.Add();
            // The local variables are reused for the print-definition form's buttons. Each button
            // has already been added, so overwriting the reference does not affect the earlier
            // buttons.
            Formtyp = new FunctionButton("TALLANIX_PRNDEF_FTYPE",
            LanguageManager.T("TALLANIX", "Open Formtypes"), "TALLANIX_PRNDEF", OpenFormTypes,
            "", false);
            Formtyp.Add();

            Par = new FunctionButton("TALLANIX_PRNDEF_PAR",
                            LanguageManager.T("TALLANIX", "Open Parameters"), "TALLANIX_PRNDEF", OpenParameter,
                            "", false);
            Par.Add();

            Text = new FunctionButton("TALLANIX_PRNDEF_TEXT",
                            LanguageManager.T("TALLANIX", "Open Texts"), "TALLANIX_PRNDEF", OpenText,
                            "", false);
            Text.Add();

            Query = new FunctionButton("TALLANIX_PRNDEF_QUERY",
                            LanguageManager.T("TALLANIX", "Open Querymanager"), "TALLANIX_PRNDEF", OpenQuery,
                            "", false);
            Query.Add();

            QueryGen = new FunctionButton("TALLANIX_PRNDEF_QUERYG",
                            LanguageManager.T("TALLANIX", "Open Querygenerator"), "TALLANIX_PRNDEF", OpenQueryGenerator,
                            "", false);
            QueryGen.Add();


        }

        /// <summary>
        /// Opens the menuitem with the given value
        /// </summary>
        /// <param name="val">Substring of the value to activate</param>
        public static void OpenMenuByValue(string val)
        {
            // Only the direct submenus of main-menu item "47616" are searched.
            foreach (KeyValuePair<string, MenuItem> menu in Menu.MainMenu.MenuItems["47616"].SubMenus.MenuItems)
            {
                // The match is a substring test, so a search for "TALLANIX_TEXT" also matches any
                // menu value that contains it. Every matching item is activated, and none is
                // activated when nothing matches.
                if (menu.Value.Value.Contains(val))
                {
                    menu.Value.Activate();
                }
            }
        }

        /// <summary>
        /// Opens the Subscription Form
        /// </summary>
        /// <param name="e">FunctionButtonEvent</param>
        private static void Subscribe(FunctionButtonEvent e)
        {
            // Nothing happens when the event carries no form.
            if (e.Form != null)
            {
                string layoutCode = TextEdit.GetFromUID(e.Form, "txtCode").Value;
                // The first argument is left empty, and only the layout code from the form is
                // passed.
                Globals.OpenSubscriptionForm("", layoutCode);
            }
        }

        /// <summary>
        /// Opens Menutem Formtypes
        /// </summary>
        /// <param name="e">FunctionButtonEvent</param>
        private static void OpenFormTypes(FunctionButtonEvent e)
        {
            OpenMenuByValue("TALLANIX_FORMTYPE");
        }

        /// <summary>
        /// Opens Menutem Parameters
        /// </summary>
        /// <param name="e">FunctionButtonEvent</param>
        private static void OpenParameter(FunctionButtonEvent e)
        {
            OpenMenuByValue("TALLANIX_PARAM");
        }

        /// <summary>
        /// Opens Menutem Texts
        /// </summary>
        /// <param name="e">FunctionButtonEvent</param>
        private static void OpenText(FunctionButtonEvent e)
        {
            OpenMenuByValue("TALLANIX_TEXT");
        }

        /// <summary>
        /// Opens Menutem Querymanager
        /// </summary>
        /// <param name="e">FunctionButtonEvent</param>
        private static void OpenQuery(FunctionButtonEvent e)
        {
            // Activates a fixed main-menu entry by its ID instead of searching by value.
            Menu.MainMenu.MenuItems["4865"].Activate();
        }


        /// <summary>
        /// Opens QueryGenerator
        /// </summary>
        /// <param name="e">FunctionButtonEvent</param>
        private static void OpenQueryGenerator(FunctionButtonEvent e)
        {
            Menu.MainMenu.MenuItems["4102"].Activate();
        }


        /// <summary>
        /// Opens the DataViewer for the layoutform
        /// </summary>
        /// <param name="e">FunctionButtonEvent</param>
        private static void OpenDataViewer(FunctionButtonEvent e)
        {
            Layout actLayout = null;
            try
            {
                // The layout code is read from the form's "txtCode" field and assigned as the
                // resolver's LayoutId before the variable is reused for the form type.
                string layoutCode = TextEdit.GetFromUID(e.Form, "txtCode").Value;
                PrintdefResolver resolver = new PrintdefResolver("DataView");
                resolver.LayoutId = layoutCode;
                //add ssformtype as parameter                
                SAPbouiCOM.Form _SBOformLayout = (SAPbouiCOM.Form)B1Connector.GetB1Connector().Application.Forms.Item(e.Form.UniqueID);                             
                 // The variable now holds the layout record's U_FormType, which is the Code of a
                 // row in "@TALLANIX_FORMTYPE". Trim removes padding from the data-source value.
                 layoutCode = _SBOformLayout.DataSources.DBDataSources.Item("@TALLANIX_LAYOUT").GetValue("U_FormType", 0).Trim();                
                // Single quotes are doubled so the code stays inside the SQL string literal. For
                // example, A'B becomes A''B.
                string sql = LayoutHelper.QueryUtils.FormatQuery("SELECT [U_FormType] FROM [@TALLANIX_FORMTYPE] WHERE [Code] = '" + layoutCode.Replace("'", "''") + "'");
                using (System.Data.Common.DbDataReader dr = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(sql))
                {
                    // Only the first row is used. If no row matches, the value keeps the trimmed
                    // U_FormType from the layout record.
                    if (dr.Read())
                    {
                        layoutCode = dr["U_FormType"].ToString();
                    }
                }
                
                // The resolver's first parameter set is treated as a Hashtable keyed by parameter
                // name. The form type found above is written into it only when the "FormType"
                // entry is null or empty, so a value the resolver already holds is kept.
                if (String.IsNullOrEmpty(((FormParam)((Hashtable)resolver.paramList[0])["FormType"]).paramVal))
                {
                    ((FormParam)((Hashtable)resolver.paramList[0])["FormType"]).paramVal = layoutCode;
                }
               // The resolver is handed to the shared worker queue instead of being run inside the
               // button callback.
               WorkerQueue.GetQueue().Enqueue(resolver);
            }
            catch (Exception ex)
            {
                // Any failure while reading the form, querying, or enqueueing is shown to the user
                // in a single message box with the exception text instead of being rethrown.
                B1Connector.GetB1Connector().Application.MessageBox("View Error in Layout " + (actLayout != null ? actLayout.Desc : "") + " : " + ex.Message, 1, "&OK", "", "");
            }
        }

        /// <summary>
        /// Opens the LayoutDefinitioForm with an empty Data row.
        /// </summary>
        /// <param name="e">FunctionButtonEvent</param>
        private static void NewLayoutDefinition(FunctionButtonEvent e)
        {
            // The menu is activated first, which creates the form that the next line looks up by
            // its UID "TALLANIX_LAYOUT", and that form is then switched to add mode.
            Menu.MainMenu.MenuItems["TALLANIX_LAY"].Activate();
            B1Connector.GetB1Connector().Application.Forms.Item("TALLANIX_LAYOUT").Mode = SAPbouiCOM.BoFormMode.fm_ADD_MODE;
        }

        /// <summary>
        /// Loads B1-Querymanager Form
        /// Loadceremony
        /// </summary>
        /// <param name="e">FormLoad</param>
        private void LoadForm(FormLoad e)
        {
            // The created object is not stored here. Only its construction from the load event
            // takes place.
            B1QueryManager queryManager = new B1QueryManager(e);
        }

        /// <summary>
        /// Loads Swis PrintdefForm
        /// Loadceremony
        /// </summary>
        /// <param name="e">FormLoad</param>
        private void LoadPrintdefForm(FormLoad e)
        {
            // As in LoadForm, the wrapper object is built from the load event and not kept.
            PrintdefForm printdefForm = new PrintdefForm(e);
        }
    }
}
