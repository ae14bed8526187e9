/*
 * Runs one customize optimizer rule whose logic lives in a method of the shared VB.NET code
 * manager, with the method name built from the rule key. Compile and runtime failures become
 * editor, log, message box and status bar feedback. SetParameters must be called before Execute,
 * because both the method name and the error reporting read the stored settings.
 */
using JalteTix.Logic.Code;
using JalteTix.View;
using static JalteTix.View.CodeEditor;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;
using System;
using System.Diagnostics;
using Debug = SwissAddonFramework.Messaging.Debug;

namespace JalteTix.Logic.FieldOptimizer.Types
{
    class VBCode : IType
    {
        #region Members

        /// <summary>
        /// The settings (regelwerk).
        /// </summary>
        private Settings settings;

        #endregion

        #region Methods

        /// <summary>
        /// Executes the optimizer.
        /// </summary>
        /// <param name="pval">The application event object.</param>
        /// <returns>True if correct.</returns>
        public bool Execute(CustomizeEvent pval)
        {
            // The event object carries the settings into the invoked method; for key "7" the
            // method called is FO_RENROLOR_CUS_7, and its return value must be a bool or the cast
            // throws into the general handler below.
            try
            {
                // Set the information to the arg list.
                pval.RuleInfo = settings;

                // Execute the method.
                return (bool)CodeManager.GetVBManager().Execute(string.Format("FO_RENROLOR_CUS_{0}", settings.Key), pval);
            }
            catch (CodeCompilerException e)
            {
                // A compile error opens the VB.NET editor on the failing code and still returns
                // true, just as the runtime error path does.
                CodeEditor.ShowCodeEditor(CodeEditor.Language.VBNET, e);
                return true;
            }
            catch (Exception exe)
            {
                // Get the pure error message, clean up the stack.
                var e = exe.InnerException != null ? exe.InnerException : exe;

                // The debug log gets the full message with the stack trace at ERROR level; the box
                // and status bar messages below leave the trace out.
                Debug.WriteMessage(string.Format("customize optimizer VB.NET rule \"{0}\" runtime error: {1}\n(Inner)-Trace:\n{2}",
                    settings.RuleName, e.Message, e.StackTrace), Debug.DebugLevel.ERROR);

                if (settings.ErrorBox)
                    MessageBox.Show(string.Format("customize optimizer VB.NET rule \"{0}\" runtime error: {1}", settings.RuleName, e.Message), "OK");
                if (settings.ErrorStatus)
                    StatusBar.WriteError(string.Format("customize optimizer VB.NET rule \"{0}\" runtime error: {1}", settings.RuleName, e.Message));

                if (CodeManager.GetVBManager().DebugMode)
                {
                    ShowCodeEditorParameterEvent _event = null;
                    CodeEditor.ShowCodeEditor(CodeEditor.Language.VBNET, CodeEditor.ParseType.METHOD, string.Format("FO_RENROLOR_CUS_{0}", settings.Key), CodeManager.GetVBManager().Sourcecode, _event = (editor) =>
                    {
                        // The line comes from the last frame of the exception's own stack trace;
                        // only the mark is shifted, while the message keeps the unshifted number.
                        var frames = new StackTrace(e, true);
                        // do -1 because the code-editor starts at 0
                        editor.MarkLine(frames.GetFrame(frames.FrameCount - 1).GetFileLineNumber() - 1, 0, true);
                        editor.AddMessage(CodeEditor.MessageType.ERROR, frames.GetFrame(frames.FrameCount - 1).GetFileLineNumber(), e.Message);
                        // Saving is turned off for this editor instance.
                        editor.SaveButton = false;
                    });
                }

                return true;
            }
        }

        /// <summary>
        /// Set the parameters.
        /// </summary>
        /// <param name="settings">Parsed regelwerk.</param>
        public void SetParameters(Settings settings)
        {
            // Assigns through the Settings property, so both routes set the same field.
            this.Settings = settings;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets the Settings (Regelwerk).
        /// </summary>
        public Settings Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        #endregion
    }
}
