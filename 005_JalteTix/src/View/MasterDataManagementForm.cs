/*
 * Builds an SAP Business One form from an XML layout. On it a user picks a master data type and a
 * query source, sets up field changes on per-type tabs, saves the configuration, and then runs a
 * batch update whose per-row outcomes fill a result grid. The constructor builds the form, fills
 * the combo boxes and registers every handler once; Show later loads the form and resets it to the
 * first tab. The formData object is the shared state that most handlers read, giving the query
 * source, query id or text, object type and key. Folder clicks pass through one handler in two
 * phases: the first guards the move and sets the pane level, and the second refreshes the controls
 * of the newly shown tab. Saving is gated by FormValidate, and execution is refused unless the
 * form is in OK mode, which it reaches after a load.
 */
using System;
using System.Collections.Generic;

using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling;
using ItemEvents = SwissAddonFramework.UI.EventHandling.ItemEvents;
using MenuEvents = SwissAddonFramework.UI.EventHandling.MenuEvents;
using SwissAddonFramework.Messaging;

namespace JalteTix.View
{
    /// <summary>
    /// Implements the master data management form.
    /// </summary>
    public class MasterDataManagementForm : ICustomizeForm
    {

        #region Variables

        /// <summary>
        /// Full permission value.
        /// </summary>
        private const string FullPermission = "111111111111111";

        /// <summary>
        /// Yes value.
        /// </summary>
        private const string YesValue = "Y";

        /// <summary>
        /// No value.
        /// </summary>
        private const string NoValue = "N";

        /// <summary>
        /// Find menu UID.
        /// </summary>
        private const string FindMenuUID = "1281";

        /// <summary>
        /// Add menu UID.
        /// </summary>
        private const string AddMenuUID = "1282";

        /// <summary>
        /// Add. Row menu UID.
        /// </summary>
        private const string AddRowMenuUID = "1292";

        /// <summary>
        /// Delete row menu UID.
        /// </summary>
        private const string DeleteRowMenuUID = "1293";

        /// <summary>
        /// Query tab pane level.
        /// </summary>
        private const int PaneLevelQuery = 100;

        /// <summary>
        /// Action tab pane level.
        /// </summary>
        private const int PaneLevelAction = 200;

        /// <summary>
        /// Result tab pane level.
        /// </summary>
        private const int PaneLevelResult = 300;

        /// <summary>
        /// Scheduling tab pane level.
        /// </summary>
        private const int PaneLevelScheduling = 400;

        /// <summary>
        /// BP Query tab pane level.
        /// </summary>
        private const int PaneLevelBPQuery = 201;

        /// <summary>
        /// BP Payment terms tab pane level.
        /// </summary>
        private const int PaneLevelBPPaymentTerms = 202;

        /// <summary>
        /// BP Accounting tab pane level.
        /// </summary>
        private const int PaneLevelBPAccounting = 203;

        /// <summary>
        /// BP Properties tab pane level.
        /// </summary>
        private const int PaneLevelBPProperties = 204;

        /// <summary>
        /// BP UDFs tab pane level.
        /// </summary>
        private const int PaneLevelBPUDFs = 205;

        /// <summary>
        /// BP Advanced tab pane level.
        /// </summary>
        private const int PaneLevelBPAdvanced = 206;

        /// <summary>
        /// Form wrapper.
        /// </summary>
        private Form form;

        /// <summary>
        /// Form data layer.
        /// </summary>
        private MasterDataManagementFormData formData;

        /// <summary>
        /// Form validator.
        /// </summary>
        private FormValidation.FormValidator validator;

        /// <summary>
        /// Execution result grid.
        /// </summary>
        private Grid executionResultGrid;

        /// <summary>
        /// Query source changed flag.
        /// </summary>
        private bool querySourceChanged;

        /// <summary>
        /// Form XML path.
        /// </summary>
        private readonly string FormXmlPath = Logic.Constants.XMLPATH + @"MasterDataManagementForm.xml";

        /// <summary>
        /// The permission per row.
        /// </summary>
        private string permission = FullPermission;

        /// <summary>
        /// The UID of the matrix the menu action was right clicked in.
        /// </summary>
        private string rightClickMatrixUID = string.Empty;

