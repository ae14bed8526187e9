/*
 * Wraps a grid configuration form, exposing its text fields, check boxes, option-button groups and
 * three matrices as typed properties and helpers built on the FormDataBase accessors.
 * Option-button groups are read back as enum values by parsing the selected button's value, with
 * None when the group yields no value. ParentForm, ParentItem and MenuName each live in one of
 * several items chosen by the selected OpenBy button, so OpenBy must be set before them. Load
 * copies the @COR_CUSTOM_GRID datasource into those routed items, and PreSave copies them back and
 * assigns a new key when a record is being added.
 */
using System;
using QWhale.Syntax;
using SwissAddonFramework.UI.Components;
using Item = SwissAddonFramework.UI.Components.Item;
using JalteTix.Logic.GridHandler;
using JalteTix.Logic;

namespace JalteTix.View
{
    /// <summary>
    /// Holds no fields of its own; each property goes to the form items through the base accessors
    /// on every access.
    /// </summary>
    internal class GridConfigFormData : FormDataBase
    {
        public string ObjectKey
        {
            get { return GetValue("T_CODE"); }
            // The setter is protected, so outside code cannot assign the key; GenerateObjectKey is
            // what sets it.
            protected set { SetValue("T_CODE", value); }
        }

        public string FormTitle
        {
            get { return GetValue("T_FTITLE"); }
        }

        public bool Active
        {
            get { return IsChecked("C_ACTIVE"); }
            set { CheckBox.GetFromUID(Form, "C_ACTIVE").Checked = value; }
        }

        public GridConfig.ParamSyntaxType ParamSyntax
        {
            get
            {
                // The selected button's value must be a ParamSyntaxType member name or number,
                // because Enum.Parse is case sensitive here and throws ArgumentException for
                // anything else.
                var optionBtnValue = GetOptionButtonValue(new[]
                {
                    GetOptionButton("O_EF"),
                    GetOptionButton("O_DES")
                });

                // An empty or null value from the group maps to None instead of reaching
                // Enum.Parse.
                if (!string.IsNullOrEmpty(optionBtnValue))
                {
                    return (GridConfig.ParamSyntaxType)Enum.Parse(typeof(GridConfig.ParamSyntaxType), optionBtnValue);
                }

                return GridConfig.ParamSyntaxType.None;
            }
            set
            {
                // Only EasyFunction and Designer select a button; None or any other value leaves
                // the current selection untouched, so assigning it cannot clear the group.
                switch (value)
                {
                    case GridConfig.ParamSyntaxType.EasyFunction:
                        GetOptionButton("O_EF").Selected = true;
                        break;
                    case GridConfig.ParamSyntaxType.Designer:
                        GetOptionButton("O_DES").Selected = true;
                        break;
                }
            }
        }

