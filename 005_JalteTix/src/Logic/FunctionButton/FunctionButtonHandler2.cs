/*
 * Holds one process-wide registry of function buttons and runs the one that was clicked. AddItems
 * replaces the registry. It removes the old framework buttons and their generated methods. For
 * each permitted button it registers the code once under 'FB_' plus the base key and creates one
 * copy per comma-separated form type. ExecuteFunctionButton finds the copy by event key and then
 * starts a shell process, calls a delegate, or runs the generated C# or VB method.
 */
using System;
using System.Collections.Generic;
using JalteTix.Logic.Code;
using JalteTix.View;
using SwissAddonFramework.UI.FunctionButton;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Dialogs;

namespace JalteTix.Logic.FunctionButton
{
    /// <summary>
    /// Singleton: the private constructor means the only instance is the one GetHandler creates.
    /// </summary>
    class FunctionButtonHandler2
    {
        /// <summary>
        /// Dictionary that contains key: button key with form type and value: FunctionButton
        /// </summary>
        private Dictionary<string, FunctionButton> functionButtons;
        /// <summary>
        /// The single instance, created on the first GetHandler call.
        /// </summary>
        private static FunctionButtonHandler2 fbh;

        private FunctionButtonHandler2()
        {
            functionButtons = new Dictionary<string, FunctionButton>();
        }

