/*
 * Handles the OK and Import buttons of the layout management form, and loads form types and
 * parameters from an import XML file. OkPressed branches on frm.PaneLevel. It can move an export
 * to its final pane, or build old-to-new code tables from the export grid and run DoActions. It
 * can also close the form, or turn the import grids into per-code actions and replacement codes
 * before calling Import. ImportPressed reads and version-checks the chosen file, fills the layout
 * and printdef grids, and sets PaneLevel to 4, so the next OK press takes the import branch.
 * ImportFormTypes and ImportParams insert or update user-table rows, first moving codes named in
 * the install lists to freshly generated codes.
 */
using System;
using rensaFen;
using rensaFen.DI;
using LayoutHelper;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using System.Data;
using System.Data.Common;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Messaging;
using System.Security.Cryptography;
using SwissAddonFramework.Utils;
using Utils = SwissAddonFramework.Utils;
using System.Xml;
using System.Collections;


namespace TALLANIX.View
{
    /// <summary>
    /// Layout Management
    /// PaneLevel 1 => Export
    /// PaneLevel 2 => Export (final)
    /// PaneLevel 3 => Export completed
    /// PaneLevel 4 => Import
    /// </summary>
    public partial class LayoutManagement
    {
        #region export

        /// <summary>
        /// Dispatches on the pane the form currently shows. When PaneLevel is 1 but exportActions
        /// is empty, no branch below matches that case, so it falls to the final else and runs
        /// DoActions directly.
        /// </summary>
        private void OkPressed(ItemPressed e)
            {
                if (frm.PaneLevel == 1 && exportActions.Count>0)
                {
                    // Moves the buttons before the final export pane is built, the same step the
                    // fallback branch takes before DoActions.
                    SetButtonToBottom();
                    ExportCompletionPane();
                }
                else if (frm.PaneLevel == 2)
                {

                // The three tables are recreated on every pass, so codes typed in an earlier
                // attempt that ended with a duplicate error do not carry over. They map an old
                // code to the new code, one table per object type.
                textReplacements = new Hashtable();
                layoutReplacements = new Hashtable();
                printDefReplacements = new Hashtable();

                // Rebuilt from the grid each time; its keys are the type followed by the effective
                // new code.
                completedExportActions.Clear();
                // Local guard against two rows ending up with the same type and target code.
                Hashtable check = new Hashtable();
                for (int i = 0; i < grdExport.DataTable.Rows.Count; i++)
                {
                    string type = grdExport.DataTable.GetValue("Type", i);
                    string code = grdExport.DataTable.GetValue("Code", i);
                    string newCode = grdExport.DataTable.GetValue("Optional new Code", i);


                    // A blank new-code cell means the object keeps its own code and gets no
                    // replacement entry. Example: Type "Layout", Code "L1", new code "L9" adds
                    // L1→L9; with the cell blank, newCode becomes "L1" and nothing is added.
                    if (newCode == "")
                        newCode = code;
                    else if (type == "Text" && newCode != code) 
                        textReplacements.Add(code,newCode);
                    else if (type == "Layout" && newCode != code) 
                        layoutReplacements.Add(code, newCode);
                    else if (type == "Printdef" && newCode != code) 
                        printDefReplacements.Add(code,newCode);

                    // The key joins type and new code, so the same code may be reused across
                    // different types. If two Layout rows both target "L9", the second stops the
                    // whole pass with a status-bar error, and DoActions is not run.
                    if (check.Contains(type + newCode))
                    {
                        StatusBar.WriteError("Code " + newCode + " for Type " + type + " already in list!", StatusBar.MessageTime.Long);
                        return;
                    }
                    check.Add(type + newCode, "");
                    // The action keeps the original code, with ObjectNewCode carrying the target
                    // code for the export.
                    ActionContainer objAction = new ActionContainer(type, code, "");
                    objAction.ObjectNewCode = newCode;

                    // Because the check above already returns on a repeated key, this Contains
                    // test does not fire for rows that reach it.
                    if (!completedExportActions.Contains(type + newCode))
                        completedExportActions.Add(type + newCode, objAction);
                
                }

                    

                // Runs the export using completedExportActions and the replacement tables filled
                // above.
                DoActions();
                }
                else if (frm.PaneLevel == 3)
                {
                    // Pane 3 is the completed-export pane, so OK only closes the form.
                    frm.Close();
                }
                else if (frm.PaneLevel == 4)
                {

                // The two combo choices are stored in fields before Import runs.
                impIntoCategory = cImpQ.Selected.Value;
                impOverwriteTexts = cImpT.Selected.Value;

                // Codes generated for layouts in this pass are collected here. The same table is
                // handed to every ObjectNewCode call for the layout grid.
                Hashtable check = new Hashtable();
                for (int i = 0; i < grdImpL.Rows.Count; i++)
                {
                    string action = grdImpL.GetValue("Action", i);
                    string code = grdImpL.GetValue("Code", i);
                    // Every row's chosen action is recorded by code, whether or not the layout
                    // exists.
                    impLayoutsActions.Add(code, action);
                    // A new code is generated only when the layout already exists and the user
                    // kept "Add new". Other actions leave the imported code unchanged.
                    if (grdImpL.GetValue("Exists", i) == "Y" && action == "Add new")
                    {
                        string newCode = ObjectNewCode("LAYOUT", check);

                        layoutReplacements.Add(code, newCode);
                    }
                }
                // Reset so the printdef pass starts with its own table.
                check = new Hashtable();
                for (int ii = 0; ii < grdImpP.Rows.Count; ii++)
                {
                    string action = grdImpP.GetValue("Action", ii);
                    string code = grdImpP.GetValue("Code", ii);
                    impPrintdefsActions.Add(code, action);

                    // Unlike the grid's Exists column, which ImportPressed fills by matching
                    // U_NameId, this test matches the printdef Code in the database or a code
                    // already seen in this pass.
                    if (ObjectExist("Code", code, "", "", "", "", "", "", "PRNDEF") || check.Contains(code))
                    {
                        if (action == "Add new")
                        {
                            string newCode = ObjectNewCode("PRNDEF", check);
                            printDefReplacements.Add(code,newCode);
                        }
                    }
                    else if (!check.Contains(code))
                        check.Add(code, "");
                }

                // Runs the import with the actions, replacement tables and option fields set
                // above.
                Import();

                }
            else
                {
                // Reached for any other pane, including pane 1 with no export actions.
                SetButtonToBottom();
                DoActions();
                }
            }

