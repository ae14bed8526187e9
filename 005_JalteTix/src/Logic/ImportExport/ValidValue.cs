using System;
using System.Xml;
using System.Collections.Generic;



namespace JalteTix.Logic.ImportExport
{
    /// <summary>
    /// TableID and FieldID are neither written by ToXml nor read by GetFromXml. After import they
    /// stay null and 0 until set by the caller.
    /// </summary>
    internal class ValidValue
    {
        public string TableID { get; set; }
        public short FieldID { get; set; }

        public short IndexID { get; set; }
        public string FldValue { get; set; }
        public string Descr { get; set; }
        public DateTime? FldDate { get; set; }
        
        /// <summary>
        /// Deserializes the list of valid values from xml
        /// </summary>
        /// <param name="nodeList">List of an XmlNode which contains the ValidValue</param>
        /// <returns>The list of valid values from xml node</returns>
        public static List<ValidValue> GetFromXml(XmlNodeList nodeList)
        {
            List<ValidValue> result = new List<ValidValue>();

            foreach (XmlNode node in nodeList)
            {
                // Any child that is not a UFD1 element is skipped, including whitespace and
                // comment nodes.
                if (node.Name != "UFD1") continue;

                ValidValue vv = new ValidValue();
                // IndexID is mandatory. A missing or non-numeric attribute throws and aborts the
                // whole list.
                vv.IndexID = XmlUtils.GetValueAsShort(node, "IndexID");
                vv.FldValue = XmlUtils.GetValueAsString(node, "FldValue");
                vv.Descr = XmlUtils.GetValueAsString(node, "Descr");
                vv.FldDate = XmlUtils.GetValueAsNullableDateTime(node, "FldDate");

                result.Add(vv);
            }

            return result;
        }

        /// <summary>
        /// Serializes the the object to Xml
        /// </summary>
        /// <param name="xml">Parent XmlDocument for objects</param>
        /// <returns>Serialized object (UFD1) with all properties</returns>
        public XmlNode ToXml(XmlDocument xml)
        {
            XmlNode node = xml.CreateNode(XmlNodeType.Element, "UFD1", string.Empty);

            XmlUtils.AddXmlAttribute(node, "IndexID", IndexID);
            XmlUtils.AddXmlAttribute(node, "FldValue", FldValue);
            XmlUtils.AddXmlAttribute(node, "Descr", Descr);
            // A null date is written as the null marker and reads back as null.
            XmlUtils.AddXmlAttribute(node, "FldDate", FldDate);

            return node;
        }
    }
}
