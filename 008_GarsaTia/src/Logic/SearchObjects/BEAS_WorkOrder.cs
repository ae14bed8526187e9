/*
 * Searches BEAS work orders in beas_fthaupt and wraps each row as a BEAS_WorkOrder search result.
 * GenerateField2SearchQuery builds the LIKE conditions from configured search fields and stores
 * them in queryWhere. GetObjects(string) uses that stored text and binds the typed text to it, so
 * it relies on the generator having run first. GetObjects(AutoCompleteObject) filters instead by a
 * business partner, item or user. Both queries return columns in one fixed order that FillObject
 * reads by position. SetSearchAllowed caches the user's permission, and the context menu opens the
 * work order or its structure through Global.
 */
using GarsaTia.Logic.AutoCompleteObjects;
using SAPbobsCOM;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Controls;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework;
using System.Windows;

namespace GarsaTia.Logic.SearchObjects
{
    class BEAS_WorkOrder : SearchObject
    {
        public override string Key
        {
            get
            {
                return WorkOrderCode.ToString();
            }
            set
            {
                // int.Parse throws on non-numeric or out-of-range text, so only plain integer keys
                // are accepted.
                WorkOrderCode = int.Parse(value);
            }
        }

        public override string Description
        {
            get
            {
                // CreationDate.Date always has a midnight time. The Replace drops it only when the
                // current culture prints that time as " 00:00:00".
                return "- " + CreationDate.Date.ToString().Replace(" 00:00:00", "") + ", " + CardCode + " " + CardName +", "+ LanguageManager.T(Global.AddOn, "ITM_ItemCode") + " " +ItemCode;
            }
            // The assigned value is discarded, so the text is always rebuilt from the fields
            // above.
            set
            {

            }
        }

        public override DateTime UpdateDate { get; set; }

        public int WorkOrderCode { get; set; }
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// Stays 0 when the docentry column is NULL.
        /// </summary>
        public int DocEntry { get; set; }
        public string CardCode { get; set; }
        public string CardName { get; set; }
        public string ItemCode { get; set; }
        public string PrjCode { get; set; }

        public override List<SearchObject> GetObjects(AutoCompleteObject auObject)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();

                int loginUser = B1Connector.GetB1Connector().UserId;
                string whereStatement = "";

                if (auObject is AutoCompleteObjects.BP)
                {
                    whereStatement = "WHERE T0.knd_id = @prm";
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is ItemMasterData)
                {
                    whereStatement = "WHERE T0.itemcode = @prm";
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is B1User)
                {
                    B1User u = (B1User)auObject;
                    whereStatement = "WHERE T0.ErfUser = @prm";
                    // Users are matched by UserName against ErfUser, not by the object's Key.
                    cmd.Parameters.AddWithValue("@prm", u.UserName);
                }
                else
                {
                    return new List<SearchObject>();
                }

                // The fixed AND filters drop rows whose abgkz is set to anything other than 'N'
                // (NULL counts as 'N') and rows marked unvisible = 1. Newest work orders come
                // first. ISNULL turns NULL text columns into '' so FillObject's GetString calls
                // don't fail on them.
                cmd.CommandText = @"SELECT T0.belnr_id, T0.docentry, ISNULL(T0.knd_id,'') AS knd_id, ISNULL(T0.kndname,'') AS kndname, ISNULL(T0.itemcode,'') AS itemcode, ISNULL(T0.project, '') AS project, T0.beldat
                                    FROM beas_fthaupt T0
                                    " + whereStatement + @" 
                                    AND ISNULL(T0.abgkz,'N') = 'N' AND ISNULL(T0.unvisible,0) <> 1
                                    ORDER BY T0.belnr_id DESC";

