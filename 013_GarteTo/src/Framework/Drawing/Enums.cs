using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Dash style of a stroke.
	/// </summary>
	[ComVisible(true)]
	public enum LineStyle
	{
		Solid,
		Dash,
		Dot,
		DashDot,
		DashDotDot,
		None
	}

	/// <summary>
	/// State of one font style flag (bold, italic, ...): inherited from the parent or set on/off.
	/// </summary>
	[ComVisible(true)]
	public enum FontStyleMode
	{
		Default,
		Inherited,
		On,
		Off
	}

	/// <summary>
	/// Direction a shape points to.
	/// </summary>
	[ComVisible(true)]
	public enum ShapeDirection
	{
		Up,
		Right,
		Down,
		Left
	}

	/// <summary>
	/// Direction of a diagonal line inside a rectangle.
	/// </summary>
	[ComVisible(true)]
	public enum LineDirection
	{
		RightDown,
		RightUp
	}
}

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Size of tool button images: 16, 24 or 32 pixels.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum ToolButtonsDisplayMode
	{
		Small,
		Medium,
		Large
	}
}
