using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing.Design
{
	/// <summary>
	/// Converts a unit to its name and back ("Centimeter" gives Unit.Centimeter), and offers the
	/// known units in a property grid.
	/// </summary>
	[ComVisible(true)]
	public class UnitConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string name = value as string;
			if (name != null)
			{
				Unit unit = Unit.FromName(name);
				if (unit == null)
					throw ExceptionBuilder.ArgumentInvalid("value");
				return unit;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is Unit)
				return ((Unit)value).Name;
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(Unit.Units);
		}
	}
}
