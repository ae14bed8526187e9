/*
 * Loads, exports, imports and deletes custom grid definitions, and turns a definition into
 * runnable SQL. Each definition is a header row in a user table with a column child table and two
 * alternative parameter child tables. GetAll reads every header row and, for each one, its columns
 * plus the parameter rows of whichever table matches ParamSyntax; Get, GetByName and Exists all go
 * through GetAll. Callers fill parameter Value fields at run time, ResetParameters clears them,
 * and GetParsedQuery fetches the query text, resolves user placeholders and then substitutes those
 * values. ToXml and GetFromXml move a definition to and from an XML element, and Import writes one
 * as a new record through the SAP Business One DI API general service.
 */
using JalteTix.Logic;
using JalteTix.Logic.ImportExport;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Utils;

namespace JalteTix.Logic.GridHandler
{
    /// <summary>
    /// One grid definition from RENROLOR_CUSTOM_GRID with its column and parameter rows. Instances
    /// are filled by GetAll or GetFromXml and written to the database only by Import.
    /// </summary>
    internal class GridConfig
    {
        #region Constants

        /// <summary>
        /// Patterns for the Designer-syntax user placeholders, escaped for Regex. Each one needs
        /// the closing bracket right after its word, so "[%USER]" never matches inside "[%USERID]"
        /// or "[%USERNAME]". They are also used as switch labels in
        /// ResolveSpecialDesignerParameter, so changing the text changes both the match and the
        /// value lookup.
        /// </summary>
        private const string RX_USER = @"\[\%USER\]";
        private const string RX_USERID = @"\[\%USERID\]";
        private const string RX_USERNAME = @"\[\%USERNAME\]";

        /// <summary>
        /// Header select without ORDER BY, which GetAll appends. ISNULL turns missing text into ''
        /// and missing numbers into -1, so the direct casts in GetAll never meet DBNull, and -1
        /// lands on each enum's None member.
        /// </summary>
        private const string GetAllQuery = @"
            SELECT
	            [Code]
	            ,ISNULL([U_NameId],'') AS [NameId]
	            ,ISNULL([U_Active],'') AS [Active]
	            ,ISNULL([U_FormTitle],'') AS [FormTitle]
	            ,ISNULL([U_ParamSyntax],-1) AS [ParamSyntax]
	            ,ISNULL([U_OpenBy],-1) AS [OpenBy]
	            ,ISNULL([U_ParentForm],'') AS [ParentForm]
	            ,ISNULL([U_ParentItem],'') AS [ParentItem]
	            ,ISNULL([U_MenuName],'') AS [MenuName]
	            ,ISNULL([U_FormWidth],-1) AS [FormWidth]
	            ,ISNULL([U_FormHeight],-1) AS [FormHeight]
	            ,ISNULL([U_DSType],-1) AS [DSType]
	            ,ISNULL([U_QueryId],'') AS [QueryId]
	            ,ISNULL([U_Query],'') AS [Query]
	            ,ISNULL([U_CollapseLevel],'') AS [CollapseLevel]
                ,ISNULL([U_WBNewLine],'') AS [WBNewLine]
                ,ISNULL([U_FormType],'') AS [FormType]
            FROM [@COR_CUSTOM_GRID]";

        #endregion

        #region Enums

        /// <summary>
        /// Maps the stored U_CollapseLevel number. GetAll maps an empty or null column to None
        /// (-1), and ToXml and Import write None back as "-1".
        /// </summary>
        public enum CollapseLevelType
        {
            None = -1,
            NoGrouping = 0,
            GroupByFirstColumn = 1,
            GroupByFirstAndSecondColumn = 2,
            GroupByFirstSecondAndThirdColumn = 3
        }

        /// <summary>
        /// Maps U_OpenBy. A null column reaches GetAll as -1 and becomes None.
        /// </summary>
        public enum OpenByType
        {
            None = -1,
            Menu = 0,
            FunctionButton = 1,
            NewTab = 2,
            FormRightClick = 3,
            ItemRightClick = 4
        }

        /// <summary>
        /// Selects both the placeholder resolution in GetParsedQuery and which parameter child
        /// table is read, exported and written. Import throws for None.
        /// </summary>
        public enum ParamSyntaxType
        {
            None = -1,
            EasyFunction = 0,
            Designer = 1
        }

        /// <summary>
        /// Maps U_DSType and decides in GetQueryText whether QueryId or Query supplies the SQL.
        /// </summary>
        public enum QuerySourceType
        {
            None = -1,
            SavedQuery = 0,
            QueryText = 1
        }

        #endregion

        #region Sub-Classes

        /// <summary>
        /// Shared shape of a prompt parameter. Parameter, ParamDesc and DesignValue come from the
        /// database or XML. Value is filled only in memory at run time and is never written by
        /// Import or ToXml.
        /// </summary>
        public abstract class GridParameter
        {
            public int LineId { get; set; }
            public string Parameter { get; set; }
            public string ParamDesc { get; set; }
            public string DesignValue { get; set; }
            public string Value { get; set; }

            /// <summary>
            /// Only null counts as unanswered. An empty string counts as an entered value, so
            /// GetParsedQuery will replace the placeholder with nothing.
            /// </summary>
            public bool HasValue
            {
                get { return (Value != null); }
            }
        }

        public class DesignerGridParameter : GridParameter
        {
            #region Constants

