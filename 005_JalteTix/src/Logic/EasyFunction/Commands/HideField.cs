/*
 * Hides the form item named by the single argument by setting Visible to false. The id is taken
 * with GetItemId and checked with CheckItemExists first, and any failure is passed to
 * HandleException.
 */
using System;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class HideField : CommandBase, ICommand
    {
        const int expectedArgCount = 1;

        public HideField(string args, CustomizeEvent pVal)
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

                GetItem(itemId).Visible = false;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
