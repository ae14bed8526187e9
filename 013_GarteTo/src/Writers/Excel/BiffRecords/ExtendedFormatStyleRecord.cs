/*
 * Format record whose body continues the font and format indexes with a fixed run of values; these
 * add 16 bytes, which gives the 24 that the base Length reports.
 */
using System;
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords
{
    internal class ExtendedFormatStyleRecord : ExtendedFormatRecord
    {
		#region Конструкторы
		
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="fontIndex"></param>
		/// <param name="formatIndex"></param>
        public ExtendedFormatStyleRecord(int fontIndex, int formatIndex) : base(fontIndex, formatIndex)
        {
        }
		
		#endregion

        protected override void WriteRecord(BinaryWriter writer)
        {
            base.WriteRecord(writer);
            writer.Write((UInt16)0xfff5);
            writer.Write((Int16)0);
            writer.Write((UInt16)0xf400);
            writer.Write((Int16)0);
            writer.Write((Int16)0);
            writer.Write(0);
            writer.Write((Int16)0x20C0);
        }
    }
}
