/*
 * Shows a message box with two buttons, the translated Yes and No, and the placeholder-resolved
 * text of the single argument. It sets Global.SAPAction to true only when Button1, Yes, is
 * clicked; any other result sets it to false. StopSAPAction writes the same flag.
 */
using System;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Language;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class MessageQuestion : CommandBase, ICommand
    {
        const int expectedArgCount = 1;

        public MessageQuestion(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }
        
        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                ResolvePlaceHolders(ref Args[0]);

                MessageBox.Buttons buttonClicked = MessageBox.Show(Args[0],
                                                                    LanguageManager.TranslateKey("EVVILIX","Yes"), 
                                                                    LanguageManager.TranslateKey("EVVILIX","No"), 
                                                                    MessageBox.Buttons.Button2);

                SwissAddonFramework.Global.SAPAction = (buttonClicked == MessageBox.Buttons.Button1);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
