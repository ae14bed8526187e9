/*
 * Deactivates stored rules that depend on a module which isn't currently loaded. Utility,
 * function-button and new-menu rules are checked in turn. A rule whose non-empty Dependency is
 * missing from the framework's LoadedModules is, if still active, set inactive, saved, and
 * reported both to the debug log at INFO level and to the status bar. Rules without a dependency,
 * or already inactive, are left untouched, and nothing here reactivates a rule after its module is
 * loaded again.
 */
using JalteTix.Data;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.Messaging;


namespace JalteTix.Logic
{
    class DependencyChecker
    {
        public static void DisableRulesWithoutLoadedDependencies()
        {
            //check for optimizer rules
            var optimizerRules = UtilityDTO.GetUtilities();
            string message;

            foreach (UtilityDTO rule in optimizerRules.Values)
            {
                // Example: with Dependency "X", no loaded module keyed "X", and IsActive true, the
                // rule is saved with IsActive false. An empty Dependency never triggers this.
                if (!string.IsNullOrEmpty(rule.Dependency) && !SwissAddonFramework.Global.LoadedModules.ContainsKey(rule.Dependency))
                {
                    if (rule.IsActive)
                    {
                        message = $"Optimizer rule '{rule.RuleName}' will be disabled because a dependent module has not been loaded: {rule.Dependency}";
                        Debug.WriteMessage(message, Debug.DebugLevel.INFO);
                        StatusBar.WriteWarning(message);
                        rule.IsActive = false;
                        ((LogicDTO<Data.UtilityDTO>)rule).Save();
                    }
                }
            }

            var funBtnRules = FunctionButtonDTO.GetFunctionButtons();

            foreach (FunctionButtonDTO rule in funBtnRules.Values)
            {
                if (!string.IsNullOrEmpty(rule.Dependency) && !SwissAddonFramework.Global.LoadedModules.ContainsKey(rule.Dependency))
                {
                   if (rule.IsActive)
                    {
                        message = $"Function Button rule '{rule.FunctionName}' will be disabled because a dependent module has not been loaded: {rule.Dependency}";
                        Debug.WriteMessage(message, Debug.DebugLevel.INFO);
                        StatusBar.WriteWarning(message);
                        rule.IsActive = false;
                        ((LogicDTO<Data.FunctionButtonDTO>)rule).Save();
                    }
                }
            }

            var newMenuRules = NewMenuDTO.GetDTOs();

            foreach (NewMenuDTO rule in newMenuRules.Values)
            {
                if (!string.IsNullOrEmpty(rule.Dependency) && !SwissAddonFramework.Global.LoadedModules.ContainsKey(rule.Dependency))
                {
                    if (rule.IsActive)
                    {
                        message = $"New Menu rule '{rule.Description}' will be disabled because a dependent module has not been loaded: {rule.Dependency}";
                        Debug.WriteMessage(message, Debug.DebugLevel.INFO);
                        StatusBar.WriteWarning(message);
                        rule.IsActive = false;
                        ((LogicDTO<Data.NewMenuDTO>)rule).Save();
                    }
                }
            }
        }


    }
}
