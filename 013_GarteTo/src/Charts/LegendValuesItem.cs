using System;
using System.ComponentModel;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Localization;

namespace GarteTo.Charts
{
	/// <summary>
	/// Элемент для отображения значений серии данных в легенде.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class LegendValuesItem : LegendItem, IExpressionSite
	{
		#region Свойства

		/// <summary>
		/// Индекс элемента.
		/// </summary>
		public int Index
		{
			get
			{
				return index;
			}
		}

		/// <summary>
		/// Текст элемента.
		/// </summary>
		public override string Text
		{
			get
			{
				return text;
			}
		}

		#endregion


		#region Конструкторы

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="legend">Легенда - владелец элемента.</param>
		/// <param name="index">Индекс в серии.</param>
		/// <param name="series">Серия, из которой берется значений для отображения.</param>
		public LegendValuesItem(Legend legend, int index, Series series)
		{
			// Legend and Series are assigned before the text is built, because evaluating the
			// expression calls back into GetObject, which reads Series and index.
			Legend = legend;

			this.index = index;
			Series = series;

			string expression = Series.LegendExpression;
			// A LegendExpression that is null, empty or only whitespace falls back to the ToString
			// of the value at this index.
			if (expression != null && expression.Trim().Length > 0)
			{
				Expression exp = new Expression(expression);
				text = exp.Evaluate(typeof(string), this) as string;
				// A result that is not a string (or is null) raises an exception, so a constructed
				// item always holds a non-null text.
				if (text == null)
				{
					throw ChartExceptionBuilder.InvalidExpression();
				}
			}
			else
			{
				text = Series.Values[index].ToString();
			}
		}

		#endregion


		#region Методы

		/// <summary>
		/// Выполняет рисование значка элемента в легенде.
		/// </summary>
		/// <param name="graphicStream">Контекст рисования.</param>
		/// <param name="area">Область, попавшая в область отрисовки.</param>
		public override void PaintBadge(GraphicStream graphicStream, VectorRectangle area)
		{
			if (Series != null && Series.View != null)
			{
				Series.View.PaintLegendValueBadge(graphicStream, area, Index);
			}
		}

		#endregion


		#region IExpressionSite реализация

		/// <summary>
		/// От интерфейса GarteTo.Framework.Expressions.IExpressionSite.
		/// </summary>
		public IFunction GetFunction(string name)
		{
			// Legend expressions get no functions; names resolve only through GetObject.
			return null;
		}

		/// <summary>
		/// От интерфейса GarteTo.Framework.Expressions.IExpressionSite.
		/// </summary>
		public object GetObject(string name)
		{
			// Names are looked up as properties of the series value at this index; an unknown name
			// yields null instead of throwing.
			SeriesValueBase obj = Series.Values[index];
			PropertyDescriptor prop = TypeDescriptor.GetProperties(obj)[name];
			if (prop != null)
			{
				return prop.GetValue(obj);
			}
			return null;
		}

		#endregion


		#region Атрибуты

		private int index;

		private string text = string.Empty;

		#endregion
	}
}
