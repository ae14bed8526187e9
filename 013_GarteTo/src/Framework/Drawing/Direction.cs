namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// An axis of a Vector (X is its coordinate 0, Y its coordinate 1), the horizontal one as a
	/// direction of distribution, and whether a size grows or shrinks.
	/// </summary>
	public enum Direction
	{
		X = 0,
		Y = 1,
		Horisontal,
		Increase,
		Decrease
	}
}
