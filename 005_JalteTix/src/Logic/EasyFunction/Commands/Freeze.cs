/*
 * Calls Freeze(true) on the current SAPForm after the argument and form checks. It takes no
 * arguments and pairs with Unfreeze, which passes false to the same method.
 */
using System;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class Freeze : CommandBase, ICommand
    {
        const int expectedArgCount = 0;

        public Freeze(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                CheckFormIsValid();

                SAPForm.Freeze(true);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
