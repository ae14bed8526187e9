using System.Runtime.InteropServices;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// The format a picture element holds its image in.
	/// </summary>
	[ComVisible(true)]
	public enum PictureFormat
	{
		Bmp,
		Gif,
		Jpeg,
		Png,
		Flash,
		Svg
	}

	/// <summary>
	/// How the ends of a level or needle are drawn.
	/// </summary>
	[ComVisible(true)]
	public enum CapStyle
	{
		Rounded
	}

	/// <summary>
	/// The 3D look of a raised or flat element.
	/// </summary>
	[ComVisible(true)]
	public enum Effect3D
	{
		Raised,
		Flat
	}

	/// <summary>
	/// Whether label text turns with the scale or stays level on the screen.
	/// </summary>
	[ComVisible(true)]
	public enum TextRotationMode
	{
		Scale,
		Screen
	}

	/// <summary>
	/// How a SmartValue is given: worked out automatically, a constant, or a percent.
	/// </summary>
	[ComVisible(true)]
	public enum SmartValueKind
	{
		Constant,
		Auto,
		Percent
	}

	/// <summary>
	/// Which halves of a needle are drawn.
	/// </summary>
	[ComVisible(true)]
	public enum ShowMode
	{
		ShowBoth,
		ShowLeft,
		ShowRigth
	}

	/// <summary>
	/// Where an element is docked to its scale.
	/// </summary>
	[ComVisible(true)]
	public enum ScaleDocking
	{
		None,
		Inside,
		Outside,
		Center,
		Hide
	}

	/// <summary>
	/// The 3D look of notches.
	/// </summary>
	[ComVisible(true)]
	public enum NotchesStyle
	{
		Raised,
		Lowered,
		Flat
	}

	/// <summary>
	/// Where the sub ticks stand across the scale.
	/// </summary>
	[ComVisible(true)]
	public enum SubTicksPosition
	{
		Near,
		Center,
		Far
	}

	/// <summary>
	/// How a rectangular bevel is drawn.
	/// </summary>
	[ComVisible(true)]
	public enum RectangleBevelDrawingStyle
	{
		Sharp
	}

	/// <summary>
	/// How an elliptic bevel is drawn.
	/// </summary>
	[ComVisible(true)]
	public enum EllipseBevelDrawingStyle
	{
		Sharp
	}

	/// <summary>
	/// Where a label stands relative to its point.
	/// </summary>
	[ComVisible(true)]
	public enum LabelPosition
	{
		Center,
		Near,
		Far
	}

	/// <summary>
	/// Where a joint is docked in its parent.
	/// </summary>
	[ComVisible(true)]
	public enum JointDocking
	{
		None,
		Center,
		Left,
		Right,
		Top,
		Bottom,
		LeftTop,
		RightTop,
		LeftBottom,
		RightBottom
	}

	/// <summary>
	/// The direction a guide runs in.
	/// </summary>
	[ComVisible(true)]
	public enum GuideDirection
	{
		Free,
		LeftToRight,
		RightToLeft,
		TopToBottom,
		BottomToTop
	}

	/// <summary>
	/// The look of a bevel.
	/// </summary>
	[ComVisible(true)]
	public enum BevelStyle
	{
		None,
		Raised,
		Lowered,
		Flat,
		DoubleRaised,
		DoubleLowered,
		Double,
		FrameRaised,
		FrameLowered
	}

	/// <summary>
	/// How an element is aligned.
	/// </summary>
	[ComVisible(true)]
	public enum AlignmentMode
	{
		Far,
		Near,
		Center
	}

	/// <summary>
	/// How text is aligned.
	/// </summary>
	[ComVisible(true)]
	public enum Align
	{
		Center,
		Near,
		Far
	}

	/// <summary>
	/// How a control point is bound: free, linked by an expression, or frozen.
	/// </summary>
	[ComVisible(true)]
	public enum PointType
	{
		Free,
		Linked,
		Frozen
	}
}
