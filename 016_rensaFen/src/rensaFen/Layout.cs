using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text;
using LayoutHelper;

namespace rensaFen
{
    /// <summary>
    /// One layout definition (@TALLANIX_LAYOUT) with its report XML (@TALLANIX_LAYOUTBLOB row of the
    /// same code, Base64 in the columns U_LdData, U_LdData01 .. U_LdData39) and, after PrepareData, its data: DataSet
    /// "B1_Data" with one table per query of the layout (@TALLANIX_LAYOUTSRC -> OUQR) and of its
    /// semantic-layer data source, the parameters (LDParams, "LD") and the data of the form the job
    /// came from ("B1_Form").
    /// </summary>
    public class Layout
    {
        public const string ExternalReportType = "T0000030";
        public const string GridOnlyType = "T0000020";

        /// <summary>Text that fills one U_LdData column at least; a larger layout fills the 40 columns evenly.</summary>
        const int blobPartLength = 20000;
        const int blobParts = 40;

        public string Code = "";
        public string Desc = "";
        public string FormType = "";
        public string LayoutVersion = "";
        public string LayoutTypeId = "";
        public string Category = "";
        public string UseDataId = "";
        public bool IsTemplate = false;
        public bool IsDesign = false;
        public bool SoftScale = false;
        public bool NoNull = true;
        public string LayoutData = "";
        /// <summary>Layout flag U_OptimizeQ: outside the designer only the queries named in U_UsedTables run; the designer's save renews that list.</summary>
        public bool optimizeQueries = false;
        public string UsedTables = "";

        public DataSet DataSet = new DataSet("B1_Data");
        public DataSet FormData = new DataSet("B1_Form");
        public LDParams LDParams;
        public Layout MasterLayout = null;

        /// <summary>layout code -> (query name -> query) read from the form's matrices (PrintDef.FillMatrixData).</summary>
        public Hashtable layoutMatrixData = new Hashtable();

        public string ExtRepFileId = "";
        public int ExtRepDataTimer = 0;
        public string ExtRepExpDataId = "0";
        public bool ExtRepUseDesFile = false;
        public bool ExtRepOnlyGenerateData = false;
        public bool ExtRepUseDefaultData = false;
        public bool ExtRepUseParameterData = false;
        public bool ExtRepUseTextData = false;
        public string ExtRepPrwAppCmd = "";
        public string ExtRepDesAppCmd = "";
        public string ExtRepPrwFilePath = "";
        public string ExtRepDesFilePath = "";
        public bool ExtRepFromDB = false;
        public string ExtRepConnType = "C";
        public bool ExtRepConnCache = false;

        public Layout()
        {
        }

        public Layout(string code)
            : this(code, false, "")
        {
        }

        /// <summary>
        /// Reads the definition and the report XML of the layout; an unknown code is a
        /// LayoutException.
        /// </summary>
        public Layout(string code, bool isDesign, string formType)
        {
            Code = code;
            IsDesign = isDesign;
            FormType = formType ?? "";

            string sql = "SELECT [Name], [U_LayTypId], [U_Version], [U_IsTemplate], [U_Category], [U_UseDataId], [U_FileId], [U_DataTimer], "
                + "[U_UseDes], [U_OnlyData], [U_DataExpId], [U_UseDefData], [U_UseParData], [U_UseTxtData], [U_PrwCmd], [U_DesCmd], "
                + "[U_PrwPath], [U_DesPath], [U_FromDB], [U_NoNull], [U_ConnType], [U_ConnCache], [U_SoftScale], [U_OptimizeQ], [U_UsedTables] "
                + "FROM [@TALLANIX_LAYOUT] WHERE [Code] = '" + Escape(code) + "'";
            using (DbDataReader r = QueryUtils.ExecuteQueries(sql, true))
            {
                if (!r.Read())
                    throw new LayoutException("Layout " + code + " not found.");
                Desc = r["Name"].ToString();
                LayoutTypeId = r["U_LayTypId"].ToString();
                LayoutVersion = r["U_Version"].ToString();
                IsTemplate = r["U_IsTemplate"].ToString() == "Y";
                Category = r["U_Category"].ToString();
                UseDataId = r["U_UseDataId"].ToString();
                ExtRepFileId = r["U_FileId"].ToString();
                int.TryParse(r["U_DataTimer"].ToString(), out ExtRepDataTimer);
                ExtRepUseDesFile = r["U_UseDes"].ToString() == "Y";
                ExtRepOnlyGenerateData = r["U_OnlyData"].ToString() == "Y";
                ExtRepExpDataId = r["U_DataExpId"].ToString();
                ExtRepUseDefaultData = r["U_UseDefData"].ToString() == "Y";
                ExtRepUseParameterData = r["U_UseParData"].ToString() == "Y";
                ExtRepUseTextData = r["U_UseTxtData"].ToString() == "Y";
                ExtRepPrwAppCmd = r["U_PrwCmd"].ToString();
                ExtRepDesAppCmd = r["U_DesCmd"].ToString();
                ExtRepPrwFilePath = r["U_PrwPath"].ToString();
                ExtRepDesFilePath = r["U_DesPath"].ToString();
                ExtRepFromDB = r["U_FromDB"].ToString() == "Y";
                NoNull = r["U_NoNull"].ToString() != "N";
                ExtRepConnType = r["U_ConnType"].ToString();
                ExtRepConnCache = r["U_ConnCache"].ToString() == "Y";
                SoftScale = r["U_SoftScale"].ToString() == "Y" || Config.SoftScale;
                optimizeQueries = r["U_OptimizeQ"].ToString() == "Y";
                UsedTables = r["U_UsedTables"].ToString();
            }
            if (!IsDashBoard)
                LayoutData = GetLayoutData(code);
        }

