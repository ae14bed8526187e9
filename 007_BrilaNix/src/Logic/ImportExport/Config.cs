using LayoutHelper;
using SwissAddonFramework;
using SwissAddonFramework.Utils;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml;

namespace BrilaNix.Logic.ImportExport
{
    /// <summary>
    /// A UDT handler configuration (@COR_CUSTOM_UDTCONF) with its fields and parameters, as the customize
    /// export writes it (one COR_CUSTOM_UDTCONF element) and the import reads it back. The texts are kept as
    /// stored, unlike ConfigData, which resolves them for the running handler.
    /// </summary>
    public class Config
    {
        private const string GetAllQuery = @"
            SELECT
                [Code]
                ,ISNULL([U_NameId],'') AS [NameId]
                ,ISNULL([U_TableName],'') AS [TableName]
                ,ISNULL([U_Filter],'') AS [Filter]
                ,ISNULL([U_OrderBy],'') AS [OrderBy]
                ,ISNULL([U_SrcFType],'') AS [SrcFType]
                ,ISNULL([U_MenuId],'') AS [MenuId]
                ,ISNULL([U_MenuFather],'') AS [MenuFather]
                ,ISNULL([U_MenuDesc],'') AS [MenuDesc]
                ,ISNULL([U_FormDesc],'') AS [FormDesc]
                ,ISNULL([U_UDTFType],'') AS [UDTFType]
                ,ISNULL([U_Add],'') AS [Add]
                ,ISNULL([U_Delete],'') AS [Delete]
                ,ISNULL([U_Update],'') AS [Update]
                ,ISNULL([U_InActive],'') AS [InActive]
                ,ISNULL([U_FnBtn],'') AS [FnBtn]
                ,ISNULL([U_DIAPI],'') AS [DIAPI]
            FROM [@COR_CUSTOM_UDTCONF]";

        public string Code { get; set; }

        public string NameId { get; set; }

        public string TableName { get; set; }

        public string Filter { get; set; }

        public string OrderBy { get; set; }

        public string SourceFormType { get; set; }

        public string MenuId { get; set; }

        public string MenuFather { get; set; }

        public string MenuDesc { get; set; }

        public string FormDesc { get; set; }

        public string UDTFormType { get; set; }

        public bool FunctionAdd { get; set; }

        public bool FunctionDelete { get; set; }

        public bool FunctionUpdate { get; set; }

        public bool InActive { get; set; }

        public bool FunctionButton { get; set; }

        public bool DIAPI { get; set; }

        public List<Field> Fields { get; set; }

        public List<Parameter> Parameters { get; set; }

        private static List<Config> get(string whereClause, string value)
        {
            List<Config> configList = new List<Config>();
            DbCommand cmd = SQL.CreateCommand(QueryUtils.FormatQuery(GetAllQuery + whereClause + " ORDER BY [Code]"));
            if (value != null)
            {
                Field.AddParameter(cmd, "@value", value);
            }
            using (DbDataReader dbReader = SQL.ExecuteReader(cmd))
            {
                while (dbReader.Read())
                {
                    Config config = new Config();
                    config.Code = dbReader["Code"].ToString();
                    config.NameId = dbReader["NameId"].ToString();
                    config.TableName = dbReader["TableName"].ToString();
                    config.Filter = dbReader["Filter"].ToString();
                    config.OrderBy = dbReader["OrderBy"].ToString();
                    config.SourceFormType = dbReader["SrcFType"].ToString();
                    config.MenuId = dbReader["MenuId"].ToString();
                    config.MenuFather = dbReader["MenuFather"].ToString();
                    config.MenuDesc = dbReader["MenuDesc"].ToString();
                    config.FormDesc = dbReader["FormDesc"].ToString();
                    config.UDTFormType = dbReader["UDTFType"].ToString();
                    config.FunctionAdd = dbReader["Add"].ToString() == "Y";
                    config.FunctionDelete = dbReader["Delete"].ToString() == "Y";
                    config.FunctionUpdate = dbReader["Update"].ToString() == "Y";
                    config.InActive = dbReader["InActive"].ToString() == "Y";
                    config.FunctionButton = dbReader["FnBtn"].ToString() == "Y";
                    config.DIAPI = dbReader["DIAPI"].ToString() == "Y";
                    configList.Add(config);
                }
            }
            foreach (Config config in configList)
            {
                config.Fields = Field.GetByKey(config.Code);
                config.Parameters = Parameter.GetByKey(config.Code);
            }
            return configList;
        }

