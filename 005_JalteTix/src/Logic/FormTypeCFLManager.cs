/*
 * Attaches choose-from-list pickers over the form-type table to text edits and grid columns, and
 * writes the picked form-type codes back into the target. One lazily created instance registers
 * each picker and hooks both its selection and show events. For grid pickers it also stores the
 * target column in a map keyed by the picker's hash code. On selection the picked codes are joined
 * with commas and written into the text edit or into the grid cell of the event's row. On show,
 * the list is cancelled whenever the target already holds non-blank text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Utils;

namespace JalteTix.Logic
{
    /// <summary>
    /// Manages the access to the TALLANIX_FORMTYPE table via CFL and return the value.
    /// </summary>
    class FormTypeCFLManager
    {
        /// <summary>
        /// Null form types and names come back as empty strings, and the FormType column is the one
        /// the selection handler reads from each result row.
        /// </summary>
        private const string CFL_QUERY = @"SELECT ISNULL([U_FormType],'') AS [FormType], ISNULL([Name],'') AS [Name] FROM [@TALLANIX_FORMTYPE] ORDER BY ISNULL([U_FormType],'')";

        private static FormTypeCFLManager instance;

        public static FormTypeCFLManager Instance
        {
            get
            {
                // Created on first access; every later call returns the same instance and
                // therefore the same column map.
                if (instance == null)
                {
                    instance = new FormTypeCFLManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Maps a picker's hash code to a grid column UID. It is filled only for grid registrations
        /// and read back in both event handlers to find the target cell.
        /// </summary>
        private Dictionary<int, string> targetColumns = new Dictionary<int, string>();

        private FormTypeCFLManager()
        {
        }

        public void RegisterCFL(Grid grid, string columnUID)
        {
            RegisterCFL((Item) grid, columnUID);
        }

        public void RegisterCFL(TextEdit textEdit)
        {
            RegisterCFL((Item)textEdit, null);
        }

        private void RegisterCFL(Item item, string columnUID)
        {
            ChooseFromList cfl = CreateCFL(item, columnUID);
            cfl.ChooseFromListEvent += new ChooseFromList.ChooseFromListHandler(ChooseFromListEvent);
            cfl.ChooseFromListShowInstanceEvent += new ChooseFromList.ChooseFromListShowInstanceHandler(ChooseFromListShowInstanceEvent);
            // Text edit registrations pass a null column, so nothing is stored for them.
            if (!string.IsNullOrEmpty(columnUID))
            {
                targetColumns[cfl.GetHashCode()] = columnUID;
            }
        }

        private ChooseFromList CreateCFL(Item item, string columnUID)
        {
            ChooseFromList cfl = null;
            ChooseFromList.SQLQuery query = new ChooseFromList.SQLQuery(QueryUtils.FormatQuery(CFL_QUERY));

            // Only text edits and grids are accepted; any other item type throws before any event
            // is hooked.
            switch (item.Type)
            {
                case Item.ItemType.EditText:
                    cfl = new ChooseFromList(query, "FormType", true, true, false, (TextEdit)item);
                    break;
                case Item.ItemType.Grid:
                    cfl = new ChooseFromList(query, "FormType", true, true, false, (Grid)item, columnUID);
                    break;
                default:
                    throw new Exception(string.Format("Item type not supported: {0}", item.Type.ToString()));
            }
            cfl.DeactivatedInSearchMode = true;
            return cfl;
        }

        private void ChooseFromListEvent(ChooseFromListEvent e)
        {
            StringBuilder sb = new StringBuilder();
            // Picks are joined with commas in result order, so picks A and B give "A,B". An empty
            // result set yields an empty string.
            for (int k = 0; k < e.Results.Count; k++)
            {
                if (k > 0)
                {
                    sb.Append(",");
                }
                string value = e.Results[k]["FormType"];
                sb.Append(value);
            }

            switch (e.TargetItem.Type)
            {
                case Item.ItemType.Grid:
                    // The lookup uses the same picker hash code that RegisterCFL stored, which
                    // tells the handler which column of the event's row to write.
                    string targetColumnUID = targetColumns[e.ChooseFromList.GetHashCode()];
                    ((Grid)e.TargetItem).SetValue(targetColumnUID, e.TargetRow, sb.ToString());
                    break;
                case Item.ItemType.EditText:
                    ((TextEdit)e.TargetItem).Value = sb.ToString();
                    break;
            }
            
        }

        private void ChooseFromListShowInstanceEvent(ChooseFromListShowInstanceEvent e)
        {
            string value = string.Empty;

            switch (e.TargetItem.Type)
            {
                case Item.ItemType.EditText:
                    // Whitespace-only text is trimmed to empty, so the list still opens for it.
                    value = ((TextEdit)e.TargetItem).Value.Trim();
                    break;
                case Item.ItemType.Grid:
                    string targetColumnUID = targetColumns[e.ChooseFromList.GetHashCode()];
                    value = ((Grid)e.TargetItem).GetValue(targetColumnUID, e.TargetRow).Trim();
                    break;
            }

            // A non-blank current value cancels the show event, so the list opens only when the
            // target is empty.
            if (!string.IsNullOrEmpty(value))
            {
                e.Cancel = true;
            }
        }

    }
}
