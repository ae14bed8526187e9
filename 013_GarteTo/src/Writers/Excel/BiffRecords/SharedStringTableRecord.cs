/*
 * String table record that writes TotalCount twice before the base string data, once as the total
 * count and once as the unique count, and adds those 8 bytes to Length. TotalCount is 0 unless it
 * is set before writing.
 */
using System.Collections.Specialized;
using System.IO;
using GarteTo.Framework;

namespace GarteTo.Writers.Excel.BiffRecords 
{
	internal class SharedStringTableRecord : StringTableRecord 
	{
		private int totalCount;
		internal int TotalCount 
		{
			get 
			{
				return totalCount;
			}
			set 
			{
				totalCount = value;
			}
		}
		
		internal SharedStringTableRecord(StringCollection strings, int startIndex) : 
			base(strings, startIndex)
		{
		}

		public override int IdRecord
		{
			get
			{
                return 0xFC;
			}
		}

		protected override void WriteRecord(BinaryWriter writer) 
		{
			writer.Write(TotalCount); // amount of source strings
			writer.Write(TotalCount);	// amount of unique strings
			base.WriteRecord (writer);
		}

		public override int Length 
		{
			get 
			{
				return 8 + base.Length;
			}
		}
	}
}
