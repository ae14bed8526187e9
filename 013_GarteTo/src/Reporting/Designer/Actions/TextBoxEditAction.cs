#region Using directives
using System;
using System.Text;
using GarteTo.Reporting.Designer.Services;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.DOM;
using GarteTo.Framework.Windows.Forms;
using GarteTo.Framework.Localization;
#endregion

namespace GarteTo.Reporting.Designer.Actions
{
	/// <summary>
	/// Action to edit the text of a textbox or advancedtext object
	/// </summary>
	internal class TextBoxEditAction : ShowDialogAction
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="TextBoxEditAction"/> class
		/// </summary>
		/// <param name="dialogService">a delegate to method to call the designer</param>
		/// <param name="designer">the designer</param>
		/// <param name="assignService">the service used to assign changes</param>
		public TextBoxEditAction(ReportDesigner designer, DialogService dialogService, PropertyAssignerService assignService)
		{
			this.dialogService = dialogService;
			this.assignerService = assignService;
            this.designer = designer;
			this.Name = "EditTextBox";
            base.Text = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditTextboxText", "Edit");
            base.ToolTip = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditTextboxToolTip", "Edit Text");
            // Only exact TextBox instances qualify, because IsLegalControl compares runtime types
            // with ==, so subclasses are not accepted.
            this.allowedTypes = new Type[]{typeof(GarteTo.Reporting.DOM.TextBox)};
			// Both the dialog property and the control property are strings, so the value passes
			// through unchanged in both directions.
			this.newValueMethod = new ReportDesigner.GetNewValueMethod(this.NewValueMethod);
			this.oldValueMethod = new ReportDesigner.GetOldValueMethod(this.OldValueMethod);
			this.dialogPropertyName = "ResultText";
			this.dialogPropertyType = typeof(string);
			this.controlPropertyName = "Text";
			this.controlPropertyType = typeof(string);
			this.CreateFormDelegate = new ShowDialogAction.CreateFromDelegate(CreateForm);
		}

		/// <summary>
		/// A new editor form is built each time the delegate is invoked.
		/// </summary>
		private IFormBase CreateForm()
		{
			return new TextEditorForm();
		}
		private object OldValueMethod(object oldValue)
		{
			return oldValue;
		}
		private object NewValueMethod(object oldValue, object newValue)
		{
			return newValue;
		}

		/// <summary>
		/// See <see cref="ReportAction.IsLegalControl" />
		/// </summary>
		public override bool IsLegalControl(GarteTo.Reporting.DOM.ReportControl rc)
		{
			// rc must not be null, since GetType is called on it for every allowed type.
			foreach (Type tp in this.allowedTypes)
				if (rc.GetType() == tp)
					return true;
			return false;
		}

		/// <summary>
		/// see <see cref="ReportAction.Localize" />
		/// </summary>
		public override void Localize()
		{
			base.Text = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditTextboxText", "Edit");
			base.ToolTip = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditTextboxToolTip", "Edit Text");
		}
	}
}
