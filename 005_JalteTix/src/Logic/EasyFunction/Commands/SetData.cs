/*
 * Writes a dictionary value into a form field. Args[1] is placeholder-resolved and used as the key
 * into EasyFunctionDictionary, and the value found there is written by FormDataHelper to the field
 * named in Args[0] at CurrentRow.
 */
using System;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class SetData : CommandBase, ICommand
    {
        const int expectedArgCount = 2;

        public SetData(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                CheckFormIsValid();

                // resolve variables
                ResolvePlaceHolders(ref Args[1]);
                
                // get value
                object val = EasyFunctionDictionary.GetInstance().GetValue(Args[1]);

                FormDataHelper.SetFormData(this.SAPForm, CurrentRow, Args[0], val);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
