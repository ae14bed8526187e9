/*
 * Converter for double properties where NaN means automatic; NaN is shown and parsed as the text
 * Auto. NaN is offered as the only standard value, but the list is not exclusive, so any number
 * can still be typed.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Utilities
{
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class DoubleAutoConverter : TypeConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{

			StandardValuesCollection s = new StandardValuesCollection(new double[]{double.NaN});
			return s;
		}
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string)) return true;
			return base.CanConvertFrom(context, sourceType);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string s = ((string)value);
				// Only the exact, case-sensitive text Auto maps to NaN. Other text goes to
				// double.Parse with the given culture, so 1,5 reads as 1.5 under a comma-decimal
				// culture, and bad text throws.
				if (s == "Auto")
					return double.NaN;
				else
					return double.Parse(s, culture);
			}			
			return base.ConvertFrom(context, culture, value);
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string)) return true;
			return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			double v = (double)value;
			if (destinationType == typeof(string))
				if (double.IsNaN(v))
					return "Auto";
				else 
					return v.ToString(culture);
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

}
