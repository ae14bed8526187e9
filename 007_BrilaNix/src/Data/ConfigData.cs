/*
 * Loads UDT handler configurations from @COR_CUSTOM_UDTCONF, @COR_CUSTOM_UDTPARAM and
 * @COR_CUSTOM_UDTFLD into a static cache keyed by Code, and resolves the [%Key] placeholders that
 * their SQL text carries. RefreshCache must run before GetAll, GetByCode or GetByFormType return
 * anything, and it builds each entry's Parameter dictionary through GetParameter. CloneParameters
 * gives independent Parameter objects, PopulateParametersFromForm fills a parameter dictionary
 * from a form's items and data sources, and ReplaceParameter substitutes the filled values into
 * SQL. @TALLANIX_PARAM maps parameter IDs to item and matrix IDs, and @TALLANIX_FORMTYPE supplies
 * per-form-type object IDs and text replacements.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using LayoutHelper;
using SwissAddonFramework;
using SwissAddonFramework.Utils;
using SAPbobsCOM;
using System.Text.RegularExpressions;
using SwissAddonFramework.UI.Components;
using System.Data.Common;

namespace BrilaNix.Data
{
    public class ConfigData
    {
        /// <summary>
        /// One placeholder that a configuration's SQL can use. ItemId and MatrixId locate where
        /// PopulateParametersFromForm reads its value on a form, CFLQuery or ComboExpression hold
        /// an optional choose-from-list query or combo expression, and Value is substituted only
        /// once HasValue is true.
        /// </summary>
        public class Parameter
        {
            public string Key;
            public string ItemId;
            public string MatrixId; 
            public string Description;
            public string CFLQuery;
            public string ComboExpression;
            public string ParamType; 
            public string Value;
            public bool HasValue;
            /// <summary>
            /// Creates a parameter with no value yet, with HasValue false and Value empty.
            /// </summary>
            public Parameter(string key, string itemId, string matrixId,  string description, string cflquery, string comboexpression, string paramType) : this(key, itemId, matrixId, description, cflquery, comboexpression, paramType, false, "") 
            {

            }
            public Parameter(string key, string itemId, string matrixId, string description, string cflquery, string comboexpression, string paramType, bool hasValue, string value)
            {
                Key = key; 
                ItemId = itemId; 
                MatrixId = matrixId; 
                Description = description; 
                CFLQuery = cflquery; 
                ComboExpression = comboexpression; 
                ParamType = paramType; 
                Value = value; 
                HasValue = hasValue;
                // An empty description falls back to the key, e.g. key "CardCode" with description
                // "" gets Description "CardCode".
                if (string.IsNullOrEmpty(Description))
                {
                    Description = key;  
                }
            }
        }
        public string Code { get; set; }
        public string NameId { get; set; }
        public string TableName { get; set; }
        public Dictionary<string, Parameter> Parameters { get; set; }
        public string Filter { get; set; }
        /// <summary>
        /// Form types this configuration applies to. GetByFormType matches these exactly, after the
        /// comma-separated column has been split and trimmed.
        /// </summary>
        public List<string> SourceFormTypes { get; set; }
        public string MenuId { get; set; }
        public string MenuFather { get; set; }
        public string MenuDesc { get; set; }
        public string FormDesc { get; set; }
        public string UDTFormType { get; set; }
        public bool Add { get; set; }
        public bool Delete { get; set; }
        public bool Update { get; set; }
        public string OrderBy { get; set; }
        public bool Active { get; set; }
        public bool FunctionButton { get; set; }
        public bool DIAPI { get; set; }
        /// <summary>
        /// Shared by all instances and keyed by Code. RefreshCache empties and rebuilds it, and
        /// GetAll hands it out as is.
        /// </summary>
        static Dictionary<string, ConfigData> _cache = new Dictionary<string,ConfigData>();

        public ConfigData()
        {}

        public ConfigData(string code, string nameId, string tableName, Dictionary<string, Parameter> parameters, string filter, List<string> sourceFormTypes, string menuId, string menuFather, string menuDesc, string formDesc, string udtFormType, 
            bool add, bool delete, bool update, string orderby, bool active, bool functionButton, bool diapi)
        {
            this.Code = code;
            this.NameId = nameId;
            this.TableName = tableName;
            this.Parameters = parameters;
            this.Filter = filter;
            this.SourceFormTypes = sourceFormTypes;
            this.MenuId = menuId;
            this.MenuFather = menuFather;
            // Menu and form descriptions are passed through LD.ReplaceTextParam once, at
            // construction, with the client's UI language number as text.
            this.MenuDesc = LD.ReplaceTextParam(menuDesc, ((int)B1Connector.GetB1Connector().Application.Language).ToString());
            this.FormDesc = LD.ReplaceTextParam(formDesc, ((int)B1Connector.GetB1Connector().Application.Language).ToString());
            // A null or empty UDT form type defaults to UDT_HANDLER_FORM.
            if (string.IsNullOrEmpty(udtFormType))
            {
                udtFormType = "UDT_HANDLER_FORM";
            }
            this.UDTFormType = udtFormType;
            this.Add = add;
            this.Delete = delete;
            this.Update = update;
            this.OrderBy = orderby;
            this.Active = active;
            this.FunctionButton = functionButton;
            this.DIAPI = diapi;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal: O'Neil becomes
        /// O''Neil. Null passes through as null.
        /// </summary>
        static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public static void RefreshCache()
        {
            _cache.Clear();
            // The multilingual text table is loaded only when it has not been loaded yet.
            if (Settings.MLTextList == null)
            {
                Settings.RefreshTextTable();
            }
            // ISNULL turns every nullable column into an empty string, so the direct string casts
            // below never meet DBNull.
            string configDataSqlText = @"
            SELECT 
            [Code]
            ,ISNULL([U_TableName],'') AS [TableName]
            ,ISNULL([U_NameId],'') AS [NameId]
            ,ISNULL([U_Filter],'') AS [Filter]
            ,ISNULL([U_SrcFType],'') AS [SrcFType]
            ,ISNULL([U_MenuId],'') AS [MenuId]
            ,ISNULL([U_MenuFather],'') AS [MenuFather]
            ,ISNULL([U_MenuDesc],'') AS [MenuDesc]
            ,ISNULL([U_FormDesc],'') AS [FormDesc]
            ,ISNULL([U_UDTFType],'') AS [UDTFType]
            ,ISNULL([U_Add],'') AS [Add]
            ,ISNULL([U_Delete],'') AS [Delete]
            ,ISNULL([U_Update],'') AS [Update]
            ,ISNULL([U_OrderBy],'') AS [OrderBy]
            ,ISNULL([U_InActive],'') AS [InActive]
            ,ISNULL([U_FnBtn],'') AS [FunctionButton]
            ,ISNULL([U_DIAPI],'') AS [DIAPI]
            FROM
            [@COR_CUSTOM_UDTCONF]";
            string textsql;
            textsql = QueryUtils.FormatQuery(configDataSqlText);
            using (DbDataReader dr = SQL.ExecuteReader(textsql))
            {
                while(dr.Read())
                {
                    string code = (string)dr["Code"];
                    string nameid = (string)dr["NameId"];
                    string table = (string)dr["TableName"];
                    string filter = dr["Filter"].ToString();
                    string srcFType = (string)dr["SrcFType"];
                    string menuId = (string)dr["MenuId"];
                    string menuFather = (string)dr["MenuFather"];
                    string menuDesc = (string)dr["MenuDesc"];
                    string formDesc = (string)dr["FormDesc"];
                    string udtfType = (string)dr["UDTFType"];
                    string add = (string)dr["Add"];
                    string del = (string)dr["Delete"];
                    string update = (string)dr["Update"];
                    string orderBy = (string)dr["OrderBy"];
                    string inActive = (string)dr["InActive"];
                    string funcBtn = (string)dr["FunctionButton"];
                    string diApi = (string)dr["DIAPI"];
                    List<string> srcFormTypes = new List<string>();
                    // A comma-separated list such as "139, 140" becomes ["139", "140"]. An empty
                    // column yields one empty entry.
                    string[] formTypes = srcFType.Split(',');
                    foreach(string formType in formTypes)
                    {
                        srcFormTypes.Add(formType.Trim());
                    }
                    // Each parameter row becomes a line of the form
                    // paramId|description|expression, which is the format GetParameter parses.
                    StringBuilder placeholderText = new StringBuilder();
                    string sqlParam = QueryUtils.FormatQuery("SELECT [U_ParamId],[U_Description],[U_Expression] FROM [@COR_CUSTOM_UDTPARAM] WHERE [Code] = '" + EscapeSql(code) + "'");
                    using (DbDataReader drParam = SQL.ExecuteReader(sqlParam))
                    {
                        while (drParam.Read())
                        {
                            string paramId = drParam["U_ParamId"].ToString();
                            // Parameter rows without a parameter ID are skipped.
                            if (!string.IsNullOrEmpty(paramId))
                            {
                                string description = drParam["U_Description"].ToString();
                                // If ReplaceTextParam throws, the raw description is kept.
                                try
                                {
                                    description = LD.ReplaceTextParam(drParam["U_Description"].ToString()); 
                                }
                                catch 
                                { }
                                string expression = drParam["U_Expression"].ToString();
                                placeholderText.AppendLine(paramId + "|" + description + "|" + expression);
                            }
                        }
                    }
                    Dictionary<string, Parameter> paramList = GetParameter(placeholderText.ToString());
                    bool createDockeyParam = false;
                    // A DocKey parameter is added when %DocKey appears in the filter, in the form
                    // description or in any linked table of the configuration's fields. The linked
                    // tables are queried only if neither of the first two contains it.
                    if (filter.Contains("%DocKey") || formDesc.Contains("%DocKey"))
                    {
                        createDockeyParam = true;
                    }
                    else
                    {
                        List<string> linkedTables = GetLinkedTables(code);
                        foreach (string linkedTable in linkedTables)
                        {
                            if (linkedTable.Contains("%DocKey"))
                            {
                                createDockeyParam = true;
                                break; 
                            }
                        }
                    }
                    if (createDockeyParam)
                    {
                        // GetParameter has already added UserId, FormType, ObjectId and ObjectDesc
                        // to paramList. Dictionary.Add throws if a parameter row already produced
                        // the key DocKey.
                        paramList.Add("DocKey", new Parameter("DocKey","DocKey","","","","",""));
                    }
                    // Flag columns count as true only for "Y". Active is the inverse of
                    // U_InActive, so an empty InActive column means the configuration is active.
                    ConfigData configData = new ConfigData(code, nameid, table, paramList, filter, srcFormTypes, menuId, menuFather, menuDesc, 
                        formDesc, udtfType, add == "Y", del == "Y", update == "Y", orderBy, (inActive != "Y"),  (funcBtn == "Y"), (diApi == "Y"));
                    // Dictionary.Add throws on a repeated Code, which ends the refresh with a
                    // partial cache.
                    _cache.Add(code, configData);
                }
            }
        }

        static List<string> GetLinkedTables(string code)
        {
            List<string> linkedTables = new List<string>();
            string linkedTableSqlText = string.Format(@"
                            SELECT ISNULL([U_LinkedTbl],'') AS [LinkedTable] 
                            FROM [@COR_CUSTOM_UDTFLD]
                            WHERE [Code] = '{0}'", EscapeSql(code));
            string sqlLinkedTable;
            sqlLinkedTable = QueryUtils.FormatQuery(linkedTableSqlText);
            using (DbCommand cmdLinkedTable = SQL.CreateCommand(sqlLinkedTable))
            {
                using (DbDataReader drLinkedTable = SQL.ExecuteReader(cmdLinkedTable))
                {
                    while (drLinkedTable.Read())
                    {
                        linkedTables.Add(drLinkedTable["LinkedTable"].ToString());
                    }
                }
            }
            return linkedTables;
        }

        /// <summary>
        /// Returns the cache dictionary itself rather than a copy, so it reflects later refreshes
        /// and any change a caller makes alters the cache.
        /// </summary>
        public static Dictionary<string, ConfigData> GetAll()
        {
            return _cache;
        }

        /// <summary>
        /// Returns null when the code is not cached.
        /// </summary>
        public static ConfigData GetByCode(string code)
        {
            ConfigData result = null; 
            if (_cache.ContainsKey(code))
            {
                result = _cache[code]; 
            }
            return result; 
        }
        
        /// <summary>
        /// Matches each configuration's source form types exactly and case-sensitively. Returns an
        /// empty list when none match.
        /// </summary>
        public static List<ConfigData> GetByFormType(string formType)
        {
            List<ConfigData> resultList = new List<ConfigData>(); 
            foreach(ConfigData config in _cache.Values)
            {
                if (config.SourceFormTypes.Contains(formType))
                {
                    resultList.Add(config);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Substitutes parameter values into SQL text. Every [%Key] token of a parameter with
        /// HasValue is replaced by its quote-escaped value, and tokens of parameters without a
        /// value stay in the text. Example: with CardCode = C'1 and HasValue true, U_Card =
        /// '[%CardCode]' becomes U_Card = 'C''1'.
        /// </summary>
        public static string ReplaceParameter(Dictionary<string, Parameter> formParamList, string sql, string formType)
        {
            // Text containing "@@" gets one replacement pair from @TALLANIX_FORMTYPE for this form
            // type. Only the first row is read, and the pair is ignored if either column is empty.
            if (sql.Contains("@@"))
            {
                string Sql = QueryUtils.FormatQuery("SELECT [U_Replace], [U_With] FROM [@TALLANIX_FORMTYPE] WHERE [U_FormType] = '" + EscapeSql(formType) + "'");
                string replaceText = "";
                string replaceWith = "";
                using (DbDataReader dr = SQL.ExecuteReader(Sql))
                {
                    if (dr.Read())
                    {
                        replaceText = dr["U_Replace"].ToString();
                        replaceWith = dr["U_With"].ToString();
                    }
                }
                if (!string.IsNullOrEmpty(replaceText) && !string.IsNullOrEmpty(replaceWith))
                {
                    sql = sql.Replace(replaceText, replaceWith);
                }
            }
            foreach (Parameter param in formParamList.Values)
            {
                if (param.HasValue)
                {
                    sql = sql.Replace("[%" + param.Key + "]", EscapeSql(param.Value));
                }
            }
            return sql; 
        }

        public static Dictionary<string, Parameter> GetParameter(string placeholderText)
        {
            
            Dictionary<string, ConfigData.Parameter> formParamList = new Dictionary<string, Parameter>();

            if (!string.IsNullOrEmpty(placeholderText))
            {
                try
                {
                    // The whole text goes through ReplaceTextParam with the UI language number. If
                    // that throws, the text is parsed unchanged.
                    placeholderText = LD.ReplaceTextParam(placeholderText, ((int)B1Connector.GetB1Connector().Application.Language).ToString());
                }
                catch
                {}
                // AppendLine's newline can leave a trailing '\r' on each line, which the Trim
                // calls on each part remove. The empty piece after the last newline is skipped.
                string[] lines = placeholderText.Split('\n');
                foreach (string line in lines)
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        // Missing second or third parts leave the label and expression empty, so a
                        // bare "P1" line still yields a parameter.
                        string[] parts = line.Split('|');
                        string paramId = parts[0].Trim();
                        string paramKeyTemp = "";
                        string desc = ""; 
                        if (parts.Length > 1)
                        {
                            paramKeyTemp = parts[1].Trim();
                        }
                        if (parts.Length > 2)
                        {
                            desc = parts[2].Trim();
                        }

                        string cflQuery = "";
                        string comboQuery = "";

                        string paramKey = "";
                        string itemId = "";
                        string matrixId = "";
                        string paramType = "";

                        string value = "";
                        // The expression decides the parameter's kind: braces give a
                        // choose-from-list query, square brackets give a combo expression, and
                        // anything else is a literal value. Example: "{SELECT 1}" has its last
                        // brace at index 9, so Substring(1, 8) gives "SELECT 1".
                        if (desc.StartsWith("{"))
                        {
                            int endIndex = desc.LastIndexOf("}"); 
                            cflQuery = desc.Substring(1, endIndex - 1); 
                        }
                        else if (desc.StartsWith("["))
                        {
                            int endIndex = desc.LastIndexOf("]"); 
                            comboQuery = desc.Substring(1, endIndex - 1); 
                        }
                        else
                        {
                            value = desc; 
                        }
                        
                        // If @TALLANIX_PARAM has no row for paramId, the key, type, matrix and item
                        // IDs all stay empty.
                        string sqlText = QueryUtils.FormatQuery("SELECT [U_Key],[U_PType], [U_MatrixId], [U_ItemId] FROM [@TALLANIX_PARAM] WHERE [Code] = '" + EscapeSql(paramId) + "'");
                        using (DbDataReader dr = SQL.ExecuteReader(sqlText))
                        {
                            if (dr.Read())
                            {
                                paramKey = dr["U_Key"].ToString();
                                paramType = dr["U_PType"].ToString();
                                matrixId = dr["U_MatrixId"].ToString();
                                itemId = dr["U_ItemId"].ToString();
                            }
                        }

                        // An empty label falls back to the key from @TALLANIX_PARAM, and the
                        // Parameter constructor falls back once more to the key itself.
                        if (string.IsNullOrEmpty(paramKeyTemp))
                        {
                            paramKeyTemp = paramKey;
                        }

                        // The literal value is stored, but HasValue stays false, so
                        // ReplaceParameter ignores it until PopulateParametersFromForm reads a
                        // non-empty value from the form.
                        Parameter param = new Parameter(paramKey, itemId, matrixId, paramKeyTemp, cflQuery, comboQuery, paramType);
                        param.Value = value; 
                        // paramKey is empty when @TALLANIX_PARAM has no row for the ID. All such
                        // lines then share the empty key, and only the first of them is kept.
                        if (!formParamList.ContainsKey(paramKey))
                        {
                            formParamList.Add(paramKey, param);
                        }
                    }
                }
            }

            // Built-in entries follow, and Dictionary.Add throws if a parsed line already used one
            // of these keys. UserId is filled here with the current user's ID. The other three are
            // marked as having a value while still empty, and PopulateParametersFromForm fills
            // them from the form.
            Parameter paramTemp = new Parameter("UserId", "", "", "User id", "","", "A");
            paramTemp.HasValue = true;
            paramTemp.Value = B1Connector.GetB1Connector().UserId.ToString();
            
            formParamList.Add("UserId", paramTemp);
            paramTemp = new Parameter("FormType", "", "", "FormType", "", "", "A");
            paramTemp.HasValue = true;

            formParamList.Add("FormType", paramTemp);
            paramTemp = new Parameter("ObjectId", "", "", "ObjectId", "", "", "A");
            paramTemp.HasValue = true;

            formParamList.Add("ObjectId", paramTemp);
            paramTemp = new Parameter("ObjectDesc", "", "", "Object Description", "", "", "A");
            paramTemp.HasValue = true;

            formParamList.Add("ObjectDesc", paramTemp);
            return formParamList;
        }

        /// <summary>
        /// Copies each Parameter into a new object, so filling the copy for one form leaves the
        /// cached configuration unchanged. The dictionary key becomes the copy's Key.
        /// </summary>
        public Dictionary<string, Parameter> CloneParameters()
        {
            Dictionary<string, Parameter> parameters = new Dictionary<string, Parameter>(); 
            foreach(string key in this.Parameters.Keys)
            {
                Parameter param = new Parameter(key, this.Parameters[key].ItemId, this.Parameters[key].MatrixId, this.Parameters[key].Description, this.Parameters[key].CFLQuery, this.Parameters[key].ComboExpression, this.Parameters[key].ParamType, this.Parameters[key].HasValue, this.Parameters[key].Value); 
                parameters.Add(key, param); 
            }
            return parameters; 
        }

        /// <summary>
        /// Maps column names to parameter names by scanning Filter for equality tests written in
        /// either order. Example: "U_Card" = '[%CardCode]' yields U_Card -&gt; CardCode. The first
        /// regex allows double quotes around the column and single quotes around the token.
        /// </summary>
        public Dictionary<string,string> GetColumnNamesFromFilter()
        {
            Dictionary<string, string> nameMapping = new Dictionary<string, string>(); 
            Regex rx = new Regex("\"?\\w+\"?\\s*=\\s*'?\\[%\\w+\\]'?");
            MatchCollection matches = rx.Matches(this.Filter);
            foreach (Match match in matches)
            {
                string val = match.Value;
                string[] parts = val.Split('=');
                string columnName = parts[0].Trim().Replace("\"", "");
                string parameter = parts[1].Trim().Replace("'", "");
                // Strips the leading "[%" and the trailing "]": "[%CardCode]" has length 11, so
                // Substring(2, 8) gives CardCode.
                string paramName = parameter.Substring(2, parameter.Length - 3);
                // Dictionary.Add throws if two matches name the same column.
                nameMapping.Add(columnName, paramName);
            }
            // A second pass handles the reversed order, '[%Param]' = column. Here quotes are
            // removed only on the token side.
            rx = new Regex("'?\\[%\\w+\\]'?\\s*=\"?\\s*\\w+\"?");
            matches = rx.Matches(this.Filter);
            foreach (Match match in matches)
            {
                string val = match.Value;
                string[] parts = val.Split('=');
                string columnName = parts[1].Trim();
                string parameter = parts[0].Trim().Replace("'", "").Replace("\"","");
                string paramName = parameter.Substring(2, parameter.Length - 3);
                nameMapping.Add(columnName, paramName);
            }
            return nameMapping;
        }

        /// <summary>
        /// Any exception from the lookup counts as the item being absent.
        /// </summary>
        bool ItemExists(SwissAddonFramework.UI.Components.Form form, string itemUID)
        { 
            try
            {
                SwissAddonFramework.UI.Components.Item.GetFromUID(form, itemUID);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// If reading UDFForm throws, that is treated the same as having no UDF form.
        /// </summary>
        static bool UDFFormExists(SwissAddonFramework.UI.Components.Form form)
        {
            try
            {
                return form.UDFForm != null;
            }
            catch
            {
                return false; 
            }
        }

        /// <summary>
        /// Fills the given parameters in place from the form. Built-in keys are handled by the
        /// switch, whose continue statements skip to the next parameter. The other parameters read
        /// a matrix or grid cell when both MatrixId and ItemId are set, or an item on the form or
        /// its UDF form when only ItemId is set. matrixUID and matrixRow name a row to fall back to
        /// when the table has no selection.
        /// </summary>
        public void PopulateParametersFromForm(SwissAddonFramework.UI.Components.Form form, string matrixUID, int matrixRow, Dictionary<string, Parameter> formParameters) // reference form
        {
            string[] keys = new string[formParameters.Keys.Count];
            formParameters.Keys.CopyTo(keys, 0);

            foreach (string parameterKey in keys)
            {
                Parameter param = formParameters[parameterKey];
                switch (param.Key)
                {
                    // UserId was already set by GetParameter.
                    case "UserId": continue;
                    case "DocKey":
                        // Only the first system data source is read, through GetValue(0, 0). With
                        // no data sources, the value and HasValue are left unchanged.
                        foreach (SystemDatasource datasource in form.SystemDataSources.Values)
                        {
                            param.Value = datasource.GetValue(0, 0).Trim();
                            param.HasValue = true;
                            break;
                        }
                        continue;
                    case "FormType":
                        // FormType, ObjectId and ObjectDesc get their Value here without HasValue
                        // being touched.
                        param.Value = form.Type;
                        continue;
                    case "ObjectId":
                        // Falls back to NDef when @TALLANIX_FORMTYPE has no object ID for this
                        // form type.
                        string paramObjectId = "NDef";
                        string SqlObjID = QueryUtils.FormatQuery("SELECT [U_ObjectId] FROM [@TALLANIX_FORMTYPE] WHERE [U_FormType] = '" + EscapeSql(form.Type) + "'");
                        string retObjID = Logic.UDTUtils.ExecuteScalarAsString(SqlObjID);
                        if (!string.IsNullOrEmpty(retObjID))
                        {
                            paramObjectId = retObjID;
                        }
                        param.Value = paramObjectId;
                        continue;
                    case "ObjectDesc":
                        // There are three outcomes: no object ID for the form type keeps this
                        // message, an object ID whose name lookup throws gives "Not Found!", and
                        // otherwise the result is the name from LD.GetObjectName.
                        string paramObjectDesc = "Object for FormType: " + form.Type + " Not Found [@TALLANIX_FORMTYPE]";
                        string SqlObjDesc = QueryUtils.FormatQuery("SELECT [U_ObjectId] FROM [@TALLANIX_FORMTYPE] WHERE [U_FormType] = '" + EscapeSql(form.Type) + "'");
                        string retObjDesc = Logic.UDTUtils.ExecuteScalarAsString(SqlObjDesc);
                        if (!string.IsNullOrEmpty(retObjDesc))
                        {
                            try
                            {
                                paramObjectDesc = "Not Found!";
                                paramObjectDesc = LD.GetObjectName(retObjDesc, false);
                            }
                            catch (Exception) { }
                        }
                        param.Value = paramObjectDesc;
                        continue;
                }
                if (!string.IsNullOrEmpty(param.MatrixId) && !string.IsNullOrEmpty(param.ItemId))
                {
                    int rowNr = -1;
                    string paramValue = string.Empty;
                    // MatrixId names a matrix or grid, and ItemId names its column. For any other
                    // item type, paramValue stays empty.
                    SwissAddonFramework.UI.Components.Item item = SwissAddonFramework.UI.Components.Item.GetFromUID(form, param.MatrixId);
                    switch (item.Type)
                    {
                        case Item.ItemType.MATRIX:
                            Matrix matrix = (Matrix)item;
                            rowNr = matrix.SelectedRows.GetNextSelected();
                            // With no selection in the matrix, matrixRow is used as one-based:
                            // matrixRow 3 reads index 2 through rowNr - 1. Otherwise, with no
                            // selection, row 1 is read whenever the matrix has rows.
                            if (rowNr < 1 && matrixUID == matrix.UniqueID && matrixRow >= 0)
                            { 
                                rowNr = matrixRow;
                            }
                            else if (rowNr < 1 && matrix.Rows.Count > 0)
                            {
                                rowNr = 1; 
                            }
                            if (rowNr >= 0)
                            {
                                paramValue = matrix.GetValue(param.ItemId, rowNr - 1);
                            }
                            break;
                        case Item.ItemType.Grid:
                            Grid grid = (Grid)item;
                            // In this branch rowNr is one-based: 1 is added to the selected index
                            // and to matrixRow, and rowNr - 1 is read. Example: matrixRow 2 gives
                            // rowNr 3, which reads index 2.
                            if (grid.SelectedRows.Count > 0)
                            {
                                rowNr = grid.SelectedRows.RowIndex(0) + 1;
                            }
                            if (rowNr < 1 && matrixUID == grid.UniqueID && matrixRow >= 0)
                            {
                                rowNr = matrixRow + 1;  
                            }
                            else if (rowNr < 1 && grid.Rows.Count > 0)
                            {
                                rowNr = 1;
                            }
                            if (rowNr >= 0)
                            {
                                // Date-typed parameters, with ParamType "D", are read as dates and
                                // written as yyyyMMdd text.
                                switch (param.ParamType)
                                {
                                    case "D":
                                        paramValue = grid.GetValueAsDate(param.ItemId, rowNr - 1).ToString("yyyyMMdd");
                                        break;
                                    default:
                                        paramValue = grid.GetValue(param.ItemId, rowNr - 1);
                                        break;
                                }
                            }
                            break;
                    }
                    // An empty cell leaves the parameter's earlier Value and HasValue as they
                    // were.
                    if (paramValue.Length > 0)
                    {
                        param.Value = paramValue;
                        param.HasValue = true;
                    }
                }
                else if (!string.IsNullOrEmpty(param.ItemId))
                {
                    // ref form value 
                    string itemValue = string.Empty;
                    SwissAddonFramework.UI.Components.Item item = null;
                    // The item is looked for on the form first, then on its UDF form.
                    if (ItemExists(form, param.ItemId))
                    {
                        item = SwissAddonFramework.UI.Components.Item.GetFromUID(form, param.ItemId); 
                    }
                    else if (UDFFormExists(form) && ItemExists(form.UDFForm, param.ItemId))
                    {
                        item = SwissAddonFramework.UI.Components.Item.GetFromUID(form.UDFForm, param.ItemId);
                    }
                    if (item != null)
                    {
                        // Only edit, extended edit and combo box items give a value. Other types
                        // leave itemValue empty, so the parameter is left unchanged.
                        switch (item.Type)
                        {
                            case Item.ItemType.EditText:
                                itemValue = ((TextEdit)item).Value;
                                break;
                            case Item.ItemType.ExtendedEditText:
                                itemValue = ((ExtendedTextEdit)item).Value;
                                break;
                            case Item.ItemType.ComboBox:
                                itemValue = ((ComboBox)item).Value;
                                break;
                        }
                        if (itemValue.Length > 0)
                        {
                            param.Value = itemValue;
                            param.HasValue = true;
                        }
                    }
                }
            }
        }
    }
}
