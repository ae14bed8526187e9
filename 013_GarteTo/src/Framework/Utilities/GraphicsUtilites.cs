using System;
using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Text;

namespace GarteTo.Framework.Utilities {
    /// <summary>
    /// Представляет общий класс для графических операций.
    /// </summary>
    /// <seealso cref="GraphicsUtilites"/>
    [ComVisible(true)]
    public sealed class GraphicsUtilites {
        private GraphicsUtilites() {
        }

        /// <summary>
        /// Возвращает размер указанной строки, как объект Vector
        /// </summary>
        /// <param name="g"><see cref="Graphics"/> объект.</param>
        /// <param name="text">Текст, размер которого требуется вычислить.</param>
        /// <param name="font">Шрифт, используемый для сроки.</param>
        public static Vector MeasureText(Graphics g, string text, Font font) {
            // Null text gives Vector.Empty. An empty string is still measured.
            if (text == null)
                return Vector.Empty;
			
            GDIPlusFormattedTextBuilder builder = new GDIPlusFormattedTextBuilder(g); // позволяет вычислить размер форматированного текста
            TextMetric metric = builder.GetTextMetric(text, new TextStyle (new FontDescriptor(font))); // вычисляем размер
            return new Vector(metric.Width, metric.Height); // возвращаем размер            
        }
		
        /// <summary>
        /// C помощью GDI и <see cref="Graphics"/> возвращает размер указанной строки, как объект Vector
        /// </summary>
        /// <param name="text">Текст, размер которого требуется вычислить.</param>
        /// <param name="font">шрифт, используемый для сроки.</param>
        public static Vector MeasureText(string text, Font font) {
            // Window handle zero gives a Graphics for the screen, and it is disposed after
            // measuring.
            using (Graphics graph = Graphics.FromHwnd(IntPtr.Zero)) {
                // In Document page units, one unit is 1/300 inch.
                graph.PageUnit = GraphicsUnit.Document;
                return MeasureText(graph, text, font);
            }
        }

        /// <summary>
        /// Масштабирует цвет.
        /// </summary>
        /// <param name="sourceColor">Цвет, который требуется промасштабировать.</param>
        /// <param name="scale">Масштаб.</param>
        /// <returns>Возвращает результат масштабирования цвета.</returns>
        public static Color ScaleColor(Color sourceColor, double scale) {
            // Products are truncated toward zero, and only the upper bound is clamped. scale must
            // not be negative, or Color.FromArgb throws ArgumentException. For example, R = 200 at
            // scale 1.5 gives 300, clamped to 255. The result is always opaque and drops the
            // source alpha.
            int r = (int)(sourceColor.R * scale);
            int g = (int)(sourceColor.G * scale);
            int b = (int)(sourceColor.B * scale);
			
            if (r > 255) {
                r = 255; // red
            }
            if (g > 255) {
                g = 255; // green
            }
            if (b > 255) {
                b = 255; // blue
            }
			
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Возвращает градиентный цвет между указанными цветами.
        /// </summary>
        /// <param name="startColor">Начальный цвет.</param>
        /// <param name="endColor">Конечный цвет.</param>
        /// <param name="position">Положение цвета.</param>
        /// <returns>Градиентный цвет.</returns>
        [ExcludeDocumentation]
        public static Color GradientColor(Color startColor, Color endColor, double position) {
            // This is linear interpolation, where position 0 gives startColor and 1 gives
            // endColor. For example, R from 0 to 200 at 0.25 gives 50. Alpha is interpolated here,
            // unlike in ScaleColor. A position outside 0..1 can give negative components, which
            // Color.FromArgb rejects.
            int a = (int)((startColor.A * (1 - position)) + (endColor.A * position));
            int r = (int)((startColor.R * (1 - position)) + (endColor.R * position));
            int g = (int)((startColor.G * (1 - position)) + (endColor.G * position));
            int b = (int)((startColor.B * (1 - position)) + (endColor.B * position));
			
            if (a > 255) {
                a = 255;
            }
            if (r > 255) {
                r = 255;
            }
            if (g > 255) {
                g = 255;
            }
            if (b > 255) {
                b = 255;
            }
			
            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Вычисляет средний цвет из двух заданных цветов.
        /// </summary>
        /// <param name="color1">Первый цвет.</param>
        /// <param name="color2">Второй цвет.</param> 
        /// <returns>Результат вычисления среднего цвета из двух заданных цветов.</returns>
        public static Color MiddleColor(Color color1, Color color2) { 
            // Integer division rounds down. For example, 255 and 0 give 127. The result is always
            // opaque.
            int r = (color1.R + color2.R) / 2; 
            int g = (color1.G + color2.G) / 2; 
            int b = (color1.B + color2.B) / 2; 

            if (r > 255) {
                r = 255; // red 
            }
             
            if (g > 255) {
                g = 255; // green 
            }
             
            if (b > 255) {
                b = 255; // blue 
            }
             
            return Color.FromArgb(r, g, b); 
        } 
    }
}
