using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;

namespace BrilaNix.View {
    /// <summary>
    /// The event handlers of the configuration form's fields grid and the choice of its parameter list.
    /// </summary>
    public partial class UDTConfigForm {
        /// <summary>
        /// Hooks up the fields grid after each refill: the Code row stays unchanged, a changed linked table is
        /// checked, and Value and Description choose a column of the linked table (the query is set on focus).
        /// </summary>
        private void setFieldGridEventHandlers() {
            _grdFields.AddHandler_Click(Form.FormModes.All, codeFieldClick, null);
            _grdFields.Columns["Linked Table"].AddHandler_Validate(Form.FormModes.All, linkedTableValidate, null);
            _grdFields.Columns["Value"].AddHandler_GotFocus(Form.FormModes.All, null, fieldValueGotFocus);
            _grdFields.Columns["Description"].AddHandler_GotFocus(Form.FormModes.All, null, fieldValueGotFocus);

            // Both lists show the columns of the same linked table, so they share one query.
            var columnsQuery = new ChooseFromList.SQLQuery(string.Empty);
            _fieldValueCFL = new ChooseFromList(columnsQuery, "Field", false, false, false, _grdFields, "Value");
            _fieldDescriptionCFL = new ChooseFromList(columnsQuery, "Field", false, false, false, _grdFields, "Description");
        }

        /// <summary>
        /// The parameter chosen in the list goes into the parameter row the list was opened for.
        /// </summary>
        private void cfl_ChooseFromListEvent(ChooseFromListEvent e) {
            if (string.IsNullOrEmpty(e.PrimaryFieldValue) || _contextRow < 1) return;
            _mxParam.SetValue("cParamId", _contextRow - 1, e.PrimaryFieldValue);
            if (_form.Mode == Form.FormModes.OK) _form.Mode = Form.FormModes.Update;
        }
    }
}
