using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents an enhanced numerical value – it can be absolute value, percentage or ‘Auto’ attribute.
	/// </summary>
	[TypeConverter(typeof(GarteTo.Instrumentation.Model.Design.SmartValueConverter))]
	[ComVisible(true)]
	public struct SmartValue : IFormattable
	{
		/// <summary>
		/// Returns a the ‘Auto’ value.
		/// </summary>
		public static readonly SmartValue Auto = new SmartValue(SmartValueKind.Auto);
		
        /// <summary>
        /// Initializes a new instance of the SmartValue class (sets the value to a constant).
        /// </summary>
		/// <param name="value">A value of the SmartValue to identify.</param>
		public SmartValue(double value) : this(SmartValueKind.Constant, value) {}

        /// <summary>
        /// Initializes a new instance of the SmartValue class with the specified kind.
        /// </summary>
		/// <param name="kind">A kind of the SmartValue to identify.</param>
		public SmartValue(SmartValueKind kind) : this(kind, 0) {}

        /// <summary>
        /// Initializes a new instance of the SmartValue class.
        /// </summary>
		/// <param name="kind">A kind of the SmartValue to identify.</param>
		/// <param name="value">A value of the SmartValue to identify.</param>
		public SmartValue(SmartValueKind kind, double value)
		{
			// For Auto the stored number is kept as given, but ==, ToString and both formatting
			// methods ignore it.
			this.kind = kind;
			this.value = value;
		}

		private double value;
		/// <summary>
		/// Gets a value of the SmartValue that identifyes current instance.
		/// </summary>
		[DefaultValue(0)]
		[XSerializable]
		public double Value { get { return this.value; } }
		
		private SmartValueKind kind;
		/// <summary>
		/// Gets a kind of the SmartValue that identifyes current instance.
		/// </summary>
		[DefaultValue(SmartValueKind.Constant)]
		[XSerializable]
		public SmartValueKind Kind { get { return this.kind; } }

		/// <summary>
		/// Indicates whether any two instances of the SmartValue (<see langword="==" cs="==" cpp="==" vb="=" />) structure is equal.
		/// </summary>
		/// <param name="interval1">An instance of the SmartValue structure</param>
		/// <param name="interval2">An instance of a second SmartValue structure.</param>
		/// <returns>true if interval1 and interval2 are equal; otherwise, false. </returns>
		public static bool operator == (SmartValue interval1, SmartValue interval2)
		{
			// Any two Auto values are equal whatever their stored number. Other kinds must match
			// in both kind and number, so 50 and 50% are not equal.
			return interval1.Kind == SmartValueKind.Auto ?
				interval2.Kind == SmartValueKind.Auto :
				interval1.Value == interval2.Value && interval1.Kind == interval2.Kind;
		}

		/// <summary>
		/// Indicates whether any two instances of the SmartValue (<see langword="==" cs="==" cpp="==" vb="=" />) structure is not equal.
		/// </summary>
		/// <param name="interval1">An instance of the SmartValue structure</param>
		/// <param name="interval2">An instance of a second SmartValue structure.</param>
		/// <returns>true if interval1 and interval2 are not equal; otherwise, false. </returns>
		public static bool operator != (SmartValue interval1, SmartValue interval2)
		{ return !(interval1 == interval2); }

		/// <summary>
		/// Defines an implicit conversion of a <see cref="double"/> instance to an instance of the <see cref="SmartValue"/> structure.
		/// </summary>
		/// <param name="value">The double value to convert to SmartValue.</param>
		/// <returns>The return value is an instance of the SmartValue structure that represents value.</returns>
		public static implicit operator SmartValue (double value)
		{
			// A plain double always becomes a Constant. A percentage needs the two-argument
			// constructor or Parse.
			return new SmartValue(value);
		}

		/// <summary>
		/// Returns whether this instance of the SmartValue is equal with another objected.
		/// </summary>
		/// <param name="obj">The object to compare this instance with.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Only a boxed SmartValue can be equal. A double is not converted, so Equals(5.0) is
			// false even for a constant 5.
			if (obj != null && obj.GetType() == typeof(SmartValue))
			{
				SmartValue interval = (SmartValue)obj;
				return interval == this;
			}
			return false;
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		/// <summary>
		/// Converts the value of the current instance to its equivalent string representation.
		/// </summary>
		/// <returns>String representation of the value of the current instance.</returns>
		public override string ToString()
		{
			// Auto is written as the enum member name, which Parse reads back through Enum.Parse.
			// Numbers are formatted with the current culture here.
			if (this.kind == SmartValueKind.Auto) return SmartValueKind.Auto.ToString();
			else if (this.kind == SmartValueKind.Percent) return value.ToString() + "%";
			else return value.ToString();
		}
		
		/// <summary>
		/// Converts the value of the current instance to its equivalent string representation.
		/// </summary>
		/// <returns>String representation of the value of the current instance.</returns>
		public string ToString(IFormatProvider formatProvider)
		{
			// Starts empty, so a kind value outside the three cases yields an empty string.
			string str = string.Empty;
			switch (this.Kind)
			{
				case SmartValueKind.Auto:
					str = SmartValueKind.Auto.ToString();
					break;
				case SmartValueKind.Constant:
                    str = this.Value.ToString(formatProvider);
					break;
				case SmartValueKind.Percent:
					str = this.Value.ToString(formatProvider) + "%";
					break;
			}
			return str;
		}
		
		/// <summary>
		/// Converts the value of the current instance to its equivalent string representation with the specified format and regional settings.
		/// </summary>
		/// <param name="format">A numeric format string.</param>
		/// <param name="formatProvider">An IFormatProvider instance that supplies culture-specific formatting information.</param>
		/// <returns>String representation of the value of the current instance.</returns>
		string IFormattable.ToString(string format, IFormatProvider formatProvider)
		{
			return this.kind == SmartValueKind.Auto ? SmartValueKind.Auto.ToString() : 
				this.value.ToString(format, formatProvider) + (this.kind == SmartValueKind.Percent ? "%" : string.Empty);
		}
		
		/// <summary>
		/// Converts the string representation of a numeric value to its SmartValue equivalent.
		/// </summary>
		/// <param name="s">A string containing one or more digit characters, and optionally, a decimal point character.</param>
		/// <returns>A SmartValue instance that is equivalent to the numeric value or symbol specified in the s parameter.</returns>
		public static SmartValue Parse(string s)
		{
			// Current culture, with thousands separators and exponents allowed. Where the comma is
			// the group separator, "1,000" parses as 1000.
			return Parse(s, NumberStyles.AllowLeadingWhite | 
				NumberStyles.AllowTrailingWhite | 
				NumberStyles.AllowLeadingSign  | 
				NumberStyles.AllowDecimalPoint | 
				NumberStyles.AllowThousands | 
				NumberStyles.AllowExponent, NumberFormatInfo.CurrentInfo);
		}

		/// <summary>
		/// Converts the string representation of a numeric value to its SmartValue equivalent using the specified culture-specific format information.
		/// </summary>
		/// <param name="s">A string containing one or more digit characters, and optionally, a decimal point character.</param>
		/// <param name="provider">An IFormatProvider instance that supplies culture-specific format information about s.</param>
		/// <returns>A SmartValue instance that is equivalent to the numeric value or symbol specified in the s parameter and formatted according to the format object specified in the provider parameter.</returns>
		public static SmartValue Parse(string s, IFormatProvider provider)
		{
			return Parse(s, NumberStyles.AllowLeadingWhite | 
				NumberStyles.AllowTrailingWhite | 
				NumberStyles.AllowLeadingSign  | 
				NumberStyles.AllowDecimalPoint |
				NumberStyles.AllowThousands |
				NumberStyles.AllowExponent, provider);
		}

		/// <summary>
		/// Needs exactly one '%'. "50%" splits into "50" and an empty tail. "%50" fails because the
		/// number part is empty, and "5%%" fails on the part count.
		/// </summary>
		private static bool ParsePercent(string s, NumberStyles style, IFormatProvider provider, out SmartValue smartValue)
		{
			// Auto only fills the out parameter. The caller ignores it when false is returned.
			smartValue = Auto;
			string[] values = s.Split('%');
			if (values.Length != 2) return false;
			double value = 0;
			if (double.TryParse(values[0], style, provider, out value))
			{
				smartValue = new SmartValue(SmartValueKind.Percent, value);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Converts the string representation of a numeric value to its SmartValue equivalent.
		/// </summary>
		/// <param name="s">A string containing one or more digit characters, and optionally, a decimal point character.</param>
		/// <param name="style">A bitwise combination of value that indicates the permitted format of a.</param>
		/// <param name="provider">An IFormatProvider instance that supplies culture-specific format information about s.</param>
		/// <returns>A SmartValue instance that is equivalent to the numeric value or symbol specified in the s parameter and formatted according to the format object specified in the provider parameter.</returns>
		public static SmartValue Parse(string s, NumberStyles style, IFormatProvider provider)
		{
			if(s == null)
				throw ExceptionBuilder.ArgumentNull("s");
			
			// Trimming first means "  12 %  " still reaches the percent split as "12 %", and "12 "
			// parses because trailing white is allowed.
			s = s.Trim();
			double value = 0;
			SmartValue smartValue;
			// Order matters: a plain number is tried first, then a percent, then a kind name. With
			// the invariant culture, "1e3" gives constant 1000, "12.5%" gives percent 12.5 and
			// "Auto" gives Auto.
			if (double.TryParse(s, style, provider, out value))
			{
				smartValue = new SmartValue(value); 
			}
			else if (!ParsePercent(s, style, provider, out smartValue))
			{
				// The text must match a SmartValueKind member name exactly, including case, or
				// Enum.Parse throws ArgumentException. A name such as "Percent" gives that kind
				// with value 0.
				SmartValueKind kind = (SmartValueKind) Enum.Parse(typeof(SmartValueKind), s);
				smartValue = new SmartValue(kind);
			}
			return smartValue;
		}

		/// <summary>
		/// Creates a new SmartValue that is a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		public SmartValue Clone() { return new SmartValue(this.Kind, this.Value); }
	}
}
