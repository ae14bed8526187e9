/*
 * Collects the parameters that drive layout output for a B1 form. The legacy constructor reads
 * header fields and selected matrix or grid rows named in the @TALLANIX_PARAM tables, first from
 * the form itself and then from its '-' prefixed UDF form. It groups them into paramList, one
 * Hashtable of FormParam per selected line group, with the header values copied into each. The
 * output mode is held three ways, as the Mode string, the wildcard code in type and the
 * LayoutOpener mode, and the Mode and LayoutMode setters keep them in step. GetSubmittedParamList
 * turns the finished sets into dictionaries of SubmittedParamDefinition, and a second constructor
 * builds a single default set for a given mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using SAPbouiCOM;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using System.Data.Common;
using System.Linq;
using LayoutHelper;
using static LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter;

namespace rensaFen
{
    /// <summary>
    /// A Printdefresolver opens a layout in a specific (or default) printdef
    /// </summary>
    public partial class PrintdefResolver
    {
        /// <summary>
        /// Converts every parameter set in paramList, in list order, into a Dictionary keyed by
        /// SubmittedParamDefinition.Key. Requires paramList to be set; it is still null after
        /// either early return of the legacy constructor.
        /// </summary>
        public ArrayList GetSubmittedParamList()
        {
            ArrayList retVal = new ArrayList();
            
            // Dictionary.Add throws ArgumentException if two FormParams of one set yield the same
            // Key.
            foreach (Hashtable ht in paramList)
            {
                // Each set gets its own dictionary, so equal keys in different sets never clash.
                Dictionary<string, SubmittedParamDefinition> tmpDic = new Dictionary<string, SubmittedParamDefinition>();
                foreach (FormParam fParam in ht.Values)
                {
                    // Position s, key, type and value are passed through unchanged.
                    SubmittedParamDefinition spDef = new SubmittedParamDefinition(fParam.s, fParam.paramKey, fParam.paramTyp, fParam.paramVal);
                    tmpDic.Add(spDef.Key, spDef);
                }
                retVal.Add(tmpDic);
            }
            
            return retVal;
        }

        /// <summary>
        /// Same conversion for one caller-supplied set; the result is a one-element list with the
        /// same shape as the parameterless overload's result.
        /// </summary>
        public ArrayList GetSubmittedParamList(Hashtable ht)
        {
            ArrayList retVal = new ArrayList();
            Dictionary<string, SubmittedParamDefinition> tmpDic = new Dictionary<string, SubmittedParamDefinition>();
            foreach (FormParam fParam in ht.Values)
            {
                SubmittedParamDefinition spDef = new SubmittedParamDefinition(fParam.s, fParam.paramKey, fParam.paramTyp, fParam.paramVal);
                tmpDic.Add(spDef.Key, spDef);
            }
            retVal.Add(tmpDic);
            return retVal;
        }


        public Hashtable dsExpressions = new Hashtable();

        /// <summary>
        /// A fresh GUID string is set here by each legacy construction; it stays empty with the
        /// mode-only constructor.
        /// </summary>
        string jobId = "";

        /// <summary>
        /// Line parameters read from selected matrix or grid rows, with s set to the row number
        /// (grid row index for grids), plus Segment and VisOrder entries; later sorted and split
        /// into sets by s.
        /// </summary>
        ArrayList formLineParams;

        /// <summary>
        /// Header parameters keyed by parameter key; the first value read for a key wins, and these
        /// are copied into every line set.
        /// </summary>
        Hashtable formHeadParams;

        public string OrigFormType = "";

        public string savedAmpDocType = "";

        /// <summary>
        /// Finished parameter sets, each a Hashtable from parameter key to FormParam; the mode
        /// constructor creates one default set, the legacy constructor rebuilds the list near its
        /// end.
        /// </summary>
        public ArrayList paramList;

        public LDParams FlagLDParams;

        string mode = "";

        public string prnKey = "0";
        
        public string LayoutId = "";

        /// <summary>
        /// Wildcard output code derived from Mode, e.g. '%X%' for Excel; the '%' are stripped for
        /// the PrintMode parameter.
        /// </summary>
        public string type = "";

        public DataSet FormDataSet;

        public string menuID = "";

        /// <summary>
        /// Reads layoutMode, but the setter goes through Mode so type and layoutMode are derived
        /// again, then rewrites PrintMode in every set. Example: Excel sets Mode 'Excel', type
        /// '%X%' and each PrintMode to 'X'. An enum value outside these cases leaves Mode untouched
        /// but still rewrites PrintMode from the current type.
        /// </summary>
        public LayoutHelper.LayoutOpener.OpenLayoutModes LayoutMode {
            get { return layoutMode; }
            set {
                switch (value)
                {
                    case LayoutHelper.LayoutOpener.OpenLayoutModes.Print:
                        Mode = "Print"; break;
                    case LayoutHelper.LayoutOpener.OpenLayoutModes.Preview:
                        Mode = "Preview"; break;
                    case LayoutHelper.LayoutOpener.OpenLayoutModes.Fax:
                        Mode = "Fax"; break;
                    case LayoutHelper.LayoutOpener.OpenLayoutModes.Email:
                        Mode = "Email"; break;
                    case LayoutHelper.LayoutOpener.OpenLayoutModes.Excel:
                        Mode = "Excel"; break;
                    case LayoutHelper.LayoutOpener.OpenLayoutModes.Word:
                        Mode = "Word"; break;
                    case LayoutHelper.LayoutOpener.OpenLayoutModes.PDF:
                        Mode = "PDF"; break;
                }
                // Every set must hold a 'PrintMode' FormParam and paramList must be non-null,
                // otherwise this throws NullReferenceException.
                foreach (Hashtable ht in paramList)
                {
                    ((FormParam)ht["PrintMode"]).paramVal = type.Replace("%", "");
                }

            }
        }

        public string RemoteFile = "";
        /// <summary>
        /// Setting Mode derives both type and layoutMode. Preview and Print share '%N%', Design
        /// gives '%', and unmatched strings such as 'UserQuery' or 'Abort' give 'Unknown'. Design
        /// and unmatched strings other than UserQuery leave layoutMode at its previous value.
        /// </summary>
        public string Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
                switch (mode)
                {
                    case "Preview":
                        type = "%N%";
                        break;
                    case "Print":
                        type = "%N%";
                        break;
                    case "Excel":
                        type = "%X%";
                        break;
                    case "Word":
                        type = "%W%";
                        break;
                    case "Email":
                        type = "%E%";
                        break;
                    case "Fax":
                        type = "%F%";
                        break;
                    case "PDF":
                        type = "%P%";
                        break;
                    case "Design":
                        type = "%";
                        break;
                    case "PrnAfterSave":
                        type = "Not Relevant";
                        // Other mode values never clear this clause; the legacy constructor resets
                        // it before choosing its mode.
                        prnAfterSaveWhere = " OR [U_PrnSave] != 'N' ";
                        break;
                    default:
                        type = "Unknown";
                        break;
                }
                // UserQuery falls back to Preview output here although the first switch gives it
                // type 'Unknown'.
                switch (mode)
                {
                    case "PrnAfterSave":
                    case "Print":
                        layoutMode = LayoutHelper.LayoutOpener.OpenLayoutModes.Print;
                        break;
                    case "Fax":
                        layoutMode = LayoutHelper.LayoutOpener.OpenLayoutModes.Fax;
                        break;
                    case "Email":
                        layoutMode = LayoutHelper.LayoutOpener.OpenLayoutModes.Email;
                        break;
                    case "Excel":
                        layoutMode = LayoutHelper.LayoutOpener.OpenLayoutModes.Excel;
                        break;
                    case "Word":
                        layoutMode = LayoutHelper.LayoutOpener.OpenLayoutModes.Word;
                        break;
                    case "PDF":
                        layoutMode = LayoutHelper.LayoutOpener.OpenLayoutModes.PDF;
                        break;
                    case "UserQuery":
                    case "Preview":
                        layoutMode = LayoutHelper.LayoutOpener.OpenLayoutModes.Preview; // fallbacks
                        break;
                }
            }
        }

        string formType = "";

        /// <summary>
        /// Written only through the Mode setter.
        /// </summary>
        LayoutHelper.LayoutOpener.OpenLayoutModes layoutMode;

        public PrintDef selectedPrintDef;

        public Hashtable layoutMatrixQueries = new Hashtable();

        /// <summary>
        /// Matrix or grid ids that had at least one selected row, stored with the id as both key
        /// and value.
        /// </summary>
        public Hashtable validMatrix = new Hashtable();

        /// <summary>
        /// Position in the grid's SelectedRows for GetNextSelectedGridRow; reset to 0 before each
        /// grid scan.
        /// </summary>
        private int gridRowCounter = 0;

        /// <summary>
        /// Reflects the most recent matrix item examined; the abort check after collection uses
        /// whatever the last one was.
        /// </summary>
        private bool isGrid;

        /// <summary>
        /// Set once any line parameter is collected, or for form type 191; turns on the BatchPrint
        /// header parameter.
        /// </summary>
        public bool isDocPrinting = false;

        public bool OnlyData = false;

        public Form sapForm;

        /// <summary>
        /// Last CardCode value read, whether from a header field or a row.
        /// </summary>
        string cardCodeVal = "";

        /// <summary>
        /// True when the original form is in ADD mode; then every set gets AddMode 'Y' and
        /// VerifyParams is skipped.
        /// </summary>
        public bool FormInAddMode = false;

        /// <summary>
        /// SQL OR condition on U_PrnSave, set only by Mode 'PrnAfterSave'; after the mode
        /// constructor it stays null unless that mode was given.
        /// </summary>
        public string prnAfterSaveWhere;

        /// <summary>
        /// constructor for printing all types of printjobs
        /// </summary>
        /// <param name="mode">mode to be used for output (preview,print,export(mail,fax,excel,word,...)</param>
        public PrintdefResolver(string mode)
        {
            // One default parameter set, filled by LDParams.AddDefaultParams; Mode then sets type
            // and layoutMode.
            paramList = new ArrayList();
            Hashtable htActive = new Hashtable();
            LDParams.AddDefaultParams(htActive);
            paramList.Add(htActive);
            Mode = mode;
        }

        /// <summary>
        /// Constructor for legacy support
        /// </summary>
        /// <param name="form">form whose values are collected as parameters</param>
        /// <param name="menuID">id of the menu which triggered the output</param>
        public PrintdefResolver(Form form, string menuID)
        {

            Debug.WLine("zenterel Designer : Start Printdef Resolver");
            Globals.prnMode = "";
            this.menuID = menuID;
            formType = form.TypeEx;
            // 'Y' when the constructor was called with a '-' prefixed UDF form; passed on as the
            // IsUDFForm parameter.
            string addFormMode = "N";

            // False for the first query pass over the main form; set true once the UDF form is
            // found, which restricts the second pass to 'U_' items.
            bool udfParams = false;
            // A leading '-' marks the UDF side form: the prefix is stripped and the main form of
            // the same type and TypeCount is used; if that lookup fails the passed form is kept.
            if (formType.StartsWith("-"))
            {
                formType = formType.Substring(1, formType.Length - 1);
                try
                {
                    form = B1Connector.GetB1Connector().Application.Forms.GetForm(formType, form.TypeCount);
                }
                catch (Exception) { }
                addFormMode = "Y";
            }
            OrigFormType = formType;
            jobId = Guid.NewGuid().ToString();
            // Holds the form parameters are read from, i.e. the main form whenever the '-' lookup
            // above succeeded.
            sapForm = form;
            #region VerifyUnifiedFormType
            string formTypeHelper = "";
            string paymentType = "";
            // For these three form types, the object type of the first selected row is mapped
            // through @TALLANIX_FORMTYPE. With no mapping the constructor returns here, before Mode
            // is set and paramList is built.
            if (formType == "191" || formType == "3002" || formType == "655")
            {
                //UnifiedFormType
                if (formType == "3002")
                {
                    // For 3002 the object type comes from column '2' of the first selected row of
                    // matrix '3', and column '1' of that row becomes paymentType.
                    Matrix matrix = (Matrix)sapForm.Items.Item("3").Specific;

                    int nextRow = matrix.GetNextSelectedRow(0, BoOrderType.ot_SelectionOrder);
                    string objectType = "";
                    if (nextRow >= 0)
                    {
                        // Below 880000 the column is a ComboBox whose selected value is used;
                        // otherwise it is read as an EditText.
                        if (Globals.CompanyVersion < 880000)
                        {
                            ComboBox objComboColumn = (ComboBox)((Column)((Columns)matrix.Columns).Item("2")).Cells.Item(nextRow).Specific;

                            objectType = objComboColumn.Selected.Value;
                        }
                        else
                        {
                            EditText objComboColumn = (EditText)((Column)((Columns)matrix.Columns).Item("2")).Cells.Item(nextRow).Specific;

                            objectType = objComboColumn.Value;
                        }

                        LinkFields.objectId = objectType;
                        paymentType = (string)((EditText)((Column)((Columns)matrix.Columns).Item("1")).Cells.Item(nextRow).Specific).Value;
                    }
                }

                // For 655 the same reading uses matrix '5', column '79' for the object type and
                // column '89' for paymentType.
                if (formType == "655")
                {
                    Matrix matrix = (Matrix)sapForm.Items.Item("5").Specific;

                    int nextRow = matrix.GetNextSelectedRow(0, BoOrderType.ot_SelectionOrder);
                    if (nextRow >= 0)
                    {
                        if (Globals.CompanyVersion < 880000)
                        {
                            ComboBox objComboColumn = (ComboBox)((Column)((Columns)matrix.Columns).Item("79")).Cells.Item(nextRow).Specific;

                            LinkFields.objectId = objComboColumn.Selected.Value;
                        }
                        else
                        {
                            EditText objComboColumn = (EditText)((Column)((Columns)matrix.Columns).Item("79")).Cells.Item(nextRow).Specific;

                            LinkFields.objectId = objComboColumn.Value;
                        }
                        paymentType = (string)((EditText)((Column)((Columns)matrix.Columns).Item("89")).Cells.Item(nextRow).Specific).Value;
                    }
                }
                // Looks up the unified form type for LinkFields.objectId, doubling single quotes;
                // only the first result row is read. For 191 nothing above assigns objectId, so
                // the value LinkFields already holds is used.
                DbDataReader dbDataReader = QueryUtils.ExecuteQueries("SELECT [U_FormType] FROM [@TALLANIX_FORMTYPE] WHERE [U_ObjectId] = '" + (LinkFields.objectId ?? "").Replace("'", "''") + "'", true);
                try
                {
                    if (dbDataReader.Read())
                        formTypeHelper = dbDataReader["U_FormType"].ToString();
                }
                finally
                {
                    dbDataReader?.Dispose();
                }
                if (formTypeHelper == "")
                {
                    return;
                }
                // Form type 191 always counts as document printing.
                if (formType == "191")
                {
                    isDocPrinting = true;
                }
            }

            #endregion

            #region VerifyPreviewAndPrint

            // Cleared before the menu switch because Mode 'PrnAfterSave' sets it; doing it
            // afterwards would wipe that clause.
            prnAfterSaveWhere = "";
            // Maps the triggering menu id to an output mode; unknown ids give Mode 'Unknown',
            // which ends up as type '%Unknown%'.
            switch (menuID)
            {
                case "519":
                    Mode = "Preview";
                    break;
                case "520":
                    Mode = "Print";
                    break;
                case "7169":
                    Mode = "Excel";
                    break;
                case "7170":
                    Mode = "Word";
                    break;
                case "PrnAfterSave":
                    Mode = "PrnAfterSave";
                    break;
                case "6657":
                    Mode = "Email";
                    break;
                case "6659":
                    Mode = "Fax";
                    break;
                case "5895":
                    Mode = "Design";
                    break;
                case "7176":
                    Mode = "PDF";
                    break;
                default:
                    Mode = "Unknown";
                    break;
            }
            #endregion
            
            #region LookForPrintDef

            SAPbouiCOM.Application application = B1Connector.GetB1Connector().Application;

            // Forms in update mode are refused unless Config.allowInUpdate is set or the form type
            // is 60014.
            if (form.Mode == BoFormMode.fm_UPDATE_MODE && !Config.allowInUpdate && form.TypeEx != "60014")
            {
                throw new LayoutException("zenterel Designer : " + SwissAddonFramework.Language.LanguageManager.T("TALLANIX", "Printing Aborted. Form is in Update Mode"));
            }

            bool acceptPrintDef = false;
            // The original form and its pane level are kept because the loop may switch form to
            // the UDF form.
            Form oldForm = form;
            String lastUid = "";
            int fromPaneLevel = form.PaneLevel;
            // Becomes true when line parameters come from more than one matrix item; enables the
            // pane filter below.
            bool paneFlagSwitched = false;

            FormInAddMode = false;

            formHeadParams = new Hashtable();
            formLineParams = new ArrayList();
            // Tracks whether any header or line parameter was collected, for the grid abort check.
            bool addParams = false;

            // Runs at most twice: first over the main form, then, if a '-' prefixed form with the
            // same TypeCount exists, over that UDF form with udfParams set. The second pass sets
            // acceptPrintDef back to false, which ends the loop.
            do
            {

                // Parameter definitions configured for formType: key, item or column id, matrix
                // id, VisOrder flag and parameter type.
                String sqlQuery = "SELECT [U_Key],[U_ItemId],[U_MatrixId], [U_VisOrder],[U_PType] FROM [@TALLANIX_PARAM] T0 " +
                    "INNER JOIN [@TALLANIX_PARAMFTYPE] T1 ON T0.[Code] = T1.[Code] " +
                    "INNER JOIN [@TALLANIX_FORMTYPE] T2 ON T1.[U_FormType]=T2.[Code]  " +
                    "WHERE T2.[U_FormType]='" + (formType ?? "").Replace("'", "''") + "'";
                Debug.WLine("zenterel Designer : Printdefresolver before DoQuery");
                // Rows of form type 191 whose Segment was already added, so each row is looked up
                // once per pass.
                Hashtable collectedRows = new Hashtable();
                DbDataReader dbDataReader = QueryUtils.ExecuteQueries(sqlQuery, true);
                try
                {
                    while (dbDataReader.Read())
                    {
                        string key = dbDataReader["U_Key"].ToString();
                        string itemId = dbDataReader["U_ItemId"].ToString();
                        string matrixId = dbDataReader["U_MatrixId"].ToString();
                        // The first pass takes all definitions except header items named 'U_...';
                        // the UDF pass takes only 'U_...' items.
                        if (!udfParams || itemId.StartsWith("U_"))
                        {
                            if (!(!udfParams && itemId.StartsWith("U_") && string.IsNullOrEmpty(matrixId)))
                            {
                                string visOrder = dbDataReader["U_VisOrder"].ToString();
                                string ptype = dbDataReader["U_PType"].ToString();
                                // Definitions with neither an item id nor a VisOrder flag are
                                // skipped.
                                if (itemId != "" || visOrder != "")
                                {
                                    string val = "";
                                    try
                                    {
                                        // An empty matrix id means a header field read from the
                                        // form item itself.
                                        if (matrixId == "")
                                        {
                                            // Keys already collected, including those from the
                                            // first pass, are not read again.
                                            if (!formHeadParams.Contains(key))
                                            {
                                                Item i = form.Items.Item(itemId);
                                                val = GetFormValue(i, "", 0, form);
                                                if (key == "CardCode")
                                                    cardCodeVal = val;
                                                if (key == "PrintDef" || key == "PrintDefId")
                                                {
                                                    // An empty PrintDef or PrintDefId is not added;
                                                    // continue moves straight to the next definition
                                                    // row.
                                                    if (string.IsNullOrEmpty(val))
                                                        continue;

                                                }
                                                // A FormType key replaces formType instead of
                                                // becoming a header parameter, so the UDF pass
                                                // queries with the new value.
                                                if (key == "FormType")
                                                {
                                                    formType = val;
                                                }
                                                else
                                                {
                                                    FormParam formParam = new FormParam(0, key, ptype, val);
                                                    if (!formHeadParams.Contains(key))
                                                    {
                                                        addParams = true;
                                                        formHeadParams.Add(key, formParam);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Otherwise the definition names a matrix or grid, and
                                            // one value is taken from each selected row.
                                            Item item = form.Items.Item(matrixId);
                                            isGrid = item.Type == BoFormItemTypes.it_GRID;
                                            Matrix mx = null;
                                            if (!isGrid)
                                                mx = (Matrix)item.Specific;
                                            SwissAddonFramework.UI.Components.Grid grid = null;
                                            if (isGrid)
                                            {
                                                // Grids are read through the framework's Grid
                                                // wrapper, found by form and item UID, which
                                                // supplies SelectedRows and GetValue.
                                                grid = (SwissAddonFramework.UI.Components.Grid)SwissAddonFramework.UI.Components.Form.GetFormFromUID(form.UniqueID).Items[item.UniqueID];
                                            }
                                            if (itemId != "" && !isGrid)
                                            {
                                                Column oCol = mx.Columns.Item(itemId);
                                            }
                                            // Matrix rows are 1-based and GetNextSelectedRow
                                            // returns the next selected row after the one given,
                                            // so the matrix scan starts at 0.
                                            int selectedRow = 0;
                                            gridRowCounter = 0;
                                            // An exception inside this scan abandons the remaining
                                            // rows of this definition, while parameters already
                                            // added stay.
                                            while (true)
                                            {
                                                if (!isGrid)
                                                    selectedRow = mx.GetNextSelectedRow(selectedRow, BoOrderType.ot_RowOrder);
                                                else
                                                    selectedRow = GetNextSelectedGridRow(grid);
                                                // The scan ends when no selected row is left: below
                                                // 1 for a matrix, -1 for a grid.
                                                if ((selectedRow < 1 && !isGrid) || (selectedRow < 0 && isGrid))
                                                    break;
                                                if (!validMatrix.Contains(matrixId))
                                                    validMatrix.Add(matrixId, matrixId);
                                                if (visOrder != "Y")
                                                {
                                                    if (!isGrid)
                                                        val = GetFormValue(mx, itemId, selectedRow, form);
                                                    else
                                                    {
                                                        val = grid.GetValue(itemId, selectedRow);
                                                        // Grid date values are rewritten as yyyyMMdd; values
                                                        // Convert.ToDateTime cannot parse are kept as read.
                                                        if (ptype == "D")
                                                        {
                                                            try
                                                            {
                                                                DateTime dt = Convert.ToDateTime(val);
                                                                val = dt.ToString("yyyyMMdd");
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }
                                                        }
                                                    }
                                                    if (key == "CardCode")
                                                        cardCodeVal = val;
                                                    // A FormType column also replaces formType, and
                                                    // unlike the header case it is still added as a line
                                                    // parameter.
                                                    if (key == "FormType" && key == "FormType")
                                                    {
                                                        formType = val;
                                                    }
                                                    // Empty PrintDef or PrintDefId values are not added;
                                                    // every other value is, even when empty.
                                                    if ((key != "PrintDef" && key != "PrintDefId") || !string.IsNullOrEmpty(val))
                                                    {
                                                        // s is the selected row, which later groups the line
                                                        // parameters into one set per row.
                                                        FormParam formParam = new FormParam(selectedRow, key, ptype, val);
                                                        // Duplicates, as judged by FormParam's equality, are
                                                        // added only once.
                                                        if (!formLineParams.Contains(formParam))
                                                        {
                                                            addParams = true;
                                                            // A change of source item between collected
                                                            // parameters shows that several matrices
                                                            // contributed.
                                                            if (item.UniqueID != lastUid && lastUid != "")
                                                            {
                                                                paneFlagSwitched = true;
                                                            }
                                                            lastUid = item.UniqueID;
                                                            // The item's pane range is kept for the pane filter
                                                            // after collection.
                                                            formParam.FromPaneLevel = item.FromPane;
                                                            formParam.ToPaneLevel = item.ToPane;
                                                            
                                                            formLineParams.Add(formParam);
                                                            
                                                            isDocPrinting = true; // witch to docPrinting as soon as we have at least on matrix element which is supplied, easy check if we are in doc printing or not
                                                        }
                                                        // For 191 each selected row also yields a Segment
                                                        // parameter: the first column holds a 1-based row
                                                        // number, so a value of 3 reads Segment at index 2
                                                        // of the first DB data source. Any failure here,
                                                        // such as a grid where mx is null, is ignored.
                                                        if (formType == "191")
                                                        {
                                                            try
                                                            {
                                                                if (!collectedRows.Contains(selectedRow))
                                                                {
                                                                    Column oCl = mx.Columns.Item(0);
                                                                    int row = Convert.ToInt32(((EditText)((Cell)oCl.Cells.Item(selectedRow)).Specific).Value);
                                                                    DBDataSource ds = form.DataSources.DBDataSources.Item(0); // Document data source
                                                                    string segment = ds.GetValue("Segment", row - 1);
                                                                    formParam = new FormParam(selectedRow, "Segment", "A", segment);
                                                                    formLineParams.Add(formParam);
                                                                    collectedRows.Add(selectedRow, selectedRow);
                                                                }
                                                            }
                                                            catch (Exception) { }
                                                        }
                                                    }
                                                }
                                                else // do visOrder magic
                                                {
                                                    // VisOrder is the 0-based row position, skipping
                                                    // every row up to this one whose column '257' value
                                                    // is 'S' or 'T'. Example: selected row 5 with rows 2
                                                    // and 4 of those types gives off 2 and VisOrder 5 -
                                                    // 1 - 2 = 2.
                                                    int off = 0;
                                                    try
                                                    {
                                                        for (int i = 1; i <= selectedRow; i++)
                                                        {
                                                            try
                                                            {
                                                                String rowType = ((ComboBox)mx.Columns.Item("257").Cells.Item(i).Specific).Selected.Value;
                                                                if (rowType == "S" || rowType == "T")
                                                                    off++;
                                                            }
                                                            catch (Exception)
                                                            { }
                                                        }
                                                    }
                                                    catch (Exception) { }
                                                    FormParam formParam = new FormParam(selectedRow, "VisOrder", "N", Convert.ToString(selectedRow - 1 - off));
                                                    if (!formLineParams.Contains(formParam))
                                                    {
                                                        addParams = true;
                                                        formLineParams.Add(formParam);
                                                        isDocPrinting = true;
                                                    }
                                                }
                                                if (selectedRow > 0 && !isGrid)
                                                    continue;
                                                if (selectedRow < 0 && isGrid)
                                                    break;
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // if the key was a contextual selection matrix - nothing serious
                                    }
                                } // if (itemId != "" || visOrder != "") 
                            }
                        }
                    }
                }
                finally
                {
                    dbDataReader?.Dispose();
                }
                // After the first pass the '-' prefixed UDF form with the same TypeCount is looked
                // up; finding it triggers the second pass, not finding it ends the loop.
                if (!acceptPrintDef)
                {

                    string newFormType = formType;
                    if (!newFormType.StartsWith("-"))
                    {
                        newFormType = "-" + formType;
                        udfParams = true;

                    }
                    try
                    {
                        form = application.Forms.GetForm(newFormType, form.TypeCount);
                        acceptPrintDef = true;
                    }
                    catch (Exception)
                    {
                        acceptPrintDef = false;
                    }
                }
                else
                {
                    acceptPrintDef = false;
                }
            } while (acceptPrintDef);

            // Outside Design mode, if nothing was collected and the last matrix item was a grid,
            // Mode becomes 'Abort' (type 'Unknown') and the constructor returns with paramList
            // still unset.
            if (!addParams && isGrid && Mode != "Design")
            {
                Mode = "Abort";
                return;
            }
            // Restores the original form so the ADD mode check below looks at it rather than at
            // the UDF form.
            form = oldForm;

            Debug.WLine("zenterel Designer : Printdefresolver After Scratching the param");
            // Testing, to have consistent parameter count filter out non relevant form Line Values
            ArrayList tobeRemoved = new ArrayList();

            // With parameters from several matrices and Config.MatrixParamFromPane set, a line
            // parameter that has a pane range is kept only if both ends equal the form's pane
            // level. Example: at level 2, a 2..2 parameter stays, 1..3 is removed, and 0..0 always
            // stays.
            if (paneFlagSwitched && Config.MatrixParamFromPane)
            { // first filter out all non relevant form Line params regarding the current panel
                foreach (FormParam fp in formLineParams)
                {
                    if (fp.FromPaneLevel != 0 || fp.ToPaneLevel != 0)
                    {
                        if (fp.FromPaneLevel < fromPaneLevel || fp.ToPaneLevel > fromPaneLevel)
                        {
                            tobeRemoved.Add(fp);
                        }
                    }
                }
                // Removal happens after the scan because an ArrayList cannot change during
                // foreach.
                foreach (FormParam fp in tobeRemoved)
                {
                    formLineParams.Remove(fp);
                }
            }


            paramList = new ArrayList();
            // 3002 always gets AddMode 'Y'; 655 gets it only if the parameter table did not supply
            // one.
            if (formType == "3002" || (formType == "655" && !formHeadParams.Contains("AddMode")))
            {
                formHeadParams.Add("AddMode", new FormParam(0, "AddMode", "A", "Y"));
            }
            // The unified form type found for 191, 3002 or 655 replaces formType for the FormType
            // fill-in below.
            if (formTypeHelper != "")
            {
                formType = formTypeHelper;
            }
            if (isDocPrinting)
            {
                FormParam docPrint = new FormParam(0, "BatchPrint", "A", "Y");
                if (!formHeadParams.Contains("BatchPrint"))
                    formHeadParams.Add("BatchPrint", docPrint);
                else
                    ((FormParam)formHeadParams["BatchPrint"]).paramVal = "Y";
            }
            // PrintMode is the type code without '%', e.g. '%W%' gives 'W'; Design's '%' leaves
            // nothing and becomes 'N'.
            string typeHelper = "";
            if (!string.IsNullOrEmpty(type) )
            {
                typeHelper = type.Replace("%", "");
            }
            if(string.IsNullOrEmpty(typeHelper))
                typeHelper = "N"; // avoid printing with mode print instea
            formHeadParams.Add("PrintMode", new FormParam(0, "PrintMode", "A", typeHelper));
            formHeadParams.Add("IsUDFForm", new FormParam(0, "IsUDFForm", "A", addFormMode));
            formHeadParams.Add("FormUID", new FormParam(0, "FormUID", "A", LayoutHelper.LD.FormUID));

            // Preview is 'Y' only in Preview mode.
            FormParam fp2 = new FormParam(0, "Preview", "A", "N");
            if (mode == "Preview")
            {
                fp2.paramVal = "Y";
            }
            formHeadParams.Add("Preview", fp2);


            // paymentType, read from the selected row for 3002 or 655, is passed as the DocEntry
            // header parameter.
            if (paymentType != "")
            {
                FormParam formParam = new FormParam(0, "DocEntry", "N", paymentType);
                formHeadParams.Add("DocEntry", formParam);
            }

            // The grouping below relies on paramComparer leaving parameters with the same s next
            // to each other.
            formLineParams.Sort(new paramComparer());
            Hashtable paramHash = new Hashtable();
            if (formLineParams.Count > 0)
            {
                // Splits the sorted line parameters into one Hashtable per run of equal s; e.g. s
                // values 1,1,4 give two sets. Within a set the first value of a key is kept.
                int s = ((FormParam)formLineParams[0]).s;
                for (int i = 0; i < formLineParams.Count; i++)
                {
                    FormParam formParam = (FormParam)formLineParams[i];
                    if (s != formParam.s || i == formLineParams.Count)
                    {
                        s = formParam.s;
                        paramList.Add(paramHash);
                        paramHash = new Hashtable();
                        if (i == formLineParams.Count)
                            break;
                    }
                    if (!paramHash.Contains(formParam.paramKey))
                        paramHash.Add(formParam.paramKey, formParam);
                }
                // The last group is added after the loop.
                paramList.Add(paramHash);
            }
            // If neither header nor line parameters exist, paramList stays empty and the loop
            // below does nothing.
            if (formHeadParams.Count > 0)
            {
                // With line sets, header values are copied into each set at the position
                // LDParams.GetPosFromParamSet gives, and a line value of the same key wins;
                // without lines a single set holds the header FormParams themselves.
                if (formLineParams.Count > 0)
                {
                    foreach (Hashtable htActive in paramList)
                    {

                        int pos = LDParams.GetPosFromParamSet(htActive);
                        foreach (FormParam fp in formHeadParams.Values)
                        {
                            if (!htActive.Contains(fp.paramKey))
                                htActive.Add(fp.paramKey, new FormParam(pos, fp.paramKey, fp.paramTyp, fp.paramVal));
                        }
                    }
                }
                else
                {
                    Hashtable htActive = new Hashtable();
                    foreach (FormParam fp in formHeadParams.Values)
                    {
                        htActive.Add(fp.paramKey, fp);
                    }
                    paramList.Add(htActive);
                }
            }
            
            // Dumps every set's keys and values to the debug log.
            string tmpStr = "";
            string crLf = Environment.NewLine;
            for (int i = 0; i < paramList.Count; i++)
            {
                tmpStr += "Paramlist " + i.ToString() + crLf;
                Hashtable ht = (Hashtable)paramList[i];
                foreach (FormParam fp in ht.Values)
                {
                    tmpStr += "  Paramname : " + fp.paramKey + " Value : " + fp.paramVal + crLf;
                }
            }
            Debug.WLine("zenterel Designer : ParamList :" + crLf + tmpStr);
            // ADD mode of the original form marks every set with AddMode 'Y' at the set's index z.
            if (form.Mode == BoFormMode.fm_ADD_MODE)
            {
                FormInAddMode = true;
            }
            int z = 0;
            foreach (Hashtable htActive in paramList)
            {
                if (FormInAddMode)
                {
                    FormParam fp1 = new FormParam(z, "AddMode", "A", "Y");
                    if (!htActive.Contains("AddMode"))
                        htActive.Add("AddMode", fp1);
                    else
                        htActive["AddMode"] = fp1;
                }

                // Default parameters are added after the form values; the cast below needs a
                // FormType entry to exist afterwards, and an empty FormType is filled with the
                // resolved formType.
                LDParams.AddDefaultParams(htActive);

                if (String.IsNullOrEmpty(((FormParam)htActive["FormType"]).paramVal))
                {
                    ((FormParam)htActive["FormType"]).paramVal = formType;
                }

                if (!FormInAddMode)
                {
                    // Parameters are verified only outside ADD mode.
                    Globals.VerifyParams(htActive);
                }
                z++;
            }

            // Wraps codes without '%', so 'Unknown' becomes '%Unknown%' while '%N%' is left as is.
            if (!type.StartsWith("%"))
                type = "%" + type + "%";
            Debug.WLine("zenterel Designer : mode " + mode + " type " + type);
        }
        #endregion


        /// <summary>
        /// Returns the next entry of the grid's SelectedRows and advances gridRowCounter, or -1
        /// once all have been returned, which ends the scan; gridRowCounter must be reset to 0
        /// before each scan.
        /// </summary>
        int GetNextSelectedGridRow(SwissAddonFramework.UI.Components.Grid g)
        {
            if (gridRowCounter < g.SelectedRows.Count)
            {
                int ret = g.SelectedRows.RowIndex(gridRowCounter);
                gridRowCounter++;
                return ret;
            }
            else
            {
                return -1;
            }
        }
    }
}
