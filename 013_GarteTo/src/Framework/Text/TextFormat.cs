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

		private string GetMask()
		{
			switch(formatStyle)
			{
				case TextFormatStyle.Number: return "N2";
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
				return formattable.ToString(mask, CultureInfo.CurrentCulture);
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
