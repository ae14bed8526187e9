/*
 * Splits a string collection into a chain of records: one shared table, then expansion tables,
 * each covering the next run of strings. A record keeps only the collection and its start index.
 * It recomputes its run each time Length or WriteRecord is called, so the collection must not
 * change between building the chain and writing it.
 */
using System.Collections;
using System.Collections.Specialized;
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords
{
    internal abstract class StringTableRecord : BiffRecord
    {
		#region Поля
		
		private const int maxCharCount = 4110;
		
		private StringCollection strings;
		private int startIndex;

		#endregion

		#region Методыы
		
        /// <summary>
        /// Counts strings from startIndex while the running cost, each string's length plus 3,
        /// stays within 4110, then caps the count at 400; with 10-character strings each costs 13,
        /// so 316 fit. From the end of the collection onward the count is 0.
        /// </summary>
        private int GetStringCount()
        {
            const int maxCnt = 400;
            int cnt = 0;
            int cntChars = 0;
            for (int i = startIndex; i < strings.Count; i++)
            {
                cntChars += strings[i].Length + 3;
                if (cntChars > maxCharCount)
                    break;
                cnt++;
            }
            if (cnt > maxCnt)
                cnt = maxCnt;
            return cnt;
		}
		
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="strings"></param>
		/// <param name="startIndex"></param>
        protected StringTableRecord(StringCollection strings, int startIndex)
        {
            this.strings = strings;
            this.startIndex = startIndex;
        }

        protected override void WriteRecord(BinaryWriter writer)
        {
            int count = GetStringCount();
            for (int i = startIndex; i < startIndex + count; i++)
                WriteExtendedString(strings[i], writer);
        }

        public override int Length
        {
            get
            {
                int val = 0;
                int count = GetStringCount();
                for (int i = startIndex; i < startIndex + count; i++)
                    val += ByteInExtendedString(strings[i]);
                return 4 + val;
            }
        }

        public static ArrayList GetStringTables(StringCollection strings)
        {
            ArrayList tables = new ArrayList();
            int cntStringAdd = 0;
            SharedStringTableRecord sharedStringTable = new SharedStringTableRecord(strings, cntStringAdd);
            StringTableRecord stringTable = sharedStringTable;
            int cnt = stringTable.GetStringCount();
            // The loop ends at the first empty run; with no strings the list is empty, and the
            // shared table's total is set to the full count after the split.
            while (cnt > 0)
            {
                tables.Add(stringTable);
                cntStringAdd += cnt;
                stringTable = new ExpansionStringTableRecord(strings, cntStringAdd);
                cnt = stringTable.GetStringCount();
            }
            sharedStringTable.TotalCount = strings.Count;
            return tables;
        }
		
		#endregion
    }
}
