/*
 * Enables the form item named by the single argument by setting Enabled to true. The id is taken
 * with GetItemId and checked with CheckItemExists first, and any failure is passed to
 * HandleException.
 */
using System;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class EnableField : CommandBase, ICommand
    {
        const int expectedArgCount = 1;

        public EnableField(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                CheckFormIsValid();

                string itemId = GetItemId(Args[0]);
                CheckItemExists(itemId);

                GetItem(itemId).Enabled = true;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
