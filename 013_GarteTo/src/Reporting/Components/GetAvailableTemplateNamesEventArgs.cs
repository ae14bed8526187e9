using System.Collections.Specialized;

namespace GarteTo.Reporting.Components
{
	/// <summary>
	/// Класс аргумента, передаваемого в обработчик события  ReportManager.GetAvailableTemplateNames
	/// </summary>
	public class GetAvailableTemplateNamesEventArgs : System.EventArgs
	{
		/// <summary>
		/// This holds the caller's collection itself, not a copy, so names that handlers add are
		/// visible to whoever raised the event.
		/// </summary>
		private StringCollection templateNames;
		/// <summary>
		/// Инициализирует экземпляр класса GetAvailableTemplateNamesEventArgs.
		/// </summary>
		/// <param name="templateNames">Список доступных шаблонов.</param>
		public GetAvailableTemplateNamesEventArgs(StringCollection templateNames)
		{
			this.templateNames = templateNames;
		}

		/// <summary>
		/// Возвращает список известных шаблонов отчетов.
		/// </summary>
		public StringCollection TemplateNames
		{
			get
			{
				return this.templateNames;
			}
		}
	}
}
