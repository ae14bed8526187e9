namespace GarteTo.Reporting.Data.Olap
{
	/// <summary>
	/// A record that passed the filter, with its path through the X and Y item trees (root
	/// first), so the second pass adds its facts without looking the items up again (the record
	/// itself is not kept).
	/// </summary>
	internal class RecordItem
	{
		private FieldItem[] xItems;
		private FieldItem[] yItems;

		public RecordItem(object record, int xCount, int yCount)
		{
			xItems = new FieldItem[xCount];
			yItems = new FieldItem[yCount];
		}

		public FieldItem[] XItems
		{
			get { return xItems; }
		}

		public FieldItem[] YItems
		{
			get { return yItems; }
		}
	}
}
