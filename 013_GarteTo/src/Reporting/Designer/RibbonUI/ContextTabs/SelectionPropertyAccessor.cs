/*
 * Applies property values to the selected report controls of one exact type and records the
 * changes as undoable commands. Property descriptors for that type's browsable properties are
 * looked up once and cached by name. A change is applied either for real, where the combined
 * command goes to the designer's history and the document is marked changed, or as a preview,
 * where the command is kept so that the next preview or ResetPreview can undo it.
 */
namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
    using GarteTo.Reporting.CommandModel;
    using GarteTo.Reporting.DOM;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    
    internal class SelectionPropertyAccessor
    {
        /// <summary>
        /// Only browsable properties are collected as descriptors.
        /// </summary>
        private static readonly Attribute[] _attributes = 
        {
            BrowsableAttribute.Yes
        };
        private Type _type;
        private ReportDesigner _designer;
        private CompositeCommand _previewCommand = null;
        private PropertyDescriptorCollection _propertyDescriptorCollection = null;
        /// <summary>
        /// Cache of lookups by name; a name with no matching property is cached as null as well.
        /// </summary>
        private Dictionary<string, PropertyDescriptor> _descriptors = new Dictionary<string, PropertyDescriptor>();
        private SelectionPropertyAccessor() { }
        
        #region Public methods
        
        #region constructor
        public SelectionPropertyAccessor(ReportDesigner designer, Type type)
        {
            _designer = designer;
            _type = type;
            _propertyDescriptorCollection = TypeDescriptor.GetProperties(_type, _attributes);
        }
        #endregion
        
        public PropertyDescriptor GetPropertyDescriptor(string propertyName)
        {
            PropertyDescriptor result = null;
            if (!_descriptors.TryGetValue(propertyName, out result))
            {
                result = _propertyDescriptorCollection.Find(propertyName, false);
                _descriptors.Add(propertyName, result);
            }
            return result;
        }
        
        /// <summary>
        /// Undoes the pending preview, restoring the values it replaced, and forgets it. Nothing
        /// happens when no preview is pending.
        /// </summary>
        public void ResetPreview()
        {
            if (_previewCommand != null)
            {
                _previewCommand.Undo();
                _previewCommand = null;
            }
        }

        public void SetPropertyValue(PropertyDefinition propertyDefinition, bool previewMode)
        {
            // A new preview first rolls back the previous one, so old values are read from the
            // state before any preview.
            if (previewMode)
                ResetPreview();

            if (_designer != null && _designer.Document != null && _designer.Selection.Selection.Count > 0)
            {
                CompositeCommand compositeCommand = new GarteTo.Reporting.CommandModel.CompositeCommand();

                PropertyDescriptor propertyDescriptor = this.GetPropertyDescriptor(propertyDefinition.PropertyName);

                foreach (ReportControl selectedControl in _designer.Selection.Selection)
                {
                    Type t = selectedControl.GetType();
                    // The type must match exactly; controls of derived types are skipped.
                    if (t == _type)
                    {
                        Command item = SetProperty(selectedControl, propertyDefinition, propertyDescriptor);
                        if (item != null)
                            compositeCommand.Commands.Add(item);
                    }
                }

                // When no control changed, nothing is recorded and no view update is requested.
                if (compositeCommand.Commands.Count > 0)
                {
                    if (previewMode)
                    {
                        // The preview command stays out of the undo history and only the view is
                        // refreshed.
                        _previewCommand = compositeCommand;
                        _designer.UpdateView(new DesignerToolArgs { UpdateView = true });
                    }
                    else
                    {
                        _designer.AddCommand(compositeCommand);
                        _designer.UpdateView(new DesignerToolArgs { DocumentChanged = true });
                    }
                }
            }
        }

        /// <summary>
        /// Works like the single-property overload, but sets two properties on each matching
        /// control, first then second, in one combined command.
        /// </summary>
        public void SetPropertyValue(PropertyDefinition propertyDefinition, PropertyDefinition propertyDefinition2, bool previewMode)
        {
            if (previewMode)
                ResetPreview();

            if (_designer != null && _designer.Document != null && _designer.Selection.Selection.Count > 0)
            {
                CompositeCommand compositeCommand = new GarteTo.Reporting.CommandModel.CompositeCommand();

                PropertyDescriptor propertyDescriptor = this.GetPropertyDescriptor(propertyDefinition.PropertyName);
                PropertyDescriptor propertyDescriptor2 = this.GetPropertyDescriptor(propertyDefinition2.PropertyName);

                foreach (ReportControl selectedControl in _designer.Selection.Selection)
                {
                    Type t = selectedControl.GetType();

                    if (t == _type)
                    {
                        Command item = SetProperty(selectedControl, propertyDefinition, propertyDescriptor);
                        if (item != null)
                            compositeCommand.Commands.Add(item);

                        item = SetProperty(selectedControl, propertyDefinition2, propertyDescriptor2);
                        if (item != null)
                            compositeCommand.Commands.Add(item);
                    }
                }

                if (compositeCommand.Commands.Count > 0)
                {
                    if (previewMode)
                    {
                        _previewCommand = compositeCommand;
                        _designer.UpdateView(new DesignerToolArgs { UpdateView = true });
                    }
                    else
                    {
                        _designer.AddCommand(compositeCommand);
                        _designer.UpdateView(new DesignerToolArgs { DocumentChanged = true });
                    }
                }
            }
        }

        /// <summary>
        /// Reads the old value, sets the new one and reads it back, so the command records what the
        /// property actually holds after its setter runs. With GetNewValue set, the new value is
        /// computed from the old value and the definition's value and parameters. A command is
        /// always built when CompareValues is false, and otherwise only when the values differ; for
        /// example, null before and after gives no command.
        /// </summary>
        public static Command SetProperty(ReportControl control, PropertyDefinition propertyDefinition, PropertyDescriptor descriptor)
        {
            object oldValue, newValue;
            if (propertyDefinition.GetNewValue == null)
            {
                oldValue = descriptor.GetValue(control);
                descriptor.SetValue(control, propertyDefinition.Value);
                newValue = descriptor.GetValue(control);
            }
            else
            {
                oldValue = descriptor.GetValue(control);
                newValue = propertyDefinition.GetNewValue(oldValue, propertyDefinition.Value, propertyDefinition.Parameters);
                descriptor.SetValue(control, newValue);
                newValue = descriptor.GetValue(control);
            }

            Command command = null;
            if (!propertyDefinition.CompareValues)
            {
                command = new ChangePropertyCommand(control, descriptor.Name, newValue, oldValue);
            }
            else
            {
                // Equality is checked from both sides, so a null on one side and a non-null on the
                // other still counts as a change.
                if ((oldValue != null && !oldValue.Equals(newValue)) ||
                    (newValue != null && !newValue.Equals(oldValue)))
                {
                    command = new ChangePropertyCommand(control, descriptor.Name, newValue, oldValue);
                }
            }
            return command;
        }
        #endregion
    }
}
