/*
 * Converts SmartValue property values for design-time editing. Text conversion goes through
 * SmartValue.ToString with the given culture, and parsing goes through SmartValue.Parse. A double
 * becomes a SmartValue through its double constructor, and every other case falls to
 * TypeConverter. The base offers four suggested values (Auto, constant 0, 0 percent and 100
 * percent) as a non-exclusive list, so a user can still enter other values. The min-limit
 * converter narrows that list by dropping 100 percent.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Resources;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Drawing.Design;



namespace GarteTo.Instrumentation.Model.Design
{
	#region SmartValueConverters

	/// <summary>
	/// Provides conversion from/to <b><see cref="SmartValue"/></b> class to instruments.
	/// </summary>
	[ExcludeDocumentation()]
	[System.Runtime.InteropServices.ComVisible(true)]
	public abstract class SmartValueConverterBase : TypeConverter
	{
		/// <exclude />
		public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
		{
			if(type == typeof(string)) return true;
			return base.CanConvertTo(context, type);
		}

			
		/// <exclude />
		public override object ConvertTo(ITypeDescriptorContext context, 
			System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if(value != null)
			{
				// A non-null value that is not a SmartValue throws InvalidCastException at this
				// cast, whatever the destination type.
				SmartValue sv = (SmartValue)value;
				if(destinationType == typeof(string)) return sv.ToString(culture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}


		/// <exclude />
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type type)
		{
			if(type == typeof(string)) return true;
			if(type == typeof(double)) return true;
			return base.CanConvertTo(context, type);
		}


		/// <exclude />
		public override object ConvertFrom(ITypeDescriptorContext context, 
			System.Globalization.CultureInfo culture, object value)
		{
			// Parsing and its errors are left to SmartValue.Parse, with the culture passed
			// through.
			if(value is string)
				return SmartValue.Parse((string)value, culture);

			if(value is double)
				return new SmartValue((double)value);
			
			return base.ConvertFrom(context, culture, value);
		}


		/// <exclude />
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// True makes the editor offer the list returned by GetStandardValues.
			return true;
		}


		/// <exclude />
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// False keeps the list advisory, so typed values outside it are accepted.
			return false;
		}
			

		/// <exclude />
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			System.Collections.ArrayList values = new System.Collections.ArrayList();
			values.Add(SmartValue.Auto);
			values.Add(new SmartValue(SmartValueKind.Constant, 0));
			values.Add(new SmartValue(SmartValueKind.Percent, 0));
			values.Add(new SmartValue(SmartValueKind.Percent, 100));
			return new StandardValuesCollection(values);
		}
	}
	

	/// <summary>
	/// Provides conversion from/to <b><see cref="SmartValue"/></b> class to instruments.
	/// </summary>
	[ExcludeDocumentation()]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SmartValueMinLimitConverter : SmartValueConverterBase
	{
		/// <exclude />
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Same entries as the base list minus 100 percent.
			System.Collections.ArrayList values = new System.Collections.ArrayList();
			values.Add(SmartValue.Auto);
			values.Add(new SmartValue(SmartValueKind.Constant, 0));
			values.Add(new SmartValue(SmartValueKind.Percent, 0));
			return new StandardValuesCollection(values);
		}
	}

	#endregion
}
