/*
 * Rotates each selected report control by a quarter turn, clockwise or counterclockwise as fixed
 * at construction, by reading and rewriting its Angle property through the property assigner
 * service. All changes of one run are gathered into a single composite command that goes to the
 * designer, and the view is redrawn only if something changed.
 */
using System;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.CommandModel;
using System.Windows.Forms;
using GarteTo.Reporting.Designer.Services;


namespace GarteTo.Reporting.Designer.Actions
{
    internal class RotateAction : ReportAction
    {
        ReportDesigner designer;
        PropertyAssignerService assignerService;
        bool isClockwise;
        public RotateAction(ReportDesigner designer, PropertyAssignerService assignerService, bool isClockwise)
        {
            this.designer = designer;
            this.isClockwise = isClockwise;
            if (isClockwise)
            {
                this.Name = "Clockwise";
            }
            else
            {
                this.Name = "CounterClockwise";
            }
            this.assignerService = assignerService;

            this.Execute += Action_Execute;
        }

        public override bool IsLegalControl(ReportControl rc)
        {
            return true;
        }

        /// <summary>
        /// Old-value hook for the assigner service; it hands the value back as it is.
        /// </summary>
        static ReportDesigner.GetOldValueMethod delGetRotateOldValue = delegate(object OldV)
        {
            return OldV;
        };

        /// <summary>
        /// New-value hook that ignores the old value and takes the computed angle.
        /// </summary>
        static ReportDesigner.GetNewValueMethod delGetRotateNewValue = delegate(object oldV, object newV)
        {
            return newV;
        };


        public override void Action_Execute(object sender, EventArgs e)
        {
            CompositeCommand compositeCommand = new CompositeCommand();
            foreach (ReportControl rc in designer.Selection.Selection)
            {
                object oldObj = assignerService.GetPropertyValue("Angle", typeof(int), delGetRotateOldValue, rc);
                // A null result skips the control, so controls without an Angle value are left
                // alone.
                if (oldObj != null)
                {
                    int curAngle = (int)oldObj;
                    // Counterclockwise adds 270 instead of subtracting 90, so an angle in 0..359
                    // stays non-negative before the modulo. For example, 0 counterclockwise
                    // becomes 270, and 270 clockwise becomes 360, which the modulo turns into 0.
                    if (isClockwise)
                        curAngle += 90;
                    else
                        curAngle += 270;
                    curAngle = curAngle % 360;
                    assignerService.SetPropertyValue("Angle", typeof(int), delGetRotateNewValue, designer, curAngle, rc, compositeCommand);
                }
            }

            // An empty command means nothing was rotated, so nothing is recorded and the view is
            // not redrawn.
            if (compositeCommand.Commands.Count != 0)
            {
                designer.AddCommand(compositeCommand);
                designer.UpdateView();
            }
        }

        public override void Localize()
        {
        }
    }
}
