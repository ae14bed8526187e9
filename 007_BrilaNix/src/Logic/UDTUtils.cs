using System;
using System.Text;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;

using LayoutHelper;
using SAPbobsCOM;

namespace BrilaNix.Logic {
    /// <summary>
    /// Shared access to the B1 connection, logging, translation and small query helpers.
    /// </summary>
    class UDTUtils {

        /// <summary>
        /// Returns the path where images are stored in B1
        /// </summary>
        public static string ImagePath {
            get {
                // Ends with a backslash so a file name can be appended directly.
                return SwissAddonFramework.Global.BaseDirectory + @"\BrilaNix\PICTURE\";
            }
        }

        /// <summary>
        /// Shortcut for B1Connector
        /// </summary>
        public static B1Connector B1Connector {
            get {
                // Company and Application are read through this connector on every access.
                return B1Connector.GetB1Connector();
            }
        }

        /// <summary>
        /// Shortcut for SAP Company
        /// </summary>
        public static Company Company {
            get {
                return B1Connector.Company;
            }
        }

        /// <summary>
        /// Shortcut for SAP Application
        /// </summary>
        public static SAPbouiCOM.Application Application {
            get {
                return B1Connector.Application;
            }
        }

        /// <summary>
        /// Logs the exception data using Debug framework
        /// </summary>
        /// <param name="ex"></param>
        public static void Log(Exception ex) {

            // ToString includes the type, message and stack trace.
            Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);

            // add exception data if there is any
            if (ex.Data != null && ex.Data.Count > 0) {
                StringBuilder strb = new StringBuilder();
                strb.AppendLine("*** Exception Data: ***");
                foreach (System.Collections.DictionaryEntry pair in ex.Data) {
                    strb.AppendLine(string.Format("{0}: {1}", pair.Key, pair.Value));
                }
                Debug.WriteMessage(strb.ToString(), Debug.DebugLevel.VERBOSE);
            }

            // for the InnerException
            if (ex.InnerException != null) {
                Debug.WriteMessage("InnerException: " + ex.InnerException.ToString(), Debug.DebugLevel.ERROR);
                if (ex.InnerException.Data != null && ex.InnerException.Data.Count > 0) {
                    StringBuilder strb = new StringBuilder();
                    strb.AppendLine("*** Exception Data: ***");
                    foreach (System.Collections.DictionaryEntry pair in ex.InnerException.Data) {
                        strb.AppendLine(string.Format("{0}: {1}", pair.Key, pair.Value));
                    }
                    Debug.WriteMessage(strb.ToString(), Debug.DebugLevel.VERBOSE);
                }
            }
        }

