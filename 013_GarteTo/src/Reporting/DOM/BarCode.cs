using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Framework.Drawing.QRBarCode;


namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Объект класса <see cref="BarCode"/> используется для отображения штрих-кода.
	/// </summary>
	[ToolboxImage(typeof(BarCode))]	
	[DefaultBindingProperty("Code")]
	public class BarCode : Box
	{
		/// <summary>
		/// Null means no font was set explicitly. The getter then falls back to the style's font or
		/// to DefaultFont, and ShouldSerializeFont and ResetFont depend on null keeping that
		/// meaning.
		/// </summary>
		private FontDescriptor font;

		[Category("Appearance")]
		[ReportBindable]
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "BarCode.ShowCheckDigit", "Indicates whether the check sum digits should be shown in the barcode label.")]
		[DefaultValue(false)]
		public bool ShowCheckDigit
		{
			get { return barCode.ShowCheckDigit; }
			set { barCode.ShowCheckDigit = value; }
		}

		[Category("Appearance")]
		[ReportBindable]
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "BarCode.ShowLabel", "Indicates whether the label should be drawn for the given BarCode object.")]
		[DefaultValue(true)]
		public bool ShowLabel
		{
			get { return barCode.ShowLabel; }
			set { barCode.ShowLabel = value; }
		}

		[Category("Appearance")]
		[ReportBindable]
		[XSerializable]		
		[LocalizableDescription("Reporting.Descriptions", "BarCode.CalcCheckSumm", "Indicates whether a check sum should be calculated for the given BarCode object.")]
		[DefaultValue(false)]
		public bool CalcCheckSumm
		{
			get { return barCode.CheckSumm; }
			set { barCode.CheckSumm = value; }
		}

		[Category("Appearance")]
		[ReportBindable]
        [XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "BarCode.CodeType", "Determines the type of barcode.")]
		[DefaultValue(BarCodeType.Code39)]
		public BarCodeType CodeType
		{
			get { return barCode.CodeType; }
			set { barCode.CodeType = value; }
		}

		[Category("Appearance")]
		[ReportBindable]
		[XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "BarCode.BarColor", "Determines the color of bars (the foreground color).")]
        public Color BarColor
		{
			get { return barCode.BarColor; }
			set { barCode.BarColor = value; }
		}
		
		/// <summary>
		/// Определяет, должно ли быть сериализовано свойство <see cref="BarColor"/>.
		/// </summary>
		/// <returns>true, если свойство <see cref="BarColor"/> имеет значение, отличное от значения по умолчанию, и false в противном случае.</returns>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public bool ShouldSerializeBarColor()
		{
			// Black is treated as the default and is not written out. ResetBarColor must restore
			// the same colour, or a reset value would still be serialized.
			return BarColor != Color.Black;
		}

		/// <summary>
		/// Сбрасывает значение свойства <see cref="BarColor"/> на значение по умолчанию.
		/// </summary>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public void ResetBarColor()
		{
			BarColor = Color.Black;
		}
	
        [Category("Appearance")]
        [ReportBindable]
        [XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "BarCode.BackColor", "Determines the color of spaces between the bars (the backround color).")]
        public Color BackColor
        {
            get { return barCode.BackColor; }
            set { barCode.BackColor = value; }
        }

        /// <summary>
        /// Определяет, должно ли быть сериализовано свойство <see cref="BackColor"/>.
        /// </summary>
        /// <returns>true, если свойство <see cref="BackColor"/> имеет значение, отличное от значения по умолчанию, и false в противном случае.</returns>
        public new bool ShouldSerializeBackColor()
        {
            // Transparent is the default background here. Keep it in step with ResetBackColor.
            return BackColor != Color.Transparent;
        }

        /// <summary>
        /// Сбрасывает значение свойства <see cref="BackColor"/> на значение по умолчанию.
        /// </summary>
        public new void ResetBackColor()
        {
            BackColor = Color.Transparent;
        }

		[Category("Appearance")]
		[ReportBindable]
		[XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "BarCode.LabelPosition", "Determines the label position.")]
		public BarCodeLabelPosition LabelPosition
		{
			get { return barCode.LabelPosition; }
			set { barCode.LabelPosition = value; }
		}

		/// <exclude/>
		[ExcludeDocumentation]
		public bool ShouldSerializeLabelPosition()
		{
			// BottomCenter is the default label position. Keep it in step with ResetLabelPosition.
			return LabelPosition != BarCodeLabelPosition.BottomCenter;
		}

		/// <exclude/>
		[ExcludeDocumentation]
		public void ResetLabelPosition()
		{
			LabelPosition = BarCodeLabelPosition.BottomCenter;
		}
		
		[Category("Appearance")]
		[ReportBindable]
		[XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "BarCode.TextColor", "Determines the color of the text label.")]
        public Color TextColor
		{
			get { return barCode.TextColor; }
			set { barCode.TextColor = value; }
		}
		
		/// <summary>
		/// Определяет, должно ли быть сериализовано свойство <see cref="TextColor"/>.
		/// </summary>
		/// <returns>true, если свойство <see cref="TextColor"/> имеет значение, отличное от значения по умолчанию, и false в противном случае.</returns>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public bool ShouldSerializeTextColor()
		{
			// Black is the default label colour. Keep it in step with ResetTextColor.
			return TextColor != Color.Black;
		}

		/// <summary>
		/// Сбрасывает значение свойства <see cref="TextColor"/> на значение по умолчанию.
		/// </summary>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public void ResetTextColor()
		{
			TextColor = Color.Black;
		}
     
		[Category("Appearance")]
		[ReportBindable]
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "BarCode.BarRatio", "Determines the bar ratio.")]
		[DefaultValue(2f)]
		public float BarRatio
		{
			get { return barCode.BarRatio; }
			set { barCode.BarRatio = value; }
		}

		[Category("Appearance")]
		[ReportBindable]
		[XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "BarCode.Code", "Determines the code for the BarCode control.")]
		[Editor(typeof (TextEditor), typeof (System.Drawing.Design.UITypeEditor))]
		[DefaultValue("")]
		public string Code
		{
			get { return barCode.Code; }
			set{ barCode.Code = value; }
		}

		[Category("Appearance")]
		[DefaultValue(10)]
		[ReportBindable]
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "BarCode.BarPoint", "Detepmines the bar point for japanese postal bar code.")]
		public double BarPoint
		{
			get { return barCode.BarPoint; }
			set { barCode.BarPoint = value; }
		}

		/// <summary>
		/// Возвращает или задает шрифт, используемый для отображения штрих-кода.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "BarCode.Font", "Determines the font.")]
		[XSerializable]
		[ReportBindable]
		[Category("Appearance")]
		public new FontDescriptor Font
		{
			get
			{
				// The fallback font is returned but never stored in the field. A later change to
				// the style's font is therefore still picked up, and it is not persisted as an
				// explicit font.
				if (font == null)
				{
					Style style = GetStyle();
					if (style == null)
						return DefaultFont;
					return style.Font;
				}
				return font;
			}
			set { font = value; }
		}

		/// <summary>
		/// Определяет, должно ли быть сериализовано свойство <see cref="Font"/>.
		/// </summary>
		/// <returns>true, если свойство <see cref="Font"/> имеет значение, отличное от значения по умолчанию, и false в противном случае.</returns>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public new bool ShouldSerializeFont()
		{
			// Only an explicitly assigned font is written out. A font inherited from the style or
			// from DefaultFont is not written.
			return font != null;
		}
		
		/// <summary>
		/// Сбрасывает значение свойства <see cref="Font"/> на значение по умолчанию.
		/// </summary>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public new void ResetFont()
		{
			font = null;
		}

		/// <summary>
		/// Определяет настройки генерации штрих-кода PDF417
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "BarCode.Pdf417Settings", "Determines the settings of bar code.")]
		[XSerializable]
		[Category("Appearance")]
		public Pdf417Settings Pdf417Settings 
		{
			get { return barCode.Pdf417Settings; }
			set { barCode.Pdf417Settings = value; }
		}

		/// <summary>
		/// Определяет, должно ли быть сериализовано свойство <see cref="Pdf417Settings"/>.
		/// </summary>
		/// <returns>true, если свойство <see cref="Pdf417Settings"/> имеет значение, отличное от значения по умолчанию, и false в противном случае.</returns>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public bool ShouldSerializePdf417Settings()
		{
			// The current settings are compared with a freshly constructed instance. Serialization
			// is skipped only when Equals reports a match with the defaults.
			return !Pdf417Settings.Equals(new Pdf417Settings());
		}
		
		/// <summary>
		/// Сбрасывает значение свойства <see cref="Pdf417Settings"/> на значение по умолчанию.
		/// </summary>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public void ResetPdf417Settings()
		{
			// Assigns a new default instance rather than altering the one already held by the
			// painter.
			Pdf417Settings = new Pdf417Settings();
		}

		/// <summary>
		/// Определяет настройки генерации штрих-кода QRCode.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "BarCode.QRCodeSettings", "Determines the settings of bar code.")]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[XSerializable]
		[Category("Appearance")]
		public QRCodeSettings QRCodeSettings
		{
			get { return barCode.QRCodeSettings; }
			set { barCode.QRCodeSettings = value; }
		}

		/// <summary>
		/// Определяет, должно ли быть сериализовано свойство <see cref="QRCodeSettings"/>.
		/// </summary>
		/// <returns>true, если свойство <see cref="QRCodeSettings"/> имеет значение, отличное от значения по умолчанию, и false в противном случае.</returns>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public bool ShouldSerializeQRCodeSettings()
		{
			// Same default test as for Pdf417Settings. The settings are omitted only when Equals
			// matches a newly constructed QRCodeSettings.
			return !QRCodeSettings.Equals(new QRCodeSettings());
		}
		
		/// <summary>
		/// Сбрасывает значение свойства <see cref="QRCodeSettings"/> на значение по умолчанию.
		/// </summary>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public void ResetQRCodeSettings()
		{
			QRCodeSettings = new QRCodeSettings();
		}

		/// <summary>
		/// Определяет настройки генерации штрих-кода MicroQRCode.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "BarCode.QRCodeSettings", "Determines the settings of bar code.")]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[XSerializable]
		[Category("Appearance")]
		public MicroQRCodeSettings MicroQRCodeSettings
		{
			get { return barCode.MicroQRCodeSettings; }
			set { barCode.MicroQRCodeSettings = value; }
		}

		/// <summary>
		/// Определяет, должно ли быть сериализовано свойство <see cref="MicroQRCodeSettings"/>.
		/// </summary>
		/// <returns>true, если свойство <see cref="MicroQRCodeSettings"/> имеет значение, отличное от значения по умолчанию, и false в противном случае.</returns>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public bool ShouldSerializeMicroQRCodeSettings()
		{
			// Same default test as for the other settings objects, using a newly constructed
			// MicroQRCodeSettings.
			return !MicroQRCodeSettings.Equals(new MicroQRCodeSettings());
		}
		
		/// <summary>
		/// Сбрасывает значение свойства <see cref="MicroQRCodeSettings"/> на значение по умолчанию.
		/// </summary>
		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public void ResetMicroQRCodeSettings()
		{
			MicroQRCodeSettings = new MicroQRCodeSettings();
		}

		/// <exclude/>
		protected override void PopulateProperties(ReportControl production)
		{
			base.PopulateProperties(production);
			// The production control comes from CreateBlankControl, which always returns a
			// BarCode, so the cast yields a BarCode on that path.
			BarCode code = production as BarCode;
			// The font is copied only when it was set explicitly. Otherwise the produced control
			// keeps resolving its font from its own style or default.
			if (ShouldSerializeFont()) 
				code.Font = Font;
			code.BackColor = BackColor;
			code.BarColor = BarColor;
			code.BarRatio = BarRatio;
			code.Code = Code;
			code.BarPoint = BarPoint;
			code.CodeType = CodeType;
			code.ShowLabel = ShowLabel;
			code.LabelPosition = LabelPosition;
			code.TextColor = TextColor;
			code.ShowCheckDigit = ShowCheckDigit;
			code.Angle = Angle;
			code.CalcCheckSumm = CalcCheckSumm;
			code.Pdf417Settings = Pdf417Settings;
			code.QRCodeSettings = QRCodeSettings;
			code.MicroQRCodeSettings = MicroQRCodeSettings;
		}

		/// <exclude/>
		public override void Render()
		{
			// The steps run in order: create a blank control, copy the settings, position it, then
			// add it to the production page.
			BarCode production = (BarCode) CreateBlankControl();
			PopulateProperties(production);
			RenderLocation(production);
			Engine.ProductionPage.Controls.Add(production);
		}

		/// <exclude/>
		protected override ReportControl CreateBlankControl()
		{
			return new BarCode();
		}

		/// <exclude/>
		public override void InitNew()
		{
			// A newly placed element gets a sample code and a bar point of 10, so it draws
			// something in the designer straight away.
			Code = "123456";
			BarPoint = 10;
		}

		/// <exclude/>
        protected override void PaintContent(PaintArguments args, RectangleF contentRectangle)
		{
            base.PaintContent(args, contentRectangle);
            System.Drawing.Graphics graphics = args.Graphics;

            // The font is resolved on every paint, so a change in the style's font reaches the
            // painter before drawing.
            barCode.Font = Font;
            barCode.DrawBarCode(graphics, contentRectangle);
			// For Japan_Postal the painter determines the size itself. The element is resized to
			// match after drawing, which changes Size during painting.
			if (barCode.CodeType == BarCodeType.Japan_Postal)
				Size = (Vector)barCode.BarCodeSize;
		}

		/// <summary>
		/// Every barcode setting except Font is stored only in this painter, and the public
		/// properties simply pass through to it. Field initializers run before any property can be
		/// set, so the painter always exists when the designer or the serializer assigns values.
		/// </summary>
		private readonly BarCodePainter barCode = new BarCodePainter();

		/// <exclude/>
		protected readonly FontDescriptor DefaultFont = new FontDescriptor("Arial", 12);
	}
}
