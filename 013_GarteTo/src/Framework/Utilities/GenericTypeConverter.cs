using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Utilities
{
	/// <summary>
	/// Type converter of the engine's value objects: they expand into their properties in a
	/// property grid, and they are rebuilt (and written as code) through the constructor marked
	/// [DesignConstructor], whose parameters are matched to properties by name.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class GenericTypeConverter : ExpandableObjectConverter
	{
		private static ConstructorInfo GetDesignConstructor(Type type)
		{
			foreach(ConstructorInfo ctor in type.GetConstructors())
				if(ctor.IsDefined(typeof(DesignConstructorAttribute), false))
					return ctor;
			return null;
		}

		private static object GetPropertyValue(object value, string name)
		{
			foreach(PropertyDescriptor property in TypeDescriptor.GetProperties(value))
				if(string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
					return property.GetValue(value);
			return null;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if(destinationType == typeof(InstanceDescriptor) && value != null)
			{
				ConstructorInfo ctor = GetDesignConstructor(value.GetType());
				if(ctor == null)
					return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), new object[0], false);
				ParameterInfo[] parameters = ctor.GetParameters();
				object[] args = new object[parameters.Length];
				for(int i = 0; i < parameters.Length; i++)
					args[i] = GetPropertyValue(value, parameters[i].Name);
				return new InstanceDescriptor(ctor, args, true);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Rebuilds the value from the edited property values, through the design constructor or
		/// else the default constructor and the writable properties.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			Type type = context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.PropertyType : null;
			object current = context != null && context.PropertyDescriptor != null && context.Instance != null ? context.PropertyDescriptor.GetValue(context.Instance) : null;
			if(current != null)
				type = current.GetType();
			if(type == null)
				return null;
			ConstructorInfo ctor = GetDesignConstructor(type);
			if(ctor != null)
			{
				ParameterInfo[] parameters = ctor.GetParameters();
				object[] args = new object[parameters.Length];
				for(int i = 0; i < parameters.Length; i++)
				{
					foreach(DictionaryEntry entry in propertyValues)
						if(string.Equals((string)entry.Key, parameters[i].Name, StringComparison.OrdinalIgnoreCase))
							args[i] = entry.Value;
				}
				return ctor.Invoke(args);
			}
			object result = Activator.CreateInstance(type);
			foreach(PropertyDescriptor property in TypeDescriptor.GetProperties(result))
				if(!property.IsReadOnly && propertyValues.Contains(property.Name))
					property.SetValue(result, propertyValues[property.Name]);
			return result;
		}
	}
}