        /// <summary>External report or dashboard (layout type T0000030): opened by ExternalReport.</summary>
        public bool IsDashBoard
        {
            get { return LayoutTypeId == ExternalReportType; }
        }

        /// <summary>The layout shows its data in a grid only; no report is designed.</summary>
        public bool IsOnlyGrid
        {
            get { return LayoutTypeId == GridOnlyType; }
        }

        /// <summary>A report layout with no report stored: its run creates no output.</summary>
        public bool IsEmptyType
        {
            get { return !IsDashBoard && !IsDesign && string.IsNullOrEmpty(LayoutData); }
        }

        /// <summary>Sub reports of the layout: none are stored beside the layout.</summary>
        public Hashtable GetMasterTemplates()
        {
            return null;
        }

        /// <summary>
        /// Runs the layout's queries with the parameter set ht: one table per query in DataSet,
        /// the parameters in LDParams and the form's data (pr.FormDataSet) in FormData.
        /// </summary>
        public void PrepareData(Hashtable ht, PrintdefResolver pr)
        {
            PrepareData(ht, pr, pr == null ? null : pr.FormDataSet, false);
        }

        /// <summary>
        /// As PrepareData(ht, pr) with the form's data given; unattended (a data refresh) asks
        /// nothing of the user, as this preparation never does: the parameters come from ht.
        /// </summary>
        public void PrepareData(Hashtable ht, PrintdefResolver pr, DataSet formData, bool unattended)
        {
            LDParams = new LDParams(ht);
            DataRow sysPar = LDParams.Param.Tables["SysPar"].Rows[0];
            sysPar["LayoutDefCode"] = Code;
            sysPar["LayoutDefName"] = Desc;
            sysPar["LayoutDefVersion"] = LayoutVersion;
            sysPar["NoNull"] = NoNull.ToString();
            if (formData == null)
            {
                // The form the job came from (LD.FormUID; none for jobs without a form, or once the
                // form is closed, e.g. the dunning wizard or a document replaced by its draft), read
                // once per job.
                formData = new DataSet("B1_Form");
                if (SwissAddonFramework.UI.Components.Form.GetFormFromUID(LD.FormUID) != null)
                    LD.GetAllFormData(formData);
                if (pr != null)
                    pr.FormDataSet = formData;
            }
            FormData = formData;

            DataSet = new DataSet("B1_Data");
            foreach (DictionaryEntry query in GetQueries())
            {
                string name = (string)query.Key;
                string sql = Globals.HandleHanaPart((string)query.Value);
                sql = Globals.TableReplaceWith(sql, ht, FormType);
                sql = Globals.ReplaceParam(sql, ht, true);
                DataTable table = new DataTable(name);
                try
                {
                    using (DbDataReader r = QueryUtils.ExecuteQueries(sql, true))
                    {
                        table.Load(r);
                    }
                }
                catch (Exception ex)
                {
                    throw new LayoutException("Query " + name + " of layout " + Code + ": " + ex.Message);
                }
                if (NoNull)
                    RemoveNulls(table);
                DataSet.Tables.Add(table);
            }
        }

        /// <summary>
        /// The layout's queries by table name: its own (@TALLANIX_LAYOUTSRC, first and second
        /// query of a line), then those of its data source; the first query of a name wins, and a
        /// query read from the form's matrix replaces the one of its name.
        /// </summary>
        public Hashtable GetQueries()
        {
            Hashtable queries = new Hashtable();
            string sql = "SELECT T0.[QName] AS [QName], T0.[QString] AS [QString], T1.[QName] AS [QName2], T1.[QString] AS [QString2] "
                + "FROM [@TALLANIX_LAYOUTSRC] T2 LEFT OUTER JOIN [OUQR] T0 ON T0.[IntrnalKey] = T2.[U_QueryId] "
                + "LEFT OUTER JOIN [OUQR] T1 ON T1.[IntrnalKey] = T2.[U_QueryId2] "
                + "WHERE T2.[Code] = '" + Escape(Code) + "' ORDER BY T2.[LineId]";
            using (DbDataReader r = QueryUtils.ExecuteQueries(sql, true))
            {
                while (r.Read())
                {
                    AddQuery(queries, r["QName"].ToString(), r["QString"].ToString());
                    AddQuery(queries, r["QName2"].ToString(), r["QString2"].ToString());
                }
            }
            if (UseDataId != "" && UseDataId != "MasterData")
            {
                TALLANIX.SemanticLayer.Sql.ISqlDataSource source = TALLANIX.SemanticLayer.SemanticManager.GetManager().GetSqlDataSourceFromDataSrcId(Category, UseDataId);
                if (source != null)
                {
                    foreach (TALLANIX.SemanticLayer.Sql.SqlSourceParam p in source.GetSources())
                    {
                        AddQuery(queries, p.QueryName, p.QueryString);
                        AddQuery(queries, p.QueryName2, p.QueryString2);
                    }
                }
            }
            Hashtable matrixQueries = (Hashtable)layoutMatrixData[Code];
            if (matrixQueries != null)
            {
                foreach (DictionaryEntry q in matrixQueries)
                    queries[q.Key] = q.Value;
            }
            return queries;
        }

