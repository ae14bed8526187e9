using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using GarteTo.Framework.Drawing;


namespace GarteTo.Framework.Drawing.Design {
    /// <summary>
    /// Преобразователь для типа double, 
    /// который позволяет менять единицы измерения для double параметров.
    /// </summary>
    [
    ExcludeDocumentation
    ]
    [ComVisible(true)]
    public class MeasuredDoubleConverter : TypeConverter {

#region Преобразователь из double в string

        /// <summary>
        /// Возвращает, может ли этот преобразователь преобразовать объект данного типа в другой тип.
        /// </summary>
        /// <param name="context">
        /// Объект, описывающий контекст, откуда вызван преобразователь.
        /// </param>
        /// <param name="type">
        /// Тип, к которому осуществляется преобразование.
        /// </param>
        /// <returns>
        /// Истина, если этот преобразователь может произвести преобразование, иначе ложь.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type type) {
            // Если конвертируем в строку
            if (type == typeof(string)) {
                return true;
            }

            // В противном случае
            return base.CanConvertTo(context, type);
        }

        /// <summary>
        /// This splits input such as "-3.25 In" into val "-3.25" and units "in". The number run
        /// accepts digits, the culture decimal separator and '-' at any place. Any other character,
        /// such as a group separator, ends it, so "1,000.5" with "." yields "1". The separator is
        /// compared one character at a time, so a multi-character separator never matches.
        /// </summary>
        private void ScanString(
            ref string val, ref string units, string s, string separator)
        {   
            int i;
            StringBuilder value = new StringBuilder();            
            for(i = 0; 
                i < s.Length 
                    && (Char.IsDigit(s[i])
                        || s[i].ToString() == separator
                        || s[i] == '-'); 
                value.Append(s[i++]));

            val = value.ToString();
            value = new StringBuilder();
            
            // Only plain spaces are skipped between number and unit, not tabs.
            for(;i < s.Length && s[i] == ' '; i++);
            
            // The unit is the run of letters that follows. Anything after it is ignored, and the
            // unit is lowercased.
            for(; i < s.Length && Char.IsLetter(s[i]);
                value.Append(s[i++]));
            
            units = value.ToString().ToLower();
        }

        /// <summary>
        /// Преобразует указанное значение в другой тип.
        /// </summary>
        /// <param name="context">
        /// Контекст формата.
        /// </param>
        /// <param name="culture">
        /// Текущий язык для представления значения.
        /// </param>
        /// <param name="value">
        /// Значение, которое преобразуется.
        /// </param>
        /// <param name="destinationType">
        /// Тип, к которому преобразуется значение.
        /// </param>
        /// <returns>
        /// Значение, преобразованное в требуемый тип.
        /// </returns>
        public override object ConvertTo(
            ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) 
        {
            // The value is unboxed before the destination type is checked. It must be a boxed
            // double even when the call falls through to the base converter, or an
            // InvalidCastException is thrown.
            double val = (double)value;
            // Если конвертируем в строку
            if (destinationType == typeof(string)) {
                // Получаем сервис единиц измерения
                IMeasureUnitService service = null;
                // Outside the designer there is no context or no service, and the plain number is
                // returned.
                if (context != null) {
                    // "наследие", используется для
                    // получения свойств, имеющих тип MeasuredDouble 
                    // из свойств имеющих тип double
                    service = 						
                        context.GetService(typeof(IMeasureUnitService))
                             as IMeasureUnitService;
                }
				
                if (service != null) {
                    // Пересчитываем величину в нужные единицы представления в Design View
                    double workValue = Unit.Convert(val, Unit.InternalUnit, service.MeasureUnit);
                    // Округляем до трех значащих цифр в дробной части при помощи рекомендованного 
                    // округления Банкирса 
                    // см. http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpref/html/frlrfsystemmathclassroundtopic.asp
                    workValue = Math.Round(workValue, 3);
                    // Дописываем к строке сокращенное изображение выбранных единиц измерения
                    return workValue.ToString(culture) + " " + 
                        service.MeasureUnit.ShortName;
                }
				
                // В противном случае просто конвертируем в строку
                return val.ToString(culture);
            }
            // В противном случае вызываем базовый метод
            return base.ConvertTo(context, culture, value, destinationType);
        }
		
        /// <summary>
        /// Возвращает, может ли этот преобразователь преобразовать объект данного типа в другой тип.
        /// </summary>
        /// <param name="context">
        /// Объект, описывающий контекст, откуда вызван преобразователь.
        /// </param>
        /// <param name="type">
        /// Тип, из которогй осуществляется преобразование.
        /// </param>
        /// <returns>
        /// Истина, если этот преобразователь может произвести преобразование, иначе ложь.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type type) {
            // Если конвертируем из строки
            if (type == typeof(string)) {
                return true;
            }

            // В противном случае вызываем базовый метод
            return base.CanConvertFrom(context, type);
        }

#endregion
		
#region Преобразователь из string в double
        /// <summary>
        /// Преобразует указанное значение в тип, используемый для представления значения.
        /// </summary>
        /// <param name="context">
        /// Контекст формата.
        /// </param>
        /// <param name="culture">
        /// Текущий язык для представления значения.
        /// </param>
        /// <param name="value">
        /// Значение, которое преобразуется.
        /// </param>
        /// <returns>
        /// Значение, преобразованное в тип, используемый для представления значения.
        /// </returns>
        public override object ConvertFrom(
            ITypeDescriptorContext context, CultureInfo culture, object value) {
            if (value is string) {
                // Получаем сервис единиц измерения
                IMeasureUnitService service = null;
                if (context != null) {
                    // "всплывшее наследие"
                    service = 
                        context.GetService(typeof(IMeasureUnitService))
                             as IMeasureUnitService;
                }
				
                if (service != null) {              
                    string val = String.Empty;
                    string units = String.Empty;
                    // culture must be non-null on this path, because its NumberFormat is read
                    // directly.
                    ScanString(
                        ref val, 
                        ref units, 
                        (string)value, 
                        culture.NumberFormat.NumberDecimalSeparator);

                    // An empty number part, as in "mm" or "", makes Double.Parse throw
                    // FormatException.
                    double workingValue =
                        Double.Parse(val, culture);
                    // Если введены единицы измерения, используем их
                    if(units != String.Empty) { 
                        IMeasureUnit unit = Unit.FromName(units);
                        return Unit.Convert(workingValue, unit, Unit.InternalUnit);
                    }
                    
                    // Переводим в нужные единицы представления в Design View
                    return Unit.Convert(workingValue, service.MeasureUnit, Unit.InternalUnit);
                }
                // В противном случае просто конвертируем  
                return Double.Parse((string)value, culture);
            }
			
            // В противном случае вызываем базовый метод
            return base.ConvertFrom(context, culture, value);
        }

#endregion
    }
}
