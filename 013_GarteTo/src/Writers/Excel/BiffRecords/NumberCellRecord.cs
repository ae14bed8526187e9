/*
 * Cell record that carries a number. The value follows the row, column and format fields as an
 * 8-byte IEEE double, which BinaryWriter writes little-endian, so Length is 18.
 */
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords
{
    internal class NumberCellRecord : CellRecord
    {
		#region Поля
		
		private double value;
		
		#endregion

		#region Свойства
		
        public override int IdRecord
        {
            get
            {
                return 0x0203;
            }
		}
		
		#endregion

		#region Конструкторы
		
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="row"></param>
		/// <param name="col"></param>
		/// <param name="formatIndex"></param>
        /// <param name="value"></param>
        public NumberCellRecord(int row, int col, int formatIndex, double value) : base(row, col, formatIndex)
        {
            this.value = value;
        }

		#endregion

        public override int Length
        {
            get
            {
                return base.Length + 8;
            }
        }

        protected override void WriteRecord(BinaryWriter writer)
        {
            base.WriteRecord(writer);
            writer.Write(value);
        }
    }
}
