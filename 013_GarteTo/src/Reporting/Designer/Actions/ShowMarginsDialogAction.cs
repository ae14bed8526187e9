/*
 * Variant of ShowDialogAction. Its Execute first pushes the designer document's MetricUnit into
 * the dialog, then shows the dialog exactly as the base class does.
 */
namespace GarteTo.Reporting.Designer.Actions {
    using GarteTo.Framework;
    using GarteTo.Framework.Windows.Forms;
    using GarteTo.Reporting.DOM;
    using GarteTo.Reporting.Designer.Services;
    using System;
    using System.ComponentModel;

    internal class ShowMarginsDialogAction : ShowDialogAction {

        // Methods

        public ShowMarginsDialogAction(Type[] allowedTypes, DialogService dialogService, PropertyAssignerService assignerService, object dialog, ReportDesigner.GetNewValueMethod method, ReportDesigner.GetOldValueMethod oldValueMethod, string dialogPropertyName, string controlPropertyName, Type dialogPropertyType, Type controlPropertyType, ReportDesigner designer) : base(allowedTypes, dialogService, assignerService, dialog, method, oldValueMethod, dialogPropertyName, controlPropertyName, dialogPropertyType, controlPropertyType, designer) { }

        // Overrides

        public override void Action_Execute(object sender, EventArgs e) {
            // Asks the assigner service to set a property named Unit of type Unit, passing the
            // document's MetricUnit and the dialog. The delegate settles old against new by
            // returning the new value. This runs before ShowDialogWindow so the dialog already
            // holds the unit when it opens.
            assignerService.SetPropertyValue("Unit", typeof(GarteTo.Framework.Drawing.Unit),
                delegate(object oldO, object newO) {
                    return newO;
                }, designer, designer.Document.MetricUnit, dialog);
            dialogService.ShowDialogWindow(assignerService, dialog, newValueMethod, oldValueMethod, dialogPropertyName, controlPropertyName, dialogPropertyType, controlPropertyType, designer);
        }
    }
}
