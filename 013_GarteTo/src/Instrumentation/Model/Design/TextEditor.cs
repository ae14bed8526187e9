/*
 * Property-grid editor for strings that opens a modal form with a text box through the Windows
 * Forms editor service. It returns the edited text only when the dialog closes with OK.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System;

namespace GarteTo.Instrumentation.Model.Design
{
	internal class TextEditor : UITypeEditor
	{
		IWindowsFormsEditorService edSvc = null;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) 
		{
			if(context != null && context.Instance != null && provider != null) 
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if(edSvc != null) 
				{
					string text = (string) value;
						using (TextEditorForm editor = new TextEditorForm()) 
						{
							editor.textBox.Text = text;
							if (edSvc.ShowDialog(editor) == DialogResult.OK) 
							{
								text = editor.textBox.Text;
							}
						}
					return text;
					}
				}
			// Without a context, an instance, a provider or the editor service, the value comes
			// back unchanged.
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			if(context != null && context.Instance != null) 
			{
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}
	}
}
