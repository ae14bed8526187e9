/*
 * Makes a property grid show the value as the fixed text "Document" with nothing to expand, since
 * GetProperties returns an empty collection. Conversions to any type other than string go to the
 * base converter.
 */
using System;
using System.ComponentModel;
using GarteTo.Framework;

namespace GarteTo.Reporting.Components.Design
{
	[ExcludeDocumentation]
	public class ReportSlotDocumentTypeConverter : TypeConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, 
			object value, Attribute[] attributes)
		{
			return new PropertyDescriptorCollection(null);
		}
                         
		public override object ConvertTo(ITypeDescriptorContext context, 
			System.Globalization.CultureInfo culture, 
			object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return "Document";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

}
