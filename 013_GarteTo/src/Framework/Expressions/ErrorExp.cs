using System.Runtime.InteropServices;

namespace GarteTo.Framework.Expressions {
    /// <summary>
    /// Represents error token in the tokens list.
    /// </summary>
    [ExcludeDocumentation]
    [ComVisible(true)]
    public class ErrorExp : AtomExp {
        #region Конструкторы
        /// <summary>
        /// Создает объект <see cref="ErrorExp"/>.
        /// </summary>
        public ErrorExp(string errorMessage, int errorPosition) {
            // The tokenizer's error is stored rather than thrown, so the failure surfaces only
            // when this token is evaluated.
            this.errorMessage = errorMessage;
            this.errorPosition = errorPosition;
        }
#endregion

        #region Методы и свойства
        private string errorMessage;

        /// <summary>
        /// Возвращает текст ошибки.
        /// </summary>
        public string ErrorMessage {
            get { return this.errorMessage; }
        }

        private int errorPosition;

        /// <summary>
        /// Возвращает позицию ошибки. 
        /// </summary>
        public int ErrorPosition {
            get { return this.errorPosition; }
        }

        /// <summary>
        /// Вычисляет значение объекта <see cref="ErrorExp"/> в указанном месте.
        /// </summary>
        /// <param name="site"><see cref="IExpressionSite"/>, где выражение рассчитывается.</param>
        /// <returns>
        /// Результат вычисления объекта <see cref="ErrorExp"/>.
        /// </returns>
        public override object Evaluate(IExpressionSite site) {
            // This never returns a value. It always throws InvalidExpressionException, with the
            // stored position written into the message text.
            throw ExpressionExceptionBuilder.InvalidExpression(this.ErrorPosition, this.ErrorMessage);
        }
#endregion
    }
}
