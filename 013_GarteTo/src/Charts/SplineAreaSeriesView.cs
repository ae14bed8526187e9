/*
 * Draws a series as a filled area under a spline. CreateElementsForSeries maps each value to a
 * screen point and to a base point at value 0, then records one segment per value on the series'
 * view. It adds one element whose outline runs along the zero baseline at both ends.
 * PaintLegendBadge draws a three-point miniature of the same shape. Fill and stroke both come from
 * the palette slot at the series' palette index.
 */
using System;
using GarteTo.Framework.Drawing;
using GarteTo.Instrumentation.Model;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using System.Drawing.Drawing2D;

namespace GarteTo.Charts
{
	/// <summary>
	/// Класс, управляющий отрисовкой точек на графике в заданных координатах. 
	/// Значения точек линии сглаживаются сплайном.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SplineAreaSeriesView : SplineSeriesViewBase
	{
		#region Свойства

		/// <summary>
		/// Возвращает индекс, под которым текущий вид серии хранится в палитре.
		/// </summary>
		private int PaletteIndex
		{
			get
			{
				if (Series != null)
				{
					return Series.PaletteIndex;
				}
				// Without an attached series, palette slot 0 is used.
				return 0;
			}
		}
		#endregion


		#region Методы

		/// <summary>
		/// См. метод SeriesView - Clone().
		/// </summary>
		/// <returns>копия объекта вида серий</returns>
		public override SeriesView Clone()
		{		
			SplineAreaSeriesView clone = new SplineAreaSeriesView();
			clone.Fill = StoredFill;
			clone.Stroke = StoredStroke;
			return clone;
		}

		/// <summary>
		/// См. класс SeriesView.
		/// </summary>
		/// <param name="graphicStream">контекст рисования</param>
		/// <param name="area">область, выделенная под значок серии в легенде</param>
		public override void PaintLegendBadge(GarteTo.Framework.Drawing.GraphicStream graphicStream, GarteTo.Framework.Drawing.VectorRectangle area)
		{
			// Left-center, top-center and right-center form a hump, which the area closes down to
			// BottomLeft and BottomRight.
			Vector[] points = new Vector[] {
				area.LeftCenter,
				area.TopCenter,
				area.RightCenter
			};
			SplineAreaElement area1 = new SplineAreaElement(points, area.BottomLeft, area.BottomRight);
			area1.Fill = GetPaletteFill(PaletteIndex);
			area1.Stroke = GetPaletteStroke(PaletteIndex);
			area1.Paint(new PaintArguments(graphicStream, area));
		}
		#endregion


		#region Перегружаемые методы
		/// <summary>
		/// От класса SeriesView.
		/// </summary>
		protected override void CreateElementsForSeries(Series series)
		{
			// Segments are stored on the view attached to the series, which may be a different
			// instance. They are cleared first so that segments from earlier calculations do not
			// pile up.
			SplineAreaSeriesView thisClone = series.View as SplineAreaSeriesView;
			if (thisClone != null)
			{
				thisClone.ClearSeriesValueRectangles();
			}
			int count = series.Values.Count;
			if (count > 0)
			{
				Vector[] points = new Vector[count];
				for (int i = 0; i < count; i++)
				{
					double arg = series.GetArgumentByIndex(i);
					SeriesValue val = series.Values[i] as SeriesValue;
					if (val == null)
					{
						// Only SeriesValue entries, which carry Value, are accepted here; any
						// other value type stops element creation.
						throw ChartExceptionBuilder.SeriesValueDoesNotContainsProperty("Value");
					}
					Vector point = Vector.Empty;
					Vector basePoint = Vector.Empty;
					// A failed coordinate conversion is stored in series.Error instead of being
					// thrown, and the point stays Vector.Empty.
					try
					{
						point = series.GetPoint(arg, val.Value);
						basePoint = series.GetPoint(arg, 0);
					}
					catch (InvalidOperationException e)
					{
						series.Error = e;
					}
					points[i] = point;
					if (thisClone != null)
					{
						thisClone.AddSeriesValueSegment(val, new Segment(basePoint, point));
					}
				}
				Vector firstBasePoint = Vector.Empty;
				Vector lastBasePoint = Vector.Empty;
				try
				{
					// The base points of the first and last arguments at value 0 are where the
					// area meets the axis.
					firstBasePoint = series.GetPoint(series.GetArgumentByIndex(0), 0);
					lastBasePoint = series.GetPoint(series.GetArgumentByIndex(count - 1), 0);
				}
				catch (InvalidOperationException e)
				{
					series.Error = e;
				}
				Element element = null;
				// A spline needs at least two points. For count = 1, a Line from the first base
				// point to points[0] is added instead.
				if (count > 1)
				{
					element = new SplineAreaElement(points, firstBasePoint, lastBasePoint);
				}
				else
				{
					Line line = new Line();
					line.StartPoint = firstBasePoint;
					line.EndPoint = points[0];
					element = line;
				}
				element.Stroke = GetPaletteStroke(PaletteIndex);
				element.Fill = GetPaletteFill(PaletteIndex);
				series.AddElement(element);
			}
		}
		
		#endregion
	}
}
