/*
 * Searches item master rows in the OITM table and returns each match as a new Item object for the
 * search view. GenerateField2SearchQuery reads the active ITM field list from [@COR_SEARCH_USERFS]
 * and stores an OR-chain of LIKE @prm tests in queryWhere. GetObjects(string) splices that chain
 * into its query, so GenerateField2SearchQuery has to run first; while queryWhere is still null,
 * the Contains call throws and the catch returns an empty list. The lookup query and both history
 * queries also end in FillObject, which checks the search permission and maps the four selected
 * columns onto new Item instances.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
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
    class Item : SearchObject
    {
        /// <summary>
        /// OR-chain of field conditions built by GenerateField2SearchQuery: null until that method
        /// runs, and an empty string when no fields are configured or loading them failed.
        /// </summary>
        private string queryWhere;

        #region Properties
        /// <summary>
        /// Key and Description are views of ItemCode and ItemName, so setting either one overwrites
        /// the matching item field, and ObjectOpenAction and GetAsXML work from ItemCode.
        /// </summary>
        public override string Key
        {
            get { return ItemCode; }
            set { ItemCode = value; }
        }
        public override string Description
        {
            get { return ItemName; }
            set { ItemName = value; }
        }
        public override DateTime UpdateDate { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string FrgnName { get; set; }

        public string DetailedDescription
        {
            get
            {
                // The foreign name is appended in brackets only when present: ItemName "Bolt" with
                // FrgnName "Schraube" gives "Bolt (Schraube)", and with an empty FrgnName just
                // "Bolt".
                return ItemName + (string.IsNullOrEmpty(FrgnName) ? "" : " (" + FrgnName + ")");

            }
        }
        #endregion

        #region Get results

        public override List<SearchObject> GetObjects(GarsaTia.Logic.AutoCompleteObjects.AutoCompleteObject auObject)
        {

            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = @"SELECT ItemCode, ISNULL(ItemName,'') AS ItemName, ISNULL(FrgnName,'') AS FrgnName, UpdateDate FROM OITM
                                    WHERE ItemCode = @prm 
                                    ORDER BY OITM.ItemName";
                // Only an item master auto-complete entry leads to an exact ItemCode lookup; any
                // other entry type returns an empty list without querying.
                if (auObject is ItemMasterData)
                {
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else
                {
                    return new List<SearchObject>();
                }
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
                // OCRD is joined only when a configured field references it, so those column names
                // resolve. An empty field list is replaced by "ItemCode IS NULL", which keeps the
                // WHERE clause complete.
                cmd.CommandText = @"SELECT OITM.ItemCode, ISNULL(OITM.ItemName,'') AS ItemName, ISNULL(OITM.FrgnName,'') AS FrgnName, OITM.UpdateDate 
                                    FROM OITM " + (queryWhere.Contains("OCRD") ? " LEFT JOIN OCRD ON OITM.CardCode = OCRD.CardCode " : "") + @"
                                    WHERE " + (queryWhere == "" ? "ItemCode IS NULL" : queryWhere) + " ORDER BY OITM.ItemName";
                // Every LIKE in queryWhere compares against this one parameter, and no wildcards
                // are added here, so the caller's text decides whether the match is exact or
                // partial.
                cmd.Parameters.AddWithValue("@prm", txt);
                return this.FillObject(cmd);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
                return new List<SearchObject>();
            }
        }

        public override List<SearchObject> GetHistory(int maxResult)
        {
            SqlCommand cmd = new SqlCommand();
            // For each item, the subquery keeps only the AITM row with the highest LogInstanc,
            // i.e. its latest logged version; TOP then takes the maxResult most recently updated
            // items. No try/catch here, so query errors reach the caller.
            cmd.CommandText = @"SELECT TOP (@prm) T0.ItemCode, ISNULL(T0.ItemName,'') AS ItemName, ISNULL(T0.FrgnName,'') AS FrgnName, UpdateDate 
                                FROM AITM T0 WHERE T0.LogInstanc = (SELECT MAX(LogInstanc) FROM AITM T1 WHERE T0.ItemCode = T1.ItemCode)
                                ORDER BY UpdateDate DESC";
            cmd.Parameters.AddWithValue("@prm", maxResult);
            return this.FillObject(cmd);
        }

        public override List<SearchObject> GetHistory(DateTime fromDate)
        {
            SqlCommand cmd = new SqlCommand();
            // Reads current OITM rows updated on or after fromDate, newest first; as in the other
            // history query, errors propagate to the caller.
            cmd.CommandText = @"SELECT DISTINCT ItemCode, ISNULL(ItemName,'') AS ItemName, ISNULL(FrgnName,'') AS FrgnName, UpdateDate 
                                FROM OITM 
                                WHERE UpdateDate>=@prm ORDER BY UpdateDate DESC ";
            cmd.Parameters.AddWithValue("@prm", fromDate);
            return this.FillObject(cmd);
        }

        public override void GenerateField2SearchQuery()
        {
            try
            {
                string queryString = @"SELECT U_Table, U_Field 
                            FROM [@COR_SEARCH_USERFS]
                            WHERE U_Category='ITM' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";
                // Reset before appending so a second call does not extend the previous chain;
                // string += on null treats null as empty.
                queryWhere = null;
                using (SqlDataReader r = B1Connector.GetB1Connector().ExecuteQuery(queryString))
                {
                    while (r.Read())
                    {
                        // Rows (OITM, ItemCode) and (OITM, ItemName) give "OITM.ItemCode LIKE @prm
                        // OR OITM.ItemName LIKE @prm OR ".
                        queryWhere += r.GetString(0) + "." + r.GetString(1) + " LIKE @prm OR ";
                    }
                }
                // Cutting the last three characters removes the trailing "OR " and leaves a space;
                // with no rows the value stays null and becomes "".
                queryWhere = queryWhere == null ? "" : queryWhere.Remove(queryWhere.Length - 3, 3);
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
            // The permission flag is refreshed before each query, and when search is deactivated
            // or not allowed the command is never executed.
            this.SetSearchAllowed("88");
            if (!this.SearchActivated || !this.SearchAllowed)
            {
                return result;
            }
            using (SqlDataReader dr = B1Connector.GetB1Connector().ExecuteQuery(cmd))
            {
                while (dr.Read())
                {
                    // A row that fails to convert is logged and skipped; the remaining rows are
                    // still read.
                    try
                    {
                        // Columns 1 and 2 are wrapped in ISNULL by every query, so GetString does
                        // not meet DBNull there; a null UpdateDate becomes DateTime.MinValue.
                        result.Add(new Item
                        {
                            ItemCode = dr.GetString(0),
                            ItemName = dr.GetString(1),
                            FrgnName = dr.GetString(2),
                            UpdateDate = dr.IsDBNull(3) ? default(DateTime) : dr.GetDateTime(3)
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
                // Opens the form registered under this fixed key for ItemCode; a failure is only
                // logged.
                Form.OpenFormByKey("4", this.Key);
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

                // Open Item
                MenuItem miOpenItem = new MenuItem();
                // The header text is translated through LanguageManager for the add-on, and the
                // click runs the same action as ObjectOpenAction.
                miOpenItem.Header = LanguageManager.T(Global.AddOn, "Open Item");
                miOpenItem.Click += this.miOpenItem_Click;
                miList.Add(miOpenItem);
                RegisterExternalMenuEvents(miList);
                return miList;
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
                return new List<MenuItem>();
            }
        }

        #endregion

        public override string GetAsXML()
        {
            StringBuilder xmlInfo = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            settings.CloseOutput = true;

            // The XML is complete in the StringBuilder only after the using block disposes the
            // writer, which flushes the closing tags.
            using (XmlWriter writer = XmlWriter.Create(xmlInfo, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("MenuObject");
                writer.WriteAttributeString("version", "1.0");
                writer.WriteElementString("category", this.Category.ToString());
                writer.WriteElementString("objKey", this.Key);
                writer.WriteElementString("objDescription", this.Description);
                // docEntry repeats Key, so both elements carry the ItemCode.
                writer.WriteElementString("docEntry", this.Key);
                writer.WriteElementString("objType", "4");
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }

            return xmlInfo.ToString();
        }

        /// <summary>
        /// Click event handler for the Open Item context menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miOpenItem_Click(object sender, RoutedEventArgs e)
        {
            this.ObjectOpenAction();
        }
        public override RemoteAPI.CATEGORY Category
        {
            get { return RemoteAPI.CATEGORY.Item; }
        }
    }
}
