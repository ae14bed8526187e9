/*
 * Sets Global.SAPAction from a true or false argument, inverted: "true" stops the action by
 * setting SAPAction to false, and "false" lets it continue. The comparison ignores letter case, so
 * "TRUE" and "False" both work, while any other text, such as "yes" or "1", throws a translated
 * error. MessageQuestion writes the same flag.
 */
using System;
using SwissAddonFramework;
using SwissAddonFramework.Language;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class StopSAPAction : CommandBase, ICommand
    {
        const int expectedArgCount = 1;

        public StopSAPAction(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();

                bool stopSAPAction = false;

                if (Args[0].ToLower() == bool.TrueString.ToLower())
                {
                    stopSAPAction = true;
                }
                else if (Args[0].ToLower() == bool.FalseString.ToLower())
                {
                    stopSAPAction = false;
                }
                else
                {
                    throw new EasyFunctionException(string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX","Invalid argument"), Args[0]));
                }

                SwissAddonFramework.Global.SAPAction = !stopSAPAction;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
