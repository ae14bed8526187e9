using System;
using System.Drawing;
using global::QWhale.Editor;

namespace GarteTo.Reporting.QWhale.Editor
{
    /// <summary>
    /// Данные для события CustomDraw класса SyntaxEdit
    /// </summary>
    public class CustomDrawEventArgs: EventArgs
    {
        #region public fields definition
        /// <summary>
        /// Графика для рисования
        /// </summary>
        public IPainter Painter;
        /// <summary>
        /// Стадия рисования
        /// </summary>
        public DrawStage DrawStage;
        /// <summary>
        /// Состояние рисуемого объекта
        /// </summary>
        public DrawState DrawState;
        /// <summary>
        /// Прямоугольник, в который надо рисовать
        /// </summary>
        public Rectangle Rect;
        /// <summary>
        /// Информация о конкретном объекте
        /// </summary>
        public DrawInfo DrawInfo;
        /// <summary>
        /// флаг обработки, устанавливается в true если обработка состоялась и
        /// надо прекратить дальнейшее рисование.
        /// </summary>
        public bool Handled;
        #endregion        
    }
    
}
