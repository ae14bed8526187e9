/*
 * Lays out stacked bars. At each argument, the positive values of all series in the group stack
 * upward from zero and the other values stack downward. Each segment is drawn by its own series'
 * view through GetElement. On the value axis, bounds come from the stacked bounds of all series
 * with this view type. When the shapes are bricks, end faces are kept only at the outer ends of
 * each stack, and all bricks share one depth.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Security.Permissions;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;
using GarteTo.Instrumentation.Model;
using GarteTo.Charts.Design;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represents a view which displays the values of the series as
	/// stacked bars.
	/// </summary>
	[ComVisible(true)]
	public class StackedBarSeriesView : BarSeriesViewBase
	{		
		#region public
		public StackedBarSeriesView()
		{
		}

		/// <summary>
		/// Returns bounds of series values for the given series and axis
		/// </summary>
		/// <param name="series">series instance</param>
		/// <param name="axisType">Type of axis (X-axis or Y-axis)</param>
		/// <param name="allSeries">array of all series. Useful if some implementation needs other series' values for calculations</param>
		/// <returns>Bounds of this series</returns>
		public override Bounds GetBounds(Series series, AxisType axisType, Series[] allSeries)
		{
			// The argument axis uses the base bounds. The value axis uses
			// AxisSeriesView.CalculateStackedValueBounds over the series in allSeries whose view
			// has this type.
			if (axisType == AxisType.Argument)
				return base.GetBounds(series, axisType, allSeries);
			else
			{
				Series []applicableSeries  = GetSeries(allSeries, GetType());
				return AxisSeriesView.CalculateStackedValueBounds(applicableSeries);
			}
		}

		#endregion

		#region protected

		protected override void CreateElements(ArgumentValuesMap map, ChartArea area)
		{
			int elementsCount = map.Count;
			List <Brick> sharedBricksList = new List <Brick>();
			for (int i = 0; i < elementsCount; i++)
			{
				double argumentValue = map.GetArgument(i);
				SeriesValueInfoCollection sList = map.GetSeriesValueInfos(argumentValue);
				int valuesCount = sList.Count;
				double zero = 0.0;
				double prevMaxValue = 0.0;
				double prevMinValue = 0.0;
				double maxValue = 0.0;
				double minValue = 0.0;

				// First pass: sums the positive values into maxValue and all others into minValue
				// at this argument; these mark the outermost segments below. Values 3, -2, 4 give
				// 7 and -2.
				for (int j = 0; j < valuesCount; j++)
				{
					SeriesValueInfo seriesValueInfo = sList[j];
					SeriesValue serieValue = seriesValueInfo.SeriesValue;
					double value = serieValue.Value;
					if (value > 0.0) maxValue += value;
					else minValue += value;
				}

				for (int i1 = 0; i1 < valuesCount; i1++)
				{
					SeriesValueInfo seriesValueInfo = sList[i1];
					SeriesValue sValue = seriesValueInfo.SeriesValue;
					Series series = seriesValueInfo.Series;

					double currentValue = sValue.Value;
					double firstValue;
					double secondValue;
					// Second pass stacks in list order: positives grow up from prevMaxValue, and
					// all others grow down from the running negative total held in zero. With 3,
					// -2, 4 the segments are 0..3, 0..-2 and 3..7. A zero value takes the negative
					// branch with equal ends.
					if (currentValue > 0.0)
					{
						firstValue = prevMaxValue;
						prevMaxValue += currentValue;
						secondValue = prevMaxValue;
					}
					else
					{
						firstValue = zero;
						zero += currentValue;
						secondValue = zero;
					}

					double ll = 0.0;
					double rr = 0.0;

					// Only non-zero values get a width of AreaWidth centered on the argument; a
					// zero keeps ll and rr at 0.0.
					if (currentValue != 0.0)
					{
						ll = argumentValue - (AreaWidth / 2);
						rr = argumentValue + (AreaWidth / 2);
					}

					// The element comes from the value's own series view, so each series keeps its
					// ViewType, image and palette.
					StackedBarSeriesView barView = (StackedBarSeriesView)series.View;

					try
					{
						// The corners are projected to screen points; GetElement normalizes the
						// rectangle whatever their order.
						Vector topLeft = series.GetPoint(rr, secondValue);
						Vector bottomRight = series.GetPoint(ll, firstValue);
						Vector size = bottomRight - topLeft;
						Element element = barView.GetElement(new VectorRectangle(topLeft, size), currentValue);
						Brick brick = element as Brick;
						if (brick != null)
						{
							// A segment ending at the positive total draws its top (or right)
							// face, and one ending at the negative total draws its bottom (or
							// left) face. Any segment ending elsewhere loses both end faces.
							if (secondValue == maxValue && secondValue > 0)
							{
								if (series.ValueAxis.Direction == AxisDirection.Y)
									brick.DrawTop = true;
								else
									brick.DrawRight = true;
							}

							if (secondValue == minValue && secondValue < 0)
							{
								if (series.ValueAxis.Direction == AxisDirection.Y)
									brick.DrawBottom = true;
								else
									brick.DrawLeft = true;
							}

							if (secondValue != minValue && secondValue != maxValue)
							{
								if (series.ValueAxis.Direction == AxisDirection.Y)
								{
									brick.DrawBottom = false;
									brick.DrawTop = false;
								}
								else
								{
									brick.DrawLeft = false;
									brick.DrawRight = false;
								}
							}
							sharedBricksList.Add(brick);
						}

						series.AddElement(element);
						// The value's segment runs along the argument's center line, from its
						// start value to its end value.
						barView.AddSeriesValueSegment(sValue, new Segment(series.GetPoint(argumentValue, firstValue), series.GetPoint(argumentValue, secondValue)));
					}
					catch (InvalidOperationException error)
					{
						series.Error = error;
					}
				}
			}

			// Every brick, across all arguments and series, gets the smallest positive
			// EffectOffset; leading zeros are skipped. Offsets 0, 8, 5, 0 give 5 for all, and
			// all-zero offsets stay 0.
			if (sharedBricksList.Count > 0)
			{
				int offset = sharedBricksList[0].EffectOffset;
				for (int i = 1; i < sharedBricksList.Count; i++)
				{
					if (offset == 0)
					{
						offset = sharedBricksList[i].EffectOffset;
						continue;
					}
					if (sharedBricksList[i].EffectOffset < offset && sharedBricksList[i].EffectOffset > 0)
						offset = sharedBricksList[i].EffectOffset;
			  	}

				for (int i = 0; i < sharedBricksList.Count; i++)
					sharedBricksList[i].EffectOffset = offset;
			}
		}

		#endregion

		#region abstract implementation

		/// <summary>
		/// Creates a copy of this series view.
		/// </summary>
		/// <returns>A copy of this series view.</returns>
		public override SeriesView Clone()
		{
			// The copy takes its stroke and fill from StoredStroke and StoredFill and shares the
			// same ColumnImage object. AreaWidth goes through its validating setter.
			StackedBarSeriesView copy = new StackedBarSeriesView();
			copy.Stroke = StoredStroke;
			copy.Fill = StoredFill;
			copy.AreaWidth = AreaWidth;
		    copy.ViewType = ViewType;
		    copy.ImageSizeMode = ImageSizeMode;
            copy.ColumnImage = ColumnImage;
            
			return copy;
		}
		#endregion
	}
}
