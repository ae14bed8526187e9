/*
 * Writes a fixed default cell format. After the base font and format indices it emits constant
 * alignment, indent, border and color words, 16 bytes that fill out the inherited 20-byte Length.
 */
using System;
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords 
{
	internal class ExtendedFormatDefaultCellRecord :  ExtendedFormatRecord 
	{
		public ExtendedFormatDefaultCellRecord(int fontIndex, int formatIndex) :
			base (fontIndex, formatIndex) 
		{
		}
	
		protected override void WriteRecord(BinaryWriter writer) 
		{
			base.WriteRecord (writer);
			writer.Write ((UInt16)0);
			writer.Write ((Int16)0x21); // set allignment
			writer.Write ((UInt16)0xF400);
			writer.Write ((Int16)0);
			writer.Write ((Int16)0);
			writer.Write ((int)0);
			writer.Write ((Int16)0x20C0);
		}

	}
}