            /// <summary>
            /// Already contains a WHERE clause, so GetList adds its Code filter with AND. Rows
            /// whose U_Parameter is null are never loaded.
            /// </summary>
            private const string GetListQuery = @"
                SELECT
	                [LineId]
	                ,ISNULL([U_Parameter],'') AS [Parameter]	                
	                ,ISNULL([U_ParamSyntax],'') AS [ParamSyntax]	                
	                ,ISNULL([U_ParamDesc],'') AS [ParamDesc]
	                ,ISNULL([U_DesignValue],'') AS [DesignValue]
                FROM [@COR_CUSTOM_GRIDDESP]
                WHERE [U_Parameter] IS NOT NULL";

            #endregion

            #region Properties

            /// <summary>
            /// The placeholder text that GetParsedQuery looks for and replaces in the query.
            /// Parameter is the separate code that Import remaps.
            /// </summary>
            public string ParamSyntax { get; set; }

            #endregion

            #region Methods

            /// <summary>
            /// Returns the Designer parameter rows of one grid in LineId order, or an empty list
            /// when none match. Single quotes in the key are doubled so the key stays inside the
            /// SQL string literal; a null key becomes ''.
            /// </summary>
            public static List<GridParameter> GetList(string objectKey)
            {
                List<GridParameter> rVal = new List<GridParameter>();

                string strSql = string.Format(@"{0}
AND [Code] = '{1}'
ORDER BY [LineId]", GetListQuery, (objectKey ?? string.Empty).Replace("'", "''"));
                string strSqlFormatted = QueryUtils.FormatQuery(strSql);

                using (DbDataReader dbReader = SQL.ExecuteReader(strSqlFormatted))
                {
                    while (dbReader.Read())
                    {
                        DesignerGridParameter gridParameter = new DesignerGridParameter();
                        gridParameter.LineId = (int)dbReader["LineId"];
                        gridParameter.Parameter = (string)dbReader["Parameter"];
                        gridParameter.ParamSyntax = (string)dbReader["ParamSyntax"];
                        gridParameter.ParamDesc = (string)dbReader["ParamDesc"];
                        gridParameter.DesignValue = (string)dbReader["DesignValue"];
                        rVal.Add(gridParameter);
                    }
                }

                return rVal;
            }

            #endregion
        }

        public class EasyFunctionGridParameter : GridParameter
        {
            #region Constants

            /// <summary>
            /// Same filter as the Designer query, without the U_ParamSyntax column. GetList appends
            /// its Code filter with AND.
            /// </summary>
            private const string GetListQuery = @"
                SELECT
	                [LineId]
	                ,ISNULL([U_Parameter],'') AS [Parameter]	                	                
	                ,ISNULL([U_ParamDesc],'') AS [ParamDesc]
	                ,ISNULL([U_DesignValue],'') AS [DesignValue]
                FROM [@COR_CUSTOM_GRIDEFP]
                WHERE [U_Parameter] IS NOT NULL";

            #endregion

            #region Methods

            /// <summary>
            /// Returns the EasyFunction parameter rows of one grid in LineId order. For these rows
            /// the Parameter text itself is the placeholder that GetParsedQuery replaces.
            /// </summary>
            public static List<GridParameter> GetList(string objectKey)
            {
                List<GridParameter> rVal = new List<GridParameter>();

                string strSql = string.Format(@"{0}
AND [Code] = '{1}'
ORDER BY [LineId]", GetListQuery, (objectKey ?? string.Empty).Replace("'", "''"));
                string strSqlFormatted = QueryUtils.FormatQuery(strSql);

                using (DbDataReader dbReader = SQL.ExecuteReader(strSqlFormatted))
                {
                    while (dbReader.Read())
                    {
                        EasyFunctionGridParameter gridParameter = new EasyFunctionGridParameter();
                        gridParameter.LineId = (int)dbReader["LineId"];
                        gridParameter.Parameter = (string)dbReader["Parameter"];
                        gridParameter.ParamDesc = (string)dbReader["ParamDesc"];
                        gridParameter.DesignValue = (string)dbReader["DesignValue"];
                        rVal.Add(gridParameter);
                    }
                }

                return rVal;
            }

            #endregion
        }

        public class GridColumn
        {
            #region Constants

            /// <summary>
            /// Unlike the parameter queries this has no WHERE clause, so GridColumn.GetList starts
            /// its Code filter with WHERE.
            /// </summary>
            private const string GetListQuery = @"
                SELECT 
	                [LineId]
	                ,ISNULL([U_ColName],'') AS [ColName]
                    ,ISNULL([U_Visible],'') AS [Visible]
	                ,ISNULL([U_Editable],'') AS [Editable]
	                ,ISNULL([U_RightAlign],'') AS [RightAlign]
	                ,ISNULL([U_LinkTo],'') AS [LinkTo]
	                ,ISNULL([U_Command],'') AS [Command]
	                ,ISNULL([U_WriteBackEF],'') AS [WriteBackEF]
	                ,ISNULL([U_WriteBackDES],'') AS [WriteBackDES]                    
                FROM [@COR_CUSTOM_GRIDCOL]";

            #endregion

            #region Properties

            /// <summary>
            /// Set only when loading from the database. Columns built by GetFromXml keep 0, and
            /// Import does not write it.
            /// </summary>
            public int LineId { get; internal set; }
            public string ColumnName { get; set; }
            public bool Visible { get; set; }
            public bool Editable { get; set; }
            public bool RightAlign { get; set; }
            public string LinkTo { get; set; }
            public string Command { get; set; }
            public string WriteBackEasyFunction { get; set; }
            public string WriteBackDesigner { get; set; }

