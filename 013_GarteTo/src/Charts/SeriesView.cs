namespace GarteTo.Charts
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Runtime.InteropServices;
	using GarteTo.Framework;
	using GarteTo.Framework.Drawing;
	using GarteTo.Framework.Properties;
	using GarteTo.Framework.Localization;
	using GarteTo.Framework.Serialization;
	using GarteTo.Framework.Utilities;
	using GarteTo.Instrumentation.Model;

	/// <summary>
	/// Представление серии.
	/// </summary>
	[TypeConverter(typeof (GenericTypeConverter))]
	[Editor(typeof (FactoryTypeEditor), typeof (UITypeEditor))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public abstract class SeriesView
	{
		/// <summary>
		/// Создаёт набор графических элементов, выводящих данные на диаграмму.
		/// </summary>
		/// <param name="area">Область отображения.</param>
		public abstract void CreateElements(ChartArea area);
		/// <summary>
		/// Рисует маркер легенды типа Badge.
		/// </summary>
		/// <param name="graphicStream">Графический поток.</param>
		/// <param name="area">Отведённое под маркер пространство.</param>
		public abstract void PaintLegendBadge(GraphicStream graphicStream, VectorRectangle area);
		/// <summary>
		/// Признак поддерживаемости типа ValueLegendItem.
		/// </summary>
		[Browsable(false)]
		public abstract bool IsValueLegendItemSupported { get; } 
		/// Рисует маркер легенды типа ValueBadge.
		/// <param name="graphicStream">Графический поток.</param>
		/// <param name="area">Отведённое под маркер пространство.</param>
		/// <param name="seriesValueIndex">Индекс значения серии.</param>
		public abstract void PaintLegendValueBadge(GraphicStream graphicStream, VectorRectangle area, int seriesValueIndex);
		/// <summary>
		/// Создает копию экземпляра класса SeriesView.
		/// </summary>
		/// <returns>Копия экземпляра SeriesView.</returns>
		public abstract SeriesView Clone();
		
		/// <summary>
		/// Возвращает тип Value, ассоциируемого с данным View.
		/// </summary>
		public abstract Type GetSeriesValueType();		
		
		/// <summary>
		/// Возвращает расположение элемента метки.
		/// </summary>
		/// <param name="seriesValue">Значение серии.</param>
		/// <param name="labelPosition">Месторасположения метки относительно закрепляемого элемента.</param>
		/// <param name="itemSize">Размер метки в пикселах.</param>
		/// <param name="distance">Расстояние в условных единицах.</param>
		public abstract Vector GetLabelPosition(SeriesValueBase seriesValue, LabelsPosition labelPosition, Vector itemSize, double distance);
		
		/// <summary>
		/// Возвращает позицию точки, привязанной к значению.
		/// </summary>
		/// <param name="seriesValue">Значение серии.</param>
		/// <param name="labelPosition">Месторасположения элемента схемы.</param>
		/// <returns>Прямоугольник, координаты которого заданы в нормализованном итоговом представлении.</returns>
		public abstract Vector GetValuePosition(SeriesValueBase seriesValue, LabelsPosition labelPosition);

        /// <summary>
        /// Возвращает отступы по сторонам области Chart.
        /// </summary>
        public abstract double GetSideIndent();

		Series series;

		/// <summary>
		/// Серия, предоставляющая данные для отображения на графике.
		/// </summary>
		[Browsable(false)]
		public Series Series
		{
			get { return series; }
			set { series = value; }
		}
	
		Framework.Drawing.Fill fill;

		/// <summary>
		/// Получает или задает объект Fill, используемый для построения.
		/// </summary>
		[
		Category("Appearance"),
		LocalizableDescription("Charts.Description", "SeriesView.Fill", "Determines the Fill object that is used for drawing."),
		XSerializable,
		]
		public Framework.Drawing.Fill Fill
		{
			// Falls back to the series' Fill when the view has none of its own, so a null result
			// means neither is set.
			get
			{
				if (fill != null) 	return fill;
				if (Series != null) return Series.Fill;
				return null;
			}
			set 
			{
				// Compares references and raises SeriesViewChanged only when a different object is
				// assigned.
				if (fill != value)
				{
					fill = value;
					OnSeriesViewChanged(new EventArgs());
				}
			}
		}

		/// <summary>
		/// Получает необработанное значение стиля заполнения, используемое для рисования.
		/// </summary>
		[ExcludeDocumentation]
		protected Framework.Drawing.Fill StoredFill
		{
			get { return fill; }
		}

		/// <summary>
		/// Возвращает признак того, что свойство Fill должно быть записано в код формы.
		/// </summary>
		[ExcludeDocumentation]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFill()
		{
			// Checks the field rather than the property, so a fill inherited from the series is
			// not serialized into the view.
			return fill != null;
		}

		/// <summary>
		/// Производит сброс свойства Fill.
		/// </summary>
		[ExcludeDocumentation]
		[EditorBrowsable(EditorBrowsableState.Never)]	
		public void ResetFill()
		{
			// Goes through the property so that clearing also raises SeriesViewChanged.
			Fill = null;
		}

		private Hashtable seriesValuePoints = new Hashtable();


		Stroke stroke;

		/// <summary>
		/// Получает или задает стиль контура, используемый для рисования.
		/// </summary>
		[
		Category("Appearance"),
		LocalizableDescription("Charts.Description", "SeriesView.Stroke", "Determines the Stroke object that is used for painting."),
		XSerializable,
		]
		public Stroke Stroke
		{
			get 
			{
				// Falls back to the series' stroke in the same way as Fill.
				if (stroke != null) return stroke;
				if (Series != null) return Series.Stroke;
				return null;
			}
			set 
			{
				if (stroke != value)
				{
					stroke = value;
					OnSeriesViewChanged(new EventArgs());
				}
			}
		}


		/// <summary>
		/// Получает необработанное значение стиля контура, используемое для рисования.
		/// </summary>
		[ExcludeDocumentation]
		protected Stroke StoredStroke
		{
			get { return stroke; }
		}

		
		/// <summary>
		/// Возвращает признак того, что свойство Stroke должно быть записано в код формы.
		/// </summary>
		[ExcludeDocumentation]
		public bool ShouldSerializeStroke()
		{
			// Only a stroke stored on the view itself counts, not one inherited from the series.
			return stroke != null;
		}

		/// <summary>
		/// Производит сброс свойства Stroke.
		/// </summary>
		[ExcludeDocumentation]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetStroke()
		{
			Stroke = null;
		}

		/// <summary>
		/// Создаёт новый экземпляр класса <see cref="SeriesView"/>.
		/// </summary>
		protected SeriesView()
		{
		}

		/// <summary>
		/// Возвращает палитру, используемую в данном представлении.
		/// </summary>
		/// <returns>Палитра, используемая в данном представлении.</returns>
		protected Palette GetChartAreaPalette()
		{
			Palette palette = null;
			Series series = this.Series;
			if (series != null)
			{
				ChartArea area = series.ChartArea;
				if (area != null) palette = area.Palette;
			}
			return palette;
		}


		/// <summary>
		/// Возвращает стиль обводки контура для заданного индекса в палитре.
		/// </summary>
		/// <param name="index">Индекс в палитре.</param>
		/// <returns>Стиль обводки контура.</returns>
		protected Stroke GetPaletteStroke(int index)
		{
			// Stroke already includes the series' own stroke, so the palette is used only when
			// neither the view nor the series has one.
			Stroke style = Stroke;
			if (style == null && Series != null)
				style = Series.GetPaletteStroke(index);
			return style;
		}

		/// <summary>
		/// Возвращает стиль заполнения для заданного индекса  в палитре.
		/// </summary>
		/// <param name="index">Индекс в палитре.</param>
		/// <returns>Стиль заполнения.</returns>
		protected Fill GetPaletteFill(int index)
		{
			// Same order as for strokes: first the view's fill, then the series' fill, then the
			// palette entry.
			Fill style = Fill;
			if (style == null && Series != null)
				style = Series.GetPaletteFill(index);
			return style;
		}

		/// <summary>
		/// Возвращает цвет для заданного индекса в палитре.
		/// </summary>
		/// <param name="index">Индекс в палитре.</param>
		/// <returns>Цвет.</returns>
		protected Color GetPaletteColor(int index)
		{
			// With no series, the result is Transparent.
			Color color = Color.Transparent;
			if (Series != null)
			    color = Series.GetPaletteColor(index);
			return color;
		}

		/// <summary>
		/// Возвращает диапазон значений серии.
		/// </summary>
		/// <param name="series">Серия.</param>
		/// <param name="axisType">Тип оси.</param>
		/// <param name="allSeries">Все серии.</param>
		/// <returns>Объект типа <see cref="Bounds"/>, содержащий диапазон значений серии.</returns>
		public virtual Bounds GetBounds(Series series, AxisType axisType, Series[] allSeries)
		{
			Bounds bounds = series.GetSimpleBounds(axisType);
			// Non-empty bounds are rebuilt from Min and Max. Empty bounds are returned as they
			// are.
			if (!bounds.IsEmpty) bounds = new Bounds(bounds.Min, bounds.Max);
			
			return bounds;
		}

		/// <summary>
		/// Определяет является ли заданная серия, при этом не важно что она может быть детей, 
		/// новым представлением заданного типа и предоставляет данные для постоения.
		/// </summary>
		/// <param name="series">Серия.</param>
		/// <param name="seriesViewType">Тип представления серии.</param>
		/// <returns>Признак того является ли заданная серия корректной.</returns>
		protected static bool IsValidSeries (Series series, Type seriesViewType)
		{
			if (series == null || series.View == null) return false;
		
			// Requires an exact type match, so views derived from seriesViewType are not counted.
			return (series.View.GetType() == seriesViewType);
		}

		/// <summary>
		/// Возвращает массив серий, пренадлежаших заданной области и приводимых к заданному типу представления.
		/// </summary>
		/// <param name="area">Область.</param>
		/// <param name="seriesViewType">Тип получаемых серий.</param>
		/// <returns>Массив серий, пренадлежаших заданной области и приводимых к заданному типу представления.</returns>
		protected Series[] GetSeries(ChartArea area, Type seriesViewType)
		{
			if (area == null || seriesViewType == null) return new Series[0];
			return GetSeries(area.GetSeries(), seriesViewType);
		}
		// Возвращает только те серии для заданной области, которые его еще не отрисовывали.
		// При этом серии должны приводиться к заданному типу представления.
		protected Series[] GetNotPaintedSeries(ChartArea area, Type seriesViewType)
		{
			// GetSeries returns an empty array for a null area, so the loop never touches
			// area.PaintContext in that case.
			Series[] series = GetSeries(area, seriesViewType);

			ArrayList arrayList = new ArrayList();
			foreach (Series currentSeries in series)
			{
				if (!area.PaintContext.IsSeriesPainted(currentSeries)) arrayList.Add(currentSeries);
			}
			return (Series[])arrayList.ToArray(typeof (Series));
		}

		/// <summary>
		/// Фильтрует заданный массив серий возвращая только те, которые соответствуют заданному тилу представления.
		/// </summary>
		/// <param name="series">Массив серий.</param>
		/// <param name="seriesViewType">Заданный тип представления.</param>
		/// <returns>Массив серий, отфильтрованный в соответствии с заданным условием.</returns>
		protected Series[] GetSeries(Series[] series, Type seriesViewType)
		{
			if (series == null)  return new Series[0];
			
			ArrayList arrayList = new ArrayList();

			for (int i = 0; i < series.Length; i++)
			{
				Series currentSeries = series[i];
				
				if (IsValidSeries(currentSeries, seriesViewType))
					arrayList.Add(currentSeries);
			}
			
			return (Series[])arrayList.ToArray(typeof (Series));
		}

		/// <summary>
		/// Рисует маркер легенды в заданное изображение.
		/// </summary>
		/// <param name="image">Изображение.</param>
		public void PaintLegendBadgeToImage(Image image)
		{
			// The Graphics is disposed here. Series must already be set, and the series' current
			// View does the painting, not necessarily this instance.
			using (Graphics g = Graphics.FromImage(image))
			{
				VectorRectangle area = new VectorRectangle(0, 0, image.Width, image.Height);
				GraphicStream gs = CreateStream(g, area);
				series.View.PaintLegendBadge(gs, area);
			}
		}
		/// <summary>
		/// Рисует маркер легенды типа ValueBadge в заданное изображение.
		/// </summary>
		public void PaintLegendValueBadgeToImage(Image image, int seriesValueIndex)
		{
			using (Graphics g = Graphics.FromImage(image))
			{
				VectorRectangle area = new VectorRectangle(0,0, image.Width, image.Height);
				GraphicStream stream = CreateStream(g, area);
				series.View.PaintLegendValueBadge(stream, area, seriesValueIndex);
			}
		}

		private GraphicStream CreateStream(Graphics g, VectorRectangle area)
		{
			GDIPlusStream stream = new GDIPlusStream(g);
			g.PageUnit = GraphicsUnit.Pixel;
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;

			// Fills the whole image white before the badge is drawn.
			stream.FillRectangle(Color.White, area);
			return stream;
		}

		#region Events
		
		public event EventHandler SeriesViewChanged;

		/// <summary>
		/// Вызывает событие <b>SeriesViewChanged</b>, оповещая его подписчиков, что что-то свойство было изменено.
		/// </summary>
		/// <param name="args">Аргументы события.</param>
		protected void OnSeriesViewChanged(EventArgs args)
		{
			if (SeriesViewChanged != null) SeriesViewChanged(this, args);
		}
		#endregion


		int elementIndex;

		/// <summary>
		/// Возвращащает индекс для создаваемого элемента
		/// </summary>
		/// <returns>Индекс следующего элемнета</returns>
		public int GetNextElementIndex()
		{   
			// Post-increment: after a reset the calls return 0, 1, 2 and so on.
			return elementIndex++;
		}

		/// <summary>
		/// Сбрасывает индексы элементов (при это не сбрасываются маркеры)
		/// </summary>
		public void ResetElementIndex()
		{              
			elementIndex = 0;
		}

		/// <summary>
		/// Выдает текущий индекс для элемента (маркер не меняет индекс)
		/// </summary>
		public double GetCurrentElementIndex()
		{          
			// Returns the index that the next call to GetNextElementIndex will hand out, without
			// advancing it.
			return elementIndex;
		}
	}
}
