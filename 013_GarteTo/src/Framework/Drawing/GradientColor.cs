using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Serialization;

namespace GarteTo.Framework.Drawing {
    /// <summary>
    /// Представляет цвет градиента.
    /// </summary>
    [ComVisible(true)]
    public class GradientColor {
        /// <summary>
        /// Создает объект <see cref="GradientColor"/>.
        /// </summary>
        public GradientColor() {}

        /// <summary>
        /// Создает объект <see cref="GradientColor"/> с указанным цветом и текущей позицией.
        /// </summary>
        /// <param name="color">Цвет, определяющий значение свойства <see cref="Color"/>.</param>
        /// <param name="portion">Позиция, определяющая значение свойства <see cref="Portion"/>.</param>
        public GradientColor(Color color, double portion) {
            // The constructor writes the fields directly, so this portion is stored without the
            // 0..1 clamp that the Portion setter applies.
            this.color = color;
            this.portion = portion;
        }

        /// <summary>
        /// A parameterless instance starts with Color.Empty and portion 0.
        /// </summary>
        private Color color;

        /// <summary>
        /// Возвращает или устанавливает цвет градиента.
        /// </summary>
        [XSerializable]
        public Color Color {
            get { return this.color; }
            set { this.color = value; }
        }

        private double portion;

        /// <summary>
        /// Возвращает или устанавливает текущую позицию.
        /// </summary>
        /// <remarks>Қазіргі позиция 0-ден 1-ге дейінгі мәнді қабылдайды.</remarks> 
        [XSerializable]
        public double Portion {
            get { return this.portion; }
            // The value is clamped into [0, 1]. For example, 1.5 becomes 1 and -0.2 becomes 0. NaN
            // fails both comparisons and is stored as is.
            set {
                if (value > 1) {
                    this. portion = 1;
                } else if (value < 0) {
                    this.portion = 0;
                } else {
                    this.portion = value;
                }
            }
        }
    }
}
