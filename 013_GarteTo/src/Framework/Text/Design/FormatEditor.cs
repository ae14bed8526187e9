/*
 * Property-grid editor for TextFormat values. It shows FormatEditorForm as a modal dialog through
 * the designer's editor service and returns the edited format only when the dialog is accepted.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;

namespace GarteTo.Framework.Text.Design
{
    class FormatEditor : UITypeEditor
    {
        /// <summary>
        /// Holds the editor service taken from the provider on the latest EditValue call.
        /// </summary>
        private  IWindowsFormsEditorService edSvc = null;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            TextFormat format = (TextFormat)value;

            // Without a context instance, a provider or the editor service, no dialog is shown and
            // the incoming value is returned unchanged.
            if ((context != null) && (context.Instance != null) && (provider != null))
            {
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                if (edSvc != null)
                {
                    using (FormatEditorForm form = new FormatEditorForm())
                    {
                        form.TextFormat = format;

                        // Only OK replaces the value; a cancelled dialog returns the original
                        // format.
                        if (edSvc.ShowDialog(form) == DialogResult.OK)
                        {
                            format = form.TextFormat;
                        }
                    }
                }
            }

            return format;
        }


        /// <summary>
        /// Modal makes the property grid show an ellipsis button that opens the dialog; without a
        /// context instance the base class decides.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }

            return base.GetEditStyle(context);
        }
    }
}