        public static Config GetByKey(string code)
        {
            List<Config> configList = get(" WHERE [Code] = @value", code ?? string.Empty);
            return configList.Count > 0 ? configList[0] : null;
        }

        /// <summary>
        /// The first handler (in Code order) with this name, or null.
        /// </summary>
        public static Config GetByNameId(string nameId)
        {
            List<Config> configList = get(" WHERE [U_NameId] = @value", nameId ?? string.Empty);
            return configList.Count > 0 ? configList[0] : null;
        }

        public static List<Config> GetAllWithValidNameId()
        {
            return get(" WHERE ISNULL([U_NameId],'') <> ''", null);
        }

        /// <summary>
        /// Returns null for any element other than COR_CUSTOM_UDTCONF. Code stays empty until Import.
        /// </summary>
        public static Config GetFromXml(XmlNode node)
        {
            Config config = null;
            if (node.Name == "COR_CUSTOM_UDTCONF")
            {
                config = new Config();
                config.NameId = XmlUtils.GetAttributeValue(node, "NameId");
                config.TableName = XmlUtils.GetAttributeValue(node, "TableName");
                config.Filter = XmlUtils.GetAttributeValue(node, "Filter");
                config.OrderBy = XmlUtils.GetAttributeValue(node, "OrderBy");
                config.SourceFormType = XmlUtils.GetAttributeValue(node, "SrcFType");
                config.MenuId = XmlUtils.GetAttributeValue(node, "MenuId");
                config.MenuFather = XmlUtils.GetAttributeValue(node, "MenuFather");
                config.MenuDesc = XmlUtils.GetAttributeValue(node, "MenuDesc");
                config.FormDesc = XmlUtils.GetAttributeValue(node, "FormDesc");
                config.UDTFormType = XmlUtils.GetAttributeValue(node, "UDTFType");
                config.FunctionAdd = XmlUtils.GetAttributeValue(node, "Add") == "Y";
                config.FunctionDelete = XmlUtils.GetAttributeValue(node, "Delete") == "Y";
                config.FunctionUpdate = XmlUtils.GetAttributeValue(node, "Update") == "Y";
                config.InActive = XmlUtils.GetAttributeValue(node, "InActive") == "Y";
                config.FunctionButton = XmlUtils.GetAttributeValue(node, "FnBtn") == "Y";
                config.DIAPI = XmlUtils.GetAttributeValue(node, "DIAPI") == "Y";
                config.Fields = Field.GetFromXml(node.ChildNodes);
                config.Parameters = Parameter.GetFromXml(node.ChildNodes);
            }
            return config;
        }

        public XmlNode ToXml()
        {
            XmlDocument xml = new XmlDocument();
            XmlNode rootNode = xml.CreateNode(XmlNodeType.Element, "COR_CUSTOM_UDTCONF", string.Empty);
            XmlUtils.AddXmlAttribute(rootNode, "NameId", this.NameId);
            XmlUtils.AddXmlAttribute(rootNode, "TableName", this.TableName);
            XmlUtils.AddXmlAttribute(rootNode, "Filter", this.Filter);
            XmlUtils.AddXmlAttribute(rootNode, "OrderBy", this.OrderBy);
            XmlUtils.AddXmlAttribute(rootNode, "SrcFType", this.SourceFormType);
            XmlUtils.AddXmlAttribute(rootNode, "MenuId", this.MenuId);
            XmlUtils.AddXmlAttribute(rootNode, "MenuFather", this.MenuFather);
            XmlUtils.AddXmlAttribute(rootNode, "MenuDesc", this.MenuDesc);
            XmlUtils.AddXmlAttribute(rootNode, "FormDesc", this.FormDesc);
            XmlUtils.AddXmlAttribute(rootNode, "UDTFType", this.UDTFormType);
            XmlUtils.AddXmlAttribute(rootNode, "Add", this.FunctionAdd ? "Y" : "N");
            XmlUtils.AddXmlAttribute(rootNode, "Delete", this.FunctionDelete ? "Y" : "N");
            XmlUtils.AddXmlAttribute(rootNode, "Update", this.FunctionUpdate ? "Y" : "N");
            XmlUtils.AddXmlAttribute(rootNode, "InActive", this.InActive ? "Y" : "N");
            XmlUtils.AddXmlAttribute(rootNode, "FnBtn", this.FunctionButton ? "Y" : "N");
            XmlUtils.AddXmlAttribute(rootNode, "DIAPI", this.DIAPI ? "Y" : "N");
            foreach (Field field in this.Fields)
            {
                rootNode.AppendChild(field.ToXml(xml));
            }
            foreach (Parameter param in this.Parameters)
            {
                rootNode.AppendChild(param.ToXml(xml));
            }
            return rootNode;
        }