        /// <summary>
        /// The row which was right clicked in.
        /// </summary>
        private int rightClickRow = -1;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public MasterDataManagementForm()
        {
            // All setup runs here, once per instance: building the form, creating formData and the
            // validator, registering handlers and filling combo boxes. Show relies on every one of
            // these already existing.
            CreateForm();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the form.
        /// </summary>
        public void Show()
        {
            // Freezing holds back redraws while ResetForm changes several controls. The finally
            // block unfreezes even when Load or ResetForm throws, so the form is not left frozen.
            try
            {
                form.Load();
                form.Freeze(true);
                ResetForm();
            }
            catch (Exception ex)
            {
                // With a debugger attached, execution stops here before the exception goes to
                // HandleException, which only logs it; the user gets no message from this path.
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the form.
        /// </summary>
        /// <exception caption="CreateForm Error" cref="Exception">Thrown if form creation fails.</exception>
        private void CreateForm()
        {
            // form
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // The layout is read from a fixed file under Logic.Constants.XMLPATH and translated by
            // the language manager before it becomes a form, so the labels are translated once for
            // each instance.
            doc.Load(FormXmlPath);
            SwissAddonFramework.Language.LanguageManager.TranslateXml("EVVILIX", doc);
            string xml = doc.OuterXml;
            // A fresh suffix from UniqueStringGenerator is added to the fixed prefix, giving each
            // instance its own form UID.
            string uid = "RENROLOR_CUSTOM_MDM" + SwissAddonFramework.Utils.UniqueStringGenerator.Next();
            form = Form.GetFormFromXML(xml, uid);

            // grids
            executionResultGrid = Grid.GetFromUID(form, "G_ERES");
            Grid.GetFromUID(form, "G_BPPROP").AutoResizeColumns();
            Grid.GetFromUID(form, "G_ITPROP").AutoResizeColumns();

            // data manager
            this.formData = new MasterDataManagementFormData(form);

            // validator
            validator = new FormValidation.FormValidator(form);
            // These switches set how FormValidate's failed checks are presented: through a message
            // box, label highlighting and focus.
            validator.ShowErrorsInMessageBox = true;
            validator.HighlightLabels = true;
            validator.SetFocusOnControl = true;

            // register handlers
            RegisterHandlers();

            // CreateForm has no try block, so a failing lookup or employee query inside
            // SetValidValues propagates out of the constructor. The mode is set to Add only after
            // every list is filled.
            SetValidValues();

            // set mode
            form.Mode = ModeComponent.FormModes.Add;
        }

        /// <summary>
        /// Resets the form.
        /// </summary>
        private void ResetForm()
        {
            // Resetting sets QuerySource to "-1", puts focus on T_NAME, selects the query folder
            // and sets pane level 100, then lets formData.ResetFormData clear the remaining data.
            // Show and DataMenuClickedAfter both use this to return to the first tab.
            formData.QuerySource = "-1";
            form.ActiveItem = "T_NAME";
            Folder.GetFromUID(form, "F_QUERY").Select();
            form.PaneLevel = PaneLevelQuery;
            formData.ResetFormData();
        }

        /// <summary>
        /// Gets the selected user query/direct query.
        /// </summary>
        /// <returns>The selected query.</returns>
        private string GetQuery()
        {
            // The result stays empty unless the source is "U" with a user query that resolves, or
            // "T". Callers treat an empty string as "no query".
            string query = string.Empty;

            if (formData.QuerySource == "U")
            {
                if (!string.IsNullOrEmpty(formData.QueryId))
                {
                    Logic.UserQuery existingUserQuery = null;
                    // The id must split into exactly two parts on '_'. Any other shape leaves
                    // existingUserQuery null, so an empty query is returned. A part that is not
                    // numeric makes Convert.ToInt32 throw a FormatException, which reaches the
                    // caller's catch block.
                    string[] idParts = formData.QueryId.Split('_');
                    if (idParts.Length == 2)
                    {
                        int internalKey = Convert.ToInt32(idParts[0]);
                        int categoryId = Convert.ToInt32(idParts[1]);
                        // Both numbers come from the combo key built in SetValidValues, so a
                        // selected entry maps back to the user query it was built from.
                        existingUserQuery = Logic.UserQuery.Get(internalKey, categoryId);
                    }

                    if (existingUserQuery != null)
                    {
                        query = existingUserQuery.QueryText;
                    }
                }
            }
            else if (formData.QuerySource == "T")
            {
                // Free text from the query editor is returned unchanged. Its syntax is not checked
                // here; PreviewQueryResult and PopulateKeyColumnComboBox find errors only when
                // they run or parse it.
                query = formData.QueryText;
            }

            return query;
        }

        /// <summary>
        /// Previews the query result.
        /// </summary>
        private void PreviewQueryResult()
        {
            // An empty query stands for an unset source, an unresolved user query or blank editor
            // text. Each of these gets the same status bar message, and the preview grid is left
            // untouched.
            string query = GetQuery();
            if (string.IsNullOrEmpty(query))
            {
                StatusBar.WriteError(ModuleUtils.Translate("Please select a query"));
                return;
            }

            Grid queryResultGrid = Grid.GetFromUID(form, "G_PRES");
            try
            {
                // Any exception from running the query is reported only as "Invalid syntax" and is
                // not logged. The method then returns before the grid is disabled and resized.
                queryResultGrid.ExecuteQuery(query);
            }
            catch
            {
                StatusBar.WriteError(ModuleUtils.Translate("Invalid syntax"));
                return;
            }

            // After a successful run, the preview grid is disabled and its columns are sized to
            // the returned data.
            queryResultGrid.Enabled = false;
            queryResultGrid.AutoResizeColumns();
        }

        /// <summary>
        /// Registers the form handlers.
        /// </summary>
        private void RegisterHandlers()
        {
            // The same pair of handlers is registered for the Find, Add and "1283" menu items. The
            // before handler does nothing; the after handler resets the form and returns it to the
            // query tab.
            MenuItem.GetFromUID(FindMenuUID).AddHandler_Click(DataMenuClickedBefore, DataMenuClickedAfter);
            MenuItem.GetFromUID(AddMenuUID).AddHandler_Click(DataMenuClickedBefore, DataMenuClickedAfter);
            MenuItem.GetFromUID("1283").AddHandler_Click(DataMenuClickedBefore, DataMenuClickedAfter);

            // Every top-level, business partner and item folder shares FolderClicked for both
            // phases in all modes. FolderClicked tells the folders apart by their ValOn pane
            // level, and the phases by ActionSuccess.
            Folder.GetFromUID(form, "F_QUERY").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_ACTION").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_RESULT").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_SCHED").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);

            Folder.GetFromUID(form, "F_BP1").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_BP2").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_BP3").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_BP4").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_BP5").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_BP6").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);

            Folder.GetFromUID(form, "F_IT1").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_IT2").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_IT3").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_IT4").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_IT5").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_IT6").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);
            Folder.GetFromUID(form, "F_IT7").AddHandler_Click(ModeComponent.FormModes.All, FolderClicked, FolderClicked);

