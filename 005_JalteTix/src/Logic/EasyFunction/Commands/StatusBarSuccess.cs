/*
 * Writes the single argument to the status bar as a success message after ResolvePlaceHolders has
 * replaced its placeholders. It makes no CheckFormIsValid call, and failures go through
 * HandleException.
 */
using System;
using SwissAddonFramework.Messaging;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class StatusBarSuccess : CommandBase, ICommand
    {
        const int expectedArgCount = 1;

        public StatusBarSuccess(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                ResolvePlaceHolders(ref Args[0]);
                StatusBar.WriteSucess(Args[0]); 
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
