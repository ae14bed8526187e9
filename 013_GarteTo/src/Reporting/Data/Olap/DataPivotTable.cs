using System;
using System.Collections;

namespace GarteTo.Reporting.Data.Olap
{
	/// <summary>
	/// What the cube builds: the item trees of the X (column) and Y (row) dimensions, one fact
	/// table per fact, and the error that stopped the build, if any.
	/// </summary>
	public class DataPivotTable
	{
		private FieldItem xRoot = new FieldItem(null);
		private FieldItem yRoot = new FieldItem(null);
		private Exception error;
		private Hashtable tables = new Hashtable();

		public FieldItem XRoot
		{
			get { return xRoot; }
		}

		public FieldItem YRoot
		{
			get { return yRoot; }
		}

		public Exception Error
		{
			get { return error; }
			set { error = value; }
		}

		public void AddTable(Field fact, FactTable table)
		{
			tables[fact] = table;
		}

		public FactTable GetTable(Field fact)
		{
			return (FactTable)tables[fact];
		}
	}
}
