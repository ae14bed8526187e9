/*
 * Shows an about dialog from the property grid for a real instance. GetEditStyle reports Modal in
 * that case so the grid offers a button, and EditValue opens AboutForm only when the host provides
 * IWindowsFormsEditorService.
 */
using System;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace GarteTo.Reporting.Components.Design
{

    internal class AboutEditor : UITypeEditor
    {
        /// <summary>
        /// Used only to check that the host offers the service; the form is shown with its own
        /// ShowDialog.
        /// </summary>
        IWindowsFormsEditorService edSvc;

        public AboutEditor()
            : base()
        {
        }

        #region UITypeEditor Members

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context,
            IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                this.edSvc =
                    (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (this.edSvc != null)
                {
                    using (AboutForm form = new AboutForm())
                    {
                        form.ShowDialog();
                    }
                }
            }
            // Null is returned on every path, whether or not the form was shown.
            return null;
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
            return base.GetEditStyle(context);
        }

        #endregion
            
    }
}
