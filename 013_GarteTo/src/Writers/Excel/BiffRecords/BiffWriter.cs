/*
 * Serializes a list of BIFF records into an OleStream through a memory buffer, passing the buffer
 * on whenever it grows past 32768 bytes and once more at the end.
 */
using System.Collections;
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords
{
    internal class BiffWriter
    {
		#region Конструкторы
		
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="stream"></param>
        public BiffWriter(OleStream stream)
        {
            this.stream = stream;
        }
		
		#endregion

        private OleStream stream;
        private const long byteInPortion = 32768;

		
        /// <summary>
        /// Добавить коллекцию в поток
        /// </summary>
        /// <param name="records"></param>
        public void Write(ArrayList records)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);
                foreach (BiffRecord br in records)
                {
                    br.Write(bw);
                    // The check runs after each whole record, so every chunk ends on a record
                    // boundary and may exceed the limit by up to one record; rewinding the
                    // position reuses the buffer.
                    if (ms.Position > byteInPortion)
                    {
                        stream.Write(ms.GetBuffer(), 0, (int)ms.Position);
                        ms.Position = 0;
                    }
                }
                stream.Write(ms.GetBuffer(), 0, (int)ms.Position);
            }
        }
    }
}
