using System;
using System.Collections.Generic;
using System.Linq;
using SwissAddonFramework.UI.FunctionButton;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;
using SwissAddonFramework;

namespace JalteTix.Logic.GridHandler
{
    /// <summary>
    /// Registers FunctionButtons in SAP forms
    /// </summary>
    class FunctionButtonHandler
    {
        private static FunctionButtonHandler instance;

        public static FunctionButtonHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FunctionButtonHandler();
                }
                return instance;
            }
        }

        /// <summary>
        /// Both maps share one generated key per button. A config listed for several form types
        /// sits under several keys.
        /// </summary>
        private Dictionary<string, GridConfig> configList = new Dictionary<string, GridConfig>();
        private Dictionary<string, SwissAddonFramework.UI.FunctionButton.FunctionButton> fbList = new Dictionary<string, SwissAddonFramework.UI.FunctionButton.FunctionButton>();

        private FunctionButtonHandler()
        {
        }

        /// <summary>
        /// Initializes the handler and creates function buttons
        /// </summary>
        /// <param name="configs">List of GridConfigs. Configure messages are automatically registered and removed.</param>
        public void Initialize(List<GridConfig> configs)
        {
            // remove all existing buttons
            foreach (KeyValuePair<string, SwissAddonFramework.UI.FunctionButton.FunctionButton> fb in fbList)
            {
                // Buttons are removed from the forms before the maps are cleared. A button left
                // behind would click with a key no longer in configList.
                fb.Value.Remove();
            }
            configList.Clear();
            fbList.Clear();

            // recreate new ones
            foreach (GridConfig c in configs)
            {
                // Inactive configs and those opened by other means get no button.
                if (c.OpenBy == GridConfig.OpenByType.FunctionButton && c.Active)
                {
                    RegisterFunctionButton(c);
                }
            }
        }

        /// <summary>
        /// Creates a new FunctionButton for the grid
        /// </summary>
        /// <param name="config">The grid configuration</param>
        private void RegisterFunctionButton(GridConfig config)
        {
            List<string> typelist = SplitFormTypes(config.ParentForm);
            foreach (string formType in typelist)
            {
                // Each form type gets its own generated key, so one config can back several
                // buttons.
                string key = UniqueStringGenerator.Next();
                SwissAddonFramework.UI.FunctionButton.FunctionButton fb = new SwissAddonFramework.UI.FunctionButton.FunctionButton(key, LayoutHelper.LD.ReplaceTextParam(config.MenuName),
                    formType, FunctionButtonClick, string.Empty, false);
                fb.Add();

                configList.Add(key, config);
                fbList.Add(key, fb);
            }
        }

        /// <summary>
        /// Split the given string by ',' and remove multiple types
        /// </summary>
        private List<string> SplitFormTypes(string formTypes)
        {
            List<string> typeList = new List<string>();
            // e.g. "A, B,A" gives "A" and "B"; entries are trimmed before the duplicate check.
            string[] splittedTypes = formTypes.Split(',');
            foreach(string s in splittedTypes)
            {
                if (!typeList.Contains(s.Trim()))
                {
                    typeList.Add(s.Trim());
                }
            }

            return typeList;
        }

        /// <summary>
        /// The function button was clicked.
        /// Resolve parameters for the configuration.
        /// </summary>
        private void FunctionButtonClick(FunctionButtonEvent e)
        {
            try
            {
                GridConfig config = configList[e.Key];
                ParameterResolver resolver = new ParameterResolver(config, e.Form);
                resolver.ParametersResolved += new ParameterResolver.ParametersResolvedEvent(Resolver_ParametersResolved);
                // The grid opens in the ParametersResolved handler, not here.
                resolver.ResolveParameters(true, false);
            }
            catch (Exception exc)
            {
                // Errors are logged and shown on the status bar, never rethrown into the click.
                ModuleUtils.Log(exc);
                StatusBar.WriteError("Failed to resolve parameters");
            }
        }

        /// <summary>
        /// Parameters are now resolved in the resolver property.
        /// Open the grid form if the paramester are resolved (or no parameters exists).
        /// </summary>
        /// <param name="sender">The ParameterResolver</param>
        private void Resolver_ParametersResolved(object sender)
        {
            View.GridForm gridForm = null;
            try
            {
                ParameterResolver resolver = (ParameterResolver)sender;
                // The grid form opens only when every parameter resolved; otherwise only a warning
                // is shown.
                if (resolver.Config.ParametersResolved)
                {
                    GHGrid grd = new GHGrid(resolver.Config, resolver.Form, "GRID");
                    gridForm = new View.GridForm(grd);
                    gridForm.Show();
                }
                else
                {
                    StatusBar.WriteWarning("Failed to resolve parameters");
                }
            }
            catch (Exception exc)
            {
                ModuleUtils.Log(exc);
                StatusBar.WriteError("Failed to resolve parameters");
                // gridForm is set only if construction got that far. Closing it keeps a half-built
                // form from staying open.
                if (gridForm != null)
                {
                    gridForm.Close();
                }
            }
        }
    }
}
