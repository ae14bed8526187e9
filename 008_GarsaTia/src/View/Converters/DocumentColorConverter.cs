/*
 * Picks a WPF text color for a search result. Closed projects, subscriptions, activities and
 * documents are gray, lost opportunities are red and won ones green. Open documents whose due date
 * is a limit and has passed are red.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using GarsaTia.Logic.SearchObjects;

namespace GarsaTia.View.Converters
{
    [ValueConversion(typeof(Document), typeof(Color))]

    internal class DocumentColorConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null gives black rather than an exception. Types other than the four listed, or
            // Document subclasses, throw an ArgumentException.
            if (value == null)
                return Colors.Black;
            else if (value is SWA_CT_Project)
            {
                SWA_CT_Project obj = (SWA_CT_Project)value;
                return obj.Closed ? Color.FromRgb(131, 131, 131) : Colors.Black;
            }
            else if (value is SWA_CT_Subscription)
            {
                SWA_CT_Subscription obj = (SWA_CT_Subscription)value;
                return obj.Closed ? Color.FromRgb(131, 131, 131) : Colors.Black;
            }
            else if (value is Activity)
            {
                Activity obj = (Activity)value;
                return obj.Closed ? Color.FromRgb(131, 131, 131) : Colors.Black;
            }
            else if (value is Opportunity)
            {
                Opportunity obj = (Opportunity)value;
                return (obj.Status == "L") ? Colors.Red : (obj.Status == "W") ? Colors.Green : Colors.Black;
            }
            else if (!(value is Document))
                throw new ArgumentException("DocumentColorConverter: Value type " + value.GetType() + " is not supported");

            Document doc = (Document)value;
            // The closed check comes before the due-date check, so a closed document that is also
            // overdue stays gray instead of red.
            if(doc.DocStatus=="C")
                return Color.FromRgb(131, 131, 131);
            else if (doc.DueDateIsLimit && doc.DocDueDate<DateTime.Now)
                return Colors.Red;
            else
                return Colors.Black;
        }

        /// <summary>
        /// The binding is display-only, so converting back is not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
