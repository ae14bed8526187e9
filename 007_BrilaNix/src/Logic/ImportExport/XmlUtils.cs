/*
 * Small helpers that add a string attribute to an XML element and read one back, where a missing
 * attribute reads as an empty string.
 */
using System.Linq;
using System.Xml;

namespace BrilaNix.Logic.ImportExport
{
    class XmlUtils
    {
        public static void AddXmlAttribute(XmlNode node, string key, string value)
        {
            XmlAttribute attr = node.OwnerDocument.CreateAttribute(key);
            attr.Value = value;
            node.Attributes.Append(attr);
        }

        public static string GetAttributeValue(XmlNode node, string name)
        {
            if (node.Attributes[name] == null)
            {
                return string.Empty;
            }
            return node.Attributes[name].Value;
        }
    }
}
