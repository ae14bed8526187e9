/*
 * Finds blanket agreements in the OOAT header table, joined to its OAT1 lines, and turns each
 * result row into a BlanketAgreement search result. GetObjects filters either by a business
 * partner or item key from an autocomplete selection, or for free text by the field list that
 * GenerateField2SearchQuery stores in queryWhere. Both build a parameterized SqlCommand and hand
 * it to FillObject, which checks search permission, runs the query and maps the rows.
 * IncludeClosed and IncludeCanceled decide whether the status and cancelled filters are added.
 * ObjectOpenAction, also reached from the context menu, opens the agreement in the client by its
 * Number.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using Language = SwissAddonFramework.Language;

namespace GarsaTia.Logic.SearchObjects
{
    /// <summary>
    /// Each instance is one result row; the same class also runs the searches that create those
    /// instances.
    /// </summary>
    class BlanketAgreement : SearchObject
    {
        #region Properties

        private string AbsID { get; set; }
        private string Number { get; set; }
        private string BpCode { get; set; }
        private string BpName { get; set; }
        private string BpType { get; set; }
        private string Descript { get; set; }
        private string Status { get; set; }
        private string Remarks { get; set; }
        private DateTime UpdtDate { get; set; }
        private string Cancelled { get; set; }

        #endregion

        #region Overrides

        public override string Key
        {
            get
            {
                return Number;
            }
            set
            {
                Number = value;
            }
        }

        /// <summary>
        /// Joins the agreement description, the partner code and name, and the remarks only when
        /// there are any. For example, Descript "Frame", BpCode "C1", BpName "N" and empty remarks
        /// give "Frame, C1 N"; the setter writes only Descript.
        /// </summary>
        public override string Description
        {
            get
            {
                return Descript + ", " + BpCode + " " + BpName + (string.IsNullOrEmpty(Remarks) ? "" : ", " + Remarks);
            }
            set
            {
                Descript = value;
            }
        }

        public override DateTime UpdateDate
        {
            get
            {
                return UpdtDate;
            }
            set
            {
                UpdtDate = value;
            }
        }

        /// <summary>
        /// Holds the OR-joined LIKE conditions for free-text search. It is set only by
        /// GenerateField2SearchQuery, so that call must come before GetObjects(string).
        /// </summary>
        private string queryWhere;
        #endregion

        public override List<SearchObject> GetObjects(AutoCompleteObjects.AutoCompleteObject auObject)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                string query;
                if (auObject is AutoCompleteObjects.BP)
                {
                    query = "WHERE T0.BpCode LIKE @prm " + (IncludeClosed ? "" : " AND T0.Status<>'T'") + (IncludeCanceled ? "" : " AND T0.Cancelled<>'Y'");
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is AutoCompleteObjects.ItemMasterData)
                {
                    query = "WHERE T1.ItemCode LIKE @prm " + (IncludeClosed ? "" : " AND T0.Status<>'T'") + (IncludeCanceled ? "" : " AND T0.Cancelled<>'Y'");
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else
                {
                    return new List<SearchObject>();
                }

                // DISTINCT collapses the repeats the line join produces when several OAT1 rows
                // match one agreement. UpdtDate falls back to CreateDate, so column 8 is a date
                // whenever either is set.
                cmd.CommandText = @"SELECT DISTINCT T0.AbsID, T0.Number, T0.BpCode, T0.BpName, T0.BpType, T0.Descript, T0.[Status], CAST(ISNULL(Remarks,'') AS nvarchar(max)) AS Remarks, ISNULL(T0.UpdtDate, T0.CreateDate) AS UpdtDate, T0.Cancelled
                                    FROM OOAT T0
                                    LEFT JOIN OAT1 T1 ON T0.AbsID = T1.AgrNo " + query + " ORDER BY T0.AbsID";
                return FillObject(cmd);
            }
            catch (Exception e)
            {
                Debug.WriteMessage(e);
                return new List<SearchObject>();
            }
        }

        public override List<SearchObject> GetObjects(string txt)
        {
            try
            {


                SqlCommand cmd = new SqlCommand();

                // The AND glue depends on both flags. With both false this gives "Status<>'T' AND
                // Cancelled<>'Y' AND (fields)". With only IncludeCanceled true it gives
                // "Status<>'T' AND (fields)". With both true it gives just "(fields)". An empty
                // field list becomes "AbsID IS NULL", which rows with an AbsID never meet.
                cmd.CommandText = @"SELECT DISTINCT OOAT.AbsID, OOAT.Number, OOAT.BpCode, OOAT.BpName, OOAT.BpType, OOAT.Descript, OOAT.[Status], CAST(ISNULL(Remarks,'') AS nvarchar(max)) AS Remarks, ISNULL(OOAT.UpdtDate, OOAT.CreateDate) AS UpdtDate, OOAT.Cancelled
                                    FROM OOAT
                                    LEFT JOIN OAT1 ON OOAT.AbsID = OAT1.AgrNo
                                    WHERE " + (IncludeClosed ? "" : " OOAT.Status<>'T'") + (!IncludeClosed && !IncludeCanceled ? " AND " : "") + (IncludeCanceled ? "" : " OOAT.Cancelled<>'Y'") + (!IncludeClosed || !IncludeCanceled ? " AND " : "") + (queryWhere == "" ? "OOAT.AbsID IS NULL" : "(" + queryWhere + ")") + " ORDER BY OOAT.AbsID";

                cmd.Parameters.AddWithValue("@prm", txt);

                return FillObject(cmd);
            }
            catch (Exception e)
            {
                Debug.WriteMessage(e);
                return new List<SearchObject>();
            }
        }

        /// <summary>
        /// Both overloads return a new empty list whatever the argument.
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
        /// Reads the active, non-deleted user-defined search fields for category 'OAT' and turns
        /// each table and field pair into a LIKE condition.
        /// </summary>
        public override void GenerateField2SearchQuery()
        {

            try
            {
                var query = @"SELECT U_Table, U_Field 
                                FROM [@COR_SEARCH_USERFS]
                                WHERE U_Category='OAT' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";


                // Starting from null lets the first += work, because null concatenated with a
                // string is that string; it also shows whether any row was read.
                queryWhere = null;
                using (SqlDataReader oRS = B1Connector.GetB1Connector().ExecuteQuery(query))
                {
                    while (oRS.Read())
                    {
                        queryWhere += oRS.GetString(0) + "." + oRS.GetString(1) + " LIKE @prm OR ";
                    }
                }

                // Removes the final "OR " but keeps the space before it. For example, rows (OOAT,
                // Descript) and (OAT1, ItemCode) give "OOAT.Descript LIKE @prm OR OAT1.ItemCode
                // LIKE @prm ". No rows leave null, which becomes "".
                queryWhere = queryWhere == null ? "" : queryWhere.Remove(queryWhere.Length - 3, 3);
            }
            catch (Exception e)
            {
                queryWhere = "";
                Debug.WriteMessage(e);
            }
        }

        public override RemoteAPI.CATEGORY Category
        {
            get { return RemoteAPI.CATEGORY.BlanketAgreement; }
        }



        /// <summary>
        /// Runs the command only when search is activated and allowed for permission key "543";
        /// otherwise it returns an empty list without touching the database.
        /// </summary>
        protected virtual List<SearchObject> FillObject(SqlCommand cmd)
        {
            List<SearchObject> oList = new List<SearchObject>();

            //Check permission
            SetSearchAllowed("543");
            if (!SearchActivated || !SearchAllowed)
                return oList;

            using (SqlDataReader oRS = B1Connector.GetB1Connector().ExecuteQuery(cmd))
            {
                while (oRS.Read())
                {
                    try
                    {
                        // A row that cannot be read, such as a NULL in a column read with
                        // GetString, throws; that row is logged and skipped while the rest are
                        // kept.
                        oList.Add(new BlanketAgreement
                        {
                            AbsID = oRS[0].ToString(),
                            Number = oRS[1].ToString(),
                            BpCode = oRS.GetString(2),
                            BpName = oRS.GetString(3),
                            BpType = oRS.GetString(4),
                            Descript = oRS.GetString(5),
                            Status = oRS.GetString(6),
                            Remarks = oRS.GetString(7),
                            UpdateDate = oRS.GetDateTime(8),
                            Cancelled = oRS.GetString(9)
                        });
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteMessage(ex);
                    }
                }

                return oList;
            }
        }

        /// <summary>
        /// Returns one translated menu item whose click runs ObjectOpenAction, with any exception
        /// logged.
        /// </summary>
        public override System.Collections.Generic.List<System.Windows.Controls.MenuItem> CreateOwnContextMenu()
        {
            System.Windows.Controls.MenuItem oMenu = new System.Windows.Controls.MenuItem();
            oMenu.Header = Language.LanguageManager.T(Global.AddOn, "Open Blanket Agreement");
            oMenu.Click += miOpenBlanketAgreement_Click;

            return new System.Collections.Generic.List<System.Windows.Controls.MenuItem> { oMenu };
        }

        private void miOpenBlanketAgreement_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                ObjectOpenAction();
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex);
            }
        }

        public override void ObjectOpenAction()
        {
            try
            {
                // A BpType of "S" opens the form through menu "39722"; every other type uses
                // "2705".
                if (BpType == "S")
                    MenuItem.GetFromUID("39722").Activate();
                else
                    MenuItem.GetFromUID("2705").Activate();

                // The menu must be activated first so that the form it opened is the active form
                // found here. The agreement Number is then entered in field "1250000004", and
                // button "1250000001" is clicked on that form.
                SwissAddonFramework.UI.Components.Form activeForm = SwissAddonFramework.UI.Components.Form.GetFormFromUID(B1Connector.GetB1Connector().Application.Forms.ActiveForm.UniqueID);

                TextEdit.GetFromUID(activeForm, "1250000004").Value = Number;

                Button controlButt = Button.GetFromUID(activeForm, "1250000001");
                controlButt.Click();
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex);
            }
        }
    }
}
