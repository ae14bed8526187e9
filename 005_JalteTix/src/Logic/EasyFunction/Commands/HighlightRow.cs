using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using System;

namespace JalteTix.Logic.EasyFunction.Commands {
    class HighlightRow : CommandBase, ICommand {

        private const int expectedArgCount = 2;

        public HighlightRow(string args, CustomizeEvent pVal) :base(args, pVal, expectedArgCount) {}

        /// <summary>
        /// Expects a matrix id and a 1-based row number. Both are placeholder-resolved after the
        /// form check.
        /// </summary>
        public override void Execute() {
            try {
                ValidateArgCount();
                CheckFormIsValid();

                ResolvePlaceHolders(ref Args[0]);
                ResolvePlaceHolders(ref Args[1]);
                
                CheckItemExists(Args[0]);
                Item theItem = GetItem(Args[0]);
                if (theItem.Type != Item.ItemType.MATRIX) {
                    throw new EasyFunctionException(String.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Item is not a matrix"), Args[0]));
                }
                int theRow = 0;
                // The resolved text must be a whole number, e.g. "3".
                if(!int.TryParse(Args[1], out theRow)) {
                    throw new EasyFunctionException(LanguageManager.TranslateKey("EVVILIX", "Row number must be an integer"));
                }
                Matrix theMatrix = (Matrix)theItem;
                // Valid rows are 1 to Rows.Count. Cells is 0-based, so row 3 clicks Cells[2].
                if (theRow < 1 || theRow > theMatrix.Rows.Count) {
                    throw new EasyFunctionException(String.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid row"), theRow));
                }
                // Clicks only when the row is not selected yet, so a selected row is left as it
                // is.
                if (!theMatrix.SelectedRows.IsRowSelected(theRow - 1)) {
                    string columnUID = GetRowHeaderColUID(theMatrix);
                    if (!String.IsNullOrEmpty(columnUID)) {
                        theMatrix.Columns[columnUID].Cells[theRow - 1].Click();
                    } else {
                        throw new EasyFunctionException("Cannot highlight row");
                    }
                }
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Picks the first column that is visible and not editable. Returns an empty string when
        /// none exists, and the caller then fails.
        /// </summary>
        private string GetRowHeaderColUID(Matrix matrix) {
            string colUID = String.Empty;
            for(int i = 0; i < matrix.Columns.Count; i++) {
                MatrixColumn column = matrix.Columns[i];
                if(column.Visible && !column.Editable) {
                    colUID = column.UniqueID;
                    break;
                }
            }
            return colUID;
        }
    }
}
