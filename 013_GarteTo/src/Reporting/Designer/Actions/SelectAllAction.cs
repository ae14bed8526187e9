/*
 * Replaces the designer's selection with every control on the current page, including controls
 * nested inside containers at any depth.
 */
using System;
using System.Collections.Generic;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer.Actions
{
    internal class SelectAllAction : ReportAction
    {
        ReportDesigner designer;
        public SelectAllAction(ReportDesigner designer)
        {
            this.Name = "SelectAll";
            this.Execute += this.Action_Execute;
            this.designer = designer;
        }

        public override bool IsLegalControl(ReportControl rc)
        {
            return true;
        }
   
        /// <summary>
        /// Recurses into a container before adding it, so a container's children appear in the list
        /// ahead of the container itself.
        /// </summary>
        private void Select(List<ReportControl> allElements, ReportControlCollection controls)
        {
            foreach (ReportControl rc in controls)
            {
                IContainerControl cnt = rc as IContainerControl;
                if( cnt != null)
                    Select(allElements, cnt.Controls);
                allElements.Add(rc);
            }
        }

        public override void Action_Execute(object sender, EventArgs e)
        {
            ReportControl main = designer.Selection.Main;
            // Clearing first leaves only the page's controls in the selection, with nothing kept
            // from before.
            designer.Selection.Clear();
            List<ReportControl> list = new List<ReportControl>();
            // Only the page at designer.PageNumber is walked; other pages are not selected.
            Select(list, designer.Document.Pages[designer.PageNumber].Controls);
            designer.Selection.AddRange(list.ToArray());
        }

        public override void Localize()
        {

        }
    }
}
