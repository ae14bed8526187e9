/*
 * Edits a string property in a modal TextEditorForm opened through the Windows Forms editor
 * service. GetEditStyle requests modal editing only when a context with an instance is present.
 * EditValue seeds the form with the current text and returns the form's text after OK, or the
 * unchanged text after any other result.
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
    public class TextEditor : UITypeEditor
    {
        IWindowsFormsEditorService edSvc = null;
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if ((context != null) && (context.Instance != null) && (provider != null))
            {
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null)
                {
                    // The cast throws if the edited value is not a string; a null value stays null
                    // and is handed to the form as is.
                    string text = (string)value;
                    using (TextEditorForm edt = new TextEditorForm())
                    {
                        edt.ResultText = text;
                        if (edSvc.ShowDialog(edt) == DialogResult.OK)
                        {
                            text = edt.ResultText;
                        }
                    }
                    // Once the service exists, the local string is returned even after Cancel, and
                    // in that case it still holds the original value.
                    return text;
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
