/*
 * Supplies the search tree's presentation helpers: a StyleSelector that picks a style per node,
 * and two one-way converters between DateTime and string.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using SwissAddonFramework;

namespace GarsaTia.View.Converters
{
    class TreeViewNodeSelector : StyleSelector
    {
        public Style NoResultStyle
        {
            get;
            set;
        }
        public Style CategoryStyle
        {
            get;
            set;
        }
        public Style SearchObjectStyle
        {
            get;
            set;
        }

        /// <summary>
        /// DataItem nodes are category rows, except the one whose CategoryId is 'NoResults'; any
        /// other item, such as a search object, gets SearchObjectStyle.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is DataItem)
            {
                if (((DataItem)item).CategoryId == "NoResults") return NoResultStyle;
                else return CategoryStyle;
            }
            else
            {
                return SearchObjectStyle;
            }
        }
    }
    

    [ValueConversion(typeof(DateTime), typeof(string))]
    class DateTimeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Formats with Global.LongDatePattern and the B1 default culture's date format, ignoring
        /// the binding's culture argument; any other non-null value type raises ArgumentException.
        /// </summary>
        public object Convert(object value, Type targetType,
                                     object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString(global::GarsaTia.Global.LongDatePattern, SwissAddonFramework.B1Connector.GetB1Connector().DefaultSAPB1CultureInfo.DateTimeFormat);
            }
            else
            {
                throw new ArgumentException("Value type " + value.GetType() + " is not supported");
            }
        }

        /// <summary>
        /// ConvertBack throws NotSupportedException, so these converters only suit one-way
        /// bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


    [ValueConversion(typeof(string), typeof(DataItem))]
    class DateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
                                     object parameter, System.Globalization.CultureInfo culture)
        {
            string datetime = value as string;
            if (datetime != null)
            {
                // DateTime.Parse without a provider uses the current thread culture, not the
                // culture argument; text it cannot read throws FormatException.
                return DateTime.Parse(datetime);
            }
            else
            {
                throw new ArgumentException("Value type " + value.GetType() + " is not supported");
            }
        }

        public object ConvertBack(object value, Type targetType,
                                         object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
