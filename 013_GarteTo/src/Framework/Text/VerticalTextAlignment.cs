namespace GarteTo.Framework.Text
{
	/// <summary>
	/// Where a formatted text is placed vertically in its rectangle.
	/// </summary>
	public enum VerticalTextAlignment
	{
		Top,
		Center,
		Bottom
	}
}
