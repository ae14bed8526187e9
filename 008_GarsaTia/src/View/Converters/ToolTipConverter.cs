/*
 * Gives a WPF binding its tooltip text: a Draft yields its Comments, any other value yields null,
 * and converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace GarsaTia.View.Converters
{
    [ValueConversion(typeof(object), typeof(string))]
    class ToolTipConverter : IValueConverter
    {

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is Logic.SearchObjects.Draft)
            {
                return ((Logic.SearchObjects.Draft)value).Comments;
            }
            // Non-Draft values, including null, produce no text.
            return null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
