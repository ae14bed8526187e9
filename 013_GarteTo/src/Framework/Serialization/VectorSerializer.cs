using System;
using System.Xml;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Serialization
{
	/// <summary>
	/// Сериализатор для Vector
	/// </summary>
    [ExcludeDocumentation]
    [ComVisible(true)]
    public class VectorSerializer : XSerializer
	{
		/// <summary>
		/// Десериализовать объект из отдельного значения атрибута
		/// </summary>
		/// <param name="value">Отдельное значение атрибута</param>
		/// <param name="converter">Конвертер свойства</param>
		/// <returns></returns>
		public override object DeserializeFromAttribute(string value, TypeConverter converter)
		{
			// Позиция разделителя
			int separatorIndex = value.IndexOf(";");
			// Requires at least one ';'. The text before the first ';' becomes X, and everything
			// after it becomes Y.
			string sx  = value.Substring(0, separatorIndex);
			string sy = value.Substring(separatorIndex + 1, value.Length - separatorIndex - 1);

			// XmlConvert always parses in invariant format, so "1.5;-2" reads back the same on any
			// machine culture.
			return new Vector(XmlConvert.ToDouble(sx), XmlConvert.ToDouble(sy));
		}

		/// <summary>
		/// Сериализовать объект в отдельное значение атрибута
		/// </summary>
		/// <param name="target">Целевой объект</param>
		/// <param name="converter">Конвертер свойства</param>
		/// <returns></returns>
		public override string SerializeToAttribute(object target, TypeConverter converter)
		{
			Vector v = (Vector) target;
			// Writes "X;Y" in invariant format, e.g. Vector(1.5, -2) becomes "1.5;-2". This is the
			// exact form the deserializer splits.
			return XmlConvert.ToString(v.X) + ";" + XmlConvert.ToString(v.Y);
		}

		/// <summary>
		/// Возвращает поддерживаемый сериализатором режим сериализации
		/// </summary>
		/// <returns>Атрибут</returns>
		public override XSerializeMode GetSerializeMode()
		{
			return XSerializeMode.Attribute;
		}
	}
}
