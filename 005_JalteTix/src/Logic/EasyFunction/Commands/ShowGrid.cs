/*
 * Opens a configured grid in its own form. Execute resolves placeholders in its single argument,
 * loads the GridConfig with that name and starts a ParameterResolver. The ParametersResolved
 * handler then builds a GHGrid from the config and shows it in a GridForm, or writes a status-bar
 * warning when the parameters were not resolved.
 */
using System;
using SwissAddonFramework.Language;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;
using JalteTix.Logic.GridHandler;

namespace JalteTix.Logic.EasyFunction.Commands {
    internal class ShowGrid : CommandBase, ICommand {
        #region Constructor
        public ShowGrid(string args, CustomizeEvent pVal) : base(args, pVal, 0) {
        }
        #endregion

        #region Methods
        public override void Execute() {
            try {
                // Checked here instead of through ValidateArgCount. Because Split always gives at
                // least one element, only an argument containing '|' fails.
                if (Args.Length != 1) {
                    throw new EasyFunctionException(LanguageManager.TranslateKey("EVVILIX", "Invalid number of arguments"));
                }

                ResolvePlaceHolders(ref Args[0]);

                var config = GridConfig.GetByName(Args[0]);
                if (config == null) {
                    throw new Exception("Invalid configuration name id");
                }

                var resolver = new ParameterResolver(config, null);
                // The grid is created in this handler, not in Execute, once the resolver reports
                // its result.
                resolver.ParametersResolved += Resolver_ParametersResolved;
                resolver.ResolveParameters(true, false);
            } catch (Exception ex) {
                HandleException(ex);
            }
        }

        private static void Resolver_ParametersResolved(object sender) {
            View.GridForm gridForm = null;
            try {
                var resolver = (ParameterResolver)sender;
                if (resolver.Config.ParametersResolved) {
                    var grid = new GHGrid(resolver.Config, null, "GRID");
                    gridForm = new View.GridForm(grid);
                    gridForm.Show();
                } else {
                    StatusBar.WriteWarning(ModuleUtils.Translate("Failed to resolve parameters"));
                }
            } catch (Exception ex) {
                // Errors are logged and shown on the status bar rather than rethrown, and a form
                // already created is closed.
                ModuleUtils.Log(ex);
                StatusBar.WriteError(ModuleUtils.Translate("Failed to resolve parameters"));
                if (gridForm != null) {
                    gridForm.Close();
                }
            }
        }
        #endregion
    }
}
