/*
 * Edits a Border property through a modal BorderForm shown by the designer's editor service, and
 * returns the form's result only when the user confirms.
 */
using GarteTo.Framework.Localization;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GarteTo.Framework.Drawing.Design
{
    /// <exclude/>
    /// <summary>
    /// Provides standard user interface to edit Boarder class
    /// </summary>
    internal class BorderEditor : UITypeEditor
    {
        /// <summary>
        /// Returns the value unchanged when the context, instance, provider or editor service is
        /// missing, or when the dialog does not close with OK. On OK it returns form.Border and
        /// calls OnComponentChanged so the designer records the change. The value must be a Border
        /// for the cast, and the form is disposed in both outcomes.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object background = value;

            if ((context != null) && (context.Instance != null) && (provider != null))
            {
                edSvc =
                    (IWindowsFormsEditorService)
                    provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null)
                {
                    BorderForm form = new BorderForm((Border)value);
                    if (edSvc.ShowDialog(form) == DialogResult.OK)
                    {
                        background = form.Border;
                        context.OnComponentChanged();
                    }
                    form.Dispose();
                }
            }
            return background;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if ((context != null) && (context.Instance != null))
            {
                return UITypeEditorEditStyle.Modal;
            }

            return base.GetEditStyle(context);
        }

        private IWindowsFormsEditorService edSvc;
    }
}
