/*
 * Base for format records that pair a font index with a format index. The body begins with these
 * two 16-bit values, and subclasses append the rest. Two records are equal when both indexes
 * match, whatever their subclass.
 */
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords
{
    internal abstract class ExtendedFormatRecord : BiffRecord
    {
        #region Поля

        /// <summary>
        /// Идентификатор формата
        /// </summary>
        protected int formatIndex;
        /// <summary>
        /// Идентификатор шрифта
        /// </summary>
        protected int fontIndex = 32;
        
        #endregion
        
        #region Конструкторы
        
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="fontIndex"></param>
        /// <param name="formatIndex"></param>
        protected ExtendedFormatRecord(int fontIndex, int formatIndex)
        {
            this.fontIndex = fontIndex;
            this.formatIndex = formatIndex;
        }

        #endregion
        
        #region Свойства
        
        public override int IdRecord 
        {
            get
            {
                return 0x00E0;
            }
        }

        protected override void WriteRecord(BinaryWriter writer)
        {
            writer.Write((short)fontIndex); // index of first font
            writer.Write((short)formatIndex);  // index of format    
        }

        /// <summary>
        /// 24 is the 4-byte header plus the 4 bytes written here and the 16 that
        /// ExtendedFormatStyleRecord appends.
        /// </summary>
        public override int Length 
        {
            get 
            {
                return 24;
            }
        }

		#endregion
		
		#region Методыы
		
		public override bool Equals(object obj)
        {
            bool result = false;
            if (obj is ExtendedFormatRecord)
            {
                ExtendedFormatRecord rec = obj as ExtendedFormatRecord;
                result = (rec.fontIndex == fontIndex && rec.formatIndex == formatIndex);
            }
            return result;
        }

        /// <summary>
        /// A constant keeps hashing consistent with Equals, which looks only at the two indexes;
        /// every record falls into one bucket, so a hashed lookup compares against each stored
        /// record.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
		
		#endregion
    }
}
