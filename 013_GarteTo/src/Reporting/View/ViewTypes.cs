using System;

namespace GarteTo.Reporting.View
{
	public enum ViewMode
	{
		SinglePage,
		ContinuedPage
	}

	/// <summary>
	/// What a mouse drag on the page does in the viewer.
	/// </summary>
	public enum MouseMode
	{
		Pan,
		ZoomIn,
		ZoomOut,
		DynamicZoom,
		WindowZoom
	}

	/// <summary>
	/// How the scale of the view is chosen: fixed, or fitted to the page width or whole page.
	/// </summary>
	public enum ZoomMode
	{
		Scale,
		PageWidth,
		WholePage
	}

	public delegate void ReportViewEventHandler(object sender, ReportViewEventArgs e);

	/// <summary>
	/// The zoom of a report view: a fitting mode, and the scale used when the mode is Scale.
	/// </summary>
	public class Zoom
	{
		private ZoomMode mode;
		private double scale;

		public Zoom(double scale) : this(ZoomMode.Scale, scale)
		{
		}

		public Zoom(ZoomMode mode) : this(mode, 1)
		{
		}

		public Zoom(ZoomMode mode, double scale)
		{
			this.mode = mode;
			this.scale = scale;
		}

		public ZoomMode Mode
		{
			get { return mode; }
		}

		public double Scale
		{
			get { return scale; }
		}

		public override string ToString()
		{
			return ((int)Math.Round(scale * 100)).ToString() + "%";
		}
	}
}
