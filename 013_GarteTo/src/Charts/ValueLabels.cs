using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using GarteTo.Framework.Text;
using GarteTo.Framework.Text.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Model;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Localization;
using GarteTo.Framework;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Instrumentation.Styles;
using GarteTo.Framework.Expressions.Design;
using GarteTo.Charts.Design;

namespace GarteTo.Charts
{
	/// <summary>
	/// Метки значений.
	/// </summary>
	[Designer(typeof(GarteTo.Charts.Design.ValueLabelsDesigner), typeof(GarteTo.Framework.Model.Design.ElementDesigner))]
	[ToolboxImage(typeof(ValueLabels))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ValueLabels : Element, System.ICloneable, IChartElement
	{
		#region Свойства

		/// <summary>
		/// Размер смещения подписей заначений от самого значения в точках.
		/// </summary>
		[Category("Geometry")]
		[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.MeasuredDoubleConverter))]
		[XSerializable]
		[LocalizableDescription("Charts.Description", "ValueLabels.Distance", "Determines label shift from series value.")]
		[DefaultValue(10)]
		public double Distance
		{
			get
			{
				return distance;
			}
			set
			{
				if (distance != value)
				{
					// Only 0 to 1000 is accepted. The check follows the equality test, so
					// assigning the current value never throws.
					if ((value < 0) || (value > 1000))
					{
						throw ExceptionBuilder.ArgumentOutOfSpecificRange("Distance", 0, 1000);
					}
					distance = value;
					// Properties that change label size or placement call Recalculate before
					// Invalidate. Angle and LineStroke only invalidate, because they are read at
					// paint time and not in Calculate.
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Определяет сдвиг подписи значений от значения.
		/// </summary>
		[XSerializable]
		[LocalizableDescription("Charts.Description", "ValueLabels.Shift", "Determines label shift.")]
		[DefaultValue(typeof(GarteTo.Framework.Drawing.Vector), "0;0")]
		[Category("Geometry")]
		public Vector Shift
		{
			get
			{
				return shift;
			}
			set
			{
				if (shift != value)
				{
					shift = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Позиция подписей значений.
		/// </summary>
		[XSerializable]
		[LocalizableDescription("Charts.Description", "ValueLabels.Position", "Determines label position.")]
		[DefaultValue(LabelsPosition.Top)]
		[Category("Behaviour")]
		public LabelsPosition Position
		{
			get
			{
				return position;
			}
			set
			{
				if (position != value)
				{
					position = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Объект инструментария, которому принадлежит метка.
		/// </summary>
		protected Series Series
		{
			get
			{
				return Parent as Series;
			}
		}

		/// <summary>
		/// Определяет шрифт, используемый при выводе текста в метках.
		/// </summary>
		[LocalizableDescription("Charts.Description", "ValueLabels.Font", "Determines the font used to display text in labels.")]
		[XSerializable]
		[Category("Appearance")]
		public FontDescriptor Font
		{
			get
			{
				if(font == null)
				{
					// With no font of its own, the label returns the style's font without storing
					// it. ShouldSerializeFont therefore stays false, and later style changes still
					// apply.
					Style style = GetStyle();
					if(style != null)
						return style.Font;
				}
				return font;
			}
			set
			{
				if(font != value)
				{
					font = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Возвращает значение, указывающее, используется ли значение свойства Font.
		/// </summary>
		[ExcludeDocumentation]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFont()
		{
			return font != null;
		}

		/// <summary>
		/// Возвращает значение свойства Font по умолчанию.
		/// </summary>
		[ExcludeDocumentation]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFont()
		{
			Font = null;
		}

		/// <summary>
		/// Объект для рисования текста.
		/// </summary>
		[LocalizableDescription("Charts.Description", "ValueLabels.TextFill", "Determines the Fill object that is used for labels drawing.")]
		[XSerializable]
		[Category("Appearance")]
		public Fill TextFill
		{
			get
			{
				return textFill;
			}
			set
			{
				if (textFill != value)
				{
					textFill = Atom.GetImmutableOrNull(value) as Fill;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Определяет формат вывода текста в метках.
		/// </summary>
		[LocalizableDescription("Charts.Description", "ValueLabels.TextFormat", "Determines text format for a label.")]
		[XSerializable]
		[Category("Appearance")]
		public TextFormat TextFormat
		{
			get
			{
				return textFormat;
			}
			set
			{
				if (textFormat != value)
				{
					textFormat = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Отступ текста в метках от границ объекта метки.
		/// </summary>
		[LocalizableDescription("Charts.Description", "ValueLabels.Margins", "Determines text shifts inside a label.")]
		[XSerializable]
		[DefaultValue(typeof(GarteTo.Framework.Drawing.Margins), "0;0;0;0")]
		[Category("Geometry")]
		public Margins Margins
		{
			get
			{
				return margins;
			}
			set
			{
				if (margins != value)
				{
					margins = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Определяет объект Stroke, используемый при выводе меток.
		/// </summary>
		[LocalizableDescription("Charts.Description", "ValueLabels.LineStroke", "Determines the Stroke object that is used for element painting.")]
		[Category("Appearance")]
		[XSerializable]
		[DefaultValue(null)]
		public Stroke LineStroke
		{
			get
			{
				return lineStroke;
			}
			set
			{
				if (lineStroke != value)
				{
					lineStroke = Atom.GetImmutableOrNull(value) as Stroke;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Формула для вычисления текста метки.
		/// </summary>
		[XSerializable]
		[DefaultValue("")]
		[Editor(typeof(GarteTo.Charts.Design.ValueLabelFormulaEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizableDescription("Charts.Description","ValueLabels.Formula", "Indicates an expression that is used to calculate label text.")]
		[Category("Behaviour")]
		public string Formula
		{
			get 
			{ 
				return formula; 
			}
			set
			{
				if (formula != value)
				{
					formula = value;
					// The cached expression is dropped, so GetTextLabel parses the new formula the
					// next time it is used.
					formulaExpression = null;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Определяет угол наклона подписи.
		/// </summary>
		[DefaultValue((double)0)]
		[LocalizableDescription("Charts.Description", "ValueLabels.Angle", "Value labels angle.")]
		[XSerializable]
		[Category("Appearance")]
		public double Angle
		{
			get 
			{ 
				return angle; 
			}
			set
			{
				if (angle != value)
				{
					angle = value;
					Invalidate();
				}
			}
		}

		#endregion


		#region Методы

		/// <summary>
		/// Выполняет переопределение объекта <see cref="GarteTo.Framework.Model.Element.GetObject"/>.
		/// </summary>
		/// <param name="name">Имя объкта, значение которого необходимо вернуть.</param>
		/// <returns>Запрашиваемый объект.</returns>
		public override object GetObject(string name)
		{
			// Names are matched case-insensitively against the public properties of the value
			// currently being labelled (set in GetTextLabel). An unmatched name goes to
			// Element.GetObject in lower case.
			name = name.ToLower();
			if (name == null) return null;
			PropertyInfo[] properties = currentValue.GetType().GetProperties();
			for (int i = 0; i < properties.Length; i++)
			{
				if (properties[i].Name.ToLower() == name)
				{
					return properties[i].GetValue(currentValue, new object[] { });
				}
			}
			return base.GetObject(name);
		}

		/// <summary>
		/// Возвращает текст метки для заданного объекта.
		/// </summary>
		/// <param name="obj">Заданный объект.</param>
		/// <remarks>
		/// Если свойство форматирования текста установлено в null, то текст метки будет получен 
		/// путем вызова метода obj.ToString(), если объект не реализует интерфейса IFormattable.
		/// </remarks>
		protected string GetTextLabel(object obj)
		{
			// currentValue must be set before evaluation, because this element is the expression
			// site and formula names resolve through GetObject, which reads currentValue.
			currentValue = obj;
			object srcObj = obj;
			if (obj != null)
			{
				// A formula takes priority. Without one, a SeriesValueBase is replaced by its
				// representation object, and any other object is formatted as it is.
				if (Formula != null && Formula.Trim().Length != 0)
				{
					if (formulaExpression == null)
					{
						formulaExpression = new Expression(Formula);
					}
					srcObj = formulaExpression.Evaluate(typeof(object), this);
				}
				else if (obj is SeriesValueBase)
				{
					srcObj = ((SeriesValueBase)obj).GetRepresentationObject();
				}
			}
			// A null value, or a formula that evaluates to null, gives an empty label text.
			string text = string.Empty;
			if (srcObj != null)
			{
				if (TextFormat != null)
				{
					text = TextFormat.FormatValue(srcObj);
				}
				else
				{
					text = srcObj.ToString();
				}
			}
			return text;
		}

		/// <summary>
		/// См. класс Element.
		/// </summary>
		protected override void Calculate()
		{
			// Labels are collected for every series returned by GetSeries. Series without a View,
			// and values whose placement throws InvalidOperationException, get no entry, so infos
			// can hold fewer labels than there are values.
			ArrayList localInfos = new ArrayList();
			Series series = Series;
			if (series != null)
			{
				Series[] curSeries = series.GetSeries();
				if (curSeries != null)
				{
					int valuesCount = 0;
					for (int i = 0; i < curSeries.Length; i++)
					{
						valuesCount += curSeries[i].Values.Count;
					}
					infos = new ValueLabelInfo[valuesCount];
					for (int j = 0; j < curSeries.Length; j++)
					{
						if (curSeries[j].View != null)
						{
							for (int i = 0; i < curSeries[j].Values.Count; i++)
							{
								VectorRectangle itemArea = VectorRectangle.Empty;
								Vector itemSize = Vector.Empty;
								Vector textSize = Vector.Empty;

								// An extra 10 units of margin is reserved around the text of every
								// label, on top of Margins. It is part of itemSize, which the view
								// uses for placement.
								Margins textAreaMargin = new Margins(0, 0, 0, 10);	// отступы области,занимаемой текстом в шрифте
								string text = GetTextLabel(curSeries[j].Values[i]);
								// Without a font the text is not measured, so the label size comes
								// from the margins alone.
								if (Font != null)
								{
									using (Font font = Font.GetFont())
									{
										textSize = GraphicsUtilites.MeasureText(text, font);
									}
								}
								itemSize = textSize + Margins.Size + textAreaMargin.Size;

								try
								{
									// Shift is added after the view has placed the label. It moves
									// the box without affecting how Distance and Position are
									// applied.
									Vector itemPosition = curSeries[j].View.GetLabelPosition(curSeries[j].Values[i], Position, itemSize, Distance) + Shift;
									// The text centre is the box origin plus the left/top margins
									// plus half the text size. Example: origin (100,50), Margins
									// left 4 and top 2, zero text-area offsets, text 40×12 gives
									// (124,58).
									Vector centerTextPoint = itemPosition + new Vector(Margins.Left, Margins.Top) + new Vector(textAreaMargin.Left, textAreaMargin.Top) + textSize / 2;
									itemArea = new VectorRectangle(itemPosition, itemSize);
									Vector valueLocation = curSeries[j].View.GetValuePosition(curSeries[j].Values[i], Position);
									localInfos.Add(new ValueLabelInfo(0, text, itemArea, TextFormat, centerTextPoint, valueLocation, textSize));
								}
								catch (InvalidOperationException)
								{
									/*
									 * Что-то произошло при расчете, игнорируем.
									 */
								}
							}
						}
					}
				}
				infos = localInfos.ToArray(typeof(ValueLabelInfo)) as ValueLabelInfo[];
			}
			else
			{
				// With no parent series infos is null; OnPaint and GetHitTest treat null as having
				// no labels.
				infos = null;
			}
		}

		/// <summary>
		/// Вызывается методом Paint для выполнения отрисовки этого элемента.
		/// </summary>
		/// <param name="args">Аргументы создания контекста рисования.</param>
		/// <param name="fill">Заливка, которую следует использовать для отрисовки элемента.</param>
		/// <param name="stroke">Обводка, которую следует использовать для отрисовки элемента.</param>
		public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
		{
			base.OnPaint(args, fill, stroke);
			if (infos != null)
			{
				foreach (ValueLabelInfo info in infos)
				{
					if (info != null)
					{
						PaintValueLabelInfo(
							info.Text,
							info.LabelArea,
							info.CenterTextPoint,
							info.ValueLocation,
							args.Stream,
							fill,
							stroke,
							info.TextSize);
					}
				}
			}
		}

		/// <summary>
		/// Выполняет отрисовку элемента.
		/// </summary>
		/// <param name="text">Текст метки.</param>
		/// <param name="itemArea">Прямоугольник, соответствующий области метки.</param>
		/// <param name="centerTextPoint">Координаты середины текста метки.</param>
		/// <param name="valueLocation">Координаты значения, к которому относится метка.</param>
		/// <param name="stream">Графический контекст.</param>
		/// <param name="fill">Заливка, которую следует использовать для отрисовки элемента.</param>
		/// <param name="stroke">Обводка, которую следует использовать для отрисовки элемента.</param>
		/// <param name="textSize">Размер текста метки.</param>
		protected virtual void PaintValueLabelInfo(
			string text, 
			VectorRectangle itemArea,
			Vector centerTextPoint,
			Vector valueLocation,
			GraphicStream stream,
			Fill fill,
			Stroke stroke,
			Vector textSize)
		{
			// Without a font nothing is drawn for the label: no box, no text and no leader line.
			if (Font != null)
			{
				stream.FillRectangle(fill, itemArea, Angle);
				stream.DrawRectangle(stroke, itemArea, Angle);
				// The text centre is rotated about the box centre by Angle, so it keeps the same
				// place inside the rotated box.
				Vector localPoint = centerTextPoint - itemArea.Center;
				Vector drawingPoint = localPoint.Rotate(Vector.ToRadians(Angle)) + itemArea.Center;
				stream.DrawText(text, Font, TextFill, drawingPoint, Angle, textSize);

				// The value point is rotated by -Angle into the box's unrotated frame, so the
				// axis-aligned Contains test works for a rotated box. A leader line is drawn only
				// when the value lies outside the box.
				Vector valueRect = valueLocation - itemArea.Center;
				Vector valuePoint = valueRect.Rotate(Vector.ToRadians(-Angle)) + itemArea.Center;
				if (!itemArea.Contains(valuePoint))
				{
					Vector topPoint = GetIntersectionPoint(itemArea, Angle, valueLocation);
					// The leader line uses LineStroke, not the stroke passed in for the box.
					stream.DrawLine(LineStroke, topPoint, valueLocation);
				}
			}
		}

		/// <summary>
		/// Вычисление координаты точки пересечения прямой и боковой стороны метки.
		/// </summary>
		private Vector GetIntersectionPoint(VectorRectangle area, double rotationAngle, Vector destinationPoint)
		{
			// Returns the point where the ray from the box centre toward destinationPoint crosses
			// the edge of the box rotated by rotationAngle. A zero width or height, or a
			// destination at the centre, returns the centre.
			Vector returned = Vector.Empty;

			if (area.Width == 0 || area.Height == 0 || destinationPoint == area.Center)	// вырожденные случаи
				returned = area.Center;
			else
			{
				double radians = Vector.ToRadians(rotationAngle);						// радианы
				Vector rotatedVector = destinationPoint - area.Center;					// вектор из центра прямоугольника до точки назначения
				Vector asu = rotatedVector.Rotate(-radians);							// вращаем его (возвращаем поворот метки в 0)
				double rotation = asu.Rotation;											// и получаем угол
				double tangent = Math.Abs(Math.Tan(rotation));							// тангенс угла
				double dx, dy;
				// If the ray rises less than half the height across half the width, it leaves
				// through a side; otherwise it leaves through the top or bottom. Example: a 40×20
				// box with tangent 0.25 gives 5 < 10, so the offset is (20,5). With tangent 1 it
				// gives 20 ≥ 10, so the offset is (10,10).
				if (tangent * area.Width / 2 < area.Height / 2)							// находим координаты (dx, dy) - смещение вектора относительно центра
				{
					dx = area.Width / 2;
					dy = tangent * area.Width / 2;
				}
				else
				{
					dx = area.Height / 2 / tangent;
					dy = area.Height / 2;
				}
				// The signs of cos and sin restore the quadrant lost by Math.Abs. The offset is
				// then rotated back by the label angle and moved to the box centre.
				returned = new Vector(Math.Sign(Math.Cos(rotation)) * dx, Math.Sign(Math.Sin(rotation)) * dy).Rotate(radians) + area.Center;
			}
			return returned;
		}

		/// <summary>
		/// Выполняет анализ попадания точки в рассматриваемый элемент. См. <see cref="GarteTo.Framework.Model.Element.GetHitTest"/>.
		/// </summary>
		public override bool GetHitTest(Vector point)
		{
			if (infos != null)
			{
				foreach (ValueLabelInfo info in infos)
				{
					if (info != null)
					{
						VectorRectangle infoRect = info.LabelArea;
						// Hit testing uses the unrotated, normalised label box, so Angle is
						// ignored here.
						if (infoRect.GetPositiveRectangle().Contains(point))
						{
							return true;
						}
					}
				}
			}
			return base.GetHitTest(point);
		}

		/// <summary>
		/// Создает копию элемента.
		/// </summary>
		/// <returns>Копия элемента.</returns>
		public object Clone()
		{
			ValueLabels labels = new ValueLabels();
			// Fills and strokes are cloned. TextFormat is assigned, so the copy shares that
			// object.
			if (Fill != null) labels.Fill = Fill.Clone() as Fill;
			if (Stroke != null) labels.Stroke = Stroke.Clone() as Stroke;
			if (TextFill != null) labels.TextFill = TextFill.Clone() as Fill;
			labels.Distance = Distance;
			labels.Shift = Shift;
			labels.Position = Position;
			// Font is read through its getter, so a font inherited from the style becomes an
			// explicit font on the copy.
			labels.Font = Font;
			if (TextFormat != null)
				labels.TextFormat = TextFormat;
			if (LineStroke != null) labels.LineStroke = LineStroke.Clone() as Stroke;
			labels.Margins = Margins;
			labels.Formula = Formula;
			labels.Name = Name;
			labels.Angle = Angle;
			return labels;
		}
		#endregion


		#region IChartElement implementation

		/// <summary>
		/// От интерфейса IChartElement.
		/// </summary>
		public void PaintLayer(PaintArguments args, ChartLayer layer)
		{
			// Labels paint only on the SeriesValues layer; every other layer is ignored.
			if (layer == ChartLayer.SeriesValues)
			{
				Paint(args);
			}
		}

		/// <summary>
		/// От интерфейса IChartElement.
		/// </summary>
		public IElement GetElementAtLayer(Vector point, ChartLayer layer)
		{
			// Hit testing is answered on the SeriesValues layer only, matching where the labels
			// are painted.
			if (layer == ChartLayer.SeriesValues && GetHitTest(point))
			{
				return this;
			}
			return null;
		}

		/// <summary>
		/// От интерфейса IChartElement.
		/// </summary>
		public void ResetMeasure()
		{
		}

		#endregion


		#region Атрибуты

		/// <summary>
		/// Дистанция от значения.
		/// </summary>
		private double distance = 10;

		/// <summary>
		/// Смещение метки.
		/// </summary>
		private Vector shift = Vector.Empty;

		/// <summary>
		/// Определяет положение метки значения.
		/// </summary>
		private LabelsPosition position;

		/// <summary>
		/// Шрифт для рисования.
		/// </summary>
		private FontDescriptor font;

		/// <summary>
		/// Объект для рисования текста.
		/// </summary>
		private Fill textFill;

		/// <summary>
		/// Определяет формат вывода текста в метках.
		/// </summary>
		private TextFormat textFormat = new TextFormat();

		/// <summary>
		/// Определяет отступ текста в метках от гравиц метки.
		/// </summary>
		private Margins margins = Margins.Empty;

		/// <summary>
		/// Указывает объект Stroke, используемый при выводе метки.
		/// </summary>
		private Stroke lineStroke;

		/// <summary>
		/// Выписанная формула.
		/// </summary>
		private string formula = string.Empty;

		/// <summary>
		/// Экземпляр класса Expression, созданный для формулы.
		/// </summary>
		private Expression formulaExpression;

		/// <summary>
		/// Определяет угол наклона подписи.
		/// </summary>
		private double angle = 0;

		/// <summary>
		/// Информация о метках значений.
		/// </summary>
		private ValueLabelInfo[] infos = new ValueLabelInfo[0];

		/// <summary>
		/// Текущее значение при выводе метки.
		/// </summary>
		private object currentValue;

		/// <summary>
		/// Хранит размер каждой метки.
		/// </summary>
		private ArrayList labelsSize = new ArrayList();

		#endregion


		#region Вложенные типы

		/// <summary>
		/// Информация о метке значения.
		/// </summary>
		private class ValueLabelInfo
		{
			#region Свойства

			/// <summary>
			/// Значение.
			/// </summary>
			public double Value
			{
				get
				{
					return value;
				}
			}

			/// <summary>
			/// Текст метки.
			/// </summary>
			public string Text
			{
				get
				{
					return text;
				}
			}

			/// <summary>
			/// Область метки.
			/// </summary>
			public VectorRectangle LabelArea
			{
				get
				{
					return labelArea;
				}
			}

			/// <summary>
			/// Координаты середины текста метки.
			/// </summary>
			public Vector CenterTextPoint
			{
				get
				{
					return centerTextPoint;
				}
			}

			/// <summary>
			/// Координаты значения, к которому относится метка.
			/// </summary>
			public Vector ValueLocation
			{
				get
				{
					return valueLocation;
				}
			}

			/// <summary>
			/// Размер текста метки.
			/// </summary>
			public Vector TextSize
			{
				get
				{
					return textSize;
				}
			}

			#endregion


			#region Конструкторы

			/// <summary>
			/// Конструктор.
			/// </summary>
			public ValueLabelInfo(double value, string text, VectorRectangle labelArea, TextFormat textFormat, Vector centerTextPoint, Vector valueLocation, Vector textSize)
			{
				this.value = value;
				this.text = text;
				this.labelArea = labelArea;
				this.centerTextPoint = centerTextPoint;
				this.valueLocation = valueLocation;
				this.textSize = textSize;
			}

			#endregion


			#region Атрибуты

			private double value;

			private string text = string.Empty;

			private VectorRectangle labelArea = VectorRectangle.Empty;

			private Vector centerTextPoint = Vector.Empty;

			private Vector valueLocation = Vector.Empty;

			private Vector textSize = Vector.Empty;

			#endregion
		}

		#endregion
	}
}
