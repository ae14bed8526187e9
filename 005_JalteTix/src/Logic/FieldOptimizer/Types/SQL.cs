/*
 * Runs the rule's SQL and uses the first column of the first row either as a validation verdict or
 * as a value to write into a form field. The query is prepared in two passes: ReplacePlaceholders
 * puts in the current user id, then ParameterReader fills form placeholders from the UDF form at
 * the event's row. Validate rules pass only when a row comes back with a non-null first column.
 * Action rules write that column to the base item and column and pass either way. Inner events are
 * ignored except for a few trigger types, and any query error is reported and returns false.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.Common;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Language;

namespace JalteTix.Logic.FieldOptimizer.Types
{
    class SQL:IType
    {
        private Settings settings;

        public bool Execute(CustomizeEvent pval) {
            #region Inner Refresh
            //If this is an inner event, this means the program triggers its own events (reload)...
            //querys should only be executed, when the event was caused by the user.....
            //if pval.InnerEvent is true, then the program is in its full right to ignore the event (as it is triggered by itselve)
            if (pval.InnerEvent) {
                // Only triggers of type -2, item pressed and click keep running on inner events;
                // for any other trigger type an inner event passes without a query.
                if (settings.EventType != (SAPbouiCOM.BoEventTypes)(-2) &&
                    settings.EventType != SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED &&
                    settings.EventType != SAPbouiCOM.BoEventTypes.et_CLICK
                ) { return true; }
            }
            #endregion

            //SQL Query string.
            string sqlQuery = this.ReplacePlaceholders(settings.Expression);
            try {

                #region Retrive Standard form (and UDF form)
                SwissAddonFramework.UI.Components.Form stdForm;
                // On a UDF side form (type starting with "-"), the standard form is found by the
                // type without the dash and the same TypeCount. Otherwise both variables refer to
                // the event's form.
                if (pval.Form.Type.StartsWith("-")) {
                    stdForm = SwissAddonFramework.UI.Components.Form.GetFormFromType(pval.Form.Type.Substring(1), pval.Form.TypeCount);
                } else {
                    stdForm = pval.Form;
                }
                SwissAddonFramework.UI.Components.Form udfForm;
                if (pval.Form.Type.StartsWith("-")) {
                    udfForm = stdForm.UDFForm;
                } else {
                    udfForm = stdForm;
                }
                #endregion

                //Replace SWA placeholders with the values.
                sqlQuery = ParameterReader.ReplaceStringParameter(udfForm.UniqueID, pval.Row, sqlQuery);

                #region execute SQL Query
                //datareader
                using (DbDataReader reader = QueryUtils.ExecuteReader(sqlQuery)) {
                    #region distingiush between Criteria-Rule (SqlReturn) and Action-Rule (no SqlReturn)
                    //criteria = return type
                    if (this.Settings.Action == Action.VALIDATE) {
                        if (reader.Read()) {
                            // No columns or a null first value count as failure. For example, a
                            // query returning 1 passes, one returning NULL fails, and one
                            // returning no rows fails too.
                            return (reader.FieldCount > 0) ? reader.IsDBNull(0) == false : false;
                        }
                        return false;
                    } else {
                        //Action Rule
                        if (reader.Read()) {
                            //if there is a record, we need to write that as value
                            try {
                                SwissAddonFramework.UI.Components.Form calcForm;
                                calcForm = stdForm;
                                // The write target is the UDF form when FormTypeBase starts with
                                // "-", whichever side the event came from.
                                if (this.Settings.FormTypeBase.StartsWith("-")) {
                                    calcForm = calcForm.UDFForm;
                                }

                                string val = "";
                                try {
                                    // The standard form is frozen while the value is written;
                                    // finally unfreezes it even when the write throws.
                                    stdForm.Freeze(true);
                                    // A null first column writes "", which clears the target
                                    // field.
                                    val = (reader.FieldCount > 0 && !reader.IsDBNull(0)) ? reader.GetValue(0).ToString() : "";
                                    ParameterWriter.WriteFormParameter(calcForm, settings.ItemUIDBase, settings.ColumnBase, pval.Row, val);
                                } catch (Exception ex) {
                                    //Error while trying to set value to forms field through SWA ParameterWriter.
                                    Debug.WriteMessage("Error while trying to set value ('" + val + "') to field: " + ex.Message, Debug.DebugLevel.ERROR);
                                    // Write errors are shown to the user but do not change the
                                    // result, so the rule still returns true.
                                    StatusBar.WriteError(LanguageManager.TranslateKey("EVVILIX", "Error while trying to write value") + " ('" + val + "'): " + ex.Message);
                                } finally {
                                    stdForm.Freeze(false);
                                }
                            } catch (Exception ex) {
                                Debug.WriteMessage("Error while trying to get UDF Form: " + ex.Message, Debug.DebugLevel.ERROR);
                            }
                        }
                        // Action rules return true whether or not a row came back; with no row the
                        // field is left as it was.
                        return true;
                    }
                    #endregion
                }
                #endregion
            } catch (Exception e) {

                #region Error Output...
                // If the failure happened during the ParameterReader pass, sqlQuery still holds
                // the first-pass text, so the message shows the query as far as it was prepared.
                Debug.WriteMessage("SQL exception in optimizer rule: " + settings.RuleName + " (" + e.Message + "): " + ((sqlQuery == null) ? settings.Expression : sqlQuery), Debug.DebugLevel.ERROR);

                //MessageBox with Exception Output.
                if (settings.ErrorBox) {
                    MessageBox.Show("SQL exception in optimizer rule: " + settings.RuleName + " (" + e.Message + "): " + ((sqlQuery == null) ? settings.Expression : sqlQuery),
                                    "OK");
                }

                //Statusbar exception Output
                if (settings.ErrorStatus) {
                    StatusBar.WriteError("SQL exception in optimizer rule: " + settings.RuleName + " (" + e.Message + "): " + ((sqlQuery == null) ? settings.Expression : sqlQuery));
                }
                //on any error, return false so a user could be blocked of doing something wrong, resulting in not conflicting data in the database.
                return false;
                #endregion
            }
        }

        public void SetParameters(Settings settings) { this.Settings = settings; }

        public Settings Settings {
            get { return settings; }
            set { settings = value; }
        }



        #region Replacement functions
        /// <summary>
        /// Replaces placeholders, like %userid%, with the wright values for SQL queries.
        /// </summary>
        /// <param name="input">statement with placeholders</param>
        /// <returns>input statement with replacements.</returns>
        private string ReplacePlaceholders(string input) {
            StringBuilder result = new StringBuilder(input);

            #region Replace %userid%
            // The pattern matches the literal [%userid] in any letter case. The text of the first
            // match is replaced wherever it occurs: with user id 5, "U=[%userid] OR V=[%userid]"
            // becomes "U=5 OR V=5", but a second spelling in another case, such as [%USERID],
            // stays unreplaced.
            Regex tester = new Regex(@"\[%userid\]", RegexOptions.IgnoreCase);
            if (tester.IsMatch(input)) {
                result.Replace(tester.Match(input).Value,
                             SwissAddonFramework.B1Connector.GetB1Connector().UserId.ToString());
            }
            #endregion

            return result.ToString();
        }
        #endregion

    }
}
