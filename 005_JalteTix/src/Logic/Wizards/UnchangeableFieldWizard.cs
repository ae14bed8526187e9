/*
 * Toggles a locked-field rule for one edit text or combo box and keeps the shared global script
 * supplied with the locking handlers. The rule is a form-load validation whose C# expression calls
 * LockFields with the item's UID. AddRule switches the rule off, reactivates it or creates it, and
 * appends missing helpers to the global script. If the click or combo handler is missing, a prompt
 * asks for the warning text and ParameterSelected appends it. FinalizeRule then saves both
 * records. Instance fields carry this state between calls, so AddRule must run first.
 */
using System;
using System.Collections.Generic;
using JalteTix.Logic.FieldOptimizer;
using JalteTix.Data;
using SwissAddonFramework.DI;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Dialogs;
using System.Data.Common;
using JalteTix.View;

namespace JalteTix.Logic.Wizards
{
    /// <summary>
    /// Keeps the form, item, rule and global script of one AddRule call in fields, because saving
    /// may happen later from the parameter form's callback.
    /// </summary>
    class UnchangeableFieldWizard
    {
        private Form                form;
        private Item                item;
        private UtilityDTO          dto;
        private GlobalScriptDTO     globalDto;

        //Used to know whether click and combochange functions should be replace within global scripts
        bool replaceClickScript     = false; 
        /// <summary>
        /// Both flags are set only to true in this class. They decide whether the prompt is shown
        /// and which handlers ParameterSelected appends.
        /// </summary>
        bool replaceComboSelectedScript = false;


