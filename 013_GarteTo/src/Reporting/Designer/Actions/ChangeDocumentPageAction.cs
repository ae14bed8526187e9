/*
 * An action that steps the designer's current page forward or backward through the document's
 * pages, wrapping around at both ends, then moves the view to the start of the page. It accepts
 * any control.
 */
using System;

using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer.Actions
{
	internal class ChangeDocumentPageAction : ReportAction
	{
		bool moveForward;
		ReportDesigner designer;

		public ChangeDocumentPageAction(ReportDesigner designer, bool moveForward)
		{
			Execute += new EventHandler(Action_Execute);
			this.designer = designer;
			this.moveForward = moveForward;
			if (moveForward)
			{
				Name = "NextDocumentPage";
			}
			else
			{
				Name = "PredDocumentPage";
			}
		}

		public override bool IsLegalControl(ReportControl rc)
		{
			return true;
		}

		public override void Action_Execute(object sender, EventArgs e)
		{			
			if (moveForward)
			{
				// With 3 pages, page 2 gives (2 + 1) % 3 = 0, which wraps to the first page; with
				// zero pages the modulo throws DivideByZeroException.
				designer.PageNumber = (designer.PageNumber + 1) % designer.Document.Pages.Count;
			}
			else
			{
				// Adding Count keeps the operand non-negative: page 0 of 3 gives (3 + 0 - 1) % 3 =
				// 2, the last page.
				designer.PageNumber = (designer.Document.Pages.Count + designer.PageNumber - 1) % designer.Document.Pages.Count;
			}
			designer.ViewController.PageHome();

		}

		public override void Localize()
		{
		}
	} 
}
