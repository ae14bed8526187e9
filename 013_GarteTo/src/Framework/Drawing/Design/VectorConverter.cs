using System;
using System.Globalization;
using System.Collections;
using System.ComponentModel;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Utilities;
using System.Runtime.InteropServices;
using System.Text;

namespace GarteTo.Framework.Drawing.Design
{
	/// <summary>
	/// Конвертер типов для Vector
	/// </summary>
	[ExcludeDocumentation]
    [ComVisible(true)]
    public class VectorConverter : TypeConverter
	{
		/// <summary>
		/// Возвращает, может ли текущий конвертер конвертировать
		/// объект из данного источника или нет
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <param name="type">Тип</param>
		/// <returns>Может ли текущий конвертер конвертировать объект из данного источника</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
		{
			if (type == typeof(string))
			{
				return true;
			}
			return base.CanConvertTo(context, type);
		}
		/// <summary>
		/// Splits text such as "12,5; 3 mm" (culture separator ",") into x "12,5", y "3" and units
		/// "mm". Any other character, e.g. '+' or an exponent, stops the current read.
		/// </summary>
		private void ScanString(ref string x,
			                    ref string y,
			                    ref string units,
			                    string s,
			                    string separator)
		{
			int n = 0;
			StringBuilder sb;
			// читаем x
			sb = new StringBuilder();
			while ((n < s.Length) && ((Char.IsDigit(s[n])) || (s[n].ToString() == separator) || (s[n] == '-')))
				sb.Append(s[n++]);
			x = sb.ToString();
			// читаем разделитель
			sb = new StringBuilder();
			// Spaces and ';' in any mix separate the two numbers, so "1 2" is also accepted.
			while ((n < s.Length) && ((s[n] == ' ') || (s[n] == ';')))
				n++;
			// читаем y
			while ((n < s.Length) && ((Char.IsDigit(s[n])) || (s[n].ToString() == separator) || (s[n] == '-')))
				sb.Append(s[n++]);
			y = sb.ToString();
			// читаем единицу измерения
			sb = new StringBuilder();
			while ((n < s.Length) && (s[n] == ' '))
				n++;
			while ((n < s.Length) && Char.IsLetter(s[n]))
				sb.Append(s[n++]);
			// Lowercased so that "MM" and "mm" name the same unit.
			units = sb.ToString().ToLower();
		}
		
		/// <summary>
		/// Конвертировать значение в заданный тип
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <param name="culture">Культура</param>
		/// <param name="value">Объект для конвертации</param>
		/// <param name="destinationType">Тип назначения</param>
		/// <returns>Конвертированный объект</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			Vector v = (Vector) value;
			
			if (destinationType == typeof(string))
			{
				IMeasureUnitService service = null;
				if (context != null)
				{
					service = (IMeasureUnitService) context.GetService(typeof(IMeasureUnitService));
				}

				// Without a unit service, the vector is shown in culture format with no unit
				// suffix.
				if (service == null)
				{
					return v.ToString(culture);
				}
				else
				{
					// Values are stored in the internal unit and converted to the user's display
					// unit only for text.
					Vector newVector = v.ConvertUnits(Unit.InternalUnit, service.MeasureUnit);
					
					// Rounded to 3 decimals for display, e.g. 12.34567 becomes 12.346. Parsing
					// this text back can therefore differ slightly from the stored value.
					newVector.X = Math.Round(newVector.X, 3);
					newVector.Y = Math.Round(newVector.Y, 3);
					return newVector.ToString(culture) + " " + service.MeasureUnit.ShortName;
				}
			}
			
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Возвращает, может ли данный конвертер конвертировать
		/// объект типа из данного источника или нет
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <param name="type">Тип</param>
		/// <returns></returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type type)
		{
			if (type == typeof(string))
			{
				return true;
			}
			
			return base.CanConvertFrom(context, type);
		}

		/// <summary>
		/// Конвертировать значение из заданного типа
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <param name="culture">Культура</param>
		/// <param name="value">Объект для конвертации</param>
		/// <returns></returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				IMeasureUnitService service = null;
				
				if (context != null)
				{
					service = (IMeasureUnitService) context.GetService(typeof(IMeasureUnitService));
				}
				
				if (service == null)
				{
					return Vector.Parse((string) value, culture);
				}
				else
				{
					string x = string.Empty, y = string.Empty, units = string.Empty;
					// The number scanner accepts only the current culture's decimal separator, so
					// culture must not be null on this path.
					string separator = culture.NumberFormat.NumberDecimalSeparator;
					ScanString (ref x, ref y, ref units, (string) value, separator);
					// A unit typed by the user takes precedence over the service's display unit.
					if (units != string.Empty)
					{
						Vector currentVector = Vector.Parse(x + "; " + y, culture);
						return currentVector.ConvertUnits(Unit.FromName(units), Unit.InternalUnit);
					}
					else
					{
						// Bare numbers are taken to be in the service's display unit.
						return Vector.Parse(x + "; " + y, culture).ConvertUnits(service.MeasureUnit, Unit.InternalUnit);
					}
				}
			}
			
			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Указывает, поддерживает ли данный вариант метод
		/// CreateInstance объекта. Если метод вернет false, то данные
		/// будет храниться просто как 
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <returns>Поддерживает ли метод CreateInstance</returns>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// X and Y must be boxed doubles. An entry of any other type fails the unboxing cast.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new Vector((double) propertyValues["X"], (double) propertyValues["Y"]);
		}

		/// <summary>
		/// Получает свойства, ограниченные заданными атрибутами
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <param name="value">Значение</param>
		/// <param name="attributes">Атрибуты</param>
		/// <returns>Свойства, ограниченные заданными атрибутами</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection properties;
			
			// Exposes Vector's own properties (filtered by attributes) as expandable sub-items in
			// the grid.
			properties = TypeDescriptor.GetProperties(typeof(Vector), attributes);
			
			return properties;
		}

		/// <summary>
		/// Указывает поддерживает ли данный объект
		/// чтение дополнительных объектов
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <returns>true, если допускается чтение дополнительных объектов; в противном случае - false</returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}		
	}
}
