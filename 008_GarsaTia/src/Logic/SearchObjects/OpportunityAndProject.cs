/*
 * Two search categories are implemented here: opportunities read from OOPR and projects read from
 * [@SWA_CT_PRJ], each turned into a list of SearchObject results. Each class finds matches in two
 * ways: by a chosen autocomplete object (business partner, contact, employee or B1 user), or by
 * free text matched with LIKE against table/field pairs configured in [@COR_SEARCH_USERFS].
 * GenerateField2SearchQuery builds that text condition into the private queryWhere field, so it
 * has to run before GetObjects(string) is called. Every query ends in the class's own FillObject,
 * which turns reader rows into objects by column position. The context-menu methods then let the
 * user open a result, or start a new opportunity or project from a business partner found in
 * another category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Windows.Controls;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;
using static GarsaTia.RemoteAPI;
using SwissAddonFramework;
using System.Windows;
using SwissAddonFramework.UI.Components;
using MenuItem = System.Windows.Controls.MenuItem;

namespace GarsaTia.Logic.SearchObjects
{
    partial class Opportunity : SearchObject
    {
        #region Members
            /// <summary>
            /// OR-joined LIKE condition built by GenerateField2SearchQuery and placed into the
            /// free-text query; it is an empty string when no usable fields are configured or the
            /// build failed.
            /// </summary>
            private string queryWhere;
        #endregion // Members

        #region Properties
            public override string Key { get; set; }
            public override string Description { get; set; }
            public override DateTime UpdateDate { get; set; }
            /// <summary>
            /// Raw OOPR.Status value from column 2; the queries treat 'O' as open.
            /// </summary>
            public string Status { get; set; }
            public string Memo { get; set; }
            public DateTime OpenDate { get; set; }
            public DateTime ClosedDate { get; set; }
            /// <summary>
            /// Used by miOpenBP_Click as the key of the business partner form it opens.
            /// </summary>
            public string CardCode { get; set; }
            public string CardName { get; set; }
            /// <summary>
            /// Read from the decimal column 8 and cast to double.
            /// </summary>
            public double MaxSumLoc { get; set; }
            /// <summary>
            /// Filled from the single OADM.MainCurncy value that both queries add as column 9, so
            /// it is the same for every row and is not a per-opportunity currency.
            /// </summary>
            public string DocCur { get; set; }
        #endregion // Properties

        #region Methods
            public override List<SearchObject> GetObjects(AutoCompleteObjects.AutoCompleteObject auObject)
            {
                try
                {
                    SqlCommand cmd = new SqlCommand();
                    // The logged-in user's id; it is concatenated into the SQL only when
                    // OnlyMyDocuments is set, and it compares against OHEM.userId through the LEFT
                    // JOIN on the opportunity owner.
                    int CurrentUserId = SwissAddonFramework.B1Connector.GetB1Connector().UserId;
                    string strWhere = "";

                    if (auObject is AutoCompleteObjects.BP)
                    {
                        // Each branch adds the open-only filter (Status='O') unless IncludeClosed
                        // is set, and the owner filter when OnlyMyDocuments is set.
                        strWhere = "WHERE OCRD.CardCode = @prm" + (IncludeClosed ? "" : " AND OOPR.Status='O'") + (OnlyMyDocuments ? " AND OHEM.userId = " + CurrentUserId : "");
                        cmd.Parameters.AddWithValue("@prm", auObject.Key);
                    }
                    else if(auObject is AutoCompleteObjects.BPContact)
                    {
                        strWhere = "WHERE OOPR.CprCode = @prm" + (IncludeClosed ? "" : " AND OOPR.Status='O'") + (OnlyMyDocuments ? " AND OHEM.userId = " + CurrentUserId : "");
                        cmd.Parameters.AddWithValue("@prm", auObject.Key);
                    }
                    else if (auObject is AutoCompleteObjects.Employee)
                    {
                        strWhere = "WHERE OOPR.Owner = @prm" + (IncludeClosed ? "" : " AND OOPR.Status='O'") + (OnlyMyDocuments ? " AND OHEM.userId = " + CurrentUserId : "");
                        cmd.Parameters.AddWithValue("@prm", auObject.Key);
                    }
                    else if (auObject is AutoCompleteObjects.B1User)
                    {
                        // A B1 user matches as the opportunity owner through its EmpId (@prm), or
                        // as the sales employee's UserSign through its Key (@prm2). The
                        // OnlyMyDocuments filter is not added in this branch.
                        strWhere = "WHERE (OOPR.Owner = @prm OR OSLP.UserSign = @prm2)" + (IncludeClosed ? "" : " AND OOPR.Status='O'");
                        AutoCompleteObjects.B1User temp = (AutoCompleteObjects.B1User)auObject;
                        cmd.Parameters.AddWithValue("@prm", temp.EmpId);
                        cmd.Parameters.AddWithValue("@prm2", auObject.Key);
                    }
                    else
                    {
                        return new List<SearchObject>();
                    }

                    // Column order is fixed because FillObject reads by ordinal: 0 id, 1 name, 2
                    // status, 3 open date, 4 close date, 5 memo, 6 card code, 7 card name, 8
                    // amount, 9 main currency. Null names and memos become '' and null dates
                    // become GETDATE(), so FillObject can read them without DBNull checks.
                    cmd.CommandText =
                    @"SELECT DISTINCT OOPR.OpprId, ISNULL(OOPR.Name,''), OOPR.Status, ISNULL(OOPR.OpenDate,GETDATE()), ISNULL(OOPR.CloseDate,GETDATE()), ISNULL(CAST(OOPR.Memo AS nvarchar(2048)),''), OOPR.CardCode, ISNULL(OCRD.CardName,''), MaxSumLoc, (SELECT MainCurncy from OADM) AS 'MainCurncy' 
                                FROM OOPR
                                INNER JOIN OCRD ON OCRD.CardCode = OOPR.CardCode -- Enables to search after the new CardName, not the old saved one
                                LEFT JOIN OHEM ON OOPR.Owner = OHEM.empID
                                LEFT JOIN OSLP ON OOPR.SlpCode = OSLP.SlpCode
                                " + strWhere + @"
                                ORDER BY OpprId DESC";
                    return FillObject(cmd);
                }
                catch (Exception e)
                {
                    Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                    return new List<SearchObject>();
                }
            }
            public override List<SearchObject> GetObjects(string txt)
            {
                try
                {
                    SqlCommand cmd = new SqlCommand();
                    int CurrentUserId = SwissAddonFramework.B1Connector.GetB1Connector().UserId;

                    cmd.CommandText =
                    @"SELECT DISTINCT OOPR.OpprId, ISNULL(OOPR.Name,''), OOPR.Status, ISNULL(OOPR.OpenDate,GETDATE()), ISNULL(OOPR.CloseDate,GETDATE()), ISNULL(CAST(OOPR.Memo AS nvarchar(2048)),''), OOPR.CardCode, ISNULL(OCRD.CardName,''), MaxSumLoc, (SELECT MainCurncy from OADM) AS 'MainCurncy' 
                                FROM OOPR
                                LEFT JOIN OCPR ON OOPR.CprCode = OCPR.CntctCode
                                INNER JOIN OCRD ON OCRD.CardCode = OOPR.CardCode -- Enables to search after the new CardName, not the old saved one
                                LEFT JOIN OHEM ON OOPR.Owner = OHEM.empID
                                WHERE ( " + ((queryWhere == "") ? "OOPR.OpprId IS NULL" : queryWhere) + @" )" + (IncludeClosed ? "" : " AND OOPR.Status='O'") + (OnlyMyDocuments ? " AND OHEM.userId = " + CurrentUserId : "") + @"
                                ORDER BY OpprId DESC";
                    cmd.Parameters.AddWithValue("@prm", txt);
                    return FillObject(cmd);
                }
                catch (Exception e)
                {
                    Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                    return new List<SearchObject>();
                }
            }
            /// <summary>
            /// Opportunities keep no history here; both GetHistory overloads return an empty list.
            /// </summary>
            public override List<SearchObject> GetHistory(int maxResult)
            {
                return new List<SearchObject>();
            }
            public override List<SearchObject> GetHistory(DateTime fromDate)
            {
                return new List<SearchObject>();
            }
            public override void GenerateField2SearchQuery()
            {
                try
                {
                    string strSQL = @"SELECT U_Table, U_Field 
                            FROM [@COR_SEARCH_USERFS]
                            WHERE U_Category='OP' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

                    // Reset to null, not "", so that the null check after the loop can tell that
                    // no rows were read.
                    queryWhere = null;
                    using (SqlDataReader reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(strSQL))
                    {

                        while (reader.Read())
                        {
                            queryWhere += reader.GetString(0) + "." + reader.GetString(1) + " LIKE @prm OR ";
                        }
                    }

                    // Remove(Length - 3, 3) drops the trailing "OR " and keeps the space before
                    // it. For example, "OOPR.Name LIKE @prm OR " becomes "OOPR.Name LIKE @prm ".
                    // With no rows the result is "", which GetObjects(string) replaces with its
                    // placeholder condition.
                    queryWhere = (queryWhere == null) ? "" : queryWhere.Remove(queryWhere.Length - 3, 3); //remove the last OR

                }
                catch (Exception e)
                {
                    // If reading the configuration fails, an empty condition is left, so free-text
                    // search falls back to the placeholder clause.
                    queryWhere = "";
                    Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                }
            }
        #endregion // Methods

        #region Core Methods
            /// <summary>
            /// Runs the prepared command and maps each row to an Opportunity by ordinal. A row that
            /// throws while being read is logged and skipped, so the list can hold fewer rows than
            /// the query returned.
            /// </summary>
            protected List<SearchObject> FillObject(SqlCommand cmd)
            {
                List<SearchObject> SOList = new List<SearchObject>();

                // Updates SearchAllowed for the "255" object before it is checked. If searching is
                // deactivated or not allowed, an empty list comes back and the command is never
                // run.
                SetSearchAllowed("255"); // Opportunity

                if (!SearchActivated || !SearchAllowed)
                {
                    return SOList;
                }

                using (SqlDataReader reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(cmd))
                {
                    while (reader.Read())
                    {
                        try
                        {

                            SOList.Add(new Opportunity
                            {
                                Key = reader.GetInt32(0).ToString(),
                                Description = reader.GetString(1),
                                Status = reader.GetString(2),
                                Memo = reader.GetString(5),
                                OpenDate = reader.GetDateTime(3),
                                ClosedDate = reader.GetDateTime(4),
                                CardCode = reader.GetString(6),
                                CardName = reader.GetString(7),
                                MaxSumLoc = (double) reader.GetDecimal(8),
                                DocCur = reader.GetString(9)
                            });
                        }
                        catch (Exception e)
                        {
                            Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                        }

                    }
                }
                return SOList;
            }
            /// <summary>
            /// Opens form "97" with this opportunity's Key; errors are logged, not rethrown.
            /// </summary>
            public override void ObjectOpenAction()
            {
                try
                {
                    SwissAddonFramework.UI.Components.Form.OpenFormByKey("97", Key);
                }
                catch (Exception e)
                {
                    Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                }
            }
            /// <summary>
            /// Builds the menu for an opportunity result: open the opportunity, and open its
            /// business partner. RegisterExternalMenuEvents then receives the list before it is
            /// returned. On error an empty menu is returned.
            /// </summary>
            public override List<MenuItem> CreateOwnContextMenu()
            {
                try
                {
                    List<MenuItem> list = new List<MenuItem>();

                    MenuItem miOpenOpp = new MenuItem();
                    miOpenOpp.Header = LanguageManager.T(Global.AddOn, "Open Opportunity");
                    miOpenOpp.Click += new System.Windows.RoutedEventHandler(this.miOpenOpp_Click);
                    list.Add(miOpenOpp);

                    MenuItem miOpenBP = new MenuItem();
                    miOpenBP.Header = LanguageManager.T(Global.AddOn, "Open Business Partner");
                    miOpenBP.Click += new System.Windows.RoutedEventHandler(this.miOpenBP_Click);
                    list.Add(miOpenBP);

                    RegisterExternalMenuEvents(list);

                    return list;
                }
                catch (Exception e)
                {
                    Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                    return new List<MenuItem>();
                }
            }
            /// <summary>
            /// Offers "Create Opportunity" on a business partner or contact result unless its
            /// CardType is "S". The source object goes into the item's Tag so the click handler can
            /// read it. Any other object type gets no items.
            /// </summary>
            public override List<MenuItem> CreateExternalContextMenu(SearchObject externalObject)
            {
                try
                {
                    if (externalObject is BP)
                    {
                        BP bp = (BP)externalObject;
                        if (bp.CardType == "S")
                        {
                            return new List<MenuItem>();
                        }

                        MenuItem miOppText = new MenuItem();
                        miOppText.Header = LanguageManager.T(Global.AddOn, "Create Opportunity");
                        miOppText.Tag = externalObject;
                        miOppText.Click += new System.Windows.RoutedEventHandler(this.miCreateOpportunity_Click);
                        return new List<MenuItem>() { miOppText };
                    }
                    else if (externalObject is BPContact)
                    {
                        BPContact bpc = (BPContact)externalObject;
                        if (bpc.CardType == "S")
                        {
                            return new List<MenuItem>();
                        }

                        MenuItem miOppText = new MenuItem();
                        miOppText.Header = LanguageManager.T(Global.AddOn, "Create Opportunity");
                        miOppText.Tag = externalObject;
                        miOppText.Click += new System.Windows.RoutedEventHandler(this.miCreateOpportunity_Click);
                        return new List<MenuItem>() { miOppText };
                    }
                    else
                    {
                        return new List<MenuItem>();
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                    return new List<MenuItem>();
                }
            }

            #region Event-Handler
                private void miOpenOpp_Click(System.Object sender, System.Windows.RoutedEventArgs e)
                {
                    ObjectOpenAction();
                }
                /// <summary>
                /// Opens form "2" keyed by this opportunity's CardCode.
                /// </summary>
                private void miOpenBP_Click(System.Object sender, System.Windows.RoutedEventArgs e)
                {
                    try
                    {
                        SwissAddonFramework.UI.Components.Form.OpenFormByKey("2", CardCode);
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                    }
                }
            #endregion // Event-Handler

        #endregion // Core Methods

        #region External Methods
            /// <summary>
            /// Fixed category under which these results are grouped.
            /// </summary>
            public override CATEGORY Category
            {
                get { return CATEGORY.Opportunity; }
            }
        #endregion // External Methods
    }

    class SWA_CT_Project : SearchObject
    {
        #region Members
            /// <summary>
            /// Free-text condition built by GenerateField2SearchQuery, with the same empty-string
            /// rule as the opportunity class.
            /// </summary>
            private string queryWhere;
        #endregion // Members

        #region Properties
            public string prjCode { get; set; }
            public string prjName { get; set; }
            public string CardCode { get; set; }
            public string CardName { get; set; }
            /// <summary>
            /// True only when the status column is non-null and exactly "CLOSED".
            /// </summary>
            public bool Closed { get; set; }
            public override DateTime UpdateDate { get; set; }
            #region Overrides
            public override string Key
            {
                get
                {
                    return prjCode;
                }
                set
                {
                    prjCode = value;
                }
            }
            public override string Description
            {
                get
                {
                    return prjName;
                }
                set
                {
                    prjName = value;
                }
            }
            #endregion // Overrides
        #endregion // Properties

        #region Methods
            public override List<SearchObject> GetObjects(AutoCompleteObjects.AutoCompleteObject auObject)
            {
                try
                {
                    SqlCommand cmd = new SqlCommand();
                    string strWhere = "";

                    if (auObject is AutoCompleteObjects.BP)
                    {
                        // "1=1 AND" keeps the clause as "condition AND key filter" whether or not
                        // closed projects are excluded. For example, with IncludeClosed false this
                        // gives WHERE [T0].U_Status !='CLOSED' AND T0.U_CardCode = @prm.
                        strWhere = "WHERE " + (IncludeClosed ? " 1=1 AND " : " [T0].U_Status !='CLOSED' AND ") + " T0.U_CardCode = @prm";
                        cmd.Parameters.AddWithValue("@prm", auObject.Key);
                    }
                    else if (auObject is AutoCompleteObjects.BPContact)
                    {
                        strWhere = "WHERE " + (IncludeClosed ? " 1=1 AND " : " [T0].U_Status !='CLOSED' AND ") + " T0.U_CntctCod = @prm";
                        cmd.Parameters.AddWithValue("@prm", auObject.Key);
                    }
                    else if (auObject is AutoCompleteObjects.Employee)
                    {
                        strWhere = "WHERE " + (IncludeClosed ? " 1=1 AND " : " [T0].U_Status !='CLOSED' AND ") + " T0.U_LeaderCode = @prm";
                        cmd.Parameters.AddWithValue("@prm", auObject.Key);
                    }
                    else if (auObject is AutoCompleteObjects.B1User)
                    {
                        // A B1 user is matched through the project leader: the leader code
                        // resolves to an employee in [@SWA_CT_RESS], and that employee's
                        // OHEM.userId must equal the user's Key. The joins are placed in strWhere
                        // so they come before the WHERE.
                        strWhere = @"LEFT JOIN [@SWA_CT_RESS] T1 ON T0.U_LeaderCode = T1.Code
                                    LEFT JOIN OHEM T2 ON T1.U_EmpID = T2.empID
                                    WHERE " + (IncludeClosed ? " 1=1 AND " : " [T0].U_Status !='CLOSED' AND ") + " T2.userId = @prm";
                        cmd.Parameters.AddWithValue("@prm", auObject.Key);
                    }
                    else
                    {
                        return new List<SearchObject>();
                    }

                    // FillObject reads only columns 0, 1, 3, 4, 7 and 10 of this list, so their
                    // positions must stay fixed.
                    cmd.CommandText =
                    @"SELECT T0.Code, T0.U_Name, ISNULL(T0.U_Description,''), T0.U_CardCode, T0.U_CardName, T0.U_CntctCod, T0.U_CntctName, 
			                                ISNULL(T0.U_Status,'') AS U_Status, ISNULL(T0.U_PlanStart,''), ISNULL(T0.U_PlanEnd,''), T0.U_ChangeDate
                                FROM [@SWA_CT_PRJ] T0 " + strWhere + @"
                                ORDER BY T0.Code DESC";
                    return FillObject(cmd);
                }
                catch (Exception e)
                {
                    Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                    return new List<SearchObject>();
                }
            }
            /// <summary>
            /// Free-text search over the configured project fields. When closed projects are
            /// excluded, the status test comes before the parenthesised LIKE group. When they are
            /// included, the clause starts directly with the group.
            /// </summary>
            public override List<SearchObject> GetObjects(string txt)
            {
                try
                {
                    SqlCommand cmd = new SqlCommand();

                    cmd.CommandText =
                    @"SELECT [@SWA_CT_PRJ].Code, [@SWA_CT_PRJ].U_Name, ISNULL([@SWA_CT_PRJ].U_Description,'') AS 'U_Description', [@SWA_CT_PRJ].U_CardCode, [@SWA_CT_PRJ].U_CardName, [@SWA_CT_PRJ].U_CntctCod, [@SWA_CT_PRJ].U_CntctName, 
                                        ISNULL([@SWA_CT_PRJ].U_Status,'') AS U_Status, ISNULL([@SWA_CT_PRJ].U_PlanStart,'') AS 'U_PlanStart', ISNULL([@SWA_CT_PRJ].U_PlanEnd,'') AS 'U_PlanEnd', [@SWA_CT_PRJ].U_ChangeDate
                                    FROM [@SWA_CT_PRJ] 
                                    WHERE " + (IncludeClosed ? "" : " [@SWA_CT_PRJ].U_Status !='CLOSED' AND ") + @" ( " + ((queryWhere == "") ? "[@SWA_CT_PRJ].Code IS NULL" : queryWhere) + @" )
                                    ORDER BY [@SWA_CT_PRJ].[Code] DESC";
                    cmd.Parameters.AddWithValue("@prm", txt);
                    return FillObject(cmd);
                }
                catch (Exception e)
                {
                    Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                    return new List<SearchObject>();
                }
            }
            public override List<SearchObject> GetHistory(int maxResult)
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText =
                @"SELECT TOP (@prm) T0.Code, T0.U_Name, ISNULL(T0.U_Description,'') AS 'U_Description', T0.U_CardCode, T0.U_CardName, T0.U_CntctCod, T0.U_CntctName, 
                                        ISNULL(T0.U_Status,'') AS U_Status, ISNULL(T0.U_PlanStart,'') AS 'U_PlanStart', ISNULL(T0.U_PlanEnd,'') AS 'U_PlanEnd', T0.U_ChangeDate
                                FROM [@SWA_CT_PRJ] T0
                                ORDER BY T0.U_ChangeDate DESC, T0.Code DESC";
                cmd.Parameters.AddWithValue("@prm", maxResult);
                return FillObject(cmd);
            }
            /// <summary>
            /// Returns projects whose change date is on or after fromDate, in the same order.
            /// Errors are caught inside FillObject, so this method has no handler of its own.
            /// </summary>
            public override List<SearchObject> GetHistory(DateTime fromDate)
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText =
                @"SELECT T0.Code, T0.U_Name, ISNULL(T0.U_Description,'') AS 'U_Description', T0.U_CardCode, T0.U_CardName, T0.U_CntctCod, T0.U_CntctName, 
                                        ISNULL(T0.U_Status,'') AS U_Status, ISNULL(T0.U_PlanStart,'') AS 'U_PlanStart', ISNULL(T0.U_PlanEnd,'') AS 'U_PlanEnd', T0.U_ChangeDate
                                FROM [@SWA_CT_PRJ] T0
                                WHERE T0.U_ChangeDate>=@prm
                                ORDER BY T0.U_ChangeDate DESC, T0.Code DESC";
                cmd.Parameters.AddWithValue("@prm", fromDate);
                return FillObject(cmd);
            }
            public override void GenerateField2SearchQuery()
            {
                try
                {
                    string strSQL = @"SELECT U_Table, U_Field 
                               FROM [@COR_SEARCH_USERFS]
                               WHERE U_Category='SWA_CT_PRJ' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

                    queryWhere = null;
                    using (SqlDataReader reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(strSQL))
                    {

                        while (reader.Read())
                        {
                            queryWhere += "[" + reader.GetString(0) + "]." + reader.GetString(1) + " LIKE @prm OR ";
                        }
                    }
                    // Drops the final "OR " in the same way; no configured rows leaves "".
                    queryWhere = (queryWhere == null) ? "" : queryWhere.Remove(queryWhere.Length - 3, 3); //remove the last OR
                }
                catch (Exception e)
                {
                    queryWhere = "";
                    Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                }
            }
        #endregion // Methods

        #region Core Methods
            /// <summary>
            /// Unlike the opportunity version, this does not check SearchActivated or
            /// SearchAllowed. A failure to run the query is logged and an empty list is returned; a
            /// failure on a single row skips only that row.
            /// </summary>
            protected List<SearchObject> FillObject(SqlCommand cmd)
            {
                List<SearchObject> SOList = new List<SearchObject>();

                try
                {
                    using (SqlDataReader reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(cmd))
                    {
                        while (reader.Read())
                        {
                            try
                            {

                                SOList.Add(new SWA_CT_Project
                                {
                                    Key = reader.GetString(0),
                                    prjName = reader.GetString(1),
                                    CardCode = reader.IsDBNull(3) ? "" : reader.GetString(3),
                                    CardName = reader.IsDBNull(4) ? "" : reader.GetString(4),
                                    UpdateDate = (reader.IsDBNull(10)) ? new DateTime() : reader.GetDateTime(10),
                                    Closed = ((!reader.IsDBNull(7)) && reader[7].ToString() == "CLOSED")
                                });
                            }
                            catch(Exception e)
                            {
                                Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                            }
                            
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteMessage("Exception in SWA_CT_Project: " + e, Debug.DebugLevel.ERROR);
                }
                return SOList;
            }

            #region Event-Handler
            private void miOpenProject_Click(System.Object sender, System.Windows.RoutedEventArgs e)
            {
                try
                {
                    Global.Open_CT_Project(prjCode);
                }
                catch (Exception ex)
                {
                    Debug.WriteMessage("An error occurred @ SWA_CT_Project.miOpenProject_Click " + ex, Debug.DebugLevel.ERROR);
                }
            }
            /// <summary>
            /// Expects the menu item's Tag to hold the BP that CreateExternalContextMenu attached.
            /// The new project is opened for that partner's CardCode.
            /// </summary>
            private void miCreateProject_Click(System.Object sender, System.Windows.RoutedEventArgs e)
            {
                try
                {
                    BP bp = (BP)((MenuItem)sender).Tag;
                    Global.OpenNew_CT_Project(bp.CardCode);
                }
                catch (Exception ex)
                {
                    Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                }
            }
            #endregion // Event-Handler
            /// <summary>
            /// Opens the project by prjCode, the same value as Key. Errors are logged with the
            /// method name.
            /// </summary>
            public override void ObjectOpenAction()
            {
                try
                {
                    Global.Open_CT_Project(prjCode);
                }
                catch (Exception ex)
                {
                    Debug.WriteMessage("An error occurred @ SWA_CT_Project.ObjectOpenAction " + ex, Debug.DebugLevel.ERROR);
                }
            }
            /// <summary>
            /// A single "Open Time Project" item, passed to RegisterExternalMenuEvents before it is
            /// returned.
            /// </summary>
            public override List<MenuItem> CreateOwnContextMenu()
            {
                try
                {
                    List<MenuItem> list = new List<MenuItem>();

                    MenuItem miOpenProject = new MenuItem();
                    miOpenProject.Header = LanguageManager.T(Global.AddOn, "Open Time Project");
                    miOpenProject.Click += new System.Windows.RoutedEventHandler(this.miOpenProject_Click);
                    list.Add(miOpenProject);

                    RegisterExternalMenuEvents(list);

                    return list;
                }
                catch (Exception e)
                {
                    Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                    return new List<MenuItem>();
                }
            }
            /// <summary>
            /// Only a business partner with CardType "C" gets "Create New Project"; contacts and
            /// other card types get an empty list.
            /// </summary>
            public override List<MenuItem> CreateExternalContextMenu(SearchObject externalObject)
            {
                try
                {
                    if (externalObject is BP && ((BP)externalObject).CardType == "C")
                    {
                        MenuItem miNewProject = new MenuItem();
                        miNewProject.Header = LanguageManager.T(Global.AddOn, "Create New Project");
                        miNewProject.Tag = externalObject;
                        miNewProject.Click += new System.Windows.RoutedEventHandler(this.miCreateProject_Click);
                        return new List<MenuItem>() { miNewProject };
                    }
                    else
                    {
                        return new List<MenuItem>();
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                    return new List<MenuItem>();
                }
            }
            #endregion // Core Methods

        #region External Methods
            /// <summary>
            /// Fixed category under which project results are grouped.
            /// </summary>
            public override CATEGORY Category
            {
                get { return CATEGORY.TimeProject; }
            }
        #endregion // External Methods
    }
}
