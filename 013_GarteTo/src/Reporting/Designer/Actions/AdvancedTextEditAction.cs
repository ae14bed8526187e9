/*
 * A designer action that opens a formatted-text editor for AdvancedText controls. The constructor
 * configures the inherited dialog settings: the dialog property FormattedText maps to the control
 * property Text, both values pass through unchanged, and a factory supplies the editor form.
 */
using System;

using GarteTo.Framework.Windows.Forms;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.Designer.Services;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;

namespace GarteTo.Reporting.Designer.Actions
{
	internal class AdvancedTextEditAction : ShowDialogAction
	{
		public AdvancedTextEditAction(ReportDesigner designer, DialogService dialogService, PropertyAssignerService assignService)
		{
			this.dialogService = dialogService;
			assignerService = assignService;
			this.designer = designer;
			Name = "EditAdvancedText";
			Text = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditAdvancedTextText", "Edit");
			ToolTip = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditAdvancedTextTextToolTip", "Edit Text");

			// Only AdvancedText is accepted, and IsLegalControl compares exact types.
			allowedTypes = new Type[] { typeof(AdvancedText) };
			// Both converters pass values through unchanged: NewValueMethod returns the dialog's
			// value and OldValueMethod returns the control's value.
			newValueMethod = NewValueMethod;
			oldValueMethod = OldValueMethod;
			dialogPropertyName = "FormattedText";
			dialogPropertyType = typeof(string);
			controlPropertyName = "Text";
			controlPropertyType = typeof(string);

			// The base receives a factory rather than a form, and each call to CreateForm builds a
			// new editor bound to the designer.
			this.CreateFormDelegate = new CreateFromDelegate(CreateForm);
		}

		private IFormBase CreateForm()
		{
			return new FormattedTextEditorForm(designer);
		}

		private object OldValueMethod(object oldValue)
		{
			return oldValue;
		}

		private object NewValueMethod(object oldValue, object newValue)
		{
			return newValue;
		}

		public override bool IsLegalControl(ReportControl rc)
		{
			foreach (Type type in allowedTypes)
			{
				// An exact type comparison, so a subclass of an allowed type is rejected.
				if (rc.GetType() == type)
				{
					return true;
				}
			}

			return false;
		}

		public override void Localize()
		{
			// Localize reads the EditTextbox resource keys, not the EditAdvancedText keys that the
			// constructor uses; the defaults "Edit" and "Edit Text" are the same in both.
			Text = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditTextboxText", "Edit");
			ToolTip = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditTextboxToolTip", "Edit Text");
		}
	} 
}
