/*
 * Collects the form types and parameter definitions referenced by a grid configuration and
 * packages them as TALLANIX_PARAM XML, so they can be exported from one database and imported into
 * another. Get queries the database for each configured parameter, asks LayoutManagement to write
 * the XML, and wraps the result in a new instance. The constructor normalizes any XML it receives
 * by giving every Param node a Code attribute looked up from the current database. Import parses
 * the stored XML, strips those Code attributes and hands form types and then parameters to
 * LayoutManagement, while ToXml exposes the stored root node to a caller's document.
 */
using LayoutHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using JalteTix.Logic.GridHandler;
using SAPbobsCOM;
using SAPbouiCOM;
using SwissAddonFramework;
using TALLANIX.View;

namespace JalteTix.Logic.ImportExport
{
    /// <summary>
    /// Wraps the layout-designer XML, with root TALLANIX_PARAM, that holds form types and parameters
    /// so they can be moved between databases.
    /// </summary>
    class DesignerParameters
    {
        #region Constants

        /// <summary>
        /// Reads one parameter's key and type by its Code, with ISNULL turning missing values into
        /// empty strings. The {0} slot receives a Code that has already been passed through
        /// EscapeSqlValue.
        /// </summary>
        private const string GetDesignerParamQueryTemplate = @"
            SELECT ISNULL([U_Key],'') AS [Key], ISNULL([U_PType],'') AS [Type]
            FROM [@TALLANIX_PARAM]
            WHERE [Code] = '{0}'";

        #endregion

        #region Properties

        /// <summary>
        /// Holds the XML as normalized by the constructor, so every Param node in it carries a Code
        /// attribute; Import and ToXml both parse it again from this string.
        /// </summary>
        private string xmlString;

        #endregion

        #region Constructor

        /// <summary>
        /// Every Param node without a Code gets one from GetParamCode, matched on its U_Key,
        /// U_MatrixId, U_ItemId and U_PType attributes. U_Key and U_PType must be present, while a
        /// missing U_MatrixId or U_ItemId is treated as an empty string. Invalid XML makes LoadXml
        /// throw.
        /// </summary>
        public DesignerParameters(string xmlString)
        {

            //-- this section is for backward compatibility --//
            //-- it is looping through the custom parameters and get the code 
            //-- (or generate one based on certain logic) to use it when serializing
            var xdoc = new System.Xml.XmlDocument();
            xdoc.LoadXml(xmlString);
            var paramNodes = xdoc.SelectNodes("/TALLANIX_PARAM/Parameters/Param");
            foreach (System.Xml.XmlNode paramNode in paramNodes)
            {
                // Nodes that already carry a Code are left exactly as they are.
                if (paramNode.Attributes["Code"] == null)
                {
                    var key = paramNode.Attributes["U_Key"].Value;
                    var matrixId = paramNode.Attributes["U_MatrixId"] != null ? paramNode.Attributes["U_MatrixId"].Value : string.Empty;
                    var itemId = paramNode.Attributes["U_ItemId"] != null ? paramNode.Attributes["U_ItemId"].Value : string.Empty;
                    var ptype = paramNode.Attributes["U_PType"].Value;
                    // When no matching row exists in this database, GetParamCode returns an empty
                    // string, and that empty string is still written as the Code.
                    var code = GetParamCode(key, matrixId, itemId, ptype);
                    var attr = xdoc.CreateAttribute("Code");
                    attr.Value = code;
                    paramNode.Attributes.Append(attr);
                }
            }
            //-- this section is for backward compatibility --//

            this.xmlString = xdoc.OuterXml;
        }

        #endregion

        #region Static Methodns

        /// <summary>
        /// Returns null when the config has no parameters, or when none of them yields a form type
        /// or a designer parameter. The SortedLists act as sets: form types are used only as keys
        /// with empty values, and designer parameters map Key to Type, where the first parameter
        /// seen for a given Key wins. For example, two parameters that share the key "A" add a
        /// single entry.
        /// </summary>
        public static DesignerParameters Get(GridConfig config)
        {
            DesignerParameters parameters = null;

            if (config.Parameters.Count > 0)
            {
                var formTypes = new SortedList();
                var designerParams = new SortedList();
                foreach (var param in config.Parameters)
                {

                    // A parameter can be linked to several form types, and duplicates across
                    // parameters are added only once.
                    List<string> paramFormTypes = getFormTypes(param.Parameter);
                    foreach (var ft in paramFormTypes)
                    {
                        if (!formTypes.ContainsKey(ft))
                        {
                            formTypes.Add(ft, string.Empty);
                        }
                    }

                    // A parameter Code that has no row in @TALLANIX_PARAM yields null and is
                    // skipped.
                    var dParam = getDesignerParam(param.Parameter);
                    if (dParam != null)
                    {
                        if (!designerParams.ContainsKey(dParam.Key))
                        {
                            designerParams.Add(dParam.Key, dParam.Type);
                        }
                    }
                }

                // The XML is built even when only one of the two lists has entries, and
                // ExportParamAndFormTypes writes both sections inside the root element.
                if (formTypes.Count > 0 || designerParams.Count > 0)
                {
                    StringBuilder designerXmlBuilder = new StringBuilder();
                    XmlWriter xmlWriter = XmlWriter.Create(designerXmlBuilder);
                    xmlWriter.WriteStartElement("TALLANIX_PARAM");
                    LayoutManagement layoutMgmt = new LayoutManagement(true);
                    layoutMgmt.ExportParamAndFormTypes(xmlWriter, formTypes, designerParams);
                    // Closes the TALLANIX_PARAM root. Close flushes the writer into the builder, so
                    // ToString must come after it.
                    xmlWriter.WriteEndElement();
                    xmlWriter.Close();
                    parameters = new DesignerParameters(designerXmlBuilder.ToString());
                }
            }

            return parameters;
        }