            #endregion export

            #region Import

        private void ImportPressed(ItemPressed e)
        {
            // Resets the replacement tables so nothing from an earlier export or import is applied
            // to this file.
            manualImport = true;
            layoutReplacements = new Hashtable();
            printDefReplacements = new Hashtable();
            textReplacements = new Hashtable();

            importFile = GetFile();

            // GetFile returns this marker when no file was chosen, and the method then stops
            // without touching the form.
            if (importFile == "@@NOTSET")
                return;

            try
            {
                impDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while loading.
                impDoc.XmlResolver = null;
                impDoc.Load(importFile);
            }
            catch (Exception ex)
            {
                // A load failure is only reported here, and execution continues into the block
                // below.
                MessageBox.Show("Error importing " + importFile + " : " + ex.Message, "Ok");
            }
            try
            {
                // check Version
                int minB1Version = 0;
                // These defaults apply when an attribute is missing or not an integer, because the
                // parse errors are swallowed.
                int maxB1Version = 9999999;
                try
                {
                    minB1Version = int.Parse(impDoc.SelectSingleNode("/Export").Attributes["MinB1Version"].Value);
                }
                catch (Exception)
                {

                }
                try
                {

                    maxB1Version = int.Parse(impDoc.SelectSingleNode("/Export").Attributes["MaxB1Version"].Value);
                }
                catch (Exception)
                {

                }
                // The range read from the file is passed to the package handler. A false result
                // shows the range and aborts before any grid is filled.
                if (!PackageHandler2.IsValidPackageVersion(minB1Version, maxB1Version))
                {
                    MessageBox.Show("This Package is only valid for SAP Versions between " +
                                minB1Version + " and " + maxB1Version, "Ok");
                    return;

                }

                string servvers;
                try
                {
                    // If LDVersion is missing, the exception skips the Namespace read as well, so
                    // nameSpace keeps whatever value it held before.
                    servvers = impDoc.SelectSingleNode("/Export").Attributes["LDVersion"].Value;
                    // Only the first character is parsed. For example, "1.3" yields 1 and asks the
                    // user, while "2.0" yields 2 and continues. Choosing Button2 (Cancel) aborts
                    // the import.
                    if (int.Parse(servvers.Substring(0, 1)) < 2)
                        if (MessageBox.Show("You are using an old import file (Version " + servvers + ")", "Ignore", "Cancel", MessageBox.Buttons.Button2) == MessageBox.Buttons.Button2)
                            return;
                    // Kompatibilität!!
                    nameSpace = impDoc.SelectSingleNode("/Export").Attributes["Namespace"].Value;
                }
                catch (Exception) { }

                StatusBar.WriteSucess("Preparing Import...", StatusBar.MessageTime.Long);
                // The form is frozen while the grids are filled; the finally block unfreezes it,
                // and it also runs on the early returns above.
                frm.Freeze(true);
                SetButtonToBottom();
                bImport.Visible = false;

                bCancel.Value = LanguageManager.T("TALLANIX", "Cancel");
                // Pane 4 makes the next OK press take the import branch of OkPressed.
                frm.PaneLevel = 4;

                XmlNodeList queryCategories;

                XmlNodeList layouts = impDoc.SelectNodes("/Export/Layouts/Layout");

               
                foreach (XmlNode layout in layouts)
                {


                    // Code and Name are required. A missing one throws to the outer catch and
                    // stops filling the grids.
                    string layoutCode = layout.Attributes["Code"].Value;
                    string layoutName = layout.Attributes["Name"].Value;
                    string queryCatText = "";
                    queryCategories = layout.SelectNodes("Query");
                    // Collects the query category names of each Query child, leaving out names
                    // that are empty or start with "TALLANIX_". If QueryCatName2 is missing, the
                    // exception skips only that second name.
                    foreach (XmlNode qcategory in queryCategories)
                    {
                        try
                        {
                            string cat = qcategory.Attributes["QueryCatName"].Value;
                            if (!(cat.StartsWith("TALLANIX_")) & !String.IsNullOrEmpty(cat))
                            {
                                queryCatText += cat + ", ";
                            }
                            cat = qcategory.Attributes["QueryCatName2"].Value;
                            if (!(cat.StartsWith("TALLANIX_")) & !String.IsNullOrEmpty(cat))
                            {
                                queryCatText += cat + ", ";
                            }
                        }
                        catch (Exception) { }
                    }
                    // Removes the trailing separator: "A, B, " becomes "A, B".
                    if (queryCatText != "")
                        queryCatText = queryCatText.Substring(0, queryCatText.Length - 2);


                    string existsLayout = "N";
                    string existingLayoutName = "";
                    // Existence is matched by layout Code. The current name is then read with
                    // single quotes in the code doubled for the SQL literal.
                    if (ObjectExist("Code", layoutCode, "", "", "", "", "", "", "LAYOUT"))
                    {
                        existsLayout = "Y";
                        string q1 = QueryUtils.FormatQuery("SELECT [Name] FROM [@TALLANIX_LAYOUT] Where [Code] = '" + layoutCode.Replace("'", "''")
                                    + "'");
                        DbDataReader recordset1 = B1Connector.GetB1Connector().ExecuteReader(q1);
                        using (recordset1)
                        {
                            if (recordset1.Read())
                            {
                                existingLayoutName = recordset1["Name"].ToString();
                            }
                        }
                        
                    }


                    // Each layout gets a new grid row, defaulting to "Add new"; the user may
                    // change the action before pressing OK.
                    grdImpL.DataTable.Rows.Add();
                    int i = grdImpL.DataTable.Rows.Count - 1;
                    grdImpL.SetValue("Code", i, layoutCode);
                    grdImpL.SetValue("Description",i, layoutName);
                    grdImpL.SetValue("Querycategories", i, queryCatText);
                    grdImpL.SetValue("Existing Layout name", i, existingLayoutName);
                    grdImpL.SetValue("Exists", i, existsLayout);
                    grdImpL.SetValue("Action", i, "Add new");

                  
                }




                XmlNodeList printdefs = impDoc.SelectNodes("/Export/Printdefs/Printdef");

                foreach (XmlNode printdef in printdefs)
                {


                    string printdefCode = printdef.Attributes["Code"].Value;
                    string printdefName = printdef.Attributes["Name"].Value;
                    string printdefNameId = "";
                    try
                    {
                        // U_NameId is optional; a missing attribute leaves the empty default.
                        printdefNameId = printdef.Attributes["U_NameId"].Value;
                    }
                    catch (Exception) { }
                    // Falls back to Code followed by Name. Example: Code "P1" and Name "Invoice"
                    // give "P1Invoice".
                    if (String.IsNullOrEmpty(printdefNameId))
                        printdefNameId = printdefCode + printdefName;

                    string existsPrintdef = "N";
                    string existingPrintdefName = "";
                    // Printdefs are matched by U_NameId rather than Code, and the stored name is
                    // read the same way as for layouts.
                    if (printdefNameId != "" && ObjectExist("U_NameId", printdefNameId, "", "", "", "", "", "", "PRNDEF"))
                    {
                        existsPrintdef = "Y";
                        string q1 = QueryUtils.FormatQuery("SELECT [Name] FROM [@TALLANIX_PRNDEF] Where [U_NameId] = '" + printdefNameId.Replace("'", "''")
                                    + "'");

                        DbDataReader recordset1 = B1Connector.GetB1Connector().ExecuteReader(q1);
                        using (recordset1)
                        {
                            if(recordset1.Read())
                            {
                                existingPrintdefName = recordset1["Name"].ToString();
                            }
                        }
                    }
                    // Adds the printdef row with the same layout as the layout grid, defaulting to
                    // "Add new".
                    grdImpP.DataTable.Rows.Add();
                    int i = grdImpP.DataTable.Rows.Count - 1;
                    grdImpP.SetValue("Code", i, printdefCode);
                    grdImpP.SetValue("Description",i, printdefName);
                    grdImpP.SetValue("Existing Printdef name", i, existingPrintdefName);
                    grdImpP.SetValue("Exists", i, existsPrintdef);
                    grdImpP.SetValue("Action", i, "Add new");


                }
                XmlNodeList TextList = impDoc.SelectNodes("/Export/Text/textentry");

                // The execute button is enabled only when the file holds at least one layout,
                // printdef or text entry.
                if (grdImpL.DataTable.Rows.Count > 0 || grdImpP.DataTable.Rows.Count > 0 || TextList.Count >0)

                    bExecute.Enabled = true;
            }
            catch (Exception ex)
            {
                // Any error while filling the grids is shown, and the grids keep the rows added so
                // far.
                MessageBox.Show(ex.Message, "Ok");
            }
            finally
            {
                frm.Freeze(false);
            }
        }
        #endregion Import

