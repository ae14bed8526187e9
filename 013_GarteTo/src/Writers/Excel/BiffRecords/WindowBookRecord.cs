/*
 * Workbook window record with fixed contents: nine 16-bit values make 18 body bytes, and Length is
 * 22 with the header.
 */
using System;
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords
{
    internal class WindowBookRecord : BiffRecord
    {
        public override int IdRecord
        {
            get
            {
                return 0x003D;
            }
        }

        protected override void WriteRecord(BinaryWriter writer)
        {
            writer.Write((Int16)0x78);
            writer.Write((Int16)0x78);
            writer.Write((Int16)0x301B);
            writer.Write((Int16)0x21FC);
            writer.Write((Int16)0x38);
            writer.Write((Int16)0);
            writer.Write((Int16)0);
            writer.Write((Int16)1);
            writer.Write((Int16)600);
        }

        public override int Length
        {
            get
            {
                return 22;
            }
        }
    }
}
