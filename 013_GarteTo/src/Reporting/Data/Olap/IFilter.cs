namespace GarteTo.Reporting.Data.Olap
{
	/// <summary>
	/// Decides whether a value is filtered out.
	/// </summary>
	public interface IFilter
	{
		bool IsFiltered(object value);
	}
}
