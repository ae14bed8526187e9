/*
 * Reads and caches the company localization code, checks it against a supported list, and looks up
 * translated texts.
 */
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Utils;
using System;

namespace SeldaRix.Logic
{
    class Utils
    {
        /// <summary>
        /// Cache for Localization; it stays empty until the first successful read.
        /// </summary>
        static string localization = string.Empty;
        public static string Localization
        {
            get
            {
                // The CINF query is run again on each read while the cached value is empty, so an
                // empty LawsSet is never cached.
                if (string.IsNullOrEmpty(localization))
                {
                    var query = Hana.ConvertSqlQuery2HanaQuery("SELECT TOP 1 [LawsSet] FROM CINF WITH(NOLOCK)");
                    localization = B1Connector.GetB1Connector().ExecuteScalar(query).ToString().Trim();
                }
                return localization;
            }
        }

        public static bool IsSupportedLocalization
        {
            get
            {
                bool localizationSupported = false;
                // Sixteen localization codes; the comparison ignores case and surrounding spaces.
                string supportedLocalizations = "DE,CH,NL,BE,FR,US,HU,GB,ZA,BR,AU,AT,SG,CY,IL,CN";
                var locs = supportedLocalizations.Split(',');
                foreach (string loc in locs)
                {
                    if (loc.Trim().ToUpper() == Localization.ToUpper())
                    {
                        localizationSupported = true;
                        break;
                    }
                }
                return localizationSupported;
            }
        }
        /// <summary>
        /// Looks the key up in the SeldaRix language resource loaded by Setup.Install.
        /// </summary>
        public static string Translate(string key)
        {
            return LanguageManager.T("SeldaRix", key);
        }
    }
}
