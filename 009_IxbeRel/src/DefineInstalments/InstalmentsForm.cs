using System;
using System.Collections.Generic;
using System.Globalization;

using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Language;
using SendKeys = System.Windows.Forms.SendKeys;

namespace DefineInstalments{
    /// <summary>
    /// Handles the installments form.
    /// </summary>
    class InstalmentsForm{
        private const string FORMTYPE = "COR_FIN_Installments";
        private const int FORMWIDTH = 400;
        private const int FORMHEIGHT = 270;

        private const int GRIDHEIGHT = 120;

        /// <summary>
        /// Last value of the instalment count the validate handler acted on, so it rebuilds the
        /// grid only when the text really changed.
        /// </summary>
        private string tmpInstallments = string.Empty;

        private Form _parentForm = null;
        private Form _b1Form = null;
        private Grid _grid = null;
        private TextEdit _txtNumInstalments = null;
        private TextEdit _txtTotalAmount = null;
        private TextEdit _txtTotalOpenAmount = null;

        private UserDatasource _udsTotalAmount = null;
        private UserDatasource _udsTotalOpenAmount = null;

        private DocumentInfo _docInfo = null;

        /// <summary>
        /// False while code itself writes the count field, so txtNumInstalmentsValidate ignores
        /// those writes and does not rebuild the grid a second time.
        /// </summary>
        private bool _numInstalmentsValidationEnabled = true;
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="parentForm">The parent form.</param>
        public InstalmentsForm(Form parentForm){
            if (parentForm == null){
                // A null parent is rejected here because placement, mode checks and cache keys all
                // read it later.
                throw new NullReferenceException("parentForm is null.");
            }
            _parentForm = parentForm;

            _b1Form = Form.CreateNewForm(FORMTYPE, UniqueStringGenerator.Next());
            _b1Form.Width = FORMWIDTH;
            _b1Form.Height = FORMHEIGHT;
            _b1Form.Value = LanguageManager.T("CSA", "Installments");

            // Centres the dialog over the parent. Example: parent Left 100 and Width 800, dialog
            // width 400, gives 100 + 400 - 200 = 300.
            _b1Form.Left = parentForm.Left + parentForm.Width / 2 - _b1Form.Width / 2;
            _b1Form.Top = parentForm.Top + parentForm.Height / 2 - _b1Form.Height / 2;

            _b1Form.BorderStyle = Form.FormBorderStyle.Sizable;

            _udsTotalAmount = UserDatasource.CreateNew(UniqueStringGenerator.Next());
            // Both totals sources are sum-typed and hold the figures shown under the Amount and
            // Open Amount columns.
            _udsTotalAmount.DataSourceType = UserDatasource.DataType.dt_SUM;
            _b1Form.AddUserDatasource(_udsTotalAmount);

            _udsTotalOpenAmount = UserDatasource.CreateNew(UniqueStringGenerator.Next());
            _udsTotalOpenAmount.DataSourceType = UserDatasource.DataType.dt_SUM;
            _b1Form.AddUserDatasource(_udsTotalOpenAmount);

            Label lbl = Label.CreateNew(UniqueStringGenerator.Next());
            lbl.SetPosition(5, 5);
            lbl.Width = GRIDHEIGHT;
            lbl.Value = LanguageManager.T("CSA", "Number of installments");
            _b1Form.AddItem(lbl);

            _txtNumInstalments = TextEdit.CreateNew(UniqueStringGenerator.Next());
            _txtNumInstalments.SetPosition(GRIDHEIGHT, 5);
            _txtNumInstalments.Height = 14;
            _b1Form.AddItem(_txtNumInstalments);
            _txtNumInstalments.AddHandler_Validate(null, txtNumInstalmentsValidate);

            _grid = Grid.CreateNew(UniqueStringGenerator.Next());
            _grid.DisplayDesc = true;
            _grid.SelectionMode = Grid.SelectionModes.Rows;
            _grid.SetPosition(5, 30);
            _grid.SetSize(380, 120);
            _b1Form.AddItem(_grid);
            // The before handler checks due date order, and the after handler recalculates amounts
            // once a percentage is accepted.
            _grid.AddHandler_Validate(gridValidateBefore, gridValidateAfter);

            Label lbl2 = Label.CreateNew(UniqueStringGenerator.Next());
            lbl2.SetPosition(125, 160);
            lbl2.Width = GRIDHEIGHT;
            lbl2.Value = LanguageManager.T("CSA", "Total");
            _b1Form.AddItem(lbl2);

            _txtTotalAmount = TextEdit.CreateNew(UniqueStringGenerator.Next());
            _txtTotalAmount.SetPosition(182, 160);
            _txtTotalAmount.SetSize(70, 14);
            _txtTotalAmount.RightJustified = true;
            _txtTotalAmount.Enabled = false;
            _txtTotalAmount.DataBind = DataBind.CreateNew(_udsTotalAmount.UniqueID);
            _txtTotalAmount.DataBind.DataBound = true;
            _b1Form.AddItem(_txtTotalAmount);

            _txtTotalOpenAmount = TextEdit.CreateNew(UniqueStringGenerator.Next());
            _txtTotalOpenAmount.SetPosition(295, 160);
            _txtTotalOpenAmount.SetSize(70, 14);
            _txtTotalOpenAmount.RightJustified = true;
            _txtTotalOpenAmount.Enabled = false;
            _txtTotalOpenAmount.DataBind = DataBind.CreateNew(_udsTotalOpenAmount.UniqueID);
            _txtTotalOpenAmount.DataBind.DataBound = true;
            _b1Form.AddItem(_txtTotalOpenAmount);

            Button btn = Button.CreateNew(UniqueStringGenerator.Next());
            btn.Value = LanguageManager.T("CSA", "OK");
            btn.Left = 5;
            btn.Top = 205;
            _b1Form.AddItem(btn);
            btn.AddHandler_Click(null, btnOKClicked);

            Button btn2 = Button.CreateNew(UniqueStringGenerator.Next());
            btn2.Value = LanguageManager.T("CSA", "Cancel");
            btn2.Left = 75;
            btn2.Top = 205;
            _b1Form.AddItem(btn2);
            btn2.AddHandler_Click(null, btnCancelClicked);
        }

