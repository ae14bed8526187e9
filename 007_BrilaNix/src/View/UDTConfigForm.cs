using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using BrilaNix.Data;
using BrilaNix.Logic;

using LayoutHelper;

using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.ContextHelp;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using SwissAddonFramework.Utils;


namespace BrilaNix.View {
    /// <summary>
    /// Form for configuring a <see cref="UDTHandler"/>.
    /// </summary>
    public partial class UDTConfigForm {
        #region Private Constants
        /// <summary>
        /// The auto-generated XML definition for the Configure Table form.
        /// </summary>
        private const string CONFIG_XML_FILENAME = "UDTConfig.xml";

        /// <summary>
        /// The pane holding the general settings and the parameters matrix.
        /// </summary>
        private const int paneGeneral = 1;

        /// <summary>
        /// The pane holding the fields grid.
        /// </summary>
        private const int paneFields = 2;

        /// <summary>
        /// The help image.
        /// </summary>
        private readonly string HelpImagePath = SwissAddonFramework.Global.BaseDirectory + @"\EvviLix\PICTURE\info16x16.png";
        #endregion

        #region Private Fields
        /// <summary>
        /// The SAP form being created.
        /// </summary>
        private Form _form;
        #region Components
        /// <summary>
        /// The Code textbox.
        /// </summary>
        private TextEdit _txtCode;
        
        /// <summary>
        /// The NameID textbox.
        /// </summary>
        private TextEdit _txtNameId;

        /// <summary>
        /// The User-defined table combobox.
        /// </summary>
        private ComboBox _cmbUDT;

        /// <summary>
        /// The Form Title textbox.
        /// </summary>
        private TextEdit _txtFormTitle;

        /// <summary>
        /// The Source Form Type textbox.
        /// </summary>
        private TextEdit _txtSourceFormType;

        /// <summary>
        /// The Menu Name textbox.
        /// </summary>
        private TextEdit _txtMenuName;

        /// <summary>
        /// The Menu Father combobox.
        /// </summary>
        private ComboBox _cmbParent;

        /// <summary>
        /// The Target Form Type textbox.
        /// </summary>
        private TextEdit _txtTargetFormType;

        /// <summary>
        /// The "record updated" checkbox.
        /// </summary>
        private CheckBox _chkUpdate;

        /// <summary>
        /// The "record added" checkbox.
        /// </summary>
        private CheckBox _chkAddRow;

        /// <summary>
        /// The "record deleted" checkbox.
        /// </summary>
        private CheckBox _chkDeleteRow;

        /// <summary>
        /// The fields grid.
        /// </summary>
        private Grid _grdFields;

        /// <summary>
        /// The parameters matrix.
        /// </summary>
        private Matrix _mxParam;

        /// <summary>
        /// The Activation Query textbox.
        /// </summary>
        private TextEdit _txtFilter;

        /// <summary>
        /// The OK button.
        /// </summary>
        private Button _btnOK;

        /// <summary>
        /// The Refresh Fields button.
        /// </summary>
        private Button _btnRefresh;

        /// <summary>
        /// The matrix's last clicked row.
        /// </summary>
        private int _contextRow = 0;

        private PictureBox _pbInfo;

        /// <summary>
        /// The Cancel button.
        /// </summary>
        private Button _btnCancel;
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// The source form type.
        /// </summary>
        public string SourceFormType { get; set; }

