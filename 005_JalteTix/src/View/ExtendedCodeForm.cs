/*
 * Lets the user view and edit two global script records, one for C# and one for VB.NET, in a
 * single form built from an XML layout. Only one instance is kept at a time: the static accessor
 * either creates it or makes the existing form visible again, and closing the form clears it.
 * Switching the combo box changes which record the text fields show and which record receives
 * edits. The code editors write saved text both to the form and to the active record. Update saves
 * the active record and pushes it into its code manager, while the reload button re-pushes the
 * rules of several forms and both scripts.
 */
using System;
using System.Xml;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using JalteTix.Data;
using JalteTix.Logic;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Dialogs;
using Code = JalteTix.Logic.Code;

namespace JalteTix.View
{
    class ExtendedCodeForm
    {
        private Form extendedCodeForm;
        private ExtendedTextEdit et_Using, et_Script;
        private ComboBox cb_CodeType;
        private CheckBox chb_Debug;
        private Button b_Using, b_Code, b_ReloadRules;

        /// <summary>
        /// Declaration order gives the combo keys: CSHARP is 0 and VB is 1. These are the "0"/"1"
        /// strings compared elsewhere via 0.ToString() and in RefreshUserRules.
        /// </summary>
        private enum CodeState
        {
            CSHARP,
            VB
        }

        private JalteTix.Data.GlobalScriptDTO csGlobalScript;
        private JalteTix.Data.GlobalScriptDTO vbGlobalScript;
        /// <summary>
        /// Always refers to either csGlobalScript or vbGlobalScript, never a copy, so writes
        /// through it change the shared record.
        /// </summary>
        private JalteTix.Data.GlobalScriptDTO actualDTO;

        /// <summary>
        /// Holds the open instance. The constructor sets it, and it is reset to null when showing
        /// fails or the form is closed.
        /// </summary>
        private static ExtendedCodeForm ecForm;
        public static ExtendedCodeForm GetExtendedCodeForm()
        {
            if (ecForm == null)
            {
                // The constructor stores itself in ecForm. If ShowForm fails, ecForm is null
                // again, but this new object is still returned.
                return new ExtendedCodeForm();
            }
            else
            {
                ecForm.extendedCodeForm.Visible = true;
            }
            return ecForm;
        }

        private ExtendedCodeForm()
        {
            try
            {
                // Assigned before ShowForm so the instance is registered while the form is being
                // built.
                ecForm = this;
                if (!ShowForm())
                {
                    ecForm = null;
                    return;
                }
            }
            catch (Exception ex)
            {
                ecForm = null;
                ModuleUtils.Log(ex);
            }
        }

        private bool ShowForm()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(Constants.XMLPATH + "ExtendedCode.xml");
                LanguageManager.TranslateXml("EVVILIX", xmlDoc);
                xmlDoc.InnerXml = xmlDoc.InnerXml.Replace("$IMGPATH", Constants.IMGPATH);
                // A unique suffix is appended to the form id so each opened form gets a distinct
                // id.
                extendedCodeForm = Form.GetFormFromXML(xmlDoc.OuterXml, "RENROLOR_CUSTOM_EC" + SwissAddonFramework.Utils.UniqueStringGenerator.Next());
                // Freezing hides the form's redraws during setup. The finally block unfreezes it
                // on both success and failure.
                extendedCodeForm.Freeze(true);

