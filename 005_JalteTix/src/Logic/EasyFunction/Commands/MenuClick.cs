/*
 * Activates the menu item whose UID is the single argument. Unlike the field commands it makes no
 * CheckFormIsValid call, and lookup failures go through HandleException.
 */
using System;
using SwissAddonFramework.UI.Components;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class MenuClick : CommandBase, ICommand
    {
        const int expectedArgCount = 1;

        public MenuClick(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                MenuItem.GetFromUID(Args[0]).Activate();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
