/*
 * Shortens remarks text for one-way WPF display: line breaks are flattened, and text of 40
 * characters or more is cut to 40 characters followed by "...". Values that are not strings pass
 * through unchanged, and converting back is not supported.
 */
using System;
using System.Windows.Data;
using GarsaTia.Logic.SearchObjects;

namespace GarsaTia.View.Converters
{
    [ValueConversion(typeof(string), typeof(DataItem))]
    class RemarksConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int maxLength = 40;
            string retVal = value as string;
            if (retVal == null)
                return value;

            // A "\r\n" pair becomes a single space, and a lone "\r" is removed.
            retVal = retVal.Replace("\r", "").Replace("\n", " ");

            // Exactly 40 characters fails this check, so such a text gets "..." appended and grows
            // to 43 characters although nothing was cut.
            if(retVal.Length < maxLength)
                return retVal;

            return retVal.Substring(0, maxLength) + "...";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