        /// <summary>
        /// Executes a function button
        /// </summary>
        /// <param name="eventVal">EventParameters of the function button</param>
        private void ExecuteFunctionButton(FunctionButtonEvent eventVal)
        {
            // Failures that escape the inner handlers, such as an unknown key or a program that
            // cannot start, end in the outer catch with a log entry and a status-bar error.
            try
            {
                // Builds the event passed to delegates and generated methods. RuleInfo lets that
                // code see which button fired.
                CustomizeEvent pVal = new CustomizeEvent(eventVal.Form, eventVal.Item, eventVal.Row, eventVal.ColUID, eventVal.InnerEvent, false, eventVal.EventType);
                // Throws KeyNotFoundException for a key that AddItems never registered.
                FunctionButton btn = functionButtons[eventVal.Key];
                pVal.RuleInfo = btn;
                if (btn.Type == FunctionType.SHELL)
                {
                    string param = functionButtons[eventVal.Key].Function;
                    // Parameters are filled from the form before the command line is split.
                    param = SwissAddonFramework.Utils.ParameterReader.ReplaceStringParameter(eventVal.Form.UniqueID, param);
                    string file = string.Empty;
                    string parameters = string.Empty;
                    // A leading quote marks a quoted program path. Everything up to the next quote
                    // is the file and the rest is the arguments, so '"my tool.exe" -x' gives 'my
                    // tool.exe' and ' -x' with its leading space kept. Without a quote, the first
                    // space splits file from arguments, so 'notepad a.txt' gives 'notepad' and
                    // 'a.txt'.
                    if (param.StartsWith("\""))
                    {
                        param = param.Substring(1);
                        string[] parameterSlpit = param.Split(new char[] { '"' }, 2);
                        file = parameterSlpit[0];
                        parameters = parameterSlpit.Length > 1 ? parameterSlpit[1] : string.Empty;
                    }
                    else
                    {
                        string[] parameterSlpit = param.Split(new char[] { ' ' }, 2);
                        file = parameterSlpit[0];
                        parameters = parameterSlpit.Length > 1 ? parameterSlpit[1] : string.Empty;
                    }
                    // Starts the process and continues at once without waiting for it to finish.
                    System.Diagnostics.Process.Start(file, parameters);
                }
                else if (btn.Type == FunctionType.EVENT)
                {
                    // The delegate gets the built event directly, and any exception it throws
                    // reaches the outer catch.
                    btn.FunctionEvent(pVal);
                    return;
                }
                else if (btn.Type == FunctionType.CSCODE || btn.Type == FunctionType.EASYFUNCTION || btn.Type == FunctionType.ROWFUNCTION)
                {
                    string type = string.Empty;
                    try
                    {
                        // The method name is 'FB_' plus the key with its '_' + FormType suffix
                        // removed. Key 'K1_139' with FormType '139' keeps 6 - 3 - 1 = 2
                        // characters, giving 'FB_K1', the name AddItems registered.
                        CodeManager.GetCSManager().Execute("FB_" + btn.Key.Substring(0, btn.Key.Length - btn.FormType.Length - 1), pVal);
                    }
                    catch (CodeCompilerException cex)
                    {
                        // Compile errors open the C# editor on the error, and no status-bar
                        // message is written for them.
                        CodeEditor.ShowCodeEditor(CodeEditor.Language.CS, cex);
                    }
                    catch (Exception ex)
                    {
                        // When there is an inner exception, it is the one that is reported, traced
                        // and marked in the editor.
                        Exception thisException = ex.InnerException != null ? ex.InnerException : ex;
                        // The label names the button kind in the log and message texts.
                        switch (btn.Type)
                        {
                            case FunctionType.CSCODE: type = "C#"; break;
                            case FunctionType.VBCODE: type = "VB"; break;
                            case FunctionType.EASYFUNCTION: type = "EasyFunction"; break;
                            case FunctionType.ROWFUNCTION: type = "RowFunction"; break;
                        }
                        Debug.WriteMessage(string.Format("customize function button {0} rule: \"{1}\" runtime error: {2}\n(Inner)-Trace:\n{3}", type, btn.Name, thisException.Message, thisException.StackTrace), Debug.DebugLevel.ERROR);
                        // ErrorStatus writes to the status bar and ErrorBox shows a message box;
                        // both may apply. The debug log entry above is written regardless of these
                        // flags.
                        if (btn.ErrorBox || btn.ErrorStatus)
                        {
                            string msg = string.Format("customize function button {0} rule \"{1}\" runtime error: {2}", type, btn.RuleName, thisException.Message);
                            if (btn.ErrorStatus)
                                SwissAddonFramework.Messaging.StatusBar.WriteError(msg);
                            if(btn.ErrorBox)
                                MessageBox.Show(msg, "OK");
                        }

                        // Open code editor if debugging is enabled
                        if (CodeManager.GetCSManager().DebugMode)
                        {
                            CodeEditor.Language lang = CodeEditor.Language.CS;
                            CodeEditor.ParseType parseType = CodeEditor.ParseType.METHOD;
                            string method = "FB_" + btn.Key.Substring(0, btn.Key.Length - btn.FormType.Length - 1);
                            string funcString = CodeManager.GetCSManager().Sourcecode;
                            CodeEditor.ShowCodeEditorParameterEvent codeEditorEvent = delegate(CodeEditor editor)
                            {
                                // The line comes from the last frame of the exception's trace,
                                // read with file info. GetFileLineNumber returns 0 when no line
                                // information is available.
                                System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(thisException, true);
                                editor.MarkLine(st.GetFrame(st.FrameCount - 1).GetFileLineNumber() - 1, 0, true);
                                editor.AddMessage(CodeEditor.MessageType.ERROR, st.GetFrame(st.FrameCount - 1).GetFileLineNumber(), thisException.Message);
                                editor.SaveButton = false;
                            };
                            CodeEditor.ShowCodeEditor(lang, parseType, method, funcString, codeEditorEvent);
                        }
                    }
                }
                else if (btn.Type == FunctionType.VBCODE)
                {
                    try
                    {
                        CodeManager.GetVBManager().Execute("FB_" + btn.Key.Substring(0, btn.Key.Length - btn.FormType.Length - 1), pVal);
                    }
                    catch (CodeCompilerException cex)
                    {
                        CodeEditor.ShowCodeEditor(CodeEditor.Language.VBNET, cex);
                    }
                    catch (Exception ex)
                    {
                        Exception thisException = ex.InnerException != null ? ex.InnerException : ex;
                        Debug.WriteMessage(string.Format("customize function button VB.NET rule \"{0}\" runtime error: {1}\n(Inner)-Trace:\n{2}",
                            btn.Name, thisException.Message, thisException.StackTrace), Debug.DebugLevel.ERROR);

                        // Open code editor if debugging is enabled
                        if (CodeManager.GetVBManager().DebugMode)
                        {
                            CodeEditor.Language lang = CodeEditor.Language.VBNET;
                            CodeEditor.ParseType parseType = CodeEditor.ParseType.METHOD;
                            string method = "FB_" + btn.Key.Substring(0, btn.Key.Length - btn.FormType.Length - 1);
                            string funcString = CodeManager.GetVBManager().Sourcecode;
                            CodeEditor.ShowCodeEditorParameterEvent codeEditorEvent = delegate(CodeEditor editor)
                            {
                                System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(thisException, true);
                                editor.MarkLine(st.GetFrame(st.FrameCount - 1).GetFileLineNumber() - 1, 0, true);
                                editor.AddMessage(CodeEditor.MessageType.ERROR, st.GetFrame(st.FrameCount - 1).GetFileLineNumber(), thisException.Message);
                                editor.SaveButton = false;
                            };
                            CodeEditor.ShowCodeEditor(lang, parseType, method, funcString, codeEditorEvent);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Last-resort handler: logs the exception and shows its message in the status bar
                // after a translated prefix.
                ModuleUtils.Log(ex);
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "Error while executing a function button:") + ex.Message);
            }
        }

        
        /// <summary>
        /// Gets or creates the singleton FunctionButtonHandler
        /// </summary>
        /// <returns></returns>
        public static FunctionButtonHandler2 GetHandler()
        {
            // Later calls return the same instance, so the registry persists between calls.
            if (fbh == null)
            {
                fbh = new FunctionButtonHandler2();
            }
            return fbh;
        }

        /// <summary>
        /// Replaces the registered function buttons
        /// </summary>
        /// <param name="items">function buttons to register</param>
        public void AddItems(List<FunctionButton> items)
        {
            // remove existing FBs 
            foreach (FunctionButton btn in functionButtons.Values)
            {
                // Unhooking first means the old button no longer routes events into this handler.
                btn.FrameworkFunctionButton.FunctionEvent -= ExecuteFunctionButton;
                btn.FrameworkFunctionButton.Remove();
                // Generated methods are named after the base key, so the name is rebuilt by
                // cutting '_' + FormType off the stored key, the same way ExecuteFunctionButton
                // does.
                if(btn.Type == FunctionType.CSCODE)
                    JalteTix.Logic.Code.CodeManager.GetCSManager().RemoveMethod("FB_" + btn.Key.Substring(0, btn.Key.Length - btn.FormType.Length - 1));
                if (btn.Type == FunctionType.VBCODE)
                    JalteTix.Logic.Code.CodeManager.GetVBManager().RemoveMethod("FB_" + btn.Key.Substring(0, btn.Key.Length - btn.FormType.Length - 1));
            }
            functionButtons.Clear();

            foreach (FunctionButton fb in items)
            {
                // Buttons the current user has no permission for are neither registered as code
                // nor added to any form.
                if (Constants.CheckPermission(fb.Permission))
                {
                    char[] splitChars = { ',' };
                    // FormType may list several forms separated by commas, such as '139, 140'.
                    // Each entry is trimmed and gets its own copy.
                    string[] formTypes = fb.FormType.Split(splitChars);
                    // The code is registered once per button, under 'FB_' plus the key before any
                    // form suffix is added, so all copies share one method.
                    if (fb.Type == FunctionType.CSCODE || fb.Type == FunctionType.EASYFUNCTION || fb.Type == FunctionType.ROWFUNCTION)
                        JalteTix.Logic.Code.CodeManager.GetCSManager().AddMethod("FB_" + fb.Key, fb.Function);
                    else if (fb.Type == FunctionType.VBCODE)
                        JalteTix.Logic.Code.CodeManager.GetVBManager().AddMethod("FB_" + fb.Key, fb.Function);
                    foreach (string formType in formTypes)
                    {
                        // Each copy starts from the original's settings and then gets its own form
                        // type. The suffix is appended to the key the copy received, so 'K1'
                        // becomes 'K1_139'.
                        FunctionButton newFb = new FunctionButton();
                        newFb.SetFunctionButton(fb);
                        newFb.FormType = formType.Trim();
                        newFb.Key = newFb.Key + "_" + newFb.FormType;
                        // If the key already exists, for example because a form type is listed
                        // twice, the existing registry entry is kept.
                        if (!functionButtons.ContainsKey(newFb.Key))
                            functionButtons.Add(newFb.Key, newFb);

                        // Hooks the copy to ExecuteFunctionButton, which looks it up again by the
                        // key carried in the event.
                        newFb.FrameworkFunctionButton.FunctionEvent += ExecuteFunctionButton;
                        newFb.FrameworkFunctionButton.Add();
                    }
                }
            }

        } 
    }
}
