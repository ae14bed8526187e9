using System;
using System.Runtime.InteropServices;
using System.Text;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework.Expressions {
    /// <summary>
    /// Класс, предназначенный для упрощения создания различных исключений.
    /// </summary>
    [ExcludeDocumentation]
    [ComVisible(true)]
    public class ExpressionExceptionBuilder {
        /// <summary>
        /// Only static members are exposed; the private constructor keeps the class from being
        /// instantiated.
        /// </summary>
        private ExpressionExceptionBuilder() { }

#region Чтение фильтра

        /// <summary>
        /// Создает исключение <see cref="InvalidSyntaxException"/>, свидетельствующее о том, 
        /// что используемый синтаксис не является верным. 
        /// </summary>
        /// <param name="errorPosition">Позиция во входной строке, в которой произошла ошибка.</param> 
        /// <param name="expected">Ошибочный элемент входной строки.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception Expected(int errorPosition, string expected) {
            // The message comes from the "Framework.Expressions.Exceptions" section under the key
            // "Expected". The English text carries a {0} placeholder that receives expected, so a
            // translation of this key needs the same placeholder.
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions", 
                "Expected", "Expected '{0}'", expected);
            // Each builder returns the exception instead of throwing it, so callers write "throw
            // ExpressionExceptionBuilder.Xxx(...)", as ErrorExp.Evaluate does. For syntax errors
            // the position travels as a separate value in InvalidSyntaxException, not in the
            // message text.
            return new InvalidSyntaxException(message, errorPosition);
        }

        /// <summary>
        /// Создает исключение <see cref="InvalidSyntaxException"/>, свидетельствующее о том, 
        /// что был ожидан идентификатор. 
        /// </summary>
        /// <param name="errorPosition">Позиция во входной строке, в которой произошла ошибка.</param> 
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception IdentifierExpected(int errorPosition) {
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions", 
                "IdentifierExpected", "Identifier expected");
            return new InvalidSyntaxException(message, errorPosition);
        }

        /// <summary>
        /// Создает исключение <see cref="InvalidSyntaxException"/>, свидетельствующее о том, 
        /// что ожидался либо объект, либо функция. 
        /// </summary>
        /// <param name="errorPosition">Позиция во входной строке, в которой произошла ошибка.</param> 
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception ObjectOrFunctionExpected(int errorPosition) {
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions", 
                "ObjectOrFunctionExpected", "Object or function expected");
            return new InvalidSyntaxException(message, errorPosition);
        }

        /// <summary>
        /// Создает исключение <see cref="InvalidSyntaxException"/>, свидетельствующее о том, 
        /// был получен неожиданный символ. 
        /// </summary>
        /// <param name="errorPosition">Позиция во входной строке, в которой произошла ошибка.</param> 
        /// <param name="ivalidSymbol">Неожиданный символ.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception InvalidSymbol(int errorPosition, char ivalidSymbol) {
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions", 
                "InvalidSymbol", "Invalid symbol '{0}'", ivalidSymbol);
            return new InvalidSyntaxException(message, errorPosition);
        }

        /// <summary>
        /// Создает исключение <see cref="InvalidSyntaxException"/>, свидетельствующее о том, 
        /// что был ожидан доступ к свойству или вызов функции. 
        /// </summary>
        /// <param name="errorPosition">Позиция во входной строке, в которой произошла ошибка.</param> 
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception PropertyOrMethodRequired(int errorPosition) {
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions", 
                "PropertyOrMethodRequired", "Object member or function required");
            return new InvalidSyntaxException(message, errorPosition);
        }

        /// <summary>
        /// Создает общее исключение <see cref="InvalidSyntaxException"/>, свидетельствующее о том, 
        /// что обнаружена ошибка в выражении. 
        /// </summary>
        /// <param name="errorPosition">Позиция во входной строке, в которой произошла ошибка.</param> 
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception SyntaxError(int errorPosition) {
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions",
                "SyntaxError", "Syntax error");
            return new InvalidSyntaxException(message, errorPosition);
        }

        /// <summary>
        /// Создает исключение <see cref="InvalidExpressionException"/>, свидетельствующее об общей ошибке в выражении.
        /// </summary>
        /// <param name="errorPosition">Позиция во входной строке, в которой произошла ошибка.</param>
        /// <param name="errorMessage">Текст ошибки</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns> 
        public static Exception InvalidExpression(int errorPosition, string errorMessage) {
            // Unlike the syntax builders, this one writes the position into the message text.
            // Placeholder {0} is the position and {1} the inner message.
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions", 
                "InvalidExpression", 
                "Error in expression: Position = {0} with error message {1}", errorPosition, errorMessage);
            // InvalidExpressionException receives only the text, so the position is kept only
            // inside the message.
            return new InvalidExpressionException(message);
        }
