/*
 * Tooltip record for a rectangular range of cells. The constructor turns the 1-based row and
 * column into 0-based values, and turns width and height into offsets to the last cell.
 * WriteRecord writes the range followed by the text.
 */
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords 
{
	internal class QuicktipRecord : BiffRecord 
	{
		private int row;
		private int width;
		private int col;
		private int height;
		private string tooltip;
		
		public QuicktipRecord(int row, int col, int width, int height, string tooltip) 
		{
			// Row 3 with height 2 becomes row 2 with height 1, so the record spans rows 2 through
			// 3.
			this.row = row - 1; 
			this.col = col - 1;
			this.width = width - 1;
			this.height = height - 1;
			this.tooltip = tooltip;
		}

		public override int IdRecord
		{
			get
			{
                return 0x800;
			}
		}

		public override int Length 
		{
			get 
			{
				return  12 + tooltip.Length * 2 + 4;
			}
		}

		protected override void WriteRecord(BinaryWriter writer) 
		{
			writer.Write((short)IdRecord);
			writer.Write((short)row);
			writer.Write((short)(row + height));
			writer.Write((short)col);
			writer.Write((short)(col + width));
			// Each char is written as a 16-bit code and a zero terminator follows; a null tooltip
			// throws here and in Length.
			foreach (char ch in tooltip.ToCharArray()) 
			{
				writer.Write((short)ch);
			}
			writer.Write((short)0);
		}
	}
}
