/*
 * A cell record with the 0x0201 id and no data beyond the row, column and format written by
 * CellRecord.
 */
namespace GarteTo.Writers.Excel.BiffRecords
{
    internal class BlankCellRecord : CellRecord
    {
        public override int IdRecord
        {
            get
            {
                return 0x0201;
            }
        }

        public BlankCellRecord(int row, int col, int formatIndex) : base(row, col, formatIndex)
        {
        }
    }
}
