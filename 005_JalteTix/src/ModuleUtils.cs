/*
 * Static helpers for the add-on: lazily cached lookups of the connected company's version and of
 * whether the UI language reads right to left, logging through the framework's Debug writer, a
 * superuser check against the OUSR user table, a framework version gate and key translation. The
 * two caches live in static fields for the whole process and are filled on first read.
 */
using System;
using System.Globalization;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;
using SAPbouiCOM;

namespace JalteTix
{
    /// <summary>
    /// JalteTix module utilities.
    /// </summary>
    internal class ModuleUtils
    {
        #region Static members
        /// <summary>
        /// 0 means not yet read; if the company reports 0, the getter asks again on each call.
        /// </summary>
        private static int sapVersion = 0;
        /// <summary>
        /// null means the language has not been checked yet.
        /// </summary>
        private static bool? rtlLanguage = null;
        #endregion

        #region Static properties
        public static int SAPVersion
        {
            get
            {
                if (ModuleUtils.sapVersion == 0)
                {
                    ModuleUtils.sapVersion = B1Connector.GetB1Connector().Company.Version;
                }
                return ModuleUtils.sapVersion;
            }
        }
        #endregion

        #region Logging
        /// <summary>
        /// Exceptions are written at ERROR level with their full ToString, while a plain message
        /// goes out at DEBUG.
        /// </summary>
        public static void Log(Exception ex)
        {
            Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
        }

        public static void Log(String message, Exception ex)
        {
            Debug.WriteMessage(message + "\n" + ex.ToString(), Debug.DebugLevel.ERROR);
        }

        public static void Log(String message)
        {
            Debug.WriteMessage(message, Debug.DebugLevel.DEBUG);
        }

        #endregion

        #region User
        public static bool IsCurrentUserSuperUser()
        {
            return IsSuperUser(B1Connector.GetB1Connector().Company.UserSignature);
        }

        public static bool IsSuperUser(int userCode)
        {
            // userCode is an int, so the formatted query holds only digits; any matching row
            // marked SUPERUSER 'Y' gives a count above zero.
            string query = QueryUtils.FormatQuery(string.Format("SELECT COUNT(*) FROM [OUSR] WHERE [USERID] = {0} AND [SUPERUSER] = 'Y'", userCode));
            int result = Convert.ToInt32(QueryUtils.ExecuteScalar(query));
            return result > 0;
        }

        #endregion

        public static Boolean IsRequiredFrameworkVersionRunning()
        {
            Boolean versionOk = true;

            // Only the first four characters are parsed, using the invariant culture, so text
            // beginning with 4.50 parses to 4.5 and just meets the threshold.
            double frameworkVersion = Double.Parse(SwissAddonFramework.Global.FrameworkVersion.Substring(0, 4), CultureInfo.InvariantCulture);
            versionOk = (frameworkVersion >= 4.5);
            return versionOk;
        }

        #region RTL
        public static bool RTLLanguage
        {
            get
            {
                if (!rtlLanguage.HasValue)
                {
                    var sapLanguage = B1Connector.GetB1Connector().Application.Language;
                    // Only Hebrew is treated as right to left; every other SAP language caches
                    // false.
                    if (sapLanguage == BoLanguages.ln_Hebrew)
                    {
                        rtlLanguage = true;
                    }
                    else
                    {
                        rtlLanguage = false;
                    }
                }
                return (bool)rtlLanguage;
            }
        }

        #endregion

        public static string Translate(string key)
        {
            return LanguageManager.TranslateKey("EVVILIX", key);
        }

    }
}
