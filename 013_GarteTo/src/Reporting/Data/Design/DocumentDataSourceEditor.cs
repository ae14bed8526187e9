using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GarteTo.Reporting.Data.Design
{
	/// <summary>
	/// The property-grid editor of a document's data sources: edits copies in the collection
	/// editor form and returns them when the form is confirmed.
	/// </summary>
	public class DocumentDataSourceEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context == null || context.Instance == null || provider == null)
				return value;
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
				return value;
			using (DocumentDataSourceCollectioinEditorForm form = new DocumentDataSourceCollectioinEditorForm())
			{
				form.DataSourceCollection = (DocumentDataSourceCollection)value;
				if (edSvc.ShowDialog(form) == DialogResult.OK)
					return form.DataSourceCollection;
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;
			return base.GetEditStyle(context);
		}
	}
}
