using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	///		Редактор интерфейса свойства установки стиля.
	/// </summary>
	/// <remarks>
	///		Документация для данного класса не создана, так как класс не предназначен для непосредственного использования пользователем.
	/// </remarks>
	class StyleEditor : UITypeEditor
	{
		private IWindowsFormsEditorService edSvc = null;
		private string oldValue;

		/// <summary>
		/// Linear search by name, used to skip provider styles that the instrument already defines.
		/// </summary>
		private bool ContainStyle(ListBox list, string name)
		{
			foreach (string str in list.Items)
			{
				if (str == name)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		///		Открытие выпадающего списка выбора стиля.
		/// </summary>
		/// <param name="provider">Провайдер для получения службы.</param>
		/// <param name="value">Текущее значение.</param>
		/// <returns>Новое значение</returns>
		/// <remarks>
		///		Документация для данного класса не создана, так как класс не предназначен для непосредственного использования пользователем.
		/// </remarks>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.Instance != null && provider != null)
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				if (edSvc != null)
				{
					ListBox list = new ListBox();

					Element element = null;
					// With a multiple selection the grid passes a list, and the styles of the
					// first element are offered.
					if (context.Instance is Element)
						element = context.Instance as Element;
					else if (context.Instance is IList)
					{
						IList tempList = (IList)context.Instance;
						if (tempList.Count > 0 && tempList[0] is Element)
							element = tempList[0] as Element;
					}

					if (element != null && element.Instrument != null)
					{
						// The instrument's own styles come first, and unnamed styles are skipped.
						// Provider styles are added only when their name is not already listed.
						foreach (Instrumentation.Styles.Style style in element.Instrument.Styles)
							if (style.Name.Length != 0)
								list.Items.Add(style.Name);
						if (element.Instrument.StyleProvider != null)
						{
							foreach (Instrumentation.Styles.Style style in element.Instrument.StyleProvider.Styles)
								if (style.Name.Length != 0 &&  !ContainStyle(list, style.Name))
									list.Items.Add(style.Name);
						}
						if (value != null)
						{
							// IndexOf gives -1 for a name not in the list, which leaves nothing
							// selected.
							list.SelectedIndex = list.Items.IndexOf(value);
						}
						// A new ListBox is built on every edit, so the handler is attached to each
						// list only once.
						list.Click += new EventHandler(ValueChanged);
						// DropDownControl blocks until the drop-down closes. ValueChanged may
						// overwrite this value with the clicked name in the meantime.
						oldValue = value as string;
						edSvc.DropDownControl(list);
					}
				}
			}
			return oldValue;
		}

		/// <summary>
		///		Получение стиля оболочки диалогового окна.
		/// </summary>
		/// <param name="context">Контекст.</param>
		/// <returns>Выпадающий список.</returns>
		/// <remarks>
		///		Документация для данного класса не создана, так как класс не предназначен для непосредственного использования пользователем.
		/// </remarks>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.DropDown;

			return base.GetEditStyle(context);
		}

		void ValueChanged(object sender, EventArgs e)
		{
			if (edSvc != null)
			{
				ListBox list = sender as ListBox;
				// A click that selects no item keeps the previous value but still closes the
				// drop-down.
				if (list.SelectedIndex != -1)
				{
					oldValue = (string)list.SelectedItem;
				}
				edSvc.CloseDropDown();
			}
		}
	}
}
