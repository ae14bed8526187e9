/*
 * Runs a RowFunction rule, given by name or as an object, and turns its failures into messages for
 * the user instead of letting them propagate. An EasyFunctionException is shown in a message box
 * together with the rule name. Any other exception goes to the log, with a status-bar line
 * pointing there, and the event's form is unfrozen in every case.
 */
using System;
using System.Linq;
using JalteTix.Logic.EasyFunction;
using SAPbouiCOM;

namespace JalteTix.Logic.RowFunction
{
    public class RowFunctionExecutor
    {
        public static void ExecuteRule(string ruleName, CustomizeEvent pVal)
        {
            // An unknown name is logged and reported on the status bar; nothing is thrown.
            RowFunctionRule r = RowFunctionRule.GetByName(ruleName);
            if (r != null)
            {
                ExecuteRule(r, pVal);
                return;
            }
            string msg = string.Format("{0}: \"{1}\"", SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid RowFunction Rule"), ruleName);
            ModuleUtils.Log(msg);
            SwissAddonFramework.Messaging.StatusBar.WriteError(msg.ToString());
        }

        internal static void ExecuteRule(RowFunctionRule rule, CustomizeEvent pVal)
        {
            try
            {
                rule.Execute(pVal);
            }
            catch (EasyFunctionException e)
            {
                // The dialog shows a line with the rule name followed by the exception's message.
                System.Text.StringBuilder msg = new System.Text.StringBuilder();
                if (rule != null)
                {
                    msg.Append(string.Format("{0}: \"{1}\"\n", SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Error in RowFunction rule"), rule.RuleName));
                }
                msg.Append(e.Message);
                ModuleUtils.Log(msg.ToString(), e);
                SwissAddonFramework.UI.Dialogs.MessageBox.Show(msg.ToString(), SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "OK"));
            }
            catch (Exception e)
            {
                // For other exceptions the details go to the log only; the status bar gets the
                // rule name and a pointer to the log.
                System.Text.StringBuilder msg = new System.Text.StringBuilder();
                if (rule != null)
                {
                    msg.Append(string.Format("{0}: \"{1}\"", SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Error in RowFunction rule"), rule.RuleName));
                }
                ModuleUtils.Log(msg.ToString(), e);
                SwissAddonFramework.Messaging.StatusBar.WriteError(string.Format("{0}. {1}.", msg.ToString(), SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "See log for more info")));
            }
            finally
            {
                // Runs on both success and failure, so a form frozen during the rule does not stay
                // frozen.
                if (pVal != null && pVal.Form != null)
                {
                    pVal.Form.Freeze(false);
                }
            }
        }
    }
}
