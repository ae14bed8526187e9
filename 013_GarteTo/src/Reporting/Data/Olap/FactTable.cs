namespace GarteTo.Reporting.Data.Olap
{
	/// <summary>
	/// The aggregates of one fact, by row (Y item index) and column (X item index); a cell gets
	/// its aggregate function with its first value.
	/// </summary>
	public class FactTable
	{
		private AggregateFunctionFactory aggregate;
		private IAggregateFunction[,] cells;

		public FactTable(AggregateFunctionFactory aggregate, int rowCount, int columnCount)
		{
			this.aggregate = aggregate;
			cells = new IAggregateFunction[rowCount, columnCount];
		}

		public void AddValue(int row, int column, double value)
		{
			if (cells[row, column] == null)
				cells[row, column] = aggregate.CreateFuntion();
			cells[row, column].AddValue(value);
		}

		/// <summary>
		/// False for a cell no record reached (or whose function has no result).
		/// </summary>
		public bool IsValid(int row, int column)
		{
			return cells[row, column] != null && cells[row, column].ValidResult;
		}

		public double GetResult(int row, int column)
		{
			return cells[row, column].GetResult();
		}
	}
}
