/*
 * Cell record that refers to its text by a string index and holds no text itself. The index
 * follows the cell fields as a 32-bit value, so Length grows by 4 to 14.
 */
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords
{
    internal class LabelCellRecord : CellRecord
    {
		#region Поля
		
		/// <summary>
		/// Written in full as 32 bits, while the row, column and format fields are cut to 16.
		/// </summary>
		private int stringIndex;
		
		#endregion

		#region Свойства
		
        public override int IdRecord
        {
            get
            {
                return 0x00FD;
            }
		}
		
		#endregion

		#region Конструкторы
		
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="row"></param>
		/// <param name="col"></param>
		/// <param name="stringIndex"></param>
		/// <param name="formatIndex"></param>
        public LabelCellRecord(int row, int col, int stringIndex, int formatIndex) : base(row, col, formatIndex)
        {
            this.stringIndex = stringIndex;
        }

		#endregion

        protected override void WriteRecord(BinaryWriter writer)
        {
            base.WriteRecord(writer);
            writer.Write((int)stringIndex);
        }

        public override int Length
        {
            get
            {
                return base.Length + 4;
            }
        }
    }
}
