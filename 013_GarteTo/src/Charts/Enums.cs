using System.Runtime.InteropServices;

namespace GarteTo.Charts
{
	/// <summary>
	/// How series values are sorted.
	/// </summary>
	[ComVisible(true)]
	public enum SortingType
	{
		None,
		Ascending,
		Descending
	}

	/// <summary>
	/// The layers a chart paints one after another.
	/// </summary>
	[ComVisible(true)]
	public enum ChartLayer
	{
		GridLinesBackGround,
		GridLines,
		Series,
		Axis,
		SeriesValues
	}

	/// <summary>
	/// Where value labels stand relative to their values.
	/// </summary>
	[ComVisible(true)]
	public enum LabelsPosition
	{
		Top,
		Center,
		Bottom
	}

	/// <summary>
	/// Which axis of a series: the argument axis or the value axis.
	/// </summary>
	[ComVisible(true)]
	public enum AxisType
	{
		Argument,
		Value
	}

	/// <summary>
	/// The direction of an axis.
	/// </summary>
	[ComVisible(true)]
	public enum AxisDirection
	{
		X,
		Y
	}

	/// <summary>
	/// The shape bars are drawn with.
	/// </summary>
	[ComVisible(true)]
	public enum ViewType
	{
		Bar,
		Bar3D,
		RoundedBar,
		Cylinder,
		Pyramide,
		Brick
	}

	/// <summary>
	/// Which side of the chart area an element is docked to.
	/// </summary>
	[ComVisible(true)]
	public enum DockingType
	{
		None,
		Left,
		Top,
		Right,
		Bottom
	}

	/// <summary>
	/// Whether an element stands inside the chart area or beside it.
	/// </summary>
	[ComVisible(true)]
	public enum DockingStyle
	{
		Inside,
		Outside
	}

	/// <summary>
	/// Which prices a stock series shows.
	/// </summary>
	[ComVisible(true)]
	public enum StockViewMode
	{
		Both,
		Open,
		Close
	}

	/// <summary>
	/// Whether the arguments are numbers or categories.
	/// </summary>
	[ComVisible(true)]
	public enum ScaleType
	{
		Qualitative,
		Numerical
	}

	/// <summary>
	/// The price a financial series compares to find falling values.
	/// </summary>
	[ComVisible(true)]
	public enum ReductionValue
	{
		Close,
		Open,
		Hi,
		Lo
	}

	/// <summary>
	/// How the points of a point series are drawn.
	/// </summary>
	[ComVisible(true)]
	public enum PointSeriesDrawingStyle
	{
		None,
		Concave,
		SoftEdge
	}

	/// <summary>
	/// How legend items are laid out.
	/// </summary>
	[ComVisible(true)]
	public enum LegendType
	{
		Verical,
		Horisontal
	}

	/// <summary>
	/// How an image fills a bar.
	/// </summary>
	[ComVisible(true)]
	public enum ImageSizeMode
	{
		Scale,
		Stretch
	}

	/// <summary>
	/// Whether the legend lists the series or their values.
	/// </summary>
	[ComVisible(true)]
	public enum DisplayingInLegendType
	{
		Series,
		Values
	}
}
