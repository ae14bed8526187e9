/*
 * Describes one serializable property. The constructor reads its attributes once and caches the
 * serializer, reference mode, default value, optional ShouldSerialize method and type converter.
 * GetValue, SetValue and ShouldSerialize throw here; runtime-generated subclasses override them to
 * call the property directly. NeedSerialize decides whether a value is written.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Serialization 
{ 
	[ExcludeDocumentation]
	[ComVisible(true)]
	public abstract class MetaProperty
	{
		private static UnknownTypeSerializer unknownTypeSerializer = new UnknownTypeSerializer();
		private XSerializer serializer;
		private PropertyInfo propertyInfo;
		private string name;
		private ReferencePersistMode referenceMode;
		private bool hasDefaultValue;
		private object defaultValue;
		private bool hasShouldSerializeMethod;
		private MethodInfo shouldSerializeMethod;
		private TypeConverter converter;
	
		/// <summary>
		/// Hooked once, when the class is first used, so assembly lookups that fail in the domain
		/// fall back to AssemblyResolve.
		/// </summary>
		static MetaProperty()
		{
			AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;
		}
		public MetaProperty(PropertyInfo info)
		{
			propertyInfo = info;
			
			XSerializableAttribute xSerializableAttribute = (XSerializableAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(XSerializableAttribute));
			// A property without XSerializableAttribute is rejected, so a MetaProperty exists only
			// for marked properties.
			if (xSerializableAttribute != null)
				referenceMode = xSerializableAttribute.ReferenceMode;
			else throw FrameworkExceptionBuilder.PropertyIsNotXSerializable();
			
			XSerializerAttribute xSerializerAttribute = (XSerializerAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(XSerializerAttribute));
			// An explicit serializer attribute wins. Object-typed properties fall back to the
			// shared unknown-type serializer, and any other type leaves Serializer null.
			if (xSerializerAttribute != null) 
				serializer = xSerializerAttribute.Serializer;		
			else if (propertyInfo.PropertyType == typeof(object)) 
				serializer = unknownTypeSerializer;
		
			name = propertyInfo.Name;
			DefaultValueAttribute defaultValueAttribute = (DefaultValueAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(DefaultValueAttribute));
			if (defaultValueAttribute != null)
			{
				hasDefaultValue = true;
				defaultValue = defaultValueAttribute.Value;
			}
			else hasDefaultValue = false;

			
			// A public method named ShouldSerialize plus the property name is only consulted when
			// there is no DefaultValueAttribute.
			MethodInfo m = propertyInfo.DeclaringType.GetMethod("ShouldSerialize" + propertyInfo.Name);
			if (m != null)
			{
				hasShouldSerializeMethod = true;
				shouldSerializeMethod = m;
			}
			else hasShouldSerializeMethod = false;

			converter = TypeDescriptor.GetConverter(propertyInfo.PropertyType);
		}
		public XSerializer Serializer { get { return serializer; } }
		public PropertyInfo PropertyInfo { get { return propertyInfo; } }
		public string Name { get { return name; } }
		public ReferencePersistMode ReferenceMode { get { return referenceMode; } }
		private bool HasDefaultValue { get { return hasDefaultValue; } }
		private object DefaultValue { get { return defaultValue; } }
		private bool HasShouldSerializeMethod { get { return hasShouldSerializeMethod; } }
		private MethodInfo ShouldSerializeMethod { get { return shouldSerializeMethod; } }						
		public TypeConverter Converter { get { return converter; } }
		
		public virtual bool ShouldSerialize(object obj)
		{
			throw new NotSupportedException();
		}

		public bool NeedSerialize(object obj)
		{
			// A default value takes precedence over a ShouldSerialize method. Object.Equals
			// compares boxed values by value, so an int 0 with default 0 is skipped; otherwise the
			// value is written.
			if (hasDefaultValue)
				return (!Equals(GetValue(obj), defaultValue));
			else if (HasShouldSerializeMethod)
			{
				return ShouldSerialize(obj);
			}
			else return true;
		}

		public virtual void SetValue(object obj, object value)
		{
			throw new NotSupportedException();
		}

		public virtual object GetValue(object obj)
		{
			throw new NotSupportedException();
		}
		private static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
		{
			// Returns the first loaded assembly whose full name matches exactly. Null lets
			// resolution fail as it normally would.
			foreach (Assembly item in AppDomain.CurrentDomain.GetAssemblies())				
				if (item.FullName == args.Name)
					return item;
			return null;
		}	
	}
}
