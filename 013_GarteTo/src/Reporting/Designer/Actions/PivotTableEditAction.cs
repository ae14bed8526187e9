/*
 * Opens a layout editor for the selected PivotTable and writes the result back into the table's
 * Layout property. The constructor configures the ShowDialogAction base: the control's Layout, a
 * DataCubeLayout, maps to the dialog's string property DataCubeSettings. OldValueMethod serializes
 * the current layout into that string before editing, and NewValueMethod deserializes the edited
 * string back into a DataCubeLayout. CreateForm builds the dialog from the selected table's nested
 * fields and a navigator over its data source.
 */
#region Using directives
using System;
using System.Text;
using GarteTo.Reporting.Designer.Services;
using GarteTo.Reporting.DOM.Olap;
using GarteTo.Framework.Windows.Forms;
using System.IO;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.Data.Olap;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.DOM.Olap.Design;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.Data;
#endregion

namespace GarteTo.Reporting.Designer.Actions
{
	/// <summary>
	/// Action to edit PivotTable settings 
	/// </summary>
	internal class PivotTableEditAction : ShowDialogAction
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PivotTableEditAction"/> class
		/// </summary>
		/// <param name="dialogService">Method to call the designers</param>
		/// <param name="designer">the designer</param>
		/// <param name="assignService">the service used to assign changes</param>
		public PivotTableEditAction(ReportDesigner designer, DialogService dialogService, PropertyAssignerService assignService)
		{
			// Only the exact PivotTable type qualifies; IsLegalControl compares types with
			// equality.
			this.allowedTypes = new Type[]{typeof(GarteTo.Reporting.DOM.Olap.PivotTable)};
			this.dialogService = dialogService;
			this.assignerService = assignService;
            this.designer = designer;
			this.Name = "EditPivotTable";
			// These two converters bridge the type mismatch between controlPropertyType and
			// dialogPropertyType.
			this.newValueMethod = new ReportDesigner.GetNewValueMethod(this.NewValueMethod);
			this.oldValueMethod = new ReportDesigner.GetOldValueMethod(this.OldValueMethod);
			this.dialogPropertyName = "DataCubeSettings";
			this.controlPropertyName = "Layout";
			this.dialogPropertyType = typeof(string);
			this.controlPropertyType = typeof(DataCubeLayout);
			this.Text = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditPivotTableText", "Edit");
            this.ToolTip = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditPivotTableToolTip", "Edit PivotTable");
			this.CreateFormDelegate = new ShowDialogAction.CreateFromDelegate(CreateForm);
		}

		private object NewValueMethod(object oldValue, object newValue)
		{
			// newValue must be a string; any other value becomes null through the cast, and
			// StringReader then throws.
			DataCubeLayout	newObj = (DataCubeLayout)XSerializationManager.Read(new StringReader(newValue as string));
			return newObj;
		}
		private object OldValueMethod(object OldValue)
		{
			StringBuilder sb = new StringBuilder();
			// Produces the string form that NewValueMethod reads back, so both methods must use
			// the same XSerializationManager format.
			XSerializationManager.Write(OldValue, new StringWriter(sb));
			return sb.ToString();
		}
		private IFormBase CreateForm()
		{
			LayoutEditorForm form = new LayoutEditorForm((IReportDesignerService)this.designer );
			// Relies on the selection's main control being a PivotTable; otherwise pt is null and
			// the next line throws.
			PivotTable pt = this.designer.Selection.Main as PivotTable;
			form.NestedFields = pt.NestedFields;
			// A navigator over no source is the default, so the form always receives one even
			// without a data source manager or data source name.
			DataNavigator dn = DataNavigator.CreateNavigator(null);
			if(this.designer.DataSourceManager != null && !string.IsNullOrEmpty(pt.DataSource))
				dn = DataNavigator.CreateNavigator(this.designer.DataSourceManager.GetDataSource(pt.DataSource));
			form.DataNavigator = dn;
			form.DataSource = pt.DataSource;
			return form;
		}
		/// <summary>
		/// See <see cref="ReportAction.IsLegalControl" />
		/// </summary>
		public override bool IsLegalControl(GarteTo.Reporting.DOM.ReportControl rc)
		{
			foreach (Type tp in this.allowedTypes)
				if (rc.GetType() == tp)
					return true;
			return false;
		}
		/// <summary>
		/// Overriden <see cref="ReportAction.Localize" />
		/// </summary>
		public override void Localize()
		{
			this.Text = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditPivotTableText", "Edit");
            this.ToolTip = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "EditPivotTableToolTip", "Edit PivotTable");
		}
	}
}
