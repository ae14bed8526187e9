using System;
using System.Windows.Data;
using System.Globalization;
using GarsaTia.Logic.SearchObjects;
using GarsaTia.Logic.SearchObjects.Documents;

namespace GarsaTia.View.Converters
{
    [ValueConversion(typeof(Document), typeof(string))]
    internal class DocumentIconConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Every Document implementing ISalesDocument gets the sales icon, and every other Document
        /// gets the purchase icon. The returned string is a resource path inside the GarsaTia
        /// assembly.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Document doc = value as Document;

            if (doc != null)
            {
                if (doc is ISalesDocument)
                {
                    return @"/GarsaTia;component/resources/icon_sales.png";
                }
                else
                {
                    return @"/GarsaTia;component/resources/icon_purchase.png";
                }
            }
            else
                throw new ArgumentException("Value type " + value.GetType() + " is not supported");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
