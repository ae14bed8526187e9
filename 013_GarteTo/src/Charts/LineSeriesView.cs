/*
 * Builds the polyline for a line series. CreateElementsForSeries turns each value into a chart
 * point through the series and records one segment per value on the view. It then passes the point
 * array to the base class's CreateElement, unless any point failed. Clone copies the stored fill
 * and stroke and the three default line settings into a new view.
 */
#region Using directives

using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Localization;
using System;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.Drawing.Design;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;
using WinColor = System.Drawing.Color;

#endregion

namespace GarteTo.Charts {
	/// <summary>

	/// Serves for objects of a line type.

	/// </summary>

	[ComVisible(true)]
	public class LineSeriesView: LineSeriesViewBase {

		/// <summary>

		/// Creates copy of the series view instance.

		/// </summary>

		public override SeriesView Clone() {

			LineSeriesView clone = new LineSeriesView();

			clone.Fill = StoredFill;

			clone.Stroke = StoredStroke;

			clone.DefaultLineStyle = DefaultLineStyle;

			clone.DefaultLineWidth = DefaultLineWidth;

			clone.DefaultColor = DefaultColor;

			return clone;

		}

		/// <summary>

		/// Creates series view elements, that represent series values.

		/// </summary>

		/// <param name="series">Current series.</param> 

		protected override void CreateElementsForSeries(Series series) {

			// Work is done on the series' own view, so a series whose view is not a LineSeriesView
			// produces nothing, not even a line.
			LineSeriesView view = series != null ? series.View as LineSeriesView : null;

			// Earlier recorded value rectangles are cleared before this pass adds new segments.
			if (view != null) view.ClearSeriesValueRectangles();

			if (series != null && series.Values.Count > 0) {

				int count = series.Values.Count;

				Vector[] s_points = new Vector[count];

				if (view != null) {

					bool isError = false;

					for (int i = 0; i < series.Values.Count; i++) {

						double arg = series.GetArgumentByIndex(i);

						SeriesValue value = series.Values[i] as SeriesValue;

						if (value == null) throw ChartExceptionBuilder.SeriesValueDoesNotContainsProperty("Value");

						Vector point = Vector.Empty;

						try {

							// Each segment runs from the point for value 0 at the same argument up
							// to the value's point, so a value of 5 spans from its argument's zero
							// level to 5.
							point = series.GetPoint(arg, value.Value);

							Vector nullPoint = series.GetPoint(arg, 0);

							view.AddSeriesValueSegment(series.Values[i], new Segment (nullPoint, point));

						}
						catch (InvalidOperationException e) {

							// A failed point is stored on the series and left as Vector.Empty. The
							// loop still visits the remaining values, but no line is created for
							// the series.
							series.Error = e;
							isError = true;

						}
						s_points[i] = point;

					}

					if (!isError) CreateElement(series , s_points );

				}

			}
		}

	}

}
