/*
 * Converts a partner or contact search object into the resource path of an icon for its CardType,
 * for use in WPF bindings. It works in one direction only.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using GarsaTia.Logic.SearchObjects;
using System.Globalization;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;

namespace GarsaTia.View.Converters
{
    [ValueConversion(typeof(object), typeof(string))]
    class IconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This is the pack URI prefix for images built into the GarsaTia assembly's resources
            // folder, and each icon file name is added to it.
            string baseResourceName = "/GarsaTia;component/resources/";

            if (value is BP)
            {
                BP bPobject = (BP)value;

                switch (bPobject.CardType)
                {
                    case "C": return (baseResourceName + "icon_bpCustomer.png");
                    case "L": return (baseResourceName + "icon_bpLead.png");
                    case "S": return (baseResourceName + "icon_bpVendor.png");
                    default: break;
                }
            }
            else if (value is BPContact)
            {
                BPContact bPcontactsObject = (BPContact)value;
                switch (bPcontactsObject.CardType)
                {
                    case "C": return (baseResourceName + "icon_bpContactCustomer.png");
                    case "L": return (baseResourceName + "icon_bpContactLead.png");
                    case "S": return (baseResourceName + "icon_bpContactVendor.png");
                    default: break;
                }
            }
            // Any other type, or a CardType other than "C", "L" or "S", returns null, so no icon
            // path is given.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Icons are never turned back into objects, so calling this throws.
            throw new NotImplementedException();
        }
    }
}
