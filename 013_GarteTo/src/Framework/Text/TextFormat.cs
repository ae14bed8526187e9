using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.InteropServices;
using GarteTo.Framework.Serialization;

namespace GarteTo.Framework.Text
{
	/// <summary>
	/// Kinds of value formats.
	/// </summary>
	[ComVisible(true)]
	public enum TextFormatStyle
	{
		General,
		Number,
		Currency,
		Date,
		Time,
		Percentage,
		Scientific,
		Custom
	}

	/// <summary>
	/// How a value is turned to text: a standard style in the current culture, or a custom .NET
	/// format mask.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Editor(typeof(GarteTo.Framework.Text.Design.FormatEditor), typeof(UITypeEditor))]
	[ComVisible(true)]
	public class TextFormat
	{
		private TextFormatStyle formatStyle = TextFormatStyle.General;
		private string formatMask = string.Empty;

		[XSerializable]
		[DefaultValue(TextFormatStyle.General)]
		public TextFormatStyle FormatStyle
		{
			get { return formatStyle; }
			set { formatStyle = value; }
		}

		[XSerializable]
		[DefaultValue("")]
		public string FormatMask
		{
			get { return formatMask; }
			set { formatMask = value ?? string.Empty; }
		}

		private static readonly NumberFormatInfo culture = CultureInfo.CurrentCulture.NumberFormat;
		private int decimalPlaces = 2;
		private string decimalSeparator = culture.NumberDecimalSeparator;
		private string groupSeparator = culture.NumberGroupSeparator;
		private string currencySymbol = culture.CurrencySymbol;
		private int currencyNegativePattern = culture.CurrencyNegativePattern;
		private int currencyPositivePattern = culture.CurrencyPositivePattern;
		private int numberNegativePattern = culture.NumberNegativePattern;
		private int percentNegativePattern = culture.PercentNegativePattern;
		private int percentPositivePattern = culture.PercentPositivePattern;

		[XSerializable]
		[DefaultValue(2)]
		public int DecimalPlaces { get { return decimalPlaces; } set { decimalPlaces = value; } }

		[XSerializable]
		public string DecimalSeparator { get { return decimalSeparator; } set { decimalSeparator = value; } }

		[XSerializable]
		public string GroupSeparator { get { return groupSeparator; } set { groupSeparator = value; } }

		[XSerializable]
		public string CurrencySymbol { get { return currencySymbol; } set { currencySymbol = value; } }

		[XSerializable]
		public int CurrencyNegativePattern { get { return currencyNegativePattern; } set { currencyNegativePattern = value; } }

		[XSerializable]
		public int CurrencyPositivePattern { get { return currencyPositivePattern; } set { currencyPositivePattern = value; } }

		[XSerializable]
		public int NumberNegativePattern { get { return numberNegativePattern; } set { numberNegativePattern = value; } }

		[XSerializable]
		public int PercentNegativePattern { get { return percentNegativePattern; } set { percentNegativePattern = value; } }

		[XSerializable]
		public int PercentPositivePattern { get { return percentPositivePattern; } set { percentPositivePattern = value; } }

		/// <summary>
		/// The current culture's number format with this format's separators, places, symbol and patterns.
		/// </summary>
		private IFormatProvider GetNumberFormat()
		{
			NumberFormatInfo format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
			format.NumberDecimalDigits = format.CurrencyDecimalDigits = format.PercentDecimalDigits = decimalPlaces;
			format.NumberDecimalSeparator = format.CurrencyDecimalSeparator = format.PercentDecimalSeparator = decimalSeparator;
			format.NumberGroupSeparator = format.CurrencyGroupSeparator = format.PercentGroupSeparator = groupSeparator;
			format.CurrencySymbol = currencySymbol;
			format.CurrencyNegativePattern = currencyNegativePattern;
			format.CurrencyPositivePattern = currencyPositivePattern;
			format.NumberNegativePattern = numberNegativePattern;
			format.PercentNegativePattern = percentNegativePattern;
			format.PercentPositivePattern = percentPositivePattern;
			return format;
		}

		private string GetMask()
		{
			switch(formatStyle)
			{
				case TextFormatStyle.Number: return "N";
				case TextFormatStyle.Currency: return "C";
				case TextFormatStyle.Date: return "d";
				case TextFormatStyle.Time: return "t";
				case TextFormatStyle.Percentage: return "P";
				case TextFormatStyle.Scientific: return "E";
				case TextFormatStyle.Custom: return formatMask;
				default: return null;
			}
		}

		/// <summary>
		/// The value as text; a value the mask does not fit (a text for a number mask) stays as
		/// it is.
		/// </summary>
		public string FormatValue(object value)
		{
			if(value == null || value == DBNull.Value)
				return string.Empty;
			string mask = GetMask();
			IFormattable formattable = value as IFormattable;
			if(string.IsNullOrEmpty(mask) || formattable == null)
			{
				if(value is string && formatStyle != TextFormatStyle.General && formatStyle != TextFormatStyle.Custom)
				{
					double number;
					if(double.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
						return FormatValue(number);
				}
				return Convert.ToString(value, CultureInfo.CurrentCulture);
			}
			try
			{
				bool number = formatStyle == TextFormatStyle.Number || formatStyle == TextFormatStyle.Currency || formatStyle == TextFormatStyle.Percentage;
				return formattable.ToString(mask, number ? GetNumberFormat() : CultureInfo.CurrentCulture);
			}
			catch(FormatException)
			{
				return Convert.ToString(value, CultureInfo.CurrentCulture);
			}
		}

		public override bool Equals(object obj)
		{
			TextFormat other = obj as TextFormat;
			return other != null && other.formatStyle == formatStyle && other.formatMask == formatMask;
		}

		public override int GetHashCode()
		{
			return formatStyle.GetHashCode() ^ formatMask.GetHashCode();
		}

		public override string ToString()
		{
			return formatStyle == TextFormatStyle.Custom ? formatMask : formatStyle.ToString();
		}
	}
}
