/*
 * Checks a field value against the rule's regular expression and returns whether it matches; a
 * rule with any action other than VALIDATE passes at once. On et_VALIDATE events the value comes
 * from the trigger item and column at the event's row, and an empty value passes. For other events
 * the base item is read. A plain field is matched once, while a matrix is scanned row by row,
 * leaving out rows excluded by fixed column checks, and the first failing row has its cell clicked
 * before false is returned. Exceptions are logged with the rule name and thrown again to the
 * caller.
 */
using System;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;
using System.Text.RegularExpressions;

namespace JalteTix.Logic.FieldOptimizer.Types
{
    class RegEx:IType
    {
        private Settings settings;

        public bool Execute(CustomizeEvent pval) {
            try {
                #region decide whether or not to validate this item
                //determine the item action
                if (this.Settings.Action != Action.VALIDATE) { return true; }
                #endregion

                #region read the string value which is to be checked by the regex.
                //get the source form, for validation
                string sourceValue;
                SwissAddonFramework.UI.Components.Form sourceForm = pval.Form;
                // The leading "-" selects the UDF side form. The value is trimmed first, so
                // leading spaces before the dash are ignored.
                if (this.Settings.FormTypeBase.Trim().StartsWith("-")) {
                    sourceForm = pval.Form.UDFForm;
                }

                //It is a Validation Event, that triggered the rule check.
                //So the value to check is already entered in the table. so we will read this value from the current form.
                if (pval.EventType == SAPbouiCOM.BoEventTypes.et_VALIDATE) {
                    sourceValue = ParameterReader.ReadFormParameter(sourceForm,
                                            Item.GetFromUID(sourceForm, this.Settings.ItemUID),
                                            this.Settings.Column,
                                            pval.Row,
                                            true);
                    //value empty, all good.
                    if (String.IsNullOrEmpty(sourceValue)) { return true; }

                } else {
                    //we need to get the value from an other form or another(newly addded) row
                    
                    Item sourceItem = Item.GetFromUID(sourceForm, this.Settings.ItemUIDBase);
                    if (sourceItem.Type == Item.ItemType.MATRIX) {
                        //get the value from a matrix.
                        string rowActiveLineField = "";
                        try {
                            // If combo "3" is missing or has no selection, the line field stays
                            // empty, and the "I"/"S" row filters below do not apply.
                            rowActiveLineField = ComboBox.GetFromUID(sourceForm,"3").Selected.Value;
                        } catch { 
                        }
                        //typecast to matrix
                        Matrix sourceMatrix = Matrix.GetFromUID(sourceForm, this.Settings.ItemUIDBase);
                        // ParameterReader takes 1-based rows, while GetValue and Cells take i - 1,
                        // so both refer to the same row.
                        for (int i = 1; i <= sourceMatrix.Rows.Count; i++) {

                            sourceValue = ParameterReader.ReadFormParameter(sourceForm, sourceItem, this.Settings.ColumnBase, i, true);
                            if (sourceValue == null) {
                                sourceValue = "";
                            }

                            //construct Regex
                            Regex regex = new Regex(this.Settings.Expression);

                            //we need to know if the current row is the row for sum values.
                            //in which case, the values appear to be filled, but actually are empty string = "". 
                            if (sourceMatrix.UniqueID == "38" ||
                                sourceMatrix.UniqueID == "39") {
                                try {
                                    // In matrix "38" or "39", a row whose column "40" holds "C" is
                                    // skipped; if reading that column fails, the row is still
                                    // checked.
                                    string totalIndicator = sourceMatrix.GetValue("40", i - 1);
                                    if (totalIndicator == "C") { continue; }
                                } catch (Exception) { }
                            }

                            //omit checks for the last (empty) totals row.
                            if ((pval.Form.Type == "720" ||
                                pval.Form.Type == "721") &&
                                    i == sourceMatrix.Rows.Count) {
                                continue;
                            }

                            if (!regex.IsMatch(sourceValue)) {
                                try {
                                    // A mismatch fails only where the line field allows it. With
                                    // "I", only rows whose column "257" is empty and column "1" is
                                    // not fail. With "S", rows with an empty column "2" are
                                    // skipped. Any other value fails every mismatch.
                                    if (rowActiveLineField == "I") {
                                        if (String.IsNullOrEmpty(sourceMatrix.GetValue("257", i - 1)) &&
                                            !String.IsNullOrEmpty(sourceMatrix.GetValue("1", i - 1))) {
                                            //empty PM Line, not Validated.
                                        } else {
                                            continue;
                                        }
                                    } else if (rowActiveLineField == "S") {
                                        if (String.IsNullOrEmpty(sourceMatrix.GetValue("2", i - 1))) {
                                            continue;
                                        }
                                    }
                                } catch (Exception e) {
                                    // If a filter column is missing, the row is skipped instead of
                                    // failed.
                                    Debug.WriteMessage("Customize RegEx: Column does not exist: " + e.Message, Debug.DebugLevel.ERROR);
                                    continue;
                                }
                                // Clicking the cell moves focus to the offending row. The scan
                                // stops at the first bad row.
                                sourceMatrix.Columns[this.Settings.ColumnBase].Cells[i - 1].Click();
                                return false;
                            }
                        }
                        // Every row matched or was skipped; an empty matrix also ends here.
                        return true;
                    } else {
                        //no matrix:
                        sourceValue = ParameterReader.ReadFormParameter(sourceForm, sourceItem, this.Settings.ColumnBase, pval.Row, true);
                    }
                }
                #endregion
                // A null read becomes "". An expression that rejects empty text, such as ^.+$,
                // therefore fails an unfilled non-matrix field here, while on et_VALIDATE an empty
                // value passes.
                if (sourceValue == null) {
                    sourceValue = "";
                }

                //construct Regex
                Regex r = new Regex(this.Settings.Expression);
                return r.IsMatch(sourceValue);

            } catch (Exception e) {
                Debug.WriteMessage("Regex exception in optimizer rule: " + settings.RuleName + ": " + e.Message, Debug.DebugLevel.ERROR);
                throw e;
            }
        }

        public void SetParameters(Settings settings) { this.Settings = settings; }

        public Settings Settings {
            get { return settings; }
            set { settings = value; }
        }
    }
}
