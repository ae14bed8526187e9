/*
 * Attribute-mode serializer for int values. It uses XmlConvert for culture-independent text and
 * ignores the converter argument. The target must be a boxed int, or the cast throws.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Serialization
{ 
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class Int32Serializer : XSerializer
	{		
		public override object DeserializeFromAttribute(string value, TypeConverter converter) 
		{
			return XmlConvert.ToInt32(value);
		}
		public override string SerializeToAttribute(object target, TypeConverter converter) 
		{
			return XmlConvert.ToString((int)target);
		}

		public override XSerializeMode GetSerializeMode()
		{
			return XSerializeMode.Attribute;
		}
	}
}
