/*
 * Command that opens a form by key. It checks the argument count against expectedArgCount and
 * resolves placeholders in both arguments. It then passes the first argument as the document type
 * and the second as the number to Form.OpenFormByKey, and hands any exception to HandleException.
 */
using JalteTix.Data;
using JalteTix.Logic.EasyFunction;
using JalteTix.Logic.EasyFunction.Commands;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;

namespace JalteTix.Logic.EasyFunction.Commands
{

    class OpenDocument : CommandBase, ICommand
    {
        private const int expectedArgCount = 2;

       
        /// <summary>
        /// precondition: array of the ocmmand args has the length of <code>expectedArgCount</code>
        /// </summary>
        /// <example>cmd::doc_type,doc_number</example>
        public OpenDocument(string args, CustomizeEvent pVal) : base(args, pVal, expectedArgCount) { }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                // Placeholders are resolved in place through ref, so Args holds the resolved
                // values afterwards.
                ResolvePlaceHolders(ref Args[0]);
                ResolvePlaceHolders(ref Args[1]);
   
                Form.OpenFormByKey(Args[0], Args[1]);

            }
            catch (System.Exception ex)
            {
                HandleException(ex);
            }

        }
    }
}
