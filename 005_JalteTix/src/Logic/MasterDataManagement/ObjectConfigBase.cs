/*
 * Provides shared XML attribute readers and writers for master data object configurations, so that
 * subclasses such as BusinessPartnerConfig can map attributes onto typed properties.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace JalteTix.Logic.MasterDataManagement
{
    /// <summary>
    /// Abstract class for object config
    /// </summary>
    abstract class ObjectConfigBase
    {
        public string ObjectKey { get; set; }

        #region Protected Methods

        /// <summary>
        /// A missing attribute and an empty attribute both give an empty string, and the nullable
        /// readers below treat both the same way.
        /// </summary>
        protected static string GetXmlAttributeValueAsString(XmlNode node, string attrName)
        {
            var attr = node.Attributes[attrName];
            if (attr != null)
            {
                return attr.Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null for a missing or empty attribute; otherwise Convert parses the text with
        /// the current culture and throws on invalid input.
        /// </summary>
        protected static decimal? GetXmlAttributeValueAsNullableDecimal(XmlNode node, string attrName)
        {
            var stringValue = GetXmlAttributeValueAsString(node, attrName);
            if (!string.IsNullOrEmpty(stringValue))
            {
                return Convert.ToDecimal(stringValue);
            }

            return null;
        }

        /// <summary>
        /// Like the decimal reader, but a value outside the Int32 range throws an
        /// OverflowException.
        /// </summary>
        protected static int? GetXmlAttributeValueAsNullableInt(XmlNode node, string attrName)
        {
            var stringValue = GetXmlAttributeValueAsString(node, attrName);
            if (!string.IsNullOrEmpty(stringValue))
            {
                return Convert.ToInt32(stringValue);
            }

            return null;
        }

        /// <summary>
        /// Int16 only covers -32768 to 32767, so for example "40000" throws an OverflowException.
        /// </summary>
        protected static short? GetXmlAttributeValueAsNullableShort(XmlNode node, string attrName)
        {
            var stringValue = GetXmlAttributeValueAsString(node, attrName);
            if (!string.IsNullOrEmpty(stringValue))
            {
                return Convert.ToInt16(stringValue);
            }

            return null;
        }

        /// <summary>
        /// A null value is written as an empty attribute, which GetXmlAttributeValueAsString reads
        /// back as an empty string and the nullable readers read back as null. The node must belong
        /// to a document, since the attribute is created through OwnerDocument.
        /// </summary>
        protected static void AppendAttribute(XmlNode node, string name, object value)
        {
            if (value == null)
            {
                value = string.Empty;
            }

            var attr = node.OwnerDocument.CreateAttribute(name);
            attr.Value = value.ToString();
            node.Attributes.Append(attr);
        }

        /// <summary>
        /// Maps null to DBNull.Value and returns every other value unchanged.
        /// </summary>
        protected static object GetValueOrDBNull(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }

            return value;
        }

        #endregion
    }
}
