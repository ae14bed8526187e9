/*
 * Sets the pane level of the current form to the integer in the single argument. int.TryParse
 * rejects text such as "two" or "1.5" with a translated error before the form is changed, while
 * any integer, negative ones included, is assigned as given.
 */
using System;
using SwissAddonFramework.Language;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class SetPaneLevel : CommandBase, ICommand
    {
        const int expectedArgCount = 1;

        public SetPaneLevel(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                CheckFormIsValid();

                int paneLevel = 0;
                if (!int.TryParse(Args[0], out paneLevel))
                {
                    throw new EasyFunctionException(string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid argument"), Args[0]));
                }

                this.SAPForm.PaneLevel = paneLevel;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
