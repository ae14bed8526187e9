/*
 * Attribute-mode serializer that hands both directions to the supplied TypeConverter, using the
 * invariant culture. This keeps the stored text independent of the current locale.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Serialization
{ 
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class BuiltInTypeSerializer : XSerializer
	{
		public override object DeserializeFromAttribute(string value, TypeConverter converter) 
		{
			return converter.ConvertFromInvariantString(value);
		}
		public override string SerializeToAttribute(object target, TypeConverter converter) 
		{			
			return converter.ConvertToInvariantString(target);
		}
		public override XSerializeMode GetSerializeMode()
		{
			return XSerializeMode.Attribute;
		}
	}
}
