/*
 * Stores bools as XML attributes. Writing uses XmlConvert, which gives "true" or "false". Reading
 * is case-insensitive, so "TRUE" gives true, while any other text, including "1", gives false.
 */
using System;

using System.Xml;

using System.ComponentModel;



namespace GarteTo.Framework.Serialization

{

	[ExcludeDocumentation]

	[System.Runtime.InteropServices.ComVisible(true)]

	public class BooleanSerializer : XSerializer

	{



		public override object DeserializeFromAttribute(string value, TypeConverter converter)

		{

			return value.ToLower() == true.ToString().ToLower();

		}



		public override string SerializeToAttribute(object target, TypeConverter converter)

		{

			return XmlConvert.ToString((bool)target);

		}



		public override XSerializeMode GetSerializeMode()

		{

			return XSerializeMode.Attribute;

		}

	}

}
