/*
 * Base for custom XML serializers: every member throws NotSupportedException unless overridden. A
 * subclass reports its form through GetSerializeMode and implements the matching members, either
 * the string attribute pair or reader/writer-based Serialize and Deserialize.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Serialization
{ 
	[ExcludeDocumentation]
	[ComVisible(true)]
	public abstract class XSerializer
	{
		public virtual void Serialize(object target, XmlWriter writer, XSerializationManager manager)
		{
			throw new NotSupportedException();
		}
		public virtual void Deserialize(ref object target, XmlReader reader, Type type, XSerializationManager manager)
		{
			throw new NotSupportedException();
		}
		public virtual string SerializeToAttribute(object target, TypeConverter converter) 
		{ 
			throw new NotSupportedException();
		}
		public virtual object DeserializeFromAttribute(string value, TypeConverter converter) 
		{ 
			throw new NotSupportedException();
		}
		public virtual XSerializeMode GetSerializeMode()
		{
			throw new NotSupportedException();
		}
	}
}
