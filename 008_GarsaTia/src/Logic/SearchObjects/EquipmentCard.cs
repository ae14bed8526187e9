/*
 * Searches equipment cards in OINS. Results come either from an autocomplete object (a partner
 * matched on customer, a contact on contactCod) or from free text matched with LIKE against
 * user-configured columns. GenerateField2SearchQuery reads those columns from the settings table
 * into queryWhere, which GetObjects(string) inserts into its WHERE clause, so it has to run before
 * a text search. Both lookups go through FillObject, which checks the search permission and turns
 * each row into an EquipmentCard. Hits can be opened as form type 176 or exported as a small XML
 * description, and the history methods return empty lists.
 */
using System;
using System.Text;
using System.Windows.Controls;
using System.Collections.Generic;
using GarsaTia.Logic.AutoCompleteObjects;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;
using System.Data.SqlClient;
using System.Xml;
using SwissAddonFramework;

namespace GarsaTia.Logic.SearchObjects
{
    class EquipmentCard : SearchObject
    {
        private string queryWhere;

        #region overriden getter
        public override string Key
        {
            get;
            set;
        }


        public override string Description
        {
            get;
            set;

        }

        public override DateTime UpdateDate
        {
            get;
            set;
        }

        public override List<SearchObject> GetObjects(AutoCompleteObject auObject)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                string where = "";
                // Only partners and contacts are handled. Any other autocomplete type returns an
                // empty list without querying.
                if (auObject is AutoCompleteObjects.BP)
                {
                    where = "WHERE OINS.customer = @prm";
                    // The key is bound as a parameter. Only the fixed WHERE text is put into the
                    // SQL string.
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is AutoCompleteObjects.BPContact)
                {
                    where = "WHERE OINS.contactCod = @prm";
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else
                {
                    return new List<SearchObject>();
                }

                cmd.CommandText = @"SELECT insID, customer, custmrName, ISNULL(manufSN,'') AS [manufSN], ISNULL(internalSN,'') AS [internalSN], ISNULL(itemCode,'') AS [itemCode], 
		                                ISNULL(itemName,'') AS [itemName], ISNULL(contactCod,'') AS [contactCod], updateDate 
                                FROM OINS
                                " + where + @"
                                ORDER BY internalSN DESC";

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
                // An empty queryWhere is replaced by "insID IS NULL", so the parentheses never end
                // up empty.
                cmd.CommandText = @"SELECT insID, customer, custmrName, ISNULL(manufSN,'') AS [manufSN], ISNULL(internalSN,'') AS [internalSN], ISNULL(itemCode,'') AS [itemCode], 
		                                ISNULL(itemName,'') AS [itemName], ISNULL(contactCod,'') AS [contactCod], updateDate 
                                FROM OINS
                                WHERE ( " + (queryWhere == "" ? " insID IS NULL " : queryWhere) + @" )
                                ORDER BY internalSN DESC";
                // The text is bound unchanged to every LIKE. No wildcards are added here, so any
                // '%' must already be in txt.
                cmd.Parameters.AddWithValue("@prm", txt);

                return FillObject(cmd);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                return new List<SearchObject>();
            }
        }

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
                string SQL = @"SELECT U_Table, U_Field 
                            FROM [@COR_SEARCH_USERFS]
                            WHERE U_Category='EQUIP' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

                // Reset to null so the appends start fresh. Adding a string to null in C# yields
                // just that string.
                queryWhere = null;
                using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(SQL))
                {
                    while (reader.Read())
                    {
                        // For rows (OINS, manufSN) and (OINS, itemName) this builds "OINS.manufSN
                        // LIKE @prm OR OINS.itemName LIKE @prm OR ".
                        queryWhere += reader.GetString(0) + "." + reader.GetString(1) + " LIKE @prm OR ";
                    }
                }

                // Removes the trailing "OR " (three characters) and leaves the final space. With
                // no rows, queryWhere is still null and becomes "".
                queryWhere = queryWhere == null ? "" : queryWhere.Remove(queryWhere.Length - 3, 3);
            }
            catch (Exception ex)
            {
                // On failure, the text search falls back to the "insID IS NULL" condition.
                queryWhere = "";
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }

        public override List<System.Windows.Controls.MenuItem> CreateOwnContextMenu()
        {
            List<System.Windows.Controls.MenuItem> retVal = new List<System.Windows.Controls.MenuItem>();
            System.Windows.Controls.MenuItem mi = new System.Windows.Controls.MenuItem();
            // A single entry whose click calls ObjectOpenAction. The list then goes to
            // RegisterExternalMenuEvents before it is returned.
            mi.Header = LanguageManager.T(Global.AddOn, "Open Business Partner");
            mi.Click += new System.Windows.RoutedEventHandler(miOpenEquipmentCard_Click);
            retVal.Add(mi);

            RegisterExternalMenuEvents(retVal);

            return retVal;
        }
        #endregion

        private void miOpenEquipmentCard_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ObjectOpenAction();
        }

        #region overriden setter

        protected List<SearchObject> FillObject(SqlCommand cmd)
        {
            List<SearchObject> retVal = new List<SearchObject>();

            // Permission is evaluated for "402" before any query runs. If the search is inactive
            // or not allowed, an empty list is returned and the database is not touched.
            SetSearchAllowed("402");
            if (!SearchActivated || !SearchAllowed)
                return retVal;

            using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(cmd))
            {
                while (reader.Read())
                {
                    // Each row has its own try, so a bad row is logged and skipped while the
                    // others are kept. customer and custmrName are not ISNULL-wrapped, so a NULL
                    // in either throws for that row. The description reads "itemCode, itemName,
                    // <label>customer custmrName". A NULL updateDate becomes 1 January 0001.
                    try
                    {
                        // ACHTUNG, hier keine Event-handler anhängen!!
                        retVal.Add(new EquipmentCard() { 
                            Key = reader.GetInt32(0).ToString(), 
                            Description = reader.GetString(5) + ", " + reader.GetString(6) + ", " + LanguageManager.T(Global.AddOn,"BEAS_WORK_ORD_knd_id") + reader.GetString(1) + " " + reader.GetString(2), 
                            UpdateDate = reader.IsDBNull(8) ? new DateTime(1,1,1) : reader.GetDateTime(8)});
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                    }
                }
            }

            return retVal;
        }

        public override void ObjectExecuteAction()
        {
            try
            {
                // Opens form type 176 with the equipment's insID key. Errors are only logged.
                Form.OpenFormByKey("176", Key);
            }
            catch (Exception e)
            {
                Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
            }
        }
        #endregion

        #region overriden getter
        public override RemoteAPI.CATEGORY Category
        {
            get { return RemoteAPI.CATEGORY.EquipmentCard; }
        }

        /// <summary>
        /// objKey and docEntry both carry the insID key. objType "176" matches the form opened in
        /// ObjectExecuteAction.
        /// </summary>
        public override string GetAsXML()
        {
            StringBuilder sb = new StringBuilder();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = UTF8Encoding.UTF8;
            settings.Indent = true;
            settings.CloseOutput = true;

            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                writer.WriteStartDocument();

                writer.WriteStartElement("MenuObject");
                writer.WriteAttributeString("version", "1.0");

                writer.WriteElementString("category", Category.ToString());
                writer.WriteElementString("objKey", Key);
                writer.WriteElementString("objDescription", Description);
                writer.WriteElementString("docEntry", Key);
                writer.WriteElementString("objType", "176");

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }

            return sb.ToString();

        }
        #endregion
    }
}
