/*
 * Lets a property grid edit a StyleSheet value in a modal StyleSheetEditorForm. GetEditStyle asks
 * for modal editing when a context with an instance exists. EditValue then gets the Windows Forms
 * editor service from the provider and shows the form on the current style sheet. On OK it returns
 * the form's style sheet and notifies the context of the change; in every other case the incoming
 * value comes back unchanged.
 */
using System;
using GarteTo.Framework.Localization;
using GarteTo.Framework;
using GarteTo.Reporting.DOM;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Design;

namespace GarteTo.Reporting.DOM.Design
{
    internal class StyleSheetEditor : UITypeEditor
    {
        IWindowsFormsEditorService edSvc = null;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if ((context != null) && (context.Instance != null) && (provider != null))
            {
                // Without this service no dialog can be shown, so the original value falls through
                // to the final return.
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null)
                {
                    using (StyleSheetEditorForm form = new StyleSheetEditorForm((StyleSheet)value, provider))
                    {
                        if (edSvc.ShowDialog(form) == DialogResult.OK)
                        {
                            value = form.StyleSheet;
                            // Raises the component-changed notification so the designer sees the
                            // new value; this is skipped when the dialog is cancelled.
                            context.OnComponentChanged();
                        }
                    }
                }
            }

            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if ((context != null) && (context.Instance != null))
                return UITypeEditorEditStyle.Modal;

            return base.GetEditStyle(context);
        }
    }
}