#endregion

#region Вычисление фильтра

        /// <summary>
        /// Создает исключение  <see cref="CalculateException"/>, свидетельствующее об ошибке при чтении свойства.
        /// </summary>
        /// <param name="propertyName">Имя свойства.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception CanNotGetPropertyValue(string propertyName) {
            // Evaluation errors are CalculateException and carry no position, only the member or
            // object name in the text.
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions", 
                "CanNotGetPropertyValue", "Cannot get value for '{0}' property", propertyName);
            return new CalculateException(message);
        }

        /// <summary>
        /// Создает исключение  <see cref="CalculateException"/>, свидетельствующее 
        /// о том, что свойство не найдено.
        /// </summary>
        /// <param name="propertyName">Имя свойства, к которому предпринималась попытка доступа.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception PropertyNotFound(string propertyName) {
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions", 
                "PropertyNotFound", "Property '{0}' not found", propertyName);
            return new CalculateException(message);
        }

        /// <summary>
        /// Создает исключение <see cref="CalculateException"/>, свидетельствующее о том, 
        /// что в результате вычисления выражения был получен null вместо ожидаемого значения. 
        /// </summary>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception ValueCanNotBeNull() {
            // This is the only evaluation builder without arguments, so its text has no
            // placeholders.
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions",
                "ValueCanNotBeNull", "Value cannot be null.");
            return new CalculateException(message);
        }

        /// <summary>
        /// Создает исключение <see cref="CalculateException"/>, свидетельствующее о том, 
        /// что объект не найден. 
        /// </summary>
        /// <param name="objectName">Имя объекта.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception ObjectNotFound(string objectName) {
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions",
                "ObjectNotFound", "Object '{0}' not found", objectName);
            return new CalculateException(message);
        }

        /// <summary>
        /// Создает исключение <see cref="CalculateException"/>, свидетельствующее о том, 
        /// что метод не найден. 
        /// </summary>
        /// <param name="methodName">Имя метода.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception MethodNotFound(string methodName) {
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions",
                "MethodNotFound", "Method '{0}' not found", methodName);
            return new CalculateException(message);
        }

        /// <summary>
        /// Создает исключение <see cref="CalculateException"/>, свидетельствующее о том, что функция не найдена.
        /// </summary>
        /// <param name="functionName">Имя функции.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception FunctionNotFound(string functionName) {
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions",
                "FunctionNotFound", "Function '{0}' not found", functionName);
            return new CalculateException(message);
        }

        /// <summary>
        /// Создает исключение <see cref="CalculateException"/>, свидетельствующее о том, 
        /// что подходящее действие для вызова - неоднозначно. 
        /// </summary>
        /// <param name="memberName">Имя функции или метода.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception AmbiguousMatchFound(string memberName) {
            // This is used when more than one member or function fits a call by name.
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions",
                "AmbiguousMatchFound", "Ambiguous match found for '{0}'", memberName);
            return new CalculateException(message);
        }

        /// <summary>
        /// Создает исключение <see cref="CalculateException"/>, свидетельствующее о том, 
        /// что данный объект не может быть преобразован в указанный тип. 
        /// </summary>
        /// <param name="sourceType">Тип исходного объекта.</param>
        /// <param name="destinationType">Тип, к которому осуществляется попытка преобразования.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception CanNotConvert(Type sourceType, Type destinationType) {
            // Both types must be non-null, because FullName is read while the message is built,
            // before any exception object exists. Placeholder {0} is the source type and {1} the
            // destination type.
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions",
                "CanNotConvert", "Cannot convert {0} to {1}", sourceType.FullName, destinationType.FullName);
            return new CalculateException(message);
        }

        /// <summary>
        /// Создает исключение <see cref="CalculateException"/>, свидетельствующее о том, 
        /// что null не может быть преобразован в указанный тип. 
        /// </summary>
        /// <param name="destinationType">Тип, к которому осуществляется попытка преобразования.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception CanNotConvertNull(Type destinationType) {
            // destinationType must be non-null, because its FullName goes into the text.
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions",
                "CanNotConvertNull", "Cannot convert null to {0}.", destinationType.FullName);
            return new CalculateException(message);
        }

        /// <summary>
        /// Создает исключение <see cref="CalculateException"/>, свидетельствующее о том, 
        /// что функция была вызвана с неправильным числом параметров. 
        /// </summary>
        /// <param name="functionName">Имя функции.</param>
        /// <param name="parameterCount">Количество параметров, ожидаемых функцией.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception FunctionHasInvalidParameterCount(string functionName, int parameterCount) {
            // parameterCount is the number the function expects, not the number it was called
            // with. For example, a function "Max" expecting 2 reads "Function 'Max' 2 parameters
            // requered".
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions",
                "FunctionHasInvalidParameterCount", "Function '{0}' {1} parameters requered", functionName, parameterCount);
            return new CalculateException(message);
        }

        /// <summary>
        /// Создает исключение <see cref="CalculateException"/>, свидетельствующее о том, 
        /// что функция была вызвана с некорректными типами параметров. 
        /// </summary>
        /// <param name="functionName">Имя функции.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception FunctionHasInvalidTypeParameters(string functionName) {
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions",
                "FunctionHasInvalidTypeParameters", "Function '{0}' has incorrect type parameters", functionName);
            return new CalculateException(message);
        }

        /// <summary>
        /// Создает исключение <see cref="CalculateException"/>, свидетельствующее о том, 
        /// что в функцию переданы параметры, которые не могут быть корректно преобразованы к ожидаемому типу. 
        /// </summary>
        /// <param name="functionName">Имя функции.</param>
        /// <param name="parameterNumber">Номер параметра.</param>
        /// <param name="distinationType">Тип параметра.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception FunctionParameterHasInvalidType(string functionName, int parameterNumber, Type distinationType) {
            // The argument order differs from the parameter order. parameterNumber fills {0},
            // functionName {1} and the type name {2}, so a translation must keep that mapping.
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions",
                "FunctionParameterHasInvalidType", "The {0} parameter for function '{1}' has incorrect type. The parameter can not cast to type {2}.", 
                parameterNumber, functionName, distinationType.FullName);
            return new CalculateException(message);
        }

        /// <summary>
        /// Создает исключение <see cref="CalculateException"/>, свидетельствующее о том, 
        /// что функции требуется нечетное число параметров.
        /// </summary>
        /// <param name="functionName">Имя функции.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception FunctionRequeredOddParameterCount(string functionName) {
            // This is used for functions that take their arguments in groups plus one extra
            // argument, so the count must be odd.
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions",
                "FunctionRequeredOddParameterCount", "Function '{0}' odd numbers parameters requered", functionName);
            return new CalculateException(message);
        }

        /// <summary>
        /// Создает исключение <see cref="CalculateException"/>, свидетельствующее о том, 
        /// что функции требуется один или два параметра.
        /// </summary>
        /// <param name="functionName">Имя функции.</param>
        /// <returns>Экземпляр класса <see cref="System.Exception"/>.</returns>
        public static Exception FunctionOneOrTwoParametersRequered(string functionName) {
            string message = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
                "Framework.Expressions.Exceptions",
                "FunctionOneOrTwoParametersRequered", "Function '{0}' has incorrect type parameters", functionName);
            return new CalculateException(message);
        }
#endregion
    }
}
