/*
 * Base format record that holds a font index and a format index, narrowed to ushort so that values
 * above 65535 wrap. It writes those 4 bytes and declares a fixed Length of 0x14, leaving
 * subclasses to write the other 16 bytes.
 */
using System.IO;
using GarteTo.Framework.Drawing;

namespace GarteTo.Writers.Excel.BiffRecords 
{
	internal class ExtendedFormatRecord : BiffRecord 
	{
		protected ushort fontIndex = 0;
		protected ushort formatIndex = 0;
		
		public ExtendedFormatRecord(int fontIndex, int formatIndex) : base() 
		{
			this.fontIndex = (ushort)fontIndex;
			this.formatIndex = (ushort)formatIndex;
		}

		public override int IdRecord
		{
			get
			{
				return 0xE0;
			}
		}

		protected override void WriteRecord(BinaryWriter writer) 
		{
			writer.Write (fontIndex); //FontIndex
			writer.Write (formatIndex); //FormatIndex
		}

		public override int Length 
		{
			get 
			{
				return 0x14;
			}
		}

	}
}