        /// <summary>
        /// Handles validation of the grid and checks for plausibility of the user input.
        /// </summary>
        /// <param name="e">A <see cref="Validate"/> object.</param>
        private void gridValidateBefore(Validate e){
            // Due dates must rise strictly from row to row. An equal date counts as a violation.
            if (e.ColUID == "DueDate" && e.ItemChanged){
                try{
                    DateTime dateOfThisRow = _grid.GetValueAsDate("DueDate", e.Row);
                    DateTime dateOfPrevRow = DateTime.MinValue;
                    // Neighbours that are missing or unreadable default to MinValue and MaxValue,
                    // so they never block the current row.
                    DateTime dateOfNextRow = DateTime.MaxValue;
                    if (e.Row > 0){
                        try { dateOfPrevRow = _grid.GetValueAsDate("DueDate", e.Row - 1); }
                        catch { }
                    }
                    if (e.Row < _grid.Rows.Count - 1){
                        try { dateOfNextRow = _grid.GetValueAsDate("DueDate", e.Row + 1); }
                        catch { }
                    }
                    if (dateOfPrevRow >= dateOfThisRow){
                        // On a violation the cell is cleared, focus goes back one cell and an
                        // error is shown.
                        _grid.SetValue("DueDate", e.Row, string.Empty);
                        SendKeys.Send("+{TAB}");//Go back one cell.
                        StatusBar.WriteError(LanguageManager.T("CSA", "Due date must be after the previous due date!"));
                    }
                    else if (dateOfNextRow <= dateOfThisRow){
                        _grid.SetValue("DueDate", e.Row, string.Empty);
                        SendKeys.Send("+{TAB}");//Go back one cell.
                        StatusBar.WriteError(LanguageManager.T("CSA", "Due date must be before the next due date!"));
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Recalculates amounts on validation of percentage input.
        /// </summary>
        /// <param name="e">A <see cref="Validate"/> object.</param>
        private void gridValidateAfter(Validate e){
            if (e.ColUID == "Percent" && e.ItemChanged){
                recalculate();
            }
        }

        /// <summary>
        /// Handles "OK" button click. In addition, it performs validation and, if the parent form is in add mode,
        /// keeps the data in the cache until the document is saved; otherwise the data is saved straight to the database.
        /// </summary>
        /// <param name="e">A <see cref="Click"/> event.</param>
        private void btnOKClicked(Click e){
            string errMsg;
            try{
                errMsg = string.Empty;
                // Nothing is stored unless every date parses and the percentages add up to 100.
                if (validateForm(out errMsg)){
                    List<InstalmentDTO> dtos = getFormData();

                    // The parent's mode is read at OK time. An unsaved document keeps its rows in
                    // memory until the document gets a key.
                    if (_parentForm.Mode == Form.FormModes.Add){
                        saveToCache(dtos);
                    }
                    else{
                        saveToDB(dtos);
                    }

                    StatusBar.WriteSucess(LanguageManager.T("CSA", "Installments were successfully saved."));
                    // The dialog closes only after a successful save. On errors it stays open with
                    // the input intact.
                    _b1Form.Close();
                }
                else{
                    StatusBar.WriteError(errMsg);
                }
            }
            catch (Exception ex){
                errMsg = LanguageManager.T("CSA", "Failed to save installments!");
                // The exception is logged in full, but the user sees only the generic message.
                Debug.WriteMessage(String.Format("{0}\n{1}\n{2}", errMsg, ex.Message, ex.StackTrace), Debug.DebugLevel.ERROR);
                StatusBar.WriteError(errMsg);
            }
        }

        /// <summary>
        /// Handles the "Cancel" button click.
        /// </summary>
        /// <param name="e">A <see cref="Click"/> event.</param>
        private void btnCancelClicked(Click e){
            _b1Form.Close();
        }
        
        /// <summary>
        /// Handles the validation of the input value, when the user sets the number of installments.
        /// Resets the grid whenever the input changes; input that is not a number is cleared.
        /// </summary>
        /// <param name="e">A <see cref="Validate"/> event.</param>
        private void txtNumInstalmentsValidate(Validate e){
            // Acts only when the value differs from the last handled one and code is not currently
            // writing the field.
            if (tmpInstallments != _txtNumInstalments.Value && _numInstalmentsValidationEnabled){
                tmpInstallments = _txtNumInstalments.Value;
                int numInstalments = 0;
                string input = _txtNumInstalments.Value.Trim();
                if (input.Length > 0){
                    // Text that is not an integer leaves numInstalments at 0, so the grid below is
                    // rebuilt with no instalment count.
                    if (!int.TryParse(_txtNumInstalments.Value, out numInstalments)){
                        StatusBar.WriteError(LanguageManager.T("CSA", "Invalid input!"));
                        _txtNumInstalments.Value = string.Empty;
                    }
                }
                resetGrid(numInstalments);
            }
        }

        /// <summary>
        /// Loads the form.
        /// </summary>
        public void Load(){
            _b1Form.Load();

            // _docInfo must be set before loadData, because both the database query and
            // recalculate read it.
            _docInfo = DocumentInfo.GetByForm(_parentForm);

            //Important: The load data method comes last, since it needs the finished and loaded form in case the form's mode is Ok.
            loadData();
        }

        /// <summary>
        /// Loads the correct data into the grid.
        /// </summary>
        private void loadData(){
            try{
                _b1Form.Freeze(true);
                // Both paths below write the count field, so its handler is muted until the
                // finally block.
                _numInstalmentsValidationEnabled = false;

                //Add mode -> Load from cache.
                //In any other case, load from database.
                if (_parentForm.Mode == Form.FormModes.Add){
                    // The cache is keyed by the parent form's UID, so each open document window
                    // keeps its own rows.
                    if (InstalmentCache.Instance.ContainsIntalments(_parentForm.UniqueID)){
                        List<InstalmentDTO> dtos = InstalmentCache.Instance.GetInstalments(_parentForm.UniqueID);

                        _txtNumInstalments.Value = dtos.Count.ToString();
                        tmpInstallments = _txtNumInstalments.Value;

                        resetGrid(dtos.Count);

                        for (int i = 0; i < dtos.Count; i++){
                            _grid.DataTable.SetValue("LiqRelevant", i, "Y");
                            // Grid cells take strings. Dates go in as yyyyMMdd and decimals use
                            // the invariant culture, so the separator is always a dot.
                            _grid.DataTable.SetValue("DueDate", i, dtos[i].DueDate.ToString("yyyyMMdd"));
                            _grid.DataTable.SetValue("Percent", i, dtos[i].Percent.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                    else{
                        // With nothing cached, a new document starts with one empty instalment.
                        resetGrid(1);
                    }
                }
                else{
                    // Rows flagged as deleted are skipped, and rows are sorted by due date, then
                    // instalment ID. Quotes in ObjType are doubled so the literal stays intact.
                    // Amount and OpenAmount start at 0.0 and are filled by recalculate.
                    string query = String.Format("SELECT ISNULL(U_LiqRelevant,'Y') AS [LiqRelevant], U_DueDate AS [DueDate], U_Percent AS [Percent], 0.0 AS [Amount], 0.0 AS [OpenAmount] FROM [@COR_DOC6] WHERE U_ObjType = '{0}' AND U_DocEntry = {1} AND U_DeletedF = 'N' ORDER BY U_DueDate, U_InstlmntID", Convert.ToString((object)_docInfo.ObjType).Replace("'", "''"), _docInfo.DocEntry.ToString());
                    loadGrid(query);
                    // With no saved rows the count field is left empty rather than showing 0.
                    _txtNumInstalments.Value = _grid.DataTable.Rows.Count > 0 ? _grid.DataTable.Rows.Count.ToString() : string.Empty;
                    tmpInstallments = _txtNumInstalments.Value;
                }

                recalculate();
            }
            catch{
                throw;
            }
            finally{
                // Runs even when loading throws, so the handler is not left muted and the form not
                // left frozen.
                _numInstalmentsValidationEnabled = true;
                _b1Form.Freeze(false);
            }
        }

        /// <summary>
        /// Validates the form input.
        /// </summary>
        /// <param name="errMsg">If validate returns false, contains an error message.</param>
        /// <returns>True if succesfull, false if there's invalid input.</returns>
        private bool validateForm(out string errMsg){
            errMsg = string.Empty;
            decimal totalPercent = 0;

            for (int i = 0; i < _grid.DataTable.Rows.Count; i++){
                DateTime date;
                try{
                    date = _grid.GetValueAsDate("DueDate", i);
                }
                catch{
                    errMsg = LanguageManager.T("CSA", "Invalid date!");
                    return false;
                }

                decimal percent = _grid.GetValueAsDecimal("Percent", i);
                totalPercent += percent;
            }

            // With any rows present the sum must be exactly 100. For example, three rows of 33.33
            // give 99.99 and fail. An empty grid passes.
            if (_grid.DataTable.Rows.Count > 0 && totalPercent != 100){
                errMsg = LanguageManager.T("CSA", "Total percentage must be 100!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Recalculates the "Amount" column, based on the transaction total and the "Percent" column..
        /// </summary>
        private void recalculate(){
            try{
                _b1Form.Freeze(true);
                Dictionary<int, decimal> dict = new Dictionary<int, decimal>();

                decimal _totalAmount = 0;

                //Calculate "Amount" cells
                for (int i = 0; i < _grid.DataTable.Rows.Count; i++){
                    decimal percent = _grid.GetValueAsDecimal("Percent", i);
                    // Example: DocTotal 1000 and 25 percent give 250.
                    decimal amount = _docInfo.DocTotal * (percent / 100);
                    _totalAmount += amount;
                    _grid.DataTable.SetValue("Amount", i, amount.ToString(CultureInfo.InvariantCulture));
                    dict.Add(i, amount);
                }

                //Calculate "OpenAmount" cells
                decimal remainingAmount = _docInfo.DocTotal - _docInfo.PaidToDate;
                for (int i = _grid.DataTable.Rows.Count - 1; i >= 0; i--){
                    decimal currentAmount = dict[i];
                    // Each row receives at most its own amount. Once the remainder is used up,
                    // earlier rows get 0.
                    decimal paidAmount = remainingAmount >= currentAmount ? currentAmount : remainingAmount;
                    remainingAmount -= paidAmount;
                    _grid.DataTable.SetValue("OpenAmount", i, paidAmount.ToString(CultureInfo.InvariantCulture));
                }

                //Display totals.
                _txtTotalAmount.Value = _totalAmount.ToString(CultureInfo.InvariantCulture);
                // This total is taken from the document, not from the cells. It differs from their
                // sum when the percentages do not reach the full total.
                _txtTotalOpenAmount.Value = (_docInfo.DocTotal - _docInfo.PaidToDate).ToString(CultureInfo.InvariantCulture);
            }
            catch{
                throw;
            }
            finally{
                _b1Form.Freeze(false);
            }
        }

        /// <summary>
        /// Saves the input to the internal cache.
        /// </summary>
        /// <param name="dtos">The user's input.</param>
        private void saveToCache(List<InstalmentDTO> dtos){
            // Handlers are registered only on the first OK for this parent. Later OKs just replace
            // the cached list, so no handler runs twice.
            if (InstalmentCache.Instance.ContainsIntalments(_parentForm.UniqueID)){
                InstalmentCache.Instance.RemoveInstalments(_parentForm.UniqueID);
            }
            else{
                _parentForm.AddHandler_FormData(Form.FormDataType.Add, null, parentFormSaved);
                _parentForm.AddHandler_Close(Form.FormModes.Add, null, parentFormClosed);
            }
            InstalmentCache.Instance.AddInstalments(_parentForm.UniqueID, dtos);
        }

        /// <summary>
        /// Saves the input directly to the database.
        /// </summary>
        /// <param name="dtos">The user's input.</param>
        private void saveToDB(List<InstalmentDTO> dtos){
            // DeleteInstalments runs before any row is written, so the rows saved below are not
            // affected by it.
            InstalmentDTO.DeleteInstalments(_docInfo.ObjType, _docInfo.DocEntry, dtos.Count);
            foreach (InstalmentDTO dto in dtos){
                dto.Save();
            }
        }

        /// <summary>
        /// Handles the parent form's saving event, indicating that the document was saved to the database.
        /// Saves data from cache to the database.
        /// </summary>
        /// <param name="e">A <see cref="FormData"/> object.</param>
        private void parentFormSaved(FormData e){
            // A cached row got its DocEntry while the document had no key yet. Here every row is
            // given the key of the newly added document before it is written.
            int objKey = InstalmentUtils.ParseObjectKey(e.ObjectKey);
            if (InstalmentCache.Instance.ContainsIntalments(e.FormUID)){
                List<InstalmentDTO> dtos = InstalmentCache.Instance.GetInstalments(e.FormUID);
                foreach (InstalmentDTO dto in dtos){
                    dto.DocEntry = objKey;
                }
                saveToDB(dtos);
                // The cache entry is removed only after the write. If saveToDB throws, the entry
                // stays.
                InstalmentCache.Instance.RemoveInstalments(e.FormUID);
            }
        }

        /// <summary>
        /// Handles the parent form's closing event, indicating that the document was not saved to the database and 
        /// clears data from the cache, if any.
        /// </summary>
        /// <param name="e">A <see cref="FormClose"/> object.</param>
        private void parentFormClosed(FormClose e){
            if (InstalmentCache.Instance.ContainsIntalments(e.FormUID)){
                InstalmentCache.Instance.RemoveInstalments(e.FormUID);
            }
            // Removes every handler on the parent form, not only the two added in saveToCache.
            _parentForm.RemoveAllHandlers();
        }

        /// <summary>
        /// Generates a list of <see cref="InstalmentDTO"/> objects, based on the form's input.
        /// </summary>
        /// <returns>A list of <see cref="InstalmentDTO"/> objects.</returns>
        private List<InstalmentDTO> getFormData(){
            List<InstalmentDTO> dtos = new List<InstalmentDTO>();
            for (int i = 0; i < _grid.DataTable.Rows.Count; i++){
                string liqRelevant = _grid.GetValue("LiqRelevant", i);
                // May throw on an unreadable date, which is why btnOKClicked calls validateForm
                // first.
                DateTime dueDate = _grid.GetValueAsDate("DueDate", i);
                decimal percent = _grid.GetValueAsDecimal("Percent", i);

                InstalmentDTO dto = new InstalmentDTO();
                dto.DocEntry = _docInfo.DocEntry;
                dto.ObjType = _docInfo.ObjType;
                // The instalment ID is the zero-based row index, so it follows the grid's order.
                dto.InstlmntID = i;
                dto.LiqRelevant = liqRelevant;
                dto.DueDate = dueDate;
                dto.Percent = percent;

                dtos.Add(dto);
            }
            return dtos;
        }

        /// <summary>
        /// Resets the grid.
        /// </summary>
        /// <param name="numInstalments">The number of rows the grid should be set to.</param>
        private void resetGrid(int numInstalments){
            try{
                _numInstalmentsValidationEnabled = false;
                // A count of zero or less shows as an empty field.
                _txtNumInstalments.Value = numInstalments > 0 ? numInstalments.ToString() : string.Empty;
                tmpInstallments = _txtNumInstalments.Value;

                // TOP 0 returns no data. It only defines the columns and their types; GetDate()
                // makes DueDate a date column and 0.0 makes the others decimal.
                loadGrid("SELECT TOP 0 'Y' AS [LiqRelevant], GetDate() AS [DueDate], 0.0 AS [Percent], 0.0 AS [Amount], 0.0 AS [OpenAmount]");

                // Adds one row less than requested. Example: 3 instalments add 2 rows.
                _grid.DataTable.Rows.Add(numInstalments - 1);
                for (int i = 0; i < _grid.DataTable.Rows.Count; i++)
                    _grid.DataTable.SetValue("LiqRelevant", i, "Y");
            }
            catch{
                throw;
            }
            finally{
                _numInstalmentsValidationEnabled = true;
            }
        }

        /// <summary>
        /// Convenience method for loading a query into the grid and applying column specific formattings instantly.
        /// </summary>
        /// <param name="query">The query to load.</param>
        private void loadGrid(string query){
            try{
                _b1Form.Freeze(true);
                _grid.ExecuteQuery(query);
                _grid.Columns["LiqRelevant"].Value = LanguageManager.T("CSA", "Relev. for Liq.");
                _grid.Columns["LiqRelevant"].Type = GridColumn.Types.CheckBox;
                _grid.Columns["DueDate"].Value = LanguageManager.T("CSA", "Due Date");
                _grid.Columns["Percent"].Value = LanguageManager.T("CSA", "Percent");
                _grid.Columns["Percent"].RightJustified = true;
                _grid.Columns["Amount"].Value = LanguageManager.T("CSA", "Amount");
                _grid.Columns["Amount"].RightJustified = true;
                _grid.Columns["Amount"].Editable = false;
                _grid.Columns["OpenAmount"].Value = LanguageManager.T("CSA", "Open Amount");
                _grid.Columns["OpenAmount"].RightJustified = true;
                _grid.Columns["OpenAmount"].Editable = false;
            }
            catch{
                throw;
            }
            finally{
                _b1Form.Freeze(false);
            }
        }
    }
}
