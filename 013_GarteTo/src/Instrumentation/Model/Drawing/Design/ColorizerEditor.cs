using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Instrumentation.Model;

namespace GarteTo.Instrumentation.Model.Drawing.Design
{
	/// <summary>
	/// Editing colorizers in the dialog form.
	/// </summary>
	class ColorizerEditor : UITypeEditor
	{
		private IWindowsFormsEditorService edSvc = null;

		/// <summary>
		/// Edits the specified object's value using the modal editor style.
		/// </summary>
		/// <param name="context">Context, can be null.</param>
		/// <param name="provider">Provider, can be null.</param>
		/// <param name="value">Value, in fact it is always type of Colorizer.</param>
		/// <returns>Returns a new value of object.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a property-grid context and editor service, the value comes back unchanged.
			if (context != null && context.Instance != null && provider != null)
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				if (edSvc != null)
				{
					// A value of any other type throws here, while null passes through to the
					// form.
					Colorizer colorizer = (Colorizer)value;
					using (ColorizerEditorForm form = new ColorizerEditorForm())
					{
						form.Colorizer = colorizer;

						// Cancelling keeps the original colorizer. Only OK returns the form's
						// result.
						if (edSvc.ShowDialog(form) == DialogResult.OK)
						{
							colorizer = form.Colorizer;
						}
					}
					return colorizer;
				}
			}

			return value;
		}

		/// <summary>
		/// Gets the editor style used by the EditValue method.
		/// </summary>
		/// <param name="context">Context, can be null.</param>
		/// <returns>Returns a modal style.</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				// Modal style makes the grid show an ellipsis button that opens the dialog.
				return UITypeEditorEditStyle.Modal;
			}
			
			return base.GetEditStyle(context);
		}
	}
}
