/*
 * Converts values to and from XML attribute text. AddXmlAttribute writes null, string, short or
 * DateTime values, and the GetValueAs readers parse them back. The readers turn a missing
 * attribute or the null marker into null, except GetValueAsShort, which expects a number. Dates
 * are written and read with the invariant culture, so the text round-trips.
 */
using System;
using System.Xml;
using System.Globalization;

namespace JalteTix.Logic.ImportExport
{
    internal class XmlUtils
    {
        private const string NullString = "__NULL__";

        /// <summary>
        /// Adds a nullable property to an XmlNode
        /// </summary>
        /// <param name="node">XmlNode where the property should be added on</param>
        /// <param name="key">Attribute key name</param>
        /// <param name="value">Attribute value as object</param>
        public static void AddXmlAttribute(XmlNode node, string key, object value)
        {
            string strValue = string.Empty;

            // Null is checked first because value.GetType() would throw on it.
            if (value == null)
            {
                strValue = NullString;
            }
            else if (value.GetType() == typeof(string))
            {
                strValue = (string)value;
            }
            else if (value.GetType() == typeof(short))
            {
                strValue = Convert.ToInt16(value).ToString();
            }
            else if (value.GetType() == typeof(DateTime))
            {
                // The invariant culture keeps the date text independent of the machine's regional
                // settings and matches the parse in GetValueAsNullableDateTime.
                strValue = Convert.ToDateTime(value).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // A boxed nullable arrives as its underlying type, so a short? or DateTime?
                // holding a value passes the checks above. Any other type, such as int, is
                // rejected here.
                throw new ArgumentException(string.Format("Unsupported data type: {0}", value.GetType()));
            }

            //Create attribute
            XmlAttribute xmlAttribute = node.OwnerDocument.CreateAttribute(key);
            xmlAttribute.Value = strValue;

            node.Attributes.Append(xmlAttribute);
        }

        public static string GetValueAsString(XmlNode node, string name)
        {
            if (node.Attributes[name] == null || node.Attributes[name].Value == NullString)
            {
                return null;
            }

            return node.Attributes[name].Value;
        }
        
        public static short GetValueAsShort(XmlNode node, string name)
        {
            // If the attribute is missing, the indexer returns null and the .Value access throws.
            // If the attribute holds the null marker text, short.Parse throws.
            return short.Parse(node.Attributes[name].Value);
        }

        public static short? GetValueAsNullableShort(XmlNode node, string name)
        {
            if (node.Attributes[name] == null || node.Attributes[name].Value == NullString)
            {
                return null;
            }

            return short.Parse(node.Attributes[name].Value);
        }

        public static DateTime? GetValueAsNullableDateTime(XmlNode node, string name)
        {
            if (node.Attributes[name] == null || node.Attributes[name].Value == NullString)
            {
                return null;
            }

            return DateTime.Parse(node.Attributes[name].Value, CultureInfo.InvariantCulture);
        }

        private static bool HasNullValue(XmlNode node, string name)
        {
            return node.Attributes[name] == null || node.Attributes[name].Value == NullString;
        }
    }
}
