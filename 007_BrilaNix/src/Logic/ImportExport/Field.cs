using LayoutHelper;
using SwissAddonFramework.Utils;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml;

namespace BrilaNix.Logic.ImportExport
{
    /// <summary>
    /// One row of a UDT handler's field layout (@COR_CUSTOM_UDTFLD), as exported with its handler.
    /// </summary>
    public class Field
    {
        private const string GetFieldsQuery = @"
            SELECT
                ISNULL([U_Field],'') AS [Field]
                ,ISNULL([U_Sys],'') AS [Sys]
                ,ISNULL([U_Visible],'') AS [Visible]
                ,ISNULL([U_Enabled],'') AS [Enabled]
                ,ISNULL([U_Title],'') AS [Title]
                ,[U_Pos] AS [Pos]
                ,ISNULL([U_LinkedTbl],'') AS [LinkedTbl]
                ,ISNULL([U_LinkedFld],'') AS [LinkedFld]
                ,ISNULL([U_LinkedDesc],'') AS [LinkedDesc]
                ,ISNULL([U_LinkedTitle],'') AS [LinkedTitle]
                ,ISNULL([U_ShowAs],'') AS [ShowAs]
            FROM [@COR_CUSTOM_UDTFLD]
            WHERE [Code] = @code AND ISNULL([U_Field],'') <> ''
            ORDER BY [LineId]";

        private const string InsertFieldQuery = @"
            INSERT INTO [@COR_CUSTOM_UDTFLD] ([Code],[LineId],[Object],[U_Field],[U_Sys],[U_Visible],[U_Enabled],[U_Title],[U_Pos],[U_LinkedTbl],[U_LinkedFld],[U_LinkedDesc],[U_LinkedTitle],[U_ShowAs])
            VALUES (@code, @lineId, @object, @field, @sys, @visible, @enabled, @title, @pos, @linkedTbl, @linkedFld, @linkedDesc, @linkedTitle, @showAs)";

        public string FieldName { get; set; }

        public string Sys { get; set; }

        public string Visible { get; set; }

        public string Enabled { get; set; }

        public string Title { get; set; }

        public string Pos { get; set; }

        public string LinkedTable { get; set; }

        public string LinkedField { get; set; }

        public string LinkedDescription { get; set; }

        public string LinkedTitle { get; set; }

        public string ShowAs { get; set; }

        public static List<Field> GetByKey(string code)
        {
            List<Field> fieldList = new List<Field>();
            DbCommand cmd = SQL.CreateCommand(QueryUtils.FormatQuery(GetFieldsQuery));
            AddParameter(cmd, "@code", code);
            using (DbDataReader dbReader = SQL.ExecuteReader(cmd))
            {
                while (dbReader.Read())
                {
                    Field field = new Field();
                    field.FieldName = dbReader["Field"].ToString();
                    field.Sys = dbReader["Sys"].ToString();
                    field.Visible = dbReader["Visible"].ToString();
                    field.Enabled = dbReader["Enabled"].ToString();
                    field.Title = dbReader["Title"].ToString();
                    field.Pos = dbReader["Pos"].ToString();
                    field.LinkedTable = dbReader["LinkedTbl"].ToString();
                    field.LinkedField = dbReader["LinkedFld"].ToString();
                    field.LinkedDescription = dbReader["LinkedDesc"].ToString();
                    field.LinkedTitle = dbReader["LinkedTitle"].ToString();
                    field.ShowAs = dbReader["ShowAs"].ToString();
                    fieldList.Add(field);
                }
            }
            return fieldList;
        }