            #endregion

            #region Methods       

            /// <summary>
            /// Returns one grid's columns in LineId order. The three flag columns are true only for
            /// exactly "Y"; "N", any other text or a null column (read as '') give false.
            /// </summary>
            public static List<GridColumn> GetList(string objectKey)
            {
                List<GridColumn> rVal = new List<GridColumn>();

                string strSql = string.Format(@"{0}
WHERE [Code] = '{1}'
ORDER BY [LineId]", GetListQuery, (objectKey ?? string.Empty).Replace("'", "''"));
                string strSqlFormatted = QueryUtils.FormatQuery(strSql);

                using (DbDataReader dbReader = SQL.ExecuteReader(strSqlFormatted))
                {
                    while (dbReader.Read())
                    {
                        GridColumn gridColumn = new GridColumn();
                        gridColumn.LineId = (int)dbReader["LineId"];
                        gridColumn.ColumnName = (string)dbReader["ColName"];
                        gridColumn.Visible = ((string)dbReader["Visible"] == "Y");
                        gridColumn.Editable = ((string)dbReader["Editable"] == "Y");
                        gridColumn.RightAlign = ((string)dbReader["RightAlign"] == "Y");
                        gridColumn.LinkTo = (string)dbReader["LinkTo"];
                        gridColumn.Command = (string)dbReader["Command"];
                        gridColumn.WriteBackEasyFunction = (string)dbReader["WriteBackEF"];
                        gridColumn.WriteBackDesigner = (string)dbReader["WriteBackDES"];
                        rVal.Add(gridColumn);
                    }
                }

                return rVal;
            }

            #endregion
        }

        #endregion

        #region Properties

        /// <summary>
        /// The header row's Code key. It is used to load child rows and by Delete, and Import
        /// always overwrites it with a new code.
        /// </summary>
        public string ObjectKey { get; set; }
        public string NameId { get; set; }
        public bool Active { get; set; }
        public string FormTitle { get; set; }
        public ParamSyntaxType ParamSyntax { get; set; }
        public OpenByType OpenBy { get; set; }
        public string ParentForm { get; set; }
        public string ParentItem { get; set; }
        public string MenuName { get; set; }
        public int FormWidth { get; set; }
        public int FormHeight { get; set; }
        public string FormType { get; set; }
        public QuerySourceType QuerySource { get; set; }
        public string QueryId { get; set; }
        public string Query { get; set; }        
        public CollapseLevelType CollapseLevel { get; set; }
        public bool WriteBackToNewLine { get; set; }
        /// <summary>
        /// Null on a config created with new. GetAll and GetFromXml always set a list, possibly
        /// empty.
        /// </summary>
        public List<GridColumn> Columns { get; set; }
        /// <summary>
        /// GetAll leaves this null when ParamSyntax is neither Designer nor EasyFunction.
        /// GetFromXml always sets a list and may mix both parameter kinds in it.
        /// </summary>
        public List<GridParameter> Parameters { get; set; }
        /// <summary>
        /// Raw designer-parameter XML kept by GetFromXml. Only Import reads it, to rebuild designer
        /// parameters and remap parameter codes.
        /// </summary>
        public XmlNode LDParams { get; set; }

        /// <summary>
        /// True when at least one column has a write-back value for the active syntax; the other
        /// syntax's field is ignored. With ParamSyntax None, or no columns, it is false. For
        /// example, a Designer grid whose only write-back text is in WriteBackEasyFunction gives
        /// false.
        /// </summary>
        public bool EnableWriteBack
        {
            get
            {
                bool enable = false;
                if (this.Columns != null)
                {
                    foreach(GridColumn column in this.Columns)
                    {
                        // If at least one of the columns has a write back property, enable write back
                        if ((this.ParamSyntax == ParamSyntaxType.Designer && !string.IsNullOrEmpty(column.WriteBackDesigner))
                            || (this.ParamSyntax == ParamSyntaxType.EasyFunction && !string.IsNullOrEmpty(column.WriteBackEasyFunction)))
                        {
                            enable = true;
                            break;
                        }
                    }
                }
                return enable;
            }
        }

