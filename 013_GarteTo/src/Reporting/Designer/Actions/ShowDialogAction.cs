/*
 * A designer action that opens a property dialog for report controls. It stores what the dialog
 * service needs: the dialog object, the property names and types on both sides, the value
 * delegates and the designer. On execution it passes all of these unchanged to
 * DialogService.ShowDialogWindow. IsLegalControl limits the action to controls of the listed exact
 * types. An optional factory delegate can swap in a new dialog object just before execution, and
 * Localize rebuilds the menu text and tooltip for the current language.
 */
namespace GarteTo.Reporting.Designer.Actions {
    using GarteTo.Framework;
    using GarteTo.Framework.Windows.Forms;
    using GarteTo.Reporting.DOM;
    using GarteTo.Reporting.Designer.Services;
    using System;
    using System.ComponentModel;

    internal class ShowDialogAction : ReportAction {

        // Fields

        protected Type[] allowedTypes;
        protected DialogService dialogService;
        protected PropertyAssignerService assignerService;
        protected string dialogPropertyName;
        protected Type dialogPropertyType;
        protected string controlPropertyName;
        protected Type controlPropertyType;
        protected ReportDesigner designer;
        protected object dialog;
        protected ReportDesigner.GetNewValueMethod newValueMethod;
        protected ReportDesigner.GetOldValueMethod oldValueMethod;

        private CreateFromDelegate createFormDelegate;

        // Properties

        public CreateFromDelegate CreateFormDelegate {
            get {
                return createFormDelegate;
            }
            set {
                createFormDelegate = value;
            }
        }

        // Methods

        protected ShowDialogAction() {
            // Removing before adding leaves a single Action_Execute subscription even if one was
            // attached earlier; removing an absent handler does nothing.
            Execute -= new EventHandler(Action_Execute);
            Execute += new EventHandler(Action_Execute);
            // ExecuteAction raises Executing before Execute, so the factory check runs ahead of
            // Action_Execute.
            Executing += new ExecutingEventHandler(ShowDialogAction_Executing);
        }

        public ShowDialogAction(Type[] allowedTypes, DialogService dialogService, PropertyAssignerService assignerService, object dialog, ReportDesigner.GetNewValueMethod newValueMethod, ReportDesigner.GetOldValueMethod oldValueMethod, string dialogPropertyName, string controlPropertyName, Type dialogPropertyType, Type controlPropertyType, ReportDesigner designer) {
            // Same single-subscription pattern as the protected constructor. This constructor does
            // not hook Executing, so CreateFormDelegate has no effect here unless Executing is
            // subscribed elsewhere.
            Execute -= new EventHandler(Action_Execute);
            Execute += new EventHandler(Action_Execute);

            // Example: controlPropertyName Font gives the action name FontDialog.
            this.Name = controlPropertyName + "Dialog";
            // The localized property name fills the {0} of both templates below. With the built-in
            // templates, Font gives the text Font and the tooltip Show Font dialog.
            string tmp = String.Format(GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Common.Properties", controlPropertyName, controlPropertyName));
            this.Text = string.Format(GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "ShowDialogText", "{0}"), tmp);
            this.ToolTip = string.Format(GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "ShowDialogToolTip", "Show {0} dialog"), tmp);
            this.allowedTypes = allowedTypes;
            this.dialogService = dialogService;
            this.assignerService = assignerService;
            this.dialog = dialog;
            this.dialogPropertyName = dialogPropertyName;
            this.controlPropertyName = controlPropertyName;
            this.dialogPropertyType = dialogPropertyType;
            this.controlPropertyType = controlPropertyType;
            this.designer = designer;
            this.newValueMethod = newValueMethod;
            this.oldValueMethod = oldValueMethod;
        }
        /// <summary>
        /// Calls the factory on every execution but keeps the current dialog when the new object
        /// has the same runtime type. A different type, or no dialog yet, replaces it.
        /// </summary>
        private void ShowDialogAction_Executing(object sender, GarteTo.Reporting.Windows.Forms.ExecutingEventArgs e) {
            if (createFormDelegate != null) {
                object o = createFormDelegate();

                if ( dialog == null ||o.GetType() != dialog.GetType())
                dialog = o;
            }
        }

        /// <summary>
        /// Compares exact runtime types, so a subclass of an allowed type is rejected.
        /// </summary>
        public override bool IsLegalControl(ReportControl rc) {
            foreach (Type type in allowedTypes) {
                if (rc.GetType() == type) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ShowMarginsDialogAction overrides this to prepare the dialog before the same call.
        /// </summary>
        public override void Action_Execute(object sender, EventArgs e) {
            dialogService.ShowDialogWindow(assignerService, dialog, newValueMethod, oldValueMethod, dialogPropertyName, controlPropertyName, dialogPropertyType, controlPropertyType, designer);
        }

        // Implicit

        public override void Localize() {
            // Same text building as the constructor. The Text and ToolTip setters refresh bound
            // controls only when the value actually changes.
            string tmp = String.Format(GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Common.Properties", controlPropertyName, controlPropertyName));
            this.Text = string.Format(GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "ShowDialogText", "{0}"), tmp);
            this.ToolTip = string.Format(GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "ShowDialogToolTip", "Show {0} dialog"), tmp);
        }


        /// <summary>
        /// Releases the dialog only when disposing is true and the dialog implements IDisposable,
        /// then lets the base mark the action disposed.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (dialog is IDisposable))
                (dialog as IDisposable).Dispose();
            base.Dispose(disposing);
        }
        // Nested

        public delegate IFormBase CreateFromDelegate();
    }
}
