namespace GarteTo.Charts
{
	using System;
	using System.Collections;
	using GarteTo.Framework.Drawing;
	using GarteTo.Instrumentation.Model;

	/// <summary>
	/// Представление серии, привязанное к осям в системе 2D.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public abstract class AxisSeriesView : SeriesView
	{
		Hashtable seriesValueElements = new Hashtable();

		/// <summary>
		/// Возвращает позицию прямоугольника, в котором располагается элемент схемы.
		/// </summary>
		/// <param name="seriesValue">Значение серии.</param>
		/// <returns>Объект типа <see cref="Segment"/>, описывающий местоположение элемента схемы.</returns>
		protected Segment GetSegmentBySeriesValue (SeriesValueBase seriesValue)
		{
			// Null or unregistered values give Segment.Empty, which the position methods below
			// reject with an exception.
			if (seriesValue != null && seriesValueElements.ContainsKey(seriesValue)) 
				return (Segment)seriesValueElements[seriesValue];
			else return Segment.Empty;
		}

		/// <summary>
		/// Очищает набор точек связанных со значениями серии.
		/// </summary>
		protected void ClearSeriesValueRectangles()
		{
			seriesValueElements.Clear();
		}

		/// <summary>
		/// Добавляет точку, в соотвествии с заданным значением.
		/// </summary>
		/// <param name="seriesValue">Значение серии.</param>
		/// <param name="segment">Координаты точки.</param>
		protected void AddSeriesValueSegment (SeriesValueBase seriesValue, Segment segment)
		{
			// A later call for the same value replaces the earlier segment. Null values are
			// ignored.
			if (seriesValue != null)
				seriesValueElements[seriesValue] = segment;
		}

		#region Positions

		/// <summary>
		/// Возвращает точку с заданным месторасположением.
		/// </summary>
		/// <param name="segment">Отрезок.</param>
		/// <param name="position">Месторасположение точки.</param>
		/// <returns>Точка.</returns>
		protected Vector GetValuePoint(Segment segment, LabelsPosition position)
		{
			// Top maps to the segment end and Bottom to its start. Any other position returns
			// Vector.Empty.
			Vector valuePoint = Vector.Empty;
			switch (position)
			{
				case LabelsPosition.Top:
					valuePoint = segment.EndPoint;
					break;
				case LabelsPosition.Center:
					valuePoint = segment.CenterPoint;
					break;
				case LabelsPosition.Bottom:
					valuePoint = segment.StartPoint;
					break;
			}
			return valuePoint;
		}

		/// <summary>
		/// Возвращает точку позиционирования.
		/// </summary>
		/// <param name="valuePoint">Точка привязанная к значению.</param>
		/// <param name="position">Позиция точки привязанной к значению.</param>
		/// <param name="itemSize">Размер маркера.</param>
		/// <param name="negativeValue">Признак того, что значение меньше нуля.</param>
		/// <param name="distance">Расстояние между точками.</param>
		/// <returns>Точка начала позиционирования.</returns>
		protected Vector GetStartPoint(Vector valuePoint, LabelsPosition position, Vector itemSize, bool negativeValue, double distance)
		{
			Vector startPoint = Vector.Empty;
			
			// Without a series or a value axis, the offset stays Vector.Empty.
			if (Series != null)
			{
				Axis axis = Series.ValueAxis;
				if (axis != null)
				{
					if (axis.Direction == AxisDirection.X)
					{
						startPoint = new Vector(0 , (-itemSize.Y / 2));
						switch (position)
						{
							case LabelsPosition.Top:
								// Horizontal value axis: the label is centered vertically.
								// Example: itemSize (40, 10) and distance 5 give an offset of (5,
								// -5) for a positive value and (-45, -5) for a negative one.
								if (negativeValue ^ axis.Reverse) 
									startPoint.X = -itemSize.X - distance;
								else startPoint.X = distance;
								break;
							case LabelsPosition.Center:
								startPoint.X = -itemSize.X/2;
								break;
							case LabelsPosition.Bottom:
								if (negativeValue ^ axis.Reverse) 
									startPoint.X = distance;
								else startPoint.X = -itemSize.X - distance;
								break;
						}
					}
					else
					{
						startPoint = new Vector(-itemSize.X / 2, 0);
						switch (position)
						{
							case LabelsPosition.Bottom:
								if (negativeValue ^ axis.Reverse) 
									startPoint.Y = -itemSize.Y - distance;
								else startPoint.Y = distance;
								break;
							case LabelsPosition.Center:
								startPoint.Y = -itemSize.Y / 2;
								break;
							case LabelsPosition.Top:
								// Vertical value axis: the label is centered horizontally. A
								// positive value on a normal axis puts a Top label itemSize.Y +
								// distance before the point, and a negative value or a reversed
								// axis (but not both) moves it distance past the point.
								if (negativeValue ^ axis.Reverse) 
									startPoint.Y = distance;
								else startPoint.Y = -itemSize.Y - distance;
								break;
						}
					}
				}
			}
			return valuePoint + startPoint;
		}
   
		/// <summary>
		/// Возвращает расположение элемента метки.
		/// </summary>
		/// <param name="seriesValue">Значение серии.</param>
		/// <param name="labelPosition">Месторасположения метки относительно закрепляемого элемента.</param>
		/// <param name="itemSize">Размер метки в пикселах.</param>
		/// <param name="distance">Расстояние в условных единицах.</param>
		public override Vector GetLabelPosition(SeriesValueBase seriesValue, LabelsPosition labelPosition, Vector itemSize, double distance)
		{
			SeriesValue sv = seriesValue as SeriesValue;
			if (sv == null)
				throw ChartExceptionBuilder.SeriesValueDoesNotContainsProperty("Value");
			Segment segment = GetSegmentBySeriesValue(seriesValue);
			if (segment.IsEmpty) throw ChartExceptionBuilder.CanNotGetLabelPosition();
			Vector valuePoint = GetValuePoint(segment, labelPosition);
			Vector startPoint = GetStartPoint(valuePoint, labelPosition, itemSize, sv.Value < 0, distance);
			return startPoint;
		}
		
		/// <summary>
		/// Возвращает позицию точки, привязанной к значению.
		/// </summary>
		/// <param name="seriesValue">Значение серии.</param>
		/// <param name="labelPosition">Месторасположения элемента схемы.</param>
		/// <returns>Прямоугольник, координаты которого заданы в нормализованном итоговом представлении.</returns>
		public override Vector GetValuePosition(SeriesValueBase seriesValue, LabelsPosition labelPosition)
		{
			Segment segment = GetSegmentBySeriesValue(seriesValue);
            if (segment.IsEmpty) throw ChartExceptionBuilder.CanNotGetLabelPosition();
			return GetValuePoint(segment, labelPosition);
		}
		#endregion

		/// <summary>
		/// Возвращает значение аргумента и значения серий.
		/// </summary>
		/// <param name="series">Серии.</param>
		/// <returns>Значения аргументов и значений серий.</returns>
		protected static ArgumentValuesMap CreateArgumentValuesMap(Series[] series)
		{
			ArgumentValuesMap argumentValueMap = new ArgumentValuesMap();

			if (series != null)
			{
				for (int i = 0; i < series.Length; i++)
				{
					Series currentSeries = series[i];
					
					// Series without a view are skipped. Any value that is not a SeriesValue
					// aborts the whole map with an exception.
					if (currentSeries.View == null) continue;

					for (int j = 0; j < currentSeries.Values.Count; j++)
					{
						double argument = currentSeries.GetArgumentByIndex(j);
						SeriesValue seriesValue = currentSeries.Values[j] as SeriesValue;
						if (seriesValue == null)
							throw ChartExceptionBuilder.SeriesValueDoesNotContainsProperty("Value");

						// Values from all series that share an argument are collected in one list,
						// in series order.
						if (argumentValueMap.IsContainsArgument(argument))
						{
							SeriesValueInfoCollection valueInfos = argumentValueMap.GetSeriesValueInfos(argument);
							valueInfos.Add(new SeriesValueInfo(seriesValue, currentSeries));
						}
						else
						{
							SeriesValueInfoCollection newCollection = new SeriesValueInfoCollection();
							newCollection.Add(new SeriesValueInfo(seriesValue, currentSeries));

							argumentValueMap.Add(argument, newCollection);
						}
					}
				}
			}
			return argumentValueMap;
		}

		/// <summary>
		/// Возвращает диапозон значений.
		/// </summary>
		/// <param name="series">Серии.</param>
		/// <returns>Диапазон значений.</returns>
		protected static Bounds CalculateStackedValueBounds(Series[] series)
		{
			Bounds valueBounds = Bounds.Empty;
			if (series == null || series.Length == 0) return valueBounds;

			ArgumentValuesMap map = CreateArgumentValuesMap(series);

			int count = map.Count;
			for (int i = 0; i < count; i++)
			{
				// Positive and negative values are stacked separately. Example: 3, -2 and 5 at one
				// argument give sums of 8 and -2, and both are added to the range.
				double positiveSum = 0;
				double negativeSum = 0;
				bool hasNullSummand = false;
				SeriesValueInfoCollection infos = map.GetSeriesValueInfos(map.GetArgument(i));

                foreach (SeriesValueInfo info in infos)
                {
                    double val = info.SeriesValue.Value;
                    if (val < 0) negativeSum += val;
                    else if (val > 0) positiveSum += val;
                    else hasNullSummand = true;
                }

                // A zero value forces both sums into the range, so 0 is included even if one side
                // has no values. Without zeros, an all-positive column never adds 0.
                if (positiveSum > 0 || hasNullSummand)
                {
                    valueBounds.Union(positiveSum);
                }
                if (negativeSum < 0 || hasNullSummand)
                {
                    valueBounds.Union(negativeSum);
                }
			}

			if (!valueBounds.IsEmpty) 
				valueBounds.Union(new Bounds(valueBounds.Min, valueBounds.Max));
			
			return valueBounds;
		}

		/// <summary>
		/// Возвращает диапозон значений
		/// </summary>
		/// <param name="series">Серии</param>
		/// <returns>Диапазон значений</returns>
		protected static Bounds CalculateStacked100ValueBounds(Series[] series)
		{
			Bounds bounds = new Bounds();
			if (series != null)
			{
				foreach (Series checkedSeries in series)
				{
					bounds.Union(GetSeriesBoundsForStacked100SeriesView(checkedSeries));
				}
			}

			return bounds;
		}

		private static Bounds GetSeriesBoundsForStacked100SeriesView(Series series)
		{
			Bounds bounds = Bounds.Empty;
			foreach (SeriesValue seriesValue in series.Values)
			{
				// Any positive value extends the range to 100 and any negative value to -100.
				// Zeros add nothing, so a series of zeros gives empty bounds.
				if (seriesValue.Value > 0) bounds.Union(100);
				else if (seriesValue.Value < 0) bounds.Union(-100);
			}
			return bounds;
		}
 
		/// <summary>
		/// Возвращает тип Value, ассоциируемого с данным View.
		/// </summary>
		public override Type GetSeriesValueType()
		{
			return typeof (SeriesValue);
		}

		/// <summary>
		/// Рисует маркеры в легенде.
		/// </summary>
		/// <param name="g">Графический поток.</param>
		/// <param name="seriesIndex">Индекс серии в рамках того же представления графика.</param>
		/// <param name="legendSize">Размер элемента легенды.</param>
		/// <param name="centerMarker">Центр маркера.</param>
		protected void PaintLegendMarkers(GraphicStream g, Vector legendSize, Vector centerMarker, int seriesIndex)
		{
			Series series;
			series = Series;
				
			if (series == null)return;
			// A child series paints the markers of its parent series, with seriesIndex passed
			// through unchanged.
			if (series.ParentSeries != null)series = series.ParentSeries;

			foreach (Element seriesElement in series.Elements)
			{
				ValueMarkers marker = seriesElement as ValueMarkers;
				if (marker != null)
					marker.PaintInLegend(g, legendSize, centerMarker, seriesIndex);
			}

		}
	}
}
