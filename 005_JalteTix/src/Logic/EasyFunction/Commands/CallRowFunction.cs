using JalteTix.Logic.RowFunction;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using System;

namespace JalteTix.Logic.EasyFunction.Commands {
    class CallRowFunction : CommandBase, ICommand {

        private const int expectedArgCount = 1;

        public CallRowFunction(string args, CustomizeEvent pVal) :base(args, pVal, expectedArgCount) {}

        /// <summary>
        /// Expects one argument, the rule name, used as given without placeholder resolution. An
        /// unknown name, like any other error, goes to HandleException instead of leaving Execute.
        /// </summary>
        public override void Execute() {
            try {
                ValidateArgCount();

                RowFunctionRule rule = RowFunctionRule.GetByName(Args[0]);
                if (rule == null) {
                    throw new EasyFunctionException(String.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid RowFunction Rule"), Args[0]));
                }
                rule.Execute(pVal); 
            } catch (Exception ex) {
                HandleException(ex);
            }
        }
        
    }
}
