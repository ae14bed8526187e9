/*
 * Grants a given permission to ordinary users who lack it, enlarges alphanumeric user-defined
 * fields, and on SQL Server moves subscription data from older user tables into newer ones.
 * Business objects come from the single company connection returned by B1Connector. Each COM
 * object is released when its work ends, followed by a forced garbage collection and a wait for
 * finalizers. The subscription migration runs in a fixed order: copy header rows, copy line rows,
 * advance the numbering, then empty the old tables. That order keeps the source data intact if a
 * copy step throws.
 */
using System;
using System.Collections;
using System.Data.Common;
using LayoutHelper;
using System.IO.Compression;
using System.Runtime.InteropServices;

namespace rensaFen.Install
{
	public partial class MainClass
	{
        /// <summary>
        /// The same prefix also appears inside the hard-coded table and object codes in
        /// FixupSubscriptionUDO, which do not read this field.
        /// </summary>
        public static string prefix = "TALLANIX_";
        private static Hashtable parameterList = new Hashtable();
        private static string parameterString = "";
        private static Hashtable formtypesList = new Hashtable();
        private static string formtypesString = "";

        internal static Hashtable illegalParameterList = new Hashtable();
        internal static Hashtable illegalFormtypesList = new Hashtable();

        /// <summary>
        /// Pairs a template flag with a numeric version; both fields keep their defaults of false
        /// and 0 only until the constructor overwrites them.
        /// </summary>
        private class InstallInfoContainer {
            public Boolean IsTemplate = false;
            public double Version = 0;

            public InstallInfoContainer( Boolean isTemplate, double version)
            {
                IsTemplate = isTemplate;
                Version = version;
            }
        }

