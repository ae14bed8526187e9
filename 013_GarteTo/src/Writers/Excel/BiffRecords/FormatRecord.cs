/*
 * Number-format record that carries an index and a format string, written as a short followed by
 * an extended string. Equality and hashing use only the format text. ExcelDocument's lookup
 * therefore finds an existing record even when the probe record was built with a different index.
 */
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords 
{
	internal class FormatRecord : BiffRecord 
	{
		private int index;
		private string   format;
		
		public FormatRecord(int index, string format) 
		{
			this.index  = index;
			this.format = format;			
		}

		public override int IdRecord
		{
			get
			{
                return 0x41e;
			}
		}

		protected override void WriteRecord(BinaryWriter writer) 
		{
			writer.Write((short)index);
			WriteExtendedString (format, writer);
		}
		
		public override int Length 
		{
			get 
			{
				// 6 bytes of fixed overhead plus the bytes that the extended string encoding
				// needs.
				return 6 + ByteInExtendedString (format);
			}
		}

		public override bool Equals(object obj) 
		{
			FormatRecord record = obj as FormatRecord;
			return (record != null && record.format == this.format);
		}

		public override int GetHashCode() 
		{
			return (format != null)? format.GetHashCode(): 0;
		}
	}
}
