using System;

namespace GarteTo.Reporting.QWhale.Editor
{
    #region public types definition

    ///////////////////////////////////////////////////////////////////////////////
	// AutoCorrectEventArgs

	/// <summary>
	/// Пакует данные события <see cref="SyntaxEdit.OnAutoCorrect"/> &quot;автокоррекции&quot;.
	/// </summary>
	public class AutoCorrectEventArgs : EventArgs
	{
        #region public fields definition
		/// <summary>
		/// Слово из обрабатываемого текста
		/// </summary>
		public string Word;

		/// <summary>
		/// Корректирующее слово
		/// </summary>
		public string CorrectWord;

		/// <summary>
		/// Если <b>true</b> корректирующее слово найдено, 
		/// но не обязательно подставлено - редактор это сделает,
		/// когда произойдёт событие возвращает true, если
		/// нашлось корректирующее слово.
		/// </summary>
		public bool HasCorrection;
        #endregion
	}

    ///////////////////////////////////////////////////////////////////////////////
	// DrawHeaderEventArgs

    /// <summary>
    /// Пакует данные события <see cref="SyntaxEdit.OnDrawHeader"/>.
    /// </summary>
    public class DrawHeaderEventArgs : EventArgs
    {
        #region public fields definition
        /// <summary>
        /// Тэг
        /// </summary>
        public string Tag;

        /// <summary>
		/// Текст тэга
		/// </summary>
        public string Text;

		/// <summary>
		/// Было ли событие обработано
		/// </summary>
        public bool Handled;
        #endregion

        #region constructor definition
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="tag">Тэг</param>
        public DrawHeaderEventArgs(string tag)
        {
            // Only Tag is set here. Text starts as null and Handled as false, so a handler that
            // draws nothing leaves the event unhandled.
            Tag = tag;
        }
        #endregion
    }

    ///////////////////////////////////////////////////////////////////////////////
	// DrawUserMarginEventArgs

    /// <summary>
    /// Пакует данные события <see cref="SyntaxEdit.OnDrawUserMargin"/>.
    /// </summary>
	public class DrawUserMarginEventArgs : DrawHeaderEventArgs
	{
        #region public fields definition
        /// <summary>
        /// Номер строки
        /// </summary>
        public int Line;        
        #endregion

        #region constructor definition
        /// <summary>
        /// Конструктор.
        /// Инициализирует свойство <see cref="DrawUserMarginEventArgs.Tag"/> и свойство <see cref="DrawUserMarginEventArgs.Line"/>
        /// соответствующими параметрами.
        /// </summary>
        /// <param name="tag">Строка, соответствующая параметру <b>UserMargin</b> в секции <b>EditorsAppearance</b> в конфигурационном файле.</param>
        /// <param name="line">номер строки в маргине</param>
        public DrawUserMarginEventArgs(string tag, int line) : base(tag)
        {
            // The base constructor has already stored the tag before Line is assigned. Line is
            // kept as passed, with no range check, and the tag follows the same rules as in a
            // header event.
            Line = line;
        }
        #endregion
    }
    #endregion

    ///////////////////////////////////////////////////////////////////////////////
	// CreatePrintEditEventArgs

    /// <summary>
    /// Пакует данные события <see cref="SyntaxEdit.OnCreatePrintEdit"/>.
    /// </summary>
	public class CreatePrintEditEventArgs : EventArgs
	{
        #region public fields definition
        /// <summary>
        /// Окно редактора синтаксической подсветки,
        /// из которого пользователь хочет сделать предварительный просмотр.
        /// Является клоном оригинального окна,
        /// но не содержит дополнительных ассоциаций и вспомогательных окон,
        /// например, кнопок вызова диалогов замены, присоединённых ресурсов.
        /// </summary>
		public SyntaxEdit PrintEdit;        
        #endregion
	}

    /// <summary>
    /// Пакует данные события, связанного с объектом линейки.
    /// </summary>
	public class RulerEventArgs : EventArgs
    {
        #region public fields definition
        /// <summary>
        /// Ruler object.
        /// </summary>
        public object Object;
        #endregion

        #region constructor definition
        /// <summary>
        /// Конструктор.
        /// Инициализирует поле <see cref="RulerEventArgs.Object"/>.
        /// </summary>
        /// <param name="obj">
        /// Начальное значение поля <see cref="RulerEventArgs.Object"/>.
        /// </param>
        public RulerEventArgs(object obj)
        {
            // The ruler object is stored untyped and null is accepted, so handlers must check and
            // cast it themselves.
            Object = obj;
        }        
        #endregion
    }

    /// <summary>
    /// Пакует данные события <see cref="SyntaxEdit.OnKeyPreview"/>.
    /// </summary>
	public class KeyPreviewEventArgs : EventArgs
	{
        #region public fields definition

        /// <summary>
        /// Поле для сообщения KeyPreview
        /// </summary>
        public System.Windows.Forms.Message Message;

		/// <summary>
		/// Устанавливается приложением в <b>true</b>, если оно обрабатывает
		/// нажатие, и в <b>false</b>, если через редактор требуется выполнить
		/// соответствующее действие.
		/// </summary>
        public bool Handled;
        #endregion

        #region constructor definition
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="m">Сообщение KeyPreview</param>
        public KeyPreviewEventArgs(System.Windows.Forms.Message m)
        {
            // Message is a struct, so the event holds its own copy, and changes a handler makes to
            // Message do not reach the caller's variable. Handled starts false, which by the
            // field's own rule means the editor performs the action unless a handler sets it to
            // true.
            Message = m;
        }
        #endregion
    }      
}
