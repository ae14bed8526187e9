/*
 * Binding converter that strikes through a search result's text when it is a WorkOrder with Status
 * "C" or a Document marked Canceled. Every other value, null included, gets null, meaning no
 * decoration.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GarsaTia.Logic.SearchObjects;

namespace GarsaTia.View.Converters
{
    [ValueConversion(typeof(SearchObject), typeof(TextDecoration))]
    class TextDecorationsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,object parameter, CultureInfo culture)
        {
            if (value is WorkOrder)
            {
                WorkOrder workOrder = (WorkOrder)value;
                if (workOrder.Status == "C")
                {
                    return TextDecorations.Strikethrough;
                }
                return null;
            }
            else if (value is Document)
            {
                Document workOrder = (Document)value;
                if (workOrder.Canceled == true)
                {
                    return TextDecorations.Strikethrough;
                }
                return null;
            }
            return null;
        }

        public object ConvertBack(object value,Type targetType, object parameter,CultureInfo culture)
        {
            // One-way only; converting back throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
