/*
 * Builds the bar elements for a chart. CreateElements walks every argument in the map and splits
 * the owning series view's AreaWidth evenly among the series values that share that argument. Each
 * series then turns a bar's value corner and base corner into points, which become one rectangle
 * element and one centre segment. GetStartValue picks each bar's base from a SmartValue. Clone
 * copies the view's visual settings into a new instance.
 */
using System;
using GarteTo.Charts.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Properties;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Instrumentation.Model;
using System.Runtime.InteropServices;
using GarteTo.Instrumentation.Properties;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represents bars series view.
	/// </summary>
	[ComVisible(true)]
	public class BarSeriesView : BarSeriesViewBase
	{
		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="Clone"]/*' />
		public override SeriesView Clone()
		{
			BarSeriesView view = new BarSeriesView();
			view.Stroke = Stroke;
			view.Fill = StoredFill;
			view.AreaWidth = AreaWidth;
			view.ViewType = ViewType;
			view.ColumnImage = ColumnImage;
			view.ImageSizeMode = ImageSizeMode;
			view.StartValue = StartValue;

			return view;
		}

		/// <summary>
		/// Base value for a bar. Auto gives 0 and Constant uses the value as is. Percent takes that
		/// percent of the value axis span, so 25 on an axis from 0 to 200 gives 50. The axis
		/// minimum is not added. Percent with no value axis, or any other kind, leaves 0.
		/// </summary>
		protected double GetStartValue(Series series, SmartValue startValue)
		{
			double start = 0;
			switch(startValue.Kind)
			{
				case SmartValueKind.Auto:
					start = 0;
					break;
				case SmartValueKind.Constant:
					start = startValue.Value;
					break;
				case SmartValueKind.Percent:
					if (series.ValueAxis != null)
					{
						IScale scale = (IScale)series.ValueAxis;
						start = startValue.Value * (scale.Maximum - scale.Minimum)/100.0;
					}
					break;
			}
			return start;
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="CreateElements"]/*' />
		protected override void CreateElements(ArgumentValuesMap map, ChartArea area)
		{
			int count = map.Count;

			for (int i = 0; i < count; i ++)
			{
				double argument = map.GetArgument(i);

				SeriesValueInfoCollection info = map.GetSeriesValueInfos(argument);

				int seriesValuesCount = info.Count;
				for (int j = 0; j < seriesValuesCount; j ++)
				{
					SeriesValueInfo seriesValueInfo = info[j];

					SeriesValue seriesValue = seriesValueInfo.SeriesValue;
					Series series = seriesValueInfo.Series;

					// Settings come from each value's own series view, not from this instance.
					BarSeriesView view = (BarSeriesView)series.View;

					// Each value gets an equal slot. For example, AreaWidth 0.8 shared by 4 values
					// gives 0.2 each.
					double subRange = view.AreaWidth/seriesValuesCount;

					// Right edge of slot j. For argument 3, width 0.8 and 4 values, j = 0 gives 3
					// - 0.4 + 0.2 = 2.8, so the slot spans 2.6 to 2.8.
					double argument2 = argument - view.AreaWidth/2 + subRange*(j+1);

					try
					{
						Vector point2 = series.GetPoint(argument2, seriesValue.Value);
						Vector point = series.GetPoint(argument2 - subRange, GetStartValue(series, view.StartValue));
						// Size is the vector from the value corner at the right edge to the base
						// corner at the left edge.
						Vector size = point - point2;
						Element element = view.GetElement(new VectorRectangle(point2, size), seriesValue.Value);
				
						series.AddElement(element);

						// The segment runs up the middle of the slot from value 0, not from the
						// start value, to the bar's value.
						view.AddSeriesValueSegment(seriesValue,
							new Segment(
								series.GetPoint(argument2 - subRange/2, 0),
								series.GetPoint(argument2 - subRange/2, seriesValue.Value)));
					}
					catch (InvalidOperationException e)
					{
						// The failure is stored on the series and the loop moves on, so one bad
						// point does not stop the rest.
						series.Error = e;
						continue;
					}
				}
			}
		}
	}
}
