/*
 * Runs another EasyFunction rule, looked up by the name in its single argument, and passes on the
 * same pVal event, so one rule can call another. An unknown name raises a translated
 * EasyFunctionException, which goes through HandleException like any other failure.
 */
using System;
using SwissAddonFramework.Language;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class CallFunction : CommandBase, ICommand
    {
        const int expectedArgCount = 1;

        public CallFunction(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();

                EasyFunctionRule rule = EasyFunctionRule.GetByName(Args[0]);
                if (rule == null)
                {
                    throw new EasyFunctionException(string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid EasyFunction Rule"), Args[0]));
                }
                rule.Execute(pVal);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
