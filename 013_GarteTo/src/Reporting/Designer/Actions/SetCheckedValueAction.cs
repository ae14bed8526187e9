/*
 * Provides a toggle action for one boolean property of the selected report controls. The
 * constructor names the action after the property and builds localized menu text. UpdateCheckState
 * reads the property from the main selected control into Checked, and running the action writes
 * the opposite of Checked to the selection through the property assigner service. IsLegalControl
 * limits the action to the listed control types, or allows every control when the list is empty.
 */
using System;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Designer.Services;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer.Actions
{
	internal class SetCheckedValueAction : ReportAction
	{

		#region Private elements and event handlers

	
        private Type[] allowedTypes;
        PropertyAssignerService service;
        ReportDesigner designer;
        string controlPropertyName;
		#endregion

		#region Constructors

        /// <inheritdoc/>
        public SetCheckedValueAction(PropertyAssignerService service, Type[] allowedTypes, string controlPropertyName, ReportDesigner designer)
		{
			this.allowedTypes = allowedTypes;
            this.controlPropertyName = controlPropertyName;
            // The name is the property name plus a fixed suffix, so each property gets its own
            // action name.
            Name = controlPropertyName + "Check";
            string localizedDisplayPropertyName = Language.CurrentLanguage.GetString("Common.Properties", controlPropertyName, controlPropertyName);
			Text = string.Format(Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "CheckText", "{0}"), localizedDisplayPropertyName);
			ToolTip = string.Format(Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "CheckToolTip", "Check/Uncheck {0}", localizedDisplayPropertyName));
            this.service = service;
            this.designer = designer;
            Execute += Action_Execute;
		}
		#endregion

		#region Internal methods

		/// <inheritdoc/>
        public override bool IsLegalControl(ReportControl rc)
		{
			// An empty type list means no restriction; otherwise the control's exact runtime type
			// must be listed, so derived types do not match.
			if (allowedTypes.Length == 0)
				return true;
			foreach (Type t in allowedTypes)
				if(t == rc.GetType())
					return true;
			return false;
		}

		/// <inheritdoc/>
		public override void Action_Execute(object sender, EventArgs e)
		{
            // Writes !Checked, so the new value is right only if UpdateCheckState has run for the
            // current selection; the delegate ignores the old value and returns the new one.
            service.SetSelectionPropertyValue(controlPropertyName, typeof(bool), delegate(object OldValue, object NewValue) { return NewValue; }, designer, !Checked);	
        }

		/// <inheritdoc/>
		public override void UpdateCheckState()
		{
            // With no main selected control, Checked keeps its previous state.
            if (designer.Selection.Main != null)
                Checked = (bool)service.GetPropertyValue(controlPropertyName, typeof(bool), delegate(object oldValue) { return oldValue; }, designer.Selection.Main);
        }

        /// <inheritdoc/>
        public override void Localize()
        {
            string localizedDisplayPropertyName = Language.CurrentLanguage.GetString("Common.Properties", controlPropertyName, controlPropertyName);
            Text = string.Format(Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "CheckText", "{0}"), localizedDisplayPropertyName);
            ToolTip = string.Format(Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "CheckToolTip", "Check/Uncheck {0}", localizedDisplayPropertyName));
        }

		#endregion
	}
}
