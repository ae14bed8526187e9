/*
 * Searches service contracts in OCTR and returns each match as a new ServiceContract whose
 * description combines start date, current customer name, description and remarks.
 * GenerateField2SearchQuery sorts the configured CTR fields into a header chain (OCTR, OCRD, OCPR)
 * and a line chain (CTR1). GetObjects(string) joins both chains into one condition, so it needs
 * that method to have run first. GetObjects(AutoCompleteObject) instead filters by customer,
 * contact or owner, depending on the entry type. OnlyMyDocuments narrows both searches to the
 * current user's contracts, and both history methods return empty lists.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using GarsaTia.Logic.AutoCompleteObjects;
using GarsaTia.View.Controls;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using MenuItem = System.Windows.Controls.MenuItem;


namespace GarsaTia.Logic.SearchObjects
{
    class ServiceContract : SearchObject
    {
        private string queryWhere;
        private string queryWhereInLine;

        #region Properties

        /// <summary>
        /// Holds the ContractID as text, as written by FillObject; ObjectOpenAction passes it to
        /// the form.
        /// </summary>
        public override string Key { get; set; }
        public override string Description
        {
            get
            {
                // Parts are joined by single spaces, so an empty CardName or Descript leaves
                // doubled spaces; Remarks already holds both remark columns.
                return StartDate.ToShortDateString() + " " + CardName + " " + Descript + " " + Remarks;
            }
            // Assignments are ignored because the getter always rebuilds the text from the other
            // properties.
            set
            {
                // No need to set this value
            }
        }
        public override DateTime UpdateDate { get; set; }
        public string CardCode { get; set; }
        public string CardName { get; set; }
        public string Remarks { get; set; }
        public DateTime StartDate { get; set; }
        public string Descript { get; set; }

        #endregion

        #region Get results

        public override List<SearchObject> GetObjects(GarsaTia.Logic.AutoCompleteObjects.AutoCompleteObject auObject)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                string where = "";
                // Each supported entry type selects one filter column and binds its own value to
                // @prm; any other type returns an empty list before any SQL runs.
                if (auObject is AutoCompleteObjects.BP)
                {
                    where = "WHERE T0.CstmrCode = @prm" + (OnlyMyDocuments ? " AND T0.Owner=" + B1Connector.GetB1Connector().UserId.ToString() : "");
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is AutoCompleteObjects.BPContact)
                {
                    where = "WHERE T0.CntctCode = @prm" + (OnlyMyDocuments ? " AND T0.Owner=" + B1Connector.GetB1Connector().UserId.ToString() : "");
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is AutoCompleteObjects.Employee)
                {
                    // Employees are matched on their UserId rather than Key, because Owner stores
                    // a user id.
                    AutoCompleteObjects.Employee e = (AutoCompleteObjects.Employee)auObject;
                    where = "WHERE T0.Owner = @prm" + (OnlyMyDocuments ? " AND T0.Owner = " + B1Connector.GetB1Connector().UserId.ToString() : "");
                    cmd.Parameters.AddWithValue("@prm", e.UserId);
                }
                else if (auObject is B1User)
                {
                    where = "WHERE T0.Owner = @prm" + (OnlyMyDocuments ? " AND T0.Owner = " + B1Connector.GetB1Connector().UserId.ToString() : "");
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else
                {
                    return new List<SearchObject>();
                }
                // FillObject reads these by index: 0 ContractID as int, 2 CardName, 3 and 4/5
                // description and remarks as strings, and 7 StartDate. Columns 1 and 6 are
                // selected but not mapped.
                cmd.CommandText = @"SELECT DISTINCT T0.ContractID, T0.CstmrCode, ISNULL(T2.CardName,''), CAST(ISNULL(T0.Descriptio,'') AS nvarchar(2048)) AS Descriptio, CAST(ISNULL(T0.Remarks1,'') AS nvarchar(2048)) AS Remarks1, CAST(ISNULL(T0.Remarks2,'') AS nvarchar(2048)) AS Remarks2, T0.Status, T0.StartDate
                                    FROM OCTR T0
                                    LEFT OUTER JOIN OCPR T1 ON T0.CstmrCode=T1.CardCode AND T0.CntctCode=T1.CntctCode
                                    LEFT OUTER JOIN OCRD T2 ON T0.CstmrCode COLLATE DATABASE_DEFAULT = T2.CardCode COLLATE DATABASE_DEFAULT -- Enables to search after the new CardName, not the old saved one\\r\\n    
                                    " + where + @"
                                    ORDER BY T0.ContractID DESC";
                return this.FillObject(cmd);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
                return new List<SearchObject>();
            }
        }

        public override List<SearchObject> GetObjects(string txt)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                // With header chain H, line chain L and IncludeDocumentLines set, the clause reads
                // "WHERE ( H OR L )". OR is inserted only when both parts are present, OCPR is
                // joined only when H references it, and DISTINCT folds the extra rows the CTR1
                // join yields per contract.
                cmd.CommandText = @"SELECT DISTINCT OCTR.ContractID, OCTR.CstmrCode, ISNULL(OCRD.CardName,'') AS CardName, CAST(ISNULL(OCTR.Descriptio,'') AS nvarchar(2048)) AS Descriptio, CAST(ISNULL(OCTR.Remarks1,'') AS nvarchar(2048)) AS Remarks1, CAST(ISNULL(OCTR.Remarks2,'') AS nvarchar(2048)) AS Remarks2, OCTR.Status, OCTR.StartDate
                                FROM OCTR
                                LEFT OUTER JOIN OCRD ON OCTR.CstmrCode COLLATE DATABASE_DEFAULT = OCRD.CardCode COLLATE DATABASE_DEFAULT " + (queryWhere.Contains("OCPR") ? " LEFT JOIN OCPR ON OCTR.CntctCode = OCPR.CntctCode " : "") + (IncludeDocumentLines ? " LEFT JOIN CTR1 ON OCTR.ContractID = CTR1.ContractID " : "") + " WHERE ( " + queryWhere + ((queryWhere != "") && IncludeDocumentLines && (queryWhereInLine != "") ? " OR " : "") + (IncludeDocumentLines ? queryWhereInLine : "") + " )" + (OnlyMyDocuments ? " AND Owner=" + B1Connector.GetB1Connector().UserId.ToString() : "") + @" 
                                ORDER BY ContractID DESC";
                if (cmd.CommandText.Contains(""))
                {
                    // When both chains are empty the clause collapses to "(  )" with two spaces;
                    // it is replaced so the WHERE still parses and matches only rows with a null
                    // ContractID.
                    cmd.CommandText = cmd.CommandText.Replace("(  )", " OCTR.ContractID IS NULL ");
                }
                // The same parameter serves every LIKE in both chains, so one search text is
                // tested against all configured fields.
                cmd.Parameters.AddWithValue("@prm", txt);
                return this.FillObject(cmd);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
                return new List<SearchObject>();
            }
        }

        /// <summary>
        /// No history is kept for service contracts, so both overloads return an empty list without
        /// querying.
        /// </summary>
        public override List<SearchObject> GetHistory(int maxResult)
        {
            List<SearchObject> result = new List<SearchObject>();
            return result;
        }
        public override List<SearchObject> GetHistory(DateTime fromDate)
        {
            List<SearchObject> result = new List<SearchObject>();
            return result;
        }

        public override void GenerateField2SearchQuery()
        {
            try
            {
                string queryString = @"SELECT U_Table, U_Field 
                            FROM [@COR_SEARCH_USERFS]
                            WHERE U_Category='CTR' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";
                // Both chains are reset so a repeated call does not extend the previous result.
                queryWhere = null;
                queryWhereInLine = null;
                using (SqlDataReader r = B1Connector.GetB1Connector().ExecuteQuery(queryString))
                {
                    while (r.Read())
                    {
                        // Rows are routed by table name: CTR1 goes to the line chain, the other
                        // three known tables to the header chain, and unknown tables are dropped.
                        switch (r.GetString(0))
                        {
                            case ("OCTR"):
                                queryWhere += r.GetString(0) + "." + r.GetString(1) + " LIKE @prm OR ";
                                break;
                            case ("CTR1"):
                                queryWhereInLine += r.GetString(0) + "." + r.GetString(1) + " LIKE @prm OR ";
                                break;
                            case ("OCRD"):
                                queryWhere += r.GetString(0) + "." + r.GetString(1) + " LIKE @prm OR ";
                                break;
                            case ("OCPR"):
                                queryWhere += r.GetString(0) + "." + r.GetString(1) + " LIKE @prm OR ";
                                break;
                            default:
                                break;

                        }
                    }
                }
                // Each non-empty chain loses its trailing "OR "; a chain with no rows becomes "".
                queryWhere = queryWhere == null ? "" : queryWhere.Remove(queryWhere.Length - 3, 3);
                queryWhereInLine = queryWhereInLine == null ? "" : queryWhereInLine.Remove(queryWhereInLine.Length - 3, 3);
            }
            catch (Exception ex)
            {
                queryWhere = "";
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        protected List<SearchObject> FillObject(SqlCommand cmd)
        {
            List<SearchObject> result = new List<SearchObject>();
            // Permission is refreshed before every query; if search is off or not allowed, an
            // empty list is returned without executing.
            this.SetSearchAllowed("404");
            if (!this.SearchActivated || !this.SearchAllowed)
            {
                return result;
            }
            using (SqlDataReader dr = B1Connector.GetB1Connector().ExecuteQuery(cmd))
            {
                while (dr.Read())
                {
                    try
                    {
                        // A row whose StartDate is null throws in GetDateTime, gets logged, and is
                        // skipped. UpdateDate and CardCode are left at their defaults.
                        result.Add(new ServiceContract
                        {
                            Key = dr.GetInt32(0).ToString(),
                            Descript = dr.GetString(3),
                            CardName = dr.GetString(2),
                            Remarks = dr.GetString(4) + " " + dr.GetString(5),
                            StartDate = dr.GetDateTime(7)

                        });

                    }
                    catch (Exception ex)
                    {
                        Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
                    }
                }
            }
            return result;
        }
        #endregion

        #region Command Marker Methods

        public override void ObjectOpenAction()
        {
            try
            {
                // Opens the form registered under this fixed key for the ContractID held in Key;
                // errors are logged only.
                Form.OpenFormByKey("190", this.Key);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        #endregion

        #region Context Menu


        public override List<MenuItem> CreateOwnContextMenu()
        {
            try
            {
                // Create List for own menu items
                List<MenuItem> miList = new List<MenuItem>();

                // Open ServiceContract
                MenuItem miOpenItem = new MenuItem();
                miOpenItem.Header = LanguageManager.T(Global.AddOn, "Open Service Contract");
                miOpenItem.Click += this.miOpenServiceContract_Click;
                miList.Add(miOpenItem);
                // The single own entry is handed to RegisterExternalMenuEvents before the list is
                // returned.
                RegisterExternalMenuEvents(miList);
                return miList;
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
                return new List<MenuItem>();
            }
        }

        /// <summary>
        /// Click event handler for the Open Service Contract context menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miOpenServiceContract_Click(object sender, RoutedEventArgs e)
        {
            this.ObjectOpenAction();
        }
        #endregion

        public override RemoteAPI.CATEGORY Category
        {
            get { return RemoteAPI.CATEGORY.ServiceContract; }
        }
    }
}
