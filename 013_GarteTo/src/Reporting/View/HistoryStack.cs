using System;
using System.Collections;

namespace GarteTo.Reporting.View
{
    /// <summary>
    /// История позиций видов
    /// </summary>
    internal class HistoryStack
    {
        /// <summary>
        /// Создает новый стек
        /// </summary>
        public HistoryStack()
        {
            // Stays -1 until ClearHistory runs; every member except Position and ClearHistory
            // throws while the stack is empty.
            this.position = -1;
        }

        /// <summary>
        /// Проверяет, инициализирован ли стек
        /// </summary>
        private void CheckInit()
        {
            if (this.stack.Count == 0)
                throw ReportingExceptionBuilder.HistoryStackIsNotInitialized();
        }

        /// <summary>
        /// Текущая позиция в стеке
        /// </summary>
        public int Position
        {
            get
            {
                return this.position;
            }
        }

        /// <summary>
        /// Продвигает указатель данных на один вид вперед
        /// </summary>
        public void MoveForward()
        {
            CheckInit();
            if (this.position >= this.stack.Count - 1)
                throw ReportingExceptionBuilder.AlreadyLastPosition();
            this.position++;
        }

        /// <summary>
        /// Возвращает указатель данных на один вид относительно той позиции на которую он указывает
        /// </summary>
        public void MoveBackward()
        {
            CheckInit();
            if (this.position <= 0)
                throw ReportingExceptionBuilder.AlreadyFirstPosition();
            this.position--;
        }

        /// <summary>
        /// Проверяет, является ли текущий вид последним
        /// </summary>
        public bool IsLastPosition
        {
            get
            {
                CheckInit();
                return this.position == this.stack.Count - 1 || this.stack.Count == 0;
            }
        }

        /// <summary>
        /// Проверяет, является ли текущий вид первым
        /// </summary>
        public bool IsFirstPosition
        {
            get
            {
                CheckInit();
                return this.position == 0 || this.stack.Count == 0;
            }
        }

        /// <summary>
        /// Возвращает вид, которому соответствует текущая позиция
        /// </summary>
        public ViewController CurrentPosition
        {
            get
            {
                CheckInit();
                if (this.position >= this.stack.Count)
                    return null;
                // Returns a copy, so changes made by the caller do not alter the stored history.
                return ((ViewController)this.stack[this.position]).Clone();
            }
        }

        /// <summary>
        /// Запоминает позицию вида
        /// </summary>
        /// <param name="newPosition">Вид</param>
        public void RememberPosition(ViewController newPosition)
        {
            CheckInit();
            // Skipped when the view equals the current one by its Equals. Otherwise entries after
            // the current position are dropped and a copy of the new view becomes the last entry.
            if (CurrentPosition.Equals(newPosition))
                return;
            if (!IsLastPosition)
                this.stack.RemoveRange(this.position + 1, this.stack.Count - this.position - 1);
            this.stack.Add(newPosition.Clone());
            this.position = this.stack.Count - 1;
        }

        /// <summary>
        /// Заменяет последнюю позицию новой
        /// </summary>
        /// <param name="newPosition">Новая позиция</param>
        public void ReplaceLast(ViewController newPosition)
        {
            CheckInit();
            // Replaces the last entry, not the one at Position, and leaves Position unchanged.
            this.stack[stack.Count - 1] = newPosition.Clone();
        }

        /// <summary>
        /// Очищает историю и запоминает начальную позицию
        /// </summary>
        /// <param name="initPosition">Начальная позиция</param>
        public void ClearHistory(ViewController initPosition)
        {
            // Works on an empty stack, so this is the initializer; initPosition must not be null,
            // since it is cloned.
            this.stack.Clear();
            this.stack.Add(initPosition.Clone());
            this.position = 0;
        }

        private int position;
        private ArrayList stack = new ArrayList();
    }
}
