/*
 * Provides a drop-down property-grid editor for Stroke values. It hosts a StrokeEditorControl
 * inside a FormControl panel and returns the edited stroke when the panel closes without being
 * cancelled.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing;
using GarteTo.Framework.Windows.Forms;
using System.Windows.Forms.Design;


namespace GarteTo.Framework.Drawing.Design
{
	internal class StrokeEditor : UITypeEditor
	{
		/// <summary>
		/// Kept in a field so that the panel's Closed handler can close the drop-down.
		/// </summary>
		private IWindowsFormsEditorService edSvc;

		#region UITypeEditor Members

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The incoming value is returned unchanged unless the panel closes without being
			// cancelled.
			object result = value;
			Stroke Stroke = value as Stroke;

			if (context != null && context.Instance != null && provider != null)
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null)
				{
					using (StrokeEditorControl StrokeEditorControl = new StrokeEditorControl(Stroke))
					{
						using (FormControl panel = new FormControl(StrokeEditorControl))
						{
							panel.BackColor = Color.FromKnownColor(KnownColor.Control);
							panel.ShowCloseButton = false;
							panel.Closed += delegate(object sender, FormControl.CloseEventArgs e)
							{
								if (!e.Cancel)
								{
									result = ((StrokeEditorControl)((FormControl)sender).Control).Stroke;
								}
								edSvc.CloseDropDown();
							};
							// DropDownControl returns only after CloseDropDown is called, so the
							// Closed handler has already set result before the using blocks
							// dispose the panel and the editor control.
							edSvc.DropDownControl(panel);
						}
					}
				}
			}

			return result;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.DropDown;
			}
			// Without an instance to edit, the base UITypeEditor style is used.
			return base.GetEditStyle(context);
		}

		#endregion
	}
}
