using System;

namespace GarteTo.Framework.Drawing.QRBarCode
{
	/// <summary>
	/// Класс, описывающий ключ уровень ошибок коррекции + версия-заглушка.
	/// Используется, чтобы кэшировать версии.
	/// </summary>
	internal class MicroKeyErrorCorrection
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public MicroKeyErrorCorrection(int version, QRCodeErrorCorrectionLevel level)
		{
			this.version = version;
			this.level = level;
		}

		/// <summary>
		/// Версия, отображаемая вне этого класса
		/// </summary>
		public int Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
			}
		}

		/// <summary>
		/// Уровень коррекции, отображаемый вне этого класса
		/// </summary>
		public QRCodeErrorCorrectionLevel Level
		{
			get
			{
				return level;
			}
			set
			{
				level = value;
			}
		}

		/// <summary>
		/// Сравнивает 2 объекта на предмет одинаковости
		/// </summary>
		public override bool Equals(object obj)
		{
			// Equal only when both Level and Version match. Any other type, or null, is never
			// equal.
			MicroKeyErrorCorrection key = obj as MicroKeyErrorCorrection;
			if (key == null)
				return false;
			return ((this.Level == key.Level)&&(this.Version == key.Version));
		}

		/// <summary>
		/// Получает хэш-код
		/// </summary>
		public override int GetHashCode()
		{
			// The hash depends on both mutable properties. Changing Version or Level while the
			// instance is a key in a hash table makes it unfindable.
			return (this.Version ^ ((int)this.Level));
		}

		public override string ToString()
		{
			return "Version = "+this.Version.ToString()+" ,Error Correction Level = "+this.Level.ToString();
		}

		private int version = 1;
		private QRCodeErrorCorrectionLevel level = QRCodeErrorCorrectionLevel.H;
	}
}
