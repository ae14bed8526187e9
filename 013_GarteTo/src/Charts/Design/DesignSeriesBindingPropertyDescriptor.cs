/*
 * Presents one SeriesBinding to a property grid as a writable string property named after its
 * SeriesValueName, whose value is the binding's PropertyName. Reads and writes go straight to the
 * binding and ignore the component passed in, and the value is edited with
 * DesignSeriesPropertyEditor.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace GarteTo.Charts.Design{
    [GarteTo.Framework.ExcludeDocumentation()]
    [ComVisible(true)]
    public class DesignSeriesBindingPropertyDescriptor : PropertyDescriptor{
        SeriesBinding seriesBinding;

        /// <summary>
        /// The base name is taken from the binding once here, while Name and DisplayName reread
        /// SeriesValueName on each call.
        /// </summary>
        public DesignSeriesBindingPropertyDescriptor(SeriesBinding seriesBinding) : base(seriesBinding.SeriesValueName, new Attribute[0]){
            this.seriesBinding = seriesBinding;
        }

        #region PropertyDescriptor Members

        public override string Name{
            get { return seriesBinding.SeriesValueName; }
        }

        public override bool IsBrowsable{
            get { return true; }
        }

        public override string DisplayName{
            get { return seriesBinding.SeriesValueName; }
        }

        public override Type ComponentType{
            get { return typeof(object); }
        }

        public override bool IsReadOnly{
            get { return false;  }
        }

        public override bool CanResetValue(object component){
            return false;
        }

        public override object GetValue(object component){
            return seriesBinding.PropertyName;
        }

        public override Type PropertyType{
            get { return typeof(string); }
        }

        public override void ResetValue(object component){
            seriesBinding.PropertyName = string.Empty;
        }

        public override void SetValue(object component, object value){
            if(value is string) {
                seriesBinding.PropertyName = (string)value;
            } else {
                // Values of other types are stored as their ToString text.
                seriesBinding.PropertyName = value.ToString();
            }
        }

        /// <summary>
        /// Returning false tells designer serialization not to persist this value through the
        /// descriptor.
        /// </summary>
        public override bool ShouldSerializeValue(object component){
            return false;
        }

        public override object GetEditor(Type editorBaseType) {
            return new DesignSeriesPropertyEditor();
        }
        #endregion

    }
}