            // Load has only an after handler. Add and Update share FormValidate as the before
            // handler, which can cancel the save. Delete asks for confirmation in its before
            // handler.
            form.AddHandler_FormData(Form.FormDataType.Load, null, FormDataLoaded);
            form.AddHandler_FormData(Form.FormDataType.Add, FormValidate, FormUpdated);
            form.AddHandler_FormData(Form.FormDataType.Update, FormValidate, FormUpdated);
            form.AddHandler_FormData(Form.FormDataType.Delete, FormDataDelete, FormDataDeleted);

            // The option button handlers are passed as the second argument with null as the first,
            // so EnableDisableQuerySource runs only after the press. Exceptions are logged and not
            // rethrown.
            OptionButton.GetFromUID(form, "O_USRQUERY").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, e =>
            {
                try
                {
                    EnableDisableQuerySource();
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            });

            OptionButton.GetFromUID(form, "O_QEDITOR").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, e =>
            {
                try
                {
                    EnableDisableQuerySource();
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            });

            Button.GetFromUID(form, "B_PREVIEW").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, e =>
            {
                try
                {
                    // Preview runs only after the button press has been handled, and every failure
                    // inside it is logged.
                    PreviewQueryResult();
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            });

            // prevent executing an unsaved configuration
            Button.GetFromUID(form, "B_EXEC").AddHandler_ItemPressed(ModeComponent.FormModes.All, e =>
            {
                try
                {
                    // This single-handler registration cancels the press in every mode except OK.
                    // A new or edited configuration is therefore not executed, since Execute loads
                    // the configuration by its saved key and not from the values on screen.
                    if (form.Mode != ModeComponent.FormModes.OK)
                    {
                        StatusBar.WriteError(ModuleUtils.Translate("Please save the configuration first"));
                        e.ExecuteSAPAction = false;
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            });

            // A second registration for the same button runs Execute after the press. Errors from
            // the batch are written to the status bar and also logged.
            Button.GetFromUID(form, "B_EXEC").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, e =>
            {
                try
                {
                    Execute();
                }
                catch (Exception ex)
                {
                    StatusBar.WriteError(ex.Message);
                    HandleException(ex);
                }
            });

            Grid.GetFromUID(form, "G_ERES").AddHandler_LinkPressed(ModeComponent.FormModes.All, e =>
            {
                try
                {
                    // The key is read from the KEY column of the clicked row. Only for object type
                    // "4" does the handler open the form for that key and suppress the default
                    // link action; other types keep the default behaviour.
                    string key = Grid.GetFromUID(form, "G_ERES").GetValue("KEY", e.Row);
                    if (formData.ObjectType == "4")
                    {
                        Form.OpenFormByKey("4", key);
                        e.ExecuteSAPAction = false;
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            });

            ComboBox.GetFromUID(form, "C_REC").AddHandler_Select(ModeComponent.FormModes.All, null, e =>
            {
                try
                {
                    // Changing the recurrence type re-enables and clears the day, week day and
                    // month combos to match the new type.
                    SetSchedulingTab();
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            });
        }

        /// <summary>
        /// Executes the mass update.
        /// </summary>
        private void Execute()
        {
            // The grid is emptied before each run, so it only shows rows from the current
            // execution.
            executionResultGrid.DataTable.Rows.Clear();

            // The configuration is fetched by formData.ObjectKey. The factory then chooses the
            // updater class that matches that configuration.
            var batchUpdaterConfig = Logic.MasterDataManagement.MasterDataManagementConfig.Get(formData.ObjectKey);
            var batchUpdater = Logic.MasterDataManagement.BatchUpdaterFactory.CreateBatchUpdater(batchUpdaterConfig);
            // The handler must be attached before ProcessBatch starts. Because a new updater
            // object is created for each run, RowProcessed is attached only once to each object.
            batchUpdater.RowProcessed += RowProcessed;
            batchUpdater.ProcessBatch();
        }

        /// <summary>
        /// Called for every processed row.
        /// </summary>
        /// <param name="result">Row result.</param>
        private void RowProcessed(Logic.MasterDataManagement.BatchUpdaterBase.RowResult result)
        {
            try
            {
                // The form is frozen and unfrozen for each row. The finally block unfreezes even
                // when adding a row or setting a value throws.
                form.Freeze(true);
                executionResultGrid.DataTable.Rows.Add();

                // The new row is always the last one. For example, after the third row is added
                // Count is 3, so values go to index 2.
                int currentRow = executionResultGrid.DataTable.Rows.Count - 1;
                executionResultGrid.DataTable.SetValue("KEY", currentRow, result.Key);
                // RES gets the OK constant on success and the translated "Error" text otherwise.
                // ERR is set only for failed rows and stays as added for successful ones.
                executionResultGrid.DataTable.SetValue("RES", currentRow, result.Success ? Logic.Constants.OK : ModuleUtils.Translate("Error"));
                if (!result.Success)
                {
                    executionResultGrid.DataTable.SetValue("ERR", currentRow, result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Enables/Disables the query source controls.
        /// </summary>
        private void EnableDisableQuerySource()
        {
            var userQueryComboBox = ComboBox.GetFromUID(form, "C_QUERYID");
            var queryTextField = ExtendedTextEdit.GetFromUID(form, "X_QUERYTXT");

            // reset other source
            if (formData.QuerySource != "U")
            {
                // The value of each source that is not selected is cleared. If QuerySource is
                // neither "U" nor "T", both controls are cleared.
                userQueryComboBox.Value = string.Empty;
            }

            if (formData.QuerySource != "T")
            {
                queryTextField.Value = string.Empty;
            }

            // move focus away from the query source controls
            if (form.ActiveItem == "C_QUERYID" || form.ActiveItem == "X_QUERYTXT")
            {
                // Focus moves to T_NAME before Enabled changes below, so the control being
                // disabled does not hold focus.
                form.ActiveItem = "T_NAME";
            }

            // Only the control for the selected source stays enabled; with any other source value,
            // both are disabled.
            userQueryComboBox.Enabled = formData.QuerySource == "U";
            queryTextField.Enabled = formData.QuerySource == "T";

            // The flag is set on every source change and cleared again in FormDataLoaded.
            querySourceChanged = true;
        }

        /// <summary>
        /// Sets the valid values.
        /// </summary>
        private void SetValidValues()
        {
            ComboBox masterDataTypeCombo = ComboBox.GetFromUID(form, "C_OBJTYPE");
            // The keys "2" and "4" are the object type values that FolderClicked and the result
            // link handler compare against.
            masterDataTypeCombo.ValidValues.Add("2", ModuleUtils.Translate("Business Partner"));
            masterDataTypeCombo.ValidValues.Add("4", ModuleUtils.Translate("Item"));

            ComboBox queryIdCombo = ComboBox.GetFromUID(form, "C_QUERYID");
            // The blank first entry allows no query to be selected. Each user query is stored
            // under the key "internalKey_categoryId", the format that GetQuery splits.
            queryIdCombo.ValidValues.Add(string.Empty, string.Empty);
            // Only user queries in the "RENROLOR_MasterData" category are offered.
            List<Logic.UserQuery> queries = Logic.UserQuery.GetAllByCategory("RENROLOR_MasterData");
            foreach (Logic.UserQuery query in queries)
            {
                // For example, a query with internal key 12 in category 3 is stored under "12_3"
                // and shown by its query name.
                queryIdCombo.ValidValues.Add(query.InternalKey.ToString() + "_" + query.CategoryId.ToString(), query.QueryName);
            }

            // bp properties
            {
                ComboBox cur = ComboBox.GetFromUID(form, "C_BPCUR");
                // Each lookup list is filled inside its own braces, which limits the combo
                // variable's scope. Numeric codes are converted to strings because ValidValues
                // keys are strings.
                foreach (var currency in Data.LookupCache.Currency.GetAll())
                {
                    cur.ValidValues.Add(currency.Code, currency.Name);
                }
            }

            {
                ComboBox stype = ComboBox.GetFromUID(form, "C_BPSTYPE");
                foreach (var st in Data.LookupCache.ShippingType.GetAll())
                {
                    stype.ValidValues.Add(st.Code.ToString(), st.Name);
                }
            }

            {
                ComboBox project = ComboBox.GetFromUID(form, "C_BPPROJ");
                foreach (var proj in Data.LookupCache.Project.GetAll())
                {
                    project.ValidValues.Add(proj.Code, proj.Name);
                }
            }

            {
                ComboBox ind = ComboBox.GetFromUID(form, "C_BPIND");
                foreach (var industry in Data.LookupCache.Industry.GetAll())
                {
                    ind.ValidValues.Add(industry.Code.ToString(), industry.Name);
                }
            }

            {
                // The employee query builds the display name by joining the last name, a comma and
                // the first name with "+". FormatQuery runs on it before the database type is
                // checked.
                string q = QueryUtils.FormatQuery(
@"
                SELECT [OHEM].[empID], [OHEM].[lastName] + ', ' + [OHEM].[firstName] AS [Name] 
                FROM [OHEM] 
                JOIN [HEM6] ON ([HEM6].[empID] = [OHEM].[empID])
                WHERE [HEM6].[roleID] = -2");

                if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                {
                    // On HANA every "+" in the text is replaced with "||", the HANA string
                    // concatenation operator. This works only as long as the query contains no
                    // other "+".
                    q = q.Replace("+", "||");
                }

                ComboBox tech = ComboBox.GetFromUID(form, "C_BPTECH");

                // The using block disposes the reader even when a cast fails. The int and string
                // casts throw if a column has a different type or holds DBNull.
                using (var dr = SwissAddonFramework.Utils.SQL.ExecuteReader(q))
                {
                    while (dr.Read())
                    {
                        int id = (int)dr["empID"];
                        string name = (string)dr["Name"];
                        tech.ValidValues.Add(id.ToString(), name);
                    }
                }

                ComboBox sale = ComboBox.GetFromUID(form, "C_BPSALEMP");
                // Sales employees come from the lookup cache, while the technician list above
                // comes from the direct SQL query.
                foreach (var eh in Data.LookupCache.SalesEmployee.GetAll())
                {
                    sale.ValidValues.Add(eh.Code.ToString(), eh.Name);
                }
            }

            {
                ComboBox lang = ComboBox.GetFromUID(form, "C_BPLANG");
                foreach (var language in Data.LookupCache.Language.GetAll())
                {
                    lang.ValidValues.Add(language.Code.ToString(), language.Name);
                }
            }

            {
                ComboBox terms = ComboBox.GetFromUID(form, "C_BPTERMS");
                foreach (var ps in Data.LookupCache.PaymentTerm.GetAll())
                {
                    terms.ValidValues.Add(ps.Code.ToString(), ps.Name);
                }
            }

            {
                ComboBox plist = ComboBox.GetFromUID(form, "C_BPPLIST");
                foreach (var ps in Data.LookupCache.PriceList.GetAll())
                {
                    plist.ValidValues.Add(ps.Code.ToString(), ps.Name);
                }
            }

            {
                ComboBox dunningTerms = ComboBox.GetFromUID(form, "C_BPDTERM");
                foreach (var ps in Data.LookupCache.DunningTerm.GetAll())
                {
                    dunningTerms.ValidValues.Add(ps.Code, ps.Name);
                }
            }
        }

        /// <summary>
        /// Populates the key column combo box.
        /// </summary>
        private void PopulateKeyColumnComboBox()
        {
            // UI code
            var keyColumnCombo = ComboBox.GetFromUID(form, "C_PKCOL");
            keyColumnCombo.AffectsFormMode = false;
            // The current selection is saved before the list is cleared, so it can be put back if
            // the new query still has that column.
            string prevValue = keyColumnCombo.Value;
            bool previousValueSet = false;
            keyColumnCombo.Value = null;
            // Entries are removed at index 0 until none are left, which empties the list whatever
            // its length.
            while (keyColumnCombo.ValidValues.Values.Count > 0)
            {
                keyColumnCombo.ValidValues.Remove(0);
            }

            // The blank entry is added first, so a key column can be left unselected.
            keyColumnCombo.ValidValues.Add(string.Empty, string.Empty);

            try
            {
                string query = GetQuery();
                // The columns are parsed from the same query that GetQuery returns, so they follow
                // whichever source is currently selected.
                List<string> queryColumns = QueryUtils.GetQueryColumns(query);
                int iterations = 0;
                foreach (string column in queryColumns)
                {
                    keyColumnCombo.ValidValues.Add(column, column);
                    if (column == prevValue)
                    {
                        previousValueSet = true;
                    }

                    // The list holds at most 30 columns. For example, with 45 columns the counter
                    // reaches 30 on the 30th column, the loop ends, and the combo holds the blank
                    // entry plus 30 names.
                    if (++iterations >= 30)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // If getting or parsing the query fails, the combo keeps the blank entry plus any
                // columns added before the exception, and the error is logged.
                StatusBar.WriteError(ModuleUtils.Translate("Failed to execute query"));
                HandleException(ex);
            }

            // The previous value is restored only if it is among the newly added columns.
            // Otherwise the combo stays empty and the user must choose again.
            if (previousValueSet)
            {
                keyColumnCombo.Value = prevValue;
            }

            keyColumnCombo.AffectsFormMode = true;
        }

        /// <summary>
        /// Checks if the query source is set.
        /// </summary>
        /// <returns>True if set, otherwise false.</returns>
        private bool IsQuerySourceSet()
        {
            // The source counts as unset when it is empty or "-", when it is "U" without a query
            // id, or when it is "T" without text. Any other value returns true.
            if (string.IsNullOrEmpty(formData.QuerySource) || formData.QuerySource == "-")
            {
                return false;
            }
            else if (formData.QuerySource == "U" && string.IsNullOrEmpty(formData.QueryId))
            {
                return false;
            }
            else if (formData.QuerySource == "T" && string.IsNullOrEmpty(formData.QueryText))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the scheduling tab controls.
        /// </summary>
        private void SetSchedulingTab()
        {
            // Focus moves to T_NAME first, so none of the three combos that may be disabled below
            // holds focus.
            form.ActiveItem = "T_NAME";
            string recurrence = ComboBox.GetFromUID(form, "C_REC").Value;
            ComboBox weekDay = ComboBox.GetFromUID(form, "C_WKDAY");
            ComboBox monDay = ComboBox.GetFromUID(form, "C_DAY");
            ComboBox monTh = ComboBox.GetFromUID(form, "C_MONTH");

            // With weekly recurrence only the week day is enabled, and the day and month values
            // are cleared.
            if (recurrence == "W")
            {
                weekDay.Enabled = true;
                monDay.Enabled = false;
                monTh.Enabled = false;
                monDay.Value = string.Empty;
                monTh.Value = string.Empty;
            }
            else if (recurrence == "M")
            {
                // With monthly recurrence only the day of the month is enabled, and the week day
                // and month are cleared.
                weekDay.Enabled = false;
                monDay.Enabled = true;
                monTh.Enabled = false;
                weekDay.Value = string.Empty;
                monTh.Value = string.Empty;
            }
            else if (recurrence == "A")
            {
                // With "A", both day and month are enabled and only the week day is cleared, so
                // existing day and month values are kept.
                weekDay.Enabled = false;
                monDay.Enabled = true;
                monTh.Enabled = true;
                weekDay.Value = string.Empty;
            }
            else
            {
                // Any other value, including empty, disables all three combos and clears them.
                weekDay.Enabled = false;
                monDay.Enabled = false;
                monTh.Enabled = false;
                weekDay.Value = string.Empty;
                monDay.Value = string.Empty;
                monTh.Value = string.Empty;
            }

        }

        /// <summary>
        /// Handles the exception.
        /// </summary>
        /// <param name="ex">The exception to handle.</param>
        private void HandleException(Exception ex)
        {
            // Exceptions are only logged; callers that want the user to see an error write it to
            // the status bar themselves.
            ModuleUtils.Log(ex);
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Called before the menu was clicked.
        /// </summary>
        /// <param name="e">Click event arguments.</param>
        private void DataMenuClickedBefore(MenuEvents.MenuClick e)
        {
        }

        /// <summary>
        /// Called after the menu was clicked.
        /// </summary>
        /// <param name="e">Click event arguments.</param>
        private void DataMenuClickedAfter(MenuEvents.MenuClick e)
        {
            try
            {
                // These UIDs match the three menu items registered in RegisterHandlers. After any
                // of them, the form returns to its reset state on the query tab.
                if (e.UniqueId == "1281" || e.UniqueId == "1282" || e.UniqueId == "1283")
                {
                    ResetForm();
                    Folder.GetFromUID(form, "F_QUERY").Select();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Folder clicked.
        /// </summary>
        /// <param name="e">FolderClicked event arguments.</param>
        private void FolderClicked(ItemEvents.Click e)
        {
            // Events flagged as InnerEvent are ignored in both phases.
            if (e.InnerEvent)
            {
                return;
            }

            try
            {

                // This branch runs while ActionSuccess is false. Here the move can still be
                // cancelled by setting ExecuteSAPAction to false.
                if (!e.ActionSuccess)
                {
                    Folder folder = Folder.GetFromUID(e.Form, e.ItemUID);
                    // The folder's ValOn holds its pane level; for example, ValOn "300" equals
                    // PaneLevelResult. A value that is not numeric throws, and the catch block
                    // cancels the click.
                    int folderPaneLevel = Convert.ToInt32(folder.ValOn);

                    // prevent selecting active folder
                    if (form.PaneLevel == folderPaneLevel || form.Mode == ModeComponent.FormModes.Find)
                    {
                        // Clicking the folder that is already showing, or any folder in Find mode,
                        // is cancelled without a message.
                        e.ExecuteSAPAction = false;
                        return;
                    }

                    // prevent changing folders without selecting a query or data type.
                    if (form.PaneLevel == PaneLevelQuery && string.IsNullOrEmpty(formData.ObjectType))
                    {
                        // The query tab checks apply only when leaving the query pane. The master
                        // data type is checked first, and then the query source.
                        StatusBar.WriteError(ModuleUtils.Translate("Please select master data type"));
                        e.ExecuteSAPAction = false;
                        return;
                    }

                    // prevent changing folders without setting a query source.
                    if (form.PaneLevel == PaneLevelQuery && !IsQuerySourceSet())
                    {
                        // IsQuerySourceSet decides whether the query tab can be left.
                        StatusBar.WriteError(ModuleUtils.Translate("Please set the query source"));
                        e.ExecuteSAPAction = false;
                        return;
                    }

                    if (folderPaneLevel == PaneLevelResult && form.Mode != ModeComponent.FormModes.OK)
                    {
                        // The result tab needs the configuration to be saved, which is the same
                        // rule the execute button enforces.
                        StatusBar.WriteError(ModuleUtils.Translate("Please save the configuration first"));
                        e.ExecuteSAPAction = false;
                        return;
                    }

                    // The freeze here is undone in the finally block at the end of this method
                    // after the pane level changes.
                    form.Freeze(true);
                    form.ActiveItem = "T_NAME";
                    form.PaneLevel = folderPaneLevel;
                }
                else
                {
                    // In the after phase, PaneLevel already holds the level of the newly selected
                    // tab.
                    if (form.PaneLevel == PaneLevelQuery)
                    {
                        EnableDisableQuerySource();
                    }

                    if (form.PaneLevel == PaneLevelAction)
                    {
                        // The key column list is rebuilt on every visit to the action tab, so it
                        // follows query changes made on the query tab.
                        PopulateKeyColumnComboBox();
                        if (formData.ObjectType == "2")
                        {
                            // For business partners the pane moves to 201, and F_ACTION then F_BP1
                            // are selected so that both the outer and the inner folder show as
                            // active.
                            form.PaneLevel = PaneLevelBPQuery;
                            Folder.GetFromUID(form, "F_ACTION").Select();
                            Folder.GetFromUID(form, "F_BP1").Select();
                        }
                        else if (formData.ObjectType == "4")
                        {
                            // For items the pane moves to 211, and F_ACTION then F_IT1 are
                            // selected in the same way.
                            form.PaneLevel = 211;
                            Folder.GetFromUID(form, "F_ACTION").Select();
                            Folder.GetFromUID(form, "F_IT1").Select();
                        }
                    }
                    else if (form.PaneLevel == PaneLevelResult)
                    {
                        // Entering the result tab clears rows left from an earlier execution.
                        Grid.GetFromUID(form, "G_ERES").DataTable.Rows.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in the first phase cancels the folder change. After the action has run
                // there is nothing left to cancel.
                if (!e.ActionSuccess)
                {
                    e.ExecuteSAPAction = false;
                }

                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// FormDataLoaded event.
        /// </summary>
        /// <param name="e">FormDataLoaded event arguments.</param>
        private void FormDataLoaded(ItemEvents.FormData e)
        {
            try
            {
                form.Freeze(true);
                // formData.Load reads the loaded record's values, and the query source flag is
                // then cleared.
                formData.Load();
                querySourceChanged = false;

                if (form.PaneLevel != PaneLevelQuery)
                {
                    (Folder.GetFromUID(form, "F_QUERY")).Click();
                    // If a record is loaded while another tab is showing, the query folder is
                    // clicked and the pane is forced back to the query tab.
                    form.PaneLevel = PaneLevelQuery;
                }

                // The scheduling combos are enabled and cleared to match the loaded recurrence
                // type.
                SetSchedulingTab();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                // The mode is forced to OK in the finally block, even when loading fails. This
                // makes the execute button and the result tab usable for the loaded configuration.
                form.Mode = ModeComponent.FormModes.OK;
                form.Freeze(false);
            }
        }

        /// <summary>
        /// FormValidate event.
        /// </summary>
        /// <param name="e">FormValidate event arguments.</param>
        private void FormValidate(ItemEvents.FormData e)
        {
            try
            {
                form.Freeze(true);
                // Only Add and Update modes are checked; in other modes the save passes unchanged.
                if (form.Mode == ModeComponent.FormModes.Add || form.Mode == ModeComponent.FormModes.Update)
                {
                    // Labels highlighted by an earlier failed check are reset before the new run.
                    validator.ResetLabels();

                    List<FormValidation.IItemValidator> itemValidators = new List<FormValidation.IItemValidator>();
                    itemValidators.Add(new FormValidation.TextEditValidator("T_NAME", "L_NAME", true, false, 254,
                        FormValidation.TextEditValidator.InputFormatType.DontCare));
                    itemValidators.Add(new FormValidation.TextEditValidator("T_NAMEID", "L_NAMEID", false, false, 50,
                        FormValidation.TextEditValidator.InputFormatType.DontCare));
                    itemValidators.Add(new FormValidation.ComboBoxValidator("C_OBJTYPE", "L_OBJTYPE"));
                    // The option button validator covers both query source buttons, O_USRQUERY and
                    // O_QEDITOR, together.
                    itemValidators.Add(new FormValidation.OptionButtonValidator(new string[] { "O_USRQUERY", "O_QEDITOR" }));
                    // Only the control of the selected source is validated: the query combo for
                    // "U", or the query text with its limit of 256000 for "T".
                    if (formData.QuerySource == "U")
                    {
                        itemValidators.Add(new FormValidation.ComboBoxValidator("C_QUERYID", "L_QUERY"));
                    }
                    else if (formData.QuerySource == "T")
                    {
                        itemValidators.Add(new FormValidation.TextEditValidator("X_QUERYTXT", "L_QUERY", true, false, 256000,
                            FormValidation.TextEditValidator.InputFormatType.DontCare));
                    }

                    FormValidation.ValidationResult res = validator.Validate(itemValidators);

                    if (res.Success)
                    {
                        // PreSave runs only when every check passes. A failed check or an
                        // exception cancels the save by setting ExecuteSAPAction to false.
                        this.formData.PreSave();
                    }
                    else
                    {
                        e.ExecuteSAPAction = false;
                    }
                }
            }
            catch (Exception ex)
            {
                e.ExecuteSAPAction = false;
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// FormUpdated event.
        /// </summary>
        /// <param name="e">FormUpdated event arguments.</param>
        private void FormUpdated(ItemEvents.FormData e)
        {
        }

        /// <summary>
        /// FormDataDelete event.
        /// </summary>
        /// <param name="e">FormDataDelete event arguments.</param>
        private void FormDataDelete(ItemEvents.FormData e)
        {
            try
            {
                string msg = ModuleUtils.Translate("Are you sure you want to delete this rule?");
                // The box shows the YES and NO captions. Any result other than Button1 cancels the
                // delete.
                MessageBox.Buttons resBtn = MessageBox.Show(msg, Logic.Constants.YES, Logic.Constants.NO, MessageBox.Buttons.Button2);
                if (resBtn != MessageBox.Buttons.Button1)
                {
                    e.ExecuteSAPAction = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                // An exception raised while asking for confirmation is logged.
                HandleException(ex);
            }
        }

        /// <summary>
        /// FormDataDeleted event.
        /// </summary>
        /// <param name="e">FormDataDeleted event arguments.</param>
        private void FormDataDeleted(ItemEvents.FormData e)
        {
        }

        #endregion

        #region ICustomizeForm Members

        /// <summary>
        /// Left position of the form.
        /// </summary>
        public int Left
        {
            // Left, Width, Height and Top are read from the wrapped form at the moment they are
            // requested.
            get { return this.form.Left; }
        }

        /// <summary>
        /// Width of the form.
        /// </summary>
        public int Width
        {
            get { return this.form.Width; }
        }

        /// <summary>
        /// Height of the form.
        /// </summary>
        public int Height
        {
            get { return this.form.Height; }
        }

        /// <summary>
        /// Top position of the form.
        /// </summary>
        public int Top
        {
            get { return this.form.Top; }
        }

        /// <summary>
        /// Handles the permission update event.
        /// </summary>
        /// <param name="dtoCode">DTO Code.</param>
        /// <param name="value">New value.</param>
        public void PermissionUpdate(string dtoCode, string value)
        {
            try
            {
                // The new permission string is stored and the form is switched to Update mode.
                this.permission = value;
                this.form.Mode = ModeComponent.FormModes.Update;
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
        }

        #endregion
    }
}
