/*
 * Stores a value in the shared EasyFunctionDictionary singleton. Args[0] is the key and Args[1]
 * the value, and placeholders are resolved in both first, so later commands such as SetData and
 * ViewData can read the value back by that key.
 */
using System;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class GetData : CommandBase, ICommand
    {
        const int expectedArgCount = 2;

        public GetData(string args, CustomizeEvent pVal)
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
                ResolvePlaceHolders(ref Args[0]);
                ResolvePlaceHolders(ref Args[1]);
                
                EasyFunctionDictionary.GetInstance().SetValue(Args[0], Args[1]);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