        public GridConfig.OpenByType OpenBy
        {
            get
            {
                // Five buttons form this group, and the selected one's value is parsed as an
                // OpenByType name, as with ParamSyntax.
                var optionBtnValue = GetOptionButtonValue(new[]
                {
                    GetOptionButton("O_OPENMENU"),
                    GetOptionButton("O_OPENFB"),
                    GetOptionButton("O_OPENNT"),
                    GetOptionButton("O_OPENRC"),
                    GetOptionButton("O_OPENRCIT")
                });

                if (!string.IsNullOrEmpty(optionBtnValue))
                {
                    return (GridConfig.OpenByType)Enum.Parse(typeof(GridConfig.OpenByType), optionBtnValue);
                }

                return GridConfig.OpenByType.None;
            }
            set
            {
                switch (value)
                {
                    case GridConfig.OpenByType.Menu:
                        GetOptionButton("O_OPENMENU").Selected = true;
                        break;
                    case GridConfig.OpenByType.FunctionButton:
                        GetOptionButton("O_OPENFB").Selected = true;
                        break;
                    case GridConfig.OpenByType.NewTab:
                        GetOptionButton("O_OPENNT").Selected = true;
                        break;
                    case GridConfig.OpenByType.FormRightClick:
                        GetOptionButton("O_OPENRC").Selected = true;
                        break;
                    case GridConfig.OpenByType.ItemRightClick:
                        GetOptionButton("O_OPENRCIT").Selected = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Each OpenBy choice has its own parent-form item; the getter returns the one matching the
        /// current selection, or an empty string when OpenBy is None.
        /// </summary>
        public string ParentForm
        {
            get
            {
                switch (OpenBy)
                {
                    case GridConfig.OpenByType.Menu:
                        return GetValue("C_PFORM1");
                    case GridConfig.OpenByType.FunctionButton:
                        return GetValue("T_PFORM2");
                    case GridConfig.OpenByType.NewTab:
                        return GetValue("C_PFORM3");
                    case GridConfig.OpenByType.FormRightClick:
                        return GetValue("T_PFORM4");
                    case GridConfig.OpenByType.ItemRightClick:
                        return GetValue("T_PFORM5");
                    default:
                        return string.Empty;
                }
            }
            set
            {
                // The value goes only to the item matching the current OpenBy; when OpenBy is None
                // it is dropped.
                switch (OpenBy)
                {
                    case GridConfig.OpenByType.Menu:
                        SetValue("C_PFORM1", value);
                        break;
                    case GridConfig.OpenByType.FunctionButton:
                        SetValue("T_PFORM2", value);
                        break;
                    case GridConfig.OpenByType.NewTab:
                        SetValue("C_PFORM3", value);
                        break;
                    case GridConfig.OpenByType.FormRightClick:
                        SetValue("T_PFORM4", value);
                        break;
                    case GridConfig.OpenByType.ItemRightClick:
                        SetValue("T_PFORM5", value);
                        break;
                }

                // The other items are blanked so only one parent form is stored: with
                // FunctionButton selected, T_PFORM2 receives the value and C_PFORM1, C_PFORM3,
                // T_PFORM4 and T_PFORM5 become empty; with None all five are blanked.
                if (OpenBy != GridConfig.OpenByType.Menu)
                {
                    SetValue("C_PFORM1", string.Empty);
                }

                if (OpenBy != GridConfig.OpenByType.FunctionButton)
                {
                    SetValue("T_PFORM2", string.Empty);
                }

                if (OpenBy != GridConfig.OpenByType.NewTab)
                {
                    SetValue("C_PFORM3", string.Empty);
                }

                if (OpenBy != GridConfig.OpenByType.FormRightClick)
                {
                    SetValue("T_PFORM4", string.Empty);
                }

                if (OpenBy != GridConfig.OpenByType.ItemRightClick)
                {
                    SetValue("T_PFORM5", string.Empty);
                }
            }
        }

        /// <summary>
        /// Only the ItemRightClick choice has a parent item; for every other choice the getter
        /// yields an empty string and the setter blanks T_PITEM5, discarding the value.
        /// </summary>
        public string ParentItem
        {
            get
            {
                switch (OpenBy)
                {
                    case GridConfig.OpenByType.ItemRightClick:
                        return GetValue("T_PITEM5");
                    default:
                        return string.Empty;
                }
            }
            set
            {
                switch (OpenBy)
                {
                    case GridConfig.OpenByType.ItemRightClick:
                        SetValue("T_PITEM5", value);
                        break;
                    default:
                        SetValue("T_PITEM5", string.Empty);
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the same routing as ParentForm over T_MNAME1 to T_MNAME5: reads and writes the item
        /// for the current OpenBy and blanks the other four when set.
        /// </summary>
        public string MenuName
        {
            get
            {
                switch (OpenBy)
                {
                    case GridConfig.OpenByType.Menu:
                        return GetValue("T_MNAME1");
                    case GridConfig.OpenByType.FunctionButton:
                        return GetValue("T_MNAME2");
                    case GridConfig.OpenByType.NewTab:
                        return GetValue("T_MNAME3");
                    case GridConfig.OpenByType.FormRightClick:
                        return GetValue("T_MNAME4");
                    case GridConfig.OpenByType.ItemRightClick:
                        return GetValue("T_MNAME5");
                    default:
                        return string.Empty;
                }
            }
            set
            {
                switch (OpenBy)
                {
                    case GridConfig.OpenByType.Menu:
                        SetValue("T_MNAME1", value);
                        break;
                    case GridConfig.OpenByType.FunctionButton:
                        SetValue("T_MNAME2", value);
                        break;
                    case GridConfig.OpenByType.NewTab:
                        SetValue("T_MNAME3", value);
                        break;
                    case GridConfig.OpenByType.FormRightClick:
                        SetValue("T_MNAME4", value);
                        break;
                    case GridConfig.OpenByType.ItemRightClick:
                        SetValue("T_MNAME5", value);
                        break;
                }

                if (OpenBy != GridConfig.OpenByType.Menu)
                {
                    SetValue("T_MNAME1", string.Empty);
                }

                if (OpenBy != GridConfig.OpenByType.FunctionButton)
                {
                    SetValue("T_MNAME2", string.Empty);
                }

                if (OpenBy != GridConfig.OpenByType.NewTab)
                {
                    SetValue("T_MNAME3", string.Empty);
                }

                if (OpenBy != GridConfig.OpenByType.FormRightClick)
                {
                    SetValue("T_MNAME4", string.Empty);
                }

                if (OpenBy != GridConfig.OpenByType.ItemRightClick)
                {
                    SetValue("T_MNAME5", string.Empty);
                }
            }
        }

        /// <summary>
        /// int.TryParse leaves value at 0 when the text is empty or not a whole number, so "abc" or
        /// "12.5" both give 0.
        /// </summary>
        public int FormWidth
        {
            get
            {
                int value = 0;
                string val = GetValue("T_FWIDTH");
                int.TryParse(val, out value);
                return value;
            }
        }

        /// <summary>
        /// Parsed like FormWidth, giving 0 for empty or non-numeric text.
        /// </summary>
        public int FormHeight
        {
            get
            {
                int value = 0;
                string val = GetValue("T_FHEIGHT");
                int.TryParse(val, out value);
                return value;
            }
        }

        public string FormType
        {
            get { return GetValue("T_FTYPE"); }
            set { SetValue("T_FTYPE", value); }
        }

        public GridConfig.QuerySourceType QuerySource
        {
            get
            {
                var optionBtnValue = GetOptionButtonValue(new[]
                {
                    GetOptionButton("O_OUQR"),
                    GetOptionButton("O_QUERYTXT")
                });

                if (!string.IsNullOrEmpty(optionBtnValue))
                {
                    return (GridConfig.QuerySourceType)Enum.Parse(typeof(GridConfig.QuerySourceType), optionBtnValue);
                }

                return GridConfig.QuerySourceType.None;
            }
            set
            {
                // As with the other groups, None selects nothing and leaves the earlier choice in
                // place.
                switch (value)
                {
                    case GridConfig.QuerySourceType.SavedQuery:
                        GetOptionButton("O_OUQR").Selected = true;
                        break;
                    case GridConfig.QuerySourceType.QueryText:
                        GetOptionButton("O_QUERYTXT").Selected = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The ID counts only when SavedQuery is selected; otherwise the getter returns an empty
        /// string, which PreSave then writes to U_QueryId. The setter writes C_QUERYID whatever the
        /// selected source.
        /// </summary>
        public string QueryId
        {
            get
            {
                switch (QuerySource)
                {
                    case GridConfig.QuerySourceType.SavedQuery:
                        return GetValue("C_QUERYID");
                    default:
                        return string.Empty;
                }
            }
            set { SetValue("C_QUERYID", value); }
        }

        /// <summary>
        /// The query text is returned only when QueryText is selected.
        /// </summary>
        public string Query
        {
            get
            {
                switch (QuerySource)
                {
                    case GridConfig.QuerySourceType.QueryText:
                        return GetValue("X_QUERYTXT");
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// There is no None fallback here: Enum.Parse throws ArgumentException if the C_CLEVEL
        /// value is empty or not a CollapseLevelType name.
        /// </summary>
        public GridConfig.CollapseLevelType CollapseLevel
        {
            get
            {
                string val = GetValue("C_CLEVEL");
                return (GridConfig.CollapseLevelType)Enum.Parse(typeof(GridConfig.CollapseLevelType), val);
            }
        }

        public bool EnableWriteBack
        {
            get { return IsChecked("C_ENABWB"); }
        }

        public GridConfigFormData(Form form)
            : base(form)
        {
        }

        /// <summary>
        /// ParentForm and MenuName are placed by the currently selected OpenBy, so the option
        /// buttons must already reflect the loaded record; with None selected both values are
        /// discarded and every routed item is blanked. QueryId is written regardless of
        /// QuerySource.
        /// </summary>
        public void Load()
        {
            ParentForm = GetSystemDatasourceValue("@COR_CUSTOM_GRID", "U_ParentForm");
            MenuName = GetSystemDatasourceValue("@COR_CUSTOM_GRID", "U_MenuName");
            QueryId = GetSystemDatasourceValue("@COR_CUSTOM_GRID", "U_QueryId");
        }

        /// <summary>
        /// Each column takes the value of whichever item matches the current OpenBy and
        /// QuerySource, or an empty string when none applies.
        /// </summary>
        public void PreSave()
        {
            SetSystemDatasourceValue("@COR_CUSTOM_GRID", "U_ParentForm", ParentForm);
            SetSystemDatasourceValue("@COR_CUSTOM_GRID", "U_MenuName", MenuName);
            SetSystemDatasourceValue("@COR_CUSTOM_GRID", "U_QueryId", QueryId);

            // A key is generated only for a new record that has none yet; in other modes, or when
            // T_CODE already holds a value, the existing key is kept.
            if (Form.Mode == Form.FormModes.Add && string.IsNullOrEmpty(ObjectKey))
            {
                this.GenerateObjectKey();
            }
        }

        /// <summary>
        /// The get and set helpers pass the column UID and row index unchanged to the named matrix,
        /// so the indexing convention is the matrix component's own.
        /// </summary>
        public string GetDesignerParamMatrixValue(string colUID, int row)
        {
            return GetMatrix("M_DPARAMS").GetValue(colUID, row);
        }

        public void SetDesignerParamMatrixValue(string colUID, int row, string value)
        {
            GetMatrix("M_DPARAMS").SetValue(colUID, row, value);
        }

        public int GetDesignerParamMatrixRowCount()
        {
            return GetMatrix("M_DPARAMS").Rows.Count;
        }

        public string GetEasyFunctionParamMatrixValue(string colUID, int row)
        {
            return GetMatrix("M_EFPARAMS").GetValue(colUID, row);
        }

        public void SetEasyFunctionParamMatrixValue(string colUID, int row, string value)
        {
            GetMatrix("M_EFPARAMS").SetValue(colUID, row, value);
        }

        public int GetEasyFunctionParamMatrixRowCount()
        {
            return GetMatrix("M_EFPARAMS").Rows.Count;
        }

        public string GetColumnMatrixValue(string colUID, int row)
        {
            return GetMatrix("M_COLS").GetValue(colUID, row);
        }

        public void SetColumnMatrixValue(string colUID, int row, string value)
        {
            GetMatrix("M_COLS").SetValue(colUID, row, value);
        }

        public int GetColumnMatrixRowCount()
        {
            return GetMatrix("M_COLS").Rows.Count;
        }

        public void ClearColumnMatrix()
        {
            GetMatrix("M_COLS").Rows.Clear();
        }

        public void AddRowToDesignerParamMatrix()
        {
            // Form.Update runs after each added row; the delete helpers below do not call it.
            this.AddMatrixRow("M_DPARAMS");
            this.Form.Update();
        }

        public void AddRowToEasyFunctionParamMatrix()
        {
            this.AddMatrixRow("M_EFPARAMS");
            this.Form.Update();
        }

        public void AddRowToColumnMatrix()
        {
            this.AddMatrixRow("M_COLS");
            this.Form.Update();
        }

        public void DeleteRowFromDesignerParamMatrix(int row)
        {
            this.DeleteMatrixRow("M_DPARAMS", row);
        }

        public void DeleteRowFromEasyFunctionParamMatrix(int row)
        {
            this.DeleteMatrixRow("M_EFPARAMS", row);
        }

        public void DeleteRowFromColumnMatrix(int row)
        {
            this.DeleteMatrixRow("M_COLS", row);
        }

        /// <summary>
        /// Called from PreSave for new records without a key; the result lands in T_CODE through
        /// the protected ObjectKey setter.
        /// </summary>
        protected void GenerateObjectKey()
        {
            // Takes the next free code from the RENROLOR_CUSTOM_GRID user table, whose datasource
            // is "@COR_CUSTOM_GRID".
            this.ObjectKey = QueryUtils.GetNextAvailableUDTCode("COR_CUSTOM_GRID");
        }

        /// <summary>
        /// Logs the exception and breaks into the debugger only when one is attached; nothing is
        /// rethrown, so the caller carries on.
        /// </summary>
        protected void HandleException(Exception ex)
        {
            ModuleUtils.Log(ex);

            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }
    }
}
