/*
 * Finds subscription records in the [@SWA_CT_SUBSCR] table for the search tree and turns each row
 * into a SWA_CT_Subscription with code, subject, customer code, closed flag, remarks, total,
 * currency and change date. Lookups start from a selected business partner, contact or B1 user,
 * from free text matched against the fields listed in [@COR_SEARCH_USERFS], or from change
 * history; every path builds a SqlCommand and hands it to FillObject. Free-text search needs
 * GenerateField2SearchQuery to have run first, because that method supplies its WHERE conditions.
 * Result objects also supply their own context menu and open action, which open the subscription
 * by its code.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Controls;
using System.Windows;
using SwissAddonFramework.Messaging;

namespace GarsaTia.Logic.SearchObjects
{
    class SWA_CT_Subscription : SearchObject
    {
        private string queryWhere;

        #region Details from CT SUbscription
        public string subscrCode { get; set; }
        public string subscrSubject { get; set; }
        public string CardCode { get; set; }
        /// <summary>
        /// Set by FillObject to false only when U_SubStatus is 'o'; any other value, null included,
        /// counts as closed.
        /// </summary>
        public bool Closed { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// U_Total read as decimal and converted to double; 0 when the column is null.
        /// </summary>
        public Double Total { get; set; }
        public string Currency { get; set; }
        public override DateTime UpdateDate { get; set; }
        #endregion

        /// <summary>
        /// Key and Description read and write subscrCode and subscrSubject, so the Key set in
        /// FillObject is the code later used to open the subscription.
        /// </summary>
        public override string Key { get { return subscrCode; } set { subscrCode = value; } }
        public override string Description { get { return subscrSubject; } set { subscrSubject = value; } }


        public override List<SearchObject> GetObjects(AutoCompleteObjects.AutoCompleteObject auObject)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();

                string where = "";
                if (auObject is AutoCompleteObjects.BP)
                {
                    where = "WHERE T0.U_CardCode = @prm";
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is AutoCompleteObjects.BPContact)
                {
                    where = "WHERE T0.U_CntctCod = @prm";
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is AutoCompleteObjects.B1User)
                {
                    where = "WHERE " + (IncludeClosed ? "" : "T0.U_SubStatus = 'o' AND ") + " T0.U_LastModUser = @prm";
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else
                {
                    // Any other autocomplete type has no matching column, so no query is run.
                    return new List<SearchObject>();
                }

                // String was shortend for easier adding of user fields 
                cmd.CommandText = @"SELECT DISTINCT T0.Code, T0.U_CardCode, T0.U_Subj, T0.U_Proj, T0.U_SubStatus, ISNULL(CAST(T0.U_Rem AS nvarchar(max)),'') AS 'U_Rem', T0.U_Total, T0.U_TotalCur, T0.U_ChangeDate, T0.U_CntctCod
                                    FROM [@SWA_CT_SUBSCR] T0 " + where + @"
                                    ORDER BY T0.Code";
                return FillObject(cmd);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                return new List<SearchObject>();
            }
        }

        public override List<SearchObject> GetObjects(string txt)
        {
            try
            {
                // The WHERE comes from queryWhere, with a LEFT JOIN to OCRD added only when a
                // configured condition mentions OCRD. With no configured fields the clause becomes
                // Code IS NULL, which keeps the SQL valid; unless IncludeClosed is set, only
                // status 'o' rows pass. If queryWhere is still null, Contains throws and the catch
                // returns an empty list.
                SqlCommand cmd = new SqlCommand();

                // String was shortend for easier adding of user fields 
                cmd.CommandText = @"SELECT DISTINCT [@SWA_CT_SUBSCR].Code, [@SWA_CT_SUBSCR].U_CardCode, [@SWA_CT_SUBSCR].U_Subj, [@SWA_CT_SUBSCR].U_Proj, 
                                    [@SWA_CT_SUBSCR].U_SubStatus, ISNULL(CAST([@SWA_CT_SUBSCR].U_Rem AS nvarchar(max)),'') AS 'U_Rem', [@SWA_CT_SUBSCR].U_Total, [@SWA_CT_SUBSCR].U_TotalCur, [@SWA_CT_SUBSCR].U_ChangeDate, [@SWA_CT_SUBSCR].U_CntctCod
                                    FROM [@SWA_CT_SUBSCR]" + (queryWhere.Contains("OCRD")?" LEFT JOIN OCRD ON [@SWA_CT_SUBSCR].U_CardCode = OCRD.CardCode ":"") + @"
                                    --LEFT JOIN [@SWA_CT_SUBSCR_ITEMS] T2 ON T0.Code = T2.U_SubscrNr
                                    WHERE ( " + (queryWhere == "" ? "[@SWA_CT_SUBSCR].Code IS NULL " : queryWhere) + " ) " + (IncludeClosed ? "" : " AND [@SWA_CT_SUBSCR].U_SubStatus = 'o' ") + @"   
                                    ORDER BY [@SWA_CT_SUBSCR].Code";
                // One @prm feeds every LIKE condition; txt is bound unchanged, so any wildcard
                // characters must already be in it.
                cmd.Parameters.AddWithValue("@prm", txt);

                return FillObject(cmd);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                return new List<SearchObject>();
            }
        }

        /// <summary>
        /// Returns at most maxResult subscriptions, most recently changed first, with Code
        /// descending as tie-breaker; TOP takes the count as a parameter.
        /// </summary>
        public override List<SearchObject> GetHistory(int maxResult)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = @"SELECT TOP (@prm) T0.Code, T0.U_CardCode, T0.U_Subj, T0.U_Proj, T0.U_SubStatus, ISNULL(CAST(T0.U_Rem AS nvarchar(max)),'') AS 'U_Rem', T0.U_Total, T0.U_TotalCur, T0.U_ChangeDate, T0.U_CntctCod
                                FROM [@SWA_CT_SUBSCR] T0
                                ORDER BY T0.U_ChangeDate DESC, T0.Code DESC";

            cmd.Parameters.AddWithValue("@prm", maxResult);

            return FillObject(cmd);
        }

        /// <summary>
        /// Returns each subscription whose U_ChangeDate is on or after fromDate, newest first; a
        /// null change date fails the comparison, so such rows are left out.
        /// </summary>
        public override List<SearchObject> GetHistory(DateTime fromDate)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = @"SELECT T0.Code, T0.U_CardCode, T0.U_Subj, T0.U_Proj, T0.U_SubStatus, ISNULL(CAST(T0.U_Rem AS nvarchar(max)),'') AS 'U_Rem', T0.U_Total, T0.U_TotalCur, T0.U_ChangeDate, T0.U_CntctCod
                                FROM [@SWA_CT_SUBSCR] T0
                                WHERE T0.U_ChangeDate>=@prm
                                ORDER BY T0.U_ChangeDate DESC, T0.Code DESC";

            cmd.Parameters.AddWithValue("@prm", fromDate);

            return FillObject(cmd);
        }

        public override void GenerateField2SearchQuery()
        {
            try
            {
                string sql = @"SELECT U_Table, U_Field 
                               FROM [@COR_SEARCH_USERFS]
                               WHERE U_Category='SWA_CT_SUB' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

                queryWhere = null;
                using (SqlDataReader rdr = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(sql))
                {
                    while (rdr.Read())
                    {
                        queryWhere += "[" + rdr.GetString(0) + "]." + rdr.GetString(1) + " LIKE @prm OR ";
                    }
                }
                // Cuts the trailing 'OR ' of the last condition. Example: a single row (OCRD,
                // CardName) gives '[OCRD].CardName LIKE @prm OR ', trimmed to '[OCRD].CardName
                // LIKE @prm '. With no rows the += never ran, so null becomes the empty string.
                queryWhere = queryWhere == null ? "" : queryWhere.Remove(queryWhere.Length - 3, 3);
            }
            catch (Exception ex)
            {
                queryWhere = "";
                SwissAddonFramework.Messaging.Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// The first item opens this object's subscription; RegisterExternalMenuEvents then appends
        /// items from other add-ons registered for the TimeSubscription category.
        /// </summary>
        public override List<MenuItem> CreateOwnContextMenu()
        {
            try
            {
                List<MenuItem> lst = new List<MenuItem>();

                MenuItem mi = new MenuItem();
                mi.Header = SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, "Open Subscription");
                mi.Click += new System.Windows.RoutedEventHandler(miOpenSubscription_Click);
                lst.Add(mi);

                RegisterExternalMenuEvents(lst);
                return lst;
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                return new List<MenuItem>();
            }
        }

        /// <summary>
        /// Offered on objects of other categories: only a business partner whose CardType is 'C'
        /// gets a 'Create New Subscription' item, everything else gets an empty list.
        /// </summary>
        public override List<MenuItem> CreateExternalContextMenu(SearchObject externalObject)
        {
            try {
                if (externalObject is BP && ((BP)externalObject).CardType == "C")
                {
                    MenuItem mi = new MenuItem();
                    mi.Header = SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, "Create New Subscription");
                    // The partner is carried in Tag so the click handler can read its CardCode.
                    mi.Tag = externalObject;
                    mi.Click += new System.Windows.RoutedEventHandler(miCreateSubscription_Click);
                    return new List<MenuItem>() { mi };
                }
                else
                    return new List<MenuItem>();
            }catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                return new List<MenuItem>();
            }
        }

        /// <summary>
        /// Maps columns 0, 1, 2, 4, 5, 6, 7 and 8 by position, so every SELECT in this class must
        /// keep that column order. A row that fails to map, such as one with a null subject, is
        /// logged and skipped; a failing query is logged and yields the rows read so far.
        /// </summary>
        protected List<SearchObject> FillObject(SqlCommand cmd)
        {
            List<SearchObject> lst = new List<SearchObject>();
            try
            {

                using (SqlDataReader rdr = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(cmd))
                {
                    while (rdr.Read())
                    {
                        try
                        {
                            // Remarks can use GetString directly because each query wraps U_Rem in
                            // ISNULL and casts it to nvarchar(max).
                            lst.Add(new SWA_CT_Subscription()
                            {
                                Key = rdr.GetString(0),
                                CardCode = !rdr.IsDBNull(1) ? rdr.GetString(1) : "",
                                subscrSubject = rdr.GetString(2),
                                Closed = (!rdr.IsDBNull(4) ? rdr.GetString(4) : "") == "o" ? false : true,
                                Remarks = rdr.GetString(5),
                                Total = !rdr.IsDBNull(6) ? (double)rdr.GetDecimal(6) : 0,
                                Currency = !rdr.IsDBNull(7) ? rdr.GetString(7) : "",
                                UpdateDate = !rdr.IsDBNull(8) ? rdr.GetDateTime(8) : new DateTime()
                            
                        });
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Debug.WriteMessage("Exception in SWA_CT_Subscription: " + ex, Debug.DebugLevel.ERROR);
            }

            return lst;
        }

        private void miOpenSubscription_Click(object sender, RoutedEventArgs e)
        {
            try {
                Global.Open_CT_Subscription(subscrCode);
            }
            catch (Exception ex) {
                Debug.WriteMessage("An error occurred @ SWA_CT_Subscription.miOpenSubscription_Click " + ex, Debug.DebugLevel.ERROR);
            } 
        }

        private void miCreateSubscription_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The business partner comes from the menu item's Tag set in
                // CreateExternalContextMenu.
                BP bp = (BP)((MenuItem)sender).Tag;
                Global.OpenNew_CT_Subscription(bp.CardCode);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
            
        }

        /// <summary>
        /// Also reached through the base ObjectExecuteAction when Enter is pressed on a tree item.
        /// </summary>
        public override void ObjectOpenAction()
        {
            try {
                Global.Open_CT_Subscription(subscrCode);
            }
            catch(Exception ex) {
                Debug.WriteMessage("An error occurred @ SWA_CT_Subscription.ObjectOpenAction " + ex, Debug.DebugLevel.ERROR);
            } 
        }

        public override RemoteAPI.CATEGORY Category
        {
            get { return RemoteAPI.CATEGORY.TimeSubscription; }
        }
    }
}