        /// <summary>
        /// Holds a single status string, which is empty until the constructor assigns it.
        /// </summary>
        private class ReinstallPersistContainer
        {
            public string Status = "";
            public ReinstallPersistContainer(string status)
            {
                Status = status;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example
        /// O'Neil becomes O''Neil. A null input returns null, which string concatenation then
        /// inserts as empty text.
        /// </summary>
        private static string QuoteSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Picks users through SQL, then loads each one through the DI API and gives it full rights
        /// on permissionID. A failure for one user is logged and the loop moves on to the next row.
        /// </summary>
        static void CreateUserPermissions(string permissionID)
        {
            // Superusers and group 99 are excluded. The != 1 test selects users with no USR3 row
            // for this permission, and also users with two or more such rows.
            string oQueryString = "SELECT [USERID] " +
                                "FROM [OUSR] T1  " +
                                "WHERE T1.[SUPERUSER] <> 'Y' AND " +
                                "T1.[GROUPS] <> 99 AND " +
                                "(SELECT COUNT([UserLink]) " +
                                "FROM [USR3] " +
                                "WHERE [PermId] = '" + QuoteSqlLiteral(permissionID) + "' AND " +
                                "[UserLink] = T1.[USERID]) != 1";
            // One Users object is reused for every row and is released only after the loop ends.
            SAPbobsCOM.Users users = (SAPbobsCOM.Users)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUsers);
            SAPbobsCOM.UserPermission userAuthorization = null;

            using (DbDataReader dataReader = QueryUtils.ExecuteQueries(oQueryString, true))
            {
                // Makes sure the status-bar notice is written once, and only when at least one
                // user row exists.
                Boolean messageShown = false;
                while (dataReader.Read())
                {
                    try
                    {
                        if (!messageShown)
                        {
                            SwissAddonFramework.Messaging.StatusBar.WriteSucess("zenterel designer : Update User Authorizations...",
                                SwissAddonFramework.Messaging.StatusBar.MessageTime.Long);
                            messageShown = true;
                        }

                        SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel designer : Create User Authorization " + permissionID + " for User " + dataReader["USERID"].ToString());

                        // Returning here still runs the finally block below, and the using block
                        // still disposes the reader.
                        if (users == null) {
                            SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel designer : User Object is null");
                            return;
                        }

                        // USERID is parsed as int; a non-numeric value throws into the catch
                        // below, so only that user is skipped.
                        if (users.GetByKey(int.Parse(dataReader["USERID"].ToString())))
                        {
                            userAuthorization = users.UserPermission;

                            if (userAuthorization == null)
                            {
                                SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel designer : UserAuthorization Object is null");
                                return;
                            }
                            
                            // If the current permission line already holds an ID, Add appends a
                            // fresh line so the existing entry is not overwritten; an empty ID
                            // means the current line can be filled directly.
                            if (!string.IsNullOrEmpty(userAuthorization.PermissionID))
                            {
                                userAuthorization.Add();
                            }

                            userAuthorization.PermissionID = permissionID;
                            userAuthorization.Permission = SAPbobsCOM.BoPermission.boper_Full;

                            // Update returns 0 on success; any other value is reported using the
                            // company's last error description.
                            int result = users.Update();

                            if (result != 0)
                            {
                                string errorText = SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                                SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel designer : Error creating User Authorization : " + errorText);
                            }
                            else
                            {
                                SwissAddonFramework.Messaging.Debug.WriteMessage("Initial Permission " + permissionID + " for User " + dataReader["USERID"].ToString() + " created");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel designer : Exception creating User Authorization : " + ex);
                    }
                    finally
                    {
                        // Releases the UserPermission wrapper after every row, whether it
                        // succeeded or failed, before the next GetByKey obtains a new one.
                        if (userAuthorization != null)
                        {
                            if (Marshal.IsComObject(userAuthorization)) Marshal.FinalReleaseComObject(userAuthorization);
                            userAuthorization = null;
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                    }
                }

                if (users != null)
                {
                    if (Marshal.IsComObject(users)) Marshal.FinalReleaseComObject(users);
                    users = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }          
        }

        /// <summary>
        /// Only grows a field. The CUFD lookup returns a FieldID only when the current EditSize is
        /// smaller than newSize. For example, with EditSize 50 and newSize 100 the field is updated
        /// to 100; with EditSize 100 nothing is found and nothing changes.
        /// </summary>
        private static void UpdateAlphaFieldSize(string tableName, string fieldAlias,int newSize)
        {
            string errText = "";
            string tableID = "";
            SAPbobsCOM.UserFieldsMD oUserFieldsMD = null;
            // User tables are addressed with a leading @, both in CUFD and in GetByKey.
            tableName = "@" + tableName;

            try
            {
                oUserFieldsMD = (SAPbobsCOM.UserFieldsMD)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserFields);

                tableID = LD.QueryData("SELECT [FieldID] FROM [CUFD] T0 " +
                                " WHERE [TableID] = '" + QuoteSqlLiteral(tableName) + "'" +
                                " AND [AliasID] = '" + QuoteSqlLiteral(fieldAlias) + "'" +
                                " AND [EditSize] < " + newSize, true);

                // An empty result means no field needs enlarging. Otherwise the value is parsed as
                // the field ID, and a non-numeric value throws into the catch.
                if (tableID != "")
                {
                    if (oUserFieldsMD.GetByKey(tableName, int.Parse(tableID)))
                    {
                        oUserFieldsMD.EditSize = newSize;

                        int result = oUserFieldsMD.Update();

                        if (result != 0)
                        {
                            errText = result.ToString() + " " + SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                            // Throwing routes an Update failure to the same dialog and log path
                            // used for any other exception.
                            throw new Exception(errText);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                errText = "zenterel designer error updating " + fieldAlias + " Size to " + newSize.ToString() + " Chars in " + tableName + ": " + ex;
                errText+="\nPlease create the field manually and do a reinstall in zenterel designer configuration";

                SwissAddonFramework.UI.Dialogs.MessageBox.Show(errText, "Ok");

                log(errText);
                log(ex.ToString());
            }
            
            
            // Sits after the try/catch, so the metadata object is released on both the success
            // path and the error path.
            if (oUserFieldsMD != null)
            {                
                if (Marshal.IsComObject(oUserFieldsMD)) Marshal.ReleaseComObject(oUserFieldsMD);
                oUserFieldsMD = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }            
        }

        private static void VisibleAllColumnsAllUsers(string formType, string columnName)
        {
        }
        /// <summary>
        /// Runs only on SQL Server. It copies subscriptions from the old tables to the new ones
        /// when three conditions hold: the old object is registered in OUDO, the old table has
        /// rows, and the new table is empty. Once the copy has filled the new table, later calls
        /// skip the migration. The date fill-in at the end runs on every SQL Server call.
        /// </summary>
        internal static void FixupSubscriptionUDO()
        {
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA) return; //only for sql

            //new OUDO exists in b1?, old table exists and has data, new table does not exist -> new OUDO created with new tables on install after this migration update
            try
            {
                // The (int) casts expect integer scalars. Any exception here, such as a missing
                // table, lands in the empty outer catch and skips the migration without notice.
                if ((int)SwissAddonFramework.Utils.SQL.ExecuteQueryScalar("SELECT COUNT(*) FROM OUDO WHERE Code = 'TALLANIX_SUBSCRIPTION'") > 0
                    && (int)SwissAddonFramework.Utils.SQL.ExecuteQueryScalar("SELECT COUNT(*) FROM [@TALLANIX_SUBSCRIPTION]") > 0
                    && (int)SwissAddonFramework.Utils.SQL.ExecuteQueryScalar("SELECT COUNT(*) FROM [@TALLANIX_SUBSCR2]") < 1
                    )
                {
                // A failure at any step shows a dialog and logs the error; the old tables are
                // emptied only after both copies have run.
                try
                {
                    //copy
                    string sql = @"INSERT INTO [@TALLANIX_SUBSCR2]
           ([Code]
           ,[Name]
           ,[DocEntry]
           ,[Canceled]
           ,[Object]
           ,[LogInst]
           ,[UserSign]
           ,[Transfered]
           ,[CreateDate]
           ,[CreateTime]
           ,[UpdateDate]
           ,[UpdateTime]
           ,[DataSource]
           ,[U_NameId]
           ,[U_Mode]
           ,[U_Active]
           ,[U_T_InExecution]
           ,[U_T_ExeStart]
           ,[U_T_ExeEnd]
           ,[U_T_StartDate]
           ,[U_T_StartTime]
           ,[U_T_EndDate]
           ,[U_T_NrOfOccs]
           ,[U_T_EndAfter]
           ,[U_T_Interval]
           ,[U_T_Seconds]
           ,[U_T_Days]
           ,[U_T_Weeks]
           ,[U_T_Monday]
           ,[U_T_Tuesday]
           ,[U_T_Wednesday]
           ,[U_T_Thursday]
           ,[U_T_Friday]
           ,[U_T_Saturday]
           ,[U_T_Sunday]
           ,[U_T_Day]
           ,[U_T_Month]
           ,[U_T_YearlyM]
           ,[U_T_YearlyD]
           ,[U_T_User]
           ,[U_A_SendEmail]
           ,[U_M_ColAdrTo]
           ,[U_M_ColAdrFrom]
           ,[U_M_ColText]
           ,[U_M_ColSubject]
           ,[U_M_ColFileName]
           ,[U_M_AdrFrom]
           ,[U_M_AdrTo]
           ,[U_M_Text]
           ,[U_M_Subject]
           ,[U_A_Export]
           ,[U_M_ColPath]
           ,[U_A_Print]
           ,[U_A_Preview]
           ,[U_M_ColAttGrp]
           ,[U_M_ColFreeT]
           ,[U_M_ColLayDef]
           ,[U_M_ColDocType]
           ,[U_Query]
           ,[U_NrOfRuns])
           
           SELECT
           [Code]
           ,[Name]
           ,[DocEntry]
           ,[Canceled]
           ,[Object]
           ,[LogInst]
           ,[UserSign]
           ,[Transfered]
           ,[CreateDate]
           ,[CreateTime]
           ,[UpdateDate]
           ,[UpdateTime]
           ,[DataSource]
           ,[U_NameId]
           ,[U_Mode]
           ,[U_Active]
           ,[U_T_InExecution]
           ,[U_T_ExeStart]
           ,[U_T_ExeEnd]
           ,[U_T_StartDate]
           ,[U_T_StartTime]
           ,[U_T_EndDate]
           ,[U_T_NrOfOccs]
           ,[U_T_EndAfter]
           ,[U_T_Interval]
           ,[U_T_Seconds]
           ,[U_T_Days]
           ,[U_T_Weeks]
           ,[U_T_Monday]
           ,[U_T_Tuesday]
           ,[U_T_Wednesday]
           ,[U_T_Thursday]
           ,[U_T_Friday]
           ,[U_T_Saturday]
           ,[U_T_Sunday]
           ,[U_T_Day]
           ,[U_T_Month]
           ,[U_T_YearlyM]
           ,[U_T_YearlyD]
           ,[U_T_User]
           ,[U_A_SendEmail]
           ,[U_M_ColAdrTo]
           ,[U_M_ColAdrFrom]
           ,[U_M_ColText]
           ,[U_M_ColSubject]
           ,[U_M_ColFileName]
           ,[U_M_AdrFrom]
           ,[U_M_AdrTo]
           ,[U_M_Text]
           ,[U_M_Subject]
           ,[U_A_Export]
           ,[U_M_ColPath]
           ,[U_A_Print]
           ,[U_A_Preview]
           ,[U_M_ColAttGrp]
           ,[U_M_ColFreeT]
           ,[U_M_ColLayDef]
           ,[U_M_ColDocType]
           ,[U_Query]
           ,[U_NrOfRuns]
           FROM [@TALLANIX_SUBSCRIPTION]";
                    // Code and DocEntry are copied unchanged, so the line rows copied next still
                    // point to their headers.
                    SwissAddonFramework.Utils.SQL.ExecuteQueryScalar(sql);


                    // Line rows keep their Code and LineId, which keeps each one attached to its
                    // copied header.
                    sql = @"INSERT INTO [@TALLANIX_SUBSCRPARAM2]
           ([Code]
           ,[LineId]
           ,[Object]
           ,[LogInst]
           ,[U_LayoutId]
           ,[U_Column]
           ,[U_ParamKey])

SELECT 
			[Code]
           ,[LineId]
           ,[Object]
           ,[LogInst]
           ,[U_LayoutId]
           ,[U_Column]
           ,[U_ParamKey]
FROM [@TALLANIX_SUBSCRPARAM]";
                    SwissAddonFramework.Utils.SQL.ExecuteQueryScalar(sql);

                    // Sets the next UDO key past the copied rows. With a highest DocEntry of 12,
                    // AutoKey becomes 13.
                    sql = "UPDATE ONNM SET AutoKey = (SELECT ISNULL(MAX([DocEntry]), 0) + 1 FROM [@TALLANIX_SUBSCR2])   WHERE ObjectCode='TALLANIX_SUBSCR2'";
                    // Without this step, the next subscription created through the object would
                    // get a DocEntry that collides with a copied row.
                    SwissAddonFramework.Utils.SQL.ExecuteQueryScalar(sql);

                    //remove old data
                    sql = "DELETE FROM [@TALLANIX_SUBSCRPARAM]";
                    SwissAddonFramework.Utils.SQL.ExecuteQueryScalar(sql);

                    sql = "DELETE FROM [@TALLANIX_SUBSCRIPTION]";
                    SwissAddonFramework.Utils.SQL.ExecuteQueryScalar(sql);
                }
                catch (Exception ex)
                {
                    string errText = "zenterel designer error migrating subscriptions: " + ex;
                    SwissAddonFramework.UI.Dialogs.MessageBox.Show(errText, "Ok");
                    log(errText);
                }
                }
            }
            catch (Exception)
            {
            }
            //new because DATE type was not recognized by SBO2005 Service
            try
            {
                // Fills the datetime column from U_T_ExeEnd for every row in the new table on each
                // call; a failure, such as the column not existing, is ignored.
                string sql = "UPDATE [@TALLANIX_SUBSCR2] SET U_T_ExeEndD = CAST(U_T_ExeEnd AS DATETIME)" ;
            SwissAddonFramework.Utils.SQL.ExecuteQueryScalar(sql); 
            }
            catch (Exception)
            {
            }
            
        }
	}
}
