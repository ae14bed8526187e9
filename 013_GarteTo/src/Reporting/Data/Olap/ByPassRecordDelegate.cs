namespace GarteTo.Reporting.Data.Olap
{
	/// <summary>
	/// Asks whether the data site's current record passes (true) or is filtered out.
	/// </summary>
	public delegate bool ByPassRecordDelegate();
}
