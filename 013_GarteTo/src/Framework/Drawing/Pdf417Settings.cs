using System.ComponentModel;
using System.Runtime.InteropServices;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Size and error correction of a PDF417 symbol. A column or row count of 0 is chosen to fit
	/// the data.
	/// </summary>
	[TypeConverter(typeof(GenericTypeConverter))]
	[ComVisible(true)]
	public class Pdf417Settings
	{
		private int columns;
		private int rows;
		private int errorLevel = 2;

		[XSerializable]
		[DefaultValue(0)]
		[LocalizableDescription("Reporting.Descriptions", "Pdf417Settings.Columns", "Determines the number of data columns of PDF417 (0: chosen to fit).")]
		public int Columns
		{
			get { return columns; }
			set { columns = value; }
		}

		[XSerializable]
		[DefaultValue(0)]
		[LocalizableDescription("Reporting.Descriptions", "Pdf417Settings.Rows", "Determines the number of rows of PDF417 (0: chosen to fit).")]
		public int Rows
		{
			get { return rows; }
			set { rows = value; }
		}

		[XSerializable]
		[DefaultValue(2)]
		[LocalizableDescription("Reporting.Descriptions", "Pdf417Settings.ErrorLevel", "Determines the error correction level of PDF417 (0 to 8).")]
		public int ErrorLevel
		{
			get { return errorLevel; }
			set { errorLevel = value; }
		}

		public override bool Equals(object obj)
		{
			Pdf417Settings settings = obj as Pdf417Settings;
			return settings != null && settings.columns == columns && settings.rows == rows && settings.errorLevel == errorLevel;
		}

		public override int GetHashCode()
		{
			return columns ^ rows << 8 ^ errorLevel << 16;
		}
	}
}
