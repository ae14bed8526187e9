/*
 * Assigns values to properties of report components through TypeDescriptor and records each real
 * change as a ChangePropertyCommand inside a CompositeCommand, so the designer can undo it. Each
 * setter looks up a writable property whose type matches exactly. It then works out the new value,
 * either through a delegate or from a fixed clean value, and writes only when that value differs
 * from the current one. The selection methods build one composite across all selected objects and
 * undo it if any exception occurs. They register the composite with the designer and refresh the
 * view only when something changed.
 */
namespace GarteTo.Reporting.Designer.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using GarteTo.Reporting.CommandModel;
    using GarteTo.Reporting.DOM;

    /// <summary>
    /// Provides the interface to assign a value to a component property.
    /// </summary>
    class PropertyAssignerService
    {
        public PropertyAssignerService()
        {
        }

        /// <summary>
        /// Returns null when the property is missing, read-only, or of a type that is not exactly
        /// propertyType; the check uses != on Type, so a subclass or base type does not match.
        /// Callers treat null as "skip this component".
        /// </summary>
        private PropertyDescriptor GetPropertyDescriptor(object component, string propName, Type propertyType)
        {
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(component, new Attribute[0]);
            PropertyDescriptor propDesc = props[propName];
            if (propDesc == null || propDesc.PropertyType != propertyType || propDesc.IsReadOnly)
                return null;
            return propDesc;
        }

        private bool EqualsObjects(object v1, object v2)
        {
            // Two nulls count as equal, and a null v1 with a non-null v2 counts as unequal;
            // otherwise v1.Equals decides.
            return (v1 == null && v2 == null) || (v1 != null && v1.Equals(v2));
        }
        
        /// <summary>
        /// Returns the delegate-mapped current value, or null when no matching writable property
        /// exists, so a null result does not tell those two cases apart.
        /// </summary>
        public object GetPropertyValue(string propertyName, Type propertyType, ReportDesigner.GetOldValueMethod getOldValueMethod, object component)
        {
            PropertyDescriptor propDesc = GetPropertyDescriptor(component, propertyName, propertyType);
            if (propDesc != null)
                return getOldValueMethod(propDesc.GetValue(component));

            return null;
        }

        public bool IsSameSelectionPropertyValue(string propertyName, Type propertyType, ReportDesigner.GetOldValueMethod getOldValueMethod, ReportControlCollection controls)
        {
            
            // Expects controls to hold at least one item and the first to expose a matching
            // writable property; the descriptor found on the first control is reused for all the
            // others.
            PropertyDescriptor propDesc = GetPropertyDescriptor(controls[0], propertyName, propertyType);
            object firstValue = getOldValueMethod(propDesc.GetValue(controls[0]));
            // Example: if the first value maps to "A", a later control with a null raw value
            // returns false, while a null raw value when firstValue is null counts as a match;
            // non-null raw values are mapped and compared with Equals.
            for (int i = 1; i < controls.Count; i++)
                if ((propDesc.GetValue(controls[i]) == null && firstValue != null)
                    || (propDesc.GetValue(controls[i]) != null && !getOldValueMethod(propDesc.GetValue(controls[i])).Equals(firstValue)))
                    return false;
            return true;
        }

        /// <summary>
        /// Appends its change to the caller's composite so several calls form one undo step; it
        /// neither registers that composite with the designer nor refreshes the view.
        /// </summary>
        public void SetPropertyValue(string propertyName, Type propertyType, ReportDesigner.GetNewValueMethod getNewValueMethod, ReportDesigner designer, object newValue, object component, CompositeCommand ccm)
        {
            try
            {
                PropertyDescriptor propDesc = GetPropertyDescriptor(component, propertyName, propertyType);
                if (propDesc != null)
                {
                    object oldValue = propDesc.GetValue(component);
                    // The delegate receives both the current value and the requested one, so it
                    // can derive the result rather than simply replace the value.
                    object value = getNewValueMethod(propDesc.GetValue(component), newValue);

                    if (!EqualsObjects(value, oldValue))
                    {
                        propDesc.SetValue(component, value);
                        // Re-reading after the write makes the command hold the value the property
                        // actually kept, which can differ from the one assigned.
                        value = propDesc.GetValue(component);

                        ccm.Commands.Add(new ChangePropertyCommand(component, propertyName, value, oldValue));
                    }
                }
            }
            catch
            {
                // This also undoes commands that earlier calls added to the shared composite, and
                // the exception is passed on to the caller.
                ccm.Undo();
                throw;
            }
        }

        /// <summary>
        /// Performs the same lookup and write as the overload above, but records no command and
        /// ignores any exception, so the change cannot be undone through the designer.
        /// </summary>
        public void SetPropertyValue(string propertyName, Type propertyType, ReportDesigner.GetNewValueMethod getNewValueMethod, ReportDesigner designer, object newValue, object component)
        {
            try
            {
                PropertyDescriptor propDesc = GetPropertyDescriptor(component, propertyName, propertyType);
                if (propDesc != null)
                {
                    object oldValue = propDesc.GetValue(component);
                    object value = getNewValueMethod(propDesc.GetValue(component), newValue);

                    if (!EqualsObjects(value, oldValue))
                    {
                        propDesc.SetValue(component, value);
                        value = propDesc.GetValue(component);
                    }
                }
            }
            catch
            {
            }
        }

        public void SetSelectionPropertyValue(string propertyName, Type propertyType, ReportDesigner.GetNewValueMethod getNewValueMethod, ReportDesigner designer, object newValue)
        {
            // A single composite covers the whole selection, so one undo reverts every object
            // changed here.
            CompositeCommand ccm = new CompositeCommand();
            try
            {
                foreach (object selectionObject in designer.Selection.Selection)
                {
                    PropertyDescriptor propDesc = GetPropertyDescriptor(selectionObject, propertyName, propertyType);
                    if (propDesc != null)
                    {
                        object oldValue = propDesc.GetValue(selectionObject);
                        object value = getNewValueMethod(propDesc.GetValue(selectionObject), newValue);

                        if (!EqualsObjects(value, oldValue))
                        {
                            propDesc.SetValue(selectionObject, value);
                            value = propDesc.GetValue(selectionObject);

                            ccm.Commands.Add(new ChangePropertyCommand(selectionObject, propertyName, value, oldValue));
                        }
                    }
                }
            }
            catch
            {
                // Changes already applied to earlier objects are reverted, nothing is registered,
                // and the exception is not passed on.
                ccm.Undo();
                return;
            }

            // Empty composites are dropped so that no-op edits never reach the undo history.
            if (ccm.Commands.Count > 0) 
            {
                designer.AddCommand(ccm);
                designer.UpdateView();
            }
        }

        /// <summary>
        /// Cleans the property values.
        /// </summary>
        /// <param name="cleanerInfoByType">The cleaner info by type.</param>
        /// <param name="designer">The designer.</param>
        public void CleanSelectionPropertiesValue(Dictionary<Type, GarteTo.Reporting.Designer.Actions.CleanAction.CleanerInfo> cleanerInfoByType, ReportDesigner designer)
        {
            CompositeCommand ccm = new CompositeCommand();
            try
            {
                foreach (ReportControl selectionObject in designer.Selection.Selection)
                {
                    // Each selected control's exact runtime type must be a key; a missing key
                    // throws, which reverts the whole clean through the catch below.
                    GarteTo.Reporting.Designer.Actions.CleanAction.CleanerInfo cleanerInfo = cleanerInfoByType[selectionObject.GetType()];
                    for (int i = 0; i < cleanerInfo.Count; i++)
                    {
                        // PropertyNames, PropertyTypes and PropertyCleanValue are parallel lists
                        // read at the same index i.
                        PropertyDescriptor propDesc = GetPropertyDescriptor(selectionObject, cleanerInfo.PropertyNames[i], cleanerInfo.PropertyTypes[i]);
                        if (propDesc != null)
                        {
                            object oldValue = propDesc.GetValue(selectionObject);
                            object value = cleanerInfo.PropertyCleanValue[i];

                            if (!EqualsObjects(value, oldValue))
                            {
                                propDesc.SetValue(selectionObject, value);
                                value = propDesc.GetValue(selectionObject);

                                ccm.Commands.Add(new ChangePropertyCommand(selectionObject, cleanerInfo.PropertyNames[i], value, oldValue));
                            }
                        }
                    }
                    // Every non-null data binding is removed after the properties are cleaned, and
                    // each removal joins the same composite.
                    for (int i = 0; i < selectionObject.DataBindings.Count; i++)
                    {
                        ReportDataBinding cur = selectionObject.DataBindings[i];
                        if (cur != null)
                        {
                            // The index is captured before Remove so that undoing the
                            // DeleteCommand can reinsert the binding at its old position.
                            ccm.Commands.Add(new GarteTo.Reporting.CommandModel.DeleteCommand(cur, selectionObject.DataBindings, selectionObject.DataBindings.IndexOf(cur)));
                            selectionObject.DataBindings.Remove(cur);
                            // Stepping back offsets the shift caused by removal: with two
                            // bindings, i=0 removes the first and the loop returns to 0 for the
                            // second.
                            i--;
                        }
                    }
                }
            }
            catch
            {
                ccm.Undo();
                return;
            }

            if (ccm.Commands.Count > 0)
            {
                designer.AddCommand(ccm);
                designer.UpdateView();
            }

        }
    }
}
