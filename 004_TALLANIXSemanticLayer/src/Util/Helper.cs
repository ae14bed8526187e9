/*
 * Shared helpers for data sources. GetValidParams scans query texts with GetParams for bracketed
 * macro keys and looks the keys up in the add-on's parameter tables. FillDataTable runs a query
 * into a DataTable, and GetRessource reads SQL text embedded in the assembly. Data sources call
 * GetRessource while building their source lists, and call GetValidParams when parameters are
 * first requested.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using SAPbobsCOM;
using SAPbouiCOM;
using SwissAddonFramework;
using System.Data.SqlClient;
using rensaFen;
using TALLANIX.SemanticLayer.Sql;
using System.Reflection;

namespace TALLANIX.SemanticLayer.Util
{
    public sealed class Helper
    {
        public static bool hasAccountingLic = false;

        #region LDParameter

        public static Dictionary<string, LDParam> GetValidParams(Dictionary<string, LDFormType> validFormtypes, 
            List<SqlSourceParam> SourcesList)
        {
            Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
            Hashtable tmpParams = new Hashtable();
            // Collects keys from both query texts of every source; the Hashtable keeps each key
            // once.
            foreach (SqlSourceParam src in SourcesList)
            {
                if (src.QueryString != null && src.QueryString != "")
                    GetParams(src.QueryString, tmpParams);
                if (src.QueryString2 != null && src.QueryString2 != "")
                    GetParams(src.QueryString2, tmpParams);
            }
            string whereParam = "";
            // Builds a quoted IN list with single quotes doubled. For example, keys A and O'B give
            // 'A','O''B' once the trailing comma is cut.
            foreach (string s in tmpParams.Keys)
                whereParam = whereParam + "'" + s.Replace("'", "''") + "',";
            if (whereParam != "")
                whereParam = whereParam.Substring(0, whereParam.Length - 1);

            string whereFormtype = "";
            // Takes the first key other than all, in dictionary enumeration order. If there is
            // none, whereFormtype stays empty and the form-type query is skipped.
            foreach (string f in validFormtypes.Keys)
            {
                if (f != "all")
                {
                    whereFormtype = f;
                    break;
                }
            }

            string query = "";

            // Rows bound to the chosen form type are read first, so they win over the generic rows
            // below for the same key.
            if (whereFormtype != "" && whereParam != "")
            {
                query = @"SELECT T0.Code,T0.U_Key, T0.U_PType, T0.U_ItemId, T0.U_MatrixId,T0.U_VisOrder FROM [@TALLANIX_PARAM] T0"
                + @" INNER JOIN [@TALLANIX_PARAMFTYPE] T1 " + @" ON T0.Code = T1.Code" + @" INNER JOIN [@TALLANIX_FORMTYPE] T2"
                + @" ON T1.U_FormType = T2.Code"
                + @" WHERE T2.U_FormType = '" + whereFormtype.Replace("'", "''") + "'"
                + @" AND T0.U_Key IN (" + whereParam + ")";

                using (System.Data.Common.DbDataReader sr = B1Connector.GetB1Connector().ExecuteReader(query, true))
                {
                    while (sr.Read())
                    {
                        string key = sr["U_Key"].ToString();
                        // Only the first row per key is kept; later rows with the same U_Key are
                        // skipped.
                        if (!validParameters.ContainsKey(key))
                        {
                            LDParam par = new LDParam();

                            par.Id = sr["Code"].ToString();
                            par.Key = key;
                            par.Type = sr["U_PType"].ToString();
                            par.ItemId = sr["U_ItemId"].ToString();
                            par.MatrixId = sr["U_MatrixId"].ToString();
                            par.VisOrder = sr["U_VisOrder"].ToString();
                            validParameters.Add(key, par);
                        }
                    }
                }

            }

            {
                // Generic parameters have an empty or null U_ItemId and apply regardless of form
                // type. If no macros were found, no query runs and an empty dictionary is
                // returned.
                if (whereParam != "")
                {
                    query = @"SELECT T0.Code,T0.U_Key, T0.U_PType, T0.U_ItemId, T0.U_MatrixId,T0.U_VisOrder FROM [@TALLANIX_PARAM] T0 " +
                             @" WHERE ISNULL(T0.U_ItemId,'') = '' AND T0.U_Key IN (" + whereParam + ")";

                    using (System.Data.Common.DbDataReader sr = B1Connector.GetB1Connector().ExecuteReader(query, true))
                    {
                        while (sr.Read())
                        {
                            string key = sr["U_Key"].ToString();
                            if (!validParameters.ContainsKey(key))
                            {
                                LDParam par = new LDParam();

                                par.Id = sr["Code"].ToString();
                                par.Key = key;
                                par.Type = sr["U_PType"].ToString();
                                par.ItemId = sr["U_ItemId"].ToString();
                                par.MatrixId = sr["U_MatrixId"].ToString();
                                par.VisOrder = sr["U_VisOrder"].ToString();
                                validParameters.Add(key, par);
                            }
                        }
                    }
                }

            }
            return validParameters;
        }
    
        public static void GetParams(string s, System.Collections.Hashtable param)
        {
            string orig = s;
            int start = 0;
            do
            {
                // Each later search begins one past the previous hit, so consecutive macros are
                // all found.
                start = s.IndexOf("[%", start + 1); // no macros at the start
                if (start != -1)
                {
                    int i = start;
                    int stop = s.IndexOf("]", start);
                    if (stop == -1)
                    {
                        // A [% with no later ] aborts, and the message includes the whole query
                        // text.
                        throw new LayoutException("Error in SQL-String " + orig + "\n ] expected");
                    }
                    // The key is the text between [% and the next ]. For example, WHERE DocEntry =
                    // [%DocKey] yields DocKey.
                    string key = s.Substring(i + 2, stop - i - 2);
                    if (!param.Contains(key))
                    {
                        param.Add(key, key);
                    }
                }
            }
            while (start != -1) ;
        }

        #endregion

        #region FillDataTable

        public static System.Data.DataTable FillDataTable(System.Data.DataTable dt, string query)
        {
            // The adapter opens and closes its own connection from the connection string. Rows are
            // appended to the given table, which is returned as the same instance.
            using (SqlDataAdapter adapter = new SqlDataAdapter(query, B1Connector.GetB1Connector().SQLConnectionString.ConnectionString))
            {
                adapter.Fill(dt);
            }
            return dt;
        }

        #endregion
        #region resource functions

        /// <summary>
        /// Resource name is path, dot, file name, ".txt". Example: ("EvnoDor.DataSources.STO",
        /// "PickList") reads EvnoDor.DataSources.STO.PickList.txt from this assembly.
        /// </summary>
        public static string GetRessource(string path, string fileName)
        {
            string ret = "";
            string embed = path + "." + fileName + ".txt";
            // An unknown resource name gives a null stream, which makes the StreamReader
            // constructor throw ArgumentNullException.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(embed);
            StreamReader sr = new StreamReader(stream);
            ret = sr.ReadToEnd();
            sr.Close();
            return ret;
        }

        #endregion

    }
}
