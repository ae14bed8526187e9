/*
 * Opens a Form or CommonDialog to edit one property of the designer's main selection, then writes
 * the result back. GetPropertyDescriptor finds the dialog property to use. ShowDialogWindow reads
 * the control's current value through the PropertyAssignerService with getOldValueMethod, loads it
 * into the dialog and shows the dialog. On OK, it passes the dialog's value to
 * SetSelectionPropertyValue with getNewValueMethod.
 */
using System;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Designer;
using System.ComponentModel;
using System.Windows.Forms;

namespace GarteTo.Reporting.Designer.Services
{
    class DialogService
    {
        public DialogService()
        {
        }

        /// <summary>
        /// Searches only properties marked Browsable(true). Returns null if the property is absent
        /// or read-only, or if its type differs from propertyType; the type must match exactly, not
        /// just be assignable.
        /// </summary>
        internal PropertyDescriptor GetPropertyDescriptor(object component, string propName, Type propertyType)
        {
            PropertyDescriptorCollection descrs = TypeDescriptor.GetProperties(component, new Attribute[] { BrowsableAttribute.Yes });
            PropertyDescriptor res = descrs[propName];
            if (res == null || res.PropertyType != propertyType || !res.IsBrowsable || res.IsReadOnly)
                return null;
            return res;
        }

        public void ShowDialogWindow(PropertyAssignerService serv, object frm, ReportDesigner.GetNewValueMethod getNewValueMethod,
          ReportDesigner.GetOldValueMethod getOldValueMethod,
          string dialogPropertyName, string controlPropertyName,
          Type dialogPropertyType, Type controlPropertyType, ReportDesigner designer)
        {
            Form f = frm as Form;
            DialogResult dRes = DialogResult.None;
            PropertyDescriptor dialogProperty = GetPropertyDescriptor(frm, dialogPropertyName, dialogPropertyType);
            if (f != null)
            {
                // Reads the old value from the main selected component. A null result leaves the
                // dialog's own default in place.
                object dialogValueOld = serv.GetPropertyValue(controlPropertyName, controlPropertyType,
                    getOldValueMethod, designer.Selection.Main);
                if (dialogValueOld != null)
                    dialogProperty.SetValue(f, dialogValueOld);
                dRes = f.ShowDialog();
            }
            else
            {
                GarteTo.Reporting.DOM.TextBox ctrl = new GarteTo.Reporting.DOM.TextBox();
                CommonDialog cd = frm as CommonDialog;
                object dialogValueOld = serv.GetPropertyValue(controlPropertyName, controlPropertyType,
                    getOldValueMethod, designer.Selection.Main);
                if (dialogValueOld != null)
                    dialogProperty.SetValue(frm, dialogValueOld);
                // If frm is neither a Form nor a CommonDialog, nothing is shown and dRes stays
                // None, so nothing is written.
                if (cd != null)
                    dRes = cd.ShowDialog();
            }
            // Cancel, or any result other than OK, leaves the selection unchanged.
            if (dRes == DialogResult.OK)
            {
                object dialogValueNew = dialogProperty.GetValue(frm);
                serv.SetSelectionPropertyValue(controlPropertyName, controlPropertyType,
                      getNewValueMethod, designer, dialogValueNew);
            }
        }
    }
}