        /// <summary>
        /// Finds an existing parameter Code by comparing all four fields. ISNULL maps NULL columns
        /// to '', so an empty argument matches a NULL column. TOP 1 picks one row when several
        /// match, and an empty string is returned when none does.
        /// </summary>
        public static string GetParamCode(string key, string matrixId, string itemId, string ptype)
        {
            string code = string.Empty;

            var welcome = LayoutHelper.QueryUtils.FormatQuery(string.Format(@"
                SELECT TOP 1 [Code]
                FROM [@TALLANIX_PARAM]
                WHERE ISNULL([U_Key],'') = '{0}'
                AND ISNULL([U_MatrixId],'') = '{1}'
                AND ISNULL([U_ItemId],'') = '{2}'
                AND ISNULL([U_PType],'') = '{3}'", EscapeSqlValue(key), EscapeSqlValue(matrixId), EscapeSqlValue(itemId), EscapeSqlValue(ptype)));

            var value = SwissAddonFramework.Utils.SQL.ExecuteScalar(welcome);
            if (value != null)
            {
                code = (string)value;
            }

            return code;
        }

        private static List<string> getFormTypes(string paramId)
        {
            List<string> formTypes = new List<string>();

            string query = LayoutHelper.QueryUtils.FormatQuery(string.Format(@"
                SELECT ISNULL([T0].[U_FormType],'') AS [FormType]
                FROM [@TALLANIX_FORMTYPE] AS [T0]
                JOIN [@TALLANIX_PARAMFTYPE] AS [T1] ON [T1].[U_FormType] = [T0].[Code]
                WHERE [T1].[Code] = '{0}'", EscapeSqlValue(paramId)));

            using (var reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    string formType = (string)reader["FormType"];
                    if (!string.IsNullOrEmpty(formType))
                    {
                        formTypes.Add(formType);
                    }
                }
            }

            return formTypes;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. A null value is passed through as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The Code attributes added by the constructor are removed from the parsed nodes before
        /// import, so ImportParams never receives the Codes from the source database. Form types
        /// are imported before parameters, and if both lists are empty nothing is created.
        /// </summary>
        public void Import()
        {
            var xdoc = new System.Xml.XmlDocument();
            xdoc.LoadXml(xmlString);
            var formTypeNodes = xdoc.SelectNodes("/TALLANIX_PARAM/Formtypes/FormType");
            var paramNodes = xdoc.SelectNodes("/TALLANIX_PARAM/Parameters/Param");

            foreach (System.Xml.XmlNode paramNode in paramNodes)
            {
                if (paramNode.Attributes["Code"] != null)
                {
                    paramNode.Attributes.Remove(paramNode.Attributes["Code"]);
                }
            }


            if (formTypeNodes.Count > 0 || paramNodes.Count > 0)
            {
                var layoutMgmt = new LayoutManagement(true);

                if (formTypeNodes.Count > 0)
                {
                    layoutMgmt.ImportFormTypes(formTypeNodes);
                }

                if (paramNodes.Count > 0)
                {
                    layoutMgmt.ImportParams(paramNodes);
                }
            }
        }

        #endregion

        #region Conversion Methods

        /// <summary>
        /// LoadXml replaces the whole content of the caller's document with the stored XML, and the
        /// TALLANIX_PARAM root is returned as a node of that document. The result is null when no
        /// XML is stored.
        /// </summary>
        public System.Xml.XmlNode ToXml(System.Xml.XmlDocument xml)
        {
            System.Xml.XmlNode paramNode = null;
            if (!string.IsNullOrEmpty(xmlString))
            {
                xml.LoadXml(this.xmlString.ToString());
                paramNode = xml.SelectSingleNode("/TALLANIX_PARAM");
            }

            return paramNode;
        }

        #endregion

        #region Private subclass

        private class DesignerParam
        {
            public string Code { get; set; }

            public string Key { get; set; }

            public string Type { get; set; }

            public DesignerParam(string code, string key, string type)
            {
                Code = code;
                Key = key;
                Type = type;
            }
        }

        /// <summary>
        /// Only the first row returned is used, and the result is null when the Code has no row.
        /// </summary>
        private static DesignerParam getDesignerParam(string code)
        {
            string welcome = LayoutHelper.QueryUtils.FormatQuery(string.Format(GetDesignerParamQueryTemplate, EscapeSqlValue(code)));
            DesignerParam param = null;
            using (DbDataReader reader = SwissAddonFramework.Utils.SQL.ExecuteReader(welcome))
            {
                if (reader.Read())
                {
                    var key = reader["Key"].ToString();
                    var type = reader["Type"].ToString();
                    param = new DesignerParam(code, key, type);
                }
            }
            return param;
        }

        #endregion
    }
}
