using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model;

namespace GarteTo.Charts
{
	/// <summary>
	/// The area of a chart that holds its axes, series, grid lines, legends and titles. It lays out
	/// the docked legends and titles, leaves the rest (less the room the axis labels take) as the
	/// painting area, sizes the axes from the series, makes the series' elements and paints its
	/// children layer by layer.
	/// </summary>
	[ComVisible(true)]
	[Designer(typeof(GarteTo.Charts.Design.ChartAreaDesigner), typeof(GarteTo.Framework.Model.Design.ElementDesigner))]
	public class ChartArea : RectangleComposite
	{
		private Palette palette;
		private VectorRectangle paintingArea;
		private ChartPaintContext paintContext = new ChartPaintContext();

		[Category("Appearance")]
		[XSerializable]
		[DefaultValue(null)]
		[LocalizableDescription("Charts.Description", "ChartArea.Palette", "Determines palette for coloring the series of the area.")]
		public Palette Palette
		{
			get { return palette; }
			set
			{
				if (palette != value)
				{
					if (palette != null)
						palette.PaletteChanged -= new System.EventHandler(PaletteChanged);
					palette = value;
					if (palette != null)
						palette.PaletteChanged += new System.EventHandler(PaletteChanged);
					Recalculate();
					Invalidate();
				}
			}
		}

		private void PaletteChanged(object sender, System.EventArgs e)
		{
			Recalculate();
			Invalidate();
		}

		/// <summary>
		/// The part of the area the axes and series are drawn in: the bounds less the legends and
		/// titles docked outside and the room the axis elements take beside the axes.
		/// </summary>
		[Browsable(false)]
		public VectorRectangle PaintingArea
		{
			get { return paintingArea; }
		}

		[Browsable(false)]
		public ChartPaintContext PaintContext
		{
			get { return paintContext; }
		}

		[Browsable(false)]
		public Series[] Series
		{
			get { return GetSeries(); }
		}

		[Browsable(false)]
		public Axis PrimaryArgumentAxis
		{
			get { return GetPrimaryAxis(AxisDirection.X); }
		}

		[Browsable(false)]
		public Axis PrimaryValueAxis
		{
			get { return GetPrimaryAxis(AxisDirection.Y); }
		}

		public override ChartLayer DefaultLayer
		{
			get { return ChartLayer.GridLinesBackGround; }
		}

		/// <summary>
		/// The series the area shows: each series' own series (those it was split into by its
		/// data, or itself).
		/// </summary>
		public Series[] GetSeries()
		{
			ArrayList list = new ArrayList();
			foreach (Element element in Elements)
			{
				Series series = element as Series;
				if (series != null)
					list.AddRange(series.GetSeries());
			}
			return (Series[])list.ToArray(typeof(Series));
		}

		public Axis[] GetAxes()
		{
			ArrayList list = new ArrayList();
			foreach (Element element in Elements)
				if (element is Axis)
					list.Add(element);
			return (Axis[])list.ToArray(typeof(Axis));
		}

		/// <summary>
		/// The first axis of the direction, or null.
		/// </summary>
		public Axis GetPrimaryAxis(AxisDirection direction)
		{
			foreach (Element element in Elements)
			{
				Axis axis = element as Axis;
				if (axis != null && axis.Direction == direction)
					return axis;
			}
			return null;
		}

		/// <summary>
		/// The range of the values of all series on the axis: arguments for the series whose argument
		/// axis it is, values for those whose value axis it is.
		/// </summary>
		public GarteTo.Charts.Bounds GetAxisBounds(Axis axis)
		{
			GarteTo.Charts.Bounds bounds = GarteTo.Charts.Bounds.Empty;
			Series[] series = GetSeries();
			foreach (Series s in series)
			{
				if (s.View == null)
					continue;
				if (s.ArgumentAxis == axis)
					bounds.Union(s.View.GetBounds(s, AxisType.Argument, series));
				if (s.ValueAxis == axis)
					bounds.Union(s.View.GetBounds(s, AxisType.Value, series));
			}
			return bounds;
		}

		/// <summary>
		/// The distinct qualitative arguments of the series on the argument axis, in first-seen order.
		/// </summary>
		public ArrayList GetQualitativeArguments(Axis axis)
		{
			ArrayList list = new ArrayList();
			foreach (Series s in GetSeries())
			{
				if (s.ArgumentAxis != axis)
					continue;
				foreach (object argument in s.GetQualitativeArguments())
					if (!list.Contains(argument))
						list.Add(argument);
			}
			return list;
		}

