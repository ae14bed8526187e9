/*
 * Imports rule definitions from *.cocu files in the COCU folder under the framework base directory
 * and moves each imported file into a Backup subfolder. Utility, function-button and new-menu
 * rules read from a file are handled alike. Stored rules with the same RuleId are flagged Deleted
 * and saved, and the user is asked about activation only when the rule has no dependency or its
 * dependency module is loaded. The rule is then saved with Active "Y" or "N". A single try block
 * wraps the whole run, so one exception stops all remaining files and is only logged.
 */
using System;
using System.IO;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;
using JalteTix.Data;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;

namespace JalteTix.Logic.CustomDLL
{
    class CocuLoader
    {
        /// <summary>
        /// Both paths end in a backslash and are built once from the framework base directory when
        /// the class is first used.
        /// </summary>
        private static string COCUPATH = SwissAddonFramework.Global.BaseDirectory + "\\EvviLix\\COCU\\";
        private static string COCUBACKUPPATH = SwissAddonFramework.Global.BaseDirectory + "\\EvviLix\\COCU\\Backup\\";


        public static void ImportCocuFiles()
        {
            try
            {
                
                StatusBar.WriteWarning("Checking for cocu files...");

                // A missing folder only logs a warning and returns; the folder is not created
                // here.
                if (!Directory.Exists(COCUPATH))
                {
                    Debug.WriteMessage("Folder " + COCUPATH + "does not exists", Debug.DebugLevel.WARNING);
                    return;
                }

                DirectoryInfo dir = new DirectoryInfo(COCUPATH);

                // Only files directly in the folder match, so files already moved to the Backup
                // subfolder are not imported again.
                foreach (var fileInfo in dir.GetFiles("*.cocu", SearchOption.TopDirectoryOnly))
                {


                    // isImport records whether any object in this file was saved. backfileName is
                    // overwritten by each rule, so the last rule in the file decides the backup
                    // name.
                    bool isImport = false;
                    string backfileName = string.Empty;

                    //start important from fileinfo.name
                    var import = ImportExport.Import.Read(fileInfo.FullName);

                    // A null result, or a file holding no recognised objects, leaves isImport
                    // false; the file then stays in place and is read again on the next run.
                    if (import != null)
                    {
                        foreach (var obj in import)
                        {
                            if (obj is Data.UtilityDTO)
                            {

                                Data.UtilityDTO rule = (Data.UtilityDTO)obj;

                                //we need to delete old rules 
                                if (!string.IsNullOrEmpty(rule.RuleId))
                                {
                                    //delete previous data
                                    var rules = UtilityDTO.GetUtilities();

                                    // Every stored rule with a matching RuleId is flagged Deleted
                                    // and saved before the imported copy is saved. An imported
                                    // rule with an empty RuleId skips this step.
                                    foreach (var ruletodelete in rules)
                                    {
                                        if (ruletodelete.Value.RuleId == rule.RuleId)
                                        {
                                            ruletodelete.Value.Deleted = true;
                                            ((LogicDTO<Data.UtilityDTO>)ruletodelete.Value).Save();
                                        }
                                    }
                                }

                                // activate stays false, without asking the user, when the rule
                                // names a dependency module that isn't loaded, so the rule is
                                // saved inactive. The two conditions below exclude each other, so
                                // the user is asked at most once.
                                bool activate = false;

                                if (string.IsNullOrEmpty(rule.Dependency))
                                {
                                    activate = AskUserActivateRule(rule.RuleName);
                                }

                                if (!string.IsNullOrEmpty(rule.Dependency) && SwissAddonFramework.Global.LoadedModules.ContainsKey(rule.Dependency))
                                {
                                    activate = AskUserActivateRule(rule.RuleName);
                                }

                                rule.Active = activate ? "Y" : "N";
                                rule.Save();
                                isImport = true;

                                // Example: name "A/B", no dependency and id "7" give
                                // "A/B__7.cocu", which the invalid-character loop below turns into
                                // "A_B__7.cocu".
                                backfileName = string.Format("{0}_{1}_{2}.cocu", rule.RuleName, rule.Dependency, rule.RuleId);

                            }
                            else if (obj is Data.FunctionButtonDTO)
                            {
                                // Same steps as for utility rules, but the prompt shows
                                // FunctionName and the backup name is built from Description.
                                var btnrule = (Data.FunctionButtonDTO)obj;

                                if (!string.IsNullOrEmpty(btnrule.RuleId))
                                {
                                    //delete previous data
                                    var rules = FunctionButtonDTO.GetFunctionButtons();

                                    foreach (var ruletodelete in rules)
                                    {
                                        if (ruletodelete.Value.RuleId == btnrule.RuleId)
                                        {
                                            ruletodelete.Value.Deleted = true;
                                            ((LogicDTO<Data.FunctionButtonDTO>)ruletodelete.Value).Save();
                                        }
                                    }
                                }

                                bool activate = false;
                                if (string.IsNullOrEmpty(btnrule.Dependency))
                                {
                                    activate = AskUserActivateRule(btnrule.FunctionName);
                                }

                                if (!string.IsNullOrEmpty(btnrule.Dependency) && SwissAddonFramework.Global.LoadedModules.ContainsKey(btnrule.Dependency))
                                {
                                    activate = AskUserActivateRule(btnrule.FunctionName);
                                }

                                btnrule.Active = activate ? "Y" : "N";
                                btnrule.Save();
                                isImport = true;
                                backfileName = string.Format("{0}_{1}_{2}.cocu", btnrule.Description, btnrule.Dependency, btnrule.RuleId);
                            }
                            else if(obj is Data.NewMenuDTO)
                            {
                                // Same steps again for new-menu rules; here Description is used
                                // for both the prompt and the backup name.
                                var newMenuRule = (Data.NewMenuDTO)obj;

                                if (!string.IsNullOrEmpty(newMenuRule.RuleId))
                                {
                                    //delete previous data
                                    var rules = NewMenuDTO.GetDTOs();

                                    foreach (var ruletodelete in rules)
                                    {
                                        if (ruletodelete.Value.RuleId == newMenuRule.RuleId)
                                        {
                                            ruletodelete.Value.Deleted = true;
                                            ((LogicDTO<Data.NewMenuDTO>)ruletodelete.Value).Save();
                                        }
                                    }
                                }

                                bool activate = false;
                                if (string.IsNullOrEmpty(newMenuRule.Dependency))
                                {
                                    activate = AskUserActivateRule(newMenuRule.Description);
                                }

                                if (!string.IsNullOrEmpty(newMenuRule.Dependency) && SwissAddonFramework.Global.LoadedModules.ContainsKey(newMenuRule.Dependency))
                                {
                                    activate = AskUserActivateRule(newMenuRule.Description);
                                }

                                newMenuRule.Active = activate ? "Y" : "N";
                                newMenuRule.Save();
                                isImport = true;
                                backfileName = string.Format("{0}_{1}_{2}.cocu", newMenuRule.Description, newMenuRule.Dependency, newMenuRule.RuleId);
                            }
                        }
                    }
                    // Only files that produced at least one saved rule are moved; all others stay
                    // in the COCU folder.
                    if (isImport)
                    {
                        //start moving the file
                        if (!Directory.Exists(COCUBACKUPPATH))
                        {
                            Directory.CreateDirectory(COCUBACKUPPATH);
                        }

                        // Rule names can contain characters such as '/' or ':', which are replaced
                        // with '_' before the name is used as a file name.
                        foreach (var inv in System.IO.Path.GetInvalidFileNameChars())
                        {
                            backfileName = backfileName.Replace(inv, '_');
                        }

                        var destinationFile = Path.Combine(COCUBACKUPPATH, backfileName);
                        // An existing backup with the same name is deleted first because File.Move
                        // throws when the destination exists. Re-importing the same rule therefore
                        // keeps only the newest file.
                        if (File.Exists(destinationFile))
                        {
                            File.Delete(destinationFile);
                        }
                        File.Move(fileInfo.FullName, destinationFile);

                    }

                }
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }

        }


        /// <summary>
        /// Shows a translated Yes/No message box and returns true only when the first button, Yes,
        /// is pressed.
        /// </summary>
        private static bool AskUserActivateRule(string ruleName)
        {
            string temp = string.Format("{0} \"{1}\"?",
                            LanguageManager.T("EVVILIX", "Do you want to activate the rule"),
                            ruleName);

            var result = SwissAddonFramework.UI.Dialogs.MessageBox.Show(temp, LanguageManager.T("EVVILIX", "Yes"), LanguageManager.T("EVVILIX", "No"), MessageBox.Buttons.Button1);
            return result == MessageBox.Buttons.Button1;
        }
        
    }

}