        /// <summary>
        /// Adds the handler as a new configuration: the next free Code and a new menu UID (as the configuration
        /// form assigns them), the header and parameters through the UDO, then the field rows.
        /// </summary>
        public void Import()
        {
            object maxCode = SQL.ExecuteScalar(QueryUtils.FormatQuery(string.Format("SELECT MAX([Code]) FROM [@{0}]", Global.Tables.ConfigTable)));
            int lastCode;
            int.TryParse(maxCode == null ? "0" : maxCode.ToString(), out lastCode);
            this.Code = (lastCode + 1).ToString("00000000");
            this.MenuId = UniqueStringGenerator.Next(8);

            SAPbobsCOM.GeneralService oGeneralService = B1Connector.GetB1Connector().Company.GetCompanyService().GetGeneralService(Global.UDO.ConfigUDO);
            SAPbobsCOM.GeneralData headerData = (SAPbobsCOM.GeneralData)oGeneralService.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralData);
            headerData.SetProperty("Code", this.Code);
            headerData.SetProperty("U_NameId", this.NameId);
            headerData.SetProperty("U_TableName", this.TableName);
            headerData.SetProperty("U_Filter", this.Filter);
            headerData.SetProperty("U_OrderBy", this.OrderBy);
            headerData.SetProperty("U_SrcFType", this.SourceFormType);
            headerData.SetProperty("U_MenuId", this.MenuId);
            headerData.SetProperty("U_MenuFather", this.MenuFather);
            headerData.SetProperty("U_MenuDesc", this.MenuDesc);
            headerData.SetProperty("U_FormDesc", this.FormDesc);
            headerData.SetProperty("U_UDTFType", this.UDTFormType);
            headerData.SetProperty("U_Add", this.FunctionAdd ? "Y" : "N");
            headerData.SetProperty("U_Delete", this.FunctionDelete ? "Y" : "N");
            headerData.SetProperty("U_Update", this.FunctionUpdate ? "Y" : "N");
            headerData.SetProperty("U_InActive", this.InActive ? "Y" : "N");
            headerData.SetProperty("U_FnBtn", this.FunctionButton ? "Y" : "N");
            headerData.SetProperty("U_DIAPI", this.DIAPI ? "Y" : "N");

            SAPbobsCOM.GeneralDataCollection childParams = headerData.Child(Global.Tables.ParamTable);
            foreach (Parameter param in this.Parameters)
            {
                SAPbobsCOM.GeneralData row = childParams.Add();
                row.SetProperty("U_ParamId", param.ParamId);
                row.SetProperty("U_Expression", param.Expression);
                row.SetProperty("U_Description", param.Description);
            }
            oGeneralService.Add(headerData);

            for (int i = 0; i < this.Fields.Count; i++)
            {
                this.Fields[i].Insert(this.Code, i + 1);
            }
        }

        /// <summary>
        /// Deletes the handler through the UDO by Code, and its field rows.
        /// </summary>
        public void Delete()
        {
            SAPbobsCOM.GeneralService oGeneralService = B1Connector.GetB1Connector().Company.GetCompanyService().GetGeneralService(Global.UDO.ConfigUDO);
            SAPbobsCOM.GeneralDataParams oParams = (SAPbobsCOM.GeneralDataParams)oGeneralService.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralDataParams);
            oParams.SetProperty("Code", this.Code);
            oGeneralService.Delete(oParams);

            DbCommand cmd = SQL.CreateCommand(QueryUtils.FormatQuery(string.Format("DELETE FROM [@{0}] WHERE [Code] = @code", Global.Tables.FieldsTable)));
            Field.AddParameter(cmd, "@code", this.Code);
            B1Connector.GetB1Connector().ExecuteNonQuery(cmd);
        }
    }
}
