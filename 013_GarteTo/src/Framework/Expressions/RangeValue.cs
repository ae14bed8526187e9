using System;
using System.Globalization;
using GarteTo.Framework.Serialization;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Expressions	
{
	/// <summary>
	/// Описывает значение диапазона
	/// </summary>
    [ComVisible(true)]
    public class RangeValue : IComparable
	{
		/// <summary>
		/// Нижняя граница
		/// </summary>
		private double minimum;
		
		/// <summary>
		/// Верхняя граница
		/// </summary>
		private double maximum;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="minimum">Нижняя граница</param>
		/// <param name="maximum">Верхняя граница</param>
		public RangeValue(double minimum, double maximum)
		{
			this.minimum = minimum;
			this.maximum = maximum;
		}
	
		/// <summary>
		/// Нижняя граница диапазона
		/// </summary>
		public double Minimum
		{
			get
			{
				return this.minimum;
			}
		}
	
		/// <summary>
		/// Верхняя граница диапазона
		/// </summary>
		public double Maximum
		{
			get
			{
				return this.maximum;
			}
		}
	
	

		/// <summary>
		/// Сравнивает два объекта в виде диапазонов
		/// </summary>
		/// <param name="obj">Сравниваемый объект</param>
		/// <returns>Результат сравнения</returns>
        [ExcludeDocumentation]
        public override bool Equals(object obj)
		{
			RangeValue rangeObject = obj as RangeValue;
			return (rangeObject != null && 
				rangeObject.Minimum == this.Minimum && 
				rangeObject.Maximum == this.Maximum);		
		}
	
		/// <summary>
		/// Получает хеш код текущего объекта
		/// </summary>
		/// <returns>Хеш код</returns>
        [ExcludeDocumentation]
        public override int GetHashCode()
		{
			// Only Minimum is hashed. This stays consistent with Equals, because equal ranges
			// always have equal minimums.
			return this.Minimum.GetHashCode();
		}
	
		/// <summary>
		/// Преобразует диапазон в текст
		/// </summary>
		/// <returns>Текст, описывающий диапазон</returns>
        [ExcludeDocumentation]
        public override string ToString()
		{
			// Uses the current culture, so the text is for display and not for round-tripping.
			return this.Minimum.ToString(CultureInfo.CurrentCulture) + " - " + this.Maximum.ToString(CultureInfo.CurrentCulture) ;
		}	
		/// <summary>
		/// Получает границы диапазона
		/// </summary>
		/// <param name="value">Значение для которого создается диапазон</param>
		/// <param name="rangeSize">Размер интервала диапазона</param>
		/// <param name="zeroPoint">0-ая точка диапазона</param>
		/// <returns></returns>
		public static RangeValue GetRange(double value, double rangeSize, double zeroPoint)
		{
			// Assumes rangeSize > 0. Ranges are [min, max) blocks anchored at zeroPoint. Example:
			// value 7, size 5, zero 1 gives floor(6/5) = 1, so 6–11. Value 6 also gives 6–11.
			// Value -1 with size 5, zero 0 gives floor(-0.2) = -1, so -5–0.
			double floatRangeIndex	= Math.Floor((value - zeroPoint) / rangeSize);
			double minimum			= floatRangeIndex * rangeSize + zeroPoint;
			double maximum			= (floatRangeIndex + 1) * rangeSize + zeroPoint;
			
			return new RangeValue(minimum, maximum);
		}

        [ExcludeDocumentation]
        int IComparable.CompareTo(object obj)
        {
            // Ordering uses only Minimum. Comparing with null or a non-range throws
            // ArgumentException.
            RangeValue objRange = obj as RangeValue;
            if(objRange == null)
            {
                //Сравнение с объектом null. Выбрасываем исключение
                throw new ArgumentException("", "obj");
            }
            return this.Minimum.CompareTo(objRange.Minimum);
        }
	}
}
