namespace GarteTo.Reporting.Components {
	using System;
	using GarteTo.Reporting.DOM;

	/// <summary>
	/// Содержит информацию для обработчика события GetReportParameter 
	/// класса ReportSlot.
	/// </summary>
	public class GetReportParameterEventArgs : EventArgs {

		private ParameterCollection parameters;

		/// <summary>
		/// Содержит информацию для обработчика события GetReport класса 
		/// ReportSlot.
		/// </summary>
		/// <param name="templateName">Имя шаблона отчета, загружаемого за один заход.</param>
		/// <param name="parameters">Параметры запрошенного шаблона.</param>		
		public GetReportParameterEventArgs(string templateName, ParameterCollection parameters) {
			// Both arguments are stored as passed, and nothing here rejects null.
			this.parameters = parameters;
			this.templateName = templateName;
		}
		/// <summary>
		/// Параметры шаблона, которые встретились при генерации отчета
		/// </summary>
		public ParameterCollection Parameters {
			get {
				return parameters;
			}
		}
		/// <summary>
		/// This empty default is always overwritten by the constructor, possibly with null.
		/// </summary>
		private string templateName = "";
		/// <summary>
		/// Название шаблона отчета попавшего под раздачу.
		/// </summary>
		/// <remarks>В этой версии будет всегда равен 'MainReport'</remarks>
		public string TemplateName {
			get {
				return templateName;
			}
		}		
	}
}
