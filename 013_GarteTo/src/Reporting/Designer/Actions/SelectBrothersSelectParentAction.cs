/*
 * Implements a designer action that widens the selection up the control tree on repeated calls,
 * starting from the current main selection. Each call climbs from the main control by pressCounter
 * / 2 + 1 parent levels, stopping early at a Page. Even counts then select every descendant of
 * that ancestor. Odd counts select the ancestor plus its descendants, unless it is a Page. The
 * counter grows on every call and returns to zero only through ResetPressCounter.
 */
using System;

using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer.Actions
{
    /// <summary>
    /// Призван выделить все дочерние контролы для выделенного, при повторном нажатии
    /// выделить все достоящие элементы соответствующими компонувке контролами, при 
    /// третьем нажатии выделить родительский контрол, по отношению к выделенному
    /// если родительский контрол существет, далее цикл повторяется
    /// при отмене обнуляется счетчик нажатий
    /// </summary>
    internal class SelectBrothersSelectParentAction : ReportAction
    {
        private ReportDesigner designer;
        private int pressCounter;
        /// <summary>
        /// Scratch list rebuilt on every execution; the recursive helpers append to it, and its
        /// contents become the new designer selection.
        /// </summary>
        private System.Collections.Generic.List<ReportControl> selectedControls;

        public void ResetPressCounter()
        {
            pressCounter = 0;
        }

        public SelectBrothersSelectParentAction(ReportDesigner designer)
        {
            Name = "SelectBrothersSelectParent";
            Execute += Action_Execute;
            this.designer = designer;
            pressCounter = 0;
            selectedControls = new System.Collections.Generic.List<ReportControl>();
        }

        public override bool IsLegalControl(ReportControl rc)
        {
            return true;
        }

        /// <summary>
        /// Adds every descendant of the container depth-first, recursing into nested containers;
        /// the container itself is not added.
        /// </summary>
        private void SelectChilds(IContainerControl ContainterRC)
        {
            foreach (ReportControl rc in ContainterRC.Controls)
            {
                selectedControls.Add(rc);
                var irc = rc as IContainerControl;
                if (irc != null)
                {
                    SelectChilds(irc);
                }
            }
        }

        private void SelectNodeAndChilds(ReportControl rc)
        {
            selectedControls.Add(rc);
            var irc = rc as IContainerControl;
            if (irc != null)
            {
                SelectChilds(irc);
            }
        }

        public override void Action_Execute(object sender, EventArgs e)
        {
            var main = designer.Selection.Main;
            selectedControls.Clear();
            designer.Selection.Clear();

            // Counter 0 climbs one level and selects that parent's descendants. Counter 1 climbs
            // the same single level and adds the parent too. Counter 2 climbs two levels, and so
            // on.
            if ((pressCounter % 2) == 0)
            {//выбираем детей
                int parentLevel = 0;
                var parent = main;

                while ((!(parent is Page)) && ((parentLevel) != ((pressCounter / 2) + 1)))
                {
                    parent = parent.Parent as ReportControl;
                    parentLevel++;
                }

                SelectChilds(parent as IContainerControl);
            }
            else
            {//выбираем детей родителей
                int parentLevel = 0;
                var parent = main;

                while ((!(parent is Page)) && ((parentLevel) != ((pressCounter / 2) + 1)))
                {
                    parent = parent.Parent as ReportControl;
                    parentLevel++;
                }

                // A Page is never added itself; at the top only its contents are selected.
                if (!(parent is Page))
                {
                    SelectNodeAndChilds(parent);
                }
                else
                {
                    SelectChilds(parent as IContainerControl);
                }
            }

            pressCounter++;
            designer.Selection.AddRange(selectedControls.ToArray());
            // Main is saved before the selection is cleared and restored afterwards, so the next
            // call climbs from the same control.
            designer.Selection.Main = main;
        }


        public override void Localize()
        {
        }
    }
}
