using System;
using System.ComponentModel;
using System.Drawing.Design;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.DOM
{
    /// <summary>
    /// Представляет структуру данных SubReportParameter для хранения
    /// информации о параметре подчинённого отчёта.
    /// Объектами данного класса являются члены коллекции Parameters
    /// класса <see cref="SubReport">SubReport</see>.
    /// </summary>
    public class SubReportParameter : ICloneable
    {        
        #region constructor definition
        /// <summary>
        /// Конструктор, создающий объект без указания начального значения.
        /// </summary>
        public SubReportParameter()
        {
        }
        
        /// <summary>
        /// Конструктор, создающий объект с присваиванием начального значения.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <param name="value">Значение параметра.</param>
        /// <param name="expression">Выражение, задающее значение параметра.</param>
        public SubReportParameter(string name, object value, string expression)
        {
            // Values are stored as passed, so a null name or expression replaces the empty-string
            // defaults.
            this.name = name;
            this.value = value;
            this.expression = expression;
        }
        #endregion

        #region public fields definition

        private string name = string.Empty;

        /// <summary>
        /// Имя параметра
        /// </summary>
        [DefaultValue("")]
        [LocalizableDescription("Reporting.Descriptions", "SubReportParameter.Name", "Determines the parameter name")]
        [XSerializable()]
        public string Name
        {
            get {return name;}
            set {name = value;}
        }

        /// <summary>
        /// Value has no initializer, so it starts null. Unlike Name and Expression, it carries no
        /// XSerializable attribute.
        /// </summary>
        private object value;

        /// <summary>
        /// Задаёт текущее значение параметра.
        /// </summary>
        [Browsable(false)]
        public object Value
        {
            get {return value;}
            set {this.value = value;}
        }

        private string expression = string.Empty;

        /// <summary>
        /// Задаёт выражение, определяющее значение параметра.
        /// Это хранимое свойство.
        /// </summary>
        [LocalizableDescription("Reporting.Descriptions", "SubReportParameter.Expression", "Defines expression for parameter value calculating.")]
        [Editor(typeof(ScriptEditor), typeof(UITypeEditor))]
        [DefaultValue("")]
        [XSerializable()]
        public string Expression
        {
            get {return expression;}
            set {expression = value;}
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Создаёт копию текущего экземпляра <see cref="SubReportParameter">SubReportParameter</see>.
        /// </summary>
        /// <returns>
        /// Возвращает копию текущего экземпляра.
        /// </returns>
        public object Clone()
        {
            // This is a shallow copy. Strings are immutable, but a Value of reference type is
            // shared between the original and the clone.
            return new SubReportParameter(name, value, this.Expression);
        }

        #endregion

        /// <summary>
        /// Выводит имя параметра.
        /// </summary>
        /// <returns>Имя параметра.</returns>
        public override string ToString()
        {
            // The name is returned as stored, so a null name yields null.
            return name;
        }
    }
}
