/*
 * Hyperlink record for a block of cells. It turns the 1-based position and extents from its caller
 * into zero-based first and last rows and columns. It then writes two fixed 16-byte sequences and
 * two fixed integers. The URL follows as a byte count, then UTF-16 characters and a zero
 * terminator.
 */
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords
{
    internal class HlinkRecord : BiffRecord
    {
        private int row;
        private int width;
        private int col;
        private int height;
        private string url;

        public HlinkRecord(int row, int col, int width, int height, string url)
        {
            // Width and height are stored minus one, so first plus this value is the last cell:
            // row 3 with height 2 becomes rows 2 to 3 zero-based.
            this.row = row - 1;
            this.col = col - 1;
            this.width = width - 1;
            this.height = height - 1;
            this.url = url;
        }

        public override int IdRecord
        {
            get
            {
                return 0x01B8;
            }
        }

        public override int Length
        {
            get
            {
                // 8 bytes of range, 32 of fixed sequences, 8 of integers, 4 of byte count, the
                // URL, a 2-byte terminator and the 4 header bytes; a 10-character URL gives 78.
                return 54 + url.Length * 2 + 4;
            }
        }

        protected override void WriteRecord(BinaryWriter writer)
        {
            writer.Write((short)row);
            writer.Write((short)(row + height));
            writer.Write((short)col);
            writer.Write((short)(col + width));

            writer.Write((byte)0xD0);
            writer.Write((byte)0xC9);
            writer.Write((byte)0xEA);
            writer.Write((byte)0x79);
            writer.Write((byte)0xF9);
            writer.Write((byte)0xBA);
            writer.Write((byte)0xCE);
            writer.Write((byte)0x11);
            writer.Write((byte)0x8C);
            writer.Write((byte)0x82);
            writer.Write((byte)0x00);
            writer.Write((byte)0xAA);
            writer.Write((byte)0x00);
            writer.Write((byte)0x4B);
            writer.Write((byte)0xA9);
            writer.Write((byte)0x0B);

            writer.Write(2);
            writer.Write(3);

            writer.Write((byte)0xE0);
            writer.Write((byte)0xC9);
            writer.Write((byte)0xEA);
            writer.Write((byte)0x79);
            writer.Write((byte)0xF9);
            writer.Write((byte)0xBA);
            writer.Write((byte)0xCE);
            writer.Write((byte)0x11);
            writer.Write((byte)0x8C);
            writer.Write((byte)0x82);
            writer.Write((byte)0x00);
            writer.Write((byte)0xAA);
            writer.Write((byte)0x00);
            writer.Write((byte)0x4B);
            writer.Write((byte)0xA9);
            writer.Write((byte)0x0B);

            // The byte count includes the terminator, so "abc" gives 8.
            writer.Write((url.Length + 1) * 2);

            foreach (char ch in url.ToCharArray())
            {
                writer.Write((short)ch);
            }

            writer.Write((short)0x0000);
        }
    }
}
