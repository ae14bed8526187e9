using System.Runtime.InteropServices;
using System.Drawing;

namespace GarteTo.Framework.Drawing
{
	/// <summary> 
	/// Пустой фон
	/// </summary>
    [ComVisible(true)]
	public class EmptyFill : Fill
	{
		#region Конструкторы

		/// <summary>
		/// Конструктор
		/// </summary>
		public EmptyFill()
		{
		}

		#endregion
	
		#region Методы

		/// <summary>
		/// Создает кисть для конкретного Пустого фона заданного размера прямоугольной области
		/// </summary>
		/// <param name="rect">Размеры прямоугольной области для которой необходимо создать кисть с текущим фоном</param>
		/// <returns>Кисть конкретного Пустого фона</returns>
		public override Brush CreateBrush(VectorRectangle rect)
		{
			// No brush is produced, so callers must treat null as "paint nothing".
			return null;
		}

		/// <summary>
		/// Возможный цвет, которым можно заменить фон в случае, когда фон не поддерживается
		/// </summary>
		/// <returns>Возможный цвет</returns>
		public override Color GetReplaceColor()
		{
			// Color.Empty signals that there is no substitute color.
			return Color.Empty;
		}

		/// <summary>
		/// Создает точную копию текущего фона
		/// </summary>
		/// <returns>Копия Пустого фона</returns>
		public override object Clone()
		{
			// The fill has no state, so a fresh instance is an exact copy.
			return new EmptyFill();
		}
	
		/// <summary>
		/// Сравнивает два объекта
		/// </summary>
		/// <param name="obj">Объект для сравнения</param>
		/// <returns>Истина, если объекты равны</returns>
		public override bool Equals(object obj)
		{
			// Any two EmptyFill instances are equal. A subclass instance is not equal, because the
			// exact runtime type must match.
			return (obj != null && this.GetType()== obj.GetType());
		}
	
		/// <summary>
		/// Получает хэш код для текущего объекта
		/// </summary>
		/// <returns>Хэш код</returns>
		public override int GetHashCode()
		{
			return GetType().GetHashCode();
		}
		#endregion
	}
}
