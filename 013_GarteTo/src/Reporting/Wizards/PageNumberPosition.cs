namespace GarteTo.Reporting.Wizards
{
	/// <summary>
	/// Where the wizard puts the page number: in the page header, the page footer, or both.
	/// </summary>
	[System.Flags]
	public enum PageNumberPosition
	{
		None = 0,
		Header = 1,
		Footer = 2
	}

	/// <summary>
	/// How the wizard aligns the page number across the page.
	/// </summary>
	public enum PageNumberAlign
	{
		Left,
		Center,
		Right
	}
}
