namespace GarteTo.Reporting.Components
{
    using GarteTo.Reporting.DOM;
    using System;
    
    /// <summary>
    /// Предоставляет данные для события получения имен шаблонов отчетов
    /// </summary>
    public class ResolveSubReportEventArgs : EventArgs
    {
        /// <summary>
        /// Template stays null until an event handler assigns it, so null after the event means no
        /// handler supplied a template for the name.
        /// </summary>
        private Document template;
        private string templateName;
        
        /// <summary>
        /// Конструктор класса GarteTo.Reporting.Components.ResolveSubReportEventArgs.
        /// </summary>
        public ResolveSubReportEventArgs(string templateName)
        {
            this.templateName = templateName;
        }
        
        /// <summary>
        /// Представляет шаблон отчета, который возвращается в качестве результата события
        /// </summary>
        public Document Template
        {
            get { return template; }
            set { template = value; }
        }
        
        /// <summary>
        /// Получает имя отчета
        /// </summary>
        public string TemplateName
        {
            get { return templateName; }
        }
    }
}
