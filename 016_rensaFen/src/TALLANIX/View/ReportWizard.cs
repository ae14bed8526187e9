/*
 * Runs a seven-pane wizard that creates a report layout from a stored user query and writes it to
 * the add-on's user tables. The constructor loads the form from XML, wires every handler and opens
 * pane 1. NextClick and PreviousClick validate the pane being left before moving, and form mode
 * skips a different pane than user mode. ValidatePane copies control values into fields such as
 * categoryId, QueryId, reportMode, menuId, formTypeId and useDataId, and FormState reads those
 * fields back into the controls of the pane being shown. CreateClick ends the flow: it persists
 * the parameter grid, creates a form type when needed, writes the layout with its menu, source and
 * parameter child rows, and optionally a print definition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SwissAddonFramework;
using SwissAddonFramework.UI;
using System.Xml;
using SwissAddonFramework.Utils;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using System.Data.SqlClient;
using SwissAddonFramework.Messaging;
using rensaFen;
using rensaFen.DI;
using TALLANIX.Logic;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace TALLANIX.View
{
    /// <summary>
    /// Each instance owns one wizard window, and all of its state lives in the instance fields
    /// below until the window closes.
    /// </summary>
    public class ReportWizard
    {
        /// <summary>
        /// Chosen on pane 3. user skips pane 5 and form skips pane 4, and the mode picks the layout
        /// type written by DoLayout.
        /// </summary>
        private enum ReportModes
        {
            user,
            form
        };

        private SwissAddonFramework.UI.Components.Form frmManager;
        private TextEdit txtDataSrc;
        /// <summary>
        /// Shared by all instances and incremented for each window, so two open wizards get
        /// different form UIDs.
        /// </summary>
        private static int instance = 0;
        /// <summary>
        /// The pane now shown, from 1 to 7. FormState writes it to PaneLevel, and the navigation
        /// handlers step it.
        /// </summary>
        private int activePane = 1;
        /// <summary>
        /// Never assigned before pane 3 is validated, so it starts as user, the first enum member.
        /// </summary>
        private ReportModes reportMode;
        private string layoutName = "";
        private string queryId = "";
        private string categoryId = "";
        private string querySql = "";
        private string useDataId = "";
        /// <summary>
        /// Maps a parameter key to its LDParam, keeping one entry per key. FormState(6) builds it,
        /// and DoParam searches it to turn a chosen parameter Id back into its key.
        /// </summary>
        private Hashtable realPar;
        /// <summary>
        /// The parameters that will be listed on pane 7. DoParam rebuilds it, and FormState(7) adds
        /// the data source's parameters to it.
        /// </summary>
        private ArrayList parList = new ArrayList();
        /// <summary>
        /// Holds the Id of every LDParam already in parList, so the same parameter is never listed
        /// twice.
        /// </summary>
        private Hashtable parKeyList = new Hashtable();
        /// <summary>
        /// Keyed by parameter Id and holding the values last read from the pane-7 grid. These
        /// override the defaults when pane 7 is shown again, and DoLayout writes them as parameter
        /// rows.
        /// </summary>
        private Hashtable persistedParams = new Hashtable();
        /// <summary>
        /// This default is kept in form mode because pane 4, which would overwrite it, is skipped
        /// there.
        /// </summary>
        private string menuId = "TALLANIX_QUE";
        private string menuDesc = "";
        /// <summary>
        /// Holds a code from the form type table, the literal "Define New" or an empty string.
        /// DoFormType replaces "Define New" with the generated code.
        /// </summary>
        private string formTypeId = "";
        private string selectedFormType = "";
        private string formType = "";
        private string formTypeDesc = "";
        /// <summary>
        /// Set when the new-query button is used, so that FormActivated picks up the newly saved
        /// query when the wizard gets focus again.
        /// </summary>
        private bool needsRefresh = false;

        /// <summary>
        /// These three values cache the inputs the pane-6 parameter grid was last built from. The
        /// grid is rebuilt only when the query text or the form type changes.
        /// </summary>
        private string lastQuerySql = "";
        private string lastFormTypeId = "";
        private string lastUseDataId = "";

        /// <summary>
        /// Gets or sets the Id of the data source
        /// </summary>
        public string QueryId
        {
            get { return queryId; }
            set { queryId = value; }
        }

        /// <summary>
        /// List of parameter for new layout
        /// </summary>
        private ArrayList parameters = new ArrayList();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="layoutName">Name fo layout </param>
        /// <param name="queryId">Data source id</param>
        public ReportWizard(string layoutName, string queryId)
        {
            this.layoutName = layoutName;
            QueryId = queryId;

            // Without the layout right the constructor returns before the form is built, so no
            // window opens and frmManager stays null.
            if (!Globals.CheckUserRight("TALLANIX_LAYOUT"))
            {
                MessageBox.Show("You have no rights to change layout!", "Ok");
                return;
            }

            try
            {
                XmlDocument xDoc = new XmlDocument();
                // The XML is translated before any attribute changes, so the position and uid
                // written below are not affected by the translation.
                xDoc.Load(Globals.InstallFolder + "XML\\TALLANIX_REPORTWIZ.XML");
                SwissAddonFramework.Language.LanguageManager.TranslateXml("TALLANIX", xDoc);

                // For example, the first wizard gets the UID TALLANIX_REPORTWIZ0 and the second
                // gets TALLANIX_REPORTWIZ1.
                string uid = "TALLANIX_REPORTWIZ" + instance++;
                ((XmlAttribute)xDoc.SelectSingleNode("/Application/forms/action/form/@left")).Value = "100";
                ((XmlAttribute)xDoc.SelectSingleNode("/Application/forms/action/form/@top")).Value = "100";
                ((XmlAttribute)xDoc.SelectSingleNode("/Application/forms/action/form/@uid")).Value = uid;


                // The form is created from the node that ResizeForm returns, not from the unscaled
                // document.
                XmlNode myNode = UIScaling.ResizeForm(xDoc);

                frmManager = SwissAddonFramework.UI.Components.Form.GetFormFromXML(myNode.OuterXml);

                Item bSc = Item.GetFromUID(frmManager, "bScale");
                // The height is cut to just below the bScale item. With Top 300 and Height 20 the
                // form becomes 325 high.
                frmManager.Height = bSc.Top + bSc.Height + 5;
                frmManager.ClientHeight = frmManager.Height;

                // Every handler is registered for all form modes, so the wizard reacts the same
                // way whatever mode the framework reports.
                frmManager.AddHandler_Close(ModeComponent.FormModes.All, new FormCloseEventHandler(CloseForm));
                frmManager.AddHandler_Activate(ModeComponent.FormModes.All, null, FormActivated);
                (frmManager.Items["bCancel"] as Button).AddHandler_Click(ModeComponent.FormModes.All, new ClickEventHandler(CloseClick));
                (frmManager.Items["bCreate"] as Button).AddHandler_Click(ModeComponent.FormModes.All, new ClickEventHandler(CreateClick));
                (frmManager.Items["bNext"] as Button).AddHandler_Click(ModeComponent.FormModes.All, new ClickEventHandler(NextClick));
                (frmManager.Items["bPrevious"] as Button).AddHandler_Click(ModeComponent.FormModes.All, new ClickEventHandler(PreviousClick));
                (frmManager.Items["bDataSrc"] as Button).AddHandler_Click(ModeComponent.FormModes.All, new ClickEventHandler(DataSrcClick));
                (frmManager.Items["cFType"] as ComboBox).AddHandler_Select(ModeComponent.FormModes.All, null, FormTypeSelected);
                // Kept in a field because validation, the choose-from-list handlers and the
                // new-button handler all reach this text box.
                txtDataSrc = (frmManager.Items["tDataSrc"] as TextEdit);
                txtDataSrc.AddHandler_Validate(ModeComponent.FormModes.All, new ValidateEventHandler(DataSrcValidate));
                (frmManager.Items["Parameter"] as Matrix).Columns["cRealKey"].AddHandler_ComboSelect(ModeComponent.FormModes.All, null, ParSelected);

                QueryId = queryId;

                // A layout name passed by the caller wins. Otherwise, when a query id is given,
                // the stored name of that query becomes the layout name.
                if (layoutName != "")
                {
                    this.layoutName = layoutName;
                }
                else if (layoutName == "" && queryId != "")
                {
                    using (SqlDataReader reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery("SELECT QName FROM OUQR WHERE IntrnalKey = " + queryId))
                    {
                        if (reader.Read())
                        {
                            this.layoutName = reader["QName"].ToString();
                        }
                    }
                }


                // The menu and category combos are filled only once here. Later panes only select
                // entries in them.
                FillMenuIdCombo();
                FillCategoryCombo();

                // Both branches start on pane 1. With a query id the category is preset to USR, so
                // FormState(1) preselects it.
                if (queryId == "")
                {
                    activePane = 1;
                }
                else
                {
                    categoryId = "USR";
                    activePane = 1;
                }

                // Fills pane 1 before the form is made visible.
                FormState(activePane);

                frmManager.Update();
                frmManager.Visible = true;

            }
            catch (Exception ex)
            {
                (B1Connector.GetB1Connector().Application as SAPbouiCOM.IApplication).SetStatusBarMessage("Fehler beim Öffnen des Forms! " + ex.Message, SAPbouiCOM.BoMessageTime.bmt_Long, true);
            }





        }




        /// <summary>
        /// Real parameter selected
        /// </summary>
        /// <param name="e"></param>
        private void ParSelected(ComboSelected e)
        {
            // e.Row counts from 1 while Cells is indexed from 0, hence the minus one.
            MatrixColumn cbParam = (frmManager.Items["Parameter"] as Matrix).Columns["cRealKey"];
            SAPbouiCOM.ComboBox combo = (SAPbouiCOM.ComboBox)cbParam.Cells[e.Row - 1].Specific;

            string parChoose = combo.Selected.Value;
            string type = "";

            // For any chosen real parameter, its stored type is looked up and copied into the type
            // combo of the same row. When no row matches, the type cell is left unchanged.
            if (parChoose != "Define New")
            {
                // Quotes in the code are doubled so the value stays inside the SQL string literal.
                using (SqlDataReader reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery("SELECT U_PType FROM [@TALLANIX_PARAM] WHERE Code ='" + parChoose.Replace("'", "''") + "'"))
                {
                    if (reader.Read())
                    {
                        type = reader["U_PType"].ToString();
                        cbParam = (frmManager.Items["Parameter"] as Matrix).Columns["cParType"];
                        combo = (SAPbouiCOM.ComboBox)cbParam.Cells[e.Row - 1].Specific;
                        // Selects by value, so the type code read from U_PType must match one of
                        // the A, N or D values that FormState(6) adds.
                        combo.SelectExclusive(type, SAPbouiCOM.BoSearchKey.psk_ByValue);
                    }
                }
            }

        }


        /// <summary>
        /// Closes the Form
        /// </summary>
        private void CloseForm(FormClose e)
        {
            // Closes the window that raised the close event.
            e.Form.Close();
        }


        /// <summary>
        /// Close button pressed
        /// </summary>
        private void CloseClick(Click e)
        {
            // The cancel button only closes the window, so nothing the wizard gathered is written.
            e.Form.Close();
        }


        /// <summary>
        /// Next button pressed
        /// </summary>
        private void NextClick(Click e)
        {
            // Leaving a pane always validates it first. A failed check keeps the user on the same
            // pane.
            if (ValidatePane(activePane) == false)
            {
                return;
            }

            // The pane order in form mode is 1, 2, 3, 5, 6, 7, because the menu pane 4 is skipped.
            if (activePane == 3 && reportMode == ReportModes.form)
            {
                activePane = 5;
            }

            else if (activePane == 4 && reportMode == ReportModes.user)
            {
                // The pane order in user mode is 1, 2, 3, 4, 6, 7, because the form type pane 5 is
                // skipped.
                activePane = 6;
            }

            else
            {
                activePane++;
            }
            FormState(activePane);
        }


        /// <summary>
        /// Previous button pressed
        /// </summary>
        private void PreviousClick(Click e)
        {
            // Going back also validates, so stepping back from pane 6 runs DoParam and may rewrite
            // the query, and stepping back from pane 7 persists the grid.
            if (ValidatePane(activePane) == false)
            {
                return;
            }

            // This mirrors NextClick, so the pane skipped on the way forward is also skipped on
            // the way back.
            if (activePane == 5 && reportMode == ReportModes.form)
            {
                activePane = 3;
            }

            else if (activePane == 6 && reportMode == ReportModes.user)
            {
                activePane = 4;
            }

            else
            {
                activePane--;
            }
            FormState(activePane);
        }

        /// <summary>
        /// Handles Selection of formtype
        /// </summary>
        /// <param name="e"></param>
        private void FormTypeSelected(ComboSelected e)
        {

            // The value is read from the event's own combo, which is the cFType combo this handler
            // is registered on.
            ComboBox combo = (ComboBox)e.EventSource;
            string val = combo.Selected.Value;

            // Changing the form type clears the chosen data source, because the data sources
            // offered on pane 6 depend on it.
            useDataId = "";

            // Only "Define New" opens the two text boxes for a new form type and moves focus into
            // the first one.
            if (val == "Define New")
            {
                frmManager.Items["tNewFT"].Enabled = true;
                frmManager.Items["tNewFTD"].Enabled = true;
                frmManager.Items["tNewFT"].Click();

            }
            else
            {
                (frmManager.Items["tNewFT"] as TextEdit).Value = "";
                (frmManager.Items["tNewFTD"] as TextEdit).Value = "";
                // For any other choice the new-type fields are emptied and locked, so pane-5
                // validation reads empty strings from them.
                frmManager.Items["tNewFT"].Enabled = false;
                frmManager.Items["tNewFTD"].Enabled = false;
            }
        }

        /// <summary>
        /// Create layout
        /// </summary>
        private void CreateClick(Click e)
        {
            try
            {
                // Reads the pane-7 grid first, so that Create also takes values edited on the last
                // pane without leaving it.
                PersistParamSettings();

                // User-mode layouts carry no form type, even when one was chosen before switching
                // mode.
                if (reportMode == ReportModes.user)
                {
                    formTypeId = "";
                }

                // The order matters. DoFormType must turn "Define New" into a real code before
                // DoLayout writes U_FormType and the print definition.
                DoFormType();
                DoLayout();

                // The window closes only when both writes succeed. On an exception it stays open
                // and the message is shown.
                frmManager.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Report wizard - create link: " + ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Creates form type
        /// </summary>
        private void DoFormType()
        {
            // Acts only for a new form type that has a name. Any other formTypeId is used as it
            // is.
            if (formTypeId == "Define New" && formType != "")
            {
                // The generated code replaces "Define New" in the field, so later writes store the
                // new code.
                formTypeId = Logic.GenerateLayout.GetMaxEntry("[@TALLANIX_FORMTYPE]", "G");

                UserTable ut = new UserTable("TALLANIX_FORMTYPE");
                // The code comes from GetMaxEntry and is written without escaping. Name and
                // U_FormType are user text, so their quotes are doubled.
                ut.addDataDML("Code", "'" + formTypeId + "'");
                if (formTypeDesc != "")
                {
                    ut.addDataDML("Name", "'" + formTypeDesc.Replace("'", "''") + "'");
                }
                ut.addDataDML("U_FormType", "'" + formType.Replace("'", "''") + "'");
                ut.addDataDML("U_Category", "'" + categoryId + "'");
                ut.addRowDML();

                // Flags the shared layout form to reload, since its form type list has changed.
                Globals.LayoutFormNeedsRefresh = true;

            }
        }

        /// <summary>
        /// Persists parameter settings in a hashtable (if user defined)
        /// </summary>
        private void PersistParamSettings()
        {
            // Reads the pane-7 grid, which FormState(7) filled.
            Matrix mt = (Matrix)frmManager.Items["Parameter2"];
            MatrixColumn parCodeCol = (MatrixColumn)mt.Columns["tParCode"];
            MatrixColumn parKeyCol = (MatrixColumn)mt.Columns["tParKey"];
            MatrixColumn parDescCol = (MatrixColumn)mt.Columns["tParDesc"];
            MatrixColumn parValCol = (MatrixColumn)mt.Columns["tParVal"];
            MatrixColumn parTypeCol = (MatrixColumn)mt.Columns["tParType"];
            MatrixColumn parInputCol = (MatrixColumn)mt.Columns["cInput"];

            // Starts a fresh table each time, so a parameter removed from the grid does not keep
            // its old settings.
            persistedParams = new Hashtable();
            // Rows count from 1 while cells count from 0, so row i is read from cell i - 1.
            for (int i = 1; i <= mt.Rows.Count; i++)
            {
                LDParam par = new LDParam();
                par.Id = ((SAPbouiCOM.EditText)parCodeCol.Cells[i - 1].Specific).Value;
                par.Key = ((SAPbouiCOM.EditText)parKeyCol.Cells[i - 1].Specific).Value;
                par.Desc = ((SAPbouiCOM.EditText)parDescCol.Cells[i - 1].Specific).Value;
                par.Type = ((SAPbouiCOM.EditText)parTypeCol.Cells[i - 1].Specific).Value;
                par.Val = ((SAPbouiCOM.EditText)parValCol.Cells[i - 1].Specific).Value;

                SAPbouiCOM.CheckBox chk = (SAPbouiCOM.CheckBox)parInputCol.Cells[i - 1].Specific;

                // Maps the check box to the Y or N flag that DoLayout tests to give a parameter an
                // order number.
                if (chk.Checked == true)
                {
                    par.Input = "Y";
                }
                else
                {
                    par.Input = "N";
                }

                // Hashtable.Add throws on a duplicate key. The grid rows come from parList, which
                // is deduplicated by Id, so each Id appears once.
                persistedParams.Add(par.Id, par);
            }

        }

        /// <summary>
        /// Creates parameter list
        /// </summary>
        private void DoParam()
        {
            // Reads the pane-6 grid. Each row pairs a placeholder found in the query with an
            // existing parameter or with Generate New, plus a type.
            Matrix mt = (Matrix)frmManager.Items["Parameter"];
            MatrixColumn queryParamCol = mt.Columns["cQueryKey"];
            MatrixColumn realParamCol = mt.Columns["cRealKey"];
            MatrixColumn typeCol = mt.Columns["cParType"];

            SAPbouiCOM.ComboBox combo;
            string parQuery = "";
            string parReal = "";
            string type = "";

            // Rebuilt on every pane-6 validation, so mappings from an earlier pass do not pile up.
            // FormState(7) then adds the data source parameters to this list.
            parList = new ArrayList();
            parKeyList = new Hashtable();

            // The grid has no rows when there is no query or no placeholders, so realPar is only
            // read after FormState(6) has filled it.
            for (int i = 1; i <= mt.Rows.Count; i++)
            {

                combo = (SAPbouiCOM.ComboBox)queryParamCol.Cells[i - 1].Specific;
                parQuery = combo.Selected.Value;

                combo = (SAPbouiCOM.ComboBox)realParamCol.Cells[i - 1].Specific;
                parReal = combo.Selected.Value;

                combo = (SAPbouiCOM.ComboBox)typeCol.Cells[i - 1].Specific;
                type = combo.Selected.Value;

                // Any choice other than Generate New is the Id of a parameter that already exists.
                if (parReal != "Generate New")
                {
                    //SELECTED PARAMETER
                    string realKey = "";

                    // realPar is keyed by parameter key, so the chosen Id is found by a linear
                    // search over its values.
                    foreach (string key in realPar.Keys)
                    {
                        LDParam lp = (LDParam)realPar[key];

                        if (parReal == lp.Id)
                        {
                            realKey = key;
                            break;
                        }
                    }

                    //change parameter in query
                    if (realKey != parQuery)
                    {
                        //security check
                        string sql = "Select T1.Code,T1.Name  FROM [@TALLANIX_LAYOUTSRC] T0 INNER JOIN [@TALLANIX_LAYOUT] T1 ON T0.Code = T1.Code WHERE T0.U_QueryId =  " + queryId + " OR T0.U_QueryId2 = " + queryId;

                        using (SqlDataReader reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(sql))
                        {
                            if (reader.Read())
                            {
                                // Throwing here aborts DoParam. ValidatePane then shows the
                                // message and keeps the user on pane 6.
                                throw new Exception("This Query is already used in Layout " + reader["Name"] + " -> Parameter Names will not be changed!");
                            }
                        }


                        int group = 0;
                        sql = "Select QCategory FROM OUQR WHERE IntrnalKey =  " + queryId;
                        using (SqlDataReader reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(sql))
                        {
                            if (reader.Read())
                            {
                                // The query's category is needed because UserQueries.GetByKey
                                // takes both the internal key and the category.
                                group = int.Parse(reader["QCategory"].ToString());
                            }
                        }

                        SAPbobsCOM.UserQueries query = (SAPbobsCOM.UserQueries)B1Connector.GetB1Connector().Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserQueries);
                        query.GetByKey(int.Parse(queryId), group);
                        // Renames the placeholder in the stored query text. For example, mapping
                        // the query key CardCode to a parameter with key BPCode turns every
                        // [%CardCode] into [%BPCode].
                        query.Query = query.Query.Replace("[%" + parQuery + "]", "[%" + realKey + "]");
                        // A non-zero result from Update is an error, and its description is raised
                        // as the exception text.
                        if (query.Update() != 0)
                        {
                            throw new Exception(B1Connector.GetB1Connector().Company.GetLastErrorDescription());
                        }

                        // The parameter is recorded under its real key, matching the renamed
                        // placeholder.
                        LDParam par = new LDParam();
                        par.Key = realKey;
                        par.Type = type;
                        par.Id = parReal;

                        // When two query keys map to the same parameter Id, only the first one is
                        // listed.
                        if (!parKeyList.Contains(par.Id))
                        {
                            parKeyList.Add(par.Id, par.Id);
                            parList.Add(par);
                        }
                    }
                    else
                    {
                        // The key already matches, so the query text is left untouched.
                        LDParam par = new LDParam();
                        par.Key = parQuery;
                        par.Type = type;
                        par.Id = parReal;

                        if (!parKeyList.Contains(par.Id))
                        {
                            parKeyList.Add(par.Id, par.Id);
                            parList.Add(par);
                        }
                    }

                }
                else
                {
                    //NEW PARAMETER
                    UserTable ut = new UserTable("TALLANIX_PARAM");
                    // A new parameter row is created from the query's placeholder name and the
                    // chosen type, with quotes doubled.
                    ut.addDataDML("U_Key", "'" + parQuery.Replace("'", "''") + "'");
                    ut.addDataDML("U_PType", "'" + type.Replace("'", "''") + "'");

                    // addRowDML returns the code of the inserted row, and that code becomes the
                    // parameter's Id.
                    string code = ut.addRowDML("G");

                    LDParam par = new LDParam();
                    par.Key = parQuery;
                    par.Type = type;
                    par.Id = code;

                    if (!parKeyList.Contains(par.Id))
                    {
                        parKeyList.Add(par.Id, par.Id);
                        parList.Add(par);
                    }

                }
            }

        }


        /// <summary>
        /// Generates layout
        /// </summary>
        private void DoLayout()
        {
            // The layout code is taken first because the menu, source, parameter and print order
            // rows below all refer to it.
            string code = GenerateLayout.GetMaxEntry("[@TALLANIX_LAYOUT]", "G");

            UserTable ut = new UserTable("TALLANIX_LAYOUT");
            ut.addDataDML("Code", "'" + code + "'");
            ut.addDataDML("Name", "'" + layoutName.Replace("'", "''") + "'");
            ut.addDataDML("U_Status", "'0'");
            // DateTime.Now.ToString() uses the current culture, so the text in U_Details follows
            // the machine's date format.
            ut.addDataDML("U_Details", "'Generated by User " + Globals.UserCode + " on " + DateTime.Now.ToString() + "'");

            // Each mode writes its own fixed layout type id. Only form mode records the form type.
            if (reportMode == ReportModes.user)
            {
                ut.addDataDML("U_LayTypId", "'T0000099'");
            }
            else
            {
                ut.addDataDML("U_LayTypId", "'T0000002'");
                ut.addDataDML("U_FormType", "'" + formTypeId + "'");
            }


            // categoryId was set on pane 1. useDataId is "MasterData" when nothing was chosen on
            // pane 6.
            ut.addDataDML("U_Category", "'" + categoryId + "'");
            ut.addDataDML("U_UseDataId", "'" + useDataId + "'");
            ut.addRowDML();


            //Menu
            if (!string.IsNullOrEmpty(menuId))
            {
                // In form mode the menu id is still the field default, because pane 4 is skipped,
                // so a menu row is written in both modes.
                ut = new UserTable("TALLANIX_LAYOUTMENU");
                ut.addDataDML("Code", "'" + code + "'");
                ut.addDataDML("U_MenuId", "'" + menuId + "'");
                if (menuDesc != "")
                {
                    ut.addDataDML("U_MenuDesc", "'" + menuDesc.Replace("'", "''") + "'");
                }
                ut.addDataDML("LineId", "1");
                ut.addChildRowDML("TALLANIX_LAYOUT");

            }

            //Sources
            if (queryId != "")
            {
                // Skipped for a layout with no query. The query id is written as a number, without
                // quotes.
                ut = new UserTable("TALLANIX_LAYOUTSRC");
                ut.addDataDML("Code", "'" + code + "'");
                ut.addDataDML("U_QueryId", queryId);
                ut.addDataDML("LineId", "1");
                ut.addChildRowDML("TALLANIX_LAYOUT");
            }

            //Parameters
            int lineId = 1;
            int ordCtr = 0;
            // Hashtable enumeration has no fixed order, so LineId and the order numbers follow the
            // table's order, not the grid's row order.
            foreach (LDParam par in persistedParams.Values)
            {
                ut = new UserTable("TALLANIX_LAYOUTPARAM");
                ut.addDataDML("Code", "'" + code + "'");
                ut.addDataDML("LineId", lineId.ToString());
                ut.addDataDML("U_ParamId", "'" + par.Id + "'");
                ut.addDataDML("U_ParDesc", "'" + (par.Desc ?? "").Replace("'", "''") + "'");
                ut.addDataDML("U_DesVal", "'" + (par.Val ?? "").Replace("'", "''") + "'");

                if (par.Input == "Y")
                {
                    ordCtr++;
                    // Only input parameters are numbered, as two digits. With three parameters
                    // where the first and third are input, they get "01" and "02" and the second
                    // gets no U_ParamOrd.
                    ut.addDataDML("U_ParamOrd", "'" + ordCtr.ToString("00") + "'");

                }


                ut.addChildRowDML("TALLANIX_LAYOUT");

                lineId++;
            }

            //Standard Print definition creation
            if (reportMode == ReportModes.form)
            {
                // Offered only in form mode. The print definition is created only when the first
                // button is pressed.
                if (MessageBox.Show(SwissAddonFramework.Language.LanguageManager.T("TALLANIX", "Create Printdefinition?"), "Ok", "Cancel") == SwissAddonFramework.UI.Dialogs.MessageBox.Buttons.Button1)
                {

                    // The print definition gets its own code, and its order line points to the new
                    // layout through U_LayoutId.
                    string prdefCode = GenerateLayout.GetMaxEntry("[@TALLANIX_PRNDEF]", "G");

                    UserTable ut2 = new UserTable("TALLANIX_PRNDEF");
                    ut2.addDataDML("Code", "'" + prdefCode + "'");
                    ut2.addDataDML("Name", "'" + layoutName.Replace("'", "''") + "'");
                    ut2.addDataDML("U_Status", "'0'");
                    ut2.addDataDML("U_PrnN", "'Y'");
                    ut2.addDataDML("U_FormType", "'" + formTypeId + "'");
                    ut2.addRowDML();

                    // standard reference
                    string queryStd = "";
                    // Looks up the internal key of the query named TALLANIX_1. When no such query
                    // exists, queryStd stays empty.
                    using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery("SELECT IntrnalKey FROM OUQR WHERE QName = 'TALLANIX_1'"))
                    {
                        if (reader.Read())
                        {
                            queryStd = reader["IntrnalKey"].ToString();

                        }
                    }

                    UserTable utOrd = new UserTable("TALLANIX_PRNDEFORD");
                    utOrd.addDataDML("Code", "'" + prdefCode + "'");
                    utOrd.addDataDML("U_LayoutId", "'" + code + "'");
                    // Written unquoted, the same way as U_QueryId.
                    utOrd.addDataDML("U_CountSQL", queryStd);
                    utOrd.addDataDML("LineId", "1");
                    utOrd.addChildRowDML("TALLANIX_PRNDEF");

                }
            }

            // Any failure while opening the new layout is swallowed. By this point the layout rows
            // are already written.
            try
            {
                RensaFen.OpenLayoutForm(code);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Validates
        /// </summary>
        /// <param name="pane"></param>
        /// <returns></returns>
        private bool ValidatePane(int pane)
        {
            // The method returns true unless one of the cases returns false early.
            bool isValid = true;

            switch (pane)
            {
                // Pane 1 requires a category. Its code is stored even when empty, so it must be
                // checked before moving on.
                case 1:
                    //category
                    ComboBox cCat = (ComboBox)frmManager.Items["cCategory"];
                    categoryId = cCat.Selected.Value;

                    if (string.IsNullOrEmpty(categoryId))
                    {
                        cCat.Click();
                        StatusBar.WriteError(SwissAddonFramework.Language.LanguageManager.T("TALLANIX", "Please choose a category!"));
                        return false;
                    }
                    break;
                case 2:

                    // An empty data source is allowed and leads to a layout without a query.
                    if (txtDataSrc.Value != "")
                    {
                        int i = 0;
                        // A value that does not parse, or is zero, is rejected. For example "abc"
                        // and "new" fail, while "42" passes.
                        int.TryParse(txtDataSrc.Value, out i);

                        if (i == 0)
                        {
                            txtDataSrc.Click();
                            StatusBar.WriteError("Invalid Query Id!");
                            return false;
                        }

                        QueryId = txtDataSrc.Value;

                        // Only fills an empty layout name. It takes the query name, cut to 50
                        // characters, and uses it as the menu description too.
                        if (layoutName == "")
                        {
                            using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery("SELECT LEFT(QName,50) AS QDesc  FROM OUQR WHERE IntrnalKey = " + QueryId))
                            {

                                while (reader.Read())
                                {
                                    layoutName = reader["QDesc"].ToString();
                                    menuDesc = layoutName;
                                }
                            }
                        }

                    }
                    else
                    {
                        // Clearing the source also clears QueryId. A nameless layout then gets a
                        // default name.
                        QueryId = "";
                        if (layoutName == "")
                        {
                            layoutName = "My new Report";
                        }
                    }

                    break;
                case 3:

                    // Reads the mode option from the SYS_61 user data source. The value "1"
                    // selects user mode and "2" selects form mode.
                    switch (frmManager.UserDataSources["SYS_61"].Value)
                    {
                        case "1":
                            reportMode = ReportModes.user;
                            formTypeId = "";
                            break;
                        case "2":
                            reportMode = ReportModes.form;

                            break;
                    }

                    // Always overwrites the layout name with the text box, which FormState(3)
                    // filled from the field.
                    layoutName = (frmManager.Items["tLayDesc"] as TextEdit).Value;
                    // Defaults the menu description to the layout name, but never overwrites a
                    // description already set.
                    if (menuDesc == "")
                    {
                        menuDesc = layoutName;
                    }

                    break;
                case 4:
                    // A menu and a description are both required. The blank entry that
                    // FillMenuIdCombo adds fails the first check.
                    menuId = (frmManager.Items["cMenuId"] as ComboBox).Selected.Value;
                    menuDesc = (frmManager.Items["tMenuDesc"] as TextEdit).Value;

                    if (menuId == "")
                    {
                        frmManager.Items["cMenuId"].Click();
                        StatusBar.WriteError("Invalid Menu Id!");
                        return false;
                    }

                    if (menuDesc == "")
                    {
                        frmManager.Items["tMenuDesc"].Click();
                        StatusBar.WriteError("Invalid Menu Description!");
                        return false;
                    }
                    break;
                case 5:
                    // An empty selection is rejected. "Define New" also needs a form type name.
                    formTypeId = (frmManager.Items["cFType"] as ComboBox).Selected.Value;

                    if (formTypeId == null || formTypeId == "")
                    {
                        formTypeId = "";
                        frmManager.Items["cFType"].Click();
                        StatusBar.WriteError("Invalid Formtype Id!");
                        return false;
                    }

                    formType = (frmManager.Items["tNewFT"] as TextEdit).Value;
                    formTypeDesc = (frmManager.Items["tNewFTD"] as TextEdit).Value;

                    if (formTypeId == "Define New" && formType == "")
                    {
                        frmManager.Items["tNewFT"].Click();
                        StatusBar.WriteError("Invalid Formtype!");
                        return false;
                    }

                    break;

                case 6:
                    // validate user data
                    useDataId = (frmManager.Items["cUseData"] as ComboBox).Selected.Value;

                    // When no data source is chosen, MasterData is used.
                    if (useDataId == "")
                    {
                        useDataId = "MasterData";
                    }

                    try
                    {
                        // DoParam may insert parameters or rewrite the stored query, so it runs
                        // only after the other checks on this pane have passed.
                        DoParam();
                        // reload parameter pane from database on next visit
                        lastQuerySql = "";
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Report wizard: " + ex.Message, "Ok");
                        return false;
                    }



                    break;

                case 7:
                    // Leaving pane 7 in either direction saves the grid, so FormState(7) can
                    // restore it later.
                    PersistParamSettings();
                    break;

                default:
                    break;
            }

            return isValid;
        }


        /// <summary>
        /// Sets up the given pane
        /// </summary>
        /// <param name="pane"></param>
        private void FormState(int pane)
        {
            // Each case loads the fields into the controls of one pane. The shared tail at the end
            // sets the default button and PaneLevel.
            switch (pane)
            {
                case 1:
                    // Leaves the combo unchanged when no category has been set.
                    if (categoryId != "")
                    {
                        ComboBox combo = (ComboBox)frmManager.Items["cCategory"];
                        combo.SelectExclusive(categoryId, ComboBox.SearchKey.ByValue);
                    }
                    break;
                // Shows QueryId and its stored name. An empty id clears the name field.
                case 2:
                    (frmManager.Items["tDataSrc"] as TextEdit).Value = QueryId;

                    if (QueryId != "")
                    {
                        (frmManager.Items["tDataSrc"] as TextEdit).Value = QueryId;

                        // The "new" marker has no stored query, so the name lookup is skipped for
                        // it.
                        if (QueryId != "" && QueryId != "new")
                        {
                            using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery("SELECT LEFT(QName,50) AS QDesc  FROM OUQR WHERE IntrnalKey = " + QueryId))
                            {

                                while (reader.Read())
                                {
                                    (frmManager.Items["tDataSrcD"] as TextEdit).Value = reader["QDesc"].ToString();
                                }
                            }
                        }


                    }
                    else
                    {
                        (frmManager.Items["tDataSrcD"] as TextEdit).Value = "";
                    }


                    break;

                case 3:
                    // The first visit shows option 1, because reportMode starts as user.
                    if (reportMode == ReportModes.user)
                    {
                        frmManager.UserDataSources["SYS_61"].Value = "1";
                    }
                    else if (reportMode == ReportModes.form)
                    {
                        frmManager.UserDataSources["SYS_61"].Value = "2";

                    }
                    else
                    {
                        frmManager.UserDataSources["SYS_61"].Value = "1";

                    }
                    (frmManager.Items["tLayDesc"] as TextEdit).Value = layoutName;

                    break;
                // Selects menuId by value, which must be one of the entries that FillMenuIdCombo
                // added.
                case 4:

                    (frmManager.Items["cMenuId"] as ComboBox).SelectExclusive(menuId, ComboBox.SearchKey.ByValue);
                    (frmManager.Items["tMenuDesc"] as TextEdit).Value = menuDesc;

                    break;

                case 5:
                    // The combo is refilled on every visit, because the list depends on
                    // categoryId.
                    FillFormTypeCombo();

                    (frmManager.Items["cFType"] as ComboBox).SelectExclusive(formTypeId);
                    (frmManager.Items["tNewFT"] as TextEdit).Value = formType;
                    (frmManager.Items["tNewFTD"] as TextEdit).Value = formTypeDesc;

                    // The new-type fields are enabled exactly as FormTypeSelected would enable
                    // them for the same choice.
                    if (formTypeId == "Define New")
                    {
                        frmManager.Items["tNewFT"].Enabled = true;
                        frmManager.Items["tNewFTD"].Enabled = true;

                    }
                    else
                    {
                        frmManager.Items["tNewFT"].Enabled = false;
                        frmManager.Items["tNewFTD"].Enabled = false;
                    }


                    break;

                case 6:

                    // selectedFormType starts as "all". It is then taken from the chosen form
                    // type's stored type, or from the newly typed one.
                    ComboBox cbUseData = (ComboBox)frmManager.Items["cUseData"];
                    selectedFormType = "all";

                    if (formTypeId != "")
                    {

                        using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery("SELECT U_FormType FROM [@TALLANIX_FORMTYPE] WHERE Code = '" + formTypeId.Replace("'", "''") + "'"))
                        {

                            if (reader.Read())
                            {
                                selectedFormType = reader["U_FormType"].ToString();
                            }
                        }
                    }
                    else if (formType != "")
                    {
                        // For a form type that is still being created, the typed value is used
                        // directly. Its MasterData entry in the category is given the name
                        // MasterData.
                        selectedFormType = formType;
                        Globals.Categories[categoryId][selectedFormType]["MasterData"].DataSourceName = "MasterData";
                    }
                    while (cbUseData.ValidValues.Values.Count > 0) cbUseData.ValidValues.Remove(0);

                    // The choices come from the category's "all" data sources. Any key the combo
                    // rejects is skipped.
                    foreach (String key in Globals.Categories[categoryId]["all"].GetDataSources().Keys)
                    {

                        try
                        {
                            cbUseData.ValidValues.Add(key, key);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Restores an earlier choice. FormTypeSelected empties useDataId when the form
                    // type changes.
                    if (!String.IsNullOrEmpty(useDataId))
                    {
                        cbUseData.SelectExclusive(useDataId);
                    }

                    Matrix mt = (Matrix)frmManager.Items["Parameter"];
                    // Without a query the grid is emptied and locked. The early return sets
                    // PaneLevel itself because it skips the shared tail.
                    if (queryId != "")
                    {

                        using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery("SELECT QString FROM OUQR WHERE IntrnalKey = " + queryId))
                        {
                            if (reader.Read())
                            {
                                querySql = reader["QString"].ToString();
                            }
                        }

                    }


                    else
                    {
                        mt.Rows.Clear();
                        mt.Enabled = false;
                        querySql = "";
                        frmManager.PaneLevel = activePane;
                        return;
                    }

                    // The grid is rebuilt only when the query text or the form type differs from
                    // the last build. A successful DoParam resets lastQuerySql, so the next visit
                    // always rebuilds.
                    if (lastFormTypeId != formTypeId || lastQuerySql != querySql)
                    {
                        lastQuerySql = querySql;
                        lastFormTypeId = formTypeId;

                        // Shows progress while the placeholders and the stored parameters are
                        // loaded. Both return paths below stop it.
                        StatusBar.StatusRotatorInfo sr = new StatusBar.StatusRotatorInfo("Prepare Parameter");
                        sr.Start();
                        string sql = "";
                        using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery("SELECT QString FROM OUQR WHERE IntrnalKey = " + QueryId))
                        {

                            if (reader.Read())
                            {
                                sql = reader["QString"].ToString();
                            }
                        }

                        Hashtable parQuery = new Hashtable();

                        // Collects the query's placeholder keys, the names used inside [%...],
                        // into parQuery.
                        Globals.GetParams(sql, parQuery);

                        // A query without placeholders leaves nothing to map, so the grid is
                        // cleared and locked.
                        if (parQuery.Count < 1)
                        {
                            mt.Enabled = false;
                            mt.Rows.Clear();
                            frmManager.PaneLevel = activePane;

                            sr.Stop();
                            return;
                        }

                        mt.Enabled = true;

                        // Holds one entry per parameter key. keys keeps the order in which the
                        // rows were read, which fills the combo in key order.
                        realPar = new Hashtable();

                        ArrayList keys = new ArrayList();

                        // The left joins also return parameters that are tied to no form type.
                        sql = "SELECT T0.Code, T0.U_Key,T2.U_FormType,T0.U_PType, T0.U_ItemId FROM [@TALLANIX_PARAM] T0 LEFT OUTER JOIN [@TALLANIX_PARAMFTYPE] T1 ON T0.Code = T1.Code LEFT OUTER JOIN [@TALLANIX_FORMTYPE] T2 ON T1.U_FormType = T2.Code WHERE ";
                        string x = " 1=1 ";

                        if (formTypeId != "")
                        {
                            // With a form type, only parameters tied to that type or to no type
                            // are read.
                            x = " T2.Code = '" + formTypeId.Replace("'", "''") + "' OR T2.Code IS NULL ";
                        }

                        // SQL Server sorts NULL last in descending order, so for each key a
                        // form-type-specific row comes before a generic one.
                        sql = sql + x + " ORDER BY T0.U_Key, T2.U_FormType DESC";

                        using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(sql))
                        {
                            while (reader.Read())
                            {
                                // Only the first row per key is kept. A key with rows for a form
                                // type and for no type therefore keeps the form-type-specific
                                // parameter.
                                if (!realPar.Contains(reader["U_Key"].ToString()))
                                {
                                    LDParam lp = new LDParam();
                                    lp.Id = reader["Code"].ToString();
                                    lp.Type = reader["U_PType"].ToString();
                                    lp.Key = reader["U_Key"].ToString();
                                    lp.ItemId = reader["U_ItemId"].ToString();
                                    realPar.Add(reader["U_Key"].ToString(), lp);
                                    keys.Add(reader["U_Key"].ToString());
                                }
                            }
                        }


                        //Fill Parameter
                        MatrixColumn mtColPar1 = mt.Columns["cQueryKey"];
                        while (mtColPar1.ValidValues.Values.Count > 0) mtColPar1.ValidValues.Remove(0);

                        // The query-key column offers exactly the placeholders found in the query.
                        foreach (string key in parQuery.Keys)
                        {

                            try
                            {
                                mtColPar1.ValidValues.Add(key, key);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        //REAL PARAMETER
                        mtColPar1 = mt.Columns["cRealKey"];
                        while (mtColPar1.ValidValues.Values.Count > 0) mtColPar1.ValidValues.Remove(0);

                        foreach (string key in keys)
                        {

                            try
                            {
                                // Each entry's value is the parameter Id and its description is
                                // the key plus its type. For example, an entry might show "DocDate
                                // Typ D".
                                mtColPar1.ValidValues.Add(((LDParam)realPar[key]).Id, key + " Typ " + ((LDParam)realPar[key]).Type);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // Added last, so creating a new parameter is always one of the choices.
                        mtColPar1.ValidValues.Add("Generate New", "Generate New");

                        //TYP
                        mtColPar1 = mt.Columns["cParType"];
                        // The type list is filled once and kept across rebuilds.
                        if (mtColPar1.ValidValues.Values.Count < 1)
                        {
                            mtColPar1.ValidValues.Add("A", "Alphanumeric");
                            mtColPar1.ValidValues.Add("N", "Numeric");
                            mtColPar1.ValidValues.Add("D", "Date");
                        }

                        // Each row is filled by setting the QueryPar, RealPar and PType user data
                        // sources and then adding one row.
                        mt.Rows.Clear();

                        UserDatasource ds1 = frmManager.UserDataSources["QueryPar"];
                        UserDatasource ds2 = frmManager.UserDataSources["RealPar"];
                        UserDatasource ds3 = frmManager.UserDataSources["PType"];

                        // A local table, separate from the parList field, used only to record
                        // which placeholders already got a row.
                        Hashtable parList = new Hashtable();

                        // Placeholders that match a stored parameter key come first and are preset
                        // to that parameter.
                        foreach (string key in parQuery.Keys)
                        {
                            if (realPar.Contains(key))
                            {
                                ds1.Value = key;
                                ds2.Value = ((LDParam)realPar[key]).Id;
                                ds3.Value = ((LDParam)realPar[key]).Type;

                                mt.Rows.Add(1);

                                parList.Add(key, key);
                            }

                        }

                        // The remaining placeholders follow, preset to Generate New with the type
                        // A.
                        foreach (string key in parQuery.Keys)
                        {
                            if (!parList.Contains(key))
                            {
                                ds1.Value = key;
                                ds2.Value = "Generate New";
                                ds3.Value = "A";
                                mt.Rows.Add(1);
                            }
                        }

                        sr.Stop();

                    }

                    break;

                case 7:
                    // Fills the final grid from parList, with each value written through its own
                    // user data source before the row is added.
                    Matrix mtParam = (Matrix)frmManager.Items["Parameter2"];
                    UserDatasource deCode = frmManager.UserDataSources["dsParCode"];
                    UserDatasource deKey = frmManager.UserDataSources["dsParKey"];
                    UserDatasource deDesc = frmManager.UserDataSources["dsParDesc"];
                    UserDatasource deVal = frmManager.UserDataSources["dsParVal"];
                    UserDatasource deType = frmManager.UserDataSources["dsParType"];
                    UserDatasource deInput = frmManager.UserDataSources["dsParInput"];

                    // Starts from an empty grid on every visit, so rows are never duplicated.
                    mtParam.Rows.Clear();

                    // Adds the chosen data source's parameters, except ObjectId, UserId and
                    // LangCode. Ids already listed from the query are not added again.
                    if (!string.IsNullOrEmpty(useDataId))
                    {
                        IDataSource ids = SemanticManager.GetManager().GetDataSourceFromDataSrcId(categoryId, useDataId);

                        foreach (LDParam par in ids.GetValidParameters().Values)
                        {
                            if (par.Key != "ObjectId" && par.Key != "UserId" && par.Key != "LangCode")
                            {
                                if (!parKeyList.Contains(par.Id))
                                {
                                    parKeyList.Add(par.Id, par.Id);
                                    parList.Add(par);
                                }
                            }
                        }
                    }

                    //persisted
                    LDParam persPar = null;
                    foreach (LDParam par in parList)
                    {

                        // The default input flag depends on the mode: Y in user mode and N in form
                        // mode.
                        if (reportMode == ReportModes.user)
                        {
                            par.Input = "Y";
                        }
                        else
                        {
                            par.Input = "N";
                        }



                        // Settings saved on an earlier visit to pane 7 win over the defaults for
                        // the same parameter Id.
                        if (persistedParams.Contains(par.Id))
                        {
                            persPar = (LDParam)persistedParams[par.Id];

                        }
                        else
                        {
                            persPar = par;
                        }

                        deCode.Value = persPar.Id;
                        deKey.Value = persPar.Key;
                        deDesc.Value = persPar.Desc;
                        deVal.Value = persPar.Val;
                        deType.Value = persPar.Type;
                        deInput.Value = persPar.Input;

                        mtParam.Rows.Add(1);

                    }


                    break;

                default:
                    break;
            }

            // Pane 7 makes Create the default button. Every other pane makes Next the default.
            if (pane != 7)
            {
                frmManager.DefButton = "bNext";
            }
            else
            {
                frmManager.DefButton = "bCreate";
            }

            frmManager.PaneLevel = activePane;
        }


        /// <summary>
        /// Datasource validated
        /// </summary>
        /// <param name="e"></param>
        private void DataSrcValidate(Validate e)
        {
            // Opens the lookup only when the text was actually changed and the event's InnerEvent
            // is false.
            if (e.InnerEvent == false && e.ItemChanged)
            {
                DoChooseFromList(true, (Item)e.EventSource);

            }


        }


        /// <summary>
        /// Calls Choose form list instance
        /// </summary>
        private void DataSrcClick(Click e)
        {
            // The button opens the lookup with existCheck set to false, unlike the validate
            // handler.
            DoChooseFromList(false, txtDataSrc);
        }

        /// <summary>
        /// CFL
        /// </summary>
        /// <param name="existCheck"></param>
        private void DoChooseFromList(bool existCheck, Item e)
        {
            try
            {

                // A blank first row is added by a union, so an empty choice is listed. Only
                // queries with a category above zero are offered, labelled by category and name,
                // cut to 50 characters and sorted by that label.
                string sql = "SELECT '' AS Code, '' AS QDesc UNION SELECT CAST(T0.IntrnalKey AS NVARCHAR) As Code,LEFT(T1.CatName + ':' + T0.QName,50) AS QDesc FROM OUQR T0 INNER JOIN OQCN T1 ON T0.QCategory = T1.CategoryId WHERE T0.QCategory>0 ORDER BY 2";

                SwissAddonFramework.UI.Dialogs.ChooseFromList.DefaultSQLQuery dSQLQuery = new SwissAddonFramework.UI.Dialogs.ChooseFromList.DefaultSQLQuery(sql);
                SwissAddonFramework.UI.Dialogs.ChooseFromList cfl = new SwissAddonFramework.UI.Dialogs.ChooseFromList(dSQLQuery, "", true, false);

                cfl.ChooseFromListEvent += new SwissAddonFramework.UI.Dialogs.ChooseFromList.ChooseFromListHandler(cfl_ChooseFromListEvent);
                // The text box is stored as the tag, so the selection handler knows which control
                // started the lookup.
                cfl.Tag = e;
                cfl.ChooseFromListNewButtonEvent += new SwissAddonFramework.UI.Dialogs.ChooseFromList.ChooseFromListNewButtonHandler(cfl_ChooseFromListNewButtonEvent);
                // The inverse of existCheck is passed as the first argument, with the current text
                // as the start value.
                cfl.ShowInstance(!existCheck, ((TextEdit)e).Value);
            }
            catch (Exception ex)
            {
                MessageBox.Show("zenterel designer: Error in preparing Choose From List: " + ex.Message, "Ok");
            }
        }

        /// <summary>
        /// New button pressed
        /// </summary>
        /// <param name="e"></param>
        private void cfl_ChooseFromListNewButtonEvent(SwissAddonFramework.UI.Dialogs.ChooseFromListNewButtonEvent e)
        {
            // Activates the main menu item with UID 4865 and flags the wizard to take the saved
            // query when it is activated again.
            Menu.MainMenu.MenuItems["4865"].Activate();
            needsRefresh = true;
            // The "new" marker fails pane-2 validation until FormActivated replaces it with a real
            // id.
            txtDataSrc.Value = "new";
            e.ChooseFromList.Close();
        }


        /// <summary>
        /// Handles selection
        /// </summary>
        private void cfl_ChooseFromListEvent(SwissAddonFramework.UI.Dialogs.ChooseFromListEvent e)
        {
            // The handler removes itself, so one lookup delivers its result only once.
            e.ChooseFromList.ChooseFromListEvent -= new SwissAddonFramework.UI.Dialogs.ChooseFromList.ChooseFromListHandler(cfl_ChooseFromListEvent);

            TextEdit txt = (TextEdit)e.ChooseFromList.Tag;
            string ids = "";

            // Joins the primary field of every non-empty result with a semicolon. For example, ids
            // 12 and 15 give "12;15;".
            foreach (Dictionary<string, string> list in e.Results)
            {
                if (list.Count > 0)
                {
                    ids = ids + list[e.ChooseFromList.PrimaryFieldName] + ";";
                }
            }

            // Drops the trailing semicolon, so "12;15;" becomes "12;15".
            ids = ids.Substring(0, ids.Length - 1);

            // The value is limited to 250 characters and the user is told when it is cut.
            if (ids.Length > 250)
            {
                StatusBar.WriteError("Len of Parametervalue reduced to 250 Characters");
                ids = ids.Substring(0, 250);
            }

            // The choice is stored in QueryId and pane 2 is redrawn from it.
            QueryId = ids;
            FormState(2);

        }

        /// <summary>
        /// Refresh
        /// </summary>
        /// <param name="e"></param>
        private void FormActivated(FormActivate e)
        {
            // Acts once, and only when a query has been saved since the new button set the flag.
            if (needsRefresh && Globals.lastSavedQueryId != "")
            {
                needsRefresh = false;
                QueryId = Globals.lastSavedQueryId;
                FormState(2);
            }
        }

        /// <summary>
        /// Fills valid menu ids
        /// </summary>
        private void FillMenuIdCombo()
        {
            ComboBox cbMenuId = (ComboBox)frmManager.Items["cMenuId"];
            // The blank first entry is the one that pane-4 validation rejects.
            cbMenuId.ValidValues.Add("", "");

            // Entries are added by index from Globals.menuList, as key and display text pairs.
            for (int i = 0; i < Globals.menuList.Count; i++)
            {
                cbMenuId.ValidValues.Add((string)Globals.menuList.GetKey(i), (string)Globals.menuList.GetByIndex(i));
            }
        }


        /// <summary>
        /// Fills valid categories combo
        /// </summary>
        private void FillCategoryCombo()
        {
            ComboBox cbMenuId = (ComboBox)frmManager.Items["cCategory"];
            string sql = "SELECT Code, name FROM [@TALLANIX_CATEGORIES] ";
            using (SqlDataReader reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(sql))
            {
                while (reader.Read())
                {
                    // The column is selected as name but read as Name. SqlDataReader's name lookup
                    // falls back to a case-insensitive match.
                    cbMenuId.ValidValues.Add(reader["Code"].ToString(), reader["Name"].ToString());
                }
            }
        }


        /// <summary>
        /// Fills form types
        /// </summary>
        private void FillFormTypeCombo()
        {
            // The combo is emptied first because this method runs on every visit to pane 5.
            ComboBox cbMenuId = (ComboBox)frmManager.Items["cFType"];
            while (cbMenuId.ValidValues.Values.Count > 0) cbMenuId.ValidValues.Remove(0);

            bool valid = false;

            string types = "";

            // Builds a quoted IN list from the category's form types, leaving out "all". For
            // example, keys 139 and 140 give '139','140'.
            foreach (string key in Globals.Categories[categoryId].GetFormTypes().Keys)
            {
                if (key != "all")
                {
                    types = types + "'" + key.Replace("'", "''") + "',";
                    
                }
            }

            if (types != "")
            {
                // Removes the trailing comma. With no keys the query is skipped and only "Define
                // New" is offered.
                types = types.Substring(0, types.Length - 1);
                string sql = "SELECT Code, LEFT(U_FormType + ' : ' + Name,50) As Name FROM [@TALLANIX_FORMTYPE] WHERE U_FormType IN (" + types + ") ORDER BY LEFT(U_FormType + ' : ' + Name,50) ";
                using (SqlDataReader reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(sql))
                {
                    while (reader.Read())
                    {
                        try
                        {
                            // Records whether the current formTypeId is still one of the offered
                            // codes.
                            if (reader["Code"].ToString() == formTypeId)
                            {
                                valid = true;
                            }

                            cbMenuId.ValidValues.Add(reader["Code"].ToString(), reader["Name"].ToString());
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }

            // Always added last, so a new form type can be defined even when none are listed.
            cbMenuId.ValidValues.Add("Define New", "Define New");


            // The earlier choice is reselected only when it is still in the list.
            if (valid)
            {
                cbMenuId.SelectExclusive(formTypeId);
            }

        }
    }
}