        public static List<Field> GetFromXml(XmlNodeList nodeList)
        {
            List<Field> fieldList = new List<Field>();
            foreach (XmlNode node in nodeList)
            {
                if (node.Name == "COR_CUSTOM_UDTFLD")
                {
                    Field field = new Field();
                    field.FieldName = XmlUtils.GetAttributeValue(node, "Field");
                    field.Sys = XmlUtils.GetAttributeValue(node, "Sys");
                    field.Visible = XmlUtils.GetAttributeValue(node, "Visible");
                    field.Enabled = XmlUtils.GetAttributeValue(node, "Enabled");
                    field.Title = XmlUtils.GetAttributeValue(node, "Title");
                    field.Pos = XmlUtils.GetAttributeValue(node, "Pos");
                    field.LinkedTable = XmlUtils.GetAttributeValue(node, "LinkedTbl");
                    field.LinkedField = XmlUtils.GetAttributeValue(node, "LinkedFld");
                    field.LinkedDescription = XmlUtils.GetAttributeValue(node, "LinkedDesc");
                    field.LinkedTitle = XmlUtils.GetAttributeValue(node, "LinkedTitle");
                    field.ShowAs = XmlUtils.GetAttributeValue(node, "ShowAs");
                    fieldList.Add(field);
                }
            }
            return fieldList;
        }

        public XmlNode ToXml(XmlDocument xml)
        {
            XmlNode rootNode = xml.CreateNode(XmlNodeType.Element, "COR_CUSTOM_UDTFLD", string.Empty);
            XmlUtils.AddXmlAttribute(rootNode, "Field", this.FieldName);
            XmlUtils.AddXmlAttribute(rootNode, "Sys", this.Sys);
            XmlUtils.AddXmlAttribute(rootNode, "Visible", this.Visible);
            XmlUtils.AddXmlAttribute(rootNode, "Enabled", this.Enabled);
            XmlUtils.AddXmlAttribute(rootNode, "Title", this.Title);
            XmlUtils.AddXmlAttribute(rootNode, "Pos", this.Pos);
            XmlUtils.AddXmlAttribute(rootNode, "LinkedTbl", this.LinkedTable);
            XmlUtils.AddXmlAttribute(rootNode, "LinkedFld", this.LinkedField);
            XmlUtils.AddXmlAttribute(rootNode, "LinkedDesc", this.LinkedDescription);
            XmlUtils.AddXmlAttribute(rootNode, "LinkedTitle", this.LinkedTitle);
            XmlUtils.AddXmlAttribute(rootNode, "ShowAs", this.ShowAs);
            return rootNode;
        }

        /// <summary>
        /// Writes the field as line lineId of the handler code (the rows belong to the handler's object, as the
        /// configuration form writes them).
        /// </summary>
        public void Insert(string code, int lineId)
        {
            int pos;
            DbCommand cmd = SQL.CreateCommand(QueryUtils.FormatQuery(InsertFieldQuery));
            AddParameter(cmd, "@code", code);
            AddParameter(cmd, "@lineId", lineId);
            AddParameter(cmd, "@object", Global.UDO.ConfigUDO);
            AddParameter(cmd, "@field", this.FieldName);
            AddParameter(cmd, "@sys", this.Sys);
            AddParameter(cmd, "@visible", this.Visible);
            AddParameter(cmd, "@enabled", this.Enabled);
            AddParameter(cmd, "@title", this.Title);
            AddParameter(cmd, "@pos", int.TryParse(this.Pos, out pos) ? (object)pos : DBNull.Value);
            AddParameter(cmd, "@linkedTbl", this.LinkedTable);
            AddParameter(cmd, "@linkedFld", this.LinkedField);
            AddParameter(cmd, "@linkedDesc", this.LinkedDescription);
            AddParameter(cmd, "@linkedTitle", this.LinkedTitle);
            AddParameter(cmd, "@showAs", this.ShowAs);
            SwissAddonFramework.B1Connector.GetB1Connector().ExecuteNonQuery(cmd);
        }

        internal static void AddParameter(DbCommand cmd, string name, object value)
        {
            DbParameter param = cmd.CreateParameter();
            param.ParameterName = name;
            param.Value = value ?? string.Empty;
            cmd.Parameters.Add(param);
        }
    }
}
