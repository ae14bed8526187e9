/*
 * Creates a pair of rules that add a read-only data grid to a form's folder and fill it from a
 * query. AddRule stores the form, the folder id and its current pane level in fields and prepares
 * both rule records. It also prepares the shared global script, appending the RefreshDataOnGrid
 * helper when it is missing, and then opens a parameter form. When that form reports its values,
 * ParameterSelected writes the two generated C# scripts. FinalizeRule then saves all three
 * records, closes the form, activates its menu entry and refreshes the rule lists. The callback
 * relies on the fields AddRule sets, so it only works after AddRule has run to its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SwissAddonFramework.UI.Components;
using JalteTix.Data;
using SwissAddonFramework.Language;
using SAPbouiCOM;
using SwissAddonFramework.UI.EventHandling;
using JalteTix.View;
using JalteTix.Logic.FieldOptimizer;
using SwissAddonFramework.Messaging;
using Form = SwissAddonFramework.UI.Components.Form;
using MenuItem = SwissAddonFramework.UI.Components.MenuItem;

namespace JalteTix.Logic.Wizards
{
    public class DataGridWizard
    {
        /// <summary>
        /// These fields carry state from AddRule to the ParameterSelected callback; each call to
        /// AddRule replaces them.
        /// </summary>
        private Form form;
        
        /// <summary>
        /// dto1 becomes the form-load rule that creates the grid, and dto2 the data-load rule that
        /// refreshes it.
        /// </summary>
        private UtilityDTO dto1;
        private UtilityDTO dto2;
        /// <summary>
        /// Holds the global script record that contains the helper, either an existing one reloaded
        /// by code or a new one.
        /// </summary>
        private GlobalScriptDTO globalDto;

        /// <summary>
        /// folderId and pane are copied into rule 1's script as literals, so the grid stays tied to
        /// the folder and pane that were current when the wizard ran.
        /// </summary>
        private string folderId;
        private int pane;

        /// <summary>
        /// Found by a plain substring search in the existing global script; it must match the
        /// signature line in loadDataScript character for character, or the helper is appended a
        /// second time.
        /// </summary>
        private string loadDataMethod = "public void RefreshDataOnGrid(Form form, string gridId, string query, string parameter)";

        /// <summary>
        /// The helper replaces %%REPLACEME%% with the current value of the form's text edit given by parameter. It
        /// makes every column read-only and keeps the form frozen while loading. The finally block
        /// always unfreezes it.
        /// </summary>
        private string loadDataScript = @"
public void RefreshDataOnGrid(Form form, string gridId, string query, string parameter)
{
    try
    {
        form.Freeze(true);
        Grid grid = Grid.GetFromUID(form, gridId);
    
        string tempQuery = query.Replace(""%%REPLACEME%%"", TextEdit.GetFromUID(form, parameter).Value);
        grid.ExecuteQuery(tempQuery);
        foreach(GridColumn gc in grid.Columns.Values)
        {
            gc.Editable = false;
        }
                    
        // CollapsLevel
        //grid.CollapseLevel = 1;
                    
        // Orange Linkarrows
        /*grid.Columns[""DocEntry""].Type = GridColumn.Types.TextEdit;
        TextEditGridColumn tTyp;
        tTyp = (TextEditGridColumn) grid.Columns[""DocEntry""].SpecificGridColumn;
        tTyp.LinkObjectType = ""22"";
        */
                    
        grid.AutoResizeColumns();
    }
    catch(System.Exception ex)
    {
        MessageBox.Show(""error while refreshing the data on the grid: "" + ex.Message, ""OK"");
    }
    finally
    {
        form.Freeze(false);
    }
}
";

        public void AddRule(string formUID, string itemUID)
        {
            try {
                form = Form.GetFormFromUID(formUID);

                // Without a folder id nothing is prepared and no parameter form opens.
                if (string.IsNullOrEmpty(itemUID))
                    return;

                folderId = itemUID;
                pane = form.PaneLevel;

                dto1 = new UtilityDTO();
                dto2 = new UtilityDTO();
                
                this.SetDTO(dto1, dto2, form.Type);

                // Reads global scripts of code type '0' that are not flagged deleted; only the
                // first row returned is used.
                String selectQuery = QueryUtils.FormatQuery(string.Format(@"
                    SELECT [Code]
                           ,ISNULL([U_Script],'') AS [Script]
                    FROM [@COR_CUSTOM_GSCRIPT] 
                    WHERE ISNULL([U_CodeType],'') = '0' 
                    AND ISNULL([U_DeletedF],'') != 'Y'"));

                using (var reader = QueryUtils.ExecuteReader(selectQuery))
                {
                    if (reader.Read())
                    {
                        var script = reader["Script"].ToString();
                        var code = reader["Code"].ToString();

                        // The helper is appended to the existing text, and the record is loaded by
                        // code so its other values are kept; nothing is saved until FinalizeRule.
                        if (!script.Contains(loadDataMethod))
                            script += loadDataScript;

                        globalDto = new GlobalScriptDTO();
                        globalDto.Code = code;
                        globalDto.Load();
                        globalDto.Script = script;
                    }
                    else
                    {
                        // When there is no global script yet, a new record of code type '0` holds
                        // only the helper.
                        globalDto = new GlobalScriptDTO();
                        globalDto.Script = loadDataScript;
                        globalDto.CodeType = "0";
                    }
                }
                {
                    // The translated labels double as dictionary keys, and ParameterSelected looks
                    // them up with the same calls, so both places must produce identical text.
                    List<string> param = new List<string>();

                    param.Add(LanguageManager.T("EVVILIX", "Query"));
                    param.Add(LanguageManager.T("EVVILIX", "Reference item"));
                    param.Add(LanguageManager.T("EVVILIX", "DocNum"));

                    var paramForm = ParameterForm.CreateParameterForm(param);
                    paramForm.ParameterFilledEvent += new ParameterForm.ParameterFilledHandler(this.ParameterSelected);

                    // The first entry of each parameter's value list is its default. The default
                    // query filters POR1 by BaseRef through the %%REPLACEME%% placeholder.
                    paramForm.ParameterValues[param[0]][0] = QueryUtils.FormatQuery(@"
                    SELECT POR1.[DocEntry], OPOR.[DocNum], POR1.[ItemCode], POR1.[Dscription], POR1.[Quantity], OPOR.[CardCode], OPOR.[CardName] 
                    FROM POR1 
                    INNER JOIN OPOR ON OPOR.[DocEntry] = POR1.[DocEntry]
                    WHERE POR1.[BaseType] = 17 AND POR1.[BaseRef] = '%%REPLACEME%%'");
                    
                    // The defaults for the reference item and DocNum go through the translation
                    // lookup like the labels, and the user can change all three values.
                    paramForm.ParameterValues[param[1]][0] = LanguageManager.T("EVVILIX", "38");
                    paramForm.ParameterValues[param[2]][0] = LanguageManager.T("EVVILIX", "8");
                    
                    paramForm.Show();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; fields assigned before the failure keep their
                // values.
                ModuleUtils.Log(ex);
            }
        }

        /// <summary>
        /// Set DTO rule infos
        /// </summary>
        private void SetDTO(UtilityDTO dto, UtilityDTO dto2, string formType)
        {
            //Set dto1
            dto.IsActive = true;
            // Both records are active, marked as created by the wizard, silent with all warning
            // flags off, and run as C# code in every form mode after their event.
            dto.Creator = "Wizard";
            dto.RuleName = "DataGrid on " + formType + " 1/2 - created by wizard";
            dto.DisplayWarning = false;
            dto.WarningBox = false;
            dto.WarningStatus = false;
            dto.FormType = formType;
            // Rule 1 fires after the form-load event so the grid exists before any data is shown.
            dto.EventType = BoEventTypes.et_FORM_LOAD;
            dto.BeforeEvent = false;
            dto.FormMode = ModeComponent.FormModes.All;
            dto.ExpressionType = ExpressionType.CSCODE;
            dto.Action = JalteTix.Logic.FieldOptimizer.Action.VALIDATE;

            //Set dto2
            dto2.IsActive = true;
            dto2.Creator = "Wizard";
            dto2.RuleName = "DataGrid on " + formType + " 2/2 - created by wizard";
            dto2.DisplayWarning = false;
            dto2.WarningBox = false;
            dto2.WarningStatus = false;
            dto2.FormType = formType;
            // Rule 2 fires after each form data load so the grid follows the record being
            // displayed.
            dto2.EventType = BoEventTypes.et_FORM_DATA_LOAD;
            dto2.BeforeEvent = false;
            dto2.FormMode = ModeComponent.FormModes.All;
            dto2.ExpressionType = ExpressionType.CSCODE;
            dto2.Action = JalteTix.Logic.FieldOptimizer.Action.VALIDATE;
        }

        #region dialog handling
        /// <summary>
        /// handle the parameter value
        /// </summary>
        private void ParameterSelected(Dictionary<string, List<string>> parameters)
        {
            // Each parameter's value is read at index 0 of its list.
            var query = parameters[LanguageManager.T("EVVILIX", "Query")][0];
            var referenceItem = parameters[LanguageManager.T("EVVILIX", "Reference item")][0];
            // Rule 1 builds the grid at the reference item's size and position and shows it only
            // on the captured pane. It also hooks a click on the folder to RefreshDataOnGrid. A
            // missing folder is skipped silently, while other errors are shown in a message box.
            var docNum = parameters[LanguageManager.T("EVVILIX", "DocNum")][0];

            // The user's query is spliced into a verbatim string of generated C#. The fixed grid
            // id RENROLOR_GR1 is shared with rule 2, which finds the grid by that id.
            dto1.Expression = @"// 1 of 2: This code adds a data grid 
try
{
    // Parameters
    int paneLevel = " + pane + @";
    string gridId = ""RENROLOR_GR1"";
    string folderId = """ + folderId + @""";
    
    string docNumId = """ + docNum +@""";
    string referenceId = """ + referenceItem +@""";
    string query = @""" + query+ @"""; 
      
    // add grid
    Grid grid = Grid.CreateNew(gridId);
    grid.SetSizeAndPosition(Item.GetFromUID(pVal.Form, referenceId));       
    grid.AffectsFormMode = false;
    grid.FromPane = paneLevel;
    grid.ToPane = paneLevel;

    pVal.Form.AddItem(grid);
    pVal.Form.Update();
    
    try
    {
    Folder f = Folder.GetFromUID(pVal.Form, folderId);

    // update information when clicking on the folder
    f.AddHandler_Click(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, null, new SwissAddonFramework.UI.EventHandling.ItemEvents.ClickEventHandler(delegate(SwissAddonFramework.UI.EventHandling.ItemEvents.Click eventVal) {
                RefreshDataOnGrid(pVal.Form, gridId, query, docNumId);
                }));
    }
    catch(System.Exception ex)
    {
        // ignore
    }

}
catch(System.Exception ex)
{
    MessageBox.Show(""error while adding new grid to form: "" + ex.Message, ""OK"");
}


return true;";
            // Rule 2 returns true without refreshing when the grid cannot be found; otherwise it
            // runs the helper with the same query and DocNum field as rule 1.
            dto2.Expression = @"// 2 of 2: this code updates data on the grid
try
{
    // Parameters
    string gridId = ""RENROLOR_GR1"";
    string docNumId = """ + docNum + @""";
    string query = @""" + query + @"""; 
    
    Grid grid;
    try
    {
        grid = Grid.GetFromUID(pVal.Form, gridId);
    }
    catch(System.Exception ex)
    {
        // Ignore -> todo add activate handler
        return true;
    }
    
    RefreshDataOnGrid(pVal.Form, grid.UniqueID, query, docNumId);
}
catch(System.Exception ex)
{
    MessageBox.Show(""Error while refreshing data on the grid: "" + ex.Message, ""OK"");
}


return true;";
            
            // Nothing is saved until this point, so closing the parameter form without filling it
            // leaves no records behind.
            this.FinalizeRule();
        }

        /// <summary>
        /// finalize the rule by saving it and closing the form it was created on
        /// </summary>
        private void FinalizeRule() 
        {
            // All three records are saved before the form is touched. Rule 1's IsActive flag,
            // which SetDTO sets to true, decides whether the form is closed and its menu entry
            // activated.
            dto1.Save();
            dto2.Save();
            globalDto.Save();

            if (dto1.IsActive)
            {
                // The type is read before Close so it is still at hand for the menu lookup through
                // Constants.
                var formType = this.form.Type;
                form.Close();

                var menu = MenuItem.GetFromUID(Constants.GetMenuIDFromFormType(formType));
                menu.Activate();
            }

            if (View.OptimizerForm.oForm != null)
            {
                var solForm = View.OptimizerForm.GetOptimizerForm();
                solForm.RefereshGrid();
            }

            // The global script instance and the rule collection are both refreshed, so the
            // appended helper and the two new rules are included.
            ExtendedCodeForm.RefreshUserRules(JalteTix.Data.GlobalScriptDTO.GetCSInstance());

            //Refresh collections
            View.OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
        }
        #endregion
    }
}
