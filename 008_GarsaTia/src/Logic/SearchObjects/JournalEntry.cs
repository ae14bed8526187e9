/*
 * Search source for journal entries. Each query reads OJDT headers, optionally joined to JDT1
 * lines, and FillObject turns every row into a JournalEntry whose Key is the entry Number.
 * Free-text search needs GenerateField2SearchQuery to have built its OR-joined conditions from the
 * active JDT fields in [@COR_SEARCH_USERFS]. The autocomplete overload only answers for BP
 * objects. FillObject returns nothing when search is deactivated or not allowed, and opening an
 * entry uses its TransId.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using System.Windows;
using System.Windows.Controls;
using SwissAddonFramework;

namespace GarsaTia.Logic.SearchObjects
{
    class JournalEntry : SearchObject
    {
        private string queryWhere;
        private string queryWhereInLine;

        public override string Key { get; set; }
        public override string Description { get; set; }
        public override DateTime UpdateDate { get; set; }

        public string TransId { get; set; }

        #region overrides

        /// <summary>
        /// Only BP objects are handled; for any other autocomplete type the list is empty and no
        /// query runs.
        /// </summary>
        public override List<SearchObject> GetObjects(AutoCompleteObjects.AutoCompleteObject auObject)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();

                string queryWhere;
                if (auObject is AutoCompleteObjects.BP)
                {
                    // Matches lines whose ShortName is the partner key, excluding lines whose
                    // ShortName equals their Account.
                    queryWhere = @"WHERE T1.ShortName=@prm AND T1.ShortName<>T1.Account";
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else
                    return new List<SearchObject>();

                // DISTINCT removes the header repeats the line join produces. Without a
                // transaction currency, the main currency from OADM and LocTotal are shown;
                // otherwise TransCurr and FcTotal. Column positions matter, because FillObject
                // reads columns 0, 1, 6 and 7 by ordinal.
                cmd.CommandText = @"SELECT DISTINCT T0.Number, T0.RefDate, ISNULL(T0.TransCode,'') AS 'TransCode',  

                                    CASE WHEN T0.TransCurr IS NULL OR T0.TransCurr='' THEN (SELECT TOP 1 MainCurncy  FROM OADM)
										                                    ELSE T0.TransCurr
										                                    END AS 'TransCurr',

                                    ISNULL(CASE WHEN T0.TransCurr IS NULL OR T0.TransCurr = '' THEN T0.LocTotal 
	                                    ELSE T0.FcTotal
                                        END,0) AS 'TransactionSum',

                                    ISNULL(T0.Memo,'') AS Memo, 
                                    T0.UpdateDate,
                                    T0.TransId 

                                    FROM OJDT T0 LEFT JOIN JDT1 T1 ON T0.TransId = T1.TransId " + queryWhere;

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
                // The WHERE text is assembled from the condition fields. With header condition
                // "T0.Memo LIKE @prm", line condition "T1.LineMemo LIKE @prm" and
                // IncludeDocumentLines on, it becomes "WHERE T0.Memo LIKE @prm OR T1.LineMemo LIKE
                // @prm". With no conditions and lines off, it is "WHERE 1=2", which returns
                // nothing.
                cmd.CommandText = @"SELECT DISTINCT T0.Number, T0.RefDate, ISNULL(T0.TransCode,'') AS 'TransCode', 

                                    CASE WHEN T0.TransCurr IS NULL OR T0.TransCurr='' THEN (SELECT TOP 1 MainCurncy  FROM OADM)
										                                    ELSE T0.TransCurr
										                                    END AS 'TransCurr',

                                    ISNULL(CASE WHEN T0.TransCurr IS NULL OR T0.TransCurr = '' THEN T0.LocTotal 
	                                    ELSE T0.FcTotal
                                        END,0) AS 'TransactionSum',

                                    ISNULL(T0.Memo,'') AS Memo,
                                    T0.UpdateDate, 
                                    T0.TransId
                                    FROM OJDT T0 " + ((IncludeDocumentLines) ? " LEFT JOIN JDT1 T1 ON T0.TransId = T1.TransId " : " ") + " WHERE " + ((queryWhere == "" && queryWhereInLine == "") ? "1=2" : "") + ((queryWhere != "") ? queryWhere : "") + ((queryWhere != "" && queryWhereInLine != "" && IncludeDocumentLines) ? " OR " : " ") + ((IncludeDocumentLines) ? queryWhereInLine : "") + ((queryWhere == "" && queryWhereInLine == "" && IncludeDocumentLines) ? "1=2" : "");
                // The text is bound unchanged, so any LIKE wildcards have to be in txt itself.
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
        /// The query must return its columns in the order of the queries above, since FillObject
        /// reads several by position. Errors here are not caught.
        /// </summary>
        public override List<SearchObject> GetObjectsByQuery(string query)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = query;
            return FillObject(cmd);
        }

        /// <summary>
        /// No history is kept for journal entries; both overloads return an empty list.
        /// </summary>
        public override List<SearchObject> GetHistory(int maxResult)
        {
            return new List<SearchObject>();
        }

        public override List<SearchObject> GetHistory(DateTime fromDate)
        {
            return new List<SearchObject>();
        }

        /// <summary>
        /// Must run before GetObjects(string), which builds its WHERE clause from the fields set
        /// here.
        /// </summary>
        public override void GenerateField2SearchQuery()
        {
            try
            {
                string cmdUSERFS = @"SELECT U_Table, U_Field 
                                FROM [@COR_SEARCH_USERFS]
                                WHERE U_Category='JDT' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

                // Reset to null so each run rebuilds from scratch. C# treats null + string as the
                // string, so the first += needs no special case.
                this.queryWhere = null;
                this.queryWhereInLine = null;
                //Get all user defined fields of the member entity to query for.
                using (SqlDataReader rs = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(cmdUSERFS))
                {
                    while (rs.Read())
                    {
                        switch (rs.GetString(0))
                        {
                            case "OJDT":
                                queryWhere += "T0." + rs.GetString(1) + " LIKE @prm OR ";
                                break;
                            case "JDT1":
                                queryWhereInLine += "T1." + rs.GetString(1) + " LIKE @prm OR ";
                                break;
                            // Any table other than JDT1 is treated as a header column.
                            default:
                                queryWhere += "T0." + rs.GetString(1) + " LIKE @prm OR ";
                                break;
                        }
                    }
                }

                // Each condition ends in "OR ", so the last three characters are cut. One header
                // field Memo gives "T0.Memo LIKE @prm OR ", which becomes "T0.Memo LIKE @prm ".
                // With no rows, the field becomes empty.
                queryWhere = queryWhere == null ? "" : queryWhere.Remove(queryWhere.Length - 3, 3);
                queryWhereInLine = queryWhereInLine == null ? "" : queryWhereInLine.Remove(queryWhereInLine.Length - 3, 3);
            }
            catch (Exception ex)
            {
                // Both are set empty, as when no fields are configured.
                queryWhere = "";
                queryWhereInLine = "";
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }
        #endregion

        /// <summary>
        /// Checks search permission "16" before querying and returns an empty list when search is
        /// off or not allowed. A row that fails conversion is logged and skipped, and the remaining
        /// rows are still read.
        /// </summary>
        protected List<SearchObject> FillObject(SqlCommand cmd)
        {
            List<SearchObject> list = new List<SearchObject>();
            SetSearchAllowed("16");
            if (SearchActivated == false || SearchAllowed == false)
                return list;

            using (SqlDataReader rs = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(cmd))
            {
                while (rs.Read())
                {
                    try
                    {
                        list.Add(new JournalEntry()
                        {
                            Key = rs.GetInt32(0).ToString(),
                            Description = rs.GetDateTime(1).ToString("dd.MM.yyyy") + ", " + rs["Number"] + ", " + rs["TransCurr"] + " " + rs["TransactionSum"] + ", " + rs["Memo"],
                            UpdateDate = (rs.IsDBNull(6) == true) ? DateTime.MinValue : rs.GetDateTime(6),
                            TransId = rs.GetInt32(7).ToString()
                        });
                    }
                    catch (Exception ex)
                    { Debug.WriteMessage(ex, Debug.DebugLevel.ERROR); }
                }
            }
            return list;
        }

        public override RemoteAPI.CATEGORY Category
        {
            get
            {
                return RemoteAPI.CATEGORY.JournalEntry;
            }
        }

        #region Own ContextMenu

        public override List<MenuItem> CreateOwnContextMenu()
        {
            List<MenuItem> result = new List<MenuItem>();
            MenuItem item = new MenuItem();

            item.Header = LanguageManager.T(Global.AddOn, "Open JE");
            item.Click += new RoutedEventHandler(miOpenJE_Click);

            result.Add(item);
            return result;
        }

        private void miOpenJE_Click(object sender, RoutedEventArgs e)
        {
            ObjectOpenAction();
        }

        #endregion

        /// <summary>
        /// Opens form "30" with TransId rather than Key, which holds Number. Failures are logged.
        /// </summary>
        public override void ObjectOpenAction()
        {
            try
            {
                SwissAddonFramework.UI.Components.Form.OpenFormByKey("30", TransId);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }
    }
}
