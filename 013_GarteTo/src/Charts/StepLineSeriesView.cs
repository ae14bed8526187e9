/*
 * Draws a series as a step line. Between each value's point and the next, a corner point at the
 * next argument and the previous value makes the line run across and then up or down. The points
 * go into one array and become a single element. A segment from the zero level to each point is
 * also recorded. An InvalidOperationException is stored on series.Error instead of being thrown.
 */
using System;
using System.Drawing.Design;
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
	/// Represents a view for painting series in step line style.
	/// </summary>
	[ComVisible(true)]
	public class StepLineSeriesView: LineSeriesViewBase
	{
		#region Clone

		/// <summary>
		/// Creates a copy of this instance.
		/// </summary>
		/// <returns>Created <see cref="StepLineSeriesView"/> instance.</returns>
		public override SeriesView Clone()
		{
			StepLineSeriesView newView = new StepLineSeriesView();
			newView.Fill = StoredFill;
			newView.Stroke = StoredStroke;
			newView.DefaultLineStyle = DefaultLineStyle;
			newView.DefaultLineWidth = DefaultLineWidth;
			newView.DefaultColor = DefaultColor;
			return newView;
		}

		#endregion

		/// <summary>
		/// Creates the elements for the specified series.
		/// </summary>
		/// <param name="series">The series for creating the elements.</param>
		[ExcludeDocumentation]
		protected override void CreateElementsForSeries(Series series)
		{
			StepLineSeriesView view = series.View as StepLineSeriesView;
			// Clears the previously recorded per-value geometry before new segments are added.
			view.ClearSeriesValueRectangles();
			if (series != null && series.Values.Count > 0)
			{
				int length = series.Values.Count;
				// For n values, n points plus n-1 corners are needed. For example, 3 values give
				// P0, C1, P1, C2, P2, where C1 lies at the argument of P1 with the y of P0.
				Vector[] array = new Vector[length * 2 - 1];
				double lastY = 0;
				
				try
				{
					for (int i = 0; i < series.Values.Count; i++)
					{
						double argument = series.GetArgumentByIndex(i);
						// Corners take odd slots and reuse lastY from the previous value.
						if(i!=0)
							array[i*2 -1] = series.GetPoint(argument, lastY);
						SeriesValue value = series.Values[i] as SeriesValue;
						if (value == null)
						{
							throw ChartExceptionBuilder.SeriesValueDoesNotContainsProperty("Value");
						}
						lastY = value.Value;
						Vector point = series.GetPoint(argument, lastY);
						Vector floor = series.GetPoint(argument, 0);
						if (view != null)
							view.AddSeriesValueSegment(series.Values[i], new Segment(floor, point));
						array[i*2] = point;
					}

					// The element is created only after the loop finishes, so a failure partway
					// through leaves no line.
					CreateElement(series, array);
				}
				catch (InvalidOperationException exception)
				{
					series.Error = exception;
				}
			}
		}

	}
}
