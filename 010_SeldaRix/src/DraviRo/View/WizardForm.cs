/*
 * Drives a screen that runs a stored user query into a grid and turns the selected result rows
 * into journal entries or a journal voucher. The layout is read from an XML file and translated
 * before the form is built; the controls are then looked up by UID and wired to handlers. Pressing
 * the query button loads the chosen query; if its text has parameters, a ParameterForm collects
 * them and the query runs from its ParametersAdded callback, otherwise it runs at once. Running
 * records the result's column keys in gridColumns, which every grid value reader checks. CreateJE
 * reads each selected row by column name, passes the values to JournalEntryManager, validates,
 * asks before going on despite errors and then creates the documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Utils;
using System.Reflection;

namespace DraviRo.View
{
    class WizardForm
    {
        /// <summary>
        /// Keys stored in the object-type combo; CreateJEPressed compares the trimmed combo value
        /// with these to choose entry or voucher mode.
        /// </summary>
        const string JournalEntryVVKey = "JE";
        const string JournalVoucherVVKey = "JV";

        /// <summary>
        /// Layout file under the module's XML directory, read once in CreateForm.
        /// </summary>
        private string FormXmlPath
        {
            get { return System.IO.Path.Combine(SeldaRix.Global.Module.XmlPath, "BookingWizardForm.xml"); }
        }

        Form form = null;
        ComboBox cmbQuery = null;
        ComboBox cmbObjectType = null;
        Grid grid = null;
        Button btnExecQuery = null;
        Button btnClose = null;
        Button btnCreateJE = null;
        Label lblListColumn01 = null;
        Label lblListColumn02 = null;

        // the column names as they are returned from grid.DataTable.Columns.Keys
        List<string> gridColumns = new List<string>();
        /// <summary>
        /// Recognised import column names. They are shown to the user in the two labels after
        /// sorting, and CreateJE uses them to decide which grid columns get an auto-sort title
        /// click and which produce a warning.
        /// </summary>
        List<string> columnList = new List<string>()
                                {
                                    "Group",
                                    "Refdate",
                                    "Account",
                                    "CardCode",
                                    "Debit",
                                    "Credit",
                                    "Debit (FC)",
                                    "Credit (FC)",
                                    "FC",
                                    "ProfitCode",
                                    "Remark",
                                    "Ref1",
                                    "Ref2",
                                    "Ref3",
                                    "Project",
                                    "OcrCode2",
                                    "OcrCode3",
                                    "OcrCode4",
                                    "OcrCode5",
                                    "AutoStorno [Y/N]",
                                    "StornoDate",
                                    "Branch"
                                };

        /// <summary>
        /// Query text to run: set by PrepareQuery, replaced by the resolved text in
        /// paramForm_ParametersAdded, then passed to the grid by ExecuteQuery.
        /// </summary>
        string query = string.Empty;

        public WizardForm()
        {
            CreateForm();
        }

        public void Show()
        {
            form.Load();
            form.Visible = true;
        }

        private void CreateForm()
        {
            //Operation Translation...
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.Load(FormXmlPath);
            // Translation runs on the XML document itself, before the form is created from it.
            LanguageManager.TranslateXml("DraviRo", xmlDoc);
            // form creation
            form = Form.GetFormFromXML(xmlDoc.OuterXml, "RENROLOR_BKW_WIZ" + UniqueStringGenerator.Next());

            cmbQuery = ComboBox.GetFromUID(form, "C_QUERY");
            cmbObjectType = ComboBox.GetFromUID(form, "C_OBJTYPE");
            grid = Grid.GetFromUID(form, "G_RES");
            btnExecQuery = Button.GetFromUID(form, "B_QUERY");
            btnClose = Button.GetFromUID(form, "B_CLOSE");
            btnCreateJE = Button.GetFromUID(form, "B_CREATEJE");
            lblListColumn01 = Label.GetFromUID(form, "L_LST1");
            lblListColumn02 = Label.GetFromUID(form, "L_LST2");

            // Sorted alphabetically; the first twelve names go to the first label and the rest to
            // the second, so the first loop needs at least twelve entries. With the 22 listed
            // names the second label gets ten.
            columnList = columnList.OrderBy(o => o.ToString()).ToList();
            for (int colIdx = 0; colIdx <= 11; colIdx++)
                lblListColumn01.Value = lblListColumn01.Value + " " + columnList[colIdx] + ";";
            for (int colIdx = 12; colIdx < columnList.Count; colIdx++)
                lblListColumn02.Value = lblListColumn02.Value + " " + columnList[colIdx] + ";";

            RegisterHandlers();
            SetValidValues();
        }

        private void RegisterHandlers()
        {
            // On resize the grid columns are refitted; any error is swallowed and the finally
            // always unfreezes the form.
            form.AddHandler_Resize(ModeComponent.FormModes.All, null, e =>
            {
                try
                {
                    form.Freeze(true);
                    grid.AutoResizeColumns();
                }
                catch { }
                finally
                {
                    form.Freeze(false);
                }
            });

            cmbQuery.AddHandler_Select(ModeComponent.FormModes.All, null, QuerySelected);
            btnExecQuery.AddHandler_ItemPressed(ModeComponent.FormModes.All, ExecQueryPressed);
            btnCreateJE.AddHandler_ItemPressed(ModeComponent.FormModes.All, CreateJEPressed);
            btnClose.AddHandler_ItemPressed(ModeComponent.FormModes.All, CancelPressed);
            // Clicks extend or shrink the selection to whole groups, see GridClicked.
            grid.AddHandler_Click(ModeComponent.FormModes.All, null, GridClicked);
        }

        private void SetValidValues()
        {
            string objTypeJE = LanguageManager.T("DraviRo", "Create Journal Entries");
            string objTypeJV = LanguageManager.T("DraviRo", "Create Journal Voucher");
            cmbObjectType.ValidValues.Add(JournalEntryVVKey, objTypeJE);
            cmbObjectType.ValidValues.Add(JournalVoucherVVKey, objTypeJV);
            // Journal entry mode is the default selection.
            cmbObjectType.Value = JournalEntryVVKey;

            Dictionary<string, string> queries = Logic.UserQueries.GetUserQueries();
            // With no stored queries the combo stays empty and only a status bar error is shown.
            if (queries.Count > 0)
            {
                foreach (KeyValuePair<string, string> desc in queries)
                {
                    cmbQuery.ValidValues.Add(desc.Key, desc.Value);
                }
            }
            else
            {
                StatusBar.WriteError(LanguageManager.T("DraviRo", "No queries found"));
            }
        }

        private void ExecuteQuery()
        {
            // The query text runs directly into the grid's data table; gridColumns is then rebuilt
            // so ColumnExists matches the current result set.
            grid.ExecuteQuery(query);
            gridColumns.Clear();

            // Fill gridColumns with column Keys (names which are used internally, not the headers, see documentation for DataTable.Columns.Keys)
            var keys = grid.DataTable.Columns.GetEnumerator();
            while (keys.MoveNext())
            {
                gridColumns.Add(keys.Current.Key);
            }

            // Creating entries is enabled only after a result with rows, and the rows are then
            // preselected starting at row 0.
            if (grid.Rows.Count > 0)
            {
                btnCreateJE.Enabled = true;
                grid.SelectedRows.Add(0, grid.Rows.Count);
            }
            else
            {
                StatusBar.WriteError(LanguageManager.T("DraviRo", "The query returned no results"));
            }
        }

        private void PrepareQuery()
        {
            string queryCode = cmbQuery.Value;
            // An empty combo value stops here with a status message; nothing runs.
            if (string.IsNullOrEmpty(queryCode))
            {
                StatusBar.WriteError(LanguageManager.T("DraviRo", "Please select a query"));
            }
            else
            {
                query = Logic.UserQueries.GetUserQuery(queryCode);
                if (string.IsNullOrEmpty(query))
                {
                    StatusBar.WriteError(LanguageManager.T("DraviRo", "Invalid query"));
                }
                else
                {
                    var parser = new Logic.ParameterParser();
                    var parameters = parser.GetParameters(query);
                    // With parameters the query does not run here; it runs later from the
                    // ParameterForm callback after OK, and never if the user cancels.
                    if (parameters.Count > 0)
                    {
                        ParameterForm paramForm = new ParameterForm(form, parameters);
                        paramForm.ParametersAdded += new ParameterForm.ParametersAddedEvent(paramForm_ParametersAdded);
                        paramForm.Show();
                    }
                    else
                    {
                        ExecuteQuery();
                    }
                }
            }
        }

        /// <summary>
        /// createVoucher selects voucher mode. Rows are walked in grid order and only selected ones
        /// are read. The first row that fails stops the whole run before validation, with its
        /// 1-based number in the message: a bad date in row index 4 reports "Row 5: ...".
        /// </summary>
        private void CreateJE(bool createVoucher)
        {
            if (grid.SelectedRows.Count == 0)
            {
                StatusBar.WriteError(LanguageManager.T("DraviRo", "No rows selected"));
            }
            else
            {
                Logic.JournalEntryManager journal = new Logic.JournalEntryManager();

                // Grid columns whose key starts with U_ are read per row and passed along as extra
                // values.
                List<string> udfs = GetUDFColumns();

                for (int i = 0; i < grid.Rows.Count; i++)
                {
                    if (grid.Rows.IsSelected(i))
                    {
                        try
                        {
                            // get values
                            string group = GetGridValueAsString("Group", i);
                            DateTime refDate = GetGridValueAsDate("Refdate", i);
                            string account = GetGridValueAsString("Account", i);
                            // Optional columns fall back to empty text or zero when absent from
                            // the result.
                            string cardCode = string.Empty;
                            if (ColumnExists("CardCode"))
                            {
                                cardCode = GetGridValueAsString("CardCode", i);
                            }
                            double debit = 0;
                            if (ColumnExists("Debit")) debit = GetGridValueAsDouble("Debit", i);
                            double credit = 0;
                            if (ColumnExists("Credit")) credit = GetGridValueAsDouble("Credit", i);
                            double debitFC = 0;
                            if (ColumnExists("Debit (FC)")) debitFC = GetGridValueAsDouble("Debit (FC)", i);
                            double creditFC = 0;
                            if (ColumnExists("Credit (FC)")) creditFC = GetGridValueAsDouble("Credit (FC)", i);
                            string fc = string.Empty;
                            if(ColumnExists("FC")) fc = GetGridValueAsString("FC", i);

                            string profitCenter = string.Empty;
                            if (ColumnExists("ProfitCenter"))
                            {
                                profitCenter = GetGridValueAsString("ProfitCenter", i);
                            }

                            // ProfitCode is read after ProfitCenter, so when both columns exist
                            // the ProfitCode value wins.
                            if (ColumnExists("ProfitCode"))
                            {
                                profitCenter = GetGridValueAsString("ProfitCode", i);
                            }

                            string remark = string.Empty;
                            if (ColumnExists("Remark"))
                            {
                                remark = GetGridValueAsString("Remark", i);
                            }

                            string ref1 = string.Empty;
                            if (ColumnExists("Ref1"))
                            {
                                ref1 = GetGridValueAsString("Ref1", i);
                            }

                            string ref2 = string.Empty;
                            if (ColumnExists("Ref2"))
                            {
                                ref2 = GetGridValueAsString("Ref2", i);
                            }

                            string ref3 = string.Empty;
                            if (ColumnExists("Ref3"))
                            {
                                ref3 = GetGridValueAsString("Ref3", i);
                            }

                            string project = string.Empty;
                            if (ColumnExists("Project"))
                            {
                                project = GetGridValueAsString("Project", i);
                            }

                            string ocrCode2 = string.Empty;
                            if (ColumnExists("OcrCode2"))
                            {
                                ocrCode2 = GetGridValueAsString("OcrCode2", i);
                            }

                            string ocrCode3 = string.Empty;
                            if (ColumnExists("OcrCode3"))
                            {
                                ocrCode3 = GetGridValueAsString("OcrCode3", i);
                            }

                            string ocrCode4 = string.Empty;
                            if (ColumnExists("OcrCode4"))
                            {
                                ocrCode4 = GetGridValueAsString("OcrCode4", i);
                            }

                            string ocrCode5 = string.Empty;
                            if (ColumnExists("OcrCode5"))
                            {
                                ocrCode5 = GetGridValueAsString("OcrCode5", i);
                            }

                            string autoStorno = string.Empty;
                            if (ColumnExists("AutoStorno"))
                            {
                                autoStorno = GetGridValueAsString("AutoStorno", i);
                            }

                            DateTime? stornoDate = null;
                            // Stays null when the result has no StornoDate column.
                            if (ColumnExists("StornoDate")) stornoDate = GetGridValueAsDate("StornoDate", i); 

                            // At least one of Account or CardCode must be non-empty; CardCode is
                            // empty whenever its column is absent.
                            if (string.IsNullOrEmpty(account) && string.IsNullOrEmpty(cardCode))
                                throw new Exception("Either Account or CardCode must be set");

                            int? branch = null;
                            if (ColumnExists("Branch"))
                            {
                                // Null when the column is absent or its text is not an integer.
                                branch = GetGridValueAsInt("Branch", i);
                            }

                            Dictionary<string, object> udfValues = null;
                            if (udfs != null && udfs.Count > 0)
                            {
                                udfValues = GetUDFValues(udfs, i);
                            }

                            // The grid row index is passed along with the values.
                            journal.AddRow(i, group, refDate, account, cardCode,
                                            debit, credit, debitFC, creditFC, fc,
                                            profitCenter, remark, ref1, ref2, ref3,
                                            project, udfValues,ocrCode2,ocrCode3,ocrCode4,ocrCode5,autoStorno,stornoDate, branch);
                        }
                        catch (Exception e)
                        {
                            Debug.WriteMessage(e.ToString());
                            // The original exception is logged in full; the rethrown one carries
                            // only its message with the row number.
                            throw new Exception(string.Format("{0} {1}: {2}", LanguageManager.T("DraviRo", "Row"), (i + 1).ToString(), e.Message));
                        }
                    }
                }
                // Adds AutoStorno to the recognised names, so a grid column keyed exactly
                // AutoStorno counts as recognised in the loop below.
                columnList.Add("AutoStorno");
                // The underlying SAPbouiCOM grid is enumerated to visit every column by UID;
                // recognised columns get an auto-sort title click, the others a status bar
                // warning.
                SAPbouiCOM.Grid sapGrid = grid.GetSapObject<SAPbouiCOM.Grid>();
                var columns = sapGrid.Columns.GetEnumerator();
                while(columns.MoveNext()){
                    SAPbouiCOM.GridColumn col = (SAPbouiCOM.GridColumn)columns.Current;
                    if(columnList.Contains(col.UniqueID))
                        grid.Columns[col.UniqueID].ClickOnTitle(GridColumn.ClickTypes.AutoSort, GridColumn.Modifier.None);
                    else StatusBar.WriteWarning("Column " + col.UniqueID + " was not recognized as a valid import column.");
                }


                StatusBar.WriteWarning(LanguageManager.T("DraviRo", "Validation starts..."));
                // Validation runs only after every selected row has been added.
                var validationResult = journal.ValidateJERows();
                StatusBar.WriteWarning(LanguageManager.T("DraviRo", "Validation completed..."));

                if (!validationResult)
                {
                    StatusBar.WriteError(LanguageManager.T("DraviRo", "Validation failed. Please check the errors below or the debugLog for details"));

                    // Answering "No" (Button2) returns before anything is created; "Yes" goes on
                    // despite the errors.
                    if (MessageBox.Show(LanguageManager.T("DraviRo", "Validation errors have been detected. Do you want to try to create the JE anyway?") , "Yes", "No", MessageBox.Buttons.Button2) == MessageBox.Buttons.Button2)
                    {
                        return;
                    }
                }

                var jeCount = journal.CreateJournalEntries(createVoucher);

                // Voucher mode reports success without a count; entry mode shows the number
                // returned.
                string message = createVoucher ? LanguageManager.T("DraviRo", "Journal Voucher successfully created")
                                    : string.Format("{0}: {1}", LanguageManager.T("DraviRo", "Number of journal entries created")
                                    , jeCount.ToString());

                StatusBar.WriteSucess(message);
                // Stays disabled until a new query run returns rows.
                btnCreateJE.Enabled = false;
            }
        }

        private bool ColumnExists(string column)
        {
            // Checks the keys captured by the last ExecuteQuery, so it is false for every column
            // before a query has run.
            return gridColumns.Contains(column);
        }

        private int? GetGridValueAsInt(string column, int row)
        {
            if (!ColumnExists(column))
                throw new Exception(string.Format("No such column: {0}", column));

            int? retVal = null;
            int temp = -1;
            string strValue = GetGridValueAsString(column, row);
            // Text that is not an integer, such as "" or "3.5", gives null instead of throwing.
            if (int.TryParse(strValue, out temp))
            {
                retVal = temp;
            }
            return retVal;
        }

        private string GetGridValueAsString(string column, int row)
        {
            if (!ColumnExists(column))
                throw new Exception(string.Format("No such column: {0}", column));

            return grid.GetValue(column, row);
        }

        private double GetGridValueAsDouble(string column, int row)
        {
            if (!ColumnExists(column))
                throw new Exception(string.Format("No such column: {0}", column));

            // The grid's decimal value is converted to double for JournalEntryManager.
            return Convert.ToDouble(grid.GetValueAsDecimal(column, row));
        }

        private DateTime GetGridValueAsDate(string column, int row)
        {
            if (!ColumnExists(column))
                throw new Exception(string.Format("No such column: {0}", column));

            DateTime retVal = DateTime.MinValue;
            try
            {
                // The grid's date accessor is tried first; if it throws, the text is parsed as
                // eight digits in year, month, day order with the invariant culture, and any other
                // text fails with "Failed to parse date".
                retVal = grid.GetValueAsDate(column, row);
            }
            catch
            {
                string strValue = GetGridValueAsString(column, row);
                try
                {
                    retVal = DateTime.ParseExact(strValue, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
                }
                catch
                {
                    throw new Exception("Failed to parse date: " + strValue);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Values are typed by the data table column type: integer columns go through int.Parse, so
        /// empty or non-numeric text throws; rate columns become double, date columns DateTime, and
        /// all others stay text. A name listed twice is read once.
        /// </summary>
        private Dictionary<string, object> GetUDFValues(List<string> columns, int row)
        {
            Dictionary<string, object> retVal = new Dictionary<string, object>();

            foreach (string c in columns)
            {
                if (!retVal.ContainsKey(c))
                {
                    object val = null;
                    switch (grid.DataTable.Columns[c].Type)
                    {
                        case DataColumn.DataColumnTypes.dct_Integer:  // integer
                            val = int.Parse(GetGridValueAsString(c, row));
                            break;

                        case DataColumn.DataColumnTypes.dct_Rate:     // floats
                            val = GetGridValueAsDouble(c, row);
                            break;

                        case DataColumn.DataColumnTypes.dct_Date:     // date
                            val = GetGridValueAsDate(c, row);
                            break;

                        default:
                            val = GetGridValueAsString(c, row);
                            break;
                    }
                    retVal.Add(c, val);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Copies the grid column keys into an array and keeps those starting with U_, compared
        /// after upper-casing, so u_note also matches.
        /// </summary>
        private List<string> GetUDFColumns()
        {
            List<string> columns = new List<string>();

            string[] keys = new string[grid.Columns.Count];
            grid.Columns.Keys.CopyTo(keys, 0);

            foreach (string key in keys)
            {
                if (key.ToUpper().StartsWith("U_"))
                {
                    columns.Add(key);
                }
            }
            return columns;
        }
        #region event handlers

        void paramForm_ParametersAdded(Dictionary<string, string> parameters)
        {
            try
            {
                form.Freeze(true);
                Logic.ParameterParser parser = new Logic.ParameterParser();
                // The stored query is replaced by its resolved text; PrepareQuery reloads the
                // original the next time it runs.
                query = parser.ResolveParameters(parameters, query);
                ExecuteQuery();
            }
            catch (Exception e)
            {
                // Errors are logged in full, but the user sees only a generic message.
                Debug.WriteMessage(e.ToString());
                StatusBar.WriteError(LanguageManager.T("DraviRo", "An error occured while executing the query"));
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Makes selection follow the Group column: every row sharing a group with a selected row
        /// ends up selected and all others deselected. The clicked row's group is kept only when
        /// the grid reports that row as selected, and its other rows are not consulted. Example:
        /// groups A, A, B with all rows selected; if row 0 is reported deselected, A is dropped and
        /// only row 2 stays selected.
        /// </summary>
        private void GridClicked(Click e)
        {
            // Clicks outside the data rows, such as on a column title, report a negative row and
            // are ignored.
            if (e.Row < 0) return;
            bool sel = grid.Rows.IsSelected(e.Row);
            string group = grid.GetValue("Group", e.Row);
            List<string> groups = new List<string>();
            if (sel)
            {
                groups.Add(group);
            }

            //get all groups that are currently selected
            for (int g = 0; g < grid.Rows.Count; g++)
            {
                string gr = grid.GetValue("Group", g);
                if (gr != group)
                {
                    if (grid.Rows.IsSelected(g))
                    {
                        groups.Add(gr);
                    }
                }
            }

            // loop through all rows and select those that belong to the group just selected (or the selected groups)
            // deselect the others
            for (int g = 0; g < grid.Rows.Count; g++)
            {
                string gr = grid.GetValue("Group", g);
                if (groups.Contains(gr))
                {
                    grid.SelectedRows.Add(g);
                }
                else
                {
                    grid.SelectedRows.Remove(g);
                }
            }
        }

        private void QuerySelected(ComboSelected e)
        {
            // Changing the query disables creation until a new run returns rows.
            btnCreateJE.Enabled = false;
        }

        private void ExecQueryPressed(ItemPressed e)
        {
            try
            {
                form.Freeze(true);
                PrepareQuery();
            }
            catch (Exception exc)
            {
                Debug.WriteMessage(exc.ToString());
                StatusBar.WriteError(LanguageManager.T("DraviRo", "An error occured while executing the query"));
            }
            finally
            {
                form.Freeze(false);
            }
        }

        private void CreateJEPressed(ItemPressed e)
        {
            try
            {
                form.Freeze(true);
                // Trimmed before comparing; a value matching neither key does nothing.
                var objType = cmbObjectType.Value.Trim();
                if (objType == JournalEntryVVKey)
                {
                    CreateJE(false);
                }
                else if (objType == JournalVoucherVVKey)
                {
                    CreateJE(true);
                }
            }
            catch (Exception exc)
            {
                Debug.WriteMessage(exc.ToString());
                StatusBar.WriteError(string.Format("{0}: {1}", LanguageManager.T("DraviRo", "An error occured while creating Journal Entries"), exc.Message));
            }
            finally
            {
                form.Freeze(false);
            }
        }

        private void CancelPressed(ItemPressed e)
        {
            form.Close();
        }
        #endregion
    }
}
