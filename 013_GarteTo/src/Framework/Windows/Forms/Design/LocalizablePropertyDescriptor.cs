using System;
using System.ComponentModel;
using System.Text;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework.Windows.Forms.Design
{
	/// <exclude/>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class LocalizablePropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// Wraps another descriptor so the property grid shows translated display names and
		/// categories. Values, editors, converters and serialization all pass through to the
		/// wrapped descriptor unchanged.
		/// </summary>
		public LocalizablePropertyDescriptor(PropertyDescriptor underlaingProperty, ITypeDescriptorContext context)
			: base(underlaingProperty)
		{
			this.underlaingProperty = underlaingProperty;
			this.context = context;
		}

		#region Properties

		PropertyDescriptor underlaingProperty;
		/// <summary>
		/// Gets the underlaing <see cref="PropertyDescriptor"/>.
		/// </summary>
		protected PropertyDescriptor UnderlaingProperty
		{
			get { return underlaingProperty; }
		}

		ITypeDescriptorContext context;
		/// <summary>
		/// Gets the context.
		/// </summary>
		protected ITypeDescriptorContext Context
		{
			get { return context; }
		}

		#endregion Properties

		#region Overrides

		/// <summary>
		/// Gets the name of the member.
		/// </summary>
		public override string Name
		{
			get
			{
				return UnderlaingProperty.Name;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the member is browsable.
		/// </summary>
		/// <returns>This value is always true.</returns>
		public override bool IsBrowsable
		{
			// Always true, because both GetProperties paths wrap only descriptors already filtered
			// with BrowsableAttribute.Yes.
			get
			{
				return true;
			}
		}

		/// <summary>
		/// When Language.LocalizeProperties is set, the text is looked up in the
		/// "Common.Properties" group, with the text itself as both key and third argument.
		/// Otherwise it is returned as given.
		/// </summary>
		private string GetLocalizedString(string value)
		{
			if (Language.LocalizeProperties)
			{
				return Language.CurrentLanguage.GetString("Common.Properties", value, value);
			}
			else
			{
				return value;
			}
		}
		/// <summary>
		/// Gets the name to display for the member.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return GetLocalizedString(UnderlaingProperty.DisplayName);
			}
		}
		/// <summary>
		/// Gets the name of the category to which the member belongs.
		/// </summary>
		public override string Category
		{
			get
			{
				return GetLocalizedString(UnderlaingProperty.Category);
			}
		}
		/// <summary>
		/// Gets the description of the member.
		/// </summary>
		public override string Description
		{
			get
			{
				// A LocalizableDescriptionAttribute takes precedence over the wrapped description.
				// Its text is returned as is and does not go through GetLocalizedString.
				LocalizableDescriptionAttribute description =
					UnderlaingProperty.Attributes[typeof(LocalizableDescriptionAttribute)]
						as LocalizableDescriptionAttribute;
				if (description != null)
				{
					return description.Description;
				}
				else
				{
					return UnderlaingProperty.Description;
				}

			}
		}

		/// <summary>
		/// Gets the component type.
		/// </summary>
		public override Type ComponentType
		{
			get
			{
				return UnderlaingProperty.ComponentType;
			}
		}

		/// <summary>
		/// Gets the type of the <see cref="PropertyDescriptor"/>.
		/// </summary>
		public override Type PropertyType
		{
			get
			{
				return UnderlaingProperty.PropertyType;
			}
		}

		/// <summary>
		/// Gets a value indicating whether <see cref="PropertyDescriptor"/>
		/// is read only.
		/// </summary>
		public override bool IsReadOnly
		{
			get
			{
				return UnderlaingProperty.IsReadOnly;
			}
		}

		/// <summary>
		/// Determine the value of property can be reverted to its default
		/// value.
		/// </summary>
		public override bool CanResetValue(object component)
		{
			return UnderlaingProperty.CanResetValue(component);
		}

		/// <summary>
		/// Called after the property value of a component has changed.
		/// </summary>
		/// <param name="component">The target component.</param>
		/// <param name="oldValue">The old property value.</param>
		/// <param name="newValue">The new property value.</param>
		protected virtual void RaisePropertyChanged(object component, object oldValue, object newValue)
		{
		}

		/// <summary>
		/// Reverts the Value property of component to its default
		/// value.
		/// </summary>
		/// <param name="component">The component with the property that should be reset.</param>
		public override void ResetValue(object component)
		{
			// The old value is read before the reset, and the new one is read back afterwards,
			// because the reset value is not known in advance. Both go to RaisePropertyChanged.
			object old = UnderlaingProperty.GetValue(component);
			UnderlaingProperty.ResetValue(component);
			object newObject = UnderlaingProperty.GetValue(component);
			RaisePropertyChanged(component, old, newObject);
		}

		/// <summary>
		/// Gets the current value of the property on a component.
		/// </summary>
		public override object GetValue(object component)
		{
			return UnderlaingProperty.GetValue(component);
		}

		/// <summary>
		/// Sets the value of the component to a different value.
		/// </summary>
		/// <param name="component">The component with the property value that is to be set.</param>
		/// <param name="value">The new value.</param>
		public override void SetValue(object component, object value)
		{
			// The old value must be read before SetValue. The value passed on is the one given,
			// not one read back from the component.
			object old = UnderlaingProperty.GetValue(component);
			UnderlaingProperty.SetValue(component, value);
			RaisePropertyChanged(component, old, value);
		}

		/// <summary>
		/// Determine the value of property must be serialized.
		/// </summary>
		public override bool ShouldSerializeValue(object component)
		{
			return UnderlaingProperty.ShouldSerializeValue(component);
		}

		/// <summary>
		/// Gets an editor of the specified type.
		/// </summary>
		public override object GetEditor(Type editorBaseType)
		{
			return UnderlaingProperty.GetEditor(editorBaseType);
		}

		/// <summary>
		/// Gets the <see cref="T:System.ComponentModel.TypeConverter"/> of this <see cref="T:System.ComponentModel.PropertyDescriptor"/> .
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.ComponentModel.TypeConverter"/>.
		/// </returns>
		public override TypeConverter Converter
		{
			get
			{
				return UnderlaingProperty.Converter;
			}
		}

		#endregion Overrides

		/// <summary>
		/// Wraps each descriptor in enumeration order. The array is sized from basic.Count, so the
		/// collection must not change while this runs.
		/// </summary>
		internal static PropertyDescriptorCollection GetProperties(
			PropertyDescriptorCollection basic,
			ITypeDescriptorContext context)
		{
			PropertyDescriptor[] properties = new PropertyDescriptor[basic.Count];
			int i = 0;
			foreach (PropertyDescriptor property in basic)
			{

				properties[i] = new LocalizablePropertyDescriptor(property, context);
				i++;
			}
			return new PropertyDescriptorCollection(properties);
		}

		/// <summary>
		/// Gets the browsable properties of the specified component.
		/// </summary>
		public static PropertyDescriptorCollection GetProperties(
			object component,
			Attribute[] attributes,
			ITypeDescriptorContext context)
		{
			// Only browsable properties are taken, which keeps IsBrowsable returning true
			// consistent.
			PropertyDescriptorCollection basic = TypeDescriptor.GetProperties(
				component,
				new Attribute[] { BrowsableAttribute.Yes });
			return GetProperties(basic, context);

		}
		/// <summary>
		/// Gets a collection of the browsable child properties of the property represented by this object.
		/// </summary>
		public override PropertyDescriptorCollection GetChildProperties(object component, Attribute[] attributes)
		{
			// Child properties are wrapped as well, with the same context, so nested rows in the
			// grid are translated too.
			PropertyDescriptorCollection basic = UnderlaingProperty.GetChildProperties(
				component,
				new Attribute[] { BrowsableAttribute.Yes });
			return GetProperties(basic, Context);

		}

	}
}