        /// <summary>
        /// The Code.
        /// </summary>
        private string Code {
            get {
                return _form.SystemDataSources["@COR_CUSTOM_UDTCONF"].GetValue("Code", 0).Trim();
            }
            set {
                _form.SystemDataSources["@COR_CUSTOM_UDTCONF"].SetValue("Code", 0, value);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes the UDTConfigForm.
        /// </summary>
        /// <param name="openInAddMode">Set to true to open the form in Add mode; false to open in Find mode.</param>
        public UDTConfigForm(bool openInAddMode) {
            _openInAddMode = openInAddMode;
        }
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Loads the form without specifying a record handle.
        /// </summary>
        public void Load() {
            Load(null);
        }

        #region Private Fields
        /// <summary>
        /// The cfl field value.
        /// </summary>
        private SwissAddonFramework.UI.Dialogs.ChooseFromList _fieldValueCFL;

        /// <summary>
        /// The cfl field description.
        /// </summary>
        private SwissAddonFramework.UI.Dialogs.ChooseFromList _fieldDescriptionCFL;
        #endregion

        // Translatable strings.
        // ReSharper disable InconsistentNaming
        /// <summary>
        /// "OK".
        /// </summary>
        private readonly string OK = UDTUtils.Translate("OK");
        // ReSharper restore InconsistentNaming

        /// <summary>
        /// Loads this form instance using the specified index.
        /// </summary>
        /// <param name="nameId">The index of the table for which to load the configuration form.</param>
        public void Load(string nameId) {
            // Load from XML.
            var xmlDoc = new XmlDocument { XmlResolver = null };
            string configPath = Path.Combine(Logic.Global.Module.XmlPath, CONFIG_XML_FILENAME);
            #region Read XML file
            string xmlString = string.Empty;
            using (var sr = File.OpenText(configPath)) {
                xmlString = sr.ReadToEnd();
            }
            #endregion
            xmlDoc.LoadXml(xmlString);
            LanguageManager.TranslateXml("RENROLOR_UDTHANDLER", xmlDoc);
            _form = Form.GetFormFromXML(xmlDoc.OuterXml, SwissAddonFramework.Utils.UniqueStringGenerator.Next());
            _form.Freeze(true);
            #region Get Components
            _txtCode = TextEdit.GetFromUID(_form, "tCode");
            _txtNameId = TextEdit.GetFromUID(_form, "tNameId");
            _cmbUDT = ComboBox.GetFromUID(_form, "cUDT");
            _txtFormTitle = TextEdit.GetFromUID(_form, "tFormTitle");
            _txtSourceFormType = TextEdit.GetFromUID(_form, "tSrcFType");
            _txtMenuName = TextEdit.GetFromUID(_form, "tMenuDesc");
            _cmbParent = ComboBox.GetFromUID(_form, "tMFather");
            _txtTargetFormType = TextEdit.GetFromUID(_form, "tFormType");
            _chkUpdate = CheckBox.GetFromUID(_form, "cUpdate");
            _chkAddRow = CheckBox.GetFromUID(_form, "cAdd");
            _chkDeleteRow = CheckBox.GetFromUID(_form, "cDelete");
            _mxParam = Matrix.GetFromUID(_form, "Param");
            _txtFilter = TextEdit.GetFromUID(_form, "tFilter");
            _btnOK = Button.GetFromUID(_form, "1");
            _btnRefresh = Button.GetFromUID(_form, "bRefresh");
            _btnCancel = Button.GetFromUID(_form, "2");
            _pbInfo = PictureBox.CreateNew("PB_INFO");
            #endregion
            #region Add handlers
            _pbInfo.Value = HelpImagePath;
            _pbInfo.SetPosition(600, 5);
            _pbInfo.SetSize(16,16);
            _form.AddItem(_pbInfo);
            _pbInfo.AddHandler_Click(Form.FormModes.All, (e) => { HelpManager.DisplayHelp(_form.Type, _form.PaneLevel); });
            _form.Mode = _openInAddMode
                                   ? Form.FormModes.Add
                                   : Form.FormModes.Find;
            _btnOK.AddHandler_ItemPressed(Form.FormModes.All, okPressed, null);
            _btnRefresh.AddHandler_ItemPressed(Form.FormModes.All, btnRefreshPressed);
            _form.AddHandler_FormData(Form.FormDataType.Load, null, formDataLoad);
            _chkUpdate.AddHandler_ItemPressed(Form.FormModes.All, null, chkUpdatePressed);
            _cmbUDT.AddHandler_Select(Form.FormModes.All, null, udtChanged);
            _btnCancel.AddHandler_ItemPressed(Form.FormModes.All, (e) => { allowClose = true; });

            // Parameter matrix
            _mxParam.Columns["cSel"].AddHandler_ItemPressed(Form.FormModes.All, paramCflPressed);
            _mxParam.AddHandler_Click(Form.FormModes.All, paramClick);

            _form.AddHandler_FormData(Form.FormDataType.Add, null, formDataUpdated);
            _form.AddHandler_FormData(Form.FormDataType.Update, null, formDataUpdated);

            // Handle validation to ensure uniqueness of NameID.
            _form.AddHandler_FormData(Form.FormDataType.Add, formDataValidate);
            _form.AddHandler_FormData(Form.FormDataType.Update, formDataValidate);
            _form.AddHandler_FormData(Form.FormDataType.Delete, null, formDataUpdated);
            _form.AddHandler_FormData(Form.FormDataType.Load, null, formDataLoad);
            _form.AddHandler_Close(Form.FormModes.All, formClose);

            // Hook up events
            MenuItem.GetFromUID("1283").RemoveHandler(remove);
            MenuItem.GetFromUID("1292").RemoveHandler(addLine);
            MenuItem.GetFromUID("1293").RemoveHandler(delLine);
            MenuItem.GetFromUID("1282").RemoveHandler(formModeAdd);
            MenuItem.GetFromUID("1281").RemoveHandler(formModeFind);

            MenuItem.GetFromUID("1283").AddHandler_Click(remove);
            MenuItem.GetFromUID("1292").AddHandler_Click(addLine);
            MenuItem.GetFromUID("1293").AddHandler_Click(delLine);
            MenuItem.GetFromUID("1282").AddHandler_Click(null, formModeAdd);
            MenuItem.GetFromUID("1281").AddHandler_Click(null, formModeFind);
            #endregion
            #region Initialization
            // Populate User-defined table combo box.
            fillUDTCombo();

            #region Set up param combo
            // Set Param matrix combo
            fillParamCombo();
            #endregion            

            _grdFields = Grid.CreateNew("grdFields");

            _grdFields.SetSizeAndPosition(Item.GetFromUID(_form, @"rRect1"));
            _grdFields.FromPane = paneFields;
            _grdFields.ToPane = paneFields;

            _grdFields.SelectionMode = Grid.SelectionModes.RowOnly;
            _grdFields.Visible = true;
            _form.AddItem(_grdFields);
            _form.Update();

            // Initial state.
            _form.PaneLevel = paneGeneral;
            _form.Items[@"pGeneral"].Click();

            // Folder selection
            Folder.GetFromUID(_form, @"pGeneral").AddHandler_Click(Form.FormModes.All, folderGeneralClicked);
            Folder.GetFromUID(_form, @"pFields").AddHandler_Click(Form.FormModes.All, folderFieldsClicked);

            if (Globals.menuList == null || Globals.menuList.Count < 1) Globals.FillMenuList();

            // Add (none) and fill valid values.
            ValidValues vv = _cmbParent.ValidValues;
            vv.Add(@"", @"Inactive");
            for (int i = 0; i < Globals.menuList.Count; i++) {
                vv.Add((string)Globals.menuList.GetKey(i), (string)Globals.menuList.GetByIndex(i));
            }

            if (!string.IsNullOrEmpty(SourceFormType)) {
                _txtSourceFormType.Value = SourceFormType;
            }

            _form.Visible = true;

            SwissAddonFramework.Global.RightClickEvent += global_RightClickEvent;
            SwissAddonFramework.Global.FormDataEvent += global_FormDataEvent;

            #region Load record or initialize form
            if (!string.IsNullOrEmpty(nameId)) {
                _form.Mode = Form.FormModes.Find;
                _txtNameId.Value = nameId;
                _btnOK.Click();
            }
            #endregion
            _form.Freeze(false);

            disableInconsistentUDTHandlers();

            #endregion
        }

        private bool allowClose;      

        private void global_RightClickEvent(ref SAPbouiCOM.ContextMenuInfo eventInfo, ref bool bubbleEvent) {
            // Handle right click inside fields which support placeholder.
            if (eventInfo.FormUID == _form.UniqueID) {
                if (eventInfo.ItemUID == _txtFilter.UniqueID || eventInfo.ItemUID == _txtFormTitle.UniqueID) {
                    try {
                        if (eventInfo.BeforeAction) {
                            buildPlaceHolderMenu();
                        } else {
                            removePlaceholderMenu();
                        }
                    } catch (Exception exc) {
                        string error = UDTUtils.Translate("ERR_UnexpectedError");
                        UDTUtils.Log(error, exc);
                        StatusBar.WriteError(error);
                    }
                }
                else if (eventInfo.ItemUID == _mxParam.UniqueID) {
                    try {
                        _form.EnableMenu("1292", eventInfo.BeforeAction);
                        _form.EnableMenu("1293", eventInfo.BeforeAction && _contextRow > 0);
                    } catch (Exception exc) {
                        string error = UDTUtils.Translate("ERR_UnexpectedError");
                        UDTUtils.Log(error, exc);
                        StatusBar.WriteError(error);
                    }
                }
            }
        }

        private void global_FormDataEvent(ref SAPbouiCOM.BusinessObjectInfo businessObjectInfo, ref bool bubbleEvent) {
            // Update the UDT combobox when table is added/removed/updated.
            if (businessObjectInfo.FormTypeEx == "8003" 
                && !businessObjectInfo.BeforeAction) {
                if (businessObjectInfo.EventType == SAPbouiCOM.BoEventTypes.et_FORM_DATA_ADD
                    || businessObjectInfo.EventType == SAPbouiCOM.BoEventTypes.et_FORM_DATA_DELETE
                    || businessObjectInfo.EventType == SAPbouiCOM.BoEventTypes.et_FORM_DATA_UPDATE) {
                    if (businessObjectInfo.ActionSuccess && !string.IsNullOrEmpty(businessObjectInfo.ObjectKey)) {
                        try {
                            try {
                                var db = new XmlDocument { XmlResolver = null };
                                db.LoadXml(businessObjectInfo.ObjectKey);
                                var tableNameList = db.GetElementsByTagName("TableName");
                                string tableName = tableNameList != null && tableNameList.Count > 0 ? tableNameList[0].InnerText : string.Empty;
                                if (!string.IsNullOrEmpty(tableName)) {
                                    _form.Freeze(true);
                                    switch (businessObjectInfo.EventType) {
                                        case SAPbouiCOM.BoEventTypes.et_FORM_DATA_ADD:
                                            addTableToUDTCombo(tableName);
                                            break;
                                        case SAPbouiCOM.BoEventTypes.et_FORM_DATA_DELETE:
                                            removeTableFromUDTCombo(tableName);
                                            break;
                                        case SAPbouiCOM.BoEventTypes.et_FORM_DATA_UPDATE:
                                            updateTableFromUDTCombo(tableName);
                                            break;
                                    }
                                }
                            }
                            catch (Exception exc) {
                                Debug.WriteMessage(exc.ToString(), Debug.DebugLevel.ERROR);
                            }
                        }
                        finally {
                            _form.Freeze(false);
                        }
                    }
                }
            }
        }

        private void udtChanged(ComboSelected e) {
            if (e.Form.Mode == Form.FormModes.Update) {
                _udtChanged = true;
            }
        }

        private void formClose(FormClose e) {
            try {
                if (!allowClose) {
                    if (e.Form.Mode == Form.FormModes.Add || e.Form.Mode == Form.FormModes.Update) {
                        e.ExecuteSAPAction = false;
                        StatusBar.WriteError(UDTUtils.Translate("ERR_SaveConfigFirst"));
                        return;
                    }
                }
                SwissAddonFramework.Global.RightClickEvent -= global_RightClickEvent;
                SwissAddonFramework.Global.FormDataEvent -= global_FormDataEvent;

                // Remove events.
                MenuItem.GetFromUID("1283").RemoveHandler(remove);
                MenuItem.GetFromUID("1292").RemoveHandler(addLine);
                MenuItem.GetFromUID("1293").RemoveHandler(delLine);
                MenuItem.GetFromUID("1282").RemoveHandler(formModeAdd);
                MenuItem.GetFromUID("1281").RemoveHandler(formModeFind);

                e.Form.RemoveAllHandlers();
            } catch (Exception exc) {
                UDTUtils.Log(exc);
            }
        }

        /// <summary>
        /// Hook up row click event.
        /// </summary>
        private void paramClick(Click e) {
            _contextRow = e.Row;
        }

        /// <summary>
        /// Open CFL from click
        /// </summary>
        private void paramCflPressed(ItemPressed e) {
            if (_form.Mode == Form.FormModes.Find || _mxParam.Rows.Count < 1) return;
            openCfl(e.Row);
            e.ExecuteSAPAction = false;
        }



        #region Private Variables
        /// <summary>
        /// Value indicating whether the UDT has changed; if it changes, reset the Grid.
        /// </summary>
        private bool _udtChanged = false;

        /// <summary>
        /// Open in add mode.
        /// </summary>
        private bool _openInAddMode;
        #endregion

        /// <summary>
        /// The query for the fields grid.
        /// </summary>
        private readonly string GRID_FIELDS_QUERY = string.Format(@"SELECT [LineId],[U_Field] AS [Field],[U_Sys] AS [Sys],[U_Visible] AS [Visible], [U_Enabled] AS [Editable],[U_Title] AS [Title],[U_Pos] AS [Pos],[U_LinkedTbl] AS [Linked Table],[U_LinkedFld] AS [Value], [U_LinkedDesc] AS [Description], [U_LinkedTitle] AS [Description Title], [U_ShowAs] AS [Type]
FROM [@{0}]
WHERE [Code] = '@@Code' AND ISNULL([U_Field],'') <> ''
ORDER BY [LineId]", "COR_CUSTOM_UDTFLD");
        #endregion

        #region Event Handlers
        private void openCfl(int row) {
            try {
                _contextRow = row;
                string sf = sqlEscape(_txtSourceFormType.Value);

                // Fill params defined in this form type and others.
                string pQuery = QueryUtils.FormatQuery(
@"SELECT T1.[Code],T1.[U_Key] AS [ParamKey],ISNULL(T1.[U_ItemId],'') AS [ItemId], ISNULL(T1.[U_MatrixId],'') AS [MatrixId], T3.[Name] AS [Form]
                    FROM [@TALLANIX_FORMTYPE] T3 
                    INNER JOIN [@TALLANIX_PARAMFTYPE] T2 ON T3.[Code] = T2.[U_FormType] 
                    INNER JOIN [@TALLANIX_PARAM] T1 ON T2.[Code] = T1.[Code]
                    WHERE T3.[U_FormType] = '" + sf + @"'
                    UNION SELECT T1.[Code] As [Code],T1.[U_Key] As [ParamKey],T1.[U_ItemId] AS [ItemId], T1.[U_MatrixId] AS [MatrixId], '' AS [Form]
                    FROM [@TALLANIX_PARAM] T1 
                    LEFT JOIN [@TALLANIX_PARAMFTYPE] T2 ON T1.[Code] = T2.[Code]
                    LEFT JOIN [@TALLANIX_FORMTYPE] T3 ON T2.[U_FormType] = T3.[Code]
                    WHERE (T2.[Code] IS NULL OR T3.[U_FormType] <> '" + sf + @"')
                    ORDER BY [Form] DESC, [ParamKey]");

                // Open CFL on Code with query.
                var cflQuery = new ChooseFromList.SQLQuery(pQuery);
                var cfl = new ChooseFromList(cflQuery, "Code", true, false);
                cfl.ChooseFromListEvent += cfl_ChooseFromListEvent;
                cfl.ShowInstance(true, _mxParam.GetValue("cParamId", row - 1));
            } catch (Exception exc) {
                string error = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(error, exc);
                StatusBar.WriteError(error);
#if DEBUG
                throw;
#endif
            }
        }

        private void fillParamCombo() {
            try {
                _form.Freeze(true);
                ValidValues vv = null;
                vv = _mxParam.Columns["cParamId"].ValidValues;
                while (vv.Values.Count > 0) {
                    vv.Remove(0);
                }
                vv.Add("", "");

                string pQuery = QueryUtils.FormatQuery("SELECT T1.[Code],T1.[U_Key],ISNULL(T1.[U_ItemId],'') AS [ItemId], ISNULL(T1.[U_MatrixId],'') AS [MatrixId] FROM [@TALLANIX_PARAM] AS T1");
                using (DbDataReader pReader = B1Connector.GetB1Connector().ExecuteReader(pQuery)) {
                    while (pReader.Read()) {
                        string keyVal = pReader["U_Key"].ToString();
                        if (pReader["ItemId"].ToString() != "") keyVal = keyVal + "|" + pReader["ItemId"].ToString();
                        if (pReader["MatrixId"].ToString() != "") keyVal = keyVal + "|" + pReader["MatrixId"].ToString();
                        vv.Add(pReader["Code"].ToString(), keyVal);
                    }
                }
            } catch (Exception exc) {
                string error = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(error, exc);
                StatusBar.WriteError(error);
#if DEBUG
                throw;
#endif
            } finally {
                _form.Freeze(false);
            }
        }

        private void addLine(MenuClick e) {
            // Only add line on the defined parameters pane.
            if (B1Connector.GetB1Connector().Application.Forms.ActiveForm.UniqueID != _form.UniqueID) return;
            if (_form.PaneLevel != paneGeneral || _form.Mode == Form.FormModes.Find) return;
            
            string tableName = _mxParam.Columns[0].DataBind.TableName;

            _mxParam.FlushToDataSource();
            bool isEmpty = _form.SystemDataSources[tableName].Size == 1 && _mxParam.Rows.Count == 0;
            _form.SystemDataSources[tableName].InsertRecord(_mxParam.Rows.Count);
            _mxParam.LoadFromDataSource();
            if (isEmpty) {
                _mxParam.Rows.Delete(_mxParam.Rows.Count);
            }

            _form.Update();
        }

        private void delLine(MenuClick e) {
            // Only remove lines on the defined parameters pane.
            if (B1Connector.GetB1Connector().Application.Forms.ActiveForm.UniqueID != _form.UniqueID) return;
            if (_form.PaneLevel != paneGeneral || _form.Mode == Form.FormModes.Find) return;

            string tableName = _mxParam.Columns[0].DataBind.TableName;
            _form.SystemDataSources[tableName].GetValue("Code", _contextRow - 1);
            string lineId = _form.SystemDataSources[tableName].GetValue("LineId", _contextRow - 1);

            if (_form.Mode == Form.FormModes.Add || lineId == "") {
                _mxParam.Rows.Delete(_contextRow);
            } else {
                if (!string.IsNullOrEmpty(tableName)) {
                    _form.SystemDataSources[tableName].Clear();
                    _mxParam.FlushToDataSource();
                    _form.SystemDataSources[tableName].RemoveRecord(_contextRow - 1);
                    _mxParam.Rows.Clear();
                    _mxParam.LoadFromDataSource();
                    _form.Mode = Form.FormModes.Update;
                }
            }
            e.ExecuteSAPAction = false;
        }

        /// <summary>
        /// Clean up when switching to Add mode.
        /// </summary>
        private void formModeAdd(MenuClick e) {
            try {
                _form.Freeze(true);
                _btnRefresh.Enabled = false;
                CheckBoxState();
                if (_form.PaneLevel == paneFields) _form.Items[@"pGeneral"].Click();
            } catch (Exception exc) {
                string error = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(error, exc);
                StatusBar.WriteError(error);
#if DEBUG
                throw;
#endif
            } finally {
                _form.Freeze(false);
            }
        }
        #endregion

        private void formModeFind(MenuClick e) {
            _btnRefresh.Enabled = false;
        }

        private void chkUpdatePressed(ItemPressed e) {
            CheckBoxState();
        }

        private void CheckBoxState() {
            if (!_chkUpdate.Checked) {
                _chkAddRow.Checked = false;
                _chkDeleteRow.Checked = false;
            }
            _chkAddRow.Enabled = _chkUpdate.Checked;
            _chkDeleteRow.Enabled = _chkUpdate.Checked;
        }        

        /// <summary>
        /// Configuration added, updated or deleted.
        /// </summary>
        // ReSharper disable InconsistentNaming
        private void formDataUpdated(FormData e) {
            try {
                // Assign menu id.
                if (e.FormDataEventType == Form.FormDataType.Add) {
                    string menuId = UniqueStringGenerator.Next(8);
                    string updatemenu = QueryUtils.FormatQuery(string.Format("UPDATE [@{0}] SET [U_MenuId] = '{1}' WHERE [Code] = '{2}'", "COR_CUSTOM_UDTCONF", sqlEscape(menuId), sqlEscape(Code)));
                    SwissAddonFramework.Utils.SQL.ExecuteNonQuery(updatemenu);
                }

                // Drop the field settings of the previous table once the new table is saved.
                if (e.FormDataEventType == Form.FormDataType.Update && _udtChanged) {
                    string delete = QueryUtils.FormatQuery(string.Format("DELETE FROM [@{0}] WHERE [Code] = '{1}'", "COR_CUSTOM_UDTFLD", sqlEscape(Code)));
                    SwissAddonFramework.Utils.SQL.ExecuteNonQuery(delete);
                }

                // Assign line id to grid items.
                if (e.FormDataEventType == Form.FormDataType.Update || e.FormDataEventType == Form.FormDataType.Add) {
                    for (int i = 0; i < _grdFields.Rows.Count; i++) {
                        string lineId = _grdFields.GetValue("LineId", i);
                        string udt = @"
                            UPDATE [@COR_CUSTOM_UDTFLD] SET
                                [U_Field] = '{2}'
                                ,[U_Visible] = '{3}'
                                ,[U_Enabled] = '{4}'
                                ,[U_Title] = '{5}'
                                ,[U_Pos] = '{6}'
                                ,[U_LinkedTbl] = '{7}'
                                ,[U_LinkedFld] = '{8}'
                                ,[U_LinkedDesc] = '{9}'
                                ,[U_LinkedTitle] = '{10}'
                                ,[U_ShowAs] = '{11}'
                            WHERE [Code] = '{0}' AND [LineId] = {1}";
                        string strUdt = QueryUtils.FormatQuery(string.Format(udt, sqlEscape(Code), lineId, sqlEscape(_grdFields.GetValue("Field", i)), sqlEscape(_grdFields.GetValue("Visible", i)), sqlEscape(_grdFields.GetValue("Editable", i)), sqlEscape(_grdFields.GetValue("Title", i)), sqlEscape(_grdFields.GetValue("Pos", i)), _grdFields.GetValue("Linked Table", i).Replace("'", "''"), sqlEscape(_grdFields.GetValue("Value", i)), sqlEscape(_grdFields.GetValue("Description", i)), sqlEscape(_grdFields.GetValue("Description Title", i)), sqlEscape(_grdFields.GetValue("Type", i))));
                        SwissAddonFramework.Utils.SQL.ExecuteNonQuery(strUdt);
                    }
                }

                // Update The metadata and refresh the cache.
                ConfigData.RefreshCache();
                
                if (e.FormDataEventType == Form.FormDataType.Update || e.FormDataEventType == Form.FormDataType.Add) {
                    syncFields();
                }

                MenuManager.Instance.RemoveAllMenus();
                MenuManager.Instance.InitializeMenus();
                SchemaManager.Instance.InitializeSchemas();
                FunctionButtonManager.Instance.RegisterFunctionButtons();
                _udtChanged = false;

                _btnRefresh.Enabled = _form.Mode == Form.FormModes.Update;
            } catch (Exception exc) {
                string error = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(error, exc);
                StatusBar.WriteError(error);
#if DEBUG
                throw;
#endif
            }
        }
        // ReSharper restore InconsistentNaming

        private void formDataLoad(FormData e) {
            try {
                _udtChanged = false;
                CheckBoxState();
                // Switch back to general pane
                if (e.FormDataEventType != Form.FormDataType.Delete) {
                    if (_form.PaneLevel == paneFields) _form.Items[@"pGeneral"].Click();
                    _btnRefresh.Enabled = true;
                }
            } catch (Exception exc) {
                string error = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(error, exc);
                StatusBar.WriteError(error);
#if DEBUG
                throw;
#endif
            }
        }

        /// <summary>
        /// Validates the configuration form before saving.
        /// </summary>
        private void formDataValidate(FormData e) {
            try {
                try {
                    _form.Freeze(true);
                    _txtFormTitle.Value = _txtFormTitle.Value.Trim();
                    _txtSourceFormType.Value = _txtSourceFormType.Value.Trim();
                    _txtMenuName.Value = _txtMenuName.Value.Trim();
                    _txtTargetFormType.Value = _txtTargetFormType.Value.Trim();
                    _txtFilter.Value = _txtFilter.Value.Trim();
                    _txtNameId.Value = _txtNameId.Value.Trim();
                    var mandatoryMissingList = new List<string>();
                    if (string.IsNullOrEmpty(_cmbUDT.Value)) mandatoryMissingList.Add("- User-defined Table");
                    if (string.IsNullOrEmpty(_txtFormTitle.Value)) mandatoryMissingList.Add("- Form Title");
                    if (string.IsNullOrEmpty(_txtSourceFormType.Value) && string.IsNullOrEmpty(_cmbParent.Value)) mandatoryMissingList.Add("- Form Type or Parent");
                    if (string.IsNullOrEmpty(_txtMenuName.Value)) mandatoryMissingList.Add("- Menu Name");
                    
                    if (mandatoryMissingList.Count > 0) {
                        var mandatoryMissing = new StringBuilder(UDTUtils.Translate("ERR_MissingValues") + "\n");
                        foreach (string value in mandatoryMissingList) {
                            mandatoryMissing.AppendLine(value);
                        }
                        MessageBox.Show(mandatoryMissing.ToString(), OK);
                        e.ExecuteSAPAction = false;
                        return;
                    }

                    // Check NameID, must start with a character, and may contain alphanumeric characters.
                    if (!string.IsNullOrEmpty(_txtNameId.Value)) {
                        var nameIdValidationRegEx = new Regex(@"^[a-zA-Z][\d\w]*$", RegexOptions.IgnoreCase);
                        if (!nameIdValidationRegEx.IsMatch(_txtNameId.Value)) {
                            MessageBox.Show(UDTUtils.Translate("ERR_NameIdValidationError"), OK);
                            e.ExecuteSAPAction = false;
                            return;
                        }
                    }

                    // Check if NameId is unique.
                    if (!string.IsNullOrEmpty(_txtNameId.Value)) {
                        string nameIdOccurrences = QueryUtils.FormatQuery(string.Format("SELECT COUNT(*) FROM [@COR_CUSTOM_UDTCONF] WHERE [Code] != '{0}' AND ISNULL([U_NameId],'') = '{1}'", sqlEscape(Code), sqlEscape(_txtNameId.Value)));
                        int numberOfOccurrences = Convert.ToInt32(SwissAddonFramework.Utils.SQL.ExecuteScalar(nameIdOccurrences));
                        if (numberOfOccurrences > 0) {
                            MessageBox.Show(UDTUtils.Translate("ERR_NameIdMustBeUnique"), OK);
                            e.ExecuteSAPAction = false;
                            return;
                        }
                    }

                    string codeOccurrences = QueryUtils.FormatQuery(string.Format(@"SELECT COUNT(*) FROM [CUFD] WHERE [TableID] = '@{0}'AND [AliasID] = 'Code'", sqlEscape(_cmbUDT.Value)));
                    String qCode = SwissAddonFramework.Utils.SQL.ExecuteScalar(codeOccurrences).ToString();
                    if (qCode != "0") {
                        MessageBox.Show(UDTUtils.Translate("ERR_CodeUdfExists"), OK);
                        e.ExecuteSAPAction = false;
                        return;
                    }

                    // Check table for Description
                    string tablechk = _cmbUDT.Value.Trim();
                    string qTable = QueryUtils.FormatQuery(string.Format(@"SELECT ISNULL([Descr],'') AS [Description] FROM [OUTB] WHERE [TableName] = '{0}'", sqlEscape(tablechk)));
                    string fTable = SwissAddonFramework.Utils.SQL.ExecuteScalar(qTable).ToString();
                    if (string.IsNullOrEmpty(fTable)) {
                        MessageBox.Show(UDTUtils.Translate("ERR_MissingUDTDescription"), OK);
                        e.ExecuteSAPAction = false;
                        return;
                    }

                    // Check grid for valid values
                    for (int i = 0; i < _grdFields.Rows.Count; i++) {
                        string fieldName = _grdFields.GetValue("Field", i);
                        string linkedTable = _grdFields.GetValue("Linked Table", i);
                        string linkedField = _grdFields.GetValue("Value", i);
                        string linkedDescription = _grdFields.GetValue("Description", i);
                        string fieldType = _grdFields.GetValue("Type", i);

                        if (!string.IsNullOrEmpty(linkedTable)) {
                            // If one linked field is specified, the other must also be specified.
                            if (string.IsNullOrEmpty(linkedField) || string.IsNullOrEmpty(linkedDescription)) {
                                MessageBox.Show(UDTUtils.Translate("ERR_LinkedValueDescMandatory"), OK);
                                e.ExecuteSAPAction = false;
                                return;
                            }
                        }

                        // Only validate linkedtable if it is not a query
                        if (!string.IsNullOrEmpty(linkedTable) && !linkedTableIsQuery(i)) {
                            // Check that linked table exists.
                            if (!DatabaseSchema.TableExists(linkedTable)) {
                                MessageBox.Show(string.Format("{0}: {1}", UDTUtils.Translate("ERR_InvalidTable"), linkedTable), OK);
                                e.ExecuteSAPAction = false;
                                return;
                            }

                            // Check that linked value exists.
                            if (!string.IsNullOrEmpty(linkedField) && !DatabaseSchema.ColumnExists(linkedTable, linkedField)) {
                                MessageBox.Show(string.Format("{0}: {1}", UDTUtils.Translate("ERR_InvalidColumn"), linkedField), OK);
                                e.ExecuteSAPAction = false;
                                return;
                            }

                            if (!string.IsNullOrEmpty(linkedDescription)) {
                                // Check that linked description exists.
                                if (!DatabaseSchema.ColumnExists(linkedTable, linkedDescription)) {
                                    MessageBox.Show(string.Format("{0}: {1}", UDTUtils.Translate("ERR_InvalidColumn"), linkedDescription), OK);
                                    e.ExecuteSAPAction = false;
                                    return;
                                }

                                // Check that linked description is respectively different than linked field.
                                if (linkedDescription.ToLower() == linkedField.ToLower() && fieldType == "C2") {
                                    MessageBox.Show("Linked Value and Linked Description cannot be the same.", OK);
                                    e.ExecuteSAPAction = false;
                                    return;
                                }
                            }
                            // Check that linked field is alphanumeric
                            string checkTable = "@" + ComboBox.GetFromUID(_form, "cUDT").Value;
                            string type = DatabaseSchema.GetColumnDataType(checkTable, fieldName);
                            if (type != null && type.ToLower() != "nvarchar") {
                                string message = string.Format("{0} ({1}).", UDTUtils.Translate("ERR_LinkedFieldAlpha"), fieldName);
                                MessageBox.Show(message, OK);
                                e.ExecuteSAPAction = false;
                                return;
                            }
                        }
                    }
                } catch (Exception exc) {
                    string error = UDTUtils.Translate("ERR_UnexpectedError");
                    UDTUtils.Log(error, exc);
                    StatusBar.WriteError(error);
#if DEBUG
                    throw;
#endif
                }
            } finally { 
                _form.Freeze(false);
            }
        }

        private void folderGeneralClicked(Click e) {
            try {
                e.Form.Freeze(true);
                e.Form.PaneLevel = paneGeneral;
                _cmbUDT.Enabled = true;
                if (e.Form.ContainsItem(@"COR_FUNC")) Item.GetFromUID(e.Form, @"COR_FUNC").Visible = true;
            } catch (Exception exc) {
                string error = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(error, exc);
                StatusBar.WriteError(error);
#if DEBUG
                throw;
#endif
            } finally {
                e.Form.Freeze(false);
            }
        }

        private void folderFieldsClicked(Click e) {
            try {
                e.Form.Freeze(true);
                bool clickNotAllowed = false;
                bool showMessage = false;
                switch (e.Form.Mode) {
                    case Form.FormModes.Find:
                        clickNotAllowed = true;
                        break;
                    case Form.FormModes.Add:
                        clickNotAllowed = true;
                        showMessage = true;
                        break;
                    case Form.FormModes.Update:
                        if (_udtChanged) {
                            clickNotAllowed = true;
                            showMessage = true;
                        }
                        break;
                }
                if (clickNotAllowed) {
                    e.ExecuteSAPAction = false;
                    if (showMessage) {
                        StatusBar.WriteError(UDTUtils.Translate("ERR_SaveChangesFirst"));
                    }
                }
                else {
                    _txtFormTitle.Active = true; // workaround because there is a bugging focus on the fields grid
                    e.Form.PaneLevel = paneFields;
                    refreshFieldsGrid();
                    if (_cmbUDT.Active) {
                        _txtFormTitle.Active = true; // workaround because the combobox always takes the focus without specifing this code.
                    }
                    _cmbUDT.Enabled = false;
                }
                if (e.Form.ContainsItem(@"COR_FUNC")) Item.GetFromUID(e.Form, @"COR_FUNC").Visible = false;
            }  catch (Exception exc) {
                string error = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(error, exc);
                StatusBar.WriteError(error);
#if DEBUG
                throw;
#endif
            } finally {
                e.Form.Freeze(false);
            }
        }

        /// <summary>
        /// Determines whether the specified linked table is a query.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns><c>true</c> if the specified linked table is a query; otherwise, <c>false</c>.</returns>
        private bool linkedTableIsQuery(int row) {
            var isQry = false;
            var lTable = _grdFields.GetValue("Linked Table", row).Trim();
            isQry = !string.IsNullOrEmpty(lTable) && lTable.Trim().ToUpper().StartsWith("SELECT ");
            return isQry;
        }

        private void fieldValueGotFocus(GotFocus e) {
            try {
                if (!linkedTableIsQuery(e.Row)) {
                    string linkedTable = _grdFields.GetValue("Linked Table", e.Row).Trim();
                    if (string.IsNullOrEmpty(linkedTable)) {
                        _fieldValueCFL.Query.Query = string.Empty;
                    }
                    else {
                        if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA) {
                            _fieldValueCFL.Query.Query =
                                    string.Format(@"
                                        SELECT sc.column_name AS ""Field"" 
                                        FROM sys.columns AS sc 
                                        JOIN sys.objects AS so ON (so.schema_name = sc.schema_name AND so.object_oid = sc.table_oid) 
                                        WHERE so.schema_name = '{0}' 
                                        AND so.object_type = 'TABLE' 
                                        AND so.object_name = '{1}' 
                                        ORDER BY sc.position", B1Connector.GetB1Connector().Company.CompanyDB, sqlEscape(linkedTable));
                        }
                        else {
                            _fieldValueCFL.Query.Query = string.Format(@"
                                        SELECT sc.[name] as [field] 
                                        FROM sys.columns AS sc 
                                        JOIN sys.objects AS so ON so.object_id = sc.object_id 
                                        WHERE so.type = 'u' and so.[name] = '{0}' 
                                        ORDER BY sc.column_id", sqlEscape(linkedTable));
                        }
                    }
                }
            }
            catch (Exception exc) {
                string error = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(error, exc);
                StatusBar.WriteError(error);
#if DEBUG
                throw;
#endif
            }
        }

        #region Menu Handlers
        private void remove(MenuClick e) {
            if (B1Connector.GetB1Connector().Application.Forms.ActiveForm.UniqueID != _form.UniqueID) return;
            try {
                // Confirms and deletes Configuration.
                var response = MessageBox.Show(UDTUtils.Translate("MSG_ConfirmDefinitionRemoval"),OK,UDTUtils.Translate("Cancel"),MessageBox.Buttons.Button2);
                if(response == MessageBox.Buttons.Button2) {
                    e.ExecuteSAPAction = false;
                } else {
                    string sQuery = QueryUtils.FormatQuery("DELETE FROM [@COR_CUSTOM_UDTFLD] WHERE [Code] = '" + sqlEscape(Code) + "'");
                    SwissAddonFramework.Utils.SQL.ExecuteNonQuery(sQuery);
                }
            } catch (Exception exc) {
                string error = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(error, exc);
                StatusBar.WriteError(error);
#if DEBUG
                throw;
#endif
            }
        }

        private void insertPlaceholderMenuClicked(MenuClick e) {
            try {
                ConfigData.Parameter param = _menusAdded[e.UniqueId];
                string newVal = "@Par";
                if (_form.ActiveItem != "tFormTitle") {
                    if ("A;D".Contains(param.ParamType) || string.IsNullOrEmpty(param.ParamType)) {
                        newVal = @"'@Par'";
                    }
                }
                newVal = newVal.Replace("@Par", "[{%}" + param.Key + "]");
                SendKeys.Send(newVal);
            } catch (Exception exc) {
                string error = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(error, exc);
                StatusBar.WriteError(error);
#if DEBUG
                throw;
#endif
            }
        }
        #endregion

        private void okPressed(ItemPressed e) {
            // Assign Code
            if (e.Form.Mode == Form.FormModes.Add || e.Form.Mode == Form.FormModes.Update) {
                try {
                    string cQuery = QueryUtils.FormatQuery(string.Format("SELECT ISNULL(MAX([Code]),0) FROM [@{0}]", "COR_CUSTOM_UDTCONF"));
                    if (string.IsNullOrEmpty(Code)) {
                        int newCode = Convert.ToInt32(SwissAddonFramework.Utils.SQL.ExecuteScalar(cQuery)) + 1;
                        Code = newCode.ToString("00000000");
                    }
                    // Add a row if params grid is empty.
                    if (_mxParam.Rows.Count < 1) _mxParam.Rows.Add(1);
                } catch (Exception exc) {
                    string error = UDTUtils.Translate("ERR_UnexpectedError");
                    UDTUtils.Log(error, exc);
                    StatusBar.WriteError(error);
#if DEBUG
                    throw;
#endif
                }
            }
        }

        private void btnRefreshPressed(ItemPressed e) {
            try {
                syncFields();
                StatusBar.WriteSucess("Fields refreshed.");
            } catch (Exception exc) {
                string error = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(error, exc);
                StatusBar.WriteError(error);
#if DEBUG
                throw;
#endif
            }
        }

        private void refreshFieldsGrid() {
            try {
                _form.Freeze(true);
                var fields = new Hashtable();
                var tableMetadata = FieldMetadata.GetMetadata(Code);
                if (tableMetadata == null) return;
                foreach (var field in tableMetadata) {
                    if (!fields.Contains(field.FieldName)) fields.Add(field.FieldName, string.Empty);
                }

                string query = QueryUtils.FormatQuery(string.Format("SELECT [U_Field] FROM [@{0}] WHERE [Code] = '{1}'", "COR_CUSTOM_UDTFLD", sqlEscape(Code)));
                using (var r = SwissAddonFramework.Utils.SQL.ExecuteReader(query)) {
                    while (r.Read()) {
                        string field = r["U_Field"].ToString();
                        if (!string.IsNullOrEmpty(field) && !fields.Contains(field) && field != "Code") {
                            string delete = QueryUtils.FormatQuery(string.Format("DELETE FROM [@{0}] WHERE [Code] = '{1}' AND [U_Field] = '{2}'", "COR_CUSTOM_UDTFLD", sqlEscape(Code), sqlEscape(field)));
                            SwissAddonFramework.Utils.SQL.ExecuteNonQuery(delete);
                        }
                    }
                }

                syncFields();

                string gridQryFmt = QueryUtils.FormatQuery(GRID_FIELDS_QUERY.Replace("@@Code", sqlEscape(Code)));
                _grdFields.ExecuteQuery(gridQryFmt);
                _grdFields.RemoveAllHandlers();
                _grdFields.Columns["LineId"].Visible = false;
                _grdFields.Columns["Sys"].Visible = false;
                _grdFields.Columns["Field"].Editable = false;
                _grdFields.Columns["Visible"].Type = GridColumn.Types.CheckBox;
                _grdFields.Columns["Visible"].BackgroundColor = Color.Azure;
                _grdFields.Columns["Editable"].Type = GridColumn.Types.CheckBox;
                _grdFields.Columns["Editable"].BackgroundColor = Color.Azure;
                _grdFields.Columns["Title"].BackgroundColor = Color.Azure;
                _grdFields.Columns["Pos"].BackgroundColor = Color.Azure;
                _grdFields.Columns["Linked Table"].BackgroundColor = Color.Bisque;
                _grdFields.Columns["Value"].BackgroundColor = Color.Bisque;
                _grdFields.Columns["Description"].BackgroundColor = Color.Bisque;
                _grdFields.Columns["Description Title"].BackgroundColor = Color.Bisque;
                _grdFields.Columns["Type"].Type = GridColumn.Types.ComboBox;
                _grdFields.Columns["Type"].BackgroundColor = Color.Bisque;
                ((ComboBoxGridColumn)_grdFields.Columns["Type"].SpecificGridColumn).DisplayType = ComboBoxGridColumn.DisplayTypes.Description;
                ValidValues vv = ((ComboBoxGridColumn)_grdFields.Columns["Type"].SpecificGridColumn).ValidValues;
                vv.Add(@"C2", @"ChooseFromList");
                vv.Add(@"D1", @"ComboBox");

                setFieldGridEventHandlers();
                _grdFields.AutoResizeColumns();
            } finally {
                _form.Freeze(false);
            }
        }

        private void buildPlaceHolderMenu() {
            int menuCount = 0;
            var sbParams = new StringBuilder();
            for (int i = 0; i < _mxParam.Rows.Count; i++) {
                string panelId = _mxParam.GetValue("cParamId", i);
                if (string.IsNullOrEmpty(panelId)) continue;
                string paramDesc = _mxParam.GetValue("tDesc", i);
                string paramExpr = _mxParam.GetValue("tExpr", i);
                sbParams.AppendLine(panelId + '|' + paramDesc + '|' + paramExpr);
            }
            var parsedParams = ConfigData.GetParameter(sbParams.ToString());
            
            // Add Menu hiearchy.
            MenuItem itemMenu = MenuItem.GetFromUID("1280");
            var menuAn = MenuItem.CreateNew("CORUDTMA");
            menuAn.Value = UDTUtils.Translate("LBL_InsertParameter");
            menuAn.Type = MenuItem.MenuType.mt_POPUP;
            itemMenu.SubMenus.AddMenuItem(menuAn);
            _menusAdded = new Dictionary<string, ConfigData.Parameter>();
            if (!parsedParams.ContainsKey("DocKey")) {
                parsedParams.Add("DocKey", new ConfigData.Parameter("DocKey", "DocKey", "", "DocKey", "", "", "A"));
            }
            foreach (string parsedParamKey in parsedParams.Keys) {
                if (!_menusAdded.ContainsKey(parsedParamKey)) {
                    var menuItem = MenuItem.CreateNew("CORUDT" + menuCount.ToString("00"));
                    menuItem.Value = parsedParamKey;
                    menuItem.Type = MenuItem.MenuType.mt_STRING;
                    menuAn.SubMenus.AddMenuItem(menuItem);
                    menuCount++;
                    _menusAdded.Add(menuItem.UniqueID, parsedParams[parsedParamKey]);

                    // Add event.
                    menuItem.RemoveAllHandlers();
                    menuItem.AddHandler_Click(insertPlaceholderMenuClicked);
                }
            }
            itemMenu.Load();
        }
        private Dictionary<string, ConfigData.Parameter> _menusAdded = new Dictionary<string,ConfigData.Parameter>();

        private void removePlaceholderMenu() {
            foreach (string menuUid in _menusAdded.Keys) {
                try {
                    MenuItem.GetFromUID("CORUDTMA").SubMenus.Remove(menuUid);
                } catch { } // Swallow. (Only the first run will succeed).
            }
            try {
                MenuItem.GetFromUID("1280").SubMenus.Remove("CORUDTMA");
            } catch { } // Swallow. (Only the first run will succeed).
        }

        /// <summary>
        /// Syncronize fields from UDT: Check if fields declared exist in the UDT; if not, write them to database.
        /// </summary>
        private void syncFields() {
            string LineCode = QueryUtils.FormatQuery(string.Format("SELECT [LineId] FROM [@{0}] WHERE [Code] = '{1}' AND [U_Field] = 'Code'", "COR_CUSTOM_UDTFLD", sqlEscape(Code)));
            object codeLine = SwissAddonFramework.Utils.SQL.ExecuteScalar(LineCode);
            if (codeLine == null) {
                string checkLines = QueryUtils.FormatQuery(string.Format("UPDATE [@{0}] SET [LineId] = [LineId] + 1 WHERE [Code] = '{1}'", "COR_CUSTOM_UDTFLD", sqlEscape(Code)));
                string createCode = QueryUtils.FormatQuery(string.Format("INSERT INTO [@{0}] ([Code],[LineId],[Object],[U_Field],[U_Sys],[U_Visible],[U_Enabled],[U_Title],[U_LinkedTbl],[U_LinkedFld],[U_LinkedDesc],[U_ShowAs]) VALUES ('{1}', 1, '{2}', 'Code','Y','N','N','Code','','','','D1') ", "COR_CUSTOM_UDTFLD", sqlEscape(Code), "COR_CUSTOM_UDTCONF"));
                SwissAddonFramework.Utils.SQL.ExecuteNonQuery(checkLines);
                SwissAddonFramework.Utils.SQL.ExecuteNonQuery(createCode);               
            }
            var udtMetadata = FieldMetadata.GetMetadata(Code);
            foreach (var field in udtMetadata) {
                string sQuery = QueryUtils.FormatQuery(string.Format("SELECT [LineId] FROM [@{0}] WHERE [Code] = '{1}' AND [U_Field] = '{2}'", "COR_CUSTOM_UDTFLD", sqlEscape(Code), sqlEscape(field.FieldName)));
                object retval = SwissAddonFramework.Utils.SQL.ExecuteScalar(sQuery);
                if (retval == null) {
                    // Insert metadata.
                    string maxQuery = QueryUtils.FormatQuery(string.Format("SELECT ISNULL(MAX([LineId]),0) FROM [@{0}] WHERE [Code] = '{1}'", "COR_CUSTOM_UDTFLD", sqlEscape(Code)));
                    int newCode = Convert.ToInt32(SwissAddonFramework.Utils.SQL.ExecuteScalar(maxQuery)) + 1;

                    string LinkedTableUDF = "";
                    string LinkedValueUDF = "";
                    string LinkedDescUDF = "";
                    if (!string.IsNullOrEmpty(field.LinkedTableUDF)) {
                        LinkedValueUDF = "Code";
                        LinkedDescUDF = "Name";
                        LinkedTableUDF = "@" + field.LinkedTableUDF;
                    }
                    string sFieldCreation = QueryUtils.FormatQuery(string.Format("INSERT INTO [@{0}] ([Code],[LineId],[Object],[U_Field],[U_Sys],[U_Visible],[U_Enabled],[U_Title],[U_LinkedTbl],[U_LinkedFld],[U_LinkedDesc],[U_ShowAs]) Values ('{1}', {2}, '{3}', '{4}','Y','Y','Y','{5}','{6}','{7}','{8}','D1') ", "COR_CUSTOM_UDTFLD", sqlEscape(Code), newCode, "COR_CUSTOM_UDTCONF", sqlEscape(field.FieldName), sqlEscape(field.DescriptionUDF), sqlEscape(LinkedTableUDF), sqlEscape(LinkedValueUDF), sqlEscape(LinkedDescUDF)));
                    SwissAddonFramework.Utils.SQL.ExecuteNonQuery(sFieldCreation);
                } 
            }            
        }

        /// <summary>
        /// Doubles single quotes so the value can be placed inside a SQL string literal.
        /// </summary>
        private static string sqlEscape(string value) {
            return value == null ? null : value.Replace("'", "''");
        }

        private void fillUDTCombo() {
            string sQuery = QueryUtils.FormatQuery(@"SELECT [TableName], [Descr] FROM [OUTB] WHERE [ObjectType] = 0 ORDER BY [TableName]");
            var udtList = UDTExcludeList.Instance;

            using (DbDataReader response = B1Connector.GetB1Connector().ExecuteReader(sQuery)) {
                while (response.Read()) {
                    string nomeT = response["TableName"].ToString();
                    if (!udtList.Contains(nomeT))
                        _cmbUDT.ValidValues.Add(nomeT, response["Descr"].ToString());
                }
            }
        }

        private void addTableToUDTCombo(string tableName) {
            if (!UDTExcludeList.Instance.Contains(tableName)) {
                string sQuery = QueryUtils.FormatQuery(string.Format(@"SELECT [Descr] FROM [OUTB] WHERE [ObjectType] = 0 AND [TableName] = '{0}'", sqlEscape(tableName)));
                object descrValue = SwissAddonFramework.Utils.SQL.ExecuteScalar(sQuery);
                if (descrValue != null) {
                    string udtDescription = descrValue.ToString();
                    _cmbUDT.ValidValues.Add(tableName, udtDescription);
                }
            }
        }

        private void removeTableFromUDTCombo(string tableName) {
            // Search the index
            int index = -1;
            for (int i = 0; i < _cmbUDT.ValidValues.Values.Count; i++) {
                if (_cmbUDT.ValidValues.Values[i].Value.ToUpper() == tableName.ToUpper()) {
                    index = i;
                    break;
                }
            }
            if (index >= 0) {
                _cmbUDT.ValidValues.Remove(index);
            }
        }

        private void updateTableFromUDTCombo(string tableName) {
            if (!UDTExcludeList.Instance.Contains(tableName)) {
                string selectedUDT = _cmbUDT.Value;
                bool reselectUDT = false;
                if (tableName.ToUpper() == selectedUDT.ToUpper()) {
                    // Set the combo null before remove to avoid an error on combo removal.
                    _cmbUDT.Value = null;
                    reselectUDT = true;
                }
                removeTableFromUDTCombo(tableName);
                addTableToUDTCombo(tableName);
                if (!string.IsNullOrEmpty(selectedUDT)) {
                    if (reselectUDT) {
                        _cmbUDT.Value = selectedUDT;
                    }
                }                
            }
        }

        /// <summary>
        /// Disables the inconsistent UDT handlers.
        /// </summary>
        private void disableInconsistentUDTHandlers() {
            try {
                var inconsistentUDTHandlers = InconsistentUDTHandlers.GetInconsistentUDTHandlers();
                if (inconsistentUDTHandlers != null && inconsistentUDTHandlers.Count > 0) {
                    foreach (var udtHandler in inconsistentUDTHandlers) {
                        udtHandler.Disable();
                    }
                    var ifrm = new InconsistentUDTHandlersForm(inconsistentUDTHandlers);
                    ifrm.Load();
                }
            } catch (Exception ex) {
                Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Prevents the Code field from being modified.
        /// </summary>
        /// <param name="e">The <see cref="SwissAddonFramework.UI.EventHandling.ItemEvents.Click">Click</see> event arguments.</param>
        private void codeFieldClick(Click e) {
            if (_grdFields.GetValue("Field", e.Row) == "Code") {
                e.ExecuteSAPAction = false;
                StatusBar.WriteError(UDTUtils.Translate("ERR_ActionNotAllowed"));
            }
        }

        private void linkedTableValidate(Validate e) {
            try {
                if (e.ItemChanged && !linkedTableIsQuery(e.Row)) {
                    // Clear the linked fields on changing the linked table
                    _grdFields.SetValue("Value", e.Row, string.Empty);
                    _grdFields.SetValue("Description", e.Row, string.Empty);

                    // Validate that linked table exists.
                    string lnTable = _grdFields.GetValue("Linked Table", e.Row);
                    if (string.IsNullOrEmpty(lnTable)) return;
                    var tmColnm = SQLUtils.GetAllColumnNames(lnTable);
                    if (tmColnm.Count == 0) {
                        e.ExecuteSAPAction = false;
                        string composite = string.Format("{0}: {1}", UDTUtils.Translate("ERR_TableNotFound"), lnTable);
                        StatusBar.WriteError(composite);
                    }
                }
            } catch (Exception exc) {
                string error = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(error, exc);
                StatusBar.WriteError(error);
#if DEBUG
                throw;
#endif
            }
        }
    }
}
