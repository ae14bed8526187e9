/*
 * Builds the autocomplete cache for items from the OITM table and turns cached entries back into
 * item objects. UpdateCache clears the cache bucket for this runtime type and then adds one
 * CacheItem per item row. Each CacheItem holds the code, the name, a display string and a keyword
 * string built from every column. Errors are logged and not rethrown, so the cache keeps whatever
 * was added before the failure. CreateNewFromCache copies the key and both descriptions from a
 * CacheItem into a new instance.
 */
using System;
using System.Text;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using Debug = SwissAddonFramework.Messaging.Debug;
using B1 = SAPbobsCOM;
using System.Data.SqlClient;
using GarsaTia.Logic.SearchObjects;

namespace GarsaTia.Logic.AutoCompleteObjects
{
    class ItemMasterData : AutoCompleteObject
    {
        #region Constructors
        public ItemMasterData(string category)
            : base(category)
        {
        }
        #endregion


        #region AutoCompleteObject Members

        public override void UpdateCache()
        {
            try
            {
                SqlCommand sqlCommand = new SqlCommand();
                // ISNULL turns missing names into empty strings, so the GetString calls below do
                // not fail on DBNull in columns 1 and 2.
                sqlCommand.CommandText = "SELECT DISTINCT OITM.ItemCode, ISNULL(OITM.ItemName,'') AS ItemName, ISNULL(OITM.FrgnName,'')" +
                                                " FROM OITM";
                CacheManager cacheManager = CacheManager.GetInstance(this.GetObjectType());
                // The bucket is cleared before the query runs, so a failed query leaves it empty
                // or partly filled.
                cacheManager.Clear();


                using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(sqlCommand))
                {
                    while (reader.Read())
                    {
                        // Keywords join every column with a space, e.g. ("A1", "Pump", "Pumpe")
                        // gives " A1 Pump Pumpe", trimmed to "A1 Pump Pumpe".
                        string keywords = "";
                        Object[] fields = new Object[reader.FieldCount];
                        reader.GetValues(fields);
                        foreach (Object field in fields)
                        {
                            keywords += " " + field.ToString();
                        }
                        // DetailDescription is the code with the foreign name in parentheses when
                        // that name is not empty, e.g. "A1 (Pumpe)", otherwise just "A1".
                        cacheManager.Add(
                                new CacheItem()
                                {
                                    Key = reader.GetString(0),
                                    Description = reader.GetString(1),
                                    DetailDescription = reader.GetString(0) + (String.IsNullOrEmpty(reader.GetString(2)) ? "" : " (" + reader.GetString(2) + ")"),
                                    KeyWords = keywords.Trim()
                                }
                                );
                    } //end while
                } //end using
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        } //end methood

        public override AutoCompleteObject CreateNewFromCache(CacheItem ci)
        {
            // The category is always "ITM" here, whatever category the calling instance was built
            // with.
            ItemMasterData retVal = new ItemMasterData("ITM");
            retVal.Key = ci.Key;
            retVal.Description = ci.Description;
            retVal.DetailDescription = ci.DetailDescription;
            return retVal;
        } //end method

        public override Type GetObjectType()
        {
            // Uses the runtime type, so the cache bucket is keyed by the concrete class.
            return this.GetType();
        }

        public override bool KeyCanBeUsedForAutocomplete
        {
            get
            {
                return true;
            }
        }
        #endregion

    }
}
