using System;

using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Export.ExcelXml
{
	/// <summary>
    /// Represents a cell style.
    /// </summary>
    [ComVisible(true)]
    public class CellStyle
	{
        /// <summary>
        /// Текстовое выравнивание
        /// </summary>
		private ContentAlignment textAlign;

        /// <summary>
        /// Параметры шрифта ячейки
        /// </summary>
		private FontDescriptor font;

        /// <summary>
        /// Рамка ячейки
        /// </summary>
		private Border border;

        /// <summary>
        /// Угол наклона текста. 0 - горизонтальный текст, 90 - вертикальный, 270 - перевернутый
        /// </summary>
		private int angle;

        /// <summary>
        /// Цвет заполнения ячейки
        /// </summary>
		private Color fillColor;

        /// <summary>
        /// Цвет текста ячейки
        /// </summary>
		private Color textColor;

        /// <summary>
        /// Создать экземпляр структуры CellStyle
        /// </summary>
        /// <param name="font">Параметры шрифта ячейки</param>
        /// <param name="textAlign">Текстовое выравнивание</param>
        /// <param name="border">Рамка ячейки</param>
        /// <param name="angle">Угол наклона текста</param>
        /// <param name="fillColor">Цвет заполнения ячейки</param>
        /// <param name="textColor">Цвет текста ячейки</param>
		public CellStyle(FontDescriptor font, ContentAlignment textAlign, Border border, int angle, Color fillColor, Color textColor)
		{
			// References are stored as given and the properties stay writable. Changing a style
			// after CreateCellStyle has shared it changes every cell that holds it.
			this.font = font;
			this.textAlign = textAlign;
			this.border = border;
			this.angle = angle;
			this.fillColor = fillColor;
			this.textColor = textColor;
		}
		
        /// <summary>
        /// Получить текстовое выравнивание
        /// </summary>
		public ContentAlignment TextAlign
		{
			get { return this.textAlign; }
			set { this.textAlign = value; }
		}
     
		/// <summary>
		/// Получить параметры шрифта ячейки
		/// </summary>
		public FontDescriptor Font
		{
			get { return this.font; }
			set { this.font = value; }
		}
		
		/// <summary>
		/// Получить рамку ячейки
		/// </summary>
		public Border Border
		{
			get { return this.border; }
			set { this.border = value; }
		}
		
		/// <summary>
		/// Получить угол наклона текста. 0 - горизонтальный текст, 90 - вертикальный, 270 - перевернутый
		/// </summary>
		public int Angle
		{
			get { return this.angle; }
			set { this.angle = value; }
		}
		
		/// <summary>
		/// Получить цвет заполнения ячейки
		/// </summary>
		public Color FillColor
		{
			get { return this.fillColor; }
			set { this.fillColor = value; }
		}

		/// <summary>
		/// Получить цвет текста ячейки
		/// </summary>
		public Color TextColor
		{
			get { return this.textColor; }
			set { this.textColor = value; }
		}

        /// <summary>
        /// Оверрайд.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // A constant hash agrees with Equals for any pair of equal styles; hash-based
            // collections then put all styles in one bucket.
            return 0;
        }

        /// <summary>
        /// Оверрайд.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public override bool Equals(object o)
        {
            if ((o != null) && (o is CellStyle))
            {
                CellStyle style = o as CellStyle;
                // All six settings must match; a null Border equals only another null Border.
                // Color equality also compares the colour's name, so Color.White and an ARGB white
                // count as different styles.
                return (((((style.TextAlign == this.TextAlign) 
                            && style.Font.Equals(this.Font)) 
                            && object.Equals(style.Border, this.Border)) 
                            && (style.Angle == this.angle)) 
                            && object.Equals(style.FillColor, this.FillColor)) 
                            && object.Equals(style.TextColor, this.TextColor);
            }
            return false;
        }
	}
}
