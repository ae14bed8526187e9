/*
 * Base for report designer actions. It adds to the generic Action the flags the designer reads:
 * always enabled, type-specific and group action. It also declares abstract hooks for deciding
 * which report controls an action applies to, running the action, and re-localizing its texts. The
 * full constructor registers the action in the given collection through the base constructor and
 * attaches execute as an Execute handler.
 */
namespace GarteTo.Reporting.Designer.Actions {
    using GarteTo.Framework;
    using GarteTo.Framework.Windows.Forms;
    using GarteTo.Reporting.DOM;
    using GarteTo.Reporting.Designer.Services;
    using GarteTo.Reporting.Windows.Forms;
    using ActionCollection = GarteTo.Reporting.Windows.Forms.ActionCollection;
    using System;
    using System.ComponentModel;

    public abstract class ReportAction : GarteTo.Reporting.Windows.Forms.Action, IReportAction, IDisposable {

        // Fields

        private bool _disposed;
        private bool _alwaysEnabled;
        private bool isTypeSpecific;
        private bool isGroupAction;

        // Methods

        public ReportAction() { }

        public ReportAction(ActionCollection collection, string name, string text, string toolTip, bool showTextInToolBar, bool IsTypeSpecific, EventHandler execute) : base(collection, name, text, toolTip, showTextInToolBar, execute) {
            this.IsTypeSpecific = IsTypeSpecific;
        }

        /// <summary>
        /// DefaultValue(false) matches the field's initial value, so property grids and serializers
        /// treat false as unchanged.
        /// </summary>
        [DefaultValue(false)]
        public bool AlwaysEnabled {
            get {
                return _alwaysEnabled;
            }
            set {
                _alwaysEnabled = value;
            }
        }
        public virtual bool IsTypeSpecific {
            get {
                return isTypeSpecific;
            }
            set {
                isTypeSpecific = value;
            }
        }
        public virtual bool IsGroupAction {
            get {
                return isGroupAction;
            }
            set {
                isGroupAction = value;
            }
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to refresh Checked.
        /// </summary>
        public virtual void UpdateCheckState() {
        }


        // IReportAction

        public abstract bool IsLegalControl(ReportControl rc);
        public abstract void Action_Execute(object sender, EventArgs e);
        public abstract void Localize();


        public void Dispose() {
            this.Dispose(true);
        }

        /// <summary>
        /// Only marks the instance disposed. Overrides release their own resources and then call
        /// this.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!this._disposed) {
                this._disposed = true;
            }
        }
    }
}
