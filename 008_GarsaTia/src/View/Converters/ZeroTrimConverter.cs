/*
 * One-way WPF binding converter that strips leading zeros from string values for display.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;

namespace GarsaTia.View.Converters
{
    [ValueConversion(typeof(string), typeof(string))]
    class ZeroTrimConverter : IValueConverter
    {
        /// <summary>
        /// null and DBNull become an empty string, and a string loses every leading '0': "000123"
        /// shows as "123", and "000" shows as an empty string. Any other type throws
        /// ArgumentException.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value is System.DBNull)
            {
                return "";
            }
            else if (value is string)
            {
                return ((string)value).TrimStart('0');
            }
            else
            {
                throw new ArgumentException("Value type " + value.GetType() + " is not supported");
            }
        }
        /// <summary>
        /// Converting back is not supported and always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
