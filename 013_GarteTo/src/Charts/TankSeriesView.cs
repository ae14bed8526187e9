using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represents a view for painting series in tank style.
	/// </summary>
	[ComVisible(true)]
	public class TankSeriesView : BarSeriesViewBase
	{
		#region Properties

		#region XFields
		private double depth = 150;
		private double tankWidth = 45;
		private System.Drawing.Color tankColor = System.Drawing.Color.Gainsboro;
		private GarteTo.Instrumentation.Model.Effect3D effect3D;
		#endregion

		/// <summary>
		/// Get or sets fill of the elements using for displaying in this view.
		/// </summary>
		/// <value>Always retunrs null because of environment provides filling by itself.</value>
		[Browsable(false)]
		public new Fill Fill
		{
			// Always null, and assigned values are dropped. The liquid color comes from the
			// palette entry in GetElement and the shell color from TankColor.
			get { return null; }
			set {}
		}

		/// <summary>
		/// Determines representaion type of all series of the chart.
		/// </summary>
		/// <remarks>
		/// Allways returns <see cref="GarteTo.Charts.ViewType.Bar"/>.
		/// </remarks>
		[Browsable(false)]
		public new ViewType ViewType
		{
			// Fixed to Bar so the base bar logic lays out the slots; assigned values are dropped.
			get { return ViewType.Bar; }
			set {}
		}

		/// <summary>
		/// Gets or sets image that assigned for series columns in <b>Image</b> view.
		/// </summary>
		/// <value>Always returns null because <see cref="TankSeriesView"/> doesn't use the value of this property.</value>
		[Browsable(false)]
		public new System.Drawing.Image ColumnImage
		{
			// Tanks draw no image, so the value is discarded and null is always returned.
			get { return null; }
			set {}
		}

		/// <summary>
		/// Determines depth of the tank.
		/// </summary>
		[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.MeasuredDoubleConverter))]
		[XSerializable]
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description", "Tank.Depth", "Determines depth of the tank.")]
		public double Depth
		{
			get { return depth; }
			set
			{
				depth = value;
				OnSeriesViewChanged(new EventArgs());
			}
		}

		/// <summary>
		/// Gets or sets the tank's wall width.
		/// </summary>
		[XSerializable]
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description", "Tank.TankWidth", "Determines width of the tank wall.")]
		[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.MeasuredDoubleConverter))]
		public double TankWidth
		{
			get { return tankWidth; }
			set
			{
				tankWidth = value;
				OnSeriesViewChanged(new EventArgs());
			}
		}

		/// <summary>
		/// Gets or sets the effect that is used for painting of the element.
		/// </summary>
		[XSerializable]
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description", "TankSeriesView.Effect3D", "Effect that will be used for painting of the element.")]
		public GarteTo.Instrumentation.Model.Effect3D Effect3D
		{
			get { return effect3D; }
			set
			{
				effect3D = value;
				OnSeriesViewChanged(new EventArgs());
			}
		}

		/// <summary>
		/// Gets or sets the tank's color.
		/// </summary>
		[XSerializable]
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description", "Tank.TankColor", "Determines color of the tank.")]
		public System.Drawing.Color TankColor
		{
			get { return tankColor; }
			set
			{
				tankColor = value;
				OnSeriesViewChanged(new EventArgs());
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the vallue bounds of the specified series.
		/// </summary>
		/// <param name="series">The series for calculating.</param>
		/// <param name="axisType">Type of axis to be processed.</param>
		/// <param name="allSeries">All series of the chart.</param>
		/// <returns>The bounds of the series values.</returns>
		public override Bounds GetBounds(Series series, AxisType axisType, Series[] allSeries)
		{
			// Only the value axis differs from the base: each series is bounded by its own values,
			// not stacked. An empty series yields Bounds.Empty.
			if (axisType == AxisType.Argument)
				return base.GetBounds(series, axisType, allSeries);

			Bounds bounds = Bounds.Empty;

			foreach (SeriesValue value in series.Values)
				bounds.Union(value.GetValueBounds());

			return bounds;
		}

		#endregion

		/// <summary>
		/// Gets element using specified argument, value and pen index.
		/// </summary>
		/// <param name="area">Bounds for element to be created in.</param>
		/// <param name="value">Value of element.</param>
		/// <param name="paletteIndex">Index of the pen from the series palette.</param>
        /// <returns>An element using specified argument, value and pen index.</returns>
		[ExcludeDocumentation]
		protected override Element GetElement(VectorRectangle area, double value, int paletteIndex) 
		{
			// Builds the element for one value. The tank fills the whole given area, and only the
			// liquid level shows the value.
			Tank tank = new Tank();
			tank.Depth          = depth;
            tank.TankWidth      = tankWidth;
			double model_top    = 0;
			double model_bottom = ((IScale)Series.ValueAxis).Maximum;
			tank.Effect3D = this.Effect3D;
			// Drawn from the bottom edge up, so the liquid rises from the bottom of the area.
			tank.StartPoint = area.BottomCenter;
			tank.EndPoint   = area.TopCenter;
			System.Drawing.Color fill = GetPaletteColor(paletteIndex);
			tank.LiquidColor = fill;
			tank.Stroke = Stroke;
			tank.TankColor = TankColor;
            tank.TankWidth = TankWidth;
			// The level is the value over the value-axis maximum, with 0 as the floor: value 50
			// with maximum 200 gives 0.25. A maximum of 0 gives level 0 instead of dividing by
			// zero.
			tank.ValuePortion = (model_top != model_bottom)? (value / (model_bottom - model_top)) : 0;
			tank.Width      = area.Width;
			return tank;
		}

		/// <summary>
		/// Iterates all arguments and values to create elements, and add it into series.
		/// </summary>
		/// <param name="map">The collection that contains arguments, series and appropriate values.</param>
		/// <param name="area">The chart's base area.</param>
		[ExcludeDocumentation]
		protected override void CreateElements(ArgumentValuesMap map, ChartArea area)
		{
			// Every series sharing an argument gets an equal slot across AreaWidth. AreaWidth and
			// the element come from each series' own view, so the cast assumes every series in the
			// map uses TankSeriesView.
			int count = map.Count;

			for (int i = 0; i < count; i++) 
			{
				double argument = map.GetArgument(i);
				SeriesValueInfoCollection infos =
					map.GetSeriesValueInfos(argument);

				int seriesCount = infos.Count;

				for (int valueIndex = 0; valueIndex < infos.Count; valueIndex++)
				{
					SeriesValueInfo seriesValueInfo = infos[valueIndex];
					SeriesValue seriesValue = seriesValueInfo.SeriesValue;
					Series series = seriesValueInfo.Series;
					TankSeriesView view = (TankSeriesView)series.View;
					// Example: AreaWidth 0.8 with 4 series gives slots of 0.2, and value index 0
					// gets centerPoint = argument - 0.4 + 0.2. With no series the loop body never
					// runs, so this division is not reached.
					double relableWidth = view.AreaWidth / seriesCount;
					double centerPoint = argument - view.AreaWidth / 2 + relableWidth * (valueIndex + 1);
					try
					{
						// The rectangle spans from the value-axis maximum down to the baseline, so
						// every tank has full axis height whatever its value. GetPositiveRectangle
						// makes the size positive whichever way the axes run.
						Vector point = series.GetPoint(centerPoint, ((IScale)series.ValueAxis).Maximum);
						Vector slotTop = series.GetPoint(centerPoint - relableWidth, 0);
						Vector rectSize = slotTop - point - new Vector(0, relableWidth) / 2;
						VectorRectangle bounds = new VectorRectangle(point, rectSize);
						Element element = view.GetElement(bounds.GetPositiveRectangle(), seriesValue.Value);
						series.AddElement(element);
						// The recorded segment runs from 0 to the value along the slot's middle,
						// not over the drawn tank.
						view.AddSeriesValueSegment(seriesValue, new Segment(series.GetPoint(centerPoint - relableWidth / 2, 0), series.GetPoint(centerPoint - relableWidth / 2, seriesValue.Value)));
					}
					catch (InvalidOperationException exception)
					{
						// A failed point lookup marks the series and moves on to the next value;
						// tanks already added stay.
						series.Error = exception;
					}
				}
			}
		}

		#region Clone

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A <see cref="SeriesView"/> that represents this instance.</returns>
		public override SeriesView Clone()
		{
			TankSeriesView newView = new TankSeriesView();
			newView.Stroke = this.Stroke;
			newView.Fill = this.StoredFill;
			newView.AreaWidth = this.AreaWidth;
			newView.Depth = this.Depth;
			newView.Effect3D = this.Effect3D;
			newView.TankColor = this.TankColor;
			newView.TankWidth = this.TankWidth;
			return newView;
		}

		#endregion

		#region implementation of ILegendBadgePaintable
		/// <summary>
		/// Method of ILegendPaintable. Defines drawing of the legend badge.
		/// </summary>
		/// <param name="graphicStream">The context for drawing.</param>
		/// <param name="area">The divided area of parent legend badge for drawing current legend badge into.</param>
		public override void PaintLegendBadge(GraphicStream graphicStream, VectorRectangle area)
		{
			// The badge tank uses value 1, so its level is 1 over the value-axis maximum of the
			// series.
			Element element = GetElement(area, 1);
			element.Paint(new PaintArguments(graphicStream, VectorRectangle.Empty));
		}

		/// <summary>
		/// Paints the value badge for legend.
		/// </summary>
		/// <param name="seriesValueIndex">Index of series value.</param>
		/// <param name="graphicStream">The Graphic stream.</param>
		/// <param name="area">The area.</param>
		public override void PaintLegendValueBadge(GraphicStream graphicStream, VectorRectangle area, int seriesValueIndex)
		{
			// Every value badge looks the same as the series badge; the index is not used.
			PaintLegendBadge(graphicStream, area);
		}
		#endregion
	}
}
