namespace GarteTo.Reporting.Data.Olap
{
	/// <summary>
	/// An aggregate being accumulated: values are added one by one and the result read at any time.
	/// </summary>
	public interface IAggregateFunction
	{
		void AddValue(double value);
		double GetResult();
		bool ValidResult { get; }
	}
}
