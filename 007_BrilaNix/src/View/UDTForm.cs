/*
 * Shows one user-defined table as an editable grid in its own form, restores and saves that form's
 * size and position per user, and writes the user's edits back to the table. Start builds the form
 * from an XML template and sizes its controls. It hooks the form's events and the shared menu
 * items with UIDs 1281, 1292 and 1293 to this instance, then creates a DataTableHandler and
 * registers the instance in the static openForms map. Grid edits, row adds and row deletes go
 * through _dataTableHandler, which tracks dirty rows until the OK button commits them by the DI
 * path or the SQL path. Closing the form removes the menu handlers, saves the geometry and drops
 * the instance from openForms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Drawing;
using System.Runtime.InteropServices;

using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.Exceptions;
using SwissAddonFramework.Utils;

using BrilaNix.Data;
using BrilaNix.Logic;
using RenvaTia.EventHandling;
using SwissAddonFramework.Language;
using LayoutHelper;
using SwissAddonFramework.UI.EventHandling.MenuEvents;

namespace BrilaNix.View
{
    public partial class UDTForm
    {
        #region Constants

        /// <summary>
        /// Name of the form template, looked up in the module's XML folder by Start.
        /// </summary>
        private const string ConfigXmlFileName = "UDTForm.xml";

        #endregion

        #region Members

        internal Form _form;
        private Grid _grid;
        private SAPbouiCOM.Grid _sapGrid;
        private TextEdit _txtSearch;
        private Button _btnSearch;
        private Button _btnCancel;
        private Button _btnOK;
        private SAPbouiCOM.Form _sapForm;
        private TableMetadata _tableMetadata;
        private List<FieldMetadata> _fieldMetadataList;
        /// <summary>
        /// Open instances keyed by the form's UniqueID, shared by all instances. An entry is added
        /// only at the end of a successful Start and removed in formClose.
        /// </summary>
        private static Dictionary<string, UDTForm> openForms = new Dictionary<string, UDTForm>();
        private readonly string OK = UDTUtils.Translate("OK");
        private ConfigData _configData;
        /// <summary>
        /// Form parameters keyed by parameter key. setRowDefaultRowValues looks them up by the
        /// parameter names that the filter columns refer to, and the form title is built from them.
        /// </summary>
        private Dictionary<string, ConfigData.Parameter> _formParameters;
        private Form _originatingForm;
        private QueryGenerator _queryGenerator;
        /// <summary>
        /// Created in Start before createGrid; every edit, add, delete and commit in this form goes
        /// through it.
        /// </summary>
        internal BrilaNix.Logic.DataTableHandler _dataTableHandler;
        private bool _readOnly;

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores its inputs; no form exists until Start is called.
        /// </summary>
        public UDTForm(ConfigData configData, Dictionary<string, ConfigData.Parameter> formParameters, Form originatingForm)
        {
            this._configData = configData;
            this._formParameters = formParameters;
            this._originatingForm = originatingForm;
            MenuItem.GetFromUID("1281").RemoveHandler(this.searchClicked);
            MenuItem.GetFromUID("1292").RemoveHandler(this.addRowClicked);
            MenuItem.GetFromUID("1293").RemoveHandler(this.deleteRowClicked);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null for a UID that is not in openForms, including a form whose Start failed or
        /// that has been closed.
        /// </summary>
        internal static UDTForm GetByFormUID(string formUID)
        {
            if (openForms.ContainsKey(formUID))
                return openForms[formUID];
            else
                return null;
        }

        /// <summary>
        /// Builds and shows the form; any failure is logged and reported, and Start does not
        /// rethrow it.
        /// </summary>
        public void Start()
        {
            try
            {
                // A missing originating form gives an empty form type for parameter replacement in
                // the title.
                string formType = this._originatingForm != null ? this._originatingForm.Type : string.Empty;

                XmlDocument xmlDoc = new XmlDocument();
                string xmlPath = Path.Combine(Logic.Global.Module.XmlPath, ConfigXmlFileName);

                StringBuilder _sbxmlForm = new StringBuilder();
                using (StreamReader sr = System.IO.File.OpenText(xmlPath))
                {
                    _sbxmlForm.Append(sr.ReadToEnd());
                }

                // The template holds a [%FormType] placeholder that is replaced with the
                // configured UDT form type before the XML is parsed.
                _sbxmlForm.Replace("[%FormType]", _configData.UDTFormType);

                xmlDoc.LoadXml(_sbxmlForm.ToString());

                LanguageManager.TranslateXml("RENROLOR_UDTHANDLER", xmlDoc);

                string loadingFormUID = SwissAddonFramework.Utils.UniqueStringGenerator.Next();

                // The generated UID is registered before the form is created so that the
                // load-completed event can be held back until the finally block raises it.
                FormLoadCompletedEventDelay.Instance.RegisterLoadingForm(loadingFormUID);

                this._form = Form.GetFormFromXML(xmlDoc.OuterXml, loadingFormUID);

                _form.Freeze(true);

                // The title goes through three passes: form parameters replace placeholders in
                // FormDesc, then LayoutHelper text parameters are resolved, then any embedded
                // query is resolved.
                _form.Value = ConfigData.ReplaceParameter(this._formParameters, _configData.FormDesc, formType);
                _form.Value = LayoutHelper.LD.ReplaceTextParam(_form.Value);
                _form.Value = SQLUtils.ResolveQueryString(_form.Value);

                Point position = new Point(_form.Left, _form.Top);
                Size size = new Size(_form.Width, _form.Height);
                // Starts from the template geometry, which the saved values for this form type and
                // user replace when a row exists.
                getFormSizeAndPosition(out position, out size);

                _form.Left = position.X;
                _form.Top = position.Y;
                _form.Width = size.Width;
                _form.Height = size.Height;

                _form.ClientWidth = size.Width;
                _form.ClientHeight = size.Height;

                _grid = Grid.GetFromUID(_form, "RENROLOR_FGRD");
                // Controls are placed relative to the restored size; for a height of 400 the grid
                // gets 330 and the buttons and search box sit at top 350.
                _grid.SetSize(size.Width - 15, size.Height - 70);

                _btnOK = Button.GetFromUID(_form, "1");
                _btnOK.Top = size.Height - 50;

                _btnCancel = Button.GetFromUID(_form, "2");
                _btnCancel.Top = size.Height - 50;

                _txtSearch = TextEdit.GetFromUID(_form, "tSearch");
                _txtSearch.Top = size.Height - 50;

                _btnSearch = Button.GetFromUID(_form, "bSearch");
                _btnSearch.Top = size.Height - 50;

                // The raw SAPbouiCOM form and grid are kept for calls the wrapper does not expose,
                // such as serialising the grid's data table in the search.
                _sapForm = SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.Item(_form.UniqueID);
                _sapForm.SupportedModes = 1;

                _sapGrid = (SAPbouiCOM.Grid)_sapForm.Items.Item(_grid.UniqueID).Specific;
                _grid.SelectionMode = Grid.SelectionModes.Rows;

                // The handlers are added before the form becomes visible and before the grid is
                // filled.
                _btnOK.AddHandler_ItemPressed(Form.FormModes.All, null, new ItemPressedEventHandler(this._btnOKPressed));
                _btnSearch.AddHandler_ItemPressed(Form.FormModes.All, this._btnSearchPressed);
                _form.AddHandler_Close(Form.FormModes.All, this.formClose);
                _grid.AddHandler_Validate(Form.FormModes.All, null, new ValidateEventHandler(this.gridValidate));
                _form.AddHandler_Activate(Form.FormModes.All, null, new FormActiveEventHandler(this.formActivated));
                _form.AddHandler_Deactivate(Form.FormModes.All, null, new FormDeactivateEventHandler(this.formDectivated));

                // These menu items are shared by every form, so each handler below first checks
                // that this form is the active one.
                MenuItem.GetFromUID("1281").AddHandler_Click(null, this.searchClicked);
                MenuItem.GetFromUID("1292").AddHandler_Click(null, this.addRowClicked);
                MenuItem.GetFromUID("1293").AddHandler_Click(this.deleteRowClicked);
                MenuItem.GetFromUID("5890").AddHandler_Click(this.ignoreFormSettings);

                _form.Visible = true;

                _form.Freeze(true);

                _dataTableHandler = new DataTableHandler();

                createGrid();

                _form.SupportedModes = Form.AutoFormMode.Ok;
                // Registration happens only after createGrid returns, so a form that failed while
                // loading is never found by GetByFormUID.
                openForms[_form.UniqueID] = this;
            }
            catch (CouldNotCreateObjectException ex)
            {
                UDTUtils.Log(ex);
            }
            catch (COMException ex)
            {
                UDTUtils.Log(ex);

                // Error code -3032 shows the COM message itself in a message box; any other COM
                // error shows a generic translated status bar error.
                if (ex.ErrorCode == -3032)
                {
                    MessageBox.Show(ex.Message, OK);
                }
                else
                {
                    StatusBar.WriteError(UDTUtils.Translate("ERR_ErrorCreatingUDTForm"));
                }
            }
            catch (UDTHandlerException exc)
            {
                UDTUtils.Log(exc);
                StatusBar.WriteError(exc.Message);
            }
            catch (Exception exc)
            {
                UDTUtils.Log(exc);
                StatusBar.WriteError(UDTUtils.Translate("ERR_ErrorCreatingUDTForm"));
            }
            finally
            {
                // Runs whether or not loading succeeded, so a form that was created is always
                // unfrozen and its delayed load-completed event is raised.
                if (this._form != null)
                {
                    this._form.Freeze(false);
                    FormLoadCompletedEventDelay.Instance.RaiseFormLoadCompletedEvent(this._form.UniqueID);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces each [%Key] placeholder with the value of the matching form parameter;
        /// parameters without a value leave their placeholder untouched.
        /// </summary>
        private string replaceParameters(string query)
        {
            StringBuilder sbReplacedQuery = new StringBuilder(query);

            foreach (ConfigData.Parameter parameter in _formParameters.Values)
            {
                if (parameter.HasValue)
                    sbReplacedQuery.Replace(String.Format("[%{0}]", parameter.Key), parameter.Value);
            }

            return sbReplacedQuery.ToString();
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal, so a'b becomes a''b; null
        /// passes through as null.
        /// </summary>
        private static string escapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Called with true on activation and false on deactivation; the add and delete menus are
        /// toggled only when the configuration allows them and the form is not read-only, while the
        /// search menu is always toggled.
        /// </summary>
        private void enableDataMenus(bool enable)
        {
            _form.EnableMenu("1281", enable);

            if (_configData.Add && !_readOnly)
                _form.EnableMenu("1292", enable);

            if (_configData.Delete && !_readOnly)
                _form.EnableMenu("1293", enable);
        }

        /// <summary>
        /// Appends a row through the handler, fills its defaults, then clicks the first editable
        /// column in the last grid row, where the new row is expected to appear, to put the cursor
        /// there.
        /// </summary>
        internal void addRow()
        {
            int rowIndex = _dataTableHandler.AddRow();
            this.setRowDefaultRowValues(rowIndex);

            foreach (GridColumn column in _grid.Columns.Values)
            {
                if (column.Editable)
                {
                    column.Cells[_grid.Rows.Count - 1].Click();
                    break;
                }
            }
        }

        /// <summary>
        /// Puts the form into Update mode only when something is selected. The loop keeps deleting
        /// the first selected row, so it depends on each DeleteRow taking that row out of the
        /// selection.
        /// </summary>
        private void deleteRow()
        {
            if (_grid.SelectedRows.Count > 0)
                _form.Mode = Form.FormModes.Update;

            while (_grid.SelectedRows.Count > 0)
            {
                int dtRowIndex = _grid.SelectedRows.RowIndex(0);

                _dataTableHandler.DeleteRow(dtRowIndex);
            }
        }

        /// <summary>
        /// Builds the initial values of a new row: each field's default value, then for each filter
        /// column whose value names a form parameter, that parameter's value instead. Field names
        /// must be unique, since a repeat makes Dictionary.Add throw.
        /// </summary>
        private void setRowDefaultRowValues(int rowIndex)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();

            foreach (FieldMetadata field in this._fieldMetadataList)
            {
                values.Add(field.FieldName, field.DefaultValue);
            }
            
            Dictionary<string, string> filterColumns = this._configData.GetColumnNamesFromFilter();

            foreach (var filterColumn in filterColumns)
            {
                string key = filterColumn.Key;
                string value = filterColumn.Value;

                if (this._formParameters.ContainsKey(value))
                {
                    string paramValue = this._formParameters[value].Value;

                    // A filter column that is not one of the table's fields gets no value of its
                    // own, although its linked description lookup below still runs.
                    if (values.ContainsKey(key))
                        values[key] = paramValue;

                    FieldMetadata field = this.getFieldMetadataByKey(filterColumn.Key);

                    // Only fields shown as C2 with a complete link to a table, key field and
                    // description field get their description looked up.
                    if (field != null && !string.IsNullOrEmpty(field.LinkedTable) && !string.IsNullOrEmpty(field.LinkedField) && !string.IsNullOrEmpty(field.LinkedDescription) && field.ShowAs == "C2")
                    {
                        string query = String.Format("SELECT TOP 1 [{0}] FROM [{1}] WHERE [{2}] = '{3}'", field.LinkedDescription, field.LinkedTable, field.LinkedField, escapeSql(paramValue));
                        query = LayoutHelper.QueryUtils.FormatQuery(query);
                        object oLinkedDesc = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteScalar(query);

                        if (oLinkedDesc != null)
                        {
                            string linkedDesc = oLinkedDesc.ToString();
                            // The description lives in a companion grid column named after the
                            // field plus two underscores, and is set only when that column is
                            // visible.
                            string colLinkedDescUID = filterColumn.Key + "__";

                            if (_grid.Columns[colLinkedDescUID].Visible)
                                values[colLinkedDescUID] = linkedDesc;
                        }
                    }
                }
            }
            this._dataTableHandler.SetValues(rowIndex, values);
            // Setting the defaults counts as a change, so the form goes into Update mode.
            this._form.Mode = Form.FormModes.Update;
        }

        /// <summary>
        /// Linear search by field name; returns null when no field matches.
        /// </summary>
        private FieldMetadata getFieldMetadataByKey(string key)
        {
            FieldMetadata result = null;

            foreach (FieldMetadata field in this._fieldMetadataList)
            {
                if (field.FieldName == key)
                {
                    result = field;
                    break;
                }
            }

            return result;
        }

        private void saveFormSizeAndPosition()
        {
            try
            {
                int userId = SwissAddonFramework.B1Connector.GetB1Connector().UserId;
                int top = this._form.Top;
                int left = this._form.Left;
                int width = this._form.Width;
                int height = this._form.Height;
                string formType = this._form.Type;

                string query = string.Empty;

                string checkExistingQuery = LayoutHelper.QueryUtils.FormatQuery(string.Format("SELECT [Code] FROM [@COR_COR_FS] WHERE [U_FormType] = '{0}' AND [U_UserId] = {1}", escapeSql(formType), userId.ToString()));
                object result = SwissAddonFramework.Utils.SQL.ExecuteScalar(checkExistingQuery);

                if (result != null)
                {
                    query = "UPDATE [@COR_COR_FS] SET [U_Left] = " + left + ", [U_Top]=" + top + ", [U_Width]=" + width + ", [U_Height]=" + height + " WHERE [U_FormType] = '" + escapeSql(formType) + "' AND [U_UserId]=" + userId.ToString();
                    query = LayoutHelper.QueryUtils.FormatQuery(query);
                }
                else
                {
                    string nextCodeQuery = LayoutHelper.QueryUtils.FormatQuery("SELECT ISNULL(MAX([Code]),0) FROM [@COR_COR_FS]");
                    // A new Code is the highest existing Code plus one, padded to eight digits:
                    // with 41 as the highest Code the new row gets 00000042; an empty table gives
                    // 00000001.
                    int nextCode = Convert.ToInt32(SwissAddonFramework.Utils.SQL.ExecuteScalar(nextCodeQuery)) + 1;
                    string nextCodeString = nextCode.ToString("00000000");

                    query = "INSERT INTO [@COR_COR_FS] ([Code],[Name],[U_Left],[U_Top],[U_Height], [U_Width],[U_FormType], [U_UserId]) VALUES ('" + nextCodeString + "','" + nextCodeString + "'," + left + "," + top + "," + height + "," + width + ",'" + escapeSql(formType) + "'," + userId + ")";
                    query = LayoutHelper.QueryUtils.FormatQuery(query);
                }

                SwissAddonFramework.Utils.SQL.ExecuteNonQuery(query);
            }
            catch (Exception ex)
            {
                UDTUtils.Log(ex);
            }
        }

        /// <summary>
        /// Returns the form's current geometry unless a saved row exists for this form type and
        /// user; a saved value that is not an integer makes int.Parse throw.
        /// </summary>
        private void getFormSizeAndPosition(out Point position, out Size size)
        {
            position = new Point(this._form.Left, this._form.Top);
            size = new Size(this._form.Width, this._form.Height);

            string query = "SELECT [U_Left], [U_Top], [U_Width], [U_Height] FROM [@COR_COR_FS] WHERE [U_FormType] = '" + escapeSql(this._form.Type) + "' AND [U_UserId]=" + SwissAddonFramework.B1Connector.GetB1Connector().UserId;
            query = LayoutHelper.QueryUtils.FormatQuery(query);
            
            using (System.Data.Common.DbDataReader reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(query))
            {
                if (reader.Read())
                {
                    position.X = int.Parse(reader["U_Left"].ToString());
                    position.Y = int.Parse(reader["U_Top"].ToString());
                    size.Width = int.Parse(reader["U_Width"].ToString());
                    size.Height = int.Parse(reader["U_Height"].ToString());
                }
            }
        }

        public void showError(string message)
        {
            StatusBar.WriteError(message);
        }

        public void showWarning(string message)
        {
            StatusBar.WriteWarning(message);
        }

        #endregion

        #region Events

        private void formActivated(SwissAddonFramework.UI.EventHandling.ItemEvents.FormActivate e)
        {
            enableDataMenus(true);
        }

        private void formDectivated(SwissAddonFramework.UI.EventHandling.ItemEvents.FormDeactivate e)
        {
            enableDataMenus(false);
        }

        /// <summary>
        /// Acts only when the data table has rows, moving the search box and button to pane 0 and
        /// focusing the box; the search handler moves them to pane 100 when it finishes.
        /// </summary>
        private void searchClicked(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick e)
        {
            if (_dataTableHandler.RowCount > 0)
            {
                _txtSearch.FromPane = 0;
                _txtSearch.ToPane = 0;

                _btnSearch.FromPane = 0;
                _btnSearch.ToPane = 0;

                _txtSearch.Click();
            }
        }

        /// <summary>
        /// Walks the serialized grid data table row by row and cell by cell, selecting the first
        /// row with a visible cell that contains the keyword. The user can accept the match or
        /// continue to the next one.
        /// </summary>
        private void _btnSearchPressed(SwissAddonFramework.UI.EventHandling.ItemEvents.ItemPressed e)
        {
            try
            {
                string keyword = _txtSearch.Value;

                if (String.IsNullOrEmpty(keyword))
                    return;
                
                SAPbouiCOM.Grid sapGrid = (SAPbouiCOM.Grid)_sapForm.Items.Item(_grid.UniqueID).Specific;
                string xmlTable = sapGrid.DataTable.SerializeAsXML(SAPbouiCOM.BoDataTableXmlSelect.dxs_All);

                // Both the keyword and the cell values are lowercased, so the match ignores case.
                keyword = keyword.ToLower();

                // A comma is read as a decimal point for numeric keywords, so 1,5 also matches
                // 1.5. When the keyword is not a number the alternative falls back to the keyword
                // itself.
                string keywordModified = keyword.Replace(",", ".");

                decimal convertedNumber = new decimal();
                bool convertNumber = Decimal.TryParse(keywordModified, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out convertedNumber);

                if (!convertNumber)
                {
                    keywordModified = keyword;
                }

                // Only a keyword longer than seven characters that was not changed by the numeric
                // step is tried as a date, and a parsed date is compared in the yyyyMMdd form.
                if (keyword.Length > 7 && keywordModified == keyword)
                {
                    DateTime dateTime;

                    if (DateTime.TryParse(keywordModified, out dateTime))
                    {
                        keywordModified = dateTime.ToString("yyyyMMdd");
                    }
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlTable);
                int rowCount = 0;
                string columnValue = "";
                string columnUID = "";

                foreach (XmlNode row in xmlDoc.SelectNodes("/DataTable/Rows/Row"))
                {
                    foreach (XmlNode column in row.SelectNodes("Cells/Cell"))
                    {
                        // In the serialized table the first child of a Cell holds the column UID
                        // and the second holds the value.
                        columnValue = column.ChildNodes[1].InnerText.ToLower();

                        if (columnValue.Contains(keyword) || columnValue.Contains(keywordModified))
                        {
                            columnUID = column.ChildNodes[0].InnerText;

                            if (_grid.Columns[columnUID].Visible)
                            {
                                // rowCount is the position of the Row element, used as the grid
                                // row whose header is clicked to select it.
                                _grid.Columns["RowsHeader"].Cells[rowCount].Click();

                                // Choosing the first button ends the search at this row; the other
                                // button continues with the remaining cells.
                                if (MessageBox.Show(UDTUtils.Translate("MSG_FoundMatch"), OK, UDTUtils.Translate("LBL_Next"), MessageBox.Buttons.Button1) == MessageBox.Buttons.Button1)
                                    return;
                            }
                        }
                    }

                    rowCount++;
                }

                // columnUID is set by any matching cell, visible or not, so the warning appears
                // only when no cell contained the keyword.
                if (string.IsNullOrEmpty(columnUID))
                {
                    this.showWarning(UDTUtils.Translate("MSG_NoMatchesFound"));
                }
            }
            catch (UDTHandlerException exc)
            {
                UDTUtils.Log(exc);
                showError(exc.Message);
            }
            catch (Exception exc)
            {
                string message = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(message, exc);
                StatusBar.WriteError(message);
            }
            finally
            {
                // Runs even on an early return or an error, so the search controls always return
                // to pane 100.
                _btnSearch.FromPane = 100;
                _btnSearch.ToPane = 100;

                _txtSearch.FromPane = 100;
                _txtSearch.ToPane = 100;
            }
        }

        /// <summary>
        /// Ignores clicks meant for other forms and inner events; the form stays frozen while the
        /// row is added.
        /// </summary>
        private void addRowClicked(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick e)
        {
            if (SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.ActiveForm.UniqueID == _form.UniqueID &&
                !e.InnerEvent)
            {
                try
                {
                    _form.Freeze(true);
                    addRow();
                }
                catch (UDTHandlerException exc)
                {
                    UDTUtils.Log(exc);
                    showError(exc.Message);
                }
                catch (Exception exc)
                {
                    string message = UDTUtils.Translate("ERR_ErrorAddingRow");
                    UDTUtils.Log(message, exc);
                    StatusBar.WriteError(message);
                }
                finally
                {
                    _form.Freeze(false);
                }
            }
        }

        /// <summary>
        /// Suppresses the platform's own action for the menu item with UID 5890 while this form is
        /// active.
        /// </summary>
        private void ignoreFormSettings(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick e)
        {
            if (SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.ActiveForm.UniqueID == _form.UniqueID)
                e.ExecuteSAPAction = false;
        }

        /// <summary>
        /// Also turns off the platform's own delete action after deleting, so only the handler's
        /// delete runs.
        /// </summary>
        private void deleteRowClicked(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick e)
        {
            if (SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.ActiveForm.UniqueID == _form.UniqueID && !e.InnerEvent)
            {
                try
                {
                    deleteRow();
                    e.ExecuteSAPAction = false;
                }
                catch (UDTHandlerException exc)
                {
                    UDTUtils.Log(exc);
                    showError(exc.Message);
                }
                catch (Exception exc)
                {
                    string message = UDTUtils.Translate("ERR_ErrorDeletingRow");
                    UDTUtils.Log(message, exc);
                    StatusBar.WriteError(message);
                }
            }
        }

        /// <summary>
        /// Takes the first chosen result as a code and a description and writes only the
        /// description to the companion column, whose UID is the tag of the choose-from-list plus
        /// two underscores. The result must hold at most two values to fit the array.
        /// </summary>
        private void cfl_ChooseFromListEvent(ChooseFromListEvent e)
        {
            try
            {
                string code = string.Empty, desc = string.Empty;

                if (e.Results.Count > 0)
                {
                    string[] valuesFromCFL = new string[2];
                    e.Results[0].Values.CopyTo(valuesFromCFL, 0);

                    code = valuesFromCFL[0];
                    desc = valuesFromCFL[1];

                    string colUID = e.ChooseFromList.Tag.ToString();
                    int maxLength = this._grid.DataTable.Columns[colUID].MaxLength;

                    // A code longer than the target column rejects the whole choice and writes
                    // nothing.
                    if (code.Length > maxLength)
                    {
                        showError(String.Format("Data exceeds allowed length ({0})", maxLength));
                        return;
                    }

                    if (desc != null && !String.IsNullOrEmpty(colUID))
                    {
                        string descColUID = colUID + "__";
                        int maxLengthDesc = this._grid.DataTable.Columns[descColUID].MaxLength;

                        // An overlong description is cut to the column length instead: with a
                        // maximum of 10, a 15-character text keeps its first 10 characters.
                        if (desc.Length > maxLengthDesc)
                            desc = desc.Substring(0, maxLengthDesc);

                        _grid.SetValue(descColUID, e.TargetRow, desc);
                    }
                }
            }
            catch (UDTHandlerException exc)
            {
                UDTUtils.Log(exc);
                showError(exc.Message);
            }
            catch (Exception exc)
            {
                string message = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(message, exc);
                StatusBar.WriteError(message);
            }
        }

        /// <summary>
        /// Only edit-text columns mark their row dirty here; the grid row is mapped to its data
        /// table row first, since the two positions can differ.
        /// </summary>
        private void gridValidate(SwissAddonFramework.UI.EventHandling.ItemEvents.Validate e)
        {
            try
            {
                GridColumn column = this._grid.Columns[e.ColUID];

                if (column.Type == GridColumn.Types.EditText)
                {
                    int rowIndex = this._grid.GetDataTableRowIndex(e.Row);
                    this._dataTableHandler.MarkRowAsDirty(rowIndex);
                }
            }
            catch (UDTHandlerException exc)
            {
                UDTUtils.Log(exc);
                showError(exc.Message);
            }
            catch (Exception exc)
            {
                string message = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(message, exc);
                StatusBar.WriteError(message);
            }
        }

        /// <summary>
        /// Negative row numbers are ignored, so only presses on data rows mark a row dirty.
        /// </summary>
        private void chkPressed(ItemPressed e)
        {
            if (e.Row >= 0)
            {
                try
                {
                    int rowIndex = _grid.GetDataTableRowIndex(e.Row);
                    _dataTableHandler.MarkRowAsDirty(rowIndex);
                }
                catch (UDTHandlerException exc)
                {
                    UDTUtils.Log(exc);
                    showError(exc.Message);
                }
                catch (Exception exc)
                {
                    string message = UDTUtils.Translate("ERR_UnexpectedError");
                    UDTUtils.Log(message, exc);
                    StatusBar.WriteError(message);
                }
            }
        }

        private void comboSelect(ComboSelected e)
        {
            try
            {
                int rowIndex = _grid.GetDataTableRowIndex(e.Row);
                _dataTableHandler.MarkRowAsDirty(rowIndex);
            }
            catch (UDTHandlerException exc)
            {
                UDTUtils.Log(exc);
                showError(exc.Message);
            }
            catch (Exception exc)
            {
                string message = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(message, exc);
                StatusBar.WriteError(message);
            }
        }

        /// <summary>
        /// The DIAPI flag in the configuration chooses how dirty rows are committed. On failure the
        /// form is put back into Update mode, leaving the changes pending so they can be saved
        /// again.
        /// </summary>
        private void _btnOKPressed(SwissAddonFramework.UI.EventHandling.ItemEvents.ItemPressed e)
        {
            try
            {
                _form.Freeze(true);

                if (this._configData.DIAPI)
                {
                    _dataTableHandler.CommitChangesDI();
                }
                else
                {
                    _dataTableHandler.CommitChangesSQL();
                }
            }
            catch (UDTHandlerException exc)
            {
                UDTUtils.Log(exc);
                showError(exc.Message);
                this._form.Mode = Form.FormModes.Update;
            }
            catch (Exception exc)
            {
                string message = UDTUtils.Translate("ERR_ErrorSavingTable");
                UDTUtils.Log(message, exc);
                StatusBar.WriteError(message);
                this._form.Mode = Form.FormModes.Update;
            }
            finally
            {
                _form.Freeze(false);
            }
        }

        /// <summary>
        /// Removes this instance's handlers from the shared menu items so later clicks no longer
        /// reach it, then saves the geometry. The finally block drops the instance from openForms
        /// even when cleanup fails.
        /// </summary>
        private void formClose(SwissAddonFramework.UI.EventHandling.ItemEvents.FormClose e)
        {
            try
            {
                MenuItem.GetFromUID("1281").RemoveHandler(this.searchClicked);
                MenuItem.GetFromUID("1292").RemoveHandler(this.addRowClicked);
                MenuItem.GetFromUID("1293").RemoveHandler(this.deleteRowClicked);
                MenuItem.GetFromUID("5890").RemoveHandler(this.ignoreFormSettings);

                _form.RemoveAllHandlers();

                this.saveFormSizeAndPosition();
            }
            catch (Exception exc)
            {
                UDTUtils.Log(exc);
            }
            finally
            {
                if (openForms.ContainsKey(e.FormUID))
                    openForms.Remove(e.FormUID);
            }
        }

        #endregion
    }
}