                return FillObject(cmd);
            }
            catch (Exception er)
            {
                Debug.WriteMessage(er, Debug.DebugLevel.ERROR);
                // Any failure is logged and shows up to the caller as an empty result.
                return new List<SearchObject>();
            }
        }

        public override List<SearchObject> GetObjects(string txt)
        {
            try
            {

                SqlCommand cmd = new SqlCommand();
                int loginUser = B1Connector.GetB1Connector().UserId;

                // With no configured fields, the placeholder condition keeps the WHERE clause
                // syntactically complete.
                cmd.CommandText = @"SELECT T0.belnr_id, T0.docentry, ISNULL(T0.knd_id,'') AS knd_id, ISNULL(T0.kndname,'') AS kndname, ISNULL(T0.itemcode,'') AS itemcode, ISNULL(T0.project, '') AS project, T0.beldat
                                    FROM beas_fthaupt T0
                                    WHERE ( " + (queryWhere == "" ? " T0.belnr_id IS NULL " : queryWhere) + @" ) 
                                    AND ISNULL(T0.abgkz,'N') = 'N' AND ISNULL(T0.unvisible,0) <> 1
                                    ORDER BY T0.belnr_id DESC";
                // txt is bound unchanged and no wildcards are added, so LIKE only matches patterns
                // if the caller puts them in txt.
                cmd.Parameters.AddWithValue("@prm", txt);

                return FillObject(cmd);
            }
            catch (Exception er)
            {
                Debug.WriteMessage(er, Debug.DebugLevel.ERROR);
                return new List<SearchObject>();
            }

        }


        /// <summary>
        /// History is not kept for work orders; both overloads return an empty list.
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
        /// Holds the OR-joined LIKE conditions built by GenerateField2SearchQuery and read by
        /// GetObjects(string). It is null until generated and "" when nothing is configured or
        /// generation failed.
        /// </summary>
        private string queryWhere;
        public override void GenerateField2SearchQuery()
        {
            try
            {
                string SQL = @"SELECT U_Table, U_Field 
                                FROM [@COR_SEARCH_USERFS]
                                WHERE U_Category='BEAS_WORK_ORD' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

                // Reset to null so += starts fresh; in C#, null + string yields just the string.
                queryWhere = null;

                using (SqlDataReader r = B1Connector.GetB1Connector().ExecuteQuery(SQL))
                {
                    while (r.Read())
                    {
                        // Only fields of beas_fthaupt count, because the search query reads only
                        // that table as T0.
                        switch (r.GetString(0))
                        {
                            case "beas_fthaupt":
                                // Doubling ] keeps a field name inside its bracketed identifier.
                                // Fields kndname and itemcode give " T0.[kndname] LIKE @prm OR
                                // T0.[itemcode] LIKE @prm OR ".
                                queryWhere += " T0.[" + r.GetString(1).Replace("]", "]]") + @"] LIKE @prm OR ";
                                break;
                            default:
                                break;
                        }
                    }

                }

                // Removing the last three characters cuts the trailing "OR ", leaving one space.
                // The example becomes "... T0.[itemcode] LIKE @prm ".
                queryWhere = queryWhere == null ? ""  : queryWhere.Remove(queryWhere.Length - 3, 3);
            }
            catch (Exception er)
            {
                // On failure the empty string makes GetObjects(string) fall back to its
                // placeholder condition.
                queryWhere = "";
                Debug.WriteMessage(er, Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Reads columns 0–6 in the SELECT order shared by both GetObjects overloads. Each row has
        /// its own try, so a row that fails to convert is logged and skipped while the rest are
        /// still returned.
        /// </summary>
        protected List<SearchObject> FillObject(SqlCommand cmd)
        {
            List<SearchObject> retVal = new List<SearchObject>();

            using (SqlDataReader r = B1Connector.GetB1Connector().ExecuteQuery(cmd))
            {
                while (r.Read())
                {
                    try
                    {
                        BEAS_WorkOrder wo = new BEAS_WorkOrder();

                        wo.WorkOrderCode = r.GetInt32(0);
                        if (!r.IsDBNull(1))
                        {
                            wo.DocEntry = r.GetInt32(1);
                        }

                        // Text columns arrive as '' instead of NULL from the query, so GetString
                        // is safe here. Trim removes padding from fixed-width columns.
                        wo.CardCode = r.GetString(2).Trim();
                        wo.CardName = r.GetString(3).Trim();
                        wo.ItemCode = r.GetString(4).Trim();
                        wo.PrjCode = r.GetString(5).Trim();
                        wo.CreationDate = r.GetDateTime(6);
                        retVal.Add(wo);

                    }
                    catch (Exception er)
                    {
                        Debug.WriteMessage(er, Debug.DebugLevel.ERROR);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Runs its query only while searchAllowed is still null. If no row is read or the query
        /// throws, it stays null and the next call tries again.
        /// </summary>
        protected override void SetSearchAllowed(string permissionKey)
        {
            if (searchAllowed == null)
            {

                int loginUser = B1Connector.GetB1Connector().UserId;


                SqlCommand cmd = new SqlCommand();

                // A row comes back either because the user is a superuser or from the user's
                // FAEDIT right entry. A missing freigabe becomes 'x?', which grants nothing.
                string sql = @"SELECT  T0.USER_CODE, T0.SUPERUSER, ISNULL(T1.freigabe,'x?') AS freigabe
                            FROM OUSR T0
                            LEFT JOIN beas_benutzer_rechte T1
                            ON T0.USER_CODE = T1.benutzer_id
                            WHERE (T0.USERID = @P1 AND T0.SUPERUSER='Y') OR (recht_id='FAEDIT' AND T0.USERID= @P1) ";

                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@P1", loginUser);
                try
                {
                    using (SqlDataReader r = B1Connector.GetB1Connector().ExecuteQuery(cmd))
                    {
                        if (r.Read())
                        {
                            bool isSuperUser = r.GetString(1) == "Y" ? true : false;
                            if (isSuperUser)
                            {
                                searchAllowed = true;
                            }
                            else
                            {
                                // A non-superuser gets access only with freigabe 'V' or 'L'.
                                searchAllowed = r.GetString(2) == "V" || r.GetString(2) == "L";
                            }
                        }
                    }
                }
                catch (Exception er)
                {
                    Debug.WriteMessage("BEAS_WorkOrder: Set object permission failed / " + permissionKey + ": " + er, Debug.DebugLevel.ERROR);
                }
            }
        }

        public override RemoteAPI.CATEGORY Category
        {
            get { return RemoteAPI.CATEGORY.BEAS_WorkOrder; }
        }

        /// <summary>
        /// Builds two menu entries whose handlers act on this instance's WorkOrderCode. If building
        /// fails, no entries are added.
        /// </summary>
        public override List<MenuItem> CreateOwnContextMenu()
        {
            try
            {
                var miOpenWorkOrder = new MenuItem();
                miOpenWorkOrder.Header = LanguageManager.T(Global.AddOn, "Open Work Order");
                miOpenWorkOrder.Click += new RoutedEventHandler(miOpenWorkOrder_Click);

                var miViewWorkOrderStructure = new MenuItem();
                miViewWorkOrderStructure.Header = LanguageManager.T(Global.AddOn, "View Work Order Structure");
                miViewWorkOrderStructure.Click += new RoutedEventHandler(miViewWorkOrderStructure_Click);


                return new List<MenuItem>() { miOpenWorkOrder, miViewWorkOrderStructure };
            }
            catch (Exception er)
            {
                Debug.WriteMessage(er, Debug.DebugLevel.ERROR);
                return new List<MenuItem>();
            }
        }

        void miOpenWorkOrder_Click(object sender, RoutedEventArgs e)
        {
            ObjectOpenAction();
        }
        void miViewWorkOrderStructure_Click(object sender, RoutedEventArgs e)
        {
            Global.View_BEAS_WorkOrderStructure(WorkOrderCode);
        }

        public override void ObjectOpenAction()
        {
            // The global helper receives the work order number, not DocEntry.
            Global.Open_BEAS_WorkOrder(WorkOrderCode);
        }
    }
}
