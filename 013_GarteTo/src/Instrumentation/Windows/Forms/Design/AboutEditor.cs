/*
 * Property-grid editor whose button opens the About dialog instead of editing anything. It asks
 * for the modal style whenever there is an instance, and EditValue always hands back null.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

using GarteTo.Framework.Drawing;

namespace GarteTo.Instrumentation.Windows.Forms.Design
{
	internal class AboutEditor : UITypeEditor
	{
		private IWindowsFormsEditorService edSvc = null;

		public AboutEditor()
		{
		}

		public override object EditValue(
			ITypeDescriptorContext context, 
			IServiceProvider provider, 
			object value)
		{
			if ((context != null) && (context.Instance != null) &&
				(provider != null))
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(
					typeof(IWindowsFormsEditorService));

				// The editor service is only checked for presence; the dialog is shown with its
				// own ShowDialog, not through the service.
				if (edSvc != null)
				{
					using (AboutForm dlg = new AboutForm())
					{
						dlg.ShowDialog();                    
					}
				}
			}
			return null;
		}

		public override UITypeEditorEditStyle GetEditStyle(
			ITypeDescriptorContext context)
		{
			if ((context != null) && (context.Instance != null))
			{
				return UITypeEditorEditStyle.Modal;        
			}

			return base.GetEditStyle(context);
		}
	} 
}
