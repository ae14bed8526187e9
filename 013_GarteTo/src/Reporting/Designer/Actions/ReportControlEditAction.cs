/*
 * Gives the designer one generic "Edit" action that forwards to whichever of eight specific edit
 * actions (text box, advanced text, picture, barcode, rich text, chart, pivot table, instrument)
 * is currently enabled. IsLegalControl and Action_Execute check the same names in the same order.
 * So whenever the action is legal, executing it runs exactly one specific action: the first
 * enabled one.
 */
using System;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.DOM;


namespace GarteTo.Reporting.Designer.Actions
{
	/// <summary>
	/// Represents the action that can be used to edit selected report component.
	/// </summary>
	internal class ReportControlEditAction :
        ReportAction
	{
        private ReportDesigner designer;

		/// <summary>
		/// Initializes a new instance of the <see cref="ReportControlEditAction"/> class.
		/// </summary>
		/// <param name="designer">The report designer.</param>
		public ReportControlEditAction(ReportDesigner designer)
		{
			this.designer = designer;
			
            // Subscribing here means that triggering the action runs the dispatch in
            // Action_Execute.
            Execute += Action_Execute;
		    Name = "ReportControlEdit";
		}

		/// <summary>
		/// Returns a value indicating whether the action is enabled.
		/// </summary>
		public override bool IsLegalControl(ReportControl rc)
		{
			// The rc argument is not consulted. The answer is true as soon as any one of the eight
			// specific edit actions is enabled, and false only when none is.
			if (designer.ActionByItem["EditTextBox"].Enabled)
			{
				return true;
			}

            if (designer.ActionByItem["EditAdvancedText"].Enabled)
            {
                return true;
            }

			if (designer.ActionByItem["EditPicture"].Enabled)
			{
				return true;
			}

			if (designer.ActionByItem["EditBarcode"].Enabled)
			{
				return true;
			}

			if (designer.ActionByItem["EditRichText"].Enabled)
			{
				return true;
			}

			if (designer.ActionByItem["EditChart"].Enabled)
			{
				return true;
			}

            if (designer.ActionByItem["EditPivotTable"].Enabled)
            {
                return true;
            }

            if (designer.ActionByItem["EditInstrument"].Enabled)
            {
                return true;
            }

			return false;
		}

		public override void Action_Execute(object sender, EventArgs e)
		{
			// Order decides the winner when several are enabled, because each branch returns after
			// executing; for example, with both EditPicture and EditChart enabled, only
			// EditPicture runs.
			if (designer.ActionByItem["EditTextBox"].Enabled)
			{
				designer.ActionByItem["EditTextBox"].ExecuteAction();
                return;
			}

            if (designer.ActionByItem["EditAdvancedText"].Enabled)
            {
                designer.ActionByItem["EditAdvancedText"].ExecuteAction();
                return;
            }

			if (designer.ActionByItem["EditPicture"].Enabled)
			{
				designer.ActionByItem["EditPicture"].ExecuteAction();
                return;
			}

			if (designer.ActionByItem["EditBarcode"].Enabled)
			{
				designer.ActionByItem["EditBarcode"].ExecuteAction();
                return;
			}

			if (designer.ActionByItem["EditRichText"].Enabled)
			{
				designer.ActionByItem["EditRichText"].ExecuteAction();
                return;
			}

			if (designer.ActionByItem["EditChart"].Enabled)
			{
				designer.ActionByItem["EditChart"].ExecuteAction();
                return;
			}

            if (designer.ActionByItem["EditPivotTable"].Enabled)
            {
                designer.ActionByItem["EditPivotTable"].ExecuteAction();
                return;
            }

            // The last check needs no return because nothing follows it, and when no action is
            // enabled nothing runs.
            if (designer.ActionByItem["EditInstrument"].Enabled)
            {
                designer.ActionByItem["EditInstrument"].ExecuteAction();
            }
		}

		/// <summary>
		/// Localizes the action text and tool tip.
		/// </summary>
		public override void Localize()
		{
			// Both texts come from the current language, with "Edit" as the fallback.
			Text = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditText", "Edit");
			ToolTip = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditToolTip", "Edit");
		}
	}
}
