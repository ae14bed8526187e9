/*
 * One-way WPF converter that shows an element only for high-priority service calls. Any value that
 * is not a ServiceCall is rejected.
 */
using System;
using System.Windows.Data;
using System.Windows;
using GarsaTia.Logic.SearchObjects;

namespace GarsaTia.View.Converters
{
    [ValueConversion(typeof(ServiceCall), typeof(Visibility))]
    class ServiceCallVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
           System.Globalization.CultureInfo culture)
        {
            if (value is ServiceCall)
            {
                ServiceCall sc = (ServiceCall)value;
                // Only priority "H" shows the element. Any other priority collapses it, which also
                // frees its layout space.
                if (sc.Priority == "H")
                {
                    return Visibility.Visible;
                }
                else
                    return Visibility.Collapsed;
            }
            else
                throw new ArgumentException("Value type " + value.GetType() + " is not supported");
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; converting back always throws.
            throw new NotSupportedException();
        }
    }
}
