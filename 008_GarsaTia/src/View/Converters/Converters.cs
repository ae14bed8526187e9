/*
 * Provides WPF binding helpers: a boolean negation, a color converter that greys out service calls
 * with status -1, and a markup extension that returns a translated string for a key. Both
 * converters throw NotSupportedException from ConvertBack, so they only work in one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SwissAddonFramework.Messaging;
using System.Windows.Markup;
using GarsaTia.Logic.SearchObjects;
using System.Windows.Media;
using System.Windows;

namespace GarsaTia.View.Converters
{
     [ValueConversion(typeof(bool), typeof(bool))]
     class BooleanNegConverter : IValueConverter
     {
         /// <summary>
         /// A non-bool value throws; for null, the GetType call used to build the message throws
         /// first.
         /// </summary>
         public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
         {
             if (value is bool)
                 return !((bool)value);
             else
                 throw new Exception("Value of type " + value.GetType() + " is not supported");

         }

         public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
         {
             throw new NotSupportedException();
         }
     }



     [ValueConversion(typeof(ServiceCall), typeof(Color))]
     class ServiceCallColorConverter : IValueConverter
     {
         /// <summary>
         /// Null gives black, status -1 gives grey (131, 131, 131), and any other status gives
         /// black. A value that is not a ServiceCall throws ArgumentException.
         /// </summary>
         public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
         {
             if (value == null)
                 return Colors.Black;

             if (!(value is ServiceCall))
                 throw new ArgumentException("Value type " + value.GetType() + " is not supported");

             ServiceCall c = (ServiceCall)value;

             if (c.Status == -1)
                 return Color.FromRgb(131, 131, 131);
             else
                 return Colors.Black;


         }

         public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
         {
             throw new NotSupportedException();
         }
     }

     [MarkupExtensionReturnType(typeof(string))]
     class Loc : MarkupExtension
     {
         /// <summary>
         /// The parameterless form starts with an empty key so that Key can be set as a property
         /// from XAML.
         /// </summary>
         public Loc() : this("") { }

         public Loc(Object key)
         {
             this.Key = key.ToString();
         }

         public String Key { get; set; }

         /// <summary>
         /// Translates Key under Global.AddOn each time the markup is evaluated.
         /// </summary>
         public override Object ProvideValue(IServiceProvider serviceProvider)
         {
             return SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, Key);
         }
     }
}