        /// <summary>
        /// Imports each form type node. A code listed in the install's illegal list is first moved
        /// to a generated code in FORMTYPE and in the PRNDEF, LAYOUT and PARAMFTYPE tables that
        /// reference it. The node's form type is then updated when it exists, or inserted with a
        /// new code when it does not. Errors on one node are swallowed, so the remaining nodes are
        /// still processed.
        /// </summary>
        public void ImportFormTypes(XmlNodeList nodes)
        {
            try
            {
                // Shared by every ObjectNewCode call in this method, including the renames and the
                // inserts.
                Hashtable objectList = new Hashtable();
                SetMsg("Import Formtypes...", false);
                foreach (XmlNode formtype in nodes)
                {
                    string UFormType;
                    try
                    {
                        UFormType = formtype.Attributes["U_FormType"].Value;
                        SetMsg("Formtype: " + UFormType, false);

                        // The list maps an existing code to a form type value. Only the first
                        // entry matching this node is remapped, because of the break.
                        foreach (string illLayoutCode in rensaFen.Install.MainClass.illegalFormtypesList.Keys)
                        {
                            string codetoCheck = (string)rensaFen.Install.MainClass.illegalFormtypesList[illLayoutCode];
                            if (codetoCheck == UFormType)
                            {
                                string newCode = ObjectNewCode("FORMTYPE", objectList);
                                string Q1 = QueryUtils.FormatQuery(@"UPDATE [@TALLANIX_FORMTYPE] SET [Code] = '" + newCode + "' WHERE [Code] = '" + illLayoutCode + "'");
                                Utils.SQL.ExecuteNonQuery(Q1);
                                Q1 = QueryUtils.FormatQuery(@"UPDATE [@TALLANIX_PRNDEF] SET [U_FormType] = '" + newCode + "' WHERE [U_FormType] = '" + illLayoutCode + "'");
                                Utils.SQL.ExecuteNonQuery(Q1);
                                Q1 = QueryUtils.FormatQuery(@"UPDATE [@TALLANIX_LAYOUT] SET [U_FormType] = '" + newCode + "' WHERE [U_FormType] = '" + illLayoutCode + "'");
                                Utils.SQL.ExecuteNonQuery(Q1);
                                Q1 = QueryUtils.FormatQuery("UPDATE  [@TALLANIX_PARAMFTYPE] SET U_FormType = '" + newCode + "' WHERE U_FormType = '" + illLayoutCode + "'");
                                Utils.SQL.ExecuteNonQuery(Q1);
                                break;
                            }
                        }
                        // Matched by the U_FormType value, not by Code.
                        if (ObjectExist("U_FormType", UFormType, "", "", "", "", "", "", "FORMTYPE"))
                        {
                            ObjectUpdate("U_FormType", UFormType, "", "", "", "", "", "", "FORMTYPE", formtype.Attributes, new string[] { "Name" });
                        }
                        else
                        {
                            UserTable UTable;
                            UTable = new UserTable("TALLANIX_FORMTYPE");
                            // generating new Code
                            string newCode = ObjectNewCode("FORMTYPE", objectList);
                            // The generated code is set before ObjectFillUserTable copies the
                            // node's attributes, which is given an array holding "Code".
                            UTable.addDataDML("Code", "'" + newCode + "'");

                            ObjectFillUserTable("FORMTYPE", UTable, formtype.Attributes, new string[] { "Code" });

                            // Writes the collected row, passing the namespace read from the import
                            // file.
                            UTable.addRowDML(nameSpace);


                        }


                    }
                    catch (Exception)
                    { }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error importing Formtypes : " + ex.Message, "Ok");
            }
        }
        /// <summary>
        /// Imports parameter nodes keyed by U_Key, inserting or updating PARAM rows, then links
        /// each parameter to its FormType children in PARAMFTYPE. Unlike ImportFormTypes, there is
        /// no per-node catch, so an exception stops the remaining parameters and is shown as a
        /// single message.
        /// </summary>
        public void ImportParams(XmlNodeList nodes)
        {
            try
            {
                Hashtable objectList = new Hashtable();
                SetMsg("Import Parameters...", false);
                foreach (XmlNode formparam in nodes)
                {

                    // A node without U_Key keeps the empty value and is skipped entirely.
                    string UKey = "";
                    try
                    {
                        UKey = formparam.Attributes["U_Key"].Value;
                    }
                    catch (Exception) { }

                    // Parameter
                    if (UKey != "")
                    {
                        SetMsg("Param: " + UKey, false);
                        string UItemId = "";
                        try
                        {
                            UItemId = formparam.Attributes["U_ItemId"].Value;
                        }
                        catch (Exception) { }
                        string UMatrixId = "";
                        try
                        {
                            UMatrixId = formparam.Attributes["U_MatrixId"].Value;
                        }
                        catch (Exception) { }
                        string UPType = "";
                        try
                        {
                            UPType = formparam.Attributes["U_PType"].Value;
                        }
                        catch (Exception) { }

                        // There is no break here, so every list entry whose value equals this key
                        // is remapped. The remap covers PARAM, the LAYOUTPARAM references and the
                        // PARAMFTYPE lines.
                        foreach (string illparamCode in rensaFen.Install.MainClass.illegalParameterList.Keys)
                        {
                            string codetoCheck = (string)rensaFen.Install.MainClass.illegalParameterList[illparamCode];
                            if (codetoCheck == UKey)
                            {
                                string newCode = ObjectNewCode("PARAM", objectList);

                                string Q1 = QueryUtils.FormatQuery("UPDATE [@TALLANIX_PARAM] SET [Code] = '" + newCode + "' WHERE [Code] = '" + illparamCode + "'");
                                Utils.SQL.ExecuteNonQuery(Q1);
                                Q1 = QueryUtils.FormatQuery("UPDATE  [@TALLANIX_LAYOUTPARAM] SET [U_ParamId] = '" + newCode + "' WHERE [U_ParamId] = '" + illparamCode + "'");
                                Utils.SQL.ExecuteNonQuery(Q1);
                                Q1 = QueryUtils.FormatQuery("UPDATE [@TALLANIX_PARAMFTYPE] SET [Code] = '" + newCode + "' WHERE [Code] = '" + illparamCode + "'");
                                Utils.SQL.ExecuteNonQuery(Q1);
                            }
                        }

                        // Existence uses all four of key, type, item and matrix id; a missing
                        // attribute takes part as an empty string.
                        if (ObjectExist("U_Key", UKey, "U_PType", UPType, "U_ItemId", UItemId, "U_MatrixId", UMatrixId, "PARAM"))
                        {

                            ObjectUpdate("U_Key", UKey, "U_PType", UPType, "U_ItemId", UItemId, "U_MatrixId", UMatrixId, "PARAM", formparam.Attributes, new string[] { "Name" });
                        }
                        else
                        {
                            UserTable UTable;
                            UTable = new UserTable("TALLANIX_PARAM");


                            // generating new Code
                            string newCode = ObjectNewCode("PARAM", objectList);
                            UTable.addDataDML("Code", "'" + newCode + "'");

                            ObjectFillUserTable("PARAM", UTable, formparam.Attributes, new string[] { "Code" });

                            UTable.addRowDML(nameSpace);
                        }


                        XmlNodeList paramforms = formparam.SelectNodes("FormType");
                        if (paramforms.Count > 0)
                        {
                            // The code is looked up by key, item id and matrix id only, leaving
                            // out U_PType. It is looked up after the insert above, so a newly
                            // added parameter is found.
                            string UCode = ObjectCode("U_Key", UKey, "U_ItemId", UItemId, "U_MatrixId", UMatrixId, "PARAM");
                            UserTable UpFTable;
                            UpFTable = new UserTable("TALLANIX_PARAMFTYPE");

                            // The next free line id is fetched once and incremented locally for
                            // each inserted child row. Example: if it returns 3, two new form
                            // types get LineId 3 and 4.
                            int UParamFTypeLineId = ObjectNextLineId("Code", UCode, "PARAMFTYPE", "U_FormType");

                            foreach (XmlNode paramform in paramforms)
                            {
                                string UFKey = paramform.Attributes["Key"].Value;
                                // The FormType child's Key is resolved to the stored FORMTYPE
                                // Code, which is what PARAMFTYPE references.
                                string UFType = ObjectCode("U_FormType", UFKey, "", "", "", "", "FORMTYPE");
                                // Skips form types already linked to this parameter, so running
                                // the same file again adds no duplicate lines.
                                if (!ObjectExist("Code", UCode, "U_FormType", UFType, "", "", "", "", "PARAMFTYPE"))
                                {

                                    UpFTable.addDataDML("Code", "'" + UCode + "'");
                                    UpFTable.addDataDML("LineId", UParamFTypeLineId.ToString());
                                    UParamFTypeLineId++;
                                    UpFTable.addDataDML("U_FormType", "'" + UFType + "'");
                                    // Writes the line as a child row of the TALLANIX_PARAM table.
                                    UpFTable.addChildRowDML("TALLANIX_PARAM");
                                }

                            }
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error importing Parameters : " + ex.Message, "Ok");
            }
        }
    }
}
