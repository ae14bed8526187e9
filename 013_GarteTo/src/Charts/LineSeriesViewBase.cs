#region Using directives

using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Localization;
using System;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.Drawing.Design;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;
using WinColor = System.Drawing.Color;

#endregion

namespace GarteTo.Charts {
	/// <summary>

	/// Base class for views that display series as line and special markers at the point of series values.

	/// </summary>

	[ComVisible(true)]
	public abstract class LineSeriesViewBase: SimpleAxisSeriesView  {

	#region LineSeriesView properties

		private double defaultLineWidth = 1.0;

		private LineStyle defaultLineStyle = LineStyle.Solid;

		private WinColor defaultColor = WinColor.Black;

		/// <summary>

		/// Determines default line width.

		/// </summary>

		[Category("Appearance")]
		[LocalizableDescription("Charts.Description", "LineSeriesViewBase.DefaultLineWidth", "Determines default line width")]
		[XSerializable]
		[DefaultValue(1.0)]
		public double DefaultLineWidth {

			set {

				// The equality check stops a change event when the same value is set again. There
				// is no range check, so zero or negative widths are stored as given.
				if (defaultLineWidth != value) {

					defaultLineWidth = value;

					OnSeriesViewChanged(new EventArgs());

				}

			}

			get { return defaultLineWidth; }

		}

		/// <summary> 

		/// Determines default line style.

		/// </summary>

		[Category("Appearance")]
		[LocalizableDescription("Charts.Description", "LineSeriesViewBase.DefaultLineStyle", "Determines default line style.")]
		[XSerializable]
		[DefaultValue(LineStyle.Solid)]
		public LineStyle DefaultLineStyle {

			set {

				if (defaultLineStyle != value) {

					defaultLineStyle = value;

					OnSeriesViewChanged(new EventArgs());

				}

			}

			get { return defaultLineStyle; }

		}

		/// <summary>

		/// Determines whether the series supports value legend items.

		/// </summary>

		public override bool IsValueLegendItemSupported {

			// Each value may get its own legend entry. PaintLegendValueBadge draws the series
			// badge for every one of them.
			get { return true; }

		}

		/// <summary>

		/// Determines default lines color.

		/// </summary>

		[Category("Appearance")]
		[XSerializable]
		[LocalizableDescription("Charts.Description", "LineSeriesViewBase.DefaultColor", "Determines default lines color.")]
		public WinColor DefaultColor {

			set {

				if (defaultColor != value) {

					defaultColor = value;

					OnSeriesViewChanged(new EventArgs());

				}

			}

			get { return defaultColor; }

		}

		#endregion



		#region Public methods

			/// <summary>

			/// Returns the stroke of the series line.

			/// </summary>

			protected Stroke GetLineSeriesViewStroke(int palleteIndex) {

				// An explicitly set Stroke takes precedence, and the palette is used only when
				// none is set. Returns null when there is neither a Stroke nor a palette.
				Stroke stroke = Stroke;

				if (stroke == null) {

					Palette palette = GetChartAreaPalette();

					// The colour and the stroke are picked with the same palette index. The plot
					// line and the legend badge both pass Series.PaletteIndex, so they match.
					if(palette != null)	stroke = palette.GetLineStroke(palette.GetColor(palleteIndex), DefaultLineWidth, palleteIndex);

				}

				return stroke;

			}



		#endregion

		

		#region Private and protected methods

			/// <summary>

			/// Creates the line element that connects the points of the series.

			/// </summary>

			/// <param name="series">Current series.</param> 

			/// <param name="points">Value of series view point.</param> 

			protected virtual void CreateElement(Series series, Vector[] points) {

				// A null point array creates no element. A non-null array goes into the polyline
				// as given, including any Vector.Empty slots.
				if (points != null) {

					PolylineElement curve = new PolylineElement (

											points

											);

					curve.Stroke = GetLineSeriesViewStroke(Series.PaletteIndex);

					series.AddElement(curve);

				}

			}

			/// <summary>

			/// Returns type of the series value.

			/// </summary>

			public override Type GetSeriesValueType() {

				return typeof(SeriesValue);

			}

			/// <summary>

			/// Gets the side indentation of the series area.

			/// </summary>

			public override double GetSideIndent() {

				// Zero means line series add no padding at the sides of the area.
				return 0;  

			}


			/// <summary>

			/// Paints legend marker depending on value index of the series.

			/// </summary>

			public override void PaintLegendValueBadge(GraphicStream graphicStream, VectorRectangle area, int seriesValueIndex) {

				// The value index is ignored, so every value of a line series shows the same
				// badge.
				PaintLegendBadge(graphicStream, area);

			}
			/// <summary>

			/// Paints legend marker at marker area.

			/// </summary>

			/// <param name="graphicStream">Stream, where to draw marker.</param> 

			/// <param name="area">Area, where to draw marker.</param> 

			public override void PaintLegendBadge(GraphicStream graphicStream, VectorRectangle area) {

				// The line goes across the vertical middle of the badge area first, then the
				// markers are drawn on top of it at the centre.
				graphicStream.DrawLine(GetLineSeriesViewStroke(Series.PaletteIndex), area.LeftCenter, area.RightCenter);

				PaintLegendMarkers(graphicStream, area.Size, area.Center, Series.PaletteIndex);

			}


		#endregion

	}

}
