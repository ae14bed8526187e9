/*
 * Sheet window record with fixed contents: nine 16-bit values make 18 body bytes, and Length is 22
 * with the header.
 */
using System;
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords
{
    internal class WindowSheetRecord : BiffRecord
    {
        public override int IdRecord
        {
            get
            {
                return 0x023E;
            }
        }

        protected override void WriteRecord(BinaryWriter writer)
        {
            writer.Write((Int16)0x06B4);
            writer.Write((Int16)0);
            writer.Write((Int16)0);
            writer.Write((Int16)0x40);
            writer.Write((Int16)0);
            writer.Write((Int16)0);
            writer.Write((Int16)0);
            writer.Write((Int16)0);
            writer.Write((Int16)0);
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
