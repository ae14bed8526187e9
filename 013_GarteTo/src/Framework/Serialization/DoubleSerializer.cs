using System;
using System.Xml;
using System.ComponentModel;

namespace GarteTo.Framework.Serialization
{
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DoubleSerializer : XSerializer
	{
		/// <summary>
		/// Creates instance of Float from string.
		/// </summary>
		/// <param name="value">Source string value.</param>
		/// <param name="converter">TypeConverter.</param>
		/// <returns>Instance of Float type.</returns>
		public override object DeserializeFromAttribute(string value, TypeConverter converter)
		{
			return XmlConvert.ToDouble(value);
		}

		/// <summary>
		/// Converts Float object to string.
		/// </summary>
		/// <param name="target">Target object.</param>
		/// <param name="converter">TypeConverter.</param>
		/// <returns>String with object data.</returns>
		public override string SerializeToAttribute(object target, TypeConverter converter)
		{
			return XmlConvert.ToString((double)target);
		}

		/// <summary>
		/// Gets XSerializeMode of serializer.
		/// </summary>
		/// <returns>XSerializeMode.Attribute always.</returns>
		public override XSerializeMode GetSerializeMode()
		{
			return XSerializeMode.Attribute;
		}
	}

}
