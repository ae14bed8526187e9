/*
 * Copies a value from an item on the previously active form into an item on the currently active
 * form; FormTracker supplies both forms. When both items are matrices, the source cell's data is
 * read at CurrentRow and written to the target matrix at that row, capped at the target's row
 * count. In every other case, Args[1] has its placeholders resolved against the previous form and
 * the resolved text is written to the target.
 */
using System;
using System.Linq;
using SwissAddonFramework.UI.Components;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class CopyPaste : CommandBase, ICommand
    {
        const int expectedArgCount = 2;

        public CopyPaste(string args, CustomizeEvent pVal)
            : base(args, pVal, expectedArgCount)
        {
        }

        public override void Execute()
        {
            try
            {
                ValidateArgCount();
                CheckFormIsValid();

                FormTracker formTracker = FormTracker.GetInstance();

                // The order is reversed here: the source comes from the second argument and the
                // target from the first, which matches the target-first order of SetData.
                string itemId = GetItemId(Args[1]);  
                string itemIdPaste = GetItemId(Args[0]);

                Item itemCopy = GetItem(formTracker.PreviousActiveForm, itemId);
                Item itemPaste = GetItem(formTracker.CurrentActiveForm, itemIdPaste);

                if (itemCopy == null)
                {   
                    throw new EasyFunctionException(string.Format("Invalid item: {0}", itemId));
                }
                if (itemPaste == null)
                {
                    throw new EasyFunctionException(string.Format("Invalid item: {0}", itemIdPaste));
                }

                // check if copy/paste for matrix is specified
                if (itemCopy.Type == Item.ItemType.MATRIX && itemPaste.Type == Item.ItemType.MATRIX)
                {
                    Matrix matrixCopy = Matrix.GetFromUID(formTracker.PreviousActiveForm, itemId);
                    Matrix matrixPaste = Matrix.GetFromUID(formTracker.CurrentActiveForm, itemIdPaste);
                    string data = FormDataHelper.GetFormData(formTracker.PreviousActiveForm, CurrentRow, Args[1]);
                    int row = CurrentRow;
                    // For example, with CurrentRow 7 and a target matrix of 5 rows, the data is
                    // written to row 5.
                    if (row > matrixPaste.Rows.Count)
                    {
                        row = matrixPaste.Rows.Count;
                    }
                    FormDataHelper.SetFormData(formTracker.CurrentActiveForm, row, Args[0], data);
                }
                else
                {
                    ResolvePlaceHolders(ref Args[1], formTracker.PreviousActiveForm);
                    FormDataHelper.SetFormData(formTracker.CurrentActiveForm, CurrentRow, Args[0], Args[1]);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Looks for the item on the form first and then on its UDFForm. It returns null when
        /// neither holds the item, and Execute turns that null into an "Invalid item" error.
        /// </summary>
        private Item GetItem(SwissAddonFramework.UI.Components.Form form, string itemId)
        {
            Item item = null;

            if (form.ContainsItem(itemId))
	        {
		        item = Item.GetFromUID(form, itemId);
	        }
            else if (form.UDFForm != null && form.UDFForm.ContainsItem(itemId))
            {   
                item = Item.GetFromUID(form.UDFForm, itemId);
            }

            return item;
        }
    }
}
