using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Reflection;
using SwissAddonFramework;
using SwissAddonFramework.Utils;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel
{
    /// <summary>
    /// Helpers of the accounting module: the installed version, the embedded report queries of the
    /// data sources and their parameters.
    /// </summary>
    internal sealed class Helper
    {
        /// <summary>True when the version stored in @COR_ACCT_CONF is this module's version (the assembly version, as AccountingStart.ModuleVersion).</summary>
        public static bool NewestVersion()
        {
            return Data.DTOAccountingConfig.GetVersionNumber() == typeof(Helper).Assembly.GetName().Version.ToString(3);
        }

        /// <summary>
        /// Resource name is path, dot, query name, ".txt". Example: ("IxbeRel.Data.Queries.Base.Vat",
        /// "VatByCode") reads IxbeRel.Data.Queries.Base.Vat.VatByCode.txt from this assembly.
        /// </summary>
        public static string GetRessource(string path, string fileName)
        {
            string embed = path + "." + fileName + ".txt";
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(embed))
            {
                if (stream == null)
                {
                    throw new Exception("Query " + embed + " not found");
                }
                using (StreamReader sr = new StreamReader(stream))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// The designer parameters (@TALLANIX_PARAM) named in the queries as [%Key]: first those bound to
        /// the first form type other than "all", then those bound to no item.
        /// </summary>
        public static Dictionary<string, LDParam> GetValidParams(Dictionary<string, LDFormType> validFormtypes, List<SqlSourceParam> SourcesList)
        {
            Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
            Hashtable tmpParams = new Hashtable();
            foreach (SqlSourceParam src in SourcesList)
            {
                GetParams(src.QueryString, tmpParams);
                GetParams(src.QueryString2, tmpParams);
            }
            if (tmpParams.Count == 0)
            {
                return validParameters;
            }
            string whereParam = "";
            foreach (string s in tmpParams.Keys)
                whereParam += (whereParam == "" ? "'" : ",'") + s.Replace("'", "''") + "'";

            string whereFormtype = "";
            foreach (string f in validFormtypes.Keys)
            {
                if (f != "all")
                {
                    whereFormtype = f;
                    break;
                }
            }

            string select = "SELECT T0.[Code], T0.[U_Key], T0.[U_PType], T0.[U_ItemId], T0.[U_MatrixId], T0.[U_VisOrder] FROM [@TALLANIX_PARAM] T0";
            if (whereFormtype != "")
            {
                ReadParams(select + " INNER JOIN [@TALLANIX_PARAMFTYPE] T1 ON T0.[Code] = T1.[Code] INNER JOIN [@TALLANIX_FORMTYPE] T2 ON T1.[U_FormType] = T2.[Code]"
                    + " WHERE T2.[U_FormType] = '" + whereFormtype.Replace("'", "''") + "' AND T0.[U_Key] IN (" + whereParam + ")", validParameters);
            }
            ReadParams(select + " WHERE ISNULL(T0.[U_ItemId],'') = '' AND T0.[U_Key] IN (" + whereParam + ")", validParameters);
            return validParameters;
        }

        private static void ReadParams(string query, Dictionary<string, LDParam> validParameters)
        {
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                query = Hana.ConvertSqlQuery2HanaQuery(query);
            using (DbDataReader sr = B1Connector.GetB1Connector().ExecuteReader(query))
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

        /// <summary>Adds the text between each "[%" and the next "]" to param, once per key.</summary>
        private static void GetParams(string s, Hashtable param)
        {
            if (string.IsNullOrEmpty(s))
                return;
            int start = s.IndexOf("[%");
            while (start != -1)
            {
                int stop = s.IndexOf("]", start);
                if (stop == -1)
                    throw new Exception("Error in SQL-String " + s + "\n ] expected");
                string key = s.Substring(start + 2, stop - start - 2);
                if (!param.Contains(key))
                    param.Add(key, key);
                start = s.IndexOf("[%", stop);
            }
        }
    }
}
