namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// The values offered for a band's "Mode" property in the ribbon's Render group. No band of
	/// this DOM has such a property, so the list is empty.
	/// </summary>
	public enum PageBandMode
	{
	}
}
