/*
 * Clicks the form item named by the single argument. Matrix and grid items are clicked on one
 * cell, which is found from the column id in the same argument and the row from GetSelectedRow.
 * Every other item type gets a regular click on the item itself. All failures go through
 * HandleException.
 */
using System;
using SwissAddonFramework.UI.Components;

namespace JalteTix.Logic.EasyFunction.Commands
{
    class Click : CommandBase, ICommand
    {
        const int expectedArgCount = 1;

        public Click(string args, CustomizeEvent pVal)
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
                Item item = GetItem(itemId);

                // For tables the one argument names both item and column. GetItemId and
                // GetColumnId each take their own part of Args[0].
                switch (item.Type)
                {
                    case Item.ItemType.MATRIX:
                        Matrix matrix = (Matrix)item;
                        string columnId = GetColumnId(Args[0]);
                        CheckColumnExists(matrix, columnId);
                        int selectedRow = GetSelectedRow(matrix);
                        // A negative selected row skips the click and ends the command without
                        // raising an error.
                        if (selectedRow >= 0)
                        {
                            matrix.Columns[columnId].Cells[selectedRow]
                                                    .Click(MatrixColumn.ClickTypes.Regular, MatrixColumn.Modifier.None);
                        }  

                        break;

                    case Item.ItemType.Grid:
                        Grid grid = (Grid)item;
                        columnId = GetColumnId(Args[0]);
                        CheckColumnExists(grid, columnId);
                        selectedRow = GetSelectedRow(grid);
                        if (selectedRow >= 0)
                        {
                            grid.Columns[columnId].Cells[selectedRow].Click();
                        }
                        break;
                    default:
                        item.Click(Item.ClickType.Regular);
                        break;
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
