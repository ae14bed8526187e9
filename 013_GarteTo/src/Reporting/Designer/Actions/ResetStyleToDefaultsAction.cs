/*
 * A designer action that, when executed, passes the designer to ResetService.ResetStyleApply. It
 * is available for any non-null selected control, shows no toolbar text, has no shortcut, and
 * takes localized text.
 */
using System;
using System.Text;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Designer.Services;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer.Actions
{
    class ResetStyleToDefaultsAction : ReportAction
    {
        private ReportDesigner designer;
        private ResetService service;

        public ResetStyleToDefaultsAction(ReportDesigner designer, ResetService service)
        {
            this.designer = designer;
            this.service = service;
            Name = "ResetStyleToDefaults";
            ShowTextInToolBar = false;
            Shortcut = System.Windows.Forms.Shortcut.None;
            // Execute is wired here, and Localize runs last so the text is set once the action is
            // configured.
            Execute += new EventHandler(Action_Execute);
            IsTypeSpecific = false;
            this.designer = designer;
            Localize();
        }
        #region ReportAction impl
        /// <summary>
        /// Any control type qualifies, consistent with IsTypeSpecific being false.
        /// </summary>
        public override bool IsLegalControl(ReportControl rc)
        {
            if (rc != null)
                return true;
            return false;
        }

        public override void Action_Execute(object sender, EventArgs e)
        {
            service.ResetStyleApply(designer);
        }

        public override void Localize()
        {
            // Text and tooltip share the same resource key, with "Use Style Only" as the fallback.
            Text = Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm", "UseStyleOnly", "Use Style Only");
            ToolTip = Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm", "UseStyleOnly", "Use Style Only");
        }
        #endregion
    }
}
