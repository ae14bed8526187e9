/*
 * Runs a compiled C# rule that the code manager holds under the method name "FO_RENROLOR_CUS_"
 * plus the rule key, and returns its boolean result as the rule outcome. The event is passed in
 * with RuleInfo set to this rule's settings. Compile errors open the code editor. Runtime errors
 * are logged and, depending on ErrorBox and ErrorStatus, shown in a message box or the status bar,
 * and in debug mode the editor opens with the failing line marked. Every error path returns true,
 * so a failing rule does not block the user.
 */
using System;
using JalteTix.Logic.Code;
using SwissAddonFramework.Messaging;

namespace JalteTix.Logic.FieldOptimizer.Types
{
    class CSCode:IType
    {
        private Settings settings;

        public bool Execute(CustomizeEvent pval) {
            try {
                pval.RuleInfo = this.settings;
                // The cast expects the rule method to return bool; any other return value throws,
                // and the general handler below deals with it.
                return (bool)CodeManager.GetCSManager().Execute("FO_RENROLOR_CUS_" + settings.Key, pval);
            } catch (CodeCompilerException e) {
                View.CodeEditor.ShowCodeEditor(View.CodeEditor.Language.CS, e);
                return true;
            } catch (Exception e) {
                #region debug message handling (during runtime)
                // When the failure arrives wrapped, the inner exception carries the rule's own
                // message and trace; otherwise the exception itself is used.
                Exception innerException = (e.InnerException != null) ? e.InnerException : e;

                Debug.WriteMessage("customize optimizer C# rule \"" + this.settings.RuleName + "\" runtime error: "
                                    + innerException.Message
                                    + "\n(Inner)-Trace:\n" + innerException.StackTrace, Debug.DebugLevel.ERROR);

                //MessageBox with Exception Output.
                if (settings.ErrorBox) {
                    SwissAddonFramework.UI.Dialogs.MessageBox.Show("customize optimizer C# rule \"" + this.settings.RuleName + "\" runtime error: "
                                    + innerException.Message,
                                    "OK");
                }

                //Statusbar exception Output
                if (settings.ErrorStatus) {
                    SwissAddonFramework.Messaging.StatusBar.WriteError("customize optimizer C# rule \"" + this.settings.RuleName + "\" runtime error: "
                                    + innerException.Message);
                }

                if (CodeManager.GetCSManager().DebugMode) {
                    View.CodeEditor.ShowCodeEditor(View.CodeEditor.Language.CS, View.CodeEditor.ParseType.METHOD, "FO_RENROLOR_CUS_" + settings.Key, CodeManager.GetCSManager().Sourcecode,delegate(View.CodeEditor editor) {
                        System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(innerException, true);
                        // Uses the line number of the trace's last frame: MarkLine gets it minus
                        // one, while AddMessage gets it unchanged. Saving is switched off in this
                        // editor.
                        editor.MarkLine(trace.GetFrame(trace.FrameCount - 1).GetFileLineNumber() - 1, 0, true);
                        editor.AddMessage(View.CodeEditor.MessageType.ERROR, trace.GetFrame(trace.FrameCount - 1).GetFileLineNumber(), innerException.Message);
                        editor.SaveButton = false;
                    });
                }
                return true;
                #endregion
            }
        }

        public void SetParameters(Settings settings) {
            this.Settings = settings;
        }

        public Settings Settings {
            get { return settings; }
            set { settings = value; }
        }
    }
}
