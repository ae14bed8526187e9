/*
 * Exposes one data binding of a ReportControl as an editable string property. The value is the
 * Expression of the entry in the control's DataBindings whose PropertyName equals this
 * descriptor's Name. Reading never creates an entry and yields an empty string when there is none.
 * Writing creates the entry on demand and removes it when the text is blank. After a write, the
 * old and new expressions go to the IReportDesignerService obtained from the context. Resetting
 * removes the entry.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GarteTo.Framework.Windows.Forms.Design;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Designer;

namespace GarteTo.Reporting.DOM.Design
{
    internal class BindingsPropertyDescriptor : LocalizablePropertyDescriptor
    {
        #region Properties
        public override Type ComponentType
        {
            get { return typeof(ReportControl); }
        }

        public override Type PropertyType
        {
            get { return typeof(string); }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region ctor

        public BindingsPropertyDescriptor(
            PropertyDescriptor underlaingProperty,
            ITypeDescriptorContext context
            )
            : base(underlaingProperty, context)
        {
        }

        #endregion

        #region Methods

        public override bool CanResetValue(object component)
        {
            return false;
        }

        /// <summary>
        /// Linear scan that returns the first entry whose PropertyName matches Name, or null if
        /// none does; later entries with the same name are never seen. The cast throws if the
        /// component is not a ReportControl.
        /// </summary>
        private ReportDataBinding FindBinding(object component)
        {
            ReportDataBindingCollection coll = ((ReportControl)component).DataBindings;
            foreach (ReportDataBinding b in coll)
                if (b.PropertyName == this.Name)
                    return b;
            return null;
        }

        /// <summary>
        /// Never returns null: when FindBinding finds nothing, it appends a new entry with
        /// PropertyName set to Name, so calling it changes the collection.
        /// </summary>
        private ReportDataBinding GetBinding(object component)
        {
            ReportDataBinding result = this.FindBinding(component);
            if (result != null)
                return result;

            ReportDataBindingCollection pp = ((ReportControl)component).DataBindings;
            result = pp.Add(new ReportDataBinding());
            result.PropertyName = this.Name;
            return result;
        }

        private void ClearDataBinding(object component)
        {
            ReportDataBinding binding = this.FindBinding(component);
            if (binding != null)
            {
                ReportDataBindingCollection pp = ((ReportControl)component).DataBindings;
                pp.Remove(binding);
            }
        }

        /// <summary>
        /// Removes the matching entry, after which GetValue returns an empty string.
        /// </summary>
        public override void ResetValue(object component)
        {
            this.ClearDataBinding(component);
        }

        /// <summary>
        /// Missing bindings read as an empty string rather than null, so the grid always has text
        /// to show.
        /// </summary>
        public override object GetValue(object component)
        {
            ReportDataBinding binding = this.FindBinding(component);
            if (binding == null)
                return string.Empty;

            return binding.Expression;
        }

        public override void SetValue(object component, object value)
        {
            // Reading the old value goes through GetBinding, which adds an empty entry when none
            // exists. For a blank new value, ClearDataBinding then removes that entry again, so
            // setting "  " on an unbound control leaves it unbound. The value must be a non-null
            // string because Trim is called on it.
            string oldValue = this.GetBinding(component).Expression;
            string newValue = (string)value;
            if (newValue.Trim() == string.Empty)
                this.ClearDataBinding(component);
            else
                this.GetBinding(component).Expression = newValue;

            // The notification runs after the collection has changed, and it is skipped when there
            // is no context or no service.
            if (this.Context != null)
            {
                IReportDesignerService service = (IReportDesignerService)this.Context.GetService(typeof(IReportDesignerService));
                if (service != null)
                    service.ObjectBindingChanged(component, this.Name, oldValue, newValue);
            }
        }

        /// <summary>
        /// Reports the value as needing serialization whatever it holds.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        /// <summary>
        /// A new ScriptEditor is returned on every call, whatever editorBaseType is asked for.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            return new ScriptEditor();
        }

        /// <summary>
        /// The plain string converter lets the grid edit the expression as free text.
        /// </summary>
        public override TypeConverter Converter
        {
            get
            {
                return TypeDescriptor.GetConverter(typeof(string));
            }
        }

        #endregion

    }
}