                RegisterHandler();
                csGlobalScript = JalteTix.Data.GlobalScriptDTO.GetCSInstance();
                vbGlobalScript = JalteTix.Data.GlobalScriptDTO.GetVBInstance();
                // Needs RegisterHandler to have run first, because it reads the item fields that
                // method assigns. The form always opens on the C# record.
                extendedCodeForm.UserDataSources[et_Script.DataBind.Alias].Value = csGlobalScript.Script;
                extendedCodeForm.UserDataSources[et_Using.DataBind.Alias].Value = csGlobalScript.Usings;
                actualDTO = csGlobalScript;
                cb_CodeType.Value = csGlobalScript.CodeType;
                extendedCodeForm.UserDataSources[chb_Debug.DataBind.Alias].Value = csGlobalScript.DebugMode ? "Y" : "N";
                // Starting in OK mode means the first combo switch does not ask about unsaved
                // data.
                extendedCodeForm.Mode = Form.FormModes.OK;
                return true;
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                return false;
            }
            finally
            {
                extendedCodeForm.Freeze(false);
            }
        }

        private void RegisterHandler()
        {
            // On close, the singleton is dropped and all handlers are removed, so the next
            // GetExtendedCodeForm builds a fresh form.
            extendedCodeForm.AddHandler_Close((Form.FormModes.OK | Form.FormModes.Update), new FormCloseEventHandler((ev) => { ecForm = null; extendedCodeForm.RemoveAllHandlers(); }));

            Button b_Update = (Button)extendedCodeForm.Items["1"];

            // Combobox Handler
            cb_CodeType = (ComboBox)extendedCodeForm.Items["CB_CTYPE"];
            cb_CodeType.DisplayDesc = true;
            // GetNames and GetValues list members in the same order, so index i pairs a name with
            // its number. For example, ("0","CSHARP") and ("1","VB") are added.
            string[] languages = Enum.GetNames(typeof(CodeState));
            int[] codestates = (int[])Enum.GetValues(typeof(CodeState));
            for (int i = 0; i < languages.Length; i++)
            {
                cb_CodeType.ValidValues.Add(codestates[i].ToString(), languages[i]);
            }
            cb_CodeType.Active = true;

            // TextBox Usings/Script Handler
            et_Script = (ExtendedTextEdit)extendedCodeForm.Items["ET_SCRIPT"];
            // Both text fields are read-only. Their content changes only through the code editor,
            // which opens on a double-click or an edit button.
            et_Script.Enabled = false;
            et_Using = (ExtendedTextEdit)extendedCodeForm.Items["ET_USING"];
            et_Using.Enabled = false;
            chb_Debug = (CheckBox)extendedCodeForm.Items["CHB_DEBUG"];

            b_Code = (Button)extendedCodeForm.Items["B_Edit1"];
            b_Using =(Button)extendedCodeForm.Items["B_Edit2"];
            b_ReloadRules =(Button)extendedCodeForm.Items["B_RELOAD"];

            //Handler
            b_Update.AddHandler_Click(Form.FormModes.Update, new ClickEventHandler(ButtonUpdateClicked));
            cb_CodeType.AddHandler_Select((Form.FormModes.OK | Form.FormModes.Update),null, new ComboSelectEventHandler(CB_CodeType_Selected)); 
            et_Script.AddHandler_DoubleClick((Form.FormModes.OK | Form.FormModes.Update), null, new DoubleClickEventHandler(ET_Script_DoubleClick));
            et_Using.AddHandler_DoubleClick((Form.FormModes.OK | Form.FormModes.Update), null, new DoubleClickEventHandler(ET_Usings_DoubleClick));
            chb_Debug.AddHandler_ItemPressed((Form.FormModes.OK | Form.FormModes.Update), null, new ItemPressedEventHandler(chb_Debug_Clicked));
            b_Code.AddHandler_ItemPressed((Form.FormModes.OK | Form.FormModes.Update), new ItemPressedEventHandler(ButtonEditCodeClicked));
            b_Using.AddHandler_ItemPressed((Form.FormModes.OK | Form.FormModes.Update), new ItemPressedEventHandler(ButtonEditUsingClicked));
            b_ReloadRules.AddHandler_ItemPressed((Form.FormModes.OK | Form.FormModes.Update), new ItemPressedEventHandler(ButtonReloadRulesClicked));
        }

        private void CB_CodeType_Selected(ComboSelected eventVal)
        {
            // Ignores events that changed nothing, events raised by the code itself, and
            // re-selection of the type already shown. This also stops the cancel path below from
            // re-entering.
            if (!eventVal.ItemChanged || eventVal.InnerEvent || cb_CodeType.Value == actualDTO.CodeType)
            {
                return;
            }
            // Update mode is set only by an editor save, so the prompt appears only after an edit.
            // Button2 means cancel, and the old type is re-selected by value.
            if (extendedCodeForm.Mode != Form.FormModes.OK && MessageBox.Show(LanguageManager.T("EVVILIX", "Data not saved. Do you really want to switch?"), "Ok", "Abbrechen", MessageBox.Buttons.Button1) == MessageBox.Buttons.Button2)
            {
                cb_CodeType.Select(actualDTO.CodeType, ComboBox.SearchKey.ByValue);
                return;
            }
            try
            {
                // Key "0" shows the C# record. Any other key falls through to the VB record.
                if (cb_CodeType.Value == 0.ToString())
                {
                    extendedCodeForm.UserDataSources[et_Script.DataBind.Alias].Value = csGlobalScript.Script;
                    extendedCodeForm.UserDataSources[et_Using.DataBind.Alias].Value = csGlobalScript.Usings;
                    extendedCodeForm.UserDataSources[chb_Debug.DataBind.Alias].Value = csGlobalScript.DebugMode ? "Y" : "N";
                    actualDTO = csGlobalScript;
                }
                else
                {
                    extendedCodeForm.UserDataSources[et_Script.DataBind.Alias].Value = vbGlobalScript.Script;
                    extendedCodeForm.UserDataSources[et_Using.DataBind.Alias].Value = vbGlobalScript.Usings;
                    extendedCodeForm.UserDataSources[chb_Debug.DataBind.Alias].Value = vbGlobalScript.DebugMode ? "Y" : "N";
                    actualDTO = vbGlobalScript;
                }
                // Edits already saved from the editor stay in the record object, so switching back
                // shows them even though they were not persisted.
                eventVal.Form.Mode = Form.FormModes.OK;
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        private void chb_Debug_Clicked(ItemPressed eventVal)
        {
            try
            {
                // The flag goes straight into the active record. Clicking does not switch the form
                // to Update mode.
                actualDTO.DebugMode = chb_Debug.Checked;
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        private void ButtonUpdateClicked(Click eventVal)
        {
            // Workaround:
            // If TextBox has focus but has no changed an error occur with handler
            SendKeys.Send("{TAB}");
            SendKeys.Send("+{TAB}");

            // Persists the active record, then hands its usings, script and debug flag to the
            // matching code manager.
            actualDTO.Save();
            RefreshUserRules(actualDTO);
        }

        private void ET_Script_DoubleClick(DoubleClick eventVal)
        {
            OpenEditorCode(actualDTO.Script, cb_CodeType.Value);
        }

        private void ET_Usings_DoubleClick(DoubleClick eventVal)
        {
            OpenEditorUsings(actualDTO.Usings, cb_CodeType.Value);
        }

        private void ButtonEditCodeClicked(ItemPressed eventVal)
        {
            OpenEditorCode(actualDTO.Script, cb_CodeType.Value);
        }

        private void ButtonEditUsingClicked(ItemPressed eventVal)
        {
            OpenEditorUsings(actualDTO.Usings, cb_CodeType.Value);
        }
           
        private void ButtonReloadRulesClicked(ItemPressed eventVal)
        {
            // Each form's rules are refreshed from freshly fetched DTO lists. Both global script
            // records are then re-pushed, regardless of which one is shown.
            OptimizerForm.RefreshUserRules(JalteTix.Logic.UtilityDTO.GetUtilities());
            PlacementForm2.RefreshUserRules(JalteTix.Logic.PlacementDTO.GetPlacements());
            FunctionButtonForm.RefreshUserRules(JalteTix.Logic.FunctionButtonDTO.GetFunctionButtons());
            NewItemForm2.RefreshUserRules(NewItemDTO.GetAllDTOs());
            NewMenuForm.RefreshUserRules(JalteTix.Logic.NewMenuDTO.GetDTOs());
            RefreshUserRules(JalteTix.Data.GlobalScriptDTO.GetCSInstance());
            RefreshUserRules(JalteTix.Data.GlobalScriptDTO.GetVBInstance());

            try
            {
                Code.CodeManager csManager = Code.CodeManager.GetCSManager();
                object dyn = csManager.HelperObject;
            }
            catch (Code.CodeCompilerException ex)
            {
                CodeEditor.ShowCodeEditor(CodeEditor.Language.CS, ex);
            }

            try
            {
                Code.CodeManager vbManager = Code.CodeManager.GetVBManager();
                // Same check for VB.NET. It runs even if the C# step failed, because each step has
                // its own try block.
                object dyn = vbManager.HelperObject;
            }
            catch (Code.CodeCompilerException ex)
            {
                CodeEditor.ShowCodeEditor(CodeEditor.Language.VBNET, ex);
            }
        }

        public void OpenEditorCode(string code, string codeType)
        {
            // Code type "0" opens a C# editor and anything else opens VB.NET. The script is parsed
            // as a class body with the global code part excluded.
            CodeEditor.ShowCodeEditor
                (codeType == 0.ToString() ? CodeEditor.Language.CS : CodeEditor.Language.VBNET,
                CodeEditor.ParseType.CLASS,
                "",
                code,
                delegate (CodeEditor editor)
                {
                    editor.ExcludeCodePart(Code.CodeManager.ExcludeCodePart.GLOBAL);
                    // actualDTO is read when the editor saves, not when it opened, so a type
                    // switch in between sends the text to the other record. Setting Update mode
                    // arms the unsaved-data prompt.
                    editor.Save += delegate (string sourcecode)
                    {
                        extendedCodeForm.UserDataSources[et_Script.DataBind.Alias].Value = sourcecode;
                        extendedCodeForm.Mode = Form.FormModes.Update;
                        actualDTO.Script = sourcecode;
                    };
                }
            );
        }

        public void OpenEditorUsings(string code, string codeType)
        {
            // Same flow as OpenEditorCode, but for the usings block. It parses everything and
            // excludes the usings part.
            CodeEditor.ShowCodeEditor
                (codeType == 0.ToString() ? CodeEditor.Language.CS : CodeEditor.Language.VBNET,
                CodeEditor.ParseType.ALL,
                "",
                code,
                delegate (CodeEditor editor)
                {
                    editor.ExcludeCodePart(Code.CodeManager.ExcludeCodePart.USINGS);
                    editor.Save += delegate (string sourcecode)
                    {
                        extendedCodeForm.UserDataSources[et_Using.DataBind.Alias].Value = sourcecode;
                        extendedCodeForm.Mode = Form.FormModes.Update;
                        actualDTO.Usings = sourcecode;
                    };
                }
            );
        }

        /// <summary>
        /// Maps CodeType "0" to the C# manager and "1" to the VB manager. Any other value throws
        /// before any manager is changed. It then copies the debug flag, usings and script onto
        /// that manager.
        /// </summary>
        public static void RefreshUserRules(JalteTix.Data.GlobalScriptDTO globalScriptRule)
        {
            Code.CodeManager manager = null;
            switch (globalScriptRule.CodeType)
            {
                case "0":
                    manager = Code.CodeManager.GetCSManager();
                    break;
                case "1":
                    manager = Code.CodeManager.GetVBManager();
                    break;
                default:
                    throw new Exception("Type not defined");
            }
            manager.DebugMode = globalScriptRule.DebugMode;
            manager.Usingscode = globalScriptRule.Usings;
            manager.Globalcode = globalScriptRule.Script;

        }
    }
}
