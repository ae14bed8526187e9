/*
 * One-way WPF converter that formats a bound value as a string. The converter parameter is used as
 * the format string when one is given.
 */
using System;
using System.Windows.Data;

namespace GarsaTia.View.Converters
{
    [ValueConversion(typeof(object), typeof(string))]
    class FormattingConverter : IValueConverter
    {
        //Provide the Convert and ConvertBack methods.
        public object Convert(object value, Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            // With a parameter, the value fills {0}. For example, "{0:N2}" with 3.5 gives "3.50"
            // in the binding culture. Without one, null becomes an empty string.
            string mystring = parameter as string;
            if (mystring != null)
                return string.Format(culture, mystring, value);
            else
                return value == null ? string.Empty : value.ToString();
        }
        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; converting back always throws.
            throw new NotSupportedException();
        }
    }
}