        /// <summary>
        /// Matching is textual: the rule's expression must begin with the marker line that SetDTO
        /// writes and must contain the item UID in quotes. Changing the marker in SetDTO without
        /// changing it here will hide existing rules.
        /// </summary>
        public static bool RuleExist(string formUID, string itemUID, out string code, out bool active)
        {
            Form                    f   = Form.GetFormFromUID(formUID);
            string                  q   = QueryUtils.FormatQuery(string.Format(
                                        @"
                SELECT [Code], ISNULL([U_Active],'') AS [Active]
                FROM [@LANVAVEL_FIELD]
                WHERE ISNULL([U_FormType],'') = '{0}'
                AND ISNULL([U_EventType],'') = '16'
                AND ISNULL([U_DeletedF],'') != 'Y'", (f.Type ?? string.Empty).Replace("'", "''")));
            using (DbDataReader     dr  = QueryUtils.ExecuteReader(q))
            {
                // Every non-deleted event-type "16" rule for the form's type is loaded in full to
                // read its expression, and the first match wins. The quoted match means item "7"
                // matches a rule listing "7" but not one listing only "17".
                while (dr.Read())
                {
                    UtilityDTO          dto = new UtilityDTO();
                    dto.Code = dr["Code"].ToString();
                    dto.Load();
                    string expression = dto.Expression;

                    if (expression.StartsWith("//locks fields in the list") && expression.Contains("\"" + itemUID + "\""))
                    {
                        code = dr["Code"].ToString();
                        active = (dr["Active"].ToString() == "Y" ? true : false);
                        return true;
                    }
                }
            }
            code = string.Empty;
            active = false;
            return false;
        }

        /// <summary>
        /// Does nothing for an empty itemUID. It refuses types other than extended edit text, edit
        /// text and combo box, and items with a set mandatory flag. Exceptions, including those
        /// raised while building the prompt, are logged.
        /// </summary>
        public void AddRule(string formUID, string itemUID)
        {
            try
            {
                form                        = Form.GetFormFromUID(formUID);
                if(string.IsNullOrEmpty(itemUID))
                {
                    return;
                }
                item                        = form.Items[itemUID];

                if (item.Type != Item.ItemType.ExtendedEditText &&
                    item.Type != Item.ItemType.EditText &&
                    item.Type != Item.ItemType.ComboBox)
                {
                    MessageBox.Show(LanguageManager.T("EVVILIX","This item type is not supported to be a unchangeable field"), "OK");
                    return;
                }

                string f = "";
                bool d;
                if (MandatoryFieldWizard.RuleExist(formUID, itemUID, "", 0, out f, out d))
                {
                    if (d)
                    {
                        MessageBox.Show(LanguageManager.T("EVVILIX", "You cannot make the field unchangeable because it's mandatory!"), "OK");
                        return;
                    }
                }

                dto                         = null;
                bool ruleExist              = RuleExist(formUID, itemUID, out f, out d);
                // An active rule is only switched off, keeping its expression. An inactive rule is
                // reloaded and rewritten by SetDTO, which sets it active again and keeps its Code
                // so Save updates the same record. With no rule, a new one is built.
                if (ruleExist && d)
                {
                    dto                     = new UtilityDTO();
                    dto.Code                = f;
                    dto.Load();
                    dto.IsActive            = false;
                }
                else
                {
                    dto                     = new UtilityDTO();
                    if (ruleExist)
                    {
                        dto.Code            = f;
                        dto.Load();
                    }

                    SetDTO(dto, item, form.Type);
                }

                // Only the first non-deleted global script with CodeType "0" is read and extended.
                // If there is none, a new one is created holding the two helpers.
                string updateQuery          = QueryUtils.FormatQuery(@"
                    SELECT [Code], ISNULL([U_Script],'') AS [Script]
                    FROM [@COR_CUSTOM_GSCRIPT] 
                    WHERE ISNULL([U_CodeType],'') = '0'
                    AND ISNULL([U_DeletedF],'') != 'Y'");
                using (DbDataReader dr      = QueryUtils.ExecuteReader(updateQuery))
                {
                    if (dr.Read())
                    {
                        string code             = dr["Code"].ToString();
                        string script           = dr["Script"].ToString();
                        // Presence is tested by the exact signature text, so each helper is
                        // appended at most once as long as each signature string matches its
                        // script.
                        if (!script.Contains(lockFieldsMethod))
                            script              = script + lockFieldsScript;
                        if (!script.Contains(gotFocusMethod))
                            script              = script + gotFocusScript;
                        // Click and combo handlers are not appended here, because their warning
                        // text comes from the prompt.
                        if (!script.Contains(clickMethod))
                            replaceClickScript  = true;
                        if (!script.Contains(comboSelectedMethod))
                            replaceComboSelectedScript = true;

                        globalDto               = new GlobalScriptDTO();
                        globalDto.Code          = code;
                        globalDto.Load();
                        globalDto.Script        = script;
                    }
                    else
                    {
                        replaceClickScript      = true;
                        replaceComboSelectedScript = true;
                        globalDto               = new GlobalScriptDTO();
                        globalDto.Script        = lockFieldsScript + gotFocusScript;
                        globalDto.CodeType      = "0";
                    }
                }

                // The prompt is shown when either handler is missing; otherwise the rule is
                // saved at once. When the prompt is shown, saving happens later in
                // ParameterSelected, after AddRule has returned.
                if (replaceClickScript || replaceComboSelectedScript)
                {
                    List<string> parameters = new List<string>();
                    //warning text
                    parameters.Add(LanguageManager.T("EVVILIX", "WarningText"));
                    // The prompt has a single parameter, pre-filled with the translated default
                    // message. ParameterSelected runs once the user fills it.
                    ParameterForm pform = ParameterForm.CreateParameterForm(parameters);
                    pform.ParameterFilledEvent += new ParameterForm.ParameterFilledHandler(ParameterSelected);
                    pform.ParameterValues[LanguageManager.T("EVVILIX", "WarningText")][0]
                                            = LanguageManager.T("EVVILIX", "This field is locked.");
                    pform.Show();
                }
                else
                    FinalizeRule();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        /// <summary>
        /// Makes the rule an active form-load validation for all form modes, run after the event,
        /// with every warning switched off. The expression starts with the marker line RuleExist
        /// looks for and locks only this item. For item "7" it builds itemsToLock = { "7" } and
        /// returns true. The rule name is cut to 254 characters.
        /// </summary>
        private void SetDTO(UtilityDTO dto, Item item, string formType)
        {
            string                  ruleName = string.Format("WIZARD: Locked field (Field:{0} Form:{1})", item.UniqueID, formType);

            dto.IsActive            = true;
            dto.Creator             = "Wizard";
            dto.RuleName            = ruleName.Length > 254 ? ruleName.Substring(0, 254) : ruleName;
            dto.DisplayWarning      = false;
            dto.WarningBox          = false;
            dto.WarningStatus       = false;

            dto.FormType            = formType;
            dto.EventType           = SAPbouiCOM.BoEventTypes.et_FORM_LOAD;
            dto.BeforeEvent         = false; 
            dto.FormMode            = ModeComponent.FormModes.All;
            dto.ExpressionType      = ExpressionType.CSCODE;
            dto.Action              = JalteTix.Logic.FieldOptimizer.Action.VALIDATE;
            dto.Expression          = 
                                    @"//locks fields in the list

string[] itemsToLock = new string[]{ """ + item.UniqueID + @""" }; 
LockFields(pVal.Form, itemsToLock);
 
return true;";

        }
        /// <summary>
        /// Puts the entered text, or the translated default when it is empty, into the click and
        /// combo templates by replacing their English placeholder. It then appends the handlers the
        /// flags ask for and saves. Handlers already in the global script keep their old text.
        /// </summary>
        private void ParameterSelected(Dictionary<string, List<string>> parameters)
        {
            string warningText      = parameters[LanguageManager.T("EVVILIX", "WarningText")][0];

            string defaultText      = string.IsNullOrEmpty(warningText) ? 
                                    LanguageManager.T("EVVILIX", "This field is locked.") : warningText;

            clickScript          = clickScript.Replace("This field is locked.", defaultText);
            comboSelectedScript  = comboSelectedScript.Replace("This field is locked.", defaultText);

            if (replaceClickScript)
                globalDto.Script += clickScript;
            if (replaceComboSelectedScript)
                globalDto.Script += comboSelectedScript;
            FinalizeRule();
        }

        /// <summary>
        /// Saves the rule before the global script, and the status text follows the rule's new
        /// Active state. The optimizer grid is refreshed only if that form exists, and the
        /// global-script and rule caches are reloaded from the tables.
        /// </summary>
        private void FinalizeRule()
        {
            dto.Save();
            globalDto.Save();
            

            if (dto.IsActive)
                StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Item successfully marked as unchangeable: ") + " itemUID: " + item.UniqueID + " formType: " + form.Type);
            else
                StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Item successfully unmarked as unchangeable: ") + " itemUID: " + item.UniqueID + " formType: " + form.Type); 
            if (OptimizerForm.oForm != null)
            {
               OptimizerForm.GetOptimizerForm().RefereshGrid();
            }
            //Update the table caches
            ExtendedCodeForm.RefreshUserRules(JalteTix.Data.GlobalScriptDTO.GetCSInstance());
            OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
        }

        #region Custom Script code
        /// <summary>
        /// Each Method string is the exact signature line of the script next to it and is used only
        /// to test whether the global script already has that method, so the two must change
        /// together.
        /// </summary>
        private string lockFieldsMethod = @"public static void LockFields(Form form, string[] UIDsOfItemsToLock)";
        /// <summary>
        /// LockFields attaches handlers to each listed item: click and select for combo boxes,
        /// click and got-focus for edit texts, and click for check boxes. Other item types get
        /// nothing. It names the handlers directly, so the global script must contain them too.
        /// </summary>
        private string lockFieldsScript = @"

                                        public static void LockFields(Form form, string[] UIDsOfItemsToLock)
                                        {
                                            foreach(string itemUID in UIDsOfItemsToLock)
                                            {
                                                Item item = form.Items[itemUID];
                                                if(item is ComboBox)
                                                {
                                                    ((ComboBox)item).AddHandler_Click(ModeComponent.FormModes.All, LockFieldsClick);
                                                    ((ComboBox)item).AddHandler_Select(ModeComponent.FormModes.All, LockFieldsComboSelected);
                                                }
                                                else if(item is TextEdit)
                                                {
                                                    ((TextEdit)item).AddHandler_Click(ModeComponent.FormModes.All, LockFieldsClick);
                                                    ((TextEdit)item).AddHandler_GotFocus(ModeComponent.FormModes.All, null, LockFieldsGotFocus);
                                                }
                                                else if(item is CheckBox)
                                                {
                                                    ((CheckBox)item).AddHandler_Click(ModeComponent.FormModes.All, LockFieldsClick);
                                                }
                                            }
                                        }

";
        private string gotFocusMethod = "private static void LockFieldsGotFocus(SwissAddonFramework.UI.EventHandling.ItemEvents.GotFocus ev)";
        /// <summary>
        /// Outside Find mode, a field that gets focus sends a Tab key so focus moves straight on.
        /// In Find mode the field stays usable.
        /// </summary>
        private string gotFocusScript = @"

                                        private static void LockFieldsGotFocus(SwissAddonFramework.UI.EventHandling.ItemEvents.GotFocus ev)
                                        {
                                            if(ev.Form.Mode != ModeComponent.FormModes.Find)
                                            {
                                                SendKeys.Send(""{TAB}"");
                                            }
                                        }
                                        
";
        private string clickMethod = "private static void LockFieldsClick(SwissAddonFramework.UI.EventHandling.ItemEvents.Click ev)";
        /// <summary>
        /// Outside Find mode, the click is cancelled by setting ExecuteSAPAction to false and an
        /// error is shown. Its message is the placeholder that ParameterSelected replaces.
        /// </summary>
        private string clickScript = @"

                                        private static void LockFieldsClick(SwissAddonFramework.UI.EventHandling.ItemEvents.Click ev)
                                        {
                                            if(ev.Form.Mode != ModeComponent.FormModes.Find)
                                            {
                                                ev.ExecuteSAPAction = false;
                                                StatusBar.WriteError(""This field is locked."", 
                                                    StatusBar.MessageTime.Short);
                                            }
                                        }

";
        private string comboSelectedMethod = "private static void LockFieldsComboSelected(SwissAddonFramework.UI.EventHandling.ItemEvents.ComboSelected ev)";
        /// <summary>
        /// Works like the click handler but for combo selection, so a locked combo box cannot
        /// change its value outside Find mode.
        /// </summary>
        private string comboSelectedScript = @"

                                        private static void LockFieldsComboSelected(SwissAddonFramework.UI.EventHandling.ItemEvents.ComboSelected ev)
                                        {
                                            if(ev.Form.Mode != ModeComponent.FormModes.Find)
                                            {
                                                ev.ExecuteSAPAction = false;
                                                StatusBar.WriteError(""This field is locked."",   
                                                    StatusBar.MessageTime.Short);
                                            }
                                        }

";
        #endregion
    }
}
