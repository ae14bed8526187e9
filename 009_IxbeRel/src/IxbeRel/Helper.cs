using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SwissAddonFramework;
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
        /// The designer parameters (@TALLANIX_PARAM) named in the queries as [%Key]: the semantic layer's own rule.
        /// </summary>
        public static Dictionary<string, LDParam> GetValidParams(Dictionary<string, LDFormType> validFormtypes, List<SqlSourceParam> SourcesList)
        {
            return TALLANIX.SemanticLayer.Util.Helper.GetValidParams(validFormtypes, SourcesList);
        }
    }
}