        /// <summary>
        /// True when every parameter has a non-null Value, and also when Parameters is null or
        /// empty. After ResetParameters it is false for any grid that has parameters.
        /// </summary>
        public bool ParametersResolved
        {
            get
            {
                bool rVal = true;
                if (this.Parameters != null)
                {
                    foreach (GridParameter param in this.Parameters)
                    {
                        if (!param.HasValue)
                        {
                            rVal = false;
                            break;
                        }
                    }
                }
                return rVal;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Exact, case-sensitive match on ColumnName. A null Columns list gives false.
        /// </summary>
        public bool ColumnExists(string columnName)
        {
            bool found = false;

            if (this.Columns != null)
            {
                foreach (GridColumn column in this.Columns)
                {
                    if (column.ColumnName == columnName)
                    {                        
                        found = true;
                        break;
                    }
                }
            }            

            return found;
        }

        /// <summary>
        /// Returns the first column whose name matches exactly, or null when there is none or
        /// Columns is null.
        /// </summary>
        public GridColumn GetColumn(string columnName)
        {
            GridColumn rVal = null;

            if (this.Columns != null)
            {
                foreach (GridColumn column in this.Columns)
                {
                    if (column.ColumnName == columnName)
                    {
                        rVal = column;
                        break;
                    }
                }
            }

            return rVal;
        }

        /// <summary>
        /// Runs one header query, then for each header one column query and at most one parameter
        /// query, so N grids cost up to 1 + 2N round trips. Children load before the NameId filter
        /// is applied, so filtered-out rows are still read. The result is in Code order.
        /// </summary>
        public static List<GridConfig> GetAll(bool validNameIdOnly)
        {
            List<GridConfig> rVal = new List<GridConfig>();

            string strSql = string.Format(@"{0} ORDER BY [Code]", GetAllQuery);
            string strSqlFormatted = QueryUtils.FormatQuery(strSql);

            using (DbDataReader dbReader = SQL.ExecuteReader(strSqlFormatted))
            {
                while (dbReader.Read())
                {
                    GridConfig gridConfig = new GridConfig();
                    gridConfig.ObjectKey = (string)dbReader["Code"];
                    gridConfig.NameId = (string)dbReader["NameId"];
                    gridConfig.Active = ((string)dbReader["Active"] == "Y");
                    gridConfig.FormTitle = (string)dbReader["FormTitle"];
                    gridConfig.ParamSyntax = (ParamSyntaxType)(int)dbReader["ParamSyntax"];
                    gridConfig.OpenBy = (OpenByType)(int)dbReader["OpenBy"];
                    gridConfig.ParentForm = (string)dbReader["ParentForm"];
                    gridConfig.ParentItem = (string)dbReader["ParentItem"];
                    gridConfig.MenuName = (string)dbReader["MenuName"];
                    gridConfig.FormWidth = (int)dbReader["FormWidth"];
                    gridConfig.FormHeight = (int)dbReader["FormHeight"];
                    gridConfig.FormType = (string)dbReader["FormType"];
                    gridConfig.QuerySource = (QuerySourceType)(int)dbReader["DSType"];
                    gridConfig.QueryId = (string)dbReader["QueryId"];
                    gridConfig.Query = (string)dbReader["Query"];                    
                    // CollapseLevel is read as text: empty means None, otherwise the text must
                    // convert to an integer. For example, '2' becomes GroupByFirstAndSecondColumn;
                    // any non-numeric text makes Convert.ToInt32 throw.
                    gridConfig.CollapseLevel = string.IsNullOrEmpty(Convert.ToString(dbReader["CollapseLevel"])) ? CollapseLevelType.None : (CollapseLevelType)Convert.ToInt32(dbReader["CollapseLevel"]);
                    gridConfig.WriteBackToNewLine = ((string)dbReader["WBNewLine"] == "Y");
                    gridConfig.Columns = GridColumn.GetList(gridConfig.ObjectKey);

                    if (gridConfig.ParamSyntax == ParamSyntaxType.Designer)
                    {
                        gridConfig.Parameters = DesignerGridParameter.GetList(gridConfig.ObjectKey);
                    }
                    else if (gridConfig.ParamSyntax == ParamSyntaxType.EasyFunction)
                    {
                        gridConfig.Parameters = EasyFunctionGridParameter.GetList(gridConfig.ObjectKey);
                    }

                    // With validNameIdOnly set, grids with an empty NameId are dropped; null was
                    // already turned into '' by the query.
                    if ((!validNameIdOnly) || (!string.IsNullOrEmpty(gridConfig.NameId)))
                    {
                        rVal.Add(gridConfig);
                    }
                }
            }

            return rVal;
        }

        public static List<GridConfig> GetAll()
        {
            return GetAll(false);
        }

        /// <summary>
        /// Loads every grid with its children and returns the first whose Code matches exactly, or
        /// null. The cost grows with the total number of grids.
        /// </summary>
        public static GridConfig Get(string objectKey)
        {
            GridConfig rVal = null;
            List<GridConfig> gridConfigs = GetAll();
            foreach (GridConfig gridConfig in gridConfigs)
            {
                if (gridConfig.ObjectKey == objectKey)
                {
                    rVal = gridConfig;
                    break;
                }
            }
            return rVal;
        }

        /// <summary>
        /// Same full load as Get. If several grids share a NameId, the one with the lowest Code
        /// wins because GetAll orders by Code.
        /// </summary>
        public static GridConfig GetByName(string name)
        {
            GridConfig rVal = null;
            List<GridConfig> gridConfigs = GetAll();
            foreach (GridConfig gridConfig in gridConfigs)
            {
                if (gridConfig.NameId == name)
                {
                    rVal = gridConfig;
                    break;
                }
            }
            return rVal;
        }

        public static bool Exists(string name)
        {
            GridConfig gridConfig = GetByName(name);
            return (gridConfig != null);
        }

        /// <summary>
        /// Returns the SQL text for the grid, or an empty string if it cannot be found. QuerySource
        /// None, a malformed QueryId or no matching query all give ''.
        /// </summary>
        public string GetQueryText()
        {
            string rVal = string.Empty;
            if (this.QuerySource == QuerySourceType.SavedQuery)
            {   
                // Parse the saved query ID to obtain the query category and query
                string[] queryParts = this.QueryId.Split('_');
                int internalKey;
                int queryCategory;
                if (queryParts.Length == 2
                    && int.TryParse(queryParts[0], out internalKey)
                    && int.TryParse(queryParts[1], out queryCategory))
                {
                    string query = string.Format(@"
                SELECT [QString] 
                FROM [OUQR]
                WHERE [IntrnalKey] = {0}
                AND [QCategory] = {1}", internalKey, queryCategory);
                    query = QueryUtils.FormatQuery(query);
                    object result = SQL.ExecuteScalar(query);
                    if (result != null)
                    {
                        rVal = (string)result;
                    }                    
                }
            }
            else if (this.QuerySource == QuerySourceType.QueryText)
            {
                // Query text is returned as stored, with no lookup.
                return this.Query;
            }
            return rVal;
        }

        /// <summary>
        /// Builds the final SQL in two passes. First the syntax-specific user placeholders are
        /// resolved, then every answered parameter's placeholder is replaced by its Value. Because
        /// the special placeholders go first, a user value that itself contains text like "[%USER]"
        /// is not expanded later. Unanswered parameters leave their placeholder in the text.
        /// </summary>
        public string GetParsedQuery()
        {
            StringBuilder sbInput = new StringBuilder(GetQueryText());

            // First resolve the place holders of the datasource -
            // the main query text
            if (this.ParamSyntax == ParamSyntaxType.EasyFunction)
            {
                Logic.EasyFunction.SpecialPlaceHolderParser.ResolveAll(sbInput);
            }
            else if (this.ParamSyntax == ParamSyntaxType.Designer)
            {
                ResolveSpecialDesignerParameter(sbInput, RX_USER);
                ResolveSpecialDesignerParameter(sbInput, RX_USERID);
                ResolveSpecialDesignerParameter(sbInput, RX_USERNAME);
            }
            
            // Now resolve user inputs that were entered through the grid
            // via a prompt            
            foreach (GridConfig.GridParameter param in this.Parameters ?? new List<GridParameter>())
            {
                string strParam = string.Empty;
                if (param is DesignerGridParameter)
                {
                    strParam = ((DesignerGridParameter)param).ParamSyntax;
                }
                else if (param is EasyFunctionGridParameter)
                {
                    strParam = param.Parameter;
                }
                else
                {
                    continue;
                }
                if (param.HasValue)
                {
                    // Replaces every occurrence of the placeholder and doubles single quotes in
                    // the value. For example, O'Brien becomes O''Brien, which keeps a value placed
                    // inside a quoted SQL literal intact.
                    sbInput.Replace(strParam, param.Value.Replace("'", "''"));
                }
            }
            
            return sbInput.ToString();
        }
        
        /// <summary>
        /// The match is case-insensitive, but StringBuilder.Replace is case-sensitive. The loop
        /// therefore replaces each matched spelling separately; for example, "[%user]" and
        /// "[%USER]" are two matches and each is replaced. The pattern string chooses the value:
        /// both USER and USERID give the connected user's numeric id, while USERNAME gives the
        /// name. Any other pattern replaces matches with ''.
        /// </summary>
        private void ResolveSpecialDesignerParameter(StringBuilder input, string pattern)
        {
            Regex rx = new Regex(pattern, RegexOptions.IgnoreCase);
            MatchCollection match = rx.Matches(input.ToString());
            foreach (Match m in match)
            {
                string value = string.Empty;

                switch (pattern)
                {
                    case RX_USER:
                    case RX_USERID:
                        value = B1Connector.GetB1Connector().UserId.ToString();
                        break;
                    case RX_USERNAME:
                        value = Logic.EasyFunction.SpecialPlaceHolderParser.GetUserName();
                        break;
                    default:
                        break;
                }

                input.Replace(m.Value, value);
            }
        }

        /// <summary>
        /// Clears every Value so ParametersResolved turns false and GetParsedQuery keeps the
        /// placeholders until new values are set.
        /// </summary>
        public void ResetParameters()
        {            
            if (this.Parameters != null)
            {
                foreach (GridParameter param in this.Parameters)
                {
                    param.Value = null;
                }
            }
        }

        /// <summary>
        /// Exports the definition as a detached element owned by a new XmlDocument, so a caller
        /// must import it into its own document before appending it there. Enums are written as
        /// their integer values, so None appears as "-1", which GetFromXml parses back to None.
        /// </summary>
        public XmlNode ToXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode headerNode = doc.CreateNode(XmlNodeType.Element, "RENROLOR_CUSTOM_GRID", string.Empty);
            XmlUtils.AddXmlAttribute(headerNode, "U_NameId", this.NameId);
            XmlUtils.AddXmlAttribute(headerNode, "U_Active", (this.Active) ? "Y" : "N");
            XmlUtils.AddXmlAttribute(headerNode, "U_FormTitle", this.FormTitle);
            XmlUtils.AddXmlAttribute(headerNode, "U_ParamSyntax", ((int)this.ParamSyntax).ToString());
            XmlUtils.AddXmlAttribute(headerNode, "U_OpenBy", ((int)this.OpenBy).ToString());
            XmlUtils.AddXmlAttribute(headerNode, "U_ParentForm", this.ParentForm);
            XmlUtils.AddXmlAttribute(headerNode, "U_ParentItem", this.ParentItem);
            XmlUtils.AddXmlAttribute(headerNode, "U_MenuName", this.MenuName);
            XmlUtils.AddXmlAttribute(headerNode, "U_FormWidth", this.FormWidth.ToString());
            XmlUtils.AddXmlAttribute(headerNode, "U_FormHeight", this.FormHeight.ToString());
            XmlUtils.AddXmlAttribute(headerNode, "U_FormType", this.FormType);
            XmlUtils.AddXmlAttribute(headerNode, "U_DSType", ((int)this.QuerySource).ToString());
            XmlUtils.AddXmlAttribute(headerNode, "U_QueryId", this.QueryId);
            XmlUtils.AddXmlAttribute(headerNode, "U_Query", this.Query);            
            XmlUtils.AddXmlAttribute(headerNode, "U_CollapseLevel", ((int)this.CollapseLevel).ToString());
            XmlUtils.AddXmlAttribute(headerNode, "U_WBNewLine", (this.WriteBackToNewLine) ? "Y" : "N");
            
            // Column LineIds are exported, but GetFromXml does not read them back.
            foreach (GridConfig.GridColumn column in this.Columns)
            {
                XmlNode childNode = doc.CreateNode(XmlNodeType.Element, "RENROLOR_CUSTOM_GRIDCOL", string.Empty);
                XmlUtils.AddXmlAttribute(childNode, "LineId", column.LineId.ToString());
                XmlUtils.AddXmlAttribute(childNode, "U_ColName", column.ColumnName);
                XmlUtils.AddXmlAttribute(childNode, "U_Visible", (column.Visible) ? "Y" : "N");
                XmlUtils.AddXmlAttribute(childNode, "U_Editable", (column.Editable) ? "Y" : "N");
                XmlUtils.AddXmlAttribute(childNode, "U_RightAlign", (column.RightAlign) ? "Y" : "N");
                XmlUtils.AddXmlAttribute(childNode, "U_LinkTo", column.LinkTo);
                XmlUtils.AddXmlAttribute(childNode, "U_Command", column.Command);
                XmlUtils.AddXmlAttribute(childNode, "U_WriteBackEF", column.WriteBackEasyFunction);
                XmlUtils.AddXmlAttribute(childNode, "U_WriteBackDES", column.WriteBackDesigner);
                headerNode.AppendChild(childNode);
            }

            // Depending on the param syntax used grab the right collection of parameters and add it to the XML
            foreach (GridConfig.GridParameter param in this.Parameters ?? new List<GridParameter>())
            {
                if (this.ParamSyntax == ParamSyntaxType.EasyFunction)
                {
                    XmlNode childNode = doc.CreateNode(XmlNodeType.Element, "RENROLOR_CUSTOM_GRIDEFP", string.Empty);
                    XmlUtils.AddXmlAttribute(childNode, "LineId", param.LineId.ToString());
                    XmlUtils.AddXmlAttribute(childNode, "U_Parameter", param.Parameter);
                    XmlUtils.AddXmlAttribute(childNode, "U_ParamDesc", param.ParamDesc);
                    XmlUtils.AddXmlAttribute(childNode, "U_DesignValue", param.DesignValue);
                    headerNode.AppendChild(childNode);
                }
                else if (this.ParamSyntax == ParamSyntaxType.Designer)
                {
                    XmlNode childNode = doc.CreateNode(XmlNodeType.Element, "RENROLOR_CUSTOM_GRIDDESP", string.Empty);
                    XmlUtils.AddXmlAttribute(childNode, "LineId", param.LineId.ToString());
                    XmlUtils.AddXmlAttribute(childNode, "U_Parameter", param.Parameter);                    
                    XmlUtils.AddXmlAttribute(childNode, "U_ParamSyntax", ((DesignerGridParameter)param).ParamSyntax);
                    XmlUtils.AddXmlAttribute(childNode, "U_ParamDesc", param.ParamDesc);
                    XmlUtils.AddXmlAttribute(childNode, "U_DesignValue", param.DesignValue);
                    headerNode.AppendChild(childNode);
                }
            }

            // Any designer parameter data found for this grid is added under the header element.
            // On import, GetFromXml keeps the child named TALLANIX_PARAM as LDParams.
            DesignerParameters designerParams = DesignerParameters.Get(this);
            if (designerParams != null)
            {
                XmlNode paramNode = designerParams.ToXml(doc);
                headerNode.AppendChild(paramNode);
            }

            return headerNode;
        }

        /// <summary>
        /// Removes the header record whose Code equals ObjectKey through the DI API general
        /// service. Nothing else on the instance is used.
        /// </summary>
        public void Delete()
        {
            SAPbobsCOM.GeneralService udtGeneralService = B1Connector.GetB1Connector().Company.GetCompanyService().GetGeneralService("COR_CUSTOM_GRID");
            SAPbobsCOM.GeneralDataParams CustomSearchIDSubPair = ((SAPbobsCOM.GeneralDataParams)(udtGeneralService.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralDataParams)));
            CustomSearchIDSubPair.SetProperty("Code", ObjectKey);            
            udtGeneralService.Delete(CustomSearchIDSubPair);
        }

        /// <summary>
        /// Builds an unsaved config from an exported RENROLOR_CUSTOM_GRID element and returns null
        /// for any other element name. ObjectKey and LineIds are left unset, and Import assigns the
        /// key. Numeric attributes go through int.Parse, so a non-numeric value throws.
        /// </summary>
        public static GridConfig GetFromXml(XmlNode node)
        {
            GridConfig rVal = null;
            if (node.Name == "RENROLOR_CUSTOM_GRID")
            {
                rVal = new GridConfig();               
                rVal.NameId = XmlUtils.GetValueAsString(node, "U_NameId");
                rVal.Active = (XmlUtils.GetValueAsString(node, "U_Active") == "Y");
                rVal.FormTitle = XmlUtils.GetValueAsString(node, "U_FormTitle");
                rVal.ParamSyntax = (ParamSyntaxType)int.Parse(XmlUtils.GetValueAsString(node, "U_ParamSyntax"));
                rVal.OpenBy = (OpenByType)int.Parse(XmlUtils.GetValueAsString(node, "U_OpenBy"));
                rVal.ParentForm = XmlUtils.GetValueAsString(node, "U_ParentForm");
                rVal.ParentItem = XmlUtils.GetValueAsString(node, "U_ParentItem");
                rVal.MenuName = XmlUtils.GetValueAsString(node, "U_MenuName");
                rVal.FormWidth = int.Parse(XmlUtils.GetValueAsString(node, "U_FormWidth"));
                rVal.FormHeight = int.Parse(XmlUtils.GetValueAsString(node, "U_FormHeight"));
                rVal.FormType = XmlUtils.GetValueAsString(node, "U_FormType");
                rVal.QuerySource = (QuerySourceType)int.Parse(XmlUtils.GetValueAsString(node, "U_DSType"));
         
                rVal.QueryId = XmlUtils.GetValueAsString(node, "U_QueryId");
                rVal.Query = XmlUtils.GetValueAsString(node, "U_Query");             
                rVal.CollapseLevel = (CollapseLevelType)int.Parse(XmlUtils.GetValueAsString(node, "U_CollapseLevel"));
                rVal.WriteBackToNewLine = (XmlUtils.GetValueAsString(node, "U_WBNewLine") == "Y");
                
                // Null when the element has no such child, in which case Import skips parameter
                // remapping.
                rVal.LDParams = node.SelectSingleNode("TALLANIX_PARAM"); 

                rVal.Columns = new List<GridColumn>();
                foreach (XmlNode child in node.SelectNodes("RENROLOR_CUSTOM_GRIDCOL"))
                {
                    GridColumn gridColumn = new GridColumn();
                    gridColumn.ColumnName = XmlUtils.GetValueAsString(child, "U_ColName");
                    gridColumn.Visible = (XmlUtils.GetValueAsString(child, "U_Visible") == "Y");
                    gridColumn.Editable = (XmlUtils.GetValueAsString(child, "U_Editable") == "Y");
                    gridColumn.RightAlign = (XmlUtils.GetValueAsString(child, "U_RightAlign") == "Y");
                    gridColumn.LinkTo = XmlUtils.GetValueAsString(child, "U_LinkTo");
                    gridColumn.Command = XmlUtils.GetValueAsString(child, "U_Command");

                    gridColumn.WriteBackEasyFunction = XmlUtils.GetValueAsString(child, "U_WriteBackEF");
                    gridColumn.WriteBackDesigner = XmlUtils.GetValueAsString(child, "U_WriteBackDES");
                    rVal.Columns.Add(gridColumn);
                }

                rVal.Parameters = new List<GridParameter>();
                // Both parameter element kinds are read whatever U_ParamSyntax says, in document
                // order, EasyFunction entries first. Import later writes all of them to the single
                // child table chosen by ParamSyntax.
                foreach (XmlNode child in node.SelectNodes("RENROLOR_CUSTOM_GRIDEFP"))
                {
                    EasyFunctionGridParameter efGridParam = new EasyFunctionGridParameter();
                    efGridParam.Parameter = XmlUtils.GetValueAsString(child, "U_Parameter");
                    efGridParam.ParamDesc = XmlUtils.GetValueAsString(child, "U_ParamDesc");
                    efGridParam.DesignValue = XmlUtils.GetValueAsString(child, "U_DesignValue");
                    rVal.Parameters.Add(efGridParam);
                }

                foreach (XmlNode child in node.SelectNodes("RENROLOR_CUSTOM_GRIDDESP"))
                {
                    DesignerGridParameter dsGridParam = new DesignerGridParameter();
                    dsGridParam.Parameter = XmlUtils.GetValueAsString(child, "U_Parameter");
                    dsGridParam.ParamDesc = XmlUtils.GetValueAsString(child, "U_ParamDesc");
                    dsGridParam.DesignValue = XmlUtils.GetValueAsString(child, "U_DesignValue");
                    dsGridParam.ParamSyntax = XmlUtils.GetValueAsString(child, "U_ParamSyntax");
                    rVal.Parameters.Add(dsGridParam);
                }
            }
            return rVal;
        }

        /// <summary>
        /// Saves this definition as a new record. The steps run in this order: assign a new Code,
        /// import designer parameters and remap matching parameter codes, rename on a NameId clash,
        /// then build and add the header with its columns and parameters. The previous ObjectKey is
        /// discarded, so importing the same instance twice creates two records.
        /// </summary>
        public void Import()
        {
            // Get a new object code
            this.ObjectKey = QueryUtils.GetNextAvailableUDTCode("COR_CUSTOM_GRID");

            // If the designer params are not empty
            if (this.Parameters != null && this.Parameters.Count > 0 && this.LDParams != null)
            {    
                // Create a Designer Params object from the XML so that it can resolve
                // new parameter values for each
                DesignerParameters designerParams = new DesignerParameters(this.LDParams.OuterXml);
                // Runs before the remapping loop, so it has already happened even if the method
                // later throws for an invalid ParamSyntax.
                designerParams.Import();

                // Each query param is a List of EasyFunction parameters, so for each EasyFunction parameter in
                // the list of parameters, check if the designer parameter is the same.
                    // If it is, replace it with the location of the designer parameter from the XML

                XmlNodeList paramNodes = this.LDParams.SelectNodes("Parameters/Param");
                // For each Param element that has a Code, a new code is built from U_Key,
                // U_MatrixId, U_ItemId and U_PType. Only the first grid parameter whose Parameter
                // equals the old Code is changed. U_Key and U_PType are read without a check, so
                // they are expected on every such element. Missing U_MatrixId or U_ItemId are
                // passed as ''.
                foreach (XmlNode node in paramNodes)
                {
                    if (node.Attributes["Code"] != null)
                    {
                        string paramKey = node.Attributes["U_Key"].Value;
                        string paramMatrixId = node.Attributes["U_MatrixId"] != null ? node.Attributes["U_MatrixId"].Value : string.Empty;
                        string paramItemId = node.Attributes["U_ItemId"] != null ? node.Attributes["U_ItemId"].Value : string.Empty;
                        string paramType = node.Attributes["U_PType"].Value;
                        string param = node.Attributes["Code"].Value;
                        string newParam = DesignerParameters.GetParamCode(paramKey, paramMatrixId, paramItemId, paramType);

                        foreach (GridConfig.GridParameter gridParam in this.Parameters)
                        {
                            if (gridParam.Parameter == param)
                            {
                                gridParam.Parameter = newParam;
                                break;
                            }
                        }
                    }                
                }
            }

            // Import the grid
            if (GetByName(this.NameId) != null)
            {
                if (this.NameId.Length <= 39)
                {
                    string commentToAppend = "_" + UniqueStringGenerator.Next();
                    var newName = this.NameId + commentToAppend;
                    if (newName.Length >= 50)
                    {
                        newName = newName.Substring(0, 50);
                    }
                    this.NameId = newName;
                }
                else
                {
                    this.NameId = "ID_" + UniqueStringGenerator.Next();
                }
            }
            
            SAPbobsCOM.GeneralService oGeneralService = B1Connector.GetB1Connector().Company.GetCompanyService().GetGeneralService("COR_CUSTOM_GRID");
            SAPbobsCOM.GeneralData headerData = (SAPbobsCOM.GeneralData)oGeneralService.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralData);
            headerData.SetProperty("Code", ObjectKey);
            headerData.SetProperty("U_NameId", NameId);
            headerData.SetProperty("U_Active", (Active) ? "Y" : "N");
            headerData.SetProperty("U_FormTitle", FormTitle);
            headerData.SetProperty("U_ParamSyntax", (int)this.ParamSyntax);
            headerData.SetProperty("U_OpenBy", (int)this.OpenBy);
            headerData.SetProperty("U_ParentForm", this.ParentForm);
            headerData.SetProperty("U_ParentItem", this.ParentItem);
            headerData.SetProperty("U_MenuName", this.MenuName);
            headerData.SetProperty("U_FormWidth", this.FormWidth);
            headerData.SetProperty("U_FormHeight", this.FormHeight);
            headerData.SetProperty("U_FormType", this.FormType);
            headerData.SetProperty("U_DSType", (int)this.QuerySource);
            headerData.SetProperty("U_QueryId", this.QueryId);
            headerData.SetProperty("U_Query", this.Query);
            // CollapseLevel is written as text, matching how GetAll reads the column back with
            // Convert.ToString and Convert.ToInt32.
            headerData.SetProperty("U_CollapseLevel", ((int)CollapseLevel).ToString());
            headerData.SetProperty("U_WBNewLine", (WriteBackToNewLine) ? "Y" : "N");

            // Column LineIds are not set here; each row gets whatever the general service assigns
            // on Add.
            GeneralDataCollection childColumns = headerData.Child("COR_CUSTOM_GRIDCOL");
            foreach (GridColumn gridColumn in Columns)
            {
                SAPbobsCOM.GeneralData row = childColumns.Add();
                row.SetProperty("U_ColName", gridColumn.ColumnName);
                row.SetProperty("U_Visible", (gridColumn.Visible) ? "Y" : "N");
                row.SetProperty("U_Editable", (gridColumn.Editable) ? "Y" : "N");
                row.SetProperty("U_RightAlign", (gridColumn.RightAlign) ? "Y" : "N");
                row.SetProperty("U_LinkTo", gridColumn.LinkTo);
                row.SetProperty("U_Command", gridColumn.Command);

                row.SetProperty("U_WriteBackEF", gridColumn.WriteBackEasyFunction);
                row.SetProperty("U_WriteBackDES", gridColumn.WriteBackDesigner);
            }

            // The child table is chosen once from the grid's ParamSyntax. None throws here, before
            // any record is added.
            GeneralDataCollection childParams = null;
            if (this.ParamSyntax == ParamSyntaxType.EasyFunction)
            {
                childParams = headerData.Child("COR_CUSTOM_GRIDEFP");
            }
            else if (this.ParamSyntax == ParamSyntaxType.Designer)
            {
                childParams = headerData.Child("COR_CUSTOM_GRIDDESP");
            }
            else
            {
                throw new Exception("Invalid parameter syntax type");
            }

            // Depending on the param syntax used write the parameters to the right child grid
            foreach (GridConfig.GridParameter param in this.Parameters)
            {
                GeneralData row = childParams.Add();                
                row.SetProperty("U_Parameter", param.Parameter);
                row.SetProperty("U_ParamDesc", param.ParamDesc);
                row.SetProperty("U_DesignValue", param.DesignValue);
                // Only Designer parameters carry U_ParamSyntax. EasyFunction rows written into the
                // Designer table leave that field unset.
                if (param is DesignerGridParameter)
                {
                    row.SetProperty("U_ParamSyntax", ((DesignerGridParameter)param).ParamSyntax);
                }
            }

            // Nothing is written to the grid tables until this single Add, so an exception in any
            // earlier step leaves no new grid record.
            oGeneralService.Add(headerData);
        }

        #endregion
    }
}
