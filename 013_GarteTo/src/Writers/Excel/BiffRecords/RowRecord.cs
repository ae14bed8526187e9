/*
 * Row record giving the row number, the column range it covers and its height, followed by fixed
 * fields; eight 16-bit values make 16 body bytes, which with the header give the 20 of Length.
 */
using System;
using System.IO;
namespace GarteTo.Writers.Excel.BiffRecords
{
    internal class RowRecord : BiffRecord
    {
		#region Поля
		
		private int number;
		private int height;
        private int firstCol;
        private int lastCol;
		
		#endregion

		#region Конструкторы
		
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="number">Номер строки</param>
		/// <param name="height">Высота</param>
        public RowRecord(int number, int firstCol, int lastCol, int height)
        {
            this.number = number;
            this.height = height;
            this.firstCol = firstCol;
            this.lastCol = lastCol;
        }

		#endregion

		#region Свойства
		
        public override int IdRecord
        {
            get
            {
                return 0x0208;
            }
		}
		
		protected override void WriteRecord(BinaryWriter writer)
        {
            writer.Write((Int16)number);                // Номер строки
            writer.Write((Int16)firstCol);              // Номер первого столбца
            writer.Write((Int16)lastCol);               // Номер последнего столбца
            // The height is multiplied by 17 before the 16-bit cast, so 15 gives 255; heights
            // above 1927 no longer fit in a signed 16-bit value.
            writer.Write((Int16)(height * 17));         // Высота строки
            writer.Write((Int16)0);
            writer.Write((Int16)0);
            writer.Write((Int16)0x140);
            writer.Write((Int16)0);
        }

        public override int Length
        {
            get
            {
                return 20;
            }
        }
		#endregion
    }
}
