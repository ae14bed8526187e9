/*
 * Exposes XML nodes from an XPath iterator as report data, one node per record. A field name
 * resolves to an attribute value, to the node's text, or to matching child elements wrapped in a
 * nested navigator. A record that is not a node yields a NullNavigator.
 */
using System;
using System.Xml.XPath;

namespace GarteTo.Reporting.Data
{
	public class XPathNodeDataNavigator : ListNavigator
    {
        public XPathNodeDataNavigator(XPathNodeIterator nodeIterator)
            : base(nodeIterator)
        { }

        public override DataNavigator GetFieldNavigator(string name)
        {
            // The cast uses "as", so a record that is not an XPathNavigator becomes null and leads
            // to a NullNavigator.
            XPathNavigator nodeNavigator = this.ValidRecord as XPathNavigator;
            DataNavigator result = XPathNodeDataNavigator.GetRecordFieldValue(nodeNavigator, name);
            return result;
        }

        public static DataNavigator GetRecordFieldValue(XPathNavigator nodeNavigator, string name)
        {
            DataNavigator result = null;

            if (nodeNavigator != null)
            {
                string attribute = null;

                // The special name "GetText()" reads the node's string value instead of an
                // attribute.
                if (name == "GetText()")
                {
                    attribute = nodeNavigator.Value;
                }
                else
                {
                    attribute = nodeNavigator.GetAttribute(name, String.Empty);
                }

                // An empty attribute counts as missing: for a node with Price="" and a child Price
                // element, the child element is returned.
                if (!String.IsNullOrEmpty(attribute))
                {
                    result = new SingleObjectDataNavigator(attribute);
                }
                else
                {
                    XPathNodeIterator it = nodeNavigator.SelectChildren(name, String.Empty);

                    // If there is neither an attribute nor a child element, the lookup throws
                    // instead of returning an empty navigator.
                    if (it == null || it.Count == 0)
                    {
                        throw ReportingExceptionBuilder.CanNotFindField(name);
                    }

                    result = new XPathNodeDataNavigator(it);
                }
            }
            else
            {
                result = new NullNavigator();
            }
            return result;
        }

        public override DataNavigator[] GetChildNavigators()
        {
            // Always an empty array, so these navigators report no child navigators.
            return new DataNavigator[] { };
        }
	}
}
