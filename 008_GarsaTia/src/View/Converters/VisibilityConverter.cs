/*
 * Turns any bound value into Visible or Collapsed for one-way WPF bindings. Without a parameter,
 * the value's truthiness decides. With a parameter, the value must match it in both type and
 * content.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace GarsaTia.View.Converters
{
    /// <summary>
    /// This is a general-purpose converter that binds a value to the container's visibility.
    ///  
    /// Without a ConverterParameter, null, 0, false and empty strings collapse the container.
    /// With a ConverterParameter, the container is visible only when the bound value
    ///  equals the parameter and has the same type.
    ///  
    /// Example:
    ///  
    /// Visibility="{Binding Path=ViewModelData[Name1], Converter={StaticResource VisibilityConverter}, ConverterParameter=RequestedList}" 
    /// </summary>
    [ValueConversion(typeof(object), typeof(Visibility))]
    class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {

            // Visible is the fallback, so a value of a type not tested below stays visible when no
            // parameter is given.
            Visibility vis = Visibility.Visible;


            if (parameter == null)
            {
                if (value == null)
                {
                    vis = Visibility.Collapsed;
                }
                else if (value is Int32)
                {
                    // Only Int32 is checked, so 0L or 0.0 falls through to the default and stays
                    // visible.
                    if ((Int32)value == 0)
                    {
                        vis = Visibility.Collapsed;
                    }
                    else
                    {
                        vis = Visibility.Visible;
                    }
                }
                else if (value is Boolean)
                {
                    if ((Boolean)value == false)
                    {
                        vis = Visibility.Collapsed;
                    }
                    else
                    {
                        vis = Visibility.Visible;
                    }
                }
                else if (value is String)
                {
                    // A string holding only spaces is not empty here, so it stays visible.
                    if (string.IsNullOrEmpty((String)value))
                    {
                        vis = Visibility.Collapsed;
                    }
                    else
                    {
                        vis = Visibility.Visible;
                    }
                }

            }
            else if ((value == null && parameter != null) || (value != null && parameter == null) || value.GetType() != parameter.GetType())
            {
                // Reached when a parameter is given and the value is null or of another type. The
                // null test comes first, so value.GetType() is never called on null. Because a
                // ConverterParameter written in XAML markup arrives as a string, an Int32 value of
                // 5 against ConverterParameter=5 collapses.
                vis = Visibility.Collapsed;
            }
            else if (value is Int32)
            {
                vis = ((Int32)value == (Int32)parameter) ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (value is Boolean)
            {
                vis = ((Boolean)value == (Boolean)parameter) ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (value is String)
            {
                vis = ((String)value == (String)parameter) ? Visibility.Visible : Visibility.Collapsed;

            }
            else
            {
                // Other types match on equal hash codes, not Equals. For example, two equal enum
                // values give the same hash and show the element.
                vis = (value.GetHashCode() == parameter.GetHashCode()) ? Visibility.Visible : Visibility.Collapsed;
            }


            return vis;
        }

        #region IValueConverter Members

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // The converter works only one way, so writing back through the binding throws.
            throw new NotSupportedException();
        }
        #endregion

    }
}
