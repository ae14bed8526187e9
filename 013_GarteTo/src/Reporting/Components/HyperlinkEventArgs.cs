using System;

namespace GarteTo.Reporting.Components
{
    /// <summary>
    /// Предоставляет аргументы для события, возникающего при выводе гиперссылки в отчет.
    /// </summary>
	public class HyperlinkEventArgs : EventArgs
	{
        /// <summary>
        /// Получает значение выводимой гиперссылки.
        /// </summary>
		public string Hyperlink
		{
			get
			{
				return hyperlink;
			}
		}

        /// <summary>
        /// Возвращает или задает значение, указывающее, обработано ли событие.
        /// </summary>
		public bool Handled
		{
			get
			{
				return this.handled;
			}
			set
			{
				this.handled = value;
			}
		}

        /// <summary>
        /// This default is always replaced by the constructor argument, which may be null.
        /// </summary>
        string hyperlink = String.Empty;

        /// <summary>
        /// This starts false until a handler sets Handled.
        /// </summary>
        bool handled;

        /// <summary>
        /// Создает экземпляр класса <see cref="HyperlinkEventArgs"/>.
        /// </summary>
        /// <param name="hyperlink">Гиперссылка в формате URL.</param>
		public HyperlinkEventArgs(string hyperlink)
		{
			this.hyperlink = hyperlink;	
		}
	}
}
