/*
 * Calls Freeze(false) on the current SAPForm after the argument and form checks, which undoes an
 * earlier Freeze command. It takes no arguments and reports failures through HandleException.
 */
using System;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class Unfreeze : CommandBase, ICommand
    {
        const int expectedArgCount = 0;

        public Unfreeze(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                CheckFormIsValid();

                SAPForm.Freeze(false);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
