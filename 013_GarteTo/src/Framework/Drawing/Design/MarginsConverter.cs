/*
 * Converts margin values between their typed form and text for property grids and designers, and
 * lets a grid edit the four sides as sub-properties. When the context supplies an
 * IMeasureUnitService, text is read and written in that service's unit and converted to and from
 * Unit.InternalUnit. Otherwise Margins.Parse and Margins.ToString handle the text with no unit.
 * ConvertFrom hands the string to ScanString, which walks it with GetNumber and
 * PassInsignificantSymbols to split out four numbers and an optional trailing unit name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace GarteTo.Framework.Drawing.Design
{
	internal class MarginsConverter : TypeConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Sorting fixes the grid order to Top, Bottom, Left, Right, the same names that
			// CreateInstance reads back.
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(typeof(Margins), attributes);

			return pdc.Sort(new string[] { "Top", "Bottom", "Left", "Right" });
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Each of the four keys must hold a boxed double. A missing key unboxes null and
			// throws NullReferenceException, and a boxed value of another numeric type throws
			// InvalidCastException.
			return new Margins((double)propertyValues["Top"], (double)propertyValues["Bottom"],
				(double)propertyValues["Left"], (double)propertyValues["Right"]);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if(sourceType == typeof(string))
				return true;

			return base.CanConvertTo(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if(destinationType == typeof(string))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if(value is string)
			{
				IMeasureUnitService mus = null;
				if(context != null)
					mus = (IMeasureUnitService)context.GetService(typeof(IMeasureUnitService));
		
				if(mus == null)
					return Margins.Parse((string)value, culture);			
				else
				{
					string top = String.Empty, bottom = String.Empty, left = String.Empty, right = String.Empty,
						uns = String.Empty;
					// For "10; 20; 5; 5 mm" the scan yields "10", "20", "5", "5" and the unit
					// "mm". These are rejoined in "; "-separated form for Margins.Parse and then
					// converted from the unit named "mm" into Unit.InternalUnit.
					ScanString(ref top, ref bottom, ref left, ref right, ref uns, (string)value, culture.NumberFormat.NumberDecimalSeparator);

					if(uns != String.Empty)
					{
						Margins m = Margins.Parse(top + "; " + bottom + "; " + left + "; " + right, culture);
						return m.ConvertUnits(Unit.FromName(uns), Unit.InternalUnit);
					}
					else
					{
						// With no unit written, the numbers are taken to be in the service's
						// current unit.
						Margins m = Margins.Parse(top + "; " + bottom + "; " + left + "; " + right, culture);
						return m.ConvertUnits(mus.MeasureUnit, Unit.InternalUnit);
					}
				}
			}

			return base.ConvertFrom(context, culture, value);
		}

		private string GetNumber(string inputString, ref int pointer, string separator)
		{
			StringBuilder sb = new StringBuilder();
			// Collects a run of digits, minus signs and the decimal separator, advancing pointer
			// past them. The separator is compared as a one-character string, so only a
			// single-character separator can match.
			while ((pointer < inputString.Length) &&
				(Char.IsDigit(inputString[pointer]) ||
				(inputString[pointer].ToString() == separator) || (inputString[pointer] == '-')))
				sb.Append(inputString[pointer++], 1);

			return sb.ToString();
		}

		private int PassInsignificantSymbols(string s, int pointer)
		{
			// Skips spaces and semicolons, so "1;2", "1 2" and "1 ; 2" all separate the numbers
			// the same way.
			while ((pointer < s.Length) && ((s[pointer] == ' ') || (s[pointer] == ';')))
				pointer++;

			return pointer;
		}

		private void ScanString(ref string top, ref string bottom,
			ref string left, ref string right, ref string units, string s, string separator)
		{
			int pointer = 0;

			top = GetNumber(s, ref pointer, separator);
			pointer = PassInsignificantSymbols(s, pointer);
			bottom = GetNumber(s, ref pointer, separator);
			pointer = PassInsignificantSymbols(s, pointer);
			left = GetNumber(s, ref pointer, separator);
			pointer = PassInsignificantSymbols(s, pointer);
			right = GetNumber(s, ref pointer, separator);

			StringBuilder sb = new StringBuilder();

			// Only spaces are skipped before the unit name. A semicolon after the last number
			// therefore stops the unit scan and leaves units empty.
			while ((pointer < s.Length) && (s[pointer] == ' '))
				pointer++;

			while ((pointer < s.Length) && (Char.IsLetter(s[pointer])))
				sb.Append(s[pointer++], 1);

			// Lowercasing means Unit.FromName receives the name in lower case, whatever case was
			// typed.
			units = sb.ToString().ToLower();
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// The cast comes before the destination check, so value must be a Margins for every
			// destination type.
			Margins l = (Margins)value;

			if(destinationType == typeof(string))
			{
				IMeasureUnitService mus = null;
				if(context != null)
					mus = (IMeasureUnitService)context.GetService(typeof(IMeasureUnitService));
		
				if(mus == null)
					return l.ToString(culture);
				else
				{
					// Values are held in Unit.InternalUnit and shown in the service's unit,
					// rounded to three decimals. Each rounded side goes back to the constructor in
					// the Top, Bottom, Left, Right order that CreateInstance uses.
					Margins mm = l.ConvertUnits(Unit.InternalUnit, mus.MeasureUnit);
					double
						left = (double)Math.Round(mm.Top, 3),
						right = (double)Math.Round(mm.Bottom, 3),
						top = (double)Math.Round(mm.Left, 3),
						buttom = (double)Math.Round(mm.Right, 3);
					mm = new Margins(left, right, top, buttom);
					// The unit's short name is appended after a space, which is the form
					// ScanString reads back in ConvertFrom.
					return mm.ToString(culture) + " " + mus.MeasureUnit.ShortName;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
