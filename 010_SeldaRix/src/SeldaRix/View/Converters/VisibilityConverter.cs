/*
 * WPF binding converter that shows an element only when the bound value has text.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace SeldaRix.View.Converters
{
    class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and values whose ToString is empty give Hidden, which keeps the element's
            // layout space; any other value gives Visible.
            if (value == null) return Visibility.Hidden;
            else if (string.IsNullOrEmpty(value.ToString())) return Visibility.Hidden;
            else return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings can use this converter, since converting back always throws.
            throw new NotSupportedException();
        }
    }
}
