/*
 * Command that takes a SAP form and a row number, with an Execute entry point.
 */
using SwissAddonFramework.UI.Components;

namespace JalteTix.Logic.EasyFunction
{
    internal interface ICommand
    {
        void SetSAPForm(Form form);

        void SetCurrentRow(int row);

        void Execute();
    }
}
