using GarteTo.Reporting.DOM;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export.ExcelXml.Adapters
{
	/// <summary>
    /// Адаптер для текстовых элементов. Поддерживает выравнивание текста, направление текста, 
    /// шрифт текста, цвет заливки фона вокруг текста, Рамка текста, Цвет текста.
    /// </summary>
    [ComVisible(true)]
    public abstract class TextControlExcelXmlAdapter : ExcelXmlAdapter
    {
        /// <summary>
		/// Получить текст отрисованного текстового элемента.
		/// </summary>
		/// <param name="textControl">Текстовый элемент.</param>
		/// <returns>Текст.</returns>
		protected abstract string GetText(TextControl textControl);
		
		private CellStyle GetCellStyle(ExcelXmlFile file, TextControl t)
		{
			
			// WriteInterior treats white as no fill, so an element without Fill gets no
			// background.
			Color fillColor = Color.White;
			if (t.Fill != null)
				fillColor = t.Fill.GetReplaceColor();
			// Text defaults to black when the element has no TextFill.
			Color textColor = Color.Black;
			if (t.TextFill != null)
				textColor = t.TextFill.GetReplaceColor();
			return file.CreateCellStyle(t.Font, t.TextAlign, t.Border, t.Angle, fillColor, textColor);
		}
		
		/// <summary>Проверяет, относится ли блок ячеек этого элемента кому-то еще.</summary>
		/// <param name="file">Формируемый файл Excel.</param>
		/// <param name="r">Блок ячеек.</param>
		/// <returns>true, если никому больше этот блок ячеек не принадлежит.</returns>
		private bool CheckAround(ExcelXmlFile file, Rectangle r)
		{
			return true;
		}
		
		/// <summary>Отрисовка элемента.</summary>
		/// <param name="file">Файл Excel.</param>
		/// <param name="control">Элемент.</param>
		public override void Render(ExcelXmlFile file, ReportControl control)
		{
            Rectangle r = file.GetRange(control.PageBounds);
			if (!r.IsEmpty)
			{
				TextControl t = (TextControl)control;
				// The first element rendered into a top-left cell keeps it, and later ones with
				// the same top-left cell are dropped.
				Cell cell = file[r.Top, r.Left];
				if ((cell == null) && CheckAround(file, r))
				{
					cell = new Cell();
					file[r.Top, r.Left] = cell;
					cell.CellStyle = this.GetCellStyle(file, t);
                    cell.Text = this.GetText(t);
					// Merge counts are the spanned cells minus one, so a range three columns wide
					// gives MergeAcross 2.
					cell.MergeAcross = r.Right - r.Left - 1;
					cell.MergeDown = r.Bottom - r.Top - 1;
				}
			}
		}
	}
}
