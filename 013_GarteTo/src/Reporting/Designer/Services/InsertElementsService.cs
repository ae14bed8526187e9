/*
 * Pastes clipboard contents onto a new page appended to the designer's document. Adding the page,
 * switching the page number and the pasted items are recorded as one composite undo command. When
 * nothing is pasted, that command is registered and undone at once, which removes the empty page.
 */
using System.Collections.Generic;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer.Services
{
    class InsertElementsService
    {
        public void InsertElementsIntoNewPage(ReportDesigner designer)
        {
            List<Command> commandsToPaste = new List<Command>();

            ReportControlCollection originalElements = new ReportControlCollection();

            Page newPage = new Page();
            // Named from the page count before adding, so a document with 3 pages gets "page3".
            newPage.Name = "page" + designer.Document.Pages.Count;
            designer.Document.Pages.Add(newPage);
            commandsToPaste.Add(new AddCommand(newPage, designer.Document.Pages, designer.Document.Pages.Count - 1));
            commandsToPaste.Add(new ChangePropertyCommand(designer, "PageNumber",
                                                          designer.Document.Pages.Count - 1,
                                                          designer.PageNumber));
            
            //Вставляем содержимое clipboard
            int commandsCount = commandsToPaste.Count;
            designer.PasteFromClipboard(newPage, -1, commandsToPaste);

            // Counts only the commands added by the paste; zero means the clipboard gave nothing
            // to insert.
            commandsCount = commandsToPaste.Count - commandsCount;
            if (commandsCount > 0)
            {
                designer.PageNumber = designer.Document.Pages.Count - 1;
                designer.AddCompositeCommand(commandsToPaste);
                designer.LayoutBands();
                designer.UpdateView();
            }
            else
            {
                designer.AddCompositeCommand(commandsToPaste);
                // Undoing the just-added composite removes the new page and restores the previous
                // page number.
                designer.Undo();
                commandsToPaste.Clear();
            }
        }
    }
}
