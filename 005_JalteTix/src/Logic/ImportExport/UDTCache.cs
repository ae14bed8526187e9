using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

using SwissAddonFramework;

namespace JalteTix.Logic.ImportExport
{
    /// <summary>
    /// Make sure you call Load() before using the cache
    /// </summary>
    class UDTCache
    {
        /// <summary>
        /// SQL query to fetch all UDT from SAP B1
        /// </summary>
        const string UDTLoadCacheQuery = @"
            SELECT
	            [TableName]
	            ,ISNULL([Descr],'') AS [Descr]
            FROM [OUTB]
            WHERE [ObjectType] = 0
            AND [TableName] NOT LIKE 'RENROLOR%'
            AND [TableName] NOT LIKE 'SWA_%'
            ORDER BY [TableName]";

        /// <summary>
        /// SQL query to fetch all UDF from SAP B1
        /// </summary>
        const string UDFLoadCacheQuery = @"
            SELECT
	            [TableID]
	            ,[FieldID]
	            ,[AliasID]
	            ,[Descr]
	            ,[TypeID]
	            ,[EditType]
	            ,[SizeID]
	            ,[EditSize]
	            ,[Dflt]
	            ,[NotNull]
	            ,[IndexID]
	            ,[RTable]
	            ,[RField]
	            ,[Action]
	            ,[DfltDate]
            FROM [CUFD] AS F
            WHERE [TableID] LIKE '@%' AND [Sys] = 'N' 
            ORDER BY [TableID], [FieldID]";

        /// <summary>
        /// SQL query to fetch all Valid Values from SAP B1
        /// </summary>
        const string ValidValueLoadCacheQuery = @"
            SELECT
	            [TableID]
	            ,[FieldID]
	            ,[IndexID]
	            ,[FldValue]
	            ,[Descr]
	            ,[FldDate]
            FROM [UFD1]
            WHERE [TableID] LIKE '@%'
            ORDER BY [TableID], [FieldID], [IndexID]";

        /// <summary>
        /// Singleton instance of the class
        /// </summary>
        private static UDTCache instance;

        /// <summary>
        /// Gets the UDTCache instance
        /// </summary>
        public static UDTCache Instance
        {
            // Created on first access only. Nothing here calls Load(), so the cache stays empty
            // until a caller does.
            get
            {
                if (instance == null)
                {
                    instance = new UDTCache();
                }

                return instance;
            }
        }

        /// <summary>
        /// Contains the cached UDT.
        /// Key = TableName, Value = UDT
        /// </summary>
        private Dictionary<string, UDT> udtCache = new Dictionary<string,UDT>();

        /// <summary>
        /// Contains the cached UDF.
        /// Key = TableName, Value = List of UDF
        /// </summary>
        private Dictionary<string, List<UDF>> udfCache = new Dictionary<string, List<UDF>>();

        /// <summary>
        /// Cache key for a Valid Value
        /// </summary>
        private class ValidValueCacheKey
        {
            /// <summary>
            /// UDT Table ID - [UFD1].[TableID]
            /// </summary>
            public string TableID { get; set; }

            /// <summary>
            /// UDF Field ID - [UFD1].[FieldID]
            /// </summary>
            public short FieldID { get; set; }

            /// <summary>
            /// TableID keeps the '@' prefix as stored in UFD1, because the query only returns rows
            /// matching '@%'.
            /// </summary>
            public ValidValueCacheKey(string tableID, short fieldID)
            {
                TableID = tableID;
                FieldID = fieldID;
            }

            public override int GetHashCode()
            {
                return (31 * TableID.GetHashCode()) + (29 * FieldID.GetHashCode());
            }

            public override bool Equals(object obj)
            {
                return ((ValidValueCacheKey)obj).GetHashCode() == this.GetHashCode();
            }
        }

        /// <summary>
        /// Contains the cached valid values.
        /// Key = TableID + FieldID, Value = List of ValidValue
        /// </summary>
        private Dictionary<ValidValueCacheKey, List<ValidValue>> validValueCache = new Dictionary<ValidValueCacheKey, List<ValidValue>>();

        /// <summary>
        /// Private so that the only instance is the one handed out by Instance.
        /// </summary>
        private UDTCache()
        { }

        /// <summary>
        /// Gets all UDT which are in the cache
        /// </summary>
        /// <returns>All UDT which are in the cache</returns>
        public List<UDT> GetList()
        {
            // Copies the values into a new list, so callers can add or remove entries without
            // touching the cache. The UDT objects themselves are shared.
            List<UDT> result = new List<UDT>();
            result.AddRange(udtCache.Values);

            return result;
        }

        /// <summary>
        /// Gets the UDT by the tablename
        /// </summary>
        /// <param name="tableName">Only the name, without the @ char is allowed</param>
        /// <returns>The UDT which was found in the cache or null otherwise</returns>
        public UDT GetByName(string tableName)
        {
            // The cache is keyed by OUTB.TableName, which has no '@'. Lookup uses the default
            // comparer, so case must match, and a null name makes ContainsKey throw.
            if (!udtCache.ContainsKey(tableName))
            {
                return null;
            }

            return udtCache[tableName];
        }

