/*
 * Lets a property grid edit SQL text in a modal dialog. GetEditStyle reports Modal when there is
 * an instance to edit, and EditValue opens SqlTextEditorForm through the Windows Forms editor
 * service.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GarteTo.Reporting.Designer;

namespace GarteTo.Reporting.Data.Design
{
	internal class SqlTextEditor : UITypeEditor
	{
		private IWindowsFormsEditorService edSvc = null; 

		public override object EditValue(ITypeDescriptorContext context, 
			IServiceProvider provider, object value)
		{
			// With no context, instance or provider there is nothing to edit against, so the
			// incoming value is returned unchanged.
			if (context == null || context.Instance == null || provider == null)
				return value;

			this.edSvc = (IWindowsFormsEditorService)provider.GetService
				(typeof(IWindowsFormsEditorService));

			IReportDesignerService reportDesignerService = 
				(IReportDesignerService)provider.GetService(typeof(IReportDesignerService));

			if (edSvc != null)
			{
				using (SqlTextEditorForm sqlTextEditor = new SqlTextEditorForm())
				{
					// A value that is not a string makes this cast throw; null passes through as
					// empty text.
					sqlTextEditor.SqlText = (string)value;
					
					// Only OK replaces the value, so Cancel or closing the dialog keeps the
					// original text.
					if (edSvc.ShowDialog(sqlTextEditor) == DialogResult.OK)
					{
						value = sqlTextEditor.SqlText;
					}
				}
			}

			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;
			
			return base.GetEditStyle (context);
		}
	}
}