        /// <summary>
        /// Log with custom message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        public static void Log(string message, Exception ex) {
            // The custom message is written at ERROR before the exception details.
            Debug.WriteMessage(message, Debug.DebugLevel.ERROR);
            Log(ex);
        }

        /// <summary>
        /// Logs messages that are meant to be verbose
        /// </summary>
        /// <param name="message"></param>
        public static void Log(string message) {
            Debug.WriteMessage(message, Debug.DebugLevel.VERBOSE);
        }

        /// <summary>
        /// Logs messages if debug mode is enabled from the y config table.
        /// </summary>
        /// <param name="message"></param>
        public static void LogIfDebug(string message) {
            // IsDebugMode queries the database on every call, so each LogIfDebug costs a round
            // trip.
            if (IsDebugMode()) {
                Log(message);
            }
        }

        /// <summary>
        /// Creates a random UID 
        /// </summary>
        /// <returns></returns>
        public static string GetNextUID() {
            return string.Format("{0}{1}", "RENROLOR_UDT", UniqueStringGenerator.Next(10));
        }

        /// <summary>
        /// Returns SAP-multilanguage text from the current language
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Translate(string key) {
            // All keys share one module name; TranslationKeys holds the key names.
            return LanguageManager.T("RENROLOR_UDTHANDLER", key);
        }

        /// <summary>
        /// NOTE: This method requires an active connection to the DB
        /// </summary>
        /// <returns></returns>
        public static bool IsCurrentUserSuperUser() {

            // Any failure is logged and treated as not a superuser.
            bool retVal = false;

            try {
                int userId = Company.UserSignature;
                string query = QueryUtils.FormatQuery(string.Format("SELECT 1 FROM [OUSR] WHERE [USERID] = {0} AND [SUPERUSER] = 'Y'", userId.ToString()));
                using (System.Data.Common.DbDataReader dbDataReader = B1Connector.ExecuteReader(query)) {
                    // One row is enough. No row means false.
                    if (dbDataReader.Read()) {
                        retVal = true;
                    }
                }
            }
            catch (Exception ex) {
                Log(ex);
            }

            return retVal;
        }

        /// <summary>
        /// Returns true if form type is accessible to the user with read-only privilege.
        /// </summary>
        /// <param name="formType"></param>
        /// <returns></returns>
        public static bool CurrentUserHasReadOnlyPermission(string formType) {

            bool retVal = false;

            string safeFormType = formType == null ? null : formType.Replace("'", "''");

            // Counts read-only ('R') permission entries linking the current user to the form id.
            // Unlike IsCurrentUserSuperUser, errors are not caught here and reach the caller.
            string query = QueryUtils.FormatQuery(string.Format(@"
                SELECT COUNT(*)
                FROM [USR3]
                JOIN [UPT1] ON [UPT1].[PermId] = [USR3].[PermId]
                WHERE [USR3].[UserLink] = {0}
                AND [USR3].[Permission] = 'R'
                AND [UPT1].[FormId] = '{1}'",
                    B1Connector.GetB1Connector().UserId,
                    safeFormType));

            var val = SQL.ExecuteScalar(query);
            // A null result gives false.
            retVal = val != null && Convert.ToInt32(val) > 0;

            return retVal;
        }

        /// <summary>
        /// Returns FirstOrDefault
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static string ExecuteScalarAsString(string query) {
            object valObj = SQL.ExecuteScalar(query);
            // Returns null rather than an empty string when there is no result, so callers can
            // tell the two apart.
            if (valObj == null) {
                return null;
            }
            return valObj.ToString();
        }

        /// <summary>
        /// Sets the schema, useful for HANA
        /// Currently, the executing command cannot be nested, therefore
        /// this must be restored to its original state.
        /// </summary>
        /// <param name="cmd"></param>
        public static void SetHanaSchema(System.Data.Common.DbCommand cmd) {
            // The caller's command text is restored, but the schema stays set for the session
            // afterwards.
            string originalCommandText = cmd.CommandText;
            cmd.CommandText = "SET SCHEMA \"" + Company.CompanyDB + "\"";
            cmd.ExecuteNonQuery();
            cmd.CommandText = originalCommandText;
        }

        /// <summary>
        /// Returns false if it is empty or not starting with select
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool IsSelectQuery(string text) {
            bool retVal = false;
            // Leading whitespace is ignored here, unlike SQLUtils.ResolveQueryString. A space must
            // follow SELECT, so "SELECT" followed by a newline gives false.
            retVal = !string.IsNullOrEmpty(text) && text.Trim().ToUpper().StartsWith("SELECT ");

            return retVal;
        }

        /// <summary>
        /// Returns true if debug mode is enabled in the global script configuration
        /// </summary>
        /// <returns></returns>
        static bool IsDebugMode() {
            // Any global script row that is not deleted and has debug set turns debug logging on.
            // ISNULL treats a null flag as not set.
            string query = @"
                SELECT COUNT(*)
                FROM [@COR_CUSTOM_GSCRIPT]
                WHERE ISNULL([U_DeletedF],'') != 'Y'
                AND ISNULL([U_Debug],'') = 'Y'";
            query = QueryUtils.FormatQuery(query);
            object val = SQL.ExecuteScalar(query);
            return val.ToString() != "0";
        }
    }

}
