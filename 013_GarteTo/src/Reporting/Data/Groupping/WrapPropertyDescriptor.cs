/*
 * Presents the properties of an object reached through another property as if they belonged to the
 * outer component. Each value call first reads componentProperty from the given component, then
 * applies the wrapped descriptor to that inner object. Metadata such as name, type, category and
 * converter is forwarded unchanged. GetProperties wraps a whole collection with one shared
 * componentProperty.
 */
using System;
using System.ComponentModel;

namespace GarteTo.Reporting.Data.Groupping
{
    internal class WrapPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Describes a property of the inner object and supplies all metadata and value handling.
        /// </summary>
        private PropertyDescriptor underlaingProperty;
        /// <summary>
        /// Reads the inner object from the outer component.
        /// </summary>
        private PropertyDescriptor componentProperty;

        public WrapPropertyDescriptor(
            PropertyDescriptor underlaingProperty,
            PropertyDescriptor componentProperty
            )
            : base(underlaingProperty)
        {
            this.underlaingProperty = underlaingProperty;
            this.componentProperty = componentProperty;
        }

        protected PropertyDescriptor UnderlaingProperty
        {
            get { return this.underlaingProperty; }
        }

        protected PropertyDescriptor ComponentProperty
        {
            get { return this.componentProperty; }
        }

        public override string Name
        {
            get { return this.UnderlaingProperty.Name; }
        }

        public override bool IsBrowsable
        {
            get { return this.UnderlaingProperty.IsBrowsable; }
        }

        public override string DisplayName
        {
            get { return this.UnderlaingProperty.DisplayName; }
        }

        public override string Category
        {
            get { return this.UnderlaingProperty.Category; }
        }

        public override string Description
        {
            get { return this.UnderlaingProperty.Description; }
        }

        public override System.Type ComponentType
        {
            get { return this.UnderlaingProperty.ComponentType; }
        }

        public override System.Type PropertyType
        {
            get { return this.UnderlaingProperty.PropertyType; }
        }

        public override bool IsReadOnly
        {
            get { return this.UnderlaingProperty.IsReadOnly; }
        }

        /// <summary>
        /// Fetches the inner object anew on each call. If componentProperty returns null, the
        /// wrapped descriptor receives null.
        /// </summary>
        private object GetComponentPropertyValue(object component)
        {
            return this.ComponentProperty.GetValue(component);
        }

        public override bool CanResetValue(object component)
        {
            // Whether a reset is possible is decided on the inner object, not on the outer
            // component.
            return this.UnderlaingProperty.CanResetValue(this.GetComponentPropertyValue(component));
        }

        public override void ResetValue(object component)
        {
            object obj = this.GetComponentPropertyValue(component);

            object a = this.UnderlaingProperty.GetValue(obj);

            // The reset is applied to the inner object; the reads around it do not affect it.
            this.UnderlaingProperty.ResetValue(obj);

            a = this.UnderlaingProperty.GetValue(obj);
        }

        public override object GetValue(object component)
        {
            return this.UnderlaingProperty.GetValue(this.GetComponentPropertyValue(component));
        }

        public override void SetValue(object component, object value)
        {
            object a = this.UnderlaingProperty.GetValue(this.GetComponentPropertyValue(component));

            // Writes onto whatever object componentProperty returns at the moment of the call.
            this.UnderlaingProperty.SetValue(this.GetComponentPropertyValue(component), value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return this.UnderlaingProperty.ShouldSerializeValue(this.GetComponentPropertyValue(component));
        }

        public override object GetEditor(System.Type editorBaseType)
        {
            return this.UnderlaingProperty.GetEditor(editorBaseType);
        }

        public override TypeConverter Converter
        {
            get { return this.UnderlaingProperty.Converter; }
        }

        /// <summary>
        /// Builds a collection of the same size and order as basic, each entry wrapped with the
        /// same componentProperty. An empty basic gives an empty collection.
        /// </summary>
        internal static PropertyDescriptorCollection GetProperties(PropertyDescriptorCollection basic,
            PropertyDescriptor componentProperty)
        {
            PropertyDescriptor[] wrap = new PropertyDescriptor[basic.Count];

            int i = 0;

            foreach (PropertyDescriptor pd in basic)
            {
                wrap[i] = new WrapPropertyDescriptor(pd, componentProperty);
                i++;
            }

            return new PropertyDescriptorCollection(wrap);
        }
    }
}
