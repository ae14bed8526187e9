using System;
using System.Collections;
using System.Windows.Forms;

using GarteTo.Reporting.DOM;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.Components;

namespace GarteTo.Reporting.Wizards
{
	/// <summary>
	/// Специальный класс коллекции для свойств
	/// </summary>
	public class FieldWizardInfoCollection : CollectionBase
	{

		/// <summary>
		/// Добавить
		/// </summary>
		/// <param name="value">Свойство</param>
		/// <returns>Свойство</returns>
		public FieldWizardInfo Add(FieldWizardInfo value)
		{
			// CollectionBase rejects null with ArgumentNullException; duplicates are accepted.
			List.Add(value);
			return value;
		}

		/// <summary>
		/// Добавить массив
		/// </summary>
		/// <param name="values">Свойства</param>
		public void AddRange(FieldWizardInfo[] values)
		{
			// Items are added one at a time, so an exception part way leaves the earlier items in
			// the collection.
			foreach (FieldWizardInfo item in values)
				this.Add(item);
		}

		/// <summary>
		/// Удалить
		/// </summary>
		/// <param name="value">Свойство</param>
		public void Remove(FieldWizardInfo value)
		{
			// CollectionBase throws ArgumentException when the item is not in the collection.
			List.Remove(value);
		}

		/// <summary>
		/// Вставить в коллекцию
		/// </summary>
		/// <param name="index">Индекс</param>
		/// <param name="value">Свойство</param>
		public void Insert(int index, FieldWizardInfo value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Содержит ли
		/// </summary>
		/// <param name="value">Свойство</param>
		/// <returns>Результат проверки</returns>
		public bool Contains(FieldWizardInfo value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Индексатор
		/// </summary>
		/// <param name="index">Индекс</param>
		/// <returns>Свойство</returns>
		public FieldWizardInfo this[int index]
		{
			// Read-only indexer; an index outside 0..Count-1 throws ArgumentOutOfRangeException.
			get
			{
				return List[index] as FieldWizardInfo;
			}
		}

		/// <summary>
		/// Индекс для свойства
		/// </summary>
		/// <param name="value">Свойство</param>
		/// <returns>Индекс</returns>
		public int IndexOf(FieldWizardInfo value)
		{
			return List.IndexOf(value);
		}
	}
}
