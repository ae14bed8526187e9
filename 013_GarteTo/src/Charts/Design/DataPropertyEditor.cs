/*
 * Gives a property grid a drop-down list for picking a string value. EditValue fills a ListBox
 * with a none entry followed by the subclass's GetProperties names. A click runs ValueChanged,
 * which maps the item through the subclass's GetValue and closes the list. The editor service and
 * the current value live in fields, so EditValue returns whatever the click stored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace GarteTo.Charts.Design {
    internal abstract class DataPropertyEditor : UITypeEditor {
        IWindowsFormsEditorService edSvc;
        string oldValue;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            if(context != null && context.Instance != null && provider != null) {
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if(edSvc != null) {
                    ListBox ls = new ListBox();
                    ls.Items.Add(DesignSeries.NoneString);
                    ls.Items.AddRange(GetProperties(context));

                    if(value != null) {
                        // IndexOf gives -1 when the value is not in the list, which leaves nothing
                        // selected.
                        ls.SelectedIndex = ls.Items.IndexOf(value);
                    }

                    ls.Click += new EventHandler(ValueChanged);
                    // Seeds the result: if the list closes without a click, the incoming value is
                    // returned unchanged, or null when it is not a string.
                    oldValue = value as string;

                    edSvc.DropDownControl(ls);
                }
            }

            return oldValue;
        }

        void ValueChanged(object sender, EventArgs e) {
            if(edSvc != null) {
                ListBox ls = sender as ListBox;

                oldValue = GetValue(ls.SelectedItem as string, oldValue);

                edSvc.CloseDropDown();
            }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            if(context != null && context.Instance != null) {
                return UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
        }


        protected abstract string[] GetProperties(ITypeDescriptorContext context);
        protected abstract string GetValue(string selectedItem, string oldValue);
    }
}
