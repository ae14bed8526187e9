/*
 * Searches production orders in OWOR for the search tree, producing WorkOrder objects whose Key is
 * DocEntry, Description is JrnlMemo and Status is the raw status code. Lookups start from an item,
 * a business partner or the B1 user, from free text matched against the fields configured in
 * [@COR_SEARCH_USERFS], or from history; options inherited from SearchObject decide whether
 * canceled and closed orders and order lines take part. GenerateField2SearchQuery fills the header
 * and line conditions that free-text search splices into its WHERE clause, so it must run first.
 * FillObject checks the permission and the SearchActivated flag before any query runs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Controls;
using System.Windows;
using SwissAddonFramework.UI.Components;
using MenuItem = System.Windows.Controls.MenuItem;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;

namespace GarsaTia.Logic.SearchObjects
{
    /// <summary>
    /// Workorder search object
    /// </summary>
    class WorkOrder : SearchObject
    {
        #region Variables
        #region Private
        /// <summary>
        /// OR-joined LIKE conditions on OWOR and any table other than WOR1; set by
        /// GenerateField2SearchQuery.
        /// </summary>
        private string queryWhere;
        /// <summary>
        /// OR-joined LIKE conditions on WOR1 lines, used only when IncludeDocumentLines is set.
        /// </summary>
        private string queryWhereInLine;
        #endregion
        #endregion

        #region Properties

        public override string Key { get; set; }
        public override string Description { get; set; }
        public override DateTime UpdateDate { get; set; }

        // Proprietary
        public string Status { get; set; }
        #endregion


        /// <summary>
        /// Status 'C' rows are dropped unless IncludeCanceled is set, and status 'L' rows unless
        /// IncludeClosed is set; 1=1 stands in for the skipped test so the following AND still
        /// parses.
        /// </summary>
        public override List<SearchObject> GetObjects(AutoCompleteObjects.AutoCompleteObject auObject)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                string where;
                // Item lookups match the header item, and also WOR1 line items when
                // IncludeDocumentLines adds the T2 join; DISTINCT then folds the repeated header
                // rows that the line join produces.
                if (auObject is AutoCompleteObjects.ItemMasterData)
                {
                    where = " WHERE (T0.ItemCode = @prm " + (IncludeDocumentLines ? " OR T2.ItemCode = @prm" : "") + ") " + (IncludeCanceled ? " AND 1=1 " : " AND T0.Status != 'C' ") +
                                                      (IncludeClosed ? "" : " AND T0.Status!='L'");
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is AutoCompleteObjects.BP)
                {
                    where = " WHERE T0.CardCode = @prm" + (IncludeCanceled ? " AND 1=1 " : " AND T0.Status != 'C' ") +
                                                       (IncludeClosed ? "" : " AND T0.Status!='L'");
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is AutoCompleteObjects.B1User)
                {
                    // User lookups bind no parameter; with OnlyMyDocuments the numeric user id is
                    // appended as UserSign. Example with no Include flags and OnlyMyDocuments on
                    // for user 5: WHERE T0.Status != 'C' AND T0.Status!='L' AND T0.UserSign = 5.
                    var uid = (SwissAddonFramework.B1Connector.GetB1Connector().UserId);
                    string manId = uid.ToString();
                    where = "WHERE " + (IncludeCanceled ? "1=1" : "T0.Status != 'C'") +
                                        (IncludeClosed ? "" : " AND T0.Status!='L'") + (OnlyMyDocuments? " AND T0.UserSign = " + manId : "");
                }
                else
                {
                    return new List<SearchObject>();
                }

                // String was shortend for easier adding of user fields
                cmd.CommandText = $@"SELECT DISTINCT T0.DocEntry, T0.DocNum, T0.ItemCode, ISNULL(T0.Comments,'') AS Comments, T0.JrnlMemo, ISNULL(T0.CardCode,'') AS CardCode, T0.UpdateDate, T1.ItemName, T0.Status
                                    FROM OWOR T0 
                                    {(IncludeDocumentLines ? " LEFT JOIN WOR1 T2 ON T0.DocEntry = T2.DocEntry " : "")}  
                                    LEFT JOIN OITM T1 ON T0.ItemCode = T1.ItemCode
                                    {where} ORDER BY T0.DocEntry DESC";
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
                SqlCommand cmd = new SqlCommand();

                // String was shortend for easier adding of user fields 
                cmd.CommandText = @"SELECT DISTINCT OWOR.DocEntry, OWOR.DocNum, OWOR.ItemCode, ISNULL(OWOR.Comments,'') AS Comments, OWOR.JrnlMemo, ISNULL(OWOR.CardCode,'') AS CardCode, OWOR.UpdateDate, OITM.ItemName, OWOR.Status
                                    FROM OWOR " + (IncludeDocumentLines ? " LEFT JOIN WOR1 ON OWOR.DocEntry = WOR1.DocEntry " : " ") + "LEFT JOIN OITM ON OWOR.ItemCode = OITM.ItemCode WHERE ( " +
                                    (IncludeCanceled ? "1=1 AND (" : "OWOR.Status != 'C' AND (") +
                                    (queryWhere != "" ? queryWhere : "") +
                                    (queryWhere != "" && IncludeDocumentLines && queryWhereInLine != "" ? " OR " : "") +
                                    (IncludeDocumentLines ? queryWhereInLine : "") +
                                    (queryWhere == "" && IncludeDocumentLines && queryWhereInLine == "" || queryWhere == "" && !IncludeDocumentLines ? " OWOR.DocEntry IS NULL " : "") + " )) " +
                                    (IncludeClosed ? "" : " AND OWOR.Status!='L'") + "ORDER BY OWOR.DocEntry DESC";
                // Every LIKE condition shares this one parameter, bound to txt as given.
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
        /// Reads the AWOR log rather than OWOR, keeping for each DocEntry only the row with its
        /// highest LogInstanc, then returns the maxResult most recently updated. No status or
        /// include filters apply here, and with no try block a query error reaches the caller.
        /// </summary>
        public override List<SearchObject> GetHistory(int maxResult)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = @"SELECT TOP (@prm) T0.DocEntry, T0.DocNum, T0.ItemCode, ISNULL(T0.Comments,'') AS Comments, T0.JrnlMemo, ISNULL(T0.CardCode,'') AS CardCode, T0.UpdateDate, T1.ItemName, T0.Status
                                FROM AWOR T0
                                LEFT JOIN OITM T1 ON T0.ItemCode = T1.ItemCode 
                                WHERE T0.LogInstanc = (SELECT MAX(LogInstanc) FROM AWOR T2 WHERE T0.DocEntry = T2.DocEntry)
                                ORDER BY T0.UpdateDate DESC";
            cmd.Parameters.AddWithValue("@prm", maxResult);

            return FillObject(cmd);
        }

        /// <summary>
        /// Uses UpdateDate, falling back to CreateDate when it is null, both to filter on fromDate
        /// and to sort; an order never updated but created on or after fromDate is therefore
        /// included, and its null UpdateDate maps to default(DateTime).
        /// </summary>
        public override List<SearchObject> GetHistory(DateTime fromDate)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = @"SELECT T2.DocEntry, T2.DocNum, T2.ItemCode, ISNULL(T2.Comments,'') AS Comments, T2.JrnlMemo, ISNULL(T2.CardCode,'') AS CardCode, T2.UpdateDate, T2.ItemName, T2.Status 
                                FROM
                                (
	                                SELECT CASE 
			                                WHEN T0.UpdateDate IS NULL THEN T0.CreateDate
			                                ELSE T0.UpdateDate
			                                END AS SortingDate, 
	                                T0.DocEntry, T0.DocNum, T0.ItemCode, ISNULL(T0.Comments,'') AS Comments, T0.JrnlMemo, ISNULL(T0.CardCode,'') AS CardCode, T0.UpdateDate, T1.ItemName, T0.Status
	                                FROM OWOR T0
	                                LEFT JOIN OITM T1 ON T0.ItemCode = T1.ItemCode
                                ) T2
                                WHERE T2.SortingDate >= @prm
                                ORDER BY T2.SortingDate DESC, T2.DocNum DESC";

            cmd.Parameters.AddWithValue("@prm", fromDate);

            return FillObject(cmd);

            
        }

        public override void GenerateField2SearchQuery()
        {
            try
            {
                string sql = @"SELECT U_Table, U_Field 
                            FROM [@COR_SEARCH_USERFS]
                            WHERE U_Category='WOR' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

                queryWhere = null;
                queryWhereInLine = null;

                using (SqlDataReader rdr = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(sql))
                {
                    while (rdr.Read())
                    {
                        // WOR1 fields go to the line list; OWOR and every other table go to the
                        // header list.
                        switch (rdr.GetString(0))
                        {
                            case "OWOR":
                                queryWhere += rdr.GetString(0) + "." + rdr.GetString(1) + " LIKE @prm OR ";
                                break;
                            case "WOR1":
                                queryWhereInLine += rdr.GetString(0) + "." + rdr.GetString(1) + " LIKE @prm OR ";
                                break;
                            default:
                                queryWhere += rdr.GetString(0) + "." + rdr.GetString(1) + " LIKE @prm OR ";
                                break;
                        }
                    }
                }
                // Example: one row (OWOR, DocNum) yields 'OWOR.DocNum LIKE @prm OR ', trimmed to
                // 'OWOR.DocNum LIKE @prm '. A list that got no rows is still null and becomes the
                // empty string.
                queryWhere = queryWhere == null ? "" : queryWhere.Remove(queryWhere.Length - 3, 3);
                queryWhereInLine = queryWhereInLine == null ? "" : queryWhereInLine.Remove(queryWhereInLine.Length - 3, 3);

            }
            catch (Exception ex)
            {
                // Both lists empty makes free-text search fall back to its DocEntry IS NULL
                // clause.
                queryWhere = "";
                queryWhereInLine = "";
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// SetSearchAllowed queries permission 474 only while no answer is stored, and the list
        /// comes back empty before any query when search is switched off or not allowed. Columns
        /// are read by position: 0 DocEntry as Int32, 4 JrnlMemo, 6 UpdateDate, 8 Status; a row
        /// with a null JrnlMemo or Status fails GetString and is logged and skipped.
        /// </summary>
        protected List<SearchObject> FillObject(SqlCommand cmd)
        {
            List<SearchObject> lst = new List<SearchObject>();

            //Check access for this object
            SetSearchAllowed("474");
            if (!SearchActivated || !SearchAllowed)
                return lst;

            using (SqlDataReader rdr = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(cmd))
            {
                while (rdr.Read())
                {
                    try
                    {
                        lst.Add(new WorkOrder()
                        {
                            Key = rdr.GetInt32(0).ToString(),
                            Description = rdr.GetString(4),
                            UpdateDate = !rdr.IsDBNull(6) ? rdr.GetDateTime(6) : new DateTime(),
                            Status = rdr.GetString(8)
                        });
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                    }
                }
            }
            return lst;
        }

        /// <summary>
        /// Adds 'Open Production Order', then items from other add-ons registered for the WorkOrder
        /// category.
        /// </summary>
        public override List<MenuItem> CreateOwnContextMenu()
        {
            try
            {
                List<MenuItem> lst = new List<MenuItem>();

                MenuItem mi = new MenuItem();
                mi.Header = SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, "Open Production Order");
                mi.Click += new System.Windows.RoutedEventHandler(miOpenProductionOrder_Click);
                lst.Add(mi);

                RegisterExternalMenuEvents(lst);
                return lst;
            }catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                return new List<MenuItem>();
            } 
        }

        /// <summary>
        /// Shares the open path with Enter on a tree item by going through ObjectOpenAction.
        /// </summary>
        private void miOpenProductionOrder_Click(object sender, RoutedEventArgs e)
        {
            ObjectOpenAction();
        }

        public override void ObjectOpenAction()
        {
            try
            {
                // Opens the form registered under key 202 with this order's DocEntry as key.
                Form.OpenFormByKey("202", this.Key);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            } 
        }

        public override RemoteAPI.CATEGORY Category
        {
            get { return RemoteAPI.CATEGORY.WorkOrder; }
        }
    }
}