        /// <summary>
        /// Loads all UDT, UDF and Valid Values into cache
        /// </summary>
        public void Load()
        {
            // Clearing all three caches first lets Load() run again as a full rebuild. Without it,
            // the udtCache.Add below would throw on the first repeated table name.
            validValueCache.Clear();
            udfCache.Clear();
            udtCache.Clear();

            //Cache all Valid Values
            using (DbDataReader reader = QueryUtils.ExecuteReader(QueryUtils.FormatQuery(ValidValueLoadCacheQuery)))
            {
                // Valid values are read first because each UDF row below takes its list from this
                // cache. UDFs are read before UDTs for the same reason.
                while (reader.Read())
                {
                    ValidValue validValue = new ValidValue();
                    validValue.TableID = (string)reader["TableID"];
                    // These are unboxing casts, so the columns must come back as smallint. Any
                    // other column type throws InvalidCastException.
                    validValue.FieldID = (short)reader["FieldID"];
                    validValue.IndexID = (short)reader["IndexID"];
                    validValue.FldValue = (IsNull(reader["FldValue"])) ? null : (string)reader["FldValue"];
                    validValue.Descr = (IsNull(reader["Descr"])) ? null : (string)reader["Descr"];
                    validValue.FldDate = (IsNull(reader["FldDate"])) ? null : (DateTime?)reader["FldDate"];

                    ValidValueCacheKey key = new ValidValueCacheKey(validValue.TableID, validValue.FieldID);

                    // Rows arrive ordered by TableID, FieldID, IndexID, so each list ends up in
                    // IndexID order.
                    if (!validValueCache.ContainsKey(key))
                    {
                        validValueCache.Add(key, new List<ValidValue>());
                    }

                    validValueCache[key].Add(validValue);
                }
            }

            //Cache all UDF
            using (DbDataReader reader = QueryUtils.ExecuteReader(QueryUtils.FormatQuery(UDFLoadCacheQuery)))
            {
                while (reader.Read())
                {
                    string tableID = (string)reader["TableID"];

                    UDF udf = new UDF();
                    udf.FieldID = (short)reader["FieldID"];
                    udf.AliasID = (string)reader["AliasID"];
                    udf.Descr = (IsNull(reader["Descr"])) ? null : (string)reader["Descr"];
                    udf.TypeID = (IsNull(reader["TypeID"])) ? null : (string)reader["TypeID"];
                    udf.EditTypeID = (IsNull(reader["EditType"])) ? null : (string)reader["EditType"];
                    udf.SizeID = (IsNull(reader["SizeID"])) ? null : (short?)reader["SizeID"];
                    udf.EditSize = (IsNull(reader["EditSize"])) ? null : (short?)reader["EditSize"];
                    udf.Dflt = (IsNull(reader["Dflt"])) ? null : (string)reader["Dflt"];
                    udf.NotNull = (IsNull(reader["NotNull"])) ? null : (string)reader["NotNull"];
                    udf.IndexID = (IsNull(reader["IndexID"])) ? null : (string)reader["IndexID"];
                    udf.RTable = (IsNull(reader["RTable"])) ? null : (string)reader["RTable"];
                    udf.RField = (IsNull(reader["RField"])) ? null : (short?)reader["RField"];
                    udf.Action = (IsNull(reader["Action"])) ? null : (string)reader["Action"];
                    udf.DfltDate = (IsNull(reader["DfltDate"])) ? null : (DateTime?)reader["DfltDate"];

                    // A field without valid values gets null here, not an empty list.
                    udf.ValidValues = GetValidValues(tableID, udf.FieldID);

                    if (!udfCache.ContainsKey(tableID))
                    {
                        udfCache.Add(tableID, new List<UDF>());
                    }

                    // Rows are ordered by TableID, FieldID, so each table's list is in FieldID
                    // order.
                    udfCache[tableID].Add(udf);
                }
            }

            //Cache all UDT
            using (DbDataReader reader = QueryUtils.ExecuteReader(QueryUtils.FormatQuery(UDTLoadCacheQuery)))
            {
                while (reader.Read())
                {
                    UDT udt = new UDT();
                    udt.TableName = (string)reader["TableName"];
                    // A plain cast is enough because the query wraps Descr in ISNULL(...,''), so
                    // it never comes back as NULL.
                    udt.Description = (string)reader["Descr"];
                    // OUTB holds the name without '@' while CUFD holds it with one, so "ABC" finds
                    // its fields under "@ABC". A table with no user fields gets null.
                    udt.Fields = GetUDFs(string.Format("@{0}", udt.TableName));

                    // Add throws on a duplicate name. The clear at the start of Load() keeps a
                    // reload from doing so.
                    udtCache.Add(udt.TableName, udt);
                }
            }
        }

        /// <summary>
        /// Gets the UDFList by TableID from the cache
        /// </summary>
        /// <param name="tableID">TableID to search for</param>
        /// <returns>The UDFList from the cache or null</returns>
        private List<UDF> GetUDFs(string tableID)
        {
            if (!udfCache.ContainsKey(tableID))
            {
                return null;
            }

            return udfCache[tableID];
        }

        /// <summary>
        /// Gets the valid values by TableID and FieldID from cache
        /// </summary>
        /// <param name="tableID">TableID to search for</param>
        /// <param name="fieldID">FieldID to sarch for</param>
        /// <returns>The valid value list from the cache or null</returns>
        private List<ValidValue> GetValidValues(string tableID, short fieldID)
        {
            ValidValueCacheKey key = new ValidValueCacheKey(tableID, fieldID);

            if (!validValueCache.ContainsKey(key))
            {
                return null;
            }

            return validValueCache[key];
        }

        private bool IsNull(object o)
        {
            // The reader returns DBNull.Value for SQL NULL, not null, so both are checked.
            return o == null || o == DBNull.Value;
        }
    }
}
