using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace GarteTo.Framework.Drawing.Design
{
	/// <summary>
	/// Редактор FontDescriptor
	/// </summary>
    class FontDescriptorEditor : System.Drawing.Design.FontEditor
	{
		/// <summary>
		/// Диалоговое окно редактирования шрифта
		/// </summary>
		private FontDialog fontDialog = null;
	
		/// <summary>
		/// Редактирует значением
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <param name="provider">Сервис</param>
		/// <param name="value">Объект для редактирования</param>
		/// <returns>Результат редактирования</returns>
        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			//Начальное значение результата
			object result = value;

			//Проверка - поддерживает ли значение редактирование шрифтов
			if (!(value is FontDescriptor) || provider == null || provider.GetService(typeof(IWindowsFormsEditorService)) == null)
				return result;

			//Инициализация диалога
			if (fontDialog == null)
			{
				fontDialog = new FontDialog();
				fontDialog.ShowApply   = false;
				fontDialog.ShowColor   = false;
				fontDialog.AllowVerticalFonts = false;
			}

			FontDescriptor fntDesc = (FontDescriptor) value;
			using (Font sourceFont = fntDesc.GetFont())
			{
				fontDialog.Font = sourceFont;

				// The dialog is owned by the first open form, or has no owner when none is open.
				if (fontDialog.ShowDialog((Application.OpenForms.Count == 0) ? null : Application.OpenForms[0]) == DialogResult.OK)
				{
					Font newFont = fontDialog.Font;
					result = new FontDescriptor(newFont);
					// The font is disposed right after construction, so FontDescriptor must copy
					// what it needs from it.
					newFont.Dispose();
					return result;
				}

			}

			//Возвращаем значение
			return result;
		}
	}
}
