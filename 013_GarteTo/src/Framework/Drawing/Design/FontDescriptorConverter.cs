using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Drawing.Design;
using System.Web.UI.Design;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Drawing.Design
{
	/// <summary>
	/// Converts <see cref="FontDescriptor"/> to and from various other representations.	
	/// </summary>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FontDescriptorConverter : GenericTypeConverter
	{		
		/// <summary>
		/// Checked conversion availability.
		/// </summary>
        /// <param name="context">Provides a format context.</param>
        /// <param name="sourceType">The type you wish to convert from.</param>
		/// <returns>true if conversion is supported</returns>        
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string)) return true;
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Checks conversion availability.
        /// </summary>
        /// <param name="context">Provides a format context.</param>
        /// <param name="destinationType">The type you wish to convert to.</param>
        /// <returns>true if conversion is supported</returns>
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string)) return true;			
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Parses string representation of <see cref="FontDescriptor"/>.
        /// </summary>
        /// <param name="str">String to parse.</param>
        /// <returns><see cref="FontDescriptor"/> instance.</returns>
        private FontDescriptor Parse(string str)
        {
            // Blank or whitespace-only text means "no font" and yields null instead of a
            // descriptor.
            if (0 == str.Trim().Length) return null;			
            string familyname = "";
            float size = 0;
            FontStyleMode bold = FontStyleMode.Default;
            FontStyleMode italic = FontStyleMode.Default;
            FontStyleMode underline = FontStyleMode.Default;
            FontStyleMode strikeout = FontStyleMode.Default;
            // Expected layout is "family; size[pt]; Name=Value; ...". The first two parts are
            // positional and the rest may come in any order; a repeated name keeps its last value.
            string[] parts = str.Split(';');
            try
            {
                familyname = parts[0].Trim();
                // "pt" is stripped case-insensitively, so "10PT" and "10 pt" both give 10. The
                // number is parsed with the current culture, the same culture ConvertTo writes it
                // with.
                size = float.Parse(parts[1].ToLower().Replace("pt", "").Trim());
                for (int i = 2; i < parts.Length; i++)
                {
                    // A part without "=" gives -1 here. Substring then throws, and the catch below
                    // reports it as a format error.
                    int separatorIndex = parts[i].IndexOf("=");
                    string propName = parts[i].Substring(0, separatorIndex).Trim().ToLower();
                    string propVal = parts[i].Substring(separatorIndex + 1, parts[i].Length - separatorIndex - 1).Trim().ToLower();
                    FontStyleMode propValMode = FontStyleMode.Default;
                    // Values are matched case-insensitively against the enum names, and an
                    // explicit "Default" is accepted.
                    if (propVal == FontStyleMode.On.ToString().ToLower()) { propValMode = FontStyleMode.On; }
                    else if (propVal == FontStyleMode.Off.ToString().ToLower()) { propValMode = FontStyleMode.Off; }
                    else if (propVal == FontStyleMode.Default.ToString().ToLower()) { propValMode = FontStyleMode.Default; }
                    else { throw ExceptionBuilder.ArgumentHasInvalidFormat("str"); }
                    switch (propName)
                    {
                        case "bold": bold = propValMode; break;
                        case "italic": italic = propValMode; break;
                        case "underline": underline = propValMode; break;
                        case "strikeout": strikeout = propValMode; break;
                        // Unknown style names are rejected rather than ignored.
                        default: throw ExceptionBuilder.ArgumentHasInvalidFormat("str");
                    }
                }
            }
            catch 
            {
                // Every failure becomes the same invalid-format error, including a missing size
                // part, a bad number, a missing "=" or an unknown name or value.
                throw ExceptionBuilder.ArgumentHasInvalidFormat("str");
            }
            return new FontDescriptor(familyname, size, bold, italic, underline, strikeout);
        }
		
        /// <summary>
        /// Converts given value to the <see cref="FontDescriptor"/> type with a given context.
        /// </summary>
        /// <param name="context">Provides a format context.</param>
        /// <param name="culture">Culture information.</param>
        /// <param name="value">Value to convert.</param>
        /// <returns>The converted value.</returns>
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value)
		{	
			// Only an exact string is parsed; every other type goes to the base converter.
			if (value.GetType() == typeof(String)) 
			{
                FontDescriptor fd = this.Parse(value as String);
                return fd;
			}
            return base.ConvertFrom(context, culture, value);
		}

        /// <summary>
        /// Converts the given value to a specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">Provides a format context.</param>
        /// <param name="culture">Culture information.</param>
        /// <param name="value">Value to convert.</param>
        /// <param name="destinationType">The type you wish to convert to.</param>
        /// <returns>The converted value.</returns>
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {			
			if (value == null) return null;
			if (destinationType == typeof(String))
			{
				string str = "";						
                FontDescriptor fd = value as FontDescriptor;
				str += fd.FamilyName.ToString(culture);
				str += "; ";				
                // The size is rounded to three decimals, so 10.12345 becomes "10.123pt".
                str += ((float)System.Math.Round(fd.Size, 3)).ToString() + "pt";
                // Default styles are left out. Parse treats a missing style as Default, so the
                // text still round-trips.
                if (fd.Bold != FontStyleMode.Default) str += "; Bold=" + fd.Bold.ToString();
                if (fd.Italic != FontStyleMode.Default) str += "; Italic=" + fd.Italic.ToString();
                if (fd.Underline != FontStyleMode.Default) str += "; Underline=" + fd.Underline.ToString();
                if (fd.Strikeout != FontStyleMode.Default) str += "; Strikeout=" + fd.Strikeout.ToString();
				return str;
			}
            return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