        void AddQuery(Hashtable queries, string name, string sql)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(sql))
                return;
            name = name.Replace(" ", "");
            if (optimizeQueries && !IsDesign && UsedTables != "" && ("," + UsedTables).IndexOf("," + name + ",", StringComparison.OrdinalIgnoreCase) < 0)
                return;
            if (!queries.Contains(name))
                queries.Add(name, sql);
        }

        /// <summary>Database nulls become empty text, 0 or DateTime.MinValue (layout flag U_NoNull).</summary>
        static void RemoveNulls(DataTable table)
        {
            foreach (DataColumn column in table.Columns)
                column.ReadOnly = false;
            foreach (DataRow row in table.Rows)
            {
                foreach (DataColumn column in table.Columns)
                {
                    if (!row.IsNull(column))
                        continue;
                    if (column.DataType == typeof(string))
                        row[column] = "";
                    else if (column.DataType == typeof(DateTime))
                        row[column] = DateTime.MinValue;
                    else if (column.DataType.IsValueType && column.DataType != typeof(bool))
                        row[column] = Convert.ChangeType(0, column.DataType);
                }
            }
        }

        /// <summary>
        /// The stored report XML (or external report file, Base64) of the layout, "" when none is
        /// stored.
        /// </summary>
        public string GetLayoutData(string code)
        {
            // a Layout made without a code (LayoutForm's "out of DB") reads the layout's data as that layout keeps it
            if (string.IsNullOrEmpty(Code))
                return new Layout(code).GetLayoutData(code);
            StringBuilder columns = new StringBuilder("ISNULL([U_LdData],'')");
            for (int i = 1; i < blobParts; i++)
                columns.Append(", ISNULL([U_LdData" + i.ToString("00") + "],'')");
            StringBuilder data = new StringBuilder();
            using (DbDataReader r = QueryUtils.ExecuteQueries("SELECT " + columns + " FROM [@TALLANIX_LAYOUTBLOB] WHERE [Code] = '" + Escape(code) + "'", true))
            {
                if (r.Read())
                {
                    for (int i = 0; i < blobParts; i++)
                        data.Append(r.GetValue(i).ToString());
                }
            }
            return IsDashBoard ? data.ToString() : base64Decode(data.ToString());
        }

        /// <summary>
        /// Stores the report XML of the layout in its @TALLANIX_LAYOUTBLOB row (Code = layout code,
        /// Base64 in the 40 columns U_LdData .. U_LdData39); an external report file kept in the
        /// database (ExtRepFromDB) comes already in Base64 and is stored as given. userSave
        /// reports the save on the status bar.
        /// </summary>
        public void SaveLayout(string xml, bool userSave)
        {
            string data = ExtRepFromDB || IsDashBoard ? (xml ?? "") : Convert.ToBase64String(Encoding.UTF8.GetBytes(xml ?? ""));
            int partLength = Math.Max(blobPartLength, (data.Length + blobParts - 1) / blobParts);
            StringBuilder columns = new StringBuilder("[Code], [Name], [U_LayoutId]");
            StringBuilder values = new StringBuilder("'" + Escape(Code) + "', '" + Escape(Code) + "', '" + Escape(Code) + "'");
            for (int i = 0; i * partLength < data.Length || i == 0; i++)
            {
                columns.Append(i == 0 ? ", [U_LdData]" : ", [U_LdData" + i.ToString("00") + "]");
                values.Append(", '" + Escape(data.Substring(i * partLength, Math.Min(partLength, data.Length - i * partLength))) + "'");
            }
            QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_LAYOUTBLOB] WHERE [Code] = '" + Escape(Code) + "'", true);
            QueryUtils.ExecuteNonQuery("INSERT INTO [@TALLANIX_LAYOUTBLOB] (" + columns + ") VALUES (" + values + ")", true);
            if (!ExtRepFromDB && !IsDashBoard)
                LayoutData = xml;
            if (userSave)
                SwissAddonFramework.Messaging.StatusBar.WriteSucess("zenterel designer : " + Desc + " saved.");
        }

        /// <summary>Text that is not valid Base64 is returned unchanged.</summary>
        public string base64Decode(string data)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(data));
            }
            catch (Exception)
            {
                return data;
            }
        }

        static string Escape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
