/*
 * Designer action bound to one fixed text-alignment direction. Executing it passes the designer,
 * that direction and the property assigner to TextAlignService.ApplyAlign.
 */
using System;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Windows.Forms;
using GarteTo.Reporting.Designer.Services;
using GarteTo.Framework;

namespace GarteTo.Reporting.Designer.Actions
{
    internal class TextAlignAction : ReportAction
    {

        private ReportDesigner designer;
        private PropertyAssignerService assignerService;
        private TextAlignService service;
        private TextAlignService.Direction direction;
        public TextAlignAction(ReportDesigner designer,
            TextAlignService.Direction direction,
            PropertyAssignerService assignerService,
            TextAlignService service)
        {
            this.designer = designer;
            // The name combines "TextAlign" with the enum member's name, so each direction
            // produces a distinct action name.
            this.Name = "TextAlign" + direction.ToString();
            this.Execute += new EventHandler(Action_Execute);
            this.assignerService = assignerService;
            this.service = service;
            this.direction = direction;
        }


        public override bool IsLegalControl(GarteTo.Reporting.DOM.ReportControl rc)
        {
            // Every report control is accepted; this action applies no filtering of its own.
            return true;
        }

        public override void Action_Execute(object sender, EventArgs e)
        {
            service.ApplyAlign(designer, direction, assignerService);
        }

        #region Members of IObjectLocalizable

        public override void Localize()
        {
            // This action has nothing to localize, so the method does nothing.
            return;
        }

        #endregion
    }
}
