using System;
using GarteTo.Framework;
using System.ComponentModel;

using GarteTo.Instrumentation.Model;
using GarteTo.Framework.Model;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;

namespace GarteTo.Charts
{
	/// <summary>
	/// Вид серии в виде "градусника".
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ThermometerSeriesView: LevelSeriesView
	{
		/// <summary>
		/// Ширина "ствола" градусника.
		/// </summary>
		private double coreWidth = 10;

		/// <summary>
		/// Получает или задает ширину "ствола" градусника.
		/// </summary>
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[XSerializable]
		[Category("Appearance")]
		[LocalizableDescription("Charts.Description", "CoreWidth",
			 "Width of the thermometer core for the given series.")]
		public double CoreWidth
		{
			// The default is 10. The value is not range-checked and is passed straight to the
			// element's Width on every GetElement call.
			get{ return coreWidth; }
			set{ coreWidth = value; }
		}

		/// <summary>
		/// Переопределяет метод получения элемента визуализации. 
		/// </summary>
		/// <param name="area">Область отображения.</param>
		/// <param name="value">Отображаемое значение.</param>
		/// <param name="paletteIndex">Индекс точки в палитре.</param>
		/// <returns>Элемент визуализация.</returns>
		[ExcludeDocumentation]
		protected override Instrumentation.Model.Element GetElement(VectorRectangle area, double value, int paletteIndex)
		{
			// The cast needs the base view to return a LevelElement and throws otherwise.
			LevelElement innerElement = (LevelElement)base.GetElement (area, value, paletteIndex);
			innerElement.ShowAsThermometer = true;
			// The bulb radius is half the slot width, so the bulb fills the slot while the core
			// stays CoreWidth wide. For example, a slot 30 wide gives radius 15 around a core of
			// 10.
			innerElement.PocketRadius = area.Width / 2;
			innerElement.Width = CoreWidth;

			return innerElement;
		}

		/// <summary>
		/// Создает копию вида серии.
		/// </summary>
		/// <returns>Созданный объект.</returns>
		public override SeriesView Clone()
		{
			// Settings are copied one by one, so any new property must also be added here. The
			// level properties are cloned so that changing the copy's layers leaves this view's
			// layers alone.
			ThermometerSeriesView thermometerView = new ThermometerSeriesView();
			thermometerView.Stroke = Stroke;
			thermometerView.Fill = StoredFill;
			thermometerView.AreaWidth = AreaWidth;
			thermometerView.AciveLayer = (LevelSeriesView.LevelProperties)((ICloneable)AciveLayer).Clone ();
			thermometerView.InaciveLayer = (LevelSeriesView.LevelProperties)((ICloneable)InaciveLayer).Clone ();
			thermometerView.CoreWidth = this.CoreWidth;
			return thermometerView;
		}
	}
}
