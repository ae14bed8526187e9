/*
 * Represents a service call as a search result and loads calls from OSCL, joined to OCRD for the
 * current partner name. Calls can be loaded by related partner, contact, employee or user, by free
 * text, or as history. Searches by object and by text follow IncludeClosed and OnlyMyDocuments,
 * but the history queries do not. GenerateField2SearchQuery builds the queryWhere filter that the
 * text search puts into its SQL, so it must run first. FillObject checks activation and permission
 * and maps each row into a new ServiceCall. Context menus open the call or its partner, show it on
 * a map, and let customer partners and their contacts start a new call.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Data.SqlClient;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using MenuItem = System.Windows.Controls.MenuItem;
using System.Windows.Controls;
using System.Globalization;
using GarsaTia.Logic.AutoCompleteObjects;

namespace GarsaTia.Logic.SearchObjects
{
    partial class ServiceCall : SearchObject
    {
        /// <summary>
        /// Holds the callID as text.
        /// </summary>
        public override string Key { get; set; }

        /// <summary>
        /// Shows the short create date, the partner name and the priority. The setter throws away
        /// any value, so Description always comes from these three properties.
        /// </summary>
        public override string Description { get { return (CreateDate.ToShortDateString() + " " + CardName + " Priority: " + Priority); } set { } }

        public override DateTime UpdateDate { get; set; }
        public int Status { get; set; }
        public string Subject { get; set; }
        public string Priority { get; set; }
        public DateTime CreateDate { get; set; }
        public string CardCode { get; set; }
        public string CardName { get; set; }

        /// <summary>
        /// Holds the OR-joined conditions from GenerateField2SearchQuery. It is checked for "OCPR"
        /// to decide whether the contact table is joined.
        /// </summary>
        private string queryWhere;

        public override List<SearchObject> GetObjects(AutoCompleteObject auObject)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                string where = "";

                if (auObject is AutoCompleteObjects.BP)
                {
                    int memberInt = B1Connector.GetB1Connector().UserId;
                    where = "WHERE customer = @prm" + (IncludeClosed ? "" : " AND Status!=-1 ") + (OnlyMyDocuments ? " AND assignee = " + memberInt : "");
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is AutoCompleteObjects.BPContact)
                {
                    int memberInt = B1Connector.GetB1Connector().UserId;
                    where = "WHERE contctCode = @prm" + (IncludeClosed ? "" : " AND Status!=-1 ") + (OnlyMyDocuments ? " AND assignee = " + memberInt : "");
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is AutoCompleteObjects.Employee)
                {
                    int memberInt = B1Connector.GetB1Connector().UserId;
                    where = "WHERE assignee = @prm" + (IncludeClosed ? "" : " AND Status!=-1 ") + (OnlyMyDocuments ? " AND assignee = " + memberInt : "");
                    AutoCompleteObjects.Employee empObject = ((AutoCompleteObjects.Employee)auObject);
                    cmd.Parameters.AddWithValue("@prm", empObject.UserId);
                }
                else if (auObject is B1User)
                {
                    int memberInt = B1Connector.GetB1Connector().UserId;
                    where = "WHERE assignee = @prm" + (IncludeClosed ? "" : " AND Status!=-1 ") + (OnlyMyDocuments ? " AND assignee = " + memberInt : "");
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else
                    return new List<SearchObject>();
                // Status is selected twice, in columns 2 and 7. FillObject reads only column 2.
                // The highest callID comes first.
                cmd.CommandText = @"SELECT DISTINCT callID, ISNULL(subject,''), OSCL.status, OSCL.priority, OSCL.createDate, ISNULL(customer,''), ISNULL(CardName,''), status, OSCL.updateDate
                                FROM OSCL
                                LEFT OUTER JOIN OCRD ON OSCL.customer = OCRD.CardCode -- Enables to search after the new CardName, not the old saved one
                                " + where + @"
                                ORDER BY callID DESC";

                return FillObject(cmd);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
                return new List<SearchObject>();
            }
        }

        /// <summary>
        /// When the configured fields do not reference OCPR, the OCPR join is left out. An empty
        /// queryWhere falls back to "callID IS NULL". The IncludeClosed and OnlyMyDocuments
        /// conditions are appended after the parenthesised filter.
        /// </summary>
        public override List<SearchObject> GetObjects(string txt)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                int memberInt = B1Connector.GetB1Connector().UserId;
                cmd.CommandText = @"SELECT DISTINCT callID, ISNULL(subject,''), OSCL.status, OSCL.priority, OSCL.createDate, ISNULL(customer,''), ISNULL(CardName,''), status, OSCL.updateDate
                                FROM OSCL " + (queryWhere.Contains("OCPR") ? " LEFT JOIN OCPR ON OSCL.contctCode = OCPR.CntctCode " : "") + @"LEFT OUTER JOIN OCRD ON OSCL.customer = OCRD.CardCode -- Enables to search after the new CardName, not the old saved one
                                WHERE ( " + (queryWhere == "" ? "callID IS NULL" : queryWhere) + " )" + (IncludeClosed ? "" : " AND Status!=-1 ") + (OnlyMyDocuments ? " AND assignee = " + memberInt : "") + @"
                                ORDER BY callID DESC";
                DateTime parsedDate;
                CultureInfo culture = B1Connector.GetB1Connector().DefaultSAPB1CultureInfo;
                // Removes '%' and tries the global short and long date patterns under the SAP
                // culture. If one matches, @prm becomes eight digits in yyyyMMdd form, which the
                // createDate condition compares against. The same value is also used for every
                // LIKE condition.
                if (DateTime.TryParseExact(txt.Replace("%", ""), new string[] { Global.ShortDatePattern, Global.LongDatePattern }, culture.DateTimeFormat, DateTimeStyles.AssumeLocal, out parsedDate))
                {
                    cmd.Parameters.AddWithValue("@prm", parsedDate.ToString("yyyyMMdd"));
                }
                else
                {
                    cmd.Parameters.AddWithValue("@prm", txt);
                }
                return FillObject(cmd);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
                return new List<SearchObject>();
            }
        }

        /// <summary>
        /// Reads the ASCL history table and keeps, for each callID, only the row with the highest
        /// LogInstanc. Of those rows, it returns the first maxResult, ordered by update date and
        /// then callID, both descending. The partner name comes from custmrName stored on the call,
        /// not from OCRD, and any exception goes to the caller.
        /// </summary>
        public override List<SearchObject> GetHistory(Int32 maxResult)
        {
            SqlCommand cmd = new SqlCommand();
            int memberInt = B1Connector.GetB1Connector().UserId;
            cmd.CommandText = @"SELECT TOP (@prm1) callID, ISNULL(subject,'') AS 'subject', status, priority, createDate, ISNULL(customer,'') AS 'customer', ISNULL(custmrName,'') AS 'CName', status, updateDate
                                FROM ASCL T0 
                                WHERE T0.LogInstanc = (SELECT MAX(LogInstanc) FROM ASCL T1 WHERE T0.callID=T1.callID) ORDER BY UpdateDate DESC, callID DESC";
            cmd.Parameters.AddWithValue("@prm1", maxResult);
            return FillObject(cmd);
        }

        /// <summary>
        /// Returns calls updated on or after fromDate, newest first. There is no company version
        /// check here, unlike the employee history query.
        /// </summary>
        public override List<SearchObject> GetHistory(DateTime fromDate)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = @"SELECT DISTINCT callID, ISNULL(subject,'') AS 'subject', status, priority, createDate, ISNULL(customer,'') AS 'customer', ISNULL(custmrName,'') AS 'CName', status, updateDate
                                FROM OSCL T0 
                                WHERE updateDate>=@prm ORDER BY updateDate DESC ";
            cmd.Parameters.AddWithValue("@prm", fromDate);
            return FillObject(cmd);
        }

        /// <summary>
        /// Builds queryWhere for category 'SC'. A createDate field is converted with style 112 to
        /// yyyymmdd text and compared with '=', so it matches only a complete parsed date. Every
        /// other field uses LIKE.
        /// </summary>
        public override void GenerateField2SearchQuery()
        {
            try
            {
                string query = @"SELECT U_Table, U_Field 
                            FROM [@COR_SEARCH_USERFS]
                            WHERE U_Category='SC' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

                queryWhere = null;

                using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(query))
                {
                    while (reader.Read())
                    {
                        if (reader.GetString(1) == "createDate")
                        {
                            queryWhere += " CONVERT(nvarchar(8), " + reader.GetString(0) + "." + reader.GetString(1) + ", 112) = @prm OR ";
                        }
                        else
                        {
                            queryWhere += reader.GetString(0) + "." + reader.GetString(1) + " LIKE @prm OR ";
                        }
                    }
                }
                // Removes the trailing "OR " and leaves one space. If no rows were read, the
                // filter becomes "".
                queryWhere = queryWhere == null ? "" : queryWhere.Remove(queryWhere.Length - 3, 3);
            }
            catch (Exception ex)
            {
                queryWhere = "";
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
            }
        }

        /// <summary>
        /// Returns an empty list without querying when SearchActivated or the permission from
        /// SetSearchAllowed("418") is false. A row that throws during mapping is logged and
        /// skipped.
        /// </summary>
        protected List<SearchObject> FillObject(SqlCommand cmd)
        {
            List<SearchObject> searchObjects = new List<SearchObject>();

            SetSearchAllowed("418");
            if (!SearchActivated || !SearchAllowed)
                return searchObjects;

            using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(cmd))
            {
                while (reader.Read())
                {
                    try
                    {
                        // The mapping follows the column order of the SELECTs in this class: 0
                        // callID, 1 subject, 2 status, 3 priority, 4 createDate, 5 customer, 6
                        // name, 8 updateDate. Status is read with GetInt16, and a NULL updateDate
                        // becomes the default DateTime.
                        searchObjects.Add(new ServiceCall
                        {
                            Key = reader.GetInt32(0).ToString(),
                            Subject = reader.GetString(1),
                            Description = Subject,
                            Status = reader.GetInt16(2),
                            Priority = reader.GetString(3),
                            CreateDate = reader.GetDateTime(4),
                            CardCode = reader.GetString(5),
                            CardName = reader.GetString(6),
                            UpdateDate = !reader.IsDBNull(8) ? reader.GetDateTime(8) : new DateTime()
                        });
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);   
                    }
                }
            }
            return searchObjects;
        }

        public override void ObjectOpenAction()
        {
            try
            {
                // Opens form "191" with this call's Key. Failures are logged only.
                Form.OpenFormByKey("191", Key);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
            }
        }

        /// <summary>
        /// Always adds the entries to open the call and to open its partner. The map entry appears
        /// only when Global.MapIsActive is set. Any exception returns an empty menu.
        /// </summary>
        public override List<MenuItem> CreateOwnContextMenu()
        {
            try
            {
                List<MenuItem> menu = new List<MenuItem>();

                MenuItem miOpenServiceCall = new MenuItem();
                miOpenServiceCall.Header = LanguageManager.T(Global.AddOn, "Open Service Call");
                miOpenServiceCall.Click += new System.Windows.RoutedEventHandler(this.miOpenServiceCall_Click);
                menu.Add(miOpenServiceCall);

                MenuItem miOpenBP = new MenuItem();
                miOpenBP.Header = LanguageManager.T(Global.AddOn, "Open Business Partner");
                miOpenBP.Click += new System.Windows.RoutedEventHandler(this.miOpenBP_Click);
                menu.Add(miOpenBP);

                if (Global.MapIsActive)
                {
                    MenuItem miShowSCOnMap = new MenuItem();
                    miShowSCOnMap.Header = LanguageManager.T(Global.AddOn, "Show on Map");
                    miShowSCOnMap.Click += new System.Windows.RoutedEventHandler(this.miShowSCOnMap_Click);
                    menu.Add(miShowSCOnMap);
                }

                RegisterExternalMenuEvents(menu);

                return menu;
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
                return new List<MenuItem>();
            }
        }

        void miOpenServiceCall_Click(object sender, RoutedEventArgs e)
        {
            ObjectOpenAction();
        }

        void miOpenBP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens form "2" with the partner CardCode read from the call's customer column,
                // which is "" when that column is NULL.
                Form.OpenFormByKey("2", CardCode);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
            }
        }

        /// <summary>
        /// Adds "Create Servicecall" only to menus of partners or contacts whose CardType is "C".
        /// The object is stored in the item's Tag so the click handler knows which partner or
        /// contact to use. Any other object gets an empty list.
        /// </summary>
        public override List<MenuItem> CreateExternalContextMenu(SearchObject externalObject)
        {
            try
            {
                if (externalObject is BP && (((BP)externalObject).CardType == "C"))
                {
                    MenuItem miCreateDocument = new MenuItem();
                    miCreateDocument.Header = LanguageManager.T(Global.AddOn, "Create Servicecall");
                    miCreateDocument.Tag = externalObject;
                    miCreateDocument.Click += new System.Windows.RoutedEventHandler(this.miCreateDocument_Click);
                    return new List<MenuItem>() { miCreateDocument };
                }
                else if (externalObject is BPContact && (((BPContact)externalObject).CardType == "C"))
                {
                    MenuItem miCreateDocumentBPC = new MenuItem();
                    miCreateDocumentBPC.Header = LanguageManager.T(Global.AddOn, "Create Servicecall");
                    miCreateDocumentBPC.Tag = externalObject;
                    miCreateDocumentBPC.Click += new System.Windows.RoutedEventHandler(this.miCreateDocumentBPC_Click);
                    return new List<MenuItem>() { miCreateDocumentBPC };
                }
                else
                    return new List<MenuItem>();
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
                return new List<MenuItem>();
            }

        }

        /// <summary>
        /// Matches OpenServiceCall, which takes one card code. This lets the method start through
        /// BeginInvoke.
        /// </summary>
        delegate void OpenServiceCallDelegate(string cardCode);

        /// <summary>
        /// The Tag set in CreateExternalContextMenu supplies the partner. BeginInvoke is called
        /// without a callback or EndInvoke, so this catch only sees errors from the cast or the
        /// start, not from inside OpenServiceCall.
        /// </summary>
        void miCreateDocument_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BP bp = (BP)((MenuItem)sender).Tag;
                OpenServiceCallDelegate deleg = new OpenServiceCallDelegate(OpenServiceCall);
                deleg.BeginInvoke(bp.CardCode, null, null); // Needed to allow UI to be shown during execution
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
            }
        }

        void miShowSCOnMap_Click(object sender, RoutedEventArgs e)
        {
            // The map lookup uses the call's Key.
            Global.ShowSCOnMap(Key);
        }

        public override RemoteAPI.CATEGORY Category { get { return RemoteAPI.CATEGORY.ServiceCall; } }
    }
}
