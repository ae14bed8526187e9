/*
 * Lays out stacked bars in which, at each argument, positive values stack up from zero and
 * negative values stack down, and each stack is scaled to its own totals, so the positive total
 * reaches the top bound and the negative total reaches the bottom bound. GetBounds hands
 * value-axis bounds to a stacked-100 calculation over the matching series. CreateElements totals
 * each argument's values, turns the running sums into axis coordinates through the
 * GetValueAxisCoordinate pair using TopValue and BottomValue, and builds bricks with edge flags
 * and one segment per value. Finally it gives every brick the same EffectOffset. The two
 * converters supply the editor presets for TopValue and BottomValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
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
	/// Offers Auto, a constant 100 and 100 percent as the standard choices for TopValue.
	/// </summary>
	internal class SmartValueStacked100TopValueConverter: SmartValueConverterBase
	{
		/// <inheritdoc />
		public override System.ComponentModel.TypeConverter.StandardValuesCollection
			GetStandardValues(ITypeDescriptorContext context)
		{
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			list.Add(SmartValue.Auto);
			list.Add(new SmartValue(SmartValueKind.Constant, 100));
			list.Add(new SmartValue(SmartValueKind.Percent, 100));
			return new System.ComponentModel.TypeConverter.StandardValuesCollection(list);
		}		
	}
	

	/// <summary>
	/// Offers Auto, a constant 0 and 0 percent as the standard choices for BottomValue.
	/// </summary>
	internal class SmartValueStacked100BottomValueConverter: SmartValueConverterBase
	{
		/// <inheritdoc />
		public override System.ComponentModel.TypeConverter.StandardValuesCollection
			GetStandardValues(ITypeDescriptorContext context)
		{
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			list.Add(SmartValue.Auto);
			list.Add(new SmartValue(SmartValueKind.Constant, 0));
			list.Add(new SmartValue(SmartValueKind.Percent, 0));
			return new System.ComponentModel.TypeConverter.StandardValuesCollection(list);
		}		
	}
    

	/// <summary>
	/// Represents a view for painting series in a bar chart style.
	/// </summary>
	[ComVisible(true)]
	public class Stacked100BarSeriesView : BarSeriesViewBase
	{
        #region Properties

        #region XProperties
		
		/// <summary>
		/// With Auto, stacks scale to the value axis's own Maximum for positive values and Minimum
		/// for negative values.
		/// </summary>
		private SmartValue topValue = SmartValue.Auto;
		private SmartValue bottomValue = SmartValue.Auto;

        /// <summary>
        /// Determines top point of the displayed elements.
        /// </summary>
		/// <value>Default is <see cref="GarteTo.Instrumentation.Model.SmartValue.Auto"/>.</value>
		[XSerializable]
		[Category("Behaviour")]
		[TypeConverter(typeof(SmartValueStacked100TopValueConverter))]
		[LocalizableDescription("Charts.Description", "Stacked100BarSeriesView.TopValue", "Determines top point of the displayed elements.")]
		[DefaultValue(typeof(SmartValue), "Auto")]
		public SmartValue TopValue
		{
			get { return topValue; }
			set 
			{
				// Assigning an equal value raises no OnSeriesViewChanged.
				if(topValue != value)
				{
					topValue = value;
					OnSeriesViewChanged(new EventArgs());
				}
			}
		}
		
		
		/// <summary>
		/// Determines the bottom point of the displayed elements.
		/// </summary>
		/// <value>Default is <see cref="GarteTo.Instrumentation.Model.SmartValue.Auto"/>.</value>
		[XSerializable]
		[Category("Behaviour")]
		[TypeConverter(typeof(SmartValueStacked100BottomValueConverter))]
		[LocalizableDescription("Charts.Description", "Stacked100BarSeriesView.BottomValue", "Determines the bottom point of the displayed elements.")]
		[DefaultValue(typeof(SmartValue), "Auto")]
		public SmartValue BottomValue
		{
			get { return bottomValue; }
			set 
			{
				if(bottomValue != value)
				{
					bottomValue = value;
					OnSeriesViewChanged(new EventArgs());
				}
			}
		}
		
		#endregion

        #endregion


		/// <summary>
		/// Gets the vallue bounds of the specified series.
		/// </summary>
		/// <param name="series">The series for calculating.</param>
		/// <param name="axisType">Type of axis to be processed.</param>
		/// <param name="allSeries">All series of the chart.</param>
		/// <returns>The bounds of the series values.</returns>
		public override Bounds GetBounds(Series series, AxisType axisType, Series[] allSeries)
		{
			// Only the value axis gets stacked-100 bounds. The argument axis behaves as in the
			// base view.
			if(axisType == AxisType.Argument)
				return base.GetBounds(series, axisType, allSeries);

			Bounds bounds = new Bounds();
			
			// A null allSeries leaves the default-constructed Bounds, not Bounds.Empty.
			if(allSeries != null)
				bounds = AxisSeriesView.CalculateStacked100ValueBounds(GetSeries(allSeries, GetType()));

			return bounds;
		}

		/// <summary>
		/// Sums one argument's values by sign. For example, values 3, -2 and 5 give Bounds(-2, 8).
		/// A zero value falls into the negative sum but adds nothing, and a null collection gives
		/// Bounds.Empty.
		/// </summary>
		private Bounds GetValuesBoundsBySeriesValueInfoCollection(SeriesValueInfoCollection seriesValueInfos)
		{
			Bounds bounds = Bounds.Empty;

			if(seriesValueInfos != null)
			{
				double positivBound = 0;
				double negativBound = 0;
				foreach (SeriesValueInfo seriesValueInfo in seriesValueInfos)
				{
					double value = seriesValueInfo.SeriesValue.Value;
					if(value > 0)
						positivBound += value;
					else
						negativBound += value;
				}
				bounds = new Bounds(negativBound, positivBound);
				
			}

			return bounds;
		}
		
		/// <summary>
		/// Scales a running sum by its share of the stack total. For example, with value 4 and
		/// totalBound 8: Auto with an axis maximum of 100 gives 50, Constant 50 gives 25, and
		/// Percent 80 gives 4/8*100*80/100 = 40. A negative value over a negative total gives a
		/// positive share, so the result takes its sign from the bound. An unlisted kind gives 0.
		/// </summary>
		internal static double GetValueAxisCoordinate(SmartValue boundValue, double totalBound, double axisBoundValue, double value)
		{
			double coordinate = 0;
			switch (boundValue.Kind)
			{
				case SmartValueKind.Auto:
					coordinate = value / totalBound * axisBoundValue;
					break;
				case SmartValueKind.Constant:
					coordinate = value / totalBound * boundValue.Value;
					break;
				case SmartValueKind.Percent:
					coordinate = value / totalBound * axisBoundValue * boundValue.Value / 100;
					break;
				default:
					break;
			}
			
			return coordinate;
		}
		
		private double GetValueAxisCoordinate(Bounds valueBounds, double value)
		{
			IScale yAxis = Series.ValueAxis;
			double coordinate = 0;
			// Zero returns at once without dividing. Positive values scale against Max and
			// negative against Min. Since a nonzero running sum and its total share a sign, the
			// divisor is nonzero. Without a value axis, the result is 0.
			if(value == 0)
				coordinate = 0;
			else if(yAxis != null)
			{
				if(value > 0)
				{
					coordinate = GetValueAxisCoordinate(TopValue, valueBounds.Max, yAxis.Maximum, value);
				}
				else
				{
					coordinate = GetValueAxisCoordinate(BottomValue, valueBounds.Min, yAxis.Minimum, value);
				}
			}
			return coordinate;
		}

		/// <summary>
		/// Iterates all arguments and values to create elements, and add it into series.
		/// </summary>
		/// <param name="map">The collection that contains arguments, series and appropriate values.</param>
		/// <param name="area">The chart's base area.</param>
		[ExcludeDocumentation]
		protected override void CreateElements(ArgumentValuesMap map, ChartArea area)
		{
			// A null map or area creates nothing.
			if (map != null && area != null)
			{
				int count = map.Count;
				List<Brick> bricksList = new List<Brick>();
				for (int i = 0; i < count; i++)
				{
					double argument = map.GetArgument(i);
					SeriesValueInfoCollection infos =
						map.GetSeriesValueInfos(argument);
					// Bounds are computed for each argument, so every stack is scaled by its own
					// totals rather than by a chart-wide total.
					Bounds currentValuesBounds = GetValuesBoundsBySeriesValueInfoCollection(infos);

					int seriesCount = infos.Count;

					// The two Coord variables are running sums in value units, one for each sign.
					// The two Value variables receive the final totals.
					double minStackedCoord = 0;
					double maxStackedCoord = 0;

					double minStackedValue = 0;
					double maxStackedValue = 0;
					
					//find max and min stacked values
					for (int valueIndex = 0; valueIndex < seriesCount; valueIndex++)
					{
						SeriesValueInfo seriesValueInfo = infos[valueIndex];
						SeriesValue seriesValue = seriesValueInfo.SeriesValue;
						double seriesValueValue = seriesValue.Value;
						if(seriesValueValue > 0)
							maxStackedValue += seriesValueValue;
						else
							minStackedValue += seriesValueValue;
					}

					// The second pass stacks values in collection order. It adds them in the same
					// order as the first pass, so the last sum of each sign equals its total
					// exactly. The cap checks below rely on this.
					for (int valueIndex = 0; valueIndex < seriesCount; valueIndex++)
					{
						SeriesValueInfo seriesValueInfo = infos[valueIndex];
						SeriesValue seriesValue = seriesValueInfo.SeriesValue;
						Series series = seriesValueInfo.Series;
						double value = seriesValue.Value;
						
						//calculating bottomStackedCoord and uptopStackedCoord
						double prevStackedValue;
						double newStackedValue;
						// A zero value takes the negative branch and yields a bar of zero height.
						if (value > 0)
						{
							prevStackedValue = maxStackedCoord;
							maxStackedCoord += value;
							newStackedValue = maxStackedCoord;
						}
						else
						{
							prevStackedValue = minStackedCoord;;
							minStackedCoord += value;
							newStackedValue = minStackedCoord;
						}

						// Trace with values 3, -2 and 5, Auto, an axis of -50 to 100 and a total
						// of 8: the first value spans 0 to 37.5, the second spans 0 to -2/-2*-50 =
						// -50, and the third spans 37.5 to 100.
						double bottomStackedCoord = GetValueAxisCoordinate(currentValuesBounds, prevStackedValue);
						double topStackedCoord = GetValueAxisCoordinate(currentValuesBounds, newStackedValue);

						// Every series at this argument shares one slot of width AreaWidth centred
						// on the argument.
						double leftArgument = argument - AreaWidth / 2;
						double rightArgument = argument + AreaWidth / 2;

						// The rectangle is given by its top-right corner and the offset from there
						// to the bottom-left corner.
						Vector bounds = series.GetPoint(rightArgument, topStackedCoord);
						Vector startPoint = series.GetPoint(leftArgument, bottomStackedCoord);
						Vector size = startPoint - bounds;

						// The element comes from the series' own view, so that view's appearance
						// applies. The cast requires every series here to use this view type.
						Stacked100BarSeriesView barSeriesView = (Stacked100BarSeriesView)(series.View);
						Element element = barSeriesView.GetElement(new VectorRectangle(bounds, size), value);
						Brick brick = element as Brick;
						if(brick != null)
						{
							// Only the outermost positive brick draws its outer cap, which is top
							// or right depending on the axis direction. Only the outermost
							// negative brick draws bottom or left.
							if(newStackedValue == maxStackedValue && newStackedValue > 0)
							{
								if(series.ValueAxis.Direction == AxisDirection.Y)
									brick.DrawTop = true;
								else
									brick.DrawRight = true;
							}
							if(newStackedValue == minStackedValue && newStackedValue < 0)
							{
								if(series.ValueAxis.Direction == AxisDirection.Y)
									brick.DrawBottom = true;
								else 
									brick.DrawLeft = true;
							}
								
							
							// Inner bricks have both caps on the stacking direction cleared. An
							// outermost brick keeps whatever flags GetElement set on its inner
							// edge.
							if(newStackedValue != minStackedValue && newStackedValue != maxStackedValue)
							{
								if(series.ValueAxis.Direction == AxisDirection.Y)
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
							bricksList.Add(brick);
						}
						
						// The element is added even when it is not a Brick. The recorded segment
						// runs along the argument itself from the bar's bottom coordinate to its
						// top coordinate.
						series.AddElement(element);
						barSeriesView.AddSeriesValueSegment(seriesValue,
							new Segment(series.GetPoint(argument, bottomStackedCoord), series.GetPoint(argument, topStackedCoord)));
					}
				}
				// Picks the smallest positive EffectOffset, skipping leading zeros. For example,
				// offsets 0, 6 and 4 give 4. That offset is then applied to every brick.
				if(bricksList.Count > 0)
				{
					int effectOffset = bricksList[0].EffectOffset;
					for (int i = 1; i < bricksList.Count; i++)
					{
						if(effectOffset == 0)
							effectOffset = bricksList[i].EffectOffset;
						else if(bricksList[i].EffectOffset < effectOffset && bricksList[i].EffectOffset > 0)
							effectOffset = bricksList[i].EffectOffset;
					}
					for (int i = 0; i < bricksList.Count; i++)
					{
						bricksList[i].EffectOffset = effectOffset;
					}
				}

			}
		}

		#region Clone

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A <see cref="SeriesView"/> that represents
		/// this instance.</returns>
		public override SeriesView Clone()
		{
			Stacked100BarSeriesView newView = new Stacked100BarSeriesView();
			newView.Stroke = StoredStroke;
			newView.Fill = StoredFill;
			// TopValue and BottomValue are cloned rather than shared with this view.
			newView.TopValue = TopValue.Clone();
			newView.BottomValue = BottomValue.Clone();
			newView.AreaWidth = AreaWidth;
			newView.ViewType = ViewType;
			newView.ImageSizeMode = ImageSizeMode;
			newView.ColumnImage = ColumnImage;
			return newView;
		}

		#endregion
	}
}
