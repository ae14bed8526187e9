/*
 * Shows a form for importing rows from an Excel sheet into a user-defined table (UDT) chosen from
 * a combo box. The class keeps one live instance in a static field. The constructor builds the
 * form, fills the combo box from OUTB and wires the handlers. Picking a table fills the grid with
 * that table's fields from CUFD. The browse button stores an .xls path. The import button reads
 * the first sheet over OLE DB and matches its header names to field aliases. It then adds each
 * Excel row to the table with SAPbobsCOM inside one transaction, optionally deleting the table's
 * rows first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SwissAddonFramework;
using SwissAddonFramework.Utils;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using System.Data;
using System.Data.OleDb;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;
using SAPbobsCOM;

namespace JalteTix.View
{
    /// <summary>
    /// The private constructor and the static field mean callers go through
    /// GetImportExcelToUDTForm, so only one form is open at a time.
    /// </summary>
    class ImportExcelToUDTForm
    {
        private Form ie2UDTForm;
        private Grid fieldUDTGrid;
        private ComboBox udtList;

        private Button xlsLoadBtn, importBtn;
        private Label udtLabel;

        private TextEdit pathTxt;

        private CheckBox rollBackOnErrorCheck;
        private Label rollBackOnErrorLabel;

        private CheckBox overwriteCheck;
        private Label overwriteLabel;

        /// <summary>
        /// Set by the constructor and cleared by the form's close handler or a failed ShowForm, so
        /// null means no form is open.
        /// </summary>
        private static ImportExcelToUDTForm staticForm;

        /// <summary>
        /// Returns the open form after making it visible again, or builds a new one; the
        /// constructor both shows it and stores it in staticForm.
        /// </summary>
        public static ImportExcelToUDTForm GetImportExcelToUDTForm()
        {
            if (staticForm == null)
            {
                return new ImportExcelToUDTForm();
            }
            else
            {
                staticForm.ie2UDTForm.Visible = true;
            }
            return staticForm;
        }

        private ImportExcelToUDTForm()
        {
            try
            {
                // Assigned before ShowForm so the instance is registered while the form is being
                // built.
                staticForm = this;
                if (!this.ShowForm())
                {
                    // The next call builds the form again.
                    staticForm = null;
                    return;
                }

                // Handlers are only attached once the form has been created and loaded. If this
                // call throws, the error is only logged and staticForm keeps pointing at this
                // instance.
                this.InitHandlers();
            }
            catch (System.Exception e)
            {
               ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Creates the items, adds them, loads the form and fills the combo box, in that order. It
        /// returns false after logging any exception so the constructor can discard the instance.
        /// </summary>
        private bool ShowForm()
        {
            try
            {
                this.InitForm();
                this.AddItems();
                this.ie2UDTForm.Load();
                // Checked is applied again once the form is loaded and the checkbox is bound to
                // its user datasource, so rollback starts switched on.
                this.rollBackOnErrorCheck.Checked = true;
                this.InitComboBox();
                return true;
            }
            catch (System.Exception e)
            {
                ModuleUtils.Log(e);
                return false;
            }
        }

        private void InitForm()
        {
            // A fresh suffix gives each created form its own UID, so a new instance never clashes
            // with an earlier one.
            String formUID = UniqueStringGenerator.Next();
            this.ie2UDTForm = Form.CreateNewForm("RENROLOR_CUSTOM_IX", "ImpForm_" + formUID);
            this.ie2UDTForm.Value = LanguageManager.T("EVVILIX", "Import Excel rows to UDT");
            this.ie2UDTForm.Width = 500;
            this.ie2UDTForm.Height = 550;
            this.ie2UDTForm.Top = 500;
            this.ie2UDTForm.Left = 500;

            // Label for UDT
            this.udtLabel = Label.CreateNew();
            this.udtLabel.UniqueID = "RENROLOR_CS_L1";
            this.udtLabel.Top = 5;
            this.udtLabel.Left = 5;
            this.udtLabel.Value = LanguageManager.T("EVVILIX", "Choose an UDT");
            this.udtLabel.Width = 90;

            // ComboBox for UDTs
            this.udtList = ComboBox.CreateNew();
            this.udtList.UniqueID = "RENROLOR_CS_CB1";
            this.udtList.Width = 250;
            // Each item's position is derived from the one before it, so resizing one label shifts
            // the items placed after it. Here 5 + 90 + 5 puts the combo box at left 100.
            this.udtList.Left = this.udtLabel.Left + this.udtLabel.Width + 5;
            this.udtList.Top = 5;

            //Label for rollback on error
            this.rollBackOnErrorLabel = Label.CreateNew();
            this.rollBackOnErrorLabel.UniqueID = "RENROLOR_CS_L2";
            // Rows are stacked using the previous row's Top plus Height plus a 5-pixel gap.
            this.rollBackOnErrorLabel.Top = this.udtLabel.Top + this.udtLabel.Height + 5;
            this.rollBackOnErrorLabel.Left = 5;
            this.rollBackOnErrorLabel.Value = LanguageManager.T("EVVILIX", "Rollback on error");
            this.rollBackOnErrorLabel.Width = 100;

            //Check for rollback on error
            this.rollBackOnErrorCheck = CheckBox.CreateNew();
            this.rollBackOnErrorCheck.UniqueID = "RENROLOR_CS_CK1";
            this.rollBackOnErrorCheck.Top = this.rollBackOnErrorLabel.Top;
            this.rollBackOnErrorCheck.Left = this.rollBackOnErrorLabel.Left + this.rollBackOnErrorLabel.Width + 5;
            // ValOn/ValOff are the strings stored in the bound short-text datasource when the box
            // is ticked or cleared.
            this.rollBackOnErrorCheck.ValOn = "Y";
            this.rollBackOnErrorCheck.ValOff = "N";
            this.rollBackOnErrorCheck.Checked = true;

            //Label for overwrite
            this.overwriteLabel = Label.CreateNew();
            this.overwriteLabel.UniqueID = "RENROLOR_CS_L3";
            this.overwriteLabel.Top = this.rollBackOnErrorLabel.Top + this.rollBackOnErrorLabel.Height + 5;
            this.overwriteLabel.Left = 5;
            this.overwriteLabel.Value = LanguageManager.T("EVVILIX", "Overwrite table");
            this.overwriteLabel.Width = 100;

            //Check for overwrite
            this.overwriteCheck = CheckBox.CreateNew();
            this.overwriteCheck.UniqueID = "RENROLOR_CS_CK2";
            this.overwriteCheck.Top = this.overwriteLabel.Top;
            this.overwriteCheck.Left = this.overwriteLabel.Left + this.overwriteLabel.Width + 5;
            this.overwriteCheck.ValOn = "Y";
            this.overwriteCheck.ValOff = "N";
            this.overwriteCheck.Checked = false;

            //Checks datasources
            UserDatasource datasource = UserDatasource.CreateNew("RENROLOR_CS_DS1");
            datasource.DataSourceType = UserDatasource.DataType.dt_SHORT_TEXT;
            this.ie2UDTForm.AddUserDatasource(datasource);

            DataBind bind = DataBind.CreateNew("RENROLOR_CS_DB1");
            bind.SetBind(true, "RENROLOR_CS_DS1");
            this.rollBackOnErrorCheck.DataBind = bind;

            UserDatasource datasource2 = UserDatasource.CreateNew("RENROLOR_CS_DS2");
            datasource2.DataSourceType = UserDatasource.DataType.dt_SHORT_TEXT;
            this.ie2UDTForm.AddUserDatasource(datasource2);

            DataBind bind2 = DataBind.CreateNew("RENROLOR_CS_DB2");
            bind2.SetBind(true, "RENROLOR_CS_DS2");
            this.overwriteCheck.DataBind = bind2;

            // Grid to display fields
            this.fieldUDTGrid = Grid.CreateNew();
            this.fieldUDTGrid.UniqueID = "RENROLOR_CS_G1";
            // The grid is sized from the form: 500 * 90 / 100 = 450 wide and 550 * 70 / 100 = 385
            // high.
            this.fieldUDTGrid.Width = this.ie2UDTForm.Width * 90 / 100;
            this.fieldUDTGrid.Height = this.ie2UDTForm.Height * 70 / 100;
            this.fieldUDTGrid.Top = this.overwriteLabel.Top + this.overwriteLabel.Height + 10;
            this.fieldUDTGrid.Left = 5;


            //Button to load the excel file
            this.xlsLoadBtn = Button.CreateNew("RENROLOR_CS_B1");
            // Placed below the grid from its height alone: 385 + 90 gives Top 475.
            this.xlsLoadBtn.Top = this.fieldUDTGrid.Height + 90;
            this.xlsLoadBtn.Left = 5;
            this.xlsLoadBtn.Value = LanguageManager.T("EVVILIX", "Browse .xls file");
            this.xlsLoadBtn.Width = 100;

            //Path Edit Text for the xls
            this.pathTxt = TextEdit.CreateNew("RENROLOR_CS_TE1");
            this.pathTxt.Top = this.xlsLoadBtn.Top;
            this.pathTxt.Left = this.xlsLoadBtn.Left + this.xlsLoadBtn.Width + 5;
            this.pathTxt.Width = 250;
            // Disabled so the path can only be filled through the browse dialog in LoadHandler.
            this.pathTxt.Enabled = false;

            // Button to do the importing
            this.importBtn = Button.CreateNew();
            this.importBtn.UniqueID = "RENROLOR_CS_B2";
            this.importBtn.Top = this.xlsLoadBtn.Top + this.xlsLoadBtn.Height + 5;
            // Right-aligns the import button with the end of the path box: its left is the box's
            // right edge minus the button's 100-pixel width.
            this.importBtn.Left = this.pathTxt.Left + this.pathTxt.Width - 100;
            this.importBtn.Value = LanguageManager.T("EVVILIX", "Import .xls file");
            this.importBtn.Width = 100;
        }

        private void InitComboBox()
        {
            // Lists tables whose names do not start with RENROLOR or SWA_, plus the two
            // RENROLOR_FIN tables named explicitly. Note that in LIKE the underscore in 'SWA_%'
            // matches any single character.
            String query = QueryUtils.FormatQuery(@"
                SELECT ISNULL([TableName],'') AS [TableName], [Descr]
                FROM OUTB
                WHERE (ISNULL([TableName],'') NOT LIKE 'RENROLOR%' AND ISNULL([TableName],'') NOT LIKE 'SWA_%') OR ISNULL([TableName],'') = 'RENROLOR_FIN_AcctClsPrp' OR ISNULL([TableName],'') = 'RENROLOR_FIN_AcctGrpPrp'");
            
            using (var reader = QueryUtils.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    // The table name is the combo value and later selects both the CUFD rows and
                    // the SAPbobsCOM UserTable. A NULL description falls back to the table name.
                    this.udtList.ValidValues.Add(reader.GetString(0), reader.IsDBNull(1)?reader.GetString(0): reader.GetString(1));
                }
            }

            // Makes the combo show the value, meaning the table name, rather than the description.
            this.udtList.DisplayDesc = false;
        }

        private void InitHandlers()
        {
            // Closing the form drops its handlers and clears staticForm, so the next call to
            // GetImportExcelToUDTForm builds a new form.
            this.ie2UDTForm.AddHandler_Close(Form.FormModes.All,
                    delegate(FormClose ev)
                    {
                        this.ie2UDTForm.RemoveAllHandlers();
                        staticForm = null;
                    });
            this.xlsLoadBtn.AddHandler_ItemPressed(Form.FormModes.All, LoadHandler);
            this.udtList.AddHandler_Select(Form.FormModes.All, null, SelectUDTHandler);
            this.importBtn.AddHandler_ItemPressed(Form.FormModes.All, null, this.ImportHandler);
        }

        #region Data

        /// <summary>
        /// Fills the grid with one row per field of the chosen table, in FieldID order.
        /// ImportHandler later reads its AliasID and TypeID columns.
        /// </summary>
        private void InitGrid(string tableID)
        {
            // CUFD stores UDT ids with a leading @, hence '@{0}'. Single quotes in the name are
            // doubled so the value stays inside the SQL string literal. The TypeID labels produced
            // here must match the case labels in ImportHandler's switch exactly. A type outside
            // these five gives NULL and that field is skipped on import.
            String query = QueryUtils.FormatQuery(String.Format(@"
                SELECT 
                    ISNULL([AliasID],'') AS [AliasID]
                    ,ISNULL([Descr],'') AS Description
                    ,CASE TypeID 
                        WHEN 'A' THEN 'Alphanumeric (nvarchar)'
                        WHEN 'N' THEN 'Numeric (int)'
                        WHEN 'D' THEN 'DateTime (datetime)'
                        WHEN 'B' THEN 'UnitAndTotals (numeric(19,6))'
                        WHEN 'M' THEN 'General (ntext)'
                    END AS 'TypeID'
                    FROM CUFD
                    WHERE ISNULL([TableID],'') = '@{0}'
                    ORDER BY FieldID"
                    , tableID.Replace("'", "''")));

            this.fieldUDTGrid.ExecuteQuery(query);
            
            // The grid is display-only. ImportHandler switches to row selection only to highlight
            // the matched fields.
            this.fieldUDTGrid.SelectionMode = Grid.SelectionModes.Disabled;
            this.fieldUDTGrid.Enabled = false;
        }
        #endregion

        private void AddItems()
        {
            // Items must be added to the form before Load in ShowForm shows them.
            this.ie2UDTForm.AddItem(this.udtList);
            this.ie2UDTForm.AddItem(this.udtLabel);
            this.ie2UDTForm.AddItem(this.rollBackOnErrorLabel);
            this.ie2UDTForm.AddItem(this.rollBackOnErrorCheck);
            this.ie2UDTForm.AddItem(this.overwriteLabel);
            this.ie2UDTForm.AddItem(this.overwriteCheck);
            this.ie2UDTForm.AddItem(this.fieldUDTGrid);
            this.ie2UDTForm.AddItem(this.xlsLoadBtn);
            this.ie2UDTForm.AddItem(this.pathTxt);
            this.ie2UDTForm.AddItem(this.importBtn);
        }

        #region Handlers

        private void LoadHandler(ItemPressed e)
        {
            DirectoryOpener opener = new DirectoryOpener();

            // The path is only replaced when the dialog returns one, so cancelling keeps the
            // previous choice.
            string path =  opener.OpenFile("Excel File|*.xls");

            if (!string.IsNullOrEmpty(path))
            {
                this.pathTxt.Value = path;
            }
        }

        /// <summary>
        /// Runs the whole import. Failures before the transaction (no file, OLE DB errors, an
        /// unselected table) reach the outer catch. Failures while adding rows reach the inner
        /// catch, which ends the transaction. The button is disabled throughout and re-enabled in
        /// finally, also after the early returns.
        /// </summary>
        private void ImportHandler(ItemPressed e)
        {
            try
            {
                this.importBtn.Enabled = false;

                // HDR=Yes makes the first sheet row the column names. IMEX=1 reads columns with
                // mixed data as text. The ACE 12.0 provider must be installed on the client.
                string connectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=@prm;Extended Properties='Excel 8.0;HDR=Yes;IMEX=1'";
                connectionString = connectionString.Replace("@prm", this.pathTxt.Value);

                using (OleDbConnection cn = new OleDbConnection(connectionString))
                {
                    cn.Open();

                    System.Data.DataTable dtSchema = cn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                    if (dtSchema == null)
                    {
                        StatusBar.WriteError(LanguageManager.T("EVVILIX", "Error reading the sheet name"));
                        return;
                    }

                    // Uses the first table the provider lists as the sheet to read. If the
                    // workbook lists none, Rows[0] throws and the outer catch reports the error.
                    string sheetName = dtSchema.Rows[0]["TABLE_NAME"].ToString();

                    StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "Reading Excel data structure from sheet " + sheetName));
                    string query = "SELECT * FROM ["+sheetName+"]";

                    System.Data.DataTable dtExcel = new System.Data.DataTable();
                    OleDbDataAdapter da = new OleDbDataAdapter(query, cn);
                    da.Fill(dtExcel);
                    cn.Close();

                    fieldUDTGrid.SelectionMode = Grid.SelectionModes.Rows;

                    Dictionary<string, string> colmns = new Dictionary<string, string>();

                    // Builds a map from Excel header to field type for every header equal to a
                    // field alias, highlighting each matched grid row. The comparison is exact, so
                    // a header 'Qty' does not match an alias 'QTY'. Headers with no matching field
                    // are ignored.
                    for (int c = 0; c < dtExcel.Columns.Count; c++)
                    {
                        string colName = dtExcel.Columns[c].Caption; //Excel column name

                        for (int r = 0; r < fieldUDTGrid.Rows.Count; r++)
                        {
                            if (fieldUDTGrid.DataTable.Columns["AliasID"].Cells[r].Value == colName)
                            {
                                colmns.Add(colName, fieldUDTGrid.DataTable.Columns["TypeID"].Cells[r].Value);
                                fieldUDTGrid.SelectedRows.Add(r);
                            }
                        }
                    }

                    // Nothing is written when no header matches, but the grid is left in
                    // row-selection mode here.
                    if (colmns.Count == 0)
                    {
                        MessageBox.Show(LanguageManager.T("EVVILIX", "No columns detected. Can't import anything."), "OK");
                        return;
                    }

                    MessageBox.Buttons result = MessageBox.Show(
                        LanguageManager.T("EVVILIX", "Columns detected. Do you want to import?")
                        , LanguageManager.T("EVVILIX", "Yes")
                        , LanguageManager.T("EVVILIX", "No")
                        , MessageBox.Buttons.Button1);

                    // Button2 is the second button passed in, "No".
                    if (result == MessageBox.Buttons.Button2)
                    {
                        fieldUDTGrid.SelectionMode = Grid.SelectionModes.Disabled;
                        return;
                    }

                    SAPbobsCOM.Company oCompany = (SAPbobsCOM.Company)B1Connector.GetB1Connector().Company;
                    // The UserTable object is reused for every row. Each row overwrites only the
                    // matched fields and Code/Name before Add.
                    SAPbobsCOM.UserTable oUDT = (SAPbobsCOM.UserTable)oCompany.UserTables.Item(this.udtList.Selected.Value);

                    int lineN = -1;



                    try
                    {
                        // The optional delete and every Add run in one transaction, so a rollback
                        // also undoes the delete.
                        oCompany.StartTransaction();
                        if (overwriteCheck.Checked)
                        {
                            // Doubling any ] keeps the table name inside the bracketed identifier
                            // [@name].
                            string deleteQuery = QueryUtils.FormatQuery(@"DELETE FROM [@" + (this.udtList.Selected.Value ?? "").Replace("]", "]]") + "]");
                            SAPbobsCOM.Recordset deleteSet = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                            deleteSet.DoQuery(deleteQuery);
                        }
                        for (int r = 0; r < dtExcel.Rows.Count; r++)
                        {



                            lineN = r;
                            foreach (KeyValuePair<string, string> col in colmns)
                            {
                                String colName = col.Key;
                                String colType = col.Value;

                                // Blank cells (DBNull) become 0 for numeric types and
                                // DateTime.MinValue for dates. Convert.ToInt32 rounds a fractional
                                // value to the nearest even integer, so 2.5 becomes 2 and 3.5
                                // becomes 4. A cell that cannot be converted throws and fails the
                                // row.
                                switch (colType)
                                {
                                    case "Alphanumeric (nvarchar)":
                                        oUDT.UserFields.Fields.Item("U_"+colName).Value = Convert.ToString(dtExcel.Rows[r][colName]);
                                        break;
                                    case "General (ntext)":
                                        oUDT.UserFields.Fields.Item("U_" + colName).Value = Convert.ToString(dtExcel.Rows[r][colName]);
                                        break;
                                    case "Numeric (int)":
                                        oUDT.UserFields.Fields.Item("U_" + colName).Value =
                                            dtExcel.Rows[r][colName].GetType() == typeof(DBNull)? 
                                            0 : Convert.ToInt32(dtExcel.Rows[r][colName]);
                                        break;

                                    case "UnitAndTotals (numeric(19,6))":
                                        oUDT.UserFields.Fields.Item("U_" + colName).Value =
                                            dtExcel.Rows[r][colName].GetType() == typeof(DBNull) ?
                                            0 : Convert.ToDouble(dtExcel.Rows[r][colName]);
                                        break;
                                    case "DateTime (datetime)":
                                        oUDT.UserFields.Fields.Item("U_" + colName).Value =
                                            dtExcel.Rows[r][colName].GetType() == typeof(DBNull) ?
                                            new DateTime() : Convert.ToDateTime(dtExcel.Rows[r][colName]);
                                        break;
                                    default:
                                        break;
                                }
                            }

                            SAPbobsCOM.Recordset recordSet = (Recordset)oCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                            // Picks the next Code as the highest Code cast to int, plus one,
                            // padded to eight digits. For example, a highest Code of 41 gives
                            // '00000042'. Every existing Code must parse as int or the query
                            // fails. The query runs again for each row, after the previous row's
                            // Add.
                            recordSet.DoQuery("SELECT RIGHT('00000000' + CAST(MAX(CAST(Code AS int))+1 AS nvarchar(8)), 8) FROM [@" + (this.udtList.Selected.Value ?? "").Replace("]", "]]") + "]");

                            string maxCode = Convert.ToString(recordSet.Fields.Item(0).Value);

                            // An empty table makes MAX NULL, so numbering starts at 00000001.
                            if (maxCode == "")
                            {
                                maxCode = "00000001";
                            }

                            if (maxCode == "99999999")
                            {
                                StatusBar.WriteError(LanguageManager.T("EVVILIX", "It is not possible to import more than 99999999 rows"));
                            }

                            // Name is given the same value as Code.
                            oUDT.Code = maxCode;
                            oUDT.Name = maxCode;
                            StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Importing line ") + (r + 1));

                            // Add returns 0 on success. Any other value shows the SDK's last error
                            // and throws, so the remaining rows are not attempted.
                            int rc = oUDT.Add();

                            if (rc != 0)
                            {
                                String error = B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                                MessageBox.Show(LanguageManager.T("EVVILIX", "Could not import all lines: ") +  Environment.NewLine + error , "OK");
                                throw new System.Exception(error);
                            }
                        }
                        // Commits only if the transaction is still open.
                        if (oCompany.InTransaction)
                        {
                            oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                        }

                        MessageBox.Show(LanguageManager.T("EVVILIX", "Import completed!"), "OK");
                        StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Import completed!"));

                    }
                    catch (Exception ex)
                    {
                        StatusBar.WriteError("Line " + (lineN + 1) + LanguageManager.T("EVVILIX", " - Import error, please check Excel file and debug log"));
                        ModuleUtils.Log(ex);
                        // On a failed row the work is rolled back when "Rollback on error" is
                        // ticked. Otherwise it is committed, keeping the rows added before the
                        // failure and any delete already run.
                        if (oCompany.InTransaction)
                        {
                            if (rollBackOnErrorCheck.Checked)
                            {
                                oCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                            }
                            else
                            {
                                oCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                            }
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "An error occurred importing the file"));
                // An empty path is the usual cause of an open failure, so a hint is added to the
                // generic error.
                if(this.pathTxt.Value == "")
                {
                    StatusBar.WriteError(LanguageManager.T("EVVILIX", "No file selected, please choose the Excel file to import"));
                }
                ModuleUtils.Log(ex);
            }
            finally
            {
                this.importBtn.Enabled = true;
            }

        }

        /// <summary>
        /// Reloads the field grid for each table picked. With no value selected, it shows an error
        /// and leaves the grid as it was.
        /// </summary>
        private void SelectUDTHandler(ComboSelected e)
        {
            if (this.udtList.Selected.Value == null)
            {
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "Please select a valid UDT"));
                return;
            }
            InitGrid(this.udtList.Selected.Value);
        }

        
        #endregion
    }
}
