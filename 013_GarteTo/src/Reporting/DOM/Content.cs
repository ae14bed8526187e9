using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Объект класса <see cref="Content"/> используется для отображения содержимого, переносимого из дочернего отчета.
	/// </summary>
	[ToolboxImage(typeof(Content))]
    public class Content : SubReportBase
    {
		/// <summary>
		/// Возвращает шаблон, на основании которого отображается содержимое.
		/// </summary>
		/// <returns></returns>
		protected override Document GetTemplate()
		{
			// The displayed template comes from the engine's content report, not from a document
			// held by this element.
			return Engine.GetContentReport();
		}
    }
}
