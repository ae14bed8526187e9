/*
 * Base for cell records: the body starts with the row, the column and the format index as 16-bit
 * values, and a Length of 10 is those 6 bytes plus the 4-byte record header.
 */
using System;
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords
{
    internal abstract class CellRecord : BiffRecord
    {
        private int colIndex;
        private int rowIndex;
        private int formatIndex;

        public override int Length
        {
            get
            {
                return 10;
            }
        }

        public CellRecord(int row, int col, int formatIndex)
        {
            rowIndex = row;
            colIndex = col;
            this.formatIndex = formatIndex;
        }

        protected override void WriteRecord(BinaryWriter writer)
        {
            writer.Write((Int16)rowIndex);
            writer.Write((Int16)colIndex);
            writer.Write((Int16)formatIndex);
        }
    }
}