		/// <summary>
		/// Makes the area static for a rendered chart: every series that takes its values from the
		/// data context holds them as its own values and lets its data source go, so the area shows
		/// the same without the data context (on the production page, or saved and read again). A
		/// series split by its data keeps the first part; the other parts follow it as series of
		/// their own.
		/// </summary>
		public void MakeStatic()
		{
			foreach (Element element in new ArrayList(Elements))
			{
				Series series = element as Series;
				if (series == null || series.GetDataSource() == null)
					continue;
				Series[] parts = series.GetSeries();
				series.DataSource = null;
				if (parts[0] == series)
					continue;
				series.Caption = parts[0].Caption;
				series.Values.Clear();
				foreach (SeriesValueBase value in parts[0].Values)
					series.Values.Add(value);
				for (int i = 1; i < parts.Length; i++)
					Elements.Insert(Elements.IndexOf(series) + i, parts[i]);
			}
		}

		protected override void OnBoundsChanged()
		{
			paintingArea = Bounds;
		}

		protected override void Calculate()
		{
			base.Calculate();
			Layout();
			foreach (Axis axis in GetAxes())
			{
				axis.ResetAxis();
				axis.StartInitCoordinates();
				axis.Recalculate();
			}
			CreateSeriesElements();
		}

		/// <summary>
		/// Docks the legends and titles one after another to the sides of what is left; those docked
		/// outside take their room from the painting area. Then the room the axis elements need
		/// beside an X axis at the bottom and a Y axis at the left is taken.
		/// </summary>
		private void Layout()
		{
			VectorRectangle rest = Bounds;
			foreach (Element element in Elements)
			{
				IDockable dockable = element as IDockable;
				if (dockable == null || !element.Visible || dockable.DockingType == DockingType.None)
					continue;
				double size = dockable.GetSize();
				VectorRectangle strip = rest;
				VectorRectangle left = rest;
				switch (dockable.DockingType)
				{
					case DockingType.Top:
						strip = new VectorRectangle(rest.Left, rest.Top, rest.Width, size);
						left = new VectorRectangle(rest.Left, rest.Top + size, rest.Width, rest.Height - size);
						break;
					case DockingType.Bottom:
						strip = new VectorRectangle(rest.Left, rest.Bottom - size, rest.Width, size);
						left = new VectorRectangle(rest.Left, rest.Top, rest.Width, rest.Height - size);
						break;
					case DockingType.Left:
						strip = new VectorRectangle(rest.Left, rest.Top, size, rest.Height);
						left = new VectorRectangle(rest.Left + size, rest.Top, rest.Width - size, rest.Height);
						break;
					case DockingType.Right:
						strip = new VectorRectangle(rest.Right - size, rest.Top, size, rest.Height);
						left = new VectorRectangle(rest.Left, rest.Top, rest.Width - size, rest.Height);
						break;
				}
				dockable.SetBounds(strip);
				if (dockable.DockingStyle == DockingStyle.Outside)
					rest = left;
			}
			double bottom = 0;
			double leftSide = 0;
			foreach (Axis axis in GetAxes())
			{
				if (!axis.Visible)
					continue;
				GarteTo.Charts.Bounds elements = axis.GetAxisElementsBounds();
				if (elements.IsEmpty)
					continue;
				if (axis.Direction == AxisDirection.X)
					bottom = System.Math.Max(bottom, elements.Max);
				else
					leftSide = System.Math.Max(leftSide, -elements.Min);
			}
			paintingArea = new VectorRectangle(rest.Left + leftSide, rest.Top, System.Math.Max(0, rest.Width - leftSide), System.Math.Max(0, rest.Height - bottom));
		}

		/// <summary>
		/// The elements of the last calculation are dropped; then each view makes the elements of
		/// all not yet made series of its kind.
		/// </summary>
		private void CreateSeriesElements()
		{
			paintContext.Clear();
			foreach (Series series in GetSeries())
				series.ClearElements();
			foreach (Series series in GetSeries())
			{
				if (series.View == null || paintContext.IsSeriesPainted(series))
					continue;
				series.View.CreateElements(this);
			}
		}

		public override void PaintSelf(PaintArguments args)
		{
		}

		/// <summary>
		/// Every layer in turn, so grid lines lie under the series and the value labels on top.
		/// </summary>
		public override void OnPaint(PaintArguments args)
		{
			foreach (ChartLayer layer in System.Enum.GetValues(typeof(ChartLayer)))
				PaintLayer(args, layer);
		}

		public override IElement GetElementAt(Vector point)
		{
			ChartLayer[] layers = (ChartLayer[])System.Enum.GetValues(typeof(ChartLayer));
			for (int i = layers.Length - 1; i >= 0; i--)
			{
				IElement element = GetElementAtLayer(point, layers[i]);
				if (element != null)
					return element;
			}
			return null;
		}
	}
}
