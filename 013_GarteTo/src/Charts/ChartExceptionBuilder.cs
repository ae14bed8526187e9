/*
 * Builds the exceptions the chart code reports and returns them without throwing, so callers write
 * throw with the result. Every method passes the section "Charts.Exceptions", a key equal to its
 * own name, English text with {n} placeholders and the values for them to the current language's
 * GetString. It then wraps the message in a type chosen per case: ArgumentException for bad
 * arguments, InvalidOperationException for state or data problems, and framework expression and
 * data-binding exceptions for the last two.
 */
using System;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Expressions;

namespace GarteTo.Charts
{
    internal class ChartExceptionBuilder
    {
        /// <summary>
        /// Private, so the class cannot be instantiated; only the static methods are used.
        /// </summary>
        private ChartExceptionBuilder()
        {
        }

		/// <summary>
		/// Returned as ArgumentException because the caller passed a value missing from a named
		/// collection; collectionName fills {0} and value fills {1}.
		/// </summary>
		public static Exception CollectionDoesNotContainsValue(string collectionName, object value)
		{
			string message = Language.CurrentLanguage.GetString("Charts.Exceptions", "CollectionDoesNotContainsValue", "The {0} collection does not contain the {1} value.", collectionName, value);
			return new ArgumentException(message);
		}

        public static Exception PropertyNotFound(string propertyName, object obj)
        {
            // obj fills {1} through its string form, so the message shows whatever that object's
            // ToString yields.
            string message = Language.CurrentLanguage.GetString("Charts.Exceptions", "PropertyNotFound", "The {0} property is not included in the {1} object.", propertyName, obj);
            return new InvalidOperationException(message);
        }

        public static Exception InvalidPropertyType(string propertyName, Type type)
        {
            string message = Language.CurrentLanguage.GetString("Charts.Exceptions", "InvalidPropertyType", "The {0} property can not be converted to the {1}.", propertyName, type);
            return new InvalidOperationException(message);
        }

        public static Exception InvalidPrimaryArgumentAxis()
        {
            string message = Language.CurrentLanguage.GetString("Charts.Exceptions", "InvalidPrimaryArgumentAxis", "PrimaryArgumentAxis is null or has an invalid direction.");
            return new ArgumentException(message);
        }

        public static Exception InvalidPrimaryValueAxis()
        {
            string message = Language.CurrentLanguage.GetString("Charts.Exceptions", "InvalidPrimaryValueAxis", "PrimaryValueAxis is null or has an invalid direction.");
            return new ArgumentException(message);
        }

        public static Exception NegativeValueException()
        {
            string message = Language.CurrentLanguage.GetString("Charts.Exceptions", "NegativeValueException", "Can not build chart with negative values.");
            return new InvalidOperationException(message);
        }

        public static Exception SeriesValueCollectionDoesNotContainsSeriesValue()
        {
            string message = Language.CurrentLanguage.GetString("Charts.Exceptions", "SeriesValueCollectionDoesNotContainsSeriesValue", "'SeriesValue is not included in the SeriesValueCollection.");
            return new InvalidOperationException(message);
        }

        public static Exception SeriesValueDoesNotContainsProperty(string propertyName)
        {
            string message = Language.CurrentLanguage.GetString("Charts.Exceptions", "SeriesValueDoesNotContainsProperty", "SeriesValue does not contain the {0} property.", propertyName);
            return new InvalidOperationException(message);
        }

        public static Exception DataSourcesDoesNotContainDataSource(string name)
        {
            string message = Language.CurrentLanguage.GetString("Charts.Exceptions", "DataSourcesDoesNotContainDataSource", "DataSources does not contain the '{0}' data source.", name);
            return new ArgumentException(message);
        }

        public static Exception AxisNotSet(string axisType, string seriesName)
        {
            // The arguments go in as seriesName then axisType so they land in {0} and {1} of
            // "Series {0} does not have {1} axis"; swapping them would garble the text.
            string message = Language.CurrentLanguage.GetString("Charts.Exceptions", "AxisNotSet", "Series {0} does not have {1} axis", seriesName, axisType);
            return new InvalidOperationException(message);

        }

        public static Exception CanNotGetLabelPosition()
        {
            string message = Language.CurrentLanguage.GetString("Charts.Exceptions", "CanNotGetLabelPosition", "Can not get position for a label.");
            return new InvalidOperationException(message);
        }

        public static Exception InvalidExpression()
        {
            string message = Language.CurrentLanguage.GetString("Charts.Exceptions", "InvalidExpression", "Invalid expression");
            // Unlike the others, this returns an InvalidExpressionException, so handlers for that
            // type catch it.
            return new InvalidExpressionException(message);
        }

        public static Exception CannotConvertToGivenType(Type givenType, object obj)
        {
            // A null obj becomes the text "null" before ToString is called, so obj may be null,
            // but givenType is read for its Name and must not be null. For obj 5 and
            // typeof(DateTime) the default text reads "Can not convert 5 to type DateTime".
            object tempObj = (obj == null? "null" : obj);
			string message = Language.CurrentLanguage.GetString("Charts.Exceptions", "CannotConvertToGivenType", "Can not convert {0} to type {1}", tempObj.ToString(), givenType.Name);
            return new DataBindingException(message);
        }
    }
}
