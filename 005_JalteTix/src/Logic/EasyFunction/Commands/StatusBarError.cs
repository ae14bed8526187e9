/*
 * Writes the single argument to the status bar as an error after ResolvePlaceHolders has replaced
 * its placeholders. Unlike the field commands it makes no CheckFormIsValid call, and failures go
 * through HandleException.
 */
using System;
using SwissAddonFramework.Messaging;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class StatusBarError : CommandBase, ICommand
    {
        const int expectedArgCount = 1;

        public StatusBarError(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                ResolvePlaceHolders(ref Args[0]);
                StatusBar.WriteError(Args[0]); 
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }    
    }
}
