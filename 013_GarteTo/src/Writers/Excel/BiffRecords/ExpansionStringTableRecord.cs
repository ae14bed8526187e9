/*
 * A string table record that leaves all string writing to StringTableRecord, starting at
 * startIndex, and only supplies its own record identifier.
 */
using System.Collections.Specialized;
using GarteTo.Framework;

namespace GarteTo.Writers.Excel.BiffRecords 
{
	internal class ExpansionStringTableRecord : StringTableRecord 
	{
		public ExpansionStringTableRecord(StringCollection strings, int startIndex) : 
			base(strings, startIndex)
		{
		}

		public override int IdRecord
		{
			get
			{
                return 0x3C;
			}
		}
		
	}	
}
