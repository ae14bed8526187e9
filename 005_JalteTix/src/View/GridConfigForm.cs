/*
 * Builds and runs the editor window for a grid configuration. The window is created from an XML
 * layout, and its lists are filled from the client's main menu, a fixed set of form-type codes and
 * database queries. Its four tabs (opening, parameters, query, columns) are enabled, cleared or
 * shown according to the choices held in GridConfigFormData. The constructor's CreateForm
 * registers every handler and fills every list before Show loads the window and applies the
 * defaults in PostFormLoad. Validation runs in the before-add/update handler, and a successful
 * save reinitialises GridHandler. Right-click handlers store a matrix and row in two fields, which
 * the add-row and delete-row menu handlers then read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JalteTix.Logic;
using JalteTix.View.FormValidation;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using SwissAddonFramework.Utils;

namespace JalteTix.View
{
    /// <summary>
    /// The GridConfigForm
    /// </summary>
    internal class GridConfigForm : ICustomizeForm
    {
        /// <summary>
        /// Starting value of the permission field. PermissionUpdate replaces it with whatever value
        /// it is given.
        /// </summary>
        private const string FullPermission = "111111111111111";

        private const string YesValue = "Y";

        private const string NoValue = "N";

        /// <summary>
        /// Find Menu UID
        /// </summary>
        private const string FindMenuUID = "1281";

        /// <summary>
        /// Add Menu UID
        /// </summary>
        private const string AddMenuUID = "1282";

        /// <summary>
        /// Add row menu option
        /// </summary>
        private const string AddRowMenuUID = "1292";

        /// <summary>
        /// Delete row menu option
        /// </summary>
        private const string DeleteRowMenuUID = "1293";

        /// <summary>
        /// Opening tab
        /// </summary>
        private const int PaneLevelOpening = 1;

        /// <summary>
        /// Parameters tab
        /// </summary>
        private const int PaneLevelParameters = 2;

        /// <summary>
        /// Query tab
        /// </summary>
        private const int PaneLevelQuery = 3;

        /// <summary>
        /// Column config tab
        /// </summary>
        private const int PaneLevelColumn = 4;

        /// <summary>
        /// Form
        /// </summary>
        private Form form;

        /// <summary>
        /// Form data
        /// </summary>
        private GridConfigFormData formData;

        /// <summary>
        /// Form validator
        /// </summary>
        private FormValidator validator;

        /// <summary>
        /// FormXmlPath
        /// </summary>
        private readonly string FormXmlPath = Constants.XMLPATH + "GridConfigForm.xml";

        /// <summary>
        /// Permission flags
        /// </summary>
        private string permission = GridConfigForm.FullPermission;

        /// <summary>
        /// Which matrix was right clicked
        /// </summary>
        private string rightClickMatrixUID = string.Empty;

        /// <summary>
        /// Which row was right clicked
        /// </summary>
        private int rightClickRow = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridConfigForm"/> class.
        /// Constructor
        /// </summary>
        public GridConfigForm()
        {
            // All setup happens here: layout loading, handler registration, list filling and
            // switching to Add mode. The window therefore exists with filled lists before Show is
            // called, and any failure in that setup is thrown out of the constructor.
            this.CreateForm();
        }

        /// <summary>
        /// Loads the window built by the constructor and applies the default tab and option state.
        /// The finally block unfreezes the window even when PostFormLoad throws and the exception
        /// is logged.
        /// </summary>
        public void Show()
        {
            try
            {
                this.form.Load();
                this.form.Freeze(true);
                // PostFormLoad sets the pane level, the option defaults and the focus on the
                // loaded window, so it runs after Load and while the window is frozen.
                this.PostFormLoad();
            }
            catch (Exception ex)
            {
                // With a debugger attached, execution stops here before logging. HandleException
                // then breaks a second time for the same exception.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Creates the form
        /// </summary>
        private void CreateForm()
        {
            System.Xml.XmlDocument xmlFormTemplate = new System.Xml.XmlDocument();
            // The layout path is Constants.XMLPATH followed by the file name. Nothing here catches
            // a missing or malformed file, so such a file makes the constructor throw.
            xmlFormTemplate.Load(this.FormXmlPath);
            // The layout XML goes through the language manager before the window is built from it,
            // so the window is created from the translated texts.
            SwissAddonFramework.Language.LanguageManager.TranslateXml("EVVILIX", xmlFormTemplate);
            // A new suffix from UniqueStringGenerator gives every instance its own unique ID.
            // FindClicked, AddClicked and AddRowClicked compare that ID with the active window's
            // ID.
            string suid = "RENROLOR_CUSTOM_GRD" + SwissAddonFramework.Utils.UniqueStringGenerator.Next();
            this.form = Form.GetFormFromXML(xmlFormTemplate.OuterXml, suid);
            // formData and validator both wrap the window just created, so they must be built
            // after GetFormFromXML returns.
            this.formData = new GridConfigFormData(this.form);
            this.validator = new FormValidator(this.form);
            // A failed validation is reported in a message box, the label of each failing field is
            // highlighted, and focus moves to the field.
            this.validator.ShowErrorsInMessageBox = true;
            this.validator.HighlightLabels = true;
            this.validator.SetFocusOnControl = true;
            // The order is handlers, then list values, then the preview grid columns, and finally
            // Add mode. The window therefore opens as a new, empty configuration.
            this.RegisterHandlers();
            this.SetValidValues();
            this.CreateParamViewGrid();
            // Add mode marks the window as holding a new configuration. FormDataLoaded switches it
            // to OK once a stored record is loaded.
            this.form.Mode = ModeComponent.FormModes.Add;
        }

        /// <summary>
        /// Creates the parameter view grid
        /// </summary>
        private void CreateParamViewGrid()
        {
            // Adds the two read-only columns of the parameter preview grid only when its data
            // table has no columns yet. SetQueryTab calls this method on every refresh, and the
            // check stops the columns from being added twice.
            Grid grid = Grid.GetFromUID(this.form, "G_PARMVIEW");
            IEnumerator<KeyValuePair<string, DataColumn>> cols = grid.DataTable.Columns.GetEnumerator();
            // MoveNext returning false means the column collection is empty. The enumerator is
            // used only for this emptiness check.
            if (!cols.MoveNext())
            {
                //No columns defined, add columns
                grid.DataTable.Columns.Add("PARAM", DataColumn.DataColumnTypes.db_Alpha, 254);
                grid.DataTable.Columns.Add("DESC", DataColumn.DataColumnTypes.db_Alpha, 254);

                // The row header column is hidden and both data columns are read-only, since the
                // grid only mirrors the rows of the parameter matrices.
                grid.Columns["RowsHeader"].Visible = false;
                GridColumn paramHeader = grid.Columns["PARAM"];
                paramHeader.Value = "Parameter";
                paramHeader.Editable = false;
                GridColumn descHeader = grid.Columns["DESC"];
                descHeader.Value = "Description";
                descHeader.Editable = false;
                // Widths are fitted once, right after the columns and their header texts are set.
                grid.AutoResizeColumns();
            }
        }

        /// <summary>
        /// Register handlers
        /// </summary>
        private void RegisterHandlers()
        {
            // All four tab folders share FolderClicked, which takes the new pane level from the
            // ValOn value of the clicked folder.
            Folder.GetFromUID(this.form, "F_OPENING").AddHandler_Click(ModeComponent.FormModes.Undefined, FolderClicked);
            Folder.GetFromUID(this.form, "F_PARAMS").AddHandler_Click(ModeComponent.FormModes.Undefined, FolderClicked);
            Folder.GetFromUID(this.form, "F_QUERY").AddHandler_Click(ModeComponent.FormModes.Undefined, FolderClicked);
            Folder.GetFromUID(this.form, "F_CCONF").AddHandler_Click(ModeComponent.FormModes.Undefined, FolderClicked);

            // Each form-data registration passes a before handler and an after handler. Load has
            // only an after step. Add and update share FormValidate before and FormUpdated after.
            // Delete asks for confirmation before and resets the window after.
            this.form.AddHandler_FormData(Form.FormDataType.Load, null, this.FormDataLoaded);
            this.form.AddHandler_FormData(Form.FormDataType.Add, this.FormValidate, this.FormUpdated);
            this.form.AddHandler_FormData(Form.FormDataType.Update, this.FormValidate, this.FormUpdated);
            this.form.AddHandler_FormData(Form.FormDataType.Delete, this.FormDataDelete, this.FormDataDeleted);

            // The close handler removes the four menu handlers registered below, because those sit
            // on application-wide menu items and not on this window.
            this.form.AddHandler_Close(ModeComponent.FormModes.Undefined, null, this.FormClosed);
            // These menu items are shared by every window, which is why FindClicked and AddClicked
            // first check that this window is the active one.
            MenuItem.GetFromUID(FindMenuUID).AddHandler_Click(null, this.FindClicked);
            MenuItem.GetFromUID(AddMenuUID).AddHandler_Click(null, this.AddClicked);
            MenuItem.GetFromUID(AddRowMenuUID).AddHandler_Click(this.AddRowClicked);
            MenuItem.GetFromUID(DeleteRowMenuUID).AddHandler_Click(this.DeleteRowClicked);

            // Both parameter matrices share one right-click pair, which records the matrix and row
            // that the add-row and delete-row menus act on.
            Matrix.GetFromUID(this.form, "M_EFPARAMS").AddHandler_RightClick(this.MatrixRightClickBefore, this.MatrixRightClickAfter);
            Matrix.GetFromUID(this.form, "M_DPARAMS").AddHandler_RightClick(this.MatrixRightClickBefore, this.MatrixRightClickAfter);
            // Choosing a value in the designer PARAM combo rebuilds that row's syntax, and
            // clicking the cell opens a choose-from list. The WB_DES column of M_COLS uses the
            // same click handler, which tells the two matrices apart by ItemUID.
            Matrix.GetFromUID(this.form, "M_DPARAMS").Columns["PARAM"].AddHandler_ComboSelect(ModeComponent.FormModes.Undefined, null, this.DesignerParameterSelected);
            Matrix.GetFromUID(this.form, "M_DPARAMS").Columns["PARAM"].AddHandler_Click(ModeComponent.FormModes.Undefined, this.DesignerParameterClicked);
            Matrix.GetFromUID(this.form, "M_COLS").Columns["WB_DES"].AddHandler_Click(ModeComponent.FormModes.Undefined, this.DesignerParameterClicked);
            // A link press in the LINK column of the columns matrix opens the code editor when the
            // row's LINKTO value is -1 or -2.
            Matrix.GetFromUID(this.form, "M_COLS").Columns["LINK"].AddHandler_LinkPressed(ModeComponent.FormModes.Undefined, this.ExpressionLinkPressed);

            // All five opening options share OpenByChanged, which reapplies the opening tab from
            // formData.OpenBy.
            OptionButton.GetFromUID(this.form, "O_OPENMENU").AddHandler_ItemPressed(ModeComponent.FormModes.Undefined, null, this.OpenByChanged);
            OptionButton.GetFromUID(this.form, "O_OPENFB").AddHandler_ItemPressed(ModeComponent.FormModes.Undefined, null, this.OpenByChanged);
            OptionButton.GetFromUID(this.form, "O_OPENNT").AddHandler_ItemPressed(ModeComponent.FormModes.Undefined, null, this.OpenByChanged);
            OptionButton.GetFromUID(this.form, "O_OPENRC").AddHandler_ItemPressed(ModeComponent.FormModes.Undefined, null, this.OpenByChanged);
            OptionButton.GetFromUID(this.form, "O_OPENRCIT").AddHandler_ItemPressed(ModeComponent.FormModes.Undefined, null, this.OpenByChanged);

            // ParamSyntaxChanged can cancel the option press through ExecuteSAPAction when the
            // user declines to lose existing parameter rows.
            OptionButton.GetFromUID(this.form, "O_EF").AddHandler_ItemPressed(ModeComponent.FormModes.Undefined, this.ParamSyntaxChanged);
            OptionButton.GetFromUID(this.form, "O_DES").AddHandler_ItemPressed(ModeComponent.FormModes.Undefined, this.ParamSyntaxChanged);
            OptionButton.GetFromUID(this.form, "O_OUQR").AddHandler_ItemPressed(ModeComponent.FormModes.Undefined, null, this.DatasourceChanged);
            OptionButton.GetFromUID(this.form, "O_QUERYTXT").AddHandler_ItemPressed(ModeComponent.FormModes.Undefined, null, this.DatasourceChanged);
            // Preview works only on a configuration in OK mode. Read Columns fills the columns
            // matrix from the selected query.
            Button.GetFromUID(this.form, "B_PREVIEW").AddHandler_ItemPressed(ModeComponent.FormModes.Undefined, null, this.PreviewPressed);
            Button.GetFromUID(this.form, "B_READCOLS").AddHandler_ItemPressed(ModeComponent.FormModes.Undefined, null, this.ReadColumnsPressed);

            // The form-type fields for the function button, form right-click and item right-click
            // options each get a choose-from list of form types.
            FormTypeCFLManager.Instance.RegisterCFL(TextEdit.GetFromUID(this.form, "T_PFORM2"));
            FormTypeCFLManager.Instance.RegisterCFL(TextEdit.GetFromUID(this.form, "T_PFORM4"));
            FormTypeCFLManager.Instance.RegisterCFL(TextEdit.GetFromUID(this.form, "T_PFORM5"));
        }

        /// <summary>
        /// Function executed after form has been loaded
        /// </summary>
        private void PostFormLoad()
        {
            // Defaults for a newly shown window: first tab, designer syntax, opening by menu, no
            // grouping, and focus on the title field.
            this.ChangePaneLevel(GridConfigForm.PaneLevelOpening);

            this.formData.ParamSyntax = Logic.GridHandler.GridConfig.ParamSyntaxType.Designer;
            this.formData.OpenBy = Logic.GridHandler.GridConfig.OpenByType.Menu;
            Matrix.GetFromUID(this.form, "M_DPARAMS").AutoResizeColumns();
            Matrix.GetFromUID(this.form, "M_EFPARAMS").AutoResizeColumns();
            // Value "0" is the No Grouping entry that SetValidValues adds to C_CLEVEL.
            ComboBox.GetFromUID(this.form, "C_CLEVEL").Value = "0";
            this.form.ActiveItem = "T_FTITLE";
        }

        /// <summary>
        /// Resets the form
        /// </summary>
        private void ResetForm()
        {
            // Used after Find, Add and a completed delete. The data is cleared first, then the
            // option defaults are written, and only then is each tab recomputed from them.
            this.ChangePaneLevel(GridConfigForm.PaneLevelOpening);
            this.formData.ResetFormData();
            this.formData.ParamSyntax = Logic.GridHandler.GridConfig.ParamSyntaxType.EasyFunction;
            this.formData.OpenBy = Logic.GridHandler.GridConfig.OpenByType.Menu;
            // A reset configuration starts as active.
            this.formData.Active = true;
            // M_DPARAMS is shown and M_EFPARAMS hidden here. SetParameterTab then sets the
            // visibility of both again from ParamSyntax.
            this.ShowItem("M_DPARAMS");
            this.HideItem("M_EFPARAMS");
            // SetOpeningTab, SetParameterTab and SetColumnsTab all read formData, so they must run
            // after the defaults above have been written.
            this.SetOpeningTab();
            this.SetParameterTab();
            this.SetColumnsTab();
            ComboBox.GetFromUID(this.form, "C_CLEVEL").Value = "0";

            this.form.ActiveItem = "T_FTITLE";
        }

        /// <summary>
        /// Changes the pane level
        /// </summary>
        /// <param name="paneLevel"></param>
        private void ChangePaneLevel(int paneLevel)
        {
            // Levels 1 to 4 map to the opening, parameters, query and column folders. Any other
            // value selects no folder but is still written to PaneLevel.
            if (paneLevel == 1)
            {
                Folder.GetFromUID(this.form, "F_OPENING").Select();
            }
            else if (paneLevel == 2)
            {
                Folder.GetFromUID(this.form, "F_PARAMS").Select();
            }
            else if (paneLevel == 3)
            {
                Folder.GetFromUID(this.form, "F_QUERY").Select();
            }
            else if (paneLevel == 4)
            {
                Folder.GetFromUID(this.form, "F_CCONF").Select();
            }

            // PaneLevel is set explicitly after the folder is selected, so the window ends on the
            // requested level.
            this.form.PaneLevel = paneLevel;
        }

        /// <summary>
        /// Sets valid values
        /// </summary>
        private void SetValidValues()
        {
            // Menu items
            SortedList<string, string> menuItems = new SortedList<string, string>();
            // The whole main menu is read as XML, and every Menu node anywhere under Application
            // whose Type attribute is 2 is collected.
            string mainMenu = SwissAddonFramework.UI.Components.Menu.MainMenu.GetAsXml();
            System.Xml.XmlDocument xmlMenu = new System.Xml.XmlDocument();
            xmlMenu.LoadXml(mainMenu);

            System.Xml.XmlNodeList nodes = xmlMenu.SelectNodes("/Application//Menu[@Type=2]");
            foreach (System.Xml.XmlNode node in nodes)
            {
                // UniqueID becomes the combo key, and the String attribute with every ampersand
                // removed becomes the shown text, so "&Sales" shows as "Sales". When a UID appears
                // twice, its first text is kept.
                string uid = node.Attributes["UniqueID"].Value;
                string name = node.Attributes["String"].Value.Replace("&", string.Empty);
                if (!menuItems.ContainsKey(uid))
                {
                    menuItems.Add(uid, name);
                }
            }

            {
                ComboBox cmbFunctionMenu = ComboBox.GetFromUID(this.form, "C_PFORM1");
                // An empty first entry lets the function-menu combo stay unset. The SortedList
                // puts the remaining entries in order of their UID strings, not their texts.
                cmbFunctionMenu.ValidValues.Add(string.Empty, string.Empty);
                foreach (KeyValuePair<string, string> menu in menuItems)
                {
                    cmbFunctionMenu.ValidValues.Add(menu.Key, menu.Value);
                }

                // The new-tab combo offers a fixed list of form-type codes, each shown with its
                // translated label, after an empty first entry.
                ComboBox cmbFormType = ComboBox.GetFromUID(this.form, "C_PFORM3");
                cmbFormType.ValidValues.Add(string.Empty, string.Empty);
                cmbFormType.ValidValues.Add("149", ModuleUtils.Translate("Sales Quotation"));
                cmbFormType.ValidValues.Add("139", ModuleUtils.Translate("Sales Order"));
                cmbFormType.ValidValues.Add("140", ModuleUtils.Translate("Delivery"));
                cmbFormType.ValidValues.Add("180", ModuleUtils.Translate("Return"));
                cmbFormType.ValidValues.Add("65308", ModuleUtils.Translate("AR Down Payment Request"));
                cmbFormType.ValidValues.Add("65300", ModuleUtils.Translate("AR Down Payment Invoice"));
                cmbFormType.ValidValues.Add("133", ModuleUtils.Translate("AR Invoice"));
                cmbFormType.ValidValues.Add("179", ModuleUtils.Translate("Credit Note"));
                cmbFormType.ValidValues.Add("60091", ModuleUtils.Translate("AR Reserve Invoice"));
                cmbFormType.ValidValues.Add("1470000200", ModuleUtils.Translate("Purchase Request"));
                cmbFormType.ValidValues.Add("540000988", ModuleUtils.Translate("Purchase Quotation"));
                cmbFormType.ValidValues.Add("142", ModuleUtils.Translate("Purchase Order"));
                cmbFormType.ValidValues.Add("143", ModuleUtils.Translate("Goods Receipt PO"));
                cmbFormType.ValidValues.Add("182", ModuleUtils.Translate("Goods Return"));
                cmbFormType.ValidValues.Add("65309", ModuleUtils.Translate("AP Down Payment Request"));
                cmbFormType.ValidValues.Add("65301", ModuleUtils.Translate("AP Down Payment Invoice"));
                cmbFormType.ValidValues.Add("141", ModuleUtils.Translate("AP Invoice"));
                cmbFormType.ValidValues.Add("181", ModuleUtils.Translate("AP Credit Note"));
                cmbFormType.ValidValues.Add("60092", ModuleUtils.Translate("AP Reserve Invoice"));
                cmbFormType.ValidValues.Add("60150", ModuleUtils.Translate("Customer Equipment Card"));
                cmbFormType.ValidValues.Add("134", ModuleUtils.Translate("Business Partner Master Data"));
                cmbFormType.ValidValues.Add("60110", ModuleUtils.Translate("Service Call"));
                cmbFormType.ValidValues.Add("60126", ModuleUtils.Translate("Service Contract"));
                cmbFormType.ValidValues.Add("150", ModuleUtils.Translate("Item Master Data"));
                cmbFormType.ValidValues.Add("62", ModuleUtils.Translate("Warehouses"));
                cmbFormType.ValidValues.Add("651", ModuleUtils.Translate("Activity"));
                cmbFormType.ValidValues.Add("65211", ModuleUtils.Translate("Production Order"));

                // Extended: Form types, CFLs.
                FormTypeCFLManager.Instance.RegisterCFL(TextEdit.GetFromUID(this.form, "T_PFORM2"));
                FormTypeCFLManager.Instance.RegisterCFL(TextEdit.GetFromUID(this.form, "T_PFORM4"));
                FormTypeCFLManager.Instance.RegisterCFL(TextEdit.GetFromUID(this.form, "T_PFORM5"));
            }

            // Query list
            {
                // Saved queries: each key joins the internal key and the category with an
                // underscore. For example, internal key 12 in category 3 gives "12_3", which
                // ReadColumnsPressed splits apart again.
                ComboBox cmbQueryList = ComboBox.GetFromUID(this.form, "C_QUERYID");
                cmbQueryList.ValidValues.Add(string.Empty, string.Empty);

                string selectQueryList = "SELECT CAST([IntrnalKey] AS varchar) + '_' + CAST([QCategory] AS varchar) AS [Id], [QName] FROM OUQR ORDER BY [QName]";
                // HANA needs quoted identifiers and || for concatenation. Otherwise the bracketed
                // form with + is used.
                if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                {
                    selectQueryList = "SELECT CAST(\"IntrnalKey\" AS varchar) || '_' || CAST(\"QCategory\" AS varchar) AS \"Id\", \"QName\" FROM \"OUQR\" ORDER BY \"QName\"";
                }

                // Each OUQR row becomes one entry, in the order of the query's ORDER BY on the
                // name. A database error here is thrown out of the constructor.
                using (System.Data.Common.DbDataReader dr = SQL.ExecuteReader(selectQueryList))
                {
                    while (dr.Read())
                    {
                        string id = Convert.ToString(dr["Id"]);
                        string qname = Convert.ToString(dr["QName"]);
                        cmbQueryList.ValidValues.Add(id, qname);
                    }
                }
            }

            // Column configuration
            {
                // Which columns to group by
                ComboBox cmbGroupLevel = ComboBox.GetFromUID(this.form, "C_CLEVEL");
                // Keys 0 to 3 say how many leading columns are grouped. PostFormLoad and ResetForm
                // select "0".
                cmbGroupLevel.ValidValues.Add("0", ModuleUtils.Translate("No Grouping"));
                cmbGroupLevel.ValidValues.Add("1", ModuleUtils.Translate("Group by 1st Column"));
                cmbGroupLevel.ValidValues.Add("2", ModuleUtils.Translate("Group by 1st Column, 2nd Column"));
                cmbGroupLevel.ValidValues.Add("3", ModuleUtils.Translate("Group by 1st Column, 2nd Column, 3rd Column"));

                // Parameters
                string selectParameters = @"
                SELECT
	                Code
	                ,ISNULL(U_Key,'') + ' (' +
	                CASE 
		                WHEN U_PType = 'A' THEN 'Text'
		                WHEN U_PType = 'N' THEN 'Numeric'
		                WHEN U_PType = 'D' THEN 'Date'
		                ELSE 'Unknown'
	                END + ')' AS [Description]
                FROM [@TALLANIX_PARAM]
                ORDER BY U_Key";

                // Each parameter is described as its key followed by its type in parentheses. A, N
                // and D map to Text, Numeric and Date, and any other type to Unknown, so key
                // DocDate with type D shows as "DocDate (Date)". A null key becomes an empty
                // string before the type.
                if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                {
                    selectParameters = @"
                SELECT
	                ""Code""
	                ,IFNULL(""U_Key"",'') || ' (' ||
	                CASE 
		                WHEN ""U_PType"" = 'A' THEN 'Text'
		                WHEN ""U_PType"" = 'N' THEN 'Numeric'
		                WHEN ""U_PType"" = 'D' THEN 'Date'
		                ELSE 'Unknown'
	                END || ')' AS ""Description""
                FROM ""@TALLANIX_PARAM""
                ORDER BY ""U_Key""";
                }

                // The same code and description pairs fill both the designer PARAM column and the
                // writeback WB_DES column of the columns matrix.
                MatrixColumn mtxDesignerParam = Matrix.GetFromUID(this.form, "M_DPARAMS").Columns["PARAM"];
                MatrixColumn mtxWritebackDesignerParam = Matrix.GetFromUID(this.form, "M_COLS").Columns["WB_DES"];
                using (System.Data.Common.DbDataReader dr = SQL.ExecuteReader(selectParameters))
                {
                    while (dr.Read())
                    {
                        string code = (string)dr["Code"];
                        string description = (string)dr["Description"];

                        mtxDesignerParam.ValidValues.Add(code, description);
                        mtxWritebackDesignerParam.ValidValues.Add(code, description);
                    }
                }

                // Link To Section
                MatrixColumn mtxColumnNameCfl = Matrix.GetFromUID(this.form, "M_COLS").Columns["LINKTO"];
                // LINKTO offers an empty entry and then "-1" shown as <command>.
                // ExpressionLinkPressed and ShowCodeEditor open the easy-function editor for "-1".
                mtxColumnNameCfl.ValidValues.Add(string.Empty, string.Empty);
                mtxColumnNameCfl.ValidValues.Add("-1", "<command>");

                // After those two entries, each positive Constants.ObjectType value is added, with
                // its number as key and its enum name as text. Zero and negative values are
                // skipped, and so is the value whose key is "106".
                System.Array objTypeValues = Enum.GetValues(typeof(Constants.ObjectType));
                for (int i = 0; i < objTypeValues.Length; i++)
                {
                    Constants.ObjectType objType = (Constants.ObjectType)objTypeValues.GetValue(i);
                    if ((int)objType > 0)
                    {
                        string key = ((int)objType).ToString();
                        if (key != "106")
                        {
                            string value = objType.ToString();
                            mtxColumnNameCfl.ValidValues.Add(key, value);
                        }
                    }
                }

                // Fixed choose-from-list presets, built as a union of literal rows. Each Key is
                // the value that goes into the DESVAL column, and Desc is the text shown to the
                // user.
                string selectCfl = @"
                SELECT '{SELECT CardCode, CardName FROM OCRD}' AS [Key], 'OCRD - Business Partners (Multi Selection)' AS [Desc]
                UNION SELECT '[SELECT CardCode, CardName FROM OCRD]', 'OCRD - Business Partners (Single Selection)'
                UNION SELECT '{SELECT ItemCode, ItemName FROM OITM}', 'OITM - Item Master Data (Multi Selection)'
                UNION SELECT '[SELECT ItemCode, ItemName FROM OITM]', 'OITM - Item Master Data (Single Selection)'
                UNION SELECT '[N;@N;Y;@Y]', 'CheckBox (Y/N) - Checkbox not selected'
                UNION SELECT '[Y;@Y;N;@N]', 'CheckBox (Y/N) - Checkbox selected'
                UNION SELECT '[1;Option 1;2;Option 2;3;Option 3]', 'Single Selection (1,2,3)'";

                // HANA does not accept a SELECT without FROM, so the DUMMY table is appended
                // there. The other database runs the literal SELECTs as they are.
                if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                {
                    selectCfl += " FROM DUMMY;";
                }

                Matrix mtx = Matrix.GetFromUID(this.form, "M_DPARAMS");
                // The preset list is bound to the DESVAL column of M_DPARAMS, with Key as the
                // primary field, by this constructor call.
                SwissAddonFramework.UI.Dialogs.ChooseFromList cfl = new ChooseFromList(new ChooseFromList.SQLQuery(selectCfl), "Key", false, false, mtx, "DESVAL");
            }
        }

        /// <summary>
        /// Handles an Exception
        /// </summary>
        private void HandleException(Exception ex)
        {
            // Every handler in the class sends its exceptions here. The error is written to the
            // log and nothing is shown to the user.
            ModuleUtils.Log(ex);

            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Folder Clicked
        /// </summary>
        /// <param name="e"></param>
        private void FolderClicked(Click e)
        {
            // Clicks flagged as InnerEvent return before the window is frozen or any tab is
            // changed.
            if (e.InnerEvent)
            {
                return;
            }

            try
            {
                this.form.Freeze(true);
                this.form.ActiveItem = "T_FTITLE";
                Folder folder = Folder.GetFromUID(e.Form, e.ItemUID);
                // ValOn holds the folder's pane level as text and is converted here. A non-numeric
                // value throws and is logged by the catch below.
                this.form.PaneLevel = Convert.ToInt32(folder.ValOn);
                if (this.form.PaneLevel == 1)
                {
                    this.SetOpeningTab();
                }

                // Opening the query tab while no source is chosen selects SavedQuery, so
                // SetQueryTab enables the saved-query combo.
                if (this.form.PaneLevel == 3 && this.formData.QuerySource == JalteTix.Logic.GridHandler.GridConfig.QuerySourceType.None)
                {
                    this.formData.QuerySource = JalteTix.Logic.GridHandler.GridConfig.QuerySourceType.SavedQuery;
                }

                if (this.form.PaneLevel == 2)
                {
                    this.SetParameterTab();
                }

                if (this.form.PaneLevel == 3)
                {
                    this.SetQueryTab();
                }
                else if (this.form.PaneLevel == 4)
                {
                    this.SetColumnsTab();
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Sets the opening tab
        /// </summary>
        private void SetOpeningTab()
        {
            // None is treated as Menu and written back to formData, so exactly one opening option
            // is set after this call.
            Logic.GridHandler.GridConfig.OpenByType newOpenBy = this.formData.OpenBy;
            if (newOpenBy == Logic.GridHandler.GridConfig.OpenByType.None)
            {
                newOpenBy = Logic.GridHandler.GridConfig.OpenByType.Menu;
            }

            // A width or height of zero or less is shown as an empty field and not as a number.
            if (this.formData.FormWidth <= 0)
            {
                this.ClearField("T_FWIDTH");
            }

            if (this.formData.FormHeight <= 0)
            {
                this.ClearField("T_FHEIGHT");
            }

            this.formData.OpenBy = newOpenBy;

            // Enabling and clearing happen only while the opening tab is shown. On other tabs only
            // the defaults above are applied.
            if (this.form.PaneLevel == GridConfigForm.PaneLevelOpening)
            {
                this.form.ActiveItem = "T_FTITLE";
                // Each option enables only its own fields. For FunctionButton, for example,
                // T_PFORM2 and T_MNAME2 become editable, and the fields of all other options are
                // disabled.
                this.EnableItem("C_PFORM1", newOpenBy == Logic.GridHandler.GridConfig.OpenByType.Menu);
                this.EnableItem("T_MNAME1", newOpenBy == Logic.GridHandler.GridConfig.OpenByType.Menu);

                this.EnableItem("T_PFORM2", newOpenBy == Logic.GridHandler.GridConfig.OpenByType.FunctionButton);
                this.EnableItem("T_MNAME2", newOpenBy == Logic.GridHandler.GridConfig.OpenByType.FunctionButton);

                this.EnableItem("C_PFORM3", newOpenBy == Logic.GridHandler.GridConfig.OpenByType.NewTab);
                this.EnableItem("T_MNAME3", newOpenBy == Logic.GridHandler.GridConfig.OpenByType.NewTab);

                this.EnableItem("T_PFORM4", newOpenBy == Logic.GridHandler.GridConfig.OpenByType.FormRightClick);
                this.EnableItem("T_MNAME4", newOpenBy == Logic.GridHandler.GridConfig.OpenByType.FormRightClick);

                this.EnableItem("T_PFORM5", newOpenBy == Logic.GridHandler.GridConfig.OpenByType.ItemRightClick);
                this.EnableItem("T_MNAME5", newOpenBy == Logic.GridHandler.GridConfig.OpenByType.ItemRightClick);
                this.EnableItem("T_PITEM5", newOpenBy == Logic.GridHandler.GridConfig.OpenByType.ItemRightClick);

                // For NewTab the width, height and type fields are disabled, and further down they
                // are emptied as well.
                this.EnableItem("T_FWIDTH", !(newOpenBy == Logic.GridHandler.GridConfig.OpenByType.NewTab));
                this.EnableItem("T_FHEIGHT", !(newOpenBy == Logic.GridHandler.GridConfig.OpenByType.NewTab));
                this.EnableItem("T_FTYPE", !(newOpenBy == Logic.GridHandler.GridConfig.OpenByType.NewTab));

                // The fields of every option that is not selected are emptied. Switching from Menu
                // to NewTab therefore clears C_PFORM1 and T_MNAME1 and keeps C_PFORM3 and
                // T_MNAME3.
                if (newOpenBy != Logic.GridHandler.GridConfig.OpenByType.Menu)
                {
                    this.ClearField("C_PFORM1");
                    this.ClearField("T_MNAME1");
                }

                if (newOpenBy != Logic.GridHandler.GridConfig.OpenByType.FunctionButton)
                {
                    this.ClearField("T_PFORM2");
                    this.ClearField("T_MNAME2");
                }

                if (newOpenBy != Logic.GridHandler.GridConfig.OpenByType.NewTab)
                {
                    this.ClearField("C_PFORM3");
                    this.ClearField("T_MNAME3");
                }

                if (newOpenBy != Logic.GridHandler.GridConfig.OpenByType.FormRightClick)
                {
                    this.ClearField("T_PFORM4");
                    this.ClearField("T_MNAME4");
                }

                if (newOpenBy != Logic.GridHandler.GridConfig.OpenByType.ItemRightClick)
                {
                    this.ClearField("T_PFORM5");
                    this.ClearField("T_PITEM5");
                    this.ClearField("T_MNAME5");
                }

                // NewTab also empties width, height and type, which stay disabled for that option.
                if (newOpenBy == Logic.GridHandler.GridConfig.OpenByType.NewTab)
                {
                    this.ClearField("T_FWIDTH");
                    this.ClearField("T_FHEIGHT");
                    this.ClearField("T_FTYPE");
                }
            }
        }

        /// <summary>
        /// Sets the parameter tab
        /// </summary>
        private void SetParameterTab()
        {
            // Only the matrix for the current syntax is visible; form.Update then redraws the
            // window.
            Matrix mtxDesignerParam = (Matrix)Matrix.GetFromUID(this.form, "M_DPARAMS");
            Matrix mtxEFParam = (Matrix)Matrix.GetFromUID(this.form, "M_EFPARAMS");
            mtxDesignerParam.Visible = (this.formData.ParamSyntax == Logic.GridHandler.GridConfig.ParamSyntaxType.Designer);
            mtxEFParam.Visible = (this.formData.ParamSyntax == Logic.GridHandler.GridConfig.ParamSyntaxType.EasyFunction);
            this.form.Update();
        }

        /// <summary>
        /// Sets the query tab
        /// </summary>
        private void SetQueryTab()
        {
            // Focus and enable rules apply only while the query tab is shown, but the parameter
            // preview grid below is rebuilt on every call.
            if (this.form.PaneLevel == GridConfigForm.PaneLevelQuery)
            {
                this.form.ActiveItem = "T_FTITLE";
                // Only the field for the chosen source is editable, and on this tab the other
                // field is emptied. With source None both are disabled and nothing is cleared,
                // because the switch has no case for it.
                this.EnableItem("C_QUERYID", this.formData.QuerySource == Logic.GridHandler.GridConfig.QuerySourceType.SavedQuery);
                this.EnableItem("X_QUERYTXT", this.formData.QuerySource == Logic.GridHandler.GridConfig.QuerySourceType.QueryText);
                switch (this.formData.QuerySource)
                {
                    case Logic.GridHandler.GridConfig.QuerySourceType.SavedQuery:
                        this.form.ActiveItem = "C_QUERYID";
                        this.ClearField("X_QUERYTXT");
                        break;
                    case Logic.GridHandler.GridConfig.QuerySourceType.QueryText:
                        this.form.ActiveItem = "X_QUERYTXT";
                        this.ClearField("C_QUERYID");
                        break;
                }
            }

            Grid grid = Grid.GetFromUID(this.form, "G_PARMVIEW");
            Matrix mtxDesignerParam = Matrix.GetFromUID(this.form, "M_DPARAMS");
            Matrix mtxEFParam = Matrix.GetFromUID(this.form, "M_EFPARAMS");
            // Makes sure the grid columns exist before the rows are cleared and filled again.
            this.CreateParamViewGrid();
            grid.DataTable.Rows.Clear();
            // Rows.Add appends a row and SetValue writes at the same index, which only lines up
            // because the table was emptied first. Designer rows show their SYN value, so a row
            // with key CardCode shows "[%CardCode]".
            if (this.formData.ParamSyntax == Logic.GridHandler.GridConfig.ParamSyntaxType.Designer)
            {
                for (int row = 0; row < mtxDesignerParam.Rows.Count; row++)
                {
                    string param = mtxDesignerParam.GetValue("SYN", row);
                    string desc = mtxDesignerParam.GetValue("DESC", row);
                    grid.DataTable.Rows.Add();
                    grid.DataTable.SetValue("PARAM", row, param);
                    grid.DataTable.SetValue("DESC", row, desc);
                }
            }
            else if (this.formData.ParamSyntax == Logic.GridHandler.GridConfig.ParamSyntaxType.EasyFunction)
            {
                // Easy-function rows show the PARAM value as it was typed, together with its
                // description.
                for (int row = 0; row < mtxEFParam.Rows.Count; row++)
                {
                    string param = mtxEFParam.GetValue("PARAM", row);
                    string desc = mtxEFParam.GetValue("DESC", row);
                    grid.DataTable.Rows.Add();
                    grid.DataTable.SetValue("PARAM", row, param);
                    grid.DataTable.SetValue("DESC", row, desc);
                }
            }
        }

        /// <summary>
        /// Sets the columns tab
        /// </summary>
        private void SetColumnsTab()
        {
            // WB_EF is visible with easy-function syntax, and WB_DES with designer syntax; exactly
            // one of the two is shown.
            this.form.ActiveItem = "T_FTITLE";
            Logic.GridHandler.GridConfig.OpenByType openBy = this.formData.OpenBy;
            Matrix mtxColumns = Matrix.GetFromUID(this.form, "M_COLS");
            bool usingEF = (this.formData.ParamSyntax == Logic.GridHandler.GridConfig.ParamSyntaxType.EasyFunction);
            mtxColumns.Columns["WB_EF"].Visible = usingEF;
            mtxColumns.Columns["WB_DES"].Visible = !usingEF;

            // Writeback is editable only when the grid opens from a function button, a form
            // right-click or an item right-click. For Menu or NewTab the C_ENABWB check box is
            // unchecked and disabled.
            bool enableWB = openBy == Logic.GridHandler.GridConfig.OpenByType.FunctionButton || openBy == Logic.GridHandler.GridConfig.OpenByType.FormRightClick || openBy == Logic.GridHandler.GridConfig.OpenByType.ItemRightClick;
            mtxColumns.Columns["WB_EF"].Editable = enableWB;
            mtxColumns.Columns["WB_DES"].Editable = enableWB;

            CheckBox chkEnableWB = CheckBox.GetFromUID(this.form, "C_ENABWB");
            if (!enableWB)
            {
                // The check box is only forced off, never on. For an option that allows writeback,
                // its current state is kept.
                chkEnableWB.Checked = false;
            }

            chkEnableWB.Enabled = enableWB;
            mtxColumns.AutoResizeColumns();
        }

        /// <summary>
        /// Resolves and previews the config
        /// </summary>
        private void Preview()
        {
            try
            {
                // The configuration is looked up by ObjectKey and not built from the window's
                // field values.
                Logic.GridHandler.GridConfig cfg = Logic.GridHandler.GridConfig.Get(this.formData.ObjectKey);

                Logic.GridHandler.ParameterResolver paramResolver = new Logic.GridHandler.ParameterResolver(cfg, null);
                // The resolver reports its result through its ParametersResolved event, so the
                // grid window is opened in Resolver_ParametersResolved. A failure while starting
                // is logged and shown on the status bar.
                paramResolver.ParametersResolved += new Logic.GridHandler.ParameterResolver.ParametersResolvedEvent(this.Resolver_ParametersResolved);
                paramResolver.ResolveParameters(true, true);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
                StatusBar.WriteError(ModuleUtils.Translate("Failed to resolve parameters"));
            }
        }

        /// <summary>
        /// Parameters resolver event
        /// </summary>
        /// <param name="sender"></param>
        private void Resolver_ParametersResolved(object sender)
        {
            GridForm gridForm = null;
            try
            {
                Logic.GridHandler.ParameterResolver resolver = (Logic.GridHandler.ParameterResolver)sender;
                // A grid is built and shown only when the resolver's configuration has its
                // ParametersResolved flag set; otherwise a warning goes to the status bar.
                if (resolver.Config.ParametersResolved)
                {
                    JalteTix.Logic.GridHandler.GHGrid gridMaker = new Logic.GridHandler.GHGrid(resolver.Config, null, "GRID");
                    gridForm = new View.GridForm(gridMaker);
                    gridForm.Show();
                }
                else
                {
                    StatusBar.WriteWarning(ModuleUtils.Translate("Failed to resolve parameters"));
                }
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
                StatusBar.WriteError(ModuleUtils.Translate("Failed to resolve parameters"));

                // A grid window created before the exception is closed again, so it does not stay
                // open without its data.
                if (gridForm != null)
                {
                    gridForm.Close();
                }
            }
        }

        /// <summary>
        /// Update the synthax
        /// </summary>
        /// <param name="row"></param>
        private void UpdateDesignerParamSyntax(int row)
        {
            // Only designer syntax stores a generated syntax string. Easy-function rows are left
            // unchanged.
            if (this.formData.ParamSyntax == Logic.GridHandler.GridConfig.ParamSyntaxType.Designer)
            {
                string newSyntax = string.Empty;
                string paramKey = this.formData.GetDesignerParamMatrixValue("PARAM", row);
                JalteTix.Logic.Designer.DesignerParameter param = JalteTix.Logic.Designer.DesignerParameter.Get(paramKey);
                if (param != null)
                {
                    // A key that DesignerParameter.Get finds gives "[%key]", so key DocDate gives
                    // "[%DocDate]". A key for which Get returns null writes "# Invalid Parameter
                    // #" instead.
                    newSyntax = string.Format("[%{0}]", param.Key);
                }
                else
                {
                    newSyntax = "# Invalid Parameter #";
                }

                // SYN is written through formData at the same row index that PARAM was read from.
                this.formData.SetDesignerParamMatrixValue("SYN", row, newSyntax);
            }
        }

        /// <summary>
        /// Form has been loaded
        /// </summary>
        /// <param name="e"></param>
        private void FormDataLoaded(SwissAddonFramework.UI.EventHandling.ItemEvents.FormData e)
        {
            try
            {
                this.form.Freeze(true);
                // The record is loaded into formData first, then every tab is recomputed from it,
                // so the enable and clear rules match the loaded values.
                this.formData.Load();
                this.SetOpeningTab();
                this.SetParameterTab();
                this.SetQueryTab();
                this.SetColumnsTab();
                this.form.Update();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                // Mode is set to OK in finally, so the window ends in OK mode even after a failed
                // load.
                this.form.Mode = ModeComponent.FormModes.OK;
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Validate form before data is updated
        /// </summary>
        /// <param name="e"></param>
        private void FormValidate(FormData e)
        {
            try
            {
                this.form.Freeze(true);
                // Validation runs only in Add and Update modes. In any other mode the handler lets
                // the action continue unchecked.
                if (this.form.Mode == ModeComponent.FormModes.Add || this.form.Mode == ModeComponent.FormModes.Update)
                {
                    // Reset all validation labels
                    this.validator.ResetLabels();

                    List<IItemValidator> validators = new List<IItemValidator>();

                    // The title allows up to 254 characters and the name ID up to 50. The first
                    // flag is true for the title and false for the name ID.
                    validators.Add(new TextEditValidator("T_FTITLE", "L_FTITLE", true, false, 254, TextEditValidator.InputFormatType.DontCare));
                    validators.Add(new TextEditValidator("T_NAMEID", "L_NAMEID", false, false, 50, TextEditValidator.InputFormatType.DontCare));

                    // Each OptionButtonValidator covers one group: the two syntax options, and the
                    // five opening options.
                    validators.Add(new OptionButtonValidator("O_EF", "O_DES"));
                    validators.Add(new OptionButtonValidator("O_OPENMENU", "O_OPENFB", "O_OPENNT", "O_OPENRC", "O_OPENRCIT"));
                    // Only the fields of the selected opening option are checked, the same ones
                    // SetOpeningTab leaves enabled. Menu and NewTab check a combo plus a menu
                    // name, and item right-click checks three text fields.
                    switch (this.formData.OpenBy)
                    {
                        case Logic.GridHandler.GridConfig.OpenByType.Menu:
                            validators.Add(new ComboBoxValidator("C_PFORM1", "L_PFORM1"));
                            validators.Add(new TextEditValidator("T_MNAME1", "L_MNAME1", true, false, 254, TextEditValidator.InputFormatType.DontCare));
                            break;
                        case Logic.GridHandler.GridConfig.OpenByType.FunctionButton:
                            validators.Add(new TextEditValidator("T_PFORM2", "L_PFORM2", true, false, 254, TextEditValidator.InputFormatType.DontCare));
                            validators.Add(new TextEditValidator("T_MNAME2", "L_MNAME2", true, false, 254, TextEditValidator.InputFormatType.DontCare));
                            break;
                        case Logic.GridHandler.GridConfig.OpenByType.NewTab:
                            validators.Add(new ComboBoxValidator("C_PFORM3", "L_PFORM3"));
                            validators.Add(new TextEditValidator("T_MNAME3", "L_MNAME3", true, false, 254, TextEditValidator.InputFormatType.DontCare));
                            break;
                        case Logic.GridHandler.GridConfig.OpenByType.FormRightClick:
                            validators.Add(new TextEditValidator("T_PFORM4", "L_PFORM4", true, false, 254, TextEditValidator.InputFormatType.DontCare));
                            validators.Add(new TextEditValidator("T_MNAME4", "L_MNAME4", true, false, 254, TextEditValidator.InputFormatType.DontCare));
                            break;
                        case Logic.GridHandler.GridConfig.OpenByType.ItemRightClick:
                            validators.Add(new TextEditValidator("T_PFORM5", "L_PFORM5", true, false, 254, TextEditValidator.InputFormatType.DontCare));
                            validators.Add(new TextEditValidator("T_PITEM5", "L_PITEM5", true, false, 254, TextEditValidator.InputFormatType.DontCare));
                            validators.Add(new TextEditValidator("T_MNAME5", "L_MNAME5", true, false, 254, TextEditValidator.InputFormatType.DontCare));
                            break;
                    }

                    // Width and height use the numeric format with at most 10 characters, and take
                    // the same flags as the name ID.
                    validators.Add(new TextEditValidator("T_FWIDTH", "L_FWIDTH", false, false, 10, TextEditValidator.InputFormatType.Numeric));
                    validators.Add(new TextEditValidator("T_FHEIGHT", "L_FHEIGHT", false, false, 10, TextEditValidator.InputFormatType.Numeric));

                    validators.Add(new OptionButtonValidator("O_OUQR", "O_QUERYTXT"));
                    validators.Add(new ComboBoxValidator("C_CLEVEL", "L_CLEVEL"));
                    // Only a saved-query source adds a check for the query combo. Typed query text
                    // gets no validator here.
                    switch (this.formData.QuerySource)
                    {
                        case Logic.GridHandler.GridConfig.QuerySourceType.SavedQuery:
                            validators.Add(new ComboBoxValidator("C_QUERYID", "L_QUERYID"));
                            break;
                    }

                    // On success, PreSave runs before the save goes ahead. On failure,
                    // ExecuteSAPAction is cleared so the add or update does not happen.
                    ValidationResult result = this.validator.Validate(validators);
                    if (result.Success)
                    {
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
                // An exception during validation also cancels the add or update.
                e.ExecuteSAPAction = false;
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Form has been updated
        /// </summary>
        /// <param name="e"></param>
        private void FormUpdated(SwissAddonFramework.UI.EventHandling.ItemEvents.FormData e)
        {
            try
            {
                // The grid handler is initialised again after each add or update has gone through.
                JalteTix.Logic.GridHandler.GridHandler.Instance.Initialize();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Deleting form data
        /// </summary>
        /// <param name="e"></param>
        private void FormDataDelete(FormData e)
        {
            try
            {
                string confirm = ModuleUtils.Translate("Are you sure you want to delete this rule?");
                // The second button is the default. Any answer other than the first button cancels
                // the delete.
                MessageBox.Buttons confirmButton = MessageBox.Show(confirm, Constants.YES, Constants.NO, MessageBox.Buttons.Button2);
                if (confirmButton != MessageBox.Buttons.Button1)
                {
                    // Cancel deletion
                    e.ExecuteSAPAction = false;
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Deleting form data
        /// </summary>
        /// <param name="e"></param>
        private void FormDataDeleted(FormData e)
        {
            try
            {
                // After a delete the window goes back to the blank defaults of ResetForm.
                this.ResetForm();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Form has been closed
        /// </summary>
        /// <param name="e"></param>
        private void FormClosed(FormClose e)
        {
            try
            {
                // Removes the handlers that RegisterHandlers put on the application-wide menus.
                // The empty catch means this handler never throws.
                MenuItem.GetFromUID(GridConfigForm.FindMenuUID).RemoveHandler(this.FindClicked);
                MenuItem.GetFromUID(GridConfigForm.AddMenuUID).RemoveHandler(this.AddClicked);
                MenuItem.GetFromUID(GridConfigForm.AddRowMenuUID).RemoveHandler(this.AddRowClicked);
                MenuItem.GetFromUID(GridConfigForm.DeleteRowMenuUID).RemoveHandler(this.DeleteRowClicked);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mode manager Find Menu option clicked
        /// </summary>
        /// <param name="e"></param>
        private void FindClicked(MenuClick e)
        {
            // The Find menu fires for whatever window is active, so this window reacts only when
            // its own unique ID matches.
            if (Form.GetActiveForm().UniqueID == this.form.UniqueID)
            {
                try
                {
                    this.form.Freeze(true);
                    this.ResetForm();
                    // Preview is disabled after Find, and AddClicked enables it again.
                    this.DisableItem("B_PREVIEW");
                }
                catch (Exception ex)
                {
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        System.Diagnostics.Debugger.Break();
                    }

                    this.HandleException(ex);
                }
                finally
                {
                    this.form.Freeze(false);
                }
            }
        }

        /// <summary>
        /// Mode Manager Add Menu option clicked
        /// </summary>
        /// <param name="e"></param>
        private void AddClicked(MenuClick e)
        {
            if (Form.GetActiveForm().UniqueID == this.form.UniqueID)
            {
                try
                {
                    this.form.Freeze(true);
                    this.ResetForm();
                    // Preview is enabled again after Find disabled it. PreviewPressed still checks
                    // the mode before doing anything.
                    this.EnableItem("B_PREVIEW");
                }
                catch (Exception ex)
                {
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        System.Diagnostics.Debugger.Break();
                    }

                    this.HandleException(ex);
                }
                finally
                {
                    this.form.Freeze(false);
                }
            }
        }

        /// <summary>
        /// Adding an extra row to the matrix
        /// </summary>
        /// <param name="e"></param>
        private void AddRowClicked(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick e)
        {
            try
            {
                this.form.Freeze(true);
                // rightClickMatrixUID is set by MatrixRightClickBefore. A row request for any
                // other matrix adds nothing here.
                if (this.rightClickMatrixUID == "M_DPARAMS")
                {
                    // Designer rows are added through formData without moving focus.
                    this.formData.AddRowToDesignerParamMatrix();
                }
                else if (this.rightClickMatrixUID == "M_EFPARAMS")
                {
                    this.formData.AddRowToEasyFunctionParamMatrix();
                    var mtx = (Matrix)Matrix.GetFromUID(this.form, "M_EFPARAMS");
                    // After an easy-function row is added, the PARAM cell of the last row is
                    // clicked, which puts focus on the new row.
                    mtx.Columns["PARAM"].Cells[mtx.Rows.Count - 1].Click();
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
                // While this form is active the add-row menu is cancelled, even on error, so only
                // rows added through formData appear.
                if (Form.GetActiveForm().UniqueID == this.form.UniqueID)
                {
                    e.ExecuteSAPAction = false;
                }
            }
        }

        /// <summary>
        /// Deleting a row from the matrix
        /// </summary>
        /// <param name="e"></param>
        private void DeleteRowClicked(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick e)
        {
            try
            {
                // rightClickRow is already zero-based, because MatrixRightClickBefore stored e.Row
                // minus one.
                if (this.rightClickMatrixUID == "M_DPARAMS")
                {
                    this.formData.DeleteRowFromDesignerParamMatrix(this.rightClickRow);
                }
                else if (this.rightClickMatrixUID == "M_EFPARAMS")
                {
                    this.formData.DeleteRowFromEasyFunctionParamMatrix(this.rightClickRow);
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // A COMException during the delete is not logged. Only an attached debugger stops.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Right click before
        /// </summary>
        /// <param name="e"></param>
        private void MatrixRightClickBefore(RightClick e)
        {
            try
            {
                // Stores the source matrix and turns the one-based row into a zero-based one, so a
                // right-click on row 3 stores 2. Both row menus are then enabled for this window.
                this.rightClickMatrixUID = e.EventSource.UniqueID;
                this.rightClickRow = e.Row - 1;
                this.form.EnableMenu(GridConfigForm.AddRowMenuUID, true);
                this.form.EnableMenu(GridConfigForm.DeleteRowMenuUID, true);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Right click after
        /// </summary>
        /// <param name="e"></param>
        private void MatrixRightClickAfter(RightClick e)
        {
            try
            {
                // After the right-click the stored matrix and row go back to empty and -1, and
                // both row menus are disabled again.
                this.rightClickMatrixUID = string.Empty;
                this.rightClickRow = -1;
                this.form.EnableMenu(GridConfigForm.AddRowMenuUID, false);
                this.form.EnableMenu(GridConfigForm.DeleteRowMenuUID, false);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Designer Parameter Selected
        /// </summary>
        /// <param name="e"></param>
        private void DesignerParameterSelected(ComboSelected e)
        {
            try
            {
                this.form.Freeze(true);
                // e.Row is one-based, so a choice in matrix row 1 updates index 0.
                this.UpdateDesignerParamSyntax(e.Row - 1);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Choose from list for designer param
        /// </summary>
        /// <param name="e"></param>
        private void DesignerParameterClicked(Click e)
        {
            // A row of 0 or less is not a data row, so no list opens and the default click is
            // cancelled.
            if (e.Row <= 0)
            {
                e.ExecuteSAPAction = false;
                return;
            }

            try
            {
                this.form.Freeze(true);
                StringBuilder query = new StringBuilder();
                // ParentForm may hold several form types separated by commas. Each one is quoted,
                // with embedded quotes doubled, so "139,140" becomes '139','140' and an empty
                // ParentForm becomes ''.
                string[] formTypes = this.formData.ParentForm.Split(',');
                for (int i = 0; i < formTypes.Length; i++)
                {
                    if (i > 0)
                    {
                        query.Append(",");
                    }

                    query.Append(string.Format("'{0}'", formTypes[i].Replace("'", "''")));
                }

                // The first SELECT lists parameters linked to one of these form types, together
                // with the form's name. The UNION adds parameters with no form type or with
                // another one, under an empty name. ORDER BY [Form] DESC puts the named rows
                // before the empty-name rows, and each group is ordered by key.
                string querySource = string.Format(
                    @"SELECT T1.[Code],T1.[U_Key] AS [ParamKey],ISNULL(T1.[U_ItemId],'') AS [ItemId], ISNULL(T1.[U_MatrixId],'') AS [MatrixId], T3.[Name] AS [Form]
                    FROM [@TALLANIX_FORMTYPE] T3 
                    INNER JOIN [@TALLANIX_PARAMFTYPE] T2 ON T3.[Code] = T2.[U_FormType] 
                    INNER JOIN [@TALLANIX_PARAM] T1 ON T2.[Code] = T1.[Code]
                    WHERE T3.[U_FormType] IN ({0})
                    UNION SELECT T1.[Code] As [Code],T1.[U_Key] As [ParamKey],T1.[U_ItemId] AS [ItemId], T1.[U_MatrixId] AS [MatrixId], '' AS [Form]
                    FROM [@TALLANIX_PARAM] T1 
                    LEFT JOIN [@TALLANIX_PARAMFTYPE] T2 ON T1.[Code] = T2.[Code]
                    LEFT JOIN [@TALLANIX_FORMTYPE] T3 ON T2.[U_FormType] = T3.[Code]
                    WHERE (T2.[Code] IS NULL OR T3.[U_FormType] NOT IN ({0}))
                    ORDER BY [Form] DESC, [ParamKey]",
                    query.ToString());
                // QueryUtils.FormatQuery is applied to the bracketed SQL before it becomes the
                // list's source.
                string queryStatement = QueryUtils.FormatQuery(querySource);
                ChooseFromList.SQLQuery cflQuery = new ChooseFromList.SQLQuery(queryStatement);
                ChooseFromList cfl = new ChooseFromList(cflQuery, "Code", true, false);
                // One list serves both matrices. The handler attached depends on which matrix was
                // clicked, and ShowInstance below receives the zero-based row.
                if (e.ItemUID == "M_DPARAMS")
                {
                    cfl.ChooseFromListEvent += this.DesignerParameter_ChooseFromListEvent;
                }
                else if (e.ItemUID == "M_COLS")
                {
                    cfl.ChooseFromListEvent += this.DesignerParameterWriteback_ChooseFromListEvent;
                }

                cfl.ShowInstance(true, string.Empty, e.Row - 1);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
                // The default click is cancelled in every case, including after an error.
                e.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Expression link pressed
        /// </summary>
        /// <param name="e"></param>
        private void ExpressionLinkPressed(SwissAddonFramework.UI.EventHandling.ItemEvents.LinkPressed e)
        {
            try
            {
                Matrix mtxColumns = (Matrix)Matrix.GetFromUID(this.form, "M_COLS");
                string linkTo = mtxColumns.GetValue("LINKTO", e.Row - 1);

                // Only -1 and -2 open the editor and cancel the default link action. Any other
                // LINKTO value, such as an object type, keeps the default behaviour.
                if (linkTo == "-1" || linkTo == "-2")
                {
                    this.ShowCodeEditor(e.Row - 1);
                    e.ExecuteSAPAction = false;
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Show the code editor
        /// </summary>
        /// <param name="row"></param>
        private void ShowCodeEditor(int row)
        {
            var matrix = (Matrix)Matrix.GetFromUID(this.form, "M_COLS");
            string linkTo = matrix.GetValue("LINKTO", row);
            CodeEditor.Language language;
            // -1 opens the easy-function editor and -2 the C# editor. Any other value returns
            // without opening anything.
            if (linkTo == "-1")
            {
                language = CodeEditor.Language.EASYFUNCTION;
            }
            else if (linkTo == "-2")
            {
                language = CodeEditor.Language.CS;
            }
            else
            {
                return;
            }

            string value = matrix.GetValue("Command", row);
            // The editor starts with the row's Command text. The callback hooks Save so the edited
            // code is written back to the same row, because the matrix and row are captured by the
            // delegate.
            CodeEditor.ShowCodeEditor(language, CodeEditor.ParseType.ALL, "Command", value, delegate (CodeEditor editor)
            {
                editor.Save += delegate (string sourcecode)
                {
                    matrix.SetValue("Command", row, sourcecode);
                    // OK mode moves to Update so the edited command counts as a change. Add and
                    // Update modes stay as they are.
                    if (this.form.Mode == ModeComponent.FormModes.OK)
                    {
                        this.form.Mode = ModeComponent.FormModes.Update;
                    }
                };

                editor.SetFormTitle(ModuleUtils.Translate("Edit Commands"));
            });
        }

        /// <summary>
        /// Designer parameter choose from list event
        /// </summary>
        /// <param name="e"></param>
        private void DesignerParameter_ChooseFromListEvent(ChooseFromListEvent e)
        {
            // Negative target rows are ignored.
            if (e.TargetRow < 0)
            {
                return;
            }

            try
            {
                this.form.Freeze(true);
                // The list's primary field is Code, so the chosen parameter code is written into
                // PARAM of the target row.
                this.formData.SetDesignerParamMatrixValue("PARAM", e.TargetRow, e.PrimaryFieldValue);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Designer parameter writeback choose from list event
        /// </summary>
        /// <param name="e"></param>
        private void DesignerParameterWriteback_ChooseFromListEvent(ChooseFromListEvent e)
        {
            try
            {
                this.form.Freeze(true);
                // Writes the chosen parameter code into the WB_DES column of the target row
                // through formData.
                this.formData.SetColumnMatrixValue("WB_DES", e.TargetRow, e.PrimaryFieldValue);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Event handler for when open by option changes
        /// </summary>
        /// <param name="e"></param>
        private void OpenByChanged(ItemPressed e)
        {
            if (e.InnerEvent)
            {
                return;
            }

            try
            {
                this.form.Freeze(true);
                // SetOpeningTab reads the new choice from formData.OpenBy, then enables and clears
                // the fields for it.
                this.SetOpeningTab();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Event handler for when parameter synthax changes
        /// </summary>
        /// <param name="e"></param>
        private void ParamSyntaxChanged(ItemPressed e)
        {
            try
            {
                if (e.InnerEvent)
                {
                    return;
                }

                // The syntax can change only in Add or Update mode. In any other mode the press
                // passes through with nothing done here.
                if (this.form.Mode == ModeComponent.FormModes.Add || this.form.Mode == ModeComponent.FormModes.Update)
                {
                    this.form.Freeze(true);
                    bool allowSyntaxChange = true;
                    Matrix mtxDesignerParam = (Matrix)Matrix.GetFromUID(this.form, "M_DPARAMS");
                    Matrix mtxEFParam = (Matrix)Matrix.GetFromUID(this.form, "M_EFPARAMS");
                    // If either parameter matrix has rows, the user must confirm, because both
                    // matrices are emptied on a change. The second button is the default.
                    if (mtxDesignerParam.Rows.Count > 0 || mtxEFParam.Rows.Count > 0)
                    {
                        string confirm = ModuleUtils.Translate("Are you sure you want to change parameter type? All parameters will be deleted.");
                        MessageBox.Buttons confirmButton = MessageBox.Show(confirm, Constants.YES, Constants.NO, MessageBox.Buttons.Button2);
                        allowSyntaxChange = confirmButton == MessageBox.Buttons.Button1;
                    }

                    if (allowSyntaxChange)
                    {
                        // Both matrices are emptied, not just the one being left. The parameter
                        // and columns tabs are then refreshed for the new syntax.
                        mtxDesignerParam.Rows.Clear();
                        mtxEFParam.Rows.Clear();
                        this.SetParameterTab();
                        this.SetColumnsTab();
                    }
                    else
                    {
                        // Declining cancels the option press, so the previous syntax stays
                        // selected.
                        e.ExecuteSAPAction = false;
                    }
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Event handler for when datasource changes
        /// </summary>
        /// <param name="e"></param>
        private void DatasourceChanged(ItemPressed e)
        {
            try
            {
                this.form.Freeze(true);
                // Recomputes the enable and clear state of the query tab for the newly chosen
                // source.
                this.SetQueryTab();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Event handler for when preview button is pressed in add edit mode
        /// </summary>
        private void PreviewPressed(ItemPressed e)
        {
            // In Add or Update mode a message asks the user to save first. Preview runs only in OK
            // mode, and in any other mode, such as Find, nothing happens.
            if (this.form.Mode == ModeComponent.FormModes.Add || this.form.Mode == ModeComponent.FormModes.Update)
            {
                MessageBox.Show(ModuleUtils.Translate("Please save the configuration first"), Constants.OK);
            }
            else if (this.form.Mode == ModeComponent.FormModes.OK)
            {
                this.Preview();
            }
        }

        /// <summary>
        /// Event handler for when read columns button is pressed
        /// </summary>
        private void ReadColumnsPressed(ItemPressed e)
        {
            try
            {
                this.form.Freeze(true);
                string query = string.Empty;
                // The query comes either from the saved query named by QueryId or from the typed
                // text. Any other source shows a message and stops. Every early return still
                // unfreezes the window in finally.
                if (this.formData.QuerySource == Logic.GridHandler.GridConfig.QuerySourceType.SavedQuery)
                {
                    if (string.IsNullOrEmpty(this.formData.QueryId))
                    {
                        MessageBox.Show(ModuleUtils.Translate("Please select a query"), Constants.OK);
                        return;
                    }

                    JalteTix.Logic.UserQuery uQuery = null;
                    // QueryId "12_3" splits into internal key 12 and category 3. A value that does
                    // not split into exactly two parts gives "Query not found", and non-numeric
                    // parts throw and are logged by the outer catch.
                    string[] tokens = this.formData.QueryId.Split('_');
                    if (tokens.Length == 2)
                    {
                        int intrnalKey = Convert.ToInt32(tokens[0]);
                        int qCategory = Convert.ToInt32(tokens[1]);
                        uQuery = JalteTix.Logic.UserQuery.Get(intrnalKey, qCategory);
                    }

                    if (uQuery == null)
                    {
                        MessageBox.Show(ModuleUtils.Translate("Query not found"), Constants.OK);
                        return;
                    }

                    query = uQuery.QueryText;
                }
                else if (this.formData.QuerySource == Logic.GridHandler.GridConfig.QuerySourceType.QueryText)
                {
                    // Typed query text is trimmed first, so text made only of whitespace counts as
                    // empty below.
                    query = this.formData.Query.Trim();
                }
                else
                {
                    MessageBox.Show(ModuleUtils.Translate("No query selected"), Constants.OK);
                    return;
                }

                // An empty saved query text also stops here.
                if (string.IsNullOrEmpty(query))
                {
                    MessageBox.Show(ModuleUtils.Translate("No query selected"), Constants.OK);
                    return;
                }

                // Existing column rows are replaced, so the user must confirm first. The second
                // button is the default.
                int existingCount = this.formData.GetColumnMatrixRowCount();
                if (existingCount > 0)
                {
                    MessageBox.Buttons confirmButton = MessageBox.Show(ModuleUtils.Translate("If you continue all existing lines will be removed. Continue?"), Constants.YES, Constants.NO, MessageBox.Buttons.Button2);
                    if (confirmButton != MessageBox.Buttons.Button1)
                    {
                        return;
                    }
                }

                // The matrix is emptied before the query is parsed, so a parse failure leaves it
                // empty.
                this.formData.ClearColumnMatrix();

                List<string> columns = null;
                // Query
                try
                {
                    // Only database errors get the parse-failure message. Other exceptions reach
                    // the outer catch and are only logged.
                    columns = QueryUtils.GetQueryColumns(query);
                }
                catch (System.Data.Common.DbException ex)
                {
                    this.HandleException(ex);
                    MessageBox.Show(ModuleUtils.Translate("Failed to parse the query. See zenterel debuglog for more info"), Constants.OK);
                    return;
                }

                // Each returned column name becomes one row. The name is written into COLNAME of
                // the row just appended, found as the row count minus one.
                foreach (string column in columns)
                {
                    this.formData.AddRowToColumnMatrix();
                    this.formData.SetColumnMatrixValue("COLNAME", this.formData.GetColumnMatrixRowCount() - 1, column);
                }

                // OK mode moves to Update so the new rows can be saved.
                if (this.form.Mode == ModeComponent.FormModes.OK)
                {
                    this.form.Mode = ModeComponent.FormModes.Update;
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Enables an item
        /// </summary>
        /// <param name="itemUID"></param>
        /// <param name="enabled"></param>
        private void EnableItem(string itemUID, bool enabled)
        {
            // EnableItem, DisableItem, ShowItem and HideItem look the item up by its UID on this
            // window each time they are called.
            SwissAddonFramework.UI.Components.Item.GetFromUID(this.form, itemUID).Enabled = enabled;
        }

        /// <summary>
        /// Enables an item
        /// </summary>
        /// <param name="itemUID"></param>
        private void EnableItem(string itemUID)
        {
            this.EnableItem(itemUID, true);
        }

        /// <summary>
        /// Disables an item
        /// </summary>
        /// <param name="itemUID"></param>
        private void DisableItem(string itemUID)
        {
            this.EnableItem(itemUID, false);
        }

        /// <summary>
        /// Sets the active item
        /// </summary>
        /// <param name="itemUID"></param>
        private void SetActiveItem(string itemUID)
        {
            this.form.ActiveItem = itemUID;
        }

        /// <summary>
        /// Clears a field
        /// </summary>
        /// <param name="itemUID"></param>
        private void ClearField(string itemUID)
        {
            Item item = SwissAddonFramework.UI.Components.Item.GetFromUID(this.form, itemUID);
            // Clears by item type: text fields get an empty string, combos the empty value, and
            // check boxes are unchecked. Other item types are left unchanged.
            switch (item.Type)
            {
                case Item.ItemType.EditText:
                    ((TextEdit)item).Value = string.Empty;
                    break;
                case Item.ItemType.ExtendedEditText:
                    ((ExtendedTextEdit)item).Value = string.Empty;
                    break;
                case Item.ItemType.ComboBox:
                    ((ComboBox)item).Value = string.Empty;
                    break;
                case Item.ItemType.CheckBox:
                    ((CheckBox)item).Checked = false;
                    break;
            }
        }

        /// <summary>
        /// Displays a hidden form item
        /// </summary>
        /// <param name="itemUID"></param>
        private void ShowItem(string itemUID)
        {
            Item.GetFromUID(this.form, itemUID).Visible = true;
        }

        /// <summary>
        /// Hides the form item
        /// </summary>
        /// <param name="itemUID"></param>
        private void HideItem(string itemUID)
        {
            SwissAddonFramework.UI.Components.Item.GetFromUID(this.form, itemUID).Visible = false;
        }

        #region Interface Members
        /// <summary>
        /// Figure out the value for left
        /// </summary>
        /// <value>An <see cref="int"/> value of the left property</value>
        public int Left
        {
            get
            {
                // Left, Width, Height and Top are read from the window each time they are
                // requested.
                return this.form.Left;
            }
        }

        /// <summary>
        /// Figure out the value for Width
        /// </summary>
        /// <value>An <see cref="int"/> value of the Width property</value>
        public int Width
        {
            get
            {
                return this.form.Width;
            }
        }

        /// <summary>
        /// Figure out the value for Height
        /// </summary>
        /// <value>An <see cref="int"/> value of the Height property</value>
        public int Height
        {
            get
            {
                return this.form.Height;
            }
        }

        /// <summary>
        /// Figure out the value for top
        /// </summary>
        /// <value>An <see cref="int"/> value of the top property</value>
        public int Top
        {
            get
            {
                return this.form.Top;
            }
        }

        /// <summary>
        /// Security handling
        /// </summary>
        /// <param name="dtoCode"></param>
        /// <param name="value"></param>
        public void PermissionUpdate(string dtoCode, string value)
        {
            try
            {
                // Stores the given value in permission and switches the window to Update mode. A
                // failure is logged.
                this.permission = value;
                this.form.Mode = SwissAddonFramework.UI.Components.ModeComponent.FormModes.Update;
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                this.HandleException(ex);
            }
        }
        #endregion
    }
}
