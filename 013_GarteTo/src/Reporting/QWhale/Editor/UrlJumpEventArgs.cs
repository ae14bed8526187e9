using System;

namespace GarteTo.Reporting.QWhale.Editor
{
    /// <summary>
    /// Пакует данные события <see cref="SyntaxEdit.UrlJump"/>.
    /// </summary>
    public class UrlJumpEventArgs : EventArgs
    {
        /// <summary>
        /// Выделенный текст, для которого срабатывает событие.
        /// </summary>
        public string Text;

        /// <summary>
        /// Устанавливается приложением в <b>false</b>,
        /// если оно обрабатывает щелчок мыши на выделенном тексте.
        /// Если это значение остаётся равным <b>true</b>,
        /// управление щелчком мыши на выделенном тексте
        /// сохраняется за редактором.
        /// </summary>
        public bool Handled;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="text">
        /// Выделенный текст, для которого срабатывает событие.
        /// </param>
        /// <param name="handled">
        /// Начальное значение свойства <see cref="UrlJumpEventArgs.Handled"/>.
        /// </param>
        public UrlJumpEventArgs(string text, bool handled)
        {
            // Both fields are stored exactly as passed. A null text stays null, and handled is
            // only the starting value, which a handler may overwrite.
            Text = text;
            Handled = handled;
        }
    }    
}
