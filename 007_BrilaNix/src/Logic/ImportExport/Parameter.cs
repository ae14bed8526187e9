/*
 * Loads the parameter rows of one configuration from the [@COR_CUSTOM_UDTPARAM] table and converts
 * them to and from XML for import and export. GetByKey reads all rows that share a Code, in LineId
 * order. GetFromXml rebuilds objects from COR_CUSTOM_UDTPARAM elements, and ToXml writes one such
 * element per parameter. ISNULL turns NULL columns into empty strings, so no property read from
 * the database is ever null.
 */
using LayoutHelper;
using SwissAddonFramework.Utils;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml;

namespace BrilaNix.Logic.ImportExport
{
    public class Parameter
    {
        /// <summary>
        /// {0} is filled with the Code after its single quotes are doubled, and ordering by LineId
        /// keeps the parameters in their stored sequence.
        /// </summary>
        private const string GetParametersQueryTemplate = @"
            SELECT
                [Code]
	            ,ISNULL([U_ParamId],'') AS [ParamId]
	            ,ISNULL([U_Expression],'') AS [Expression]
	            ,ISNULL([U_Description],'') AS [Description]
            FROM [@COR_CUSTOM_UDTPARAM]
            WHERE [Code] = '{0}'
            ORDER BY [LineId]";

        public string Code { get; set; }

        public string ParamId { get; set; }

        public string Expression { get; set; }

        public string Description { get; set; }

        public static List<Parameter> GetByKey(string code)
        {
            List<Parameter> paramList = new List<Parameter>();
            // Doubling quotes keeps a code such as a'b inside the string literal as 'a''b'.
            string query = QueryUtils.FormatQuery(String.Format(GetParametersQueryTemplate, code == null ? null : code.Replace("'", "''")));
            using (DbDataReader dbReader = SQL.ExecuteReader(query))
            {
                while (dbReader.Read())
                {
                    Parameter param = new Parameter();
                    param.Code = dbReader["Code"].ToString();
                    param.ParamId = dbReader["ParamId"].ToString();
                    param.Expression = dbReader["Expression"].ToString();
                    param.Description = dbReader["Description"].ToString();

                    paramList.Add(param);
                }
            }
            return paramList;
        }

        public static List<Parameter> GetFromXml(XmlNodeList nodeList)
        {
            List<Parameter> paramList = new List<Parameter>();
            foreach (XmlNode node in nodeList)
            {
                // Nodes with any other name are skipped, so a mixed node list yields only the
                // parameter elements.
                if (node.Name == "COR_CUSTOM_UDTPARAM")
                {
                    Parameter param = new Parameter();
                    param.Code = XmlUtils.GetAttributeValue(node, "Code");
                    param.ParamId = XmlUtils.GetAttributeValue(node, "ParamId");
                    param.Expression = XmlUtils.GetAttributeValue(node, "Expression");
                    param.Description = XmlUtils.GetAttributeValue(node, "Description");
                    paramList.Add(param);
                }
            }
            return paramList;
        }

        public XmlNode ToXml(XmlDocument xml)
        {
            XmlNode rootNode = xml.CreateNode(XmlNodeType.Element, "COR_CUSTOM_UDTPARAM", string.Empty);
            // No Code attribute is written, so GetFromXml reads Code back as an empty string for
            // elements made here.
            XmlUtils.AddXmlAttribute(rootNode, "ParamId", this.ParamId);
            XmlUtils.AddXmlAttribute(rootNode, "Expression", this.Expression);
            XmlUtils.AddXmlAttribute(rootNode, "Description", this.Description);
            return rootNode;
        }
    }
}
