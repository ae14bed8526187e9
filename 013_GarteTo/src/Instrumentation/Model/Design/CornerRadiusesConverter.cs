/*
 * Converts CornerRadiuses to and from strings for property editing, and exposes the four corners
 * as sub-properties that CreateInstance can rebuild into a new value. Whether strings carry
 * measurement units depends on the context. When the context supplies an IMeasureUnitService,
 * ConvertFrom scans four numbers plus an optional letter suffix, parses them with the culture and
 * converts them to Unit.InternalUnit. In the same case ConvertTo converts back to the service's
 * unit, rounds each corner and appends the unit's short name. Without the service, both directions
 * pass straight to CornerRadiuses.Parse and ToString.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Collections;
using System.Text;
using GarteTo.Framework.Drawing;
using GarteTo.Instrumentation.Model.Drawing;
using GarteTo.Framework.Drawing.Design;

namespace GarteTo.Instrumentation.Model.Design
{
	internal class CornerRadiusesConverter : TypeConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection collection = TypeDescriptor.GetProperties(typeof(CornerRadiuses), attributes);
			// The sort fixes the row order to LeftBottom, LeftTop, RightTop, RightBottom, which is
			// also the constructor argument order used in CreateInstance.
			return collection.Sort(new string[] {"LeftBottom", "LeftTop", "RightTop", "RightBottom"});
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context){return true;}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context){return true;}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{ 
			// Each of the four keys must hold a boxed double; any other boxed type makes the
			// unboxing cast throw.
			return new CornerRadiuses(
				(double) propertyValues["LeftBottom"],
				(double) propertyValues["LeftTop"],
				(double) propertyValues["RightTop"],
				(double) propertyValues["RightBottom"]);
		}

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string)) 
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string)) 
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string) 
            {
                IMeasureUnitService service = null;
                if (context != null) 
                {
                    service = (IMeasureUnitService)context.GetService(typeof(IMeasureUnitService));
                }
                if (service == null) 
                {
                    // With no unit service, the text is parsed exactly as given, so any unit
                    // suffix is left to CornerRadiuses.Parse.
                    return CornerRadiuses.Parse((string)value, culture);
                }

                string leftBottom = string.Empty;
                string leftTop = string.Empty;
                string rightTop = string.Empty;
                string rightBottom = string.Empty;
                string units = string.Empty;
                // The decimal separator comes from the culture, so "1,5" is read as one number
                // under a comma culture but stops the scan after "1" under a dot culture.
                ScanString(out leftBottom, out leftTop,out rightTop,out rightBottom, out units, (string)value, culture.NumberFormat.NumberDecimalSeparator);
                if (units != string.Empty)
                {
                    // A unit written in the text overrides the service's unit: the scanned pieces
                    // are rejoined with "; " and converted from Unit.FromName(units).
                    CornerRadiuses cornerRadiuses = CornerRadiuses.Parse(leftBottom + "; " + leftTop + "; " + rightTop + "; " + rightBottom, culture);
                    return cornerRadiuses.ConvertUnits(Unit.FromName(units), Unit.InternalUnit);
                }
                
                // Numbers without a suffix are taken to be in the service's current MeasureUnit.
                return CornerRadiuses.Parse(leftBottom + "; " + leftTop + "; " + rightTop + "; " + rightBottom, culture)
                    .ConvertUnits(service.MeasureUnit, Unit.InternalUnit);
            }
            return base.ConvertFrom(context, culture, value);
        }
        
        /// <summary>
        /// Collects the run of digits, '-' characters and separator characters starting at pointer
        /// and leaves pointer on the first other character. It returns an empty string if none
        /// match, and a separator longer than one character never matches.
        /// </summary>
        private string GetNumber(string inputString, ref int pointer, string separator)
        {
            StringBuilder stt = new StringBuilder();
            while (pointer < inputString.Length && (char.IsDigit(inputString[pointer])||
                (inputString[pointer].ToString() == separator || inputString[pointer] == '-')))
                stt.Append(inputString[pointer++], 1);
            return stt.ToString();
        }
        
        /// <summary>
        /// Only spaces and semicolons are skipped, so input such as "1, 2" stops here and the next
        /// GetNumber returns an empty string.
        /// </summary>
        private int PassInsignificantSymbols(string s, int pointer)
        {
            for ( ; pointer < s.Length && (s[pointer] == ' ' || s[pointer] == ';'); pointer++){}
            return pointer;
        }
        
        private void ScanString(out string leftBottom, out string leftTop, out string rightTop, out string rightBottom, 
            out string units, string s, string separator)
        {
            // No check is made that four numbers were found; missing ones stay empty and
            // CornerRadiuses.Parse decides the outcome.
            int pointer = 0;
            leftBottom = GetNumber(s, ref pointer, separator);
            pointer = PassInsignificantSymbols(s, pointer);
            leftTop = GetNumber(s, ref pointer, separator);
            pointer = PassInsignificantSymbols(s, pointer);
            rightTop = GetNumber(s, ref pointer, separator);
            pointer = PassInsignificantSymbols(s, pointer);
            rightBottom = GetNumber(s, ref pointer, separator);

            // After the fourth number, spaces are skipped and then letters are read and
            // lowercased. For "1; 2; 3; 4 MM" units becomes "mm", and any text after the letters
            // is ignored.
            StringBuilder st = new StringBuilder();
            while (pointer < s.Length && s[pointer] == ' ') 
                pointer++;
            while( pointer < s.Length && char.IsLetter(s[pointer])) 
                st.Append(s[pointer++], 1);
            units = st.ToString().ToLower();
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The cast comes before the destination check, so value must be a CornerRadiuses even
            // when the base conversion is used.
            CornerRadiuses corners = (CornerRadiuses) value;
            if (destinationType == typeof(string)) 
            {
                IMeasureUnitService service = null;
                if (context != null) 
                {
                    service = (IMeasureUnitService)context.GetService(typeof(IMeasureUnitService));
                }
                if (service == null) 
                {
                    return corners.ToString(culture);
                }
                CornerRadiuses convertedCorners = corners.ConvertUnits(Unit.InternalUnit, service.MeasureUnit);
                // Rounding to three decimals turns 2.54321 into 2.543, so the displayed text can
                // differ slightly from the stored value.
                double leftBottom = Math.Round(convertedCorners.LeftBottom, 3);
                double leftTop = Math.Round(convertedCorners.LeftTop, 3);
                double rightTop = Math.Round(convertedCorners.RightTop, 3);
                double rightBottom = Math.Round(convertedCorners.RightBottom, 3);
                convertedCorners = new CornerRadiuses(leftBottom, leftTop, rightTop, rightBottom);
                return convertedCorners.ToString(culture) + " " + service.MeasureUnit.ShortName;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
	}
}
