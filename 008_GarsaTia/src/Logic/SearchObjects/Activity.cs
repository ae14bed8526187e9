/*
 * Searches activities (OCLG rows joined to their business partner in OCRD) and supplies menu
 * actions for them. GetObjects filters either by a picked auto-complete object or by free text.
 * The free-text form matches against the field list that GenerateField2SearchQuery builds into
 * queryWhere, so that method has to run first. Both forms hand an SqlCommand to FillObject, which
 * checks permissions and turns each row into a new Activity. Menu items route clicks back to the
 * instance that built them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Data.SqlClient;
using GarsaTia.Logic.AutoCompleteObjects;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using System.Data;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using MenuItem = System.Windows.Controls.MenuItem;

namespace GarsaTia.Logic.SearchObjects
{
    partial class Activity : SearchObject
    {
        /// <summary>
        /// OR-joined LIKE conditions built by GenerateField2SearchQuery. It is empty when no field
        /// is configured or the build failed.
        /// </summary>
        private string queryWhere;

        public override string Key { get; set; }

        /// <summary>
        /// Description and CardName share one stored value, so whichever of the two is assigned
        /// last decides what both return.
        /// </summary>
        public override String Description { get { return CardName; } set { CardName = value; } }
        public override DateTime UpdateDate { get; set; }
        public override RemoteAPI.CATEGORY Category { get { return RemoteAPI.CATEGORY.Activity; } }

        public string CardCode { get; set; }
        public string CardName { get; set; }
        public DateTime ContactDate { get; set; }
        public string Details { get; set; }
        public bool Closed { get; set; }


        /// <summary>
        /// Chooses the WHERE clause from the runtime type of auObject. A business partner matches
        /// by card code and a contact by contact code. An employee or B1 user matches by attending
        /// user. Any other type returns an empty list without querying. The employee branch binds
        /// emp.UserId; the others bind auObject.Key.
        /// </summary>
        public override List<SearchObject> GetObjects(AutoCompleteObject auObject)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();

                int userId = B1Connector.GetB1Connector().UserId;
                string condition = "";

                if (auObject is AutoCompleteObjects.BP)
                {
                    // Optional filters are appended in a fixed order. With user 5, only-mine on
                    // and closed excluded, the result is "WHERE OCRD.CardCode = @prm AND
                    // OCLG.AttendUser = 5 AND OCLG.Closed='N' ".
                    condition = "WHERE OCRD.CardCode = @prm"
                        + (OnlyMyDocuments ? " AND OCLG.AttendUser = " + userId : "")
                        + (IncludeClosed ? "" : " AND OCLG.Closed='N' ");

                    cmd.Parameters.AddWithValue("@prm", auObject.Key);

                }
                else if (auObject is AutoCompleteObjects.BPContact)
                {
                    condition = "WHERE OCLG.CntctCode = @prm"
                        + (OnlyMyDocuments ? " AND OCLG.AttendUser = " + userId : "")
                        + (IncludeClosed ? "" : " AND OCLG.Closed='N' ");
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is AutoCompleteObjects.Employee)
                {
                    // With OnlyMyDocuments on, the clause requires both AttendUser = @prm and
                    // AttendUser = current user. It therefore matches only when the picked
                    // employee is the current user.
                    condition = "WHERE OCLG.AttendUser = @prm"
                        + (OnlyMyDocuments ? " AND OCLG.AttendUser = " + userId : "")
                        + (IncludeClosed ? "" : " AND OCLG.Closed='N' ");

                    AutoCompleteObjects.Employee emp = (AutoCompleteObjects.Employee)auObject;
                    cmd.Parameters.AddWithValue("@prm", emp.UserId);
                }
                else if (auObject is AutoCompleteObjects.B1User)
                {
                    condition = "WHERE OCLG.AttendUser = @prm"
                        + (OnlyMyDocuments ? " AND OCLG.AttendUser = " + userId : "")
                        + (IncludeClosed ? "" : " AND OCLG.Closed='N' ");
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else
                    return new List<SearchObject>();


                // FillObject reads columns by position, so their order is fixed. The order is
                // code, details, card code, card name, contact date, closed flag, then details
                // again. A null contact date becomes the current date. Newest activities come
                // first.
                cmd.CommandText = "SELECT OCLG.ClgCode, ISNULL(OCLG.Details,''), OCRD.CardCode, OCRD.CardName, ISNULL(OCLG.CntctDate,GETDATE()), OCLG.Closed, ISNULL(OCLG.Details, '')\r\n                                FROM OCLG\r\n                                INNER JOIN OCRD ON OCRD.CardCode = OCLG.CardCode -- Enables to search after the new CardName, not the old saved one\r\n                                " + condition + "\r\n                                ORDER BY OCLG.ClgCode DESC";


                return FillObject(cmd);
            }
            catch (Exception ex)
            {
                // Any failure in building or running the query is logged and reported as no
                // results.
                Debug.WriteMessage(ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
                return new List<SearchObject>();
            }
        }

        public override List<SearchObject> GetObjects(string txt)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                int userId = B1Connector.GetB1Connector().UserId;
                cmd.CommandText = "SELECT OCLG.ClgCode, ISNULL(OCLG.Details,''), OCRD.CardCode, OCRD.CardName, ISNULL(OCLG.CntctDate,GETDATE()), OCLG.Closed, ISNULL(OCLG.Details, '')\r\n                                FROM OCLG\r\n                                INNER JOIN OCRD ON OCRD.CardCode = OCLG.CardCode -- Enables to search after the new CardName, not the old saved one\r\n                                WHERE ( " + (queryWhere == "" ? " OCLG.ClgCode IS NULL " : queryWhere) + " ) " + (IncludeClosed ? "" : " AND OCLG.Closed!='Y' ") + (OnlyMyDocuments ? " AND OCLG.AttendUser = " + userId : "") + " ORDER BY OCLG.ClgCode DESC";

                cmd.Parameters.AddWithValue("@prm", txt);

                return FillObject(cmd);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
                return new List<SearchObject>();
            }
        }


        /// <summary>
        /// not supported in this object
        /// </summary>
        public override List<SearchObject> GetHistory(int maxResult)
        {
            return new List<SearchObject>();
        }

        /// <summary>
        /// not supported in this object
        /// </summary>
        public override List<SearchObject> GetHistory(DateTime fromDate)
        {
            return new List<SearchObject>();
        }



        public override void GenerateField2SearchQuery()
        {
            try
            {

                String query = @"SELECT U_Table, U_Field 
                            FROM [@COR_SEARCH_USERFS]
                            WHERE U_Category='BPA' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

                // Starts from null so the first += yields just the first condition.
                queryWhere = null;
                using (SqlDataReader rdr = B1Connector.GetB1Connector().ExecuteQuery(query))
                    while (rdr.Read())
                    {
                        if (rdr.GetString(1) == "Tel")
                            queryWhere += " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE (OCLG.Tel, ' ', ''),'/',''), '-', ''), '.',''), '(0)', '') LIKE @prm OR ";
                        else
                            queryWhere += rdr.GetString(0) + "." + rdr.GetString(1) + " LIKE @prm OR ";
                    }

                // Remove(Length - 3, 3) cuts the final "OR ", leaving a trailing space. No rows
                // leaves null, which becomes an empty string.
                queryWhere = queryWhere == null ? "" : queryWhere.Remove(queryWhere.Length - 3, 3);

            }
            catch (Exception ex)
            {
                // On failure queryWhere is set to empty, so the text search uses its fallback
                // clause instead of a partial list.
                queryWhere = "";
                Debug.WriteMessage(ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
            }
        }


        /// <summary>
        /// Checks permission key "72" first. When search is switched off or not allowed, it returns
        /// an empty list without running cmd. Each row becomes its own Activity. A row that fails
        /// to convert is logged and skipped, so the remaining rows are still returned.
        /// </summary>
        protected List<SearchObject> FillObject(SqlCommand cmd)
        {
            List<SearchObject> ret = new List<SearchObject>();

            // ### Business Module Permissions ### ###
            SetSearchAllowed("72");

            if (!SearchActivated || !SearchAllowed)
                return ret;

            using (SqlDataReader rdr = B1Connector.GetB1Connector().ExecuteQuery(cmd))
                while (rdr.Read())
                {
                    try
                    {
                        // Description is assigned before CardName, so the card name overwrites the
                        // details text and both properties end up holding the card name.
                        ret.Add(new Activity()
                        {
                            Key = rdr.GetInt32(0).ToString(),
                            Description = rdr.GetString(1),
                            CardCode = rdr.GetString(2),
                            CardName = rdr.GetString(3),
                            ContactDate = rdr.GetDateTime(4),
                            Closed = (rdr.GetString(5) == "Y"),
                            Details = rdr.GetString(6)
                        });
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteMessage(ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
                    }
                }


            return ret;
        }

        //###Actions###

        /// <summary>
        ////Overrides Opening external action - for opening Clg card forms
        /// </summary>
        public override void ObjectOpenAction()
        {
            // Key holds the ClgCode as text, set in FillObject.
            Form.OpenFormByKey("33", Key);

        }

        /// <summary>
        /// Override own context menu.
        /// </summary>
        /// <returns>New context menu</returns>
        public override List<MenuItem> CreateOwnContextMenu()
        {
            try
            {
                // New MenuItem instances are built on each call and wired to this instance's
                // handlers, so clicks use this activity's Key and CardCode.
                MenuItem miOpenActivity = new MenuItem();
                miOpenActivity.Header = LanguageManager.T(Global.AddOn, "Open Activity");
                miOpenActivity.Click += new RoutedEventHandler(miOpenActivity_Click);

                MenuItem miOpenBP = new MenuItem();
                miOpenBP.Header = LanguageManager.T(Global.AddOn, "Open Business Partner");
                miOpenBP.Click += new RoutedEventHandler(miOpenBP_Click);

                return new List<MenuItem> { miOpenActivity, miOpenBP };
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
                return new List<MenuItem>();
            }
        }

        /// <summary>
        /// Override external context menu.
        /// </summary>
        /// <returns>New context menu</returns>
        public override List<MenuItem> CreateExternalContextMenu(SearchObject externalObject)
        {
            // Offers "Create Activity" for business partner and contact results. The source object
            // is stored in Tag for the click handler to read. The two kinds use separate handlers,
            // and any other type gets an empty list.
            try
            {
                if (externalObject is BP)
                {
                    MenuItem miCreateActivity = new MenuItem();
                    miCreateActivity.Header = LanguageManager.T(Global.AddOn, "Create Activity");
                    miCreateActivity.Tag = externalObject;
                    miCreateActivity.Click += new RoutedEventHandler(miCreateActivity_Click);
                    return new List<MenuItem> { miCreateActivity };
                }
                else
                    if (externalObject is BPContact)
                    {
                        MenuItem miCreateActivity = new MenuItem();
                        miCreateActivity.Header = LanguageManager.T(Global.AddOn, "Create Activity");
                        miCreateActivity.Tag = externalObject;
                        miCreateActivity.Click += new RoutedEventHandler(miCreateContactActivity_Click);
                        return new List<MenuItem> { miCreateActivity };
                    }
                
                
                return new List<MenuItem>();

            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);

                return new List<MenuItem>();

            }
        }

        private void miOpenActivity_Click(object sender, RoutedEventArgs e)
        {
            ObjectOpenAction();
        }

        private void miOpenBP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // CardCode comes from OCRD through the join in the query.
                Form.OpenFormByKey("2", CardCode);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
            }
        }
    }
}
