/*
 * Stores, per search category, which table columns take part in a search and whether each one is
 * switched on, as records of the COR_SEARCH_USERFS user table read and written through the
 * DTOUserTable base class. The nested DictCatTbl lists, for every category, the tables and the SQL
 * column conditions that define its searchable columns. CheckConsistenceAndFill compares those
 * against the live database schema, flags records of vanished columns as deleted and inserts
 * deactivated records for new ones, while IsAligned only counts both sides to tell whether that
 * sync is needed. SetDefaultFields switches a category's records to a fixed default set, and the
 * static lookup methods read them back. Every document category listed in dummyDoc is stored and
 * looked up under the single category DOC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework;

using SwissAddonFramework.Language;


namespace GarsaTia.Data {
    /// <summary>
    /// One record per category, table and column combination. The attributes on the persisted
    /// properties define the user table columns, which the where clauses in this class address as
    /// U_Field, U_Table, U_Category and U_Act, together with the U_DeletedF flag inherited from the
    /// base.
    /// </summary>
    [Description("User field settings")]
    [Tablename("COR_SEARCH_USERFS")]
    class UserFieldSettingsDTO : DTOUserTable {
        #region cons
        public UserFieldSettingsDTO() {
        }
        #endregion

        #region members
        protected string field;
        protected string table;
        protected string category;
        /// <summary>
        /// Holds the stored activation flag as "Y" or "N"; the Activated property is the boolean
        /// view of it.
        /// </summary>
        protected string activated;
        /// <summary>
        /// Holds "Y" when the column name starts with "U_", otherwise "N"; the static methods set
        /// it, and no public setter exists.
        /// </summary>
        protected string udf;
        /// <summary>
        /// Cache for the Description property; stays null until the getter first runs and is never
        /// reset, so later changes to Field, Table or Category do not change an already computed
        /// description.
        /// </summary>
        private string description;
        #endregion

        #region fields
        [Description("Field")]
        [DefaultValue("")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(64)]
        [ToPersist]
        public string Field {
            get {
                return field;
            }
            set {
                field = value;
            }
        }

        [Size(64)]
        [Description("Table")]
        [ToPersist]
        [DefaultValue("")]
        [FieldType(FieldTypes.db_Alpha)]
        public string Table {
            get {
                return table;
            }
            set {
                table = value;
            }
        }

        [Description("Category")]
        [Size(64)]
        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("")]
        [ToPersist]
        public string Category {
            get {
                return category;
            }
            set {
                category = value;
            }
        }        

        /// <summary>
        /// Private, so callers go through Activated; it is persisted as a one-character column
        /// whose default is "Y".
        /// </summary>
        [FieldType(FieldTypes.db_Alpha)]
        [Description("Activated")]
        [DefaultValue("Y")]
        [Size(1)]
        [ToPersist]
        private string Act {
            get {
                return activated;
            }
            set {
                activated = value;
            }
        }

        /// <summary>
        /// True only when the stored value is exactly "Y"; null, "N" or any other text reads as
        /// false. Setting it writes "Y" or "N".
        /// </summary>
        public bool Activated {
            get {
                return Act == "Y";
            }
            set {
                Act = value ? "Y" : "N";
            }
        }

        /// <summary>
        /// Private and persisted; outside code reads it only through UDF, and the static methods
        /// fill it from the "U_" prefix of the column name.
        /// </summary>
        [FieldType(FieldTypes.db_Alpha)]
        [ToPersist]
        [Description("User Def. Field")]
        [Size(1)]
        [DefaultValue("Y")]
        private string IsUDF {
            get {
                return udf;
            }
            set {
                udf = value;
            }
        }

        /// <summary>
        /// True only for the stored value "Y", so a record whose flag was never set reads as not
        /// user-defined.
        /// </summary>
        public bool UDF {
            get {
                return IsUDF == "Y";
            }
        }

        /// <summary>
        /// Computes a display label once and caches it. A user-defined column gets its label from
        /// the database's user field definitions. Four category, table and column combinations get
        /// dedicated translation keys, and every other column gets the key category_field.
        /// </summary>
        public string Description {            
            get {
                // Only the first call does any work; a label that resolves to null is looked up
                // again on the next call.
                if (description == null) {
                    //check if UDF
                    if (UDF) {
                        //load description from CUFD
                        string query = @"SELECT Descr 
                                    FROM [CUFD]
                                    WHERE TableID = '@P1' AND AliasID = '@P2'";
                        //AliasID is without the U_ prefix
                        string aliasId = field.Remove(0, 2);
                        // The column name loses its first two characters, so "U_Color" is looked
                        // up as alias "Color" in the table named by Table. Both values have their
                        // quotes doubled before being inlined into the query.
                        query = query.Replace("@P1", EscapeSql(table));
                        query = query.Replace("@P2", EscapeSql(aliasId));

                        // If a row is found with a non-null Descr, that text becomes the label.
                        // Otherwise the label stays the alias without its prefix, for example
                        // "Color".
                        try {
                            using (var r = B1Connector.GetB1Connector().ExecuteQuery(query))
                                if (r.Read())
                                    aliasId = r.IsDBNull(0) ? aliasId : (string)r[0];
                            // The label is cached even when no definition row was found, so the
                            // fallback alias is not queried again for this instance.
                            description = aliasId;

                        }
                        catch (Exception exc) {
                            // A failed query is logged, not thrown, and the label falls back to
                            // the column name without its first two characters.
                            Debug.WriteMessage(exc, Debug.DebugLevel.ERROR);
                            description = field.Remove(0, 2);
                        }
                    } else if(category == "WOR" && table == "WOR1" && field == "ItemCode"){
                        // WOR has an ItemCode column in both OWOR and WOR1, so the general key
                        // "WOR_ItemCode" alone could not tell them apart; the WOR1 column gets its
                        // own key.
                        description = LanguageManager.T(Global.AddOn, "WOR_WOR1_ItemCode");
                        
                    } else if (category == "OP" && table == "OCPR" && field == "Name") {
                        // OP lists a Name column in both OOPR and OCPR; the contact person's Name
                        // in OCPR gets its own key, while the OOPR column uses "OP_Name".
                        description = LanguageManager.T(Global.AddOn, "OP_CPName");

                    }
                    else if (category == "JDT" && table == "JDT1" && field == "Ref1")
                    {
                        // JDT has Ref1 and Ref2 in both OJDT and JDT1; the line-level columns get
                        // separate keys and the header columns keep "JDT_Ref1" and "JDT_Ref2".
                        description = LanguageManager.T(Global.AddOn, "JDT1_Ref1");
                    }
                    else if (category == "JDT" && table == "JDT1" && field == "Ref2")
                    {
                        description = LanguageManager.T(Global.AddOn, "JDT1_Ref2");
                    }
                    else {
                        // Document categories share one set of translations, so category "SOR"
                        // with field "DocNum" uses key "DOC_DocNum", and category "BP" with field
                        // "CardName" uses "BP_CardName".
                        string lang_category = (dummyDoc.Contains(category)) ? "DOC" : category;
                        description = LanguageManager.T(Global.AddOn, lang_category + "_" + field);
                    }
                }
                return description;
            }
        }
        #endregion fields
        #region static functions

        /// <summary>
        /// Category codes that all store and read their settings under "DOC". Every static method
        /// maps through this list before it builds a query, so a record is never saved under, say,
        /// "SOR" by these methods.
        /// </summary>
        protected static List<string> dummyDoc = new List<string>() { "POR", "PGRPO", "PGR", "PDPIN", "PIN", "PRIN", "SQT", "SOR", "SDL", "SRT", "SDPIN", "SDPRQ", "SIN", "SRIN", "SCM" };

        /// <summary>
        /// Doubles single quotes so that a value can sit inside a quoted SQL literal, turning
        /// O'Neil into O''Neil. A null input returns null, which string concatenation then inserts
        /// as empty text.
        /// </summary>
        private static string EscapeSql(string value) {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Looks up the setting by category and column only, ignoring the table. When the column
        /// appears under several tables of the category, the first record returned decides.
        /// </summary>
        public static bool IsActivated(string category, string field) {
            UserFieldSettingsDTO dto = new UserFieldSettingsDTO();
            // Document categories are mapped to DOC before the lookup, so "PIN" and "SDL" read the
            // same records.
            category = (dummyDoc.Contains(category)) ? "DOC" : category;
            List<IDTO> fieldSettings = dto.DAO.GetByWhereClause("WHERE U_DeletedF<>'Y' AND U_Category='" + EscapeSql(category) + "' AND U_Field='" + EscapeSql(field) + "'");

            if (fieldSettings.Count > 0)
                return ((UserFieldSettingsDTO)fieldSettings[0]).Activated;
            else {
                // No record yet: a new, activated record is saved with its Table left unset and is
                // returned as active, so an unknown column counts as searchable from its first
                // use.
                dto = new UserFieldSettingsDTO();
                dto.Category = category;
                dto.Field = field;
                dto.Activated = true;
                // A column counts as user-defined purely by its "U_" prefix.
                dto.IsUDF = field.StartsWith("U_") ? "Y" : "N";
                dto.Save();
                return dto.Activated;
            }
        }

        /// <summary>
        /// Updates or creates the setting for one category, table and column combination and saves
        /// it with the requested state.
        /// </summary>
        public static void Activate(string category, string field, string table, bool isActivated) {
            UserFieldSettingsDTO dto = new UserFieldSettingsDTO();
            category = (dummyDoc.Contains(category)) ? "DOC" : category;
            List<IDTO> fieldSettings = dto.DAO.GetByWhereClause("WHERE U_DeletedF<>'Y' AND U_Category='" + EscapeSql(category) + "' AND U_Field='" + EscapeSql(field) + "' AND U_Table='" + EscapeSql(table) + "'");

            // An existing record keeps its Code and other values; only its activation changes
            // before the save.
            if (fieldSettings.Count > 0)
                dto = (UserFieldSettingsDTO)fieldSettings[0];
            else {
                // A new record gets the mapped category, so a caller passing "SQT" creates a
                // record under DOC.
                dto = new UserFieldSettingsDTO();
                dto.Category = category;
                dto.Field = field;
                dto.Table = table;
                dto.IsUDF = field.StartsWith("U_") ? "Y" : "N";
            }
            dto.Activated = isActivated;
            dto.Save();
        }

        /// <summary>
        /// Syncs the settings table with the schema for every table of every category in
        /// DictCatTbl. For each table it first marks records as deleted whose column no longer
        /// exists in that table. It then inserts deactivated records for every matching column not
        /// yet registered. New columns therefore appear in the settings switched off until a user
        /// or SetDefaultFields turns them on.
        /// </summary>
        public static void CheckConsistenceAndFill() {
            // DictCatTbl is a static dictionary 
            foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> tableCategory in DictCatTbl.Dictionary){
                // The category key is used as U_Category both in the queries and for the inserted
                // records.
                var cat = tableCategory.Key;
                // Each entry pairs a table name with the column condition text defined in
                // DictCatTbl.
                var tableColumns = tableCategory.Value;
				
                // Each table is processed and committed separately, so the same table under two
                // categories, such as OCRD, gets its own records per category.
                foreach (var table in tableColumns){
                    // Search for Tables and fields in Table [@COR_SEARCH_USERFS] not any longer in
                    // Enterprise Search [DictCatTbl.Dictionary] --> those are to delete
                    var queryToDelete= @"SELECT DISTINCT Code
                                    FROM [@COR_SEARCH_USERFS] T1
                                    WHERE T1.U_Category = '@P2' 
                                            AND T1.U_Table = '@P1'
		                                    AND T1.U_DeletedF<>'Y'
		                                    AND T1.U_Field NOT IN (
								                                    SELECT name
								                                    FROM syscolumns
								                                    WHERE [id] = OBJECT_ID('@P1')
								                                    )";
                    // @P1 fills both the U_Table comparison and the OBJECT_ID lookup, so a record
                    // is deleted only when its column is missing from that exact table.
                    queryToDelete = queryToDelete.Replace("@P1", table.Key);
                    queryToDelete = queryToDelete.Replace("@P2", cat);

					// All fields from SAP
					var querySAP= @"SELECT DISTINCT name
                                    FROM syscolumns T1
                                    WHERE [id] = OBJECT_ID('@P1') AND name LIKE 'U[_]%' AND name NOT IN 
                                    (
                                        SELECT T2.U_Field 
                                        FROM [@COR_SEARCH_USERFS] T2
                                        WHERE T2.U_Category = '@P2' AND T2.U_DeletedF<>'Y' AND T2.U_Table = '@P1'
                                    )
                                    
                                    UNION

                                    -- select CHOOSEN FIELDS
                                    SELECT DISTINCT name
                                    FROM syscolumns T1
                                    WHERE [id] = OBJECT_ID('@P1') AND (@P3) AND name NOT IN 
                                    (
                                        SELECT T2.U_Field 
                                        FROM [@COR_SEARCH_USERFS] T2
                                        WHERE T2.U_Category = '@P2' AND T2.U_DeletedF<>'Y' AND T2.U_Table = '@P1'
                                    )";
                    // By default the insert query takes every "U_" column of the table plus the
                    // columns matched by the category's condition. The SWA_CT_PRJ and SWA_CT_SUB
                    // categories replace it with the condition alone, so only their listed columns
                    // are registered.
                    switch(cat) {
                        case "SWA_CT_PRJ":
                            querySAP= @"SELECT DISTINCT name
                                    FROM syscolumns T1
                                    WHERE [id] = OBJECT_ID('@P1') AND (@P3) AND name NOT IN 
                                    (
                                        SELECT T2.U_Field 
                                        FROM [@COR_SEARCH_USERFS] T2
                                        WHERE T2.U_Category = '@P2' AND T2.U_DeletedF<>'Y' AND T2.U_Table = '@P1'
                                    )";
                            // Exits the SWA_CT_PRJ case after swapping in the condition-only
                            // query.
                            break;
                        case "SWA_CT_SUB":
                            querySAP= @"SELECT DISTINCT name
                                    FROM syscolumns T1
                                    WHERE [id] = OBJECT_ID('@P1') AND (@P3) AND name NOT IN 
                                    (
                                        SELECT T2.U_Field 
                                        FROM [@COR_SEARCH_USERFS] T2
                                        WHERE T2.U_Category = '@P2' AND T2.U_DeletedF<>'Y' AND T2.U_Table = '@P1'
                                    )";
                            // Exits the SWA_CT_SUB case after swapping in the condition-only
                            // query.
                            break;
                        default:
                            // Every other category keeps the default query that also takes the
                            // "U_" columns.
                            break;
                    }
                    // The same substitutions apply to both query variants. The table name goes
                    // into the literals and OBJECT_ID, and @P3 inserts the raw OR-joined column
                    // condition, such as name='ItemCode' OR name='ItemName'.
                    querySAP = querySAP.Replace("@P1", table.Key);
                    querySAP = querySAP.Replace("@P2", cat);
                    querySAP = querySAP.Replace("@P3", table.Value);

                    // execute further actions
                    try {
                        // DELETE
                        using (var r = B1Connector.GetB1Connector().ExecuteQuery(queryToDelete)){
                            // Each stale record is loaded by its Code and saved with the deleted
                            // flag set, rather than removed. The U_DeletedF<>'Y' filters elsewhere
                            // then hide it.
                            while (r.Read()) {
                                var DTO = new UserFieldSettingsDTO();
                                // Code is set before Load, so Load reads the record that the query
                                // returned.
                                DTO.Code = r.GetString(0);
                                DTO.Load();
                                DTO.Deleted = true;
                                DTO.Save();
                            }
                        }
                        // INSERT
                        using (var r = B1Connector.GetB1Connector().ExecuteQuery(querySAP))
                        {
                            // Both halves of the insert query exclude columns that already have a
                            // non-deleted record for this category and table, so repeated runs add
                            // nothing new.
                            while (r.Read())
                            {
                                // The record is created with Activated set to false, so its
                                // activation is stored as "N". IsUDF is derived from the "U_"
                                // prefix of the column name.
                                var DTO = new UserFieldSettingsDTO()
                                {
                                    Category = tableCategory.Key,
                                    Field = r.GetString(0),
                                    Table = table.Key,
                                    IsUDF = (r.GetString(0).StartsWith("U_")) ? "Y" : "N",  // is UDF 
                                    Activated = false  
                                };
                                // Each new column is saved as its own record.
                                DTO.Save();
                            }
                        }
                    }
                    catch (Exception exc){

                        // An error for one table is logged and the loop moves on to the next
                        // table. If the delete pass fails, that table's insert pass is skipped for
                        // this run.
                        Debug.WriteMessage(exc, Debug.DebugLevel.ERROR);
                    }
                } // execute actions for given Table (as far as the SQL is concerning)
            } // finish all actions for each Category.Table entry
        }



		/// <summary>
		/// Tells whether the settings table matches the schema without changing anything. It counts
		/// the distinct table and column pairs the dictionary selects in the database, counts the
		/// distinct table and field pairs of non-deleted settings, and returns true only when both
		/// counts are equal and above zero.
		/// </summary>
		public static bool IsAligned() {
            // The first statement collects matching table and column pairs into the temporary
            // table #tblSAP; the per-table conditions are appended after WHERE.
            string query= @"SELECT DISTINCT t1.name AS B1Table, t2.name AS B1Field  
                            INTO #tblSAP 
                            FROM sysobjects t1 
                            INNER JOIN syscolumns t2 on t1.id = t2.id
                            WHERE ";
            // Walks every category and table of DictCatTbl to build one condition per table.
            foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> tableCategory in DictCatTbl.Dictionary) {
                var category = tableCategory.Key;
				var tableColumns = tableCategory.Value;
                foreach (var tblFieldList in tableColumns)
                {
                    var table = tblFieldList.Key;
					var fieldList = tblFieldList.Value;
                    string innerQuery = null;
                    // Mirrors CheckConsistenceAndFill: the two project and subscription categories
                    // count only their listed columns, while every other category also counts all
                    // "U_" columns of the table.
                    if(category == "SWA_CT_PRJ" || category == "SWA_CT_SUB") {
                        innerQuery= @"(t1.name = '@TblName' AND (@FieldList)) OR";
                    } else {
                    innerQuery= @"(t1.name = '@TblName' AND (@FieldList) OR (t1.name = '@TblName' AND t2.name LIKE 'U[_]%')) OR";
					}
                    // The table name is inlined into the fragment.
                    innerQuery = innerQuery.Replace("@TblName", table);
                    innerQuery = innerQuery.Replace("@FieldList", fieldList);
                    // The dictionary conditions say name='X', which would be ambiguous here
                    // because both sysobjects and syscolumns have a name column. This rewrite
                    // points them at the column alias t2. It only matches because the conditions
                    // are written without a space before "=".
                    innerQuery = innerQuery.Replace("name=", "t2.name=");
                    // Every fragment ends in " OR" so that the fragments can be chained.
                    query += innerQuery;
                }
            }
            // Drops the trailing " OR" (three characters) left by the last fragment.
            query = query.Remove(query.Length - 3);
            // Appends the count query. Because both sides use DISTINCT pairs, a table shared by
            // several categories, such as OCRD, is counted once on each side.
            query += @"
                                -- Enterprise Search Tables / Fields
                                SELECT COUNT(*) AS [SAP], (SELECT COUNT(*) 
					                                FROM
					                                (
					                                SELECT DISTINCT  U_Table AS EntSearchTable , U_Field AS EntSearchField 
					                                --INTO #tblEntSearch 
					                                FROM [@COR_SEARCH_USERFS] T0
					                                WHERE T0.U_DeletedF = 'N'
					                                ) AS Q1) AS [EntSearch]
                                FROM #tblSAP";

            // Both counts start at -1. If no row is read they stay equal, but the positive check
            // below still returns false.
            int numSAPTablesFieldCombination = -1;
            int numEntSearchTablesFieldCombination = -1;
            using (var r = B1Connector.GetB1Connector().ExecuteQuery(query)) {
                if (r.Read()) {
                    numSAPTablesFieldCombination = r.GetInt32(0);
                    numEntSearchTablesFieldCombination = r.GetInt32(1);
                }
            }
            // controlls 1 both numbers are equally and both are positive
            if(numSAPTablesFieldCombination == numEntSearchTablesFieldCombination && numSAPTablesFieldCombination>0){
                return true;
            }
            return false;
        }


        /// <summary>
        /// Counts non-deleted settings stored as active across all categories. The count is per
        /// record, so a column registered under two categories counts twice. It returns -1 when no
        /// row is read or the query fails.
        /// </summary>
        public static int CountActiveFields() {
            string query = @"SELECT COUNT(U_Act) AS 'Tot Active Fields'
                            FROM [@COR_SEARCH_USERFS]
                            WHERE U_Act = 'Y' AND U_DeletedF = 'N'";
            try {
                int count = -1;
                using (var r = B1Connector.GetB1Connector().ExecuteQuery(query))
                    if (r.Read())
                        count = r.GetInt32(0);
                return count ;

            } catch(Exception e) {
                Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                return -1;
            }
        }

        /// <summary>
        /// Resets a category to its default search columns: every non-deleted record of the
        /// category is switched on if its column is in the default list and off otherwise. Passing
        /// "ALL" runs this for each listed category in turn.
        /// </summary>
        public static void SetDefaultFields(string categoryCode) {
            if (categoryCode == "ALL") {
                // OAT, JDT and EQUIP are not in this list; OAT gets defaults only when requested
                // by name, and JDT and EQUIP have no case below.
                var cats = new List<string>() { "BPA", "BP", "BPC", 
                                                "DRF", "HEM", "ITM", "OP", "DOC", "SC", "CTR", "WOR",
                                                "SWA_CT_PRJ","SWA_CT_SUB",
                                                "BEAS_WORK_ORD"};
                foreach (var cat in cats)
                    SetDefaultFields(cat);
                return;
            }

            // Document codes map to DOC, so "SOR" resets the shared DOC records.
            categoryCode = (dummyDoc.Contains(categoryCode)) ? "DOC" : categoryCode;

            #region switch/case
            // Default column names per category; a column that exists in several tables of the
            // category is switched on in all of them.
            List<string> flds = null;
            switch (categoryCode) {
                case "BPA":
                    flds = new List<string>() { "ClgCode", "Details", "CardCode", "CardName" };
                    break;
                case "BP":
                    flds = new List<string>() { "CardCode", "CardName", "City", "Street", "ZipCode" };
                    break;
                case "BPC":
                    flds = new List<string>() { "Name", "E_MailL", "CardCode", "CardName", "CntctCode" };
                    break;
                case "DRF":
                    flds = new List<string>() { "DocNum", "CardCode", "CardName", "CntctCode", "Name", "ItemCode", "Dscription" };
                    break;
                case "HEM":
                    flds = new List<string>() { "lastName", "firstName" };
                    break;
                case "ITM":
                    flds = new List<string>() { "ItemCode", "ItemName", "CardCode", "CardName" };
                    break;
                case "OP":
                    flds = new List<string>() { "Name", "OpprId", "CardCode", "CardName", "Memo" };
                    break;
                case "DOC":
                    flds = new List<string>() { "DocNum", "CardCode", "CardName", "CntctCode", "Name", "ItemCode", "Dscription" };
                    break;
                case "SC":
                    flds = new List<string>() { "callID", "subject", "customer", "custmrName", "contctCode", "CntctCode", "Name" };
                    break;
                case "CTR":
                    flds = new List<string>() { "ContractID", "CstmrCode", "CstmrName", "CntctCode", "Name", "Descriptio" };
                    break;
                case "WOR":
                    flds = new List<string>() { "DocNum", "ItemCode", "CardCode", "ItemName" };
                    break;
                case "SWA_CT_PRJ":
                    flds = new List<string>() { "Code", "U_Name", "U_Description", "U_CardCode",
                        "U_CardName", "U_CntctName", "U_ChannelName","U_ChannelCntNm", "U_LeaderName", "U_CreateDate", "U_ChangeDate" };
                    break;
                case "SWA_CT_SUB":
                    flds = new List<string>() { "Code", "U_CardCode", "U_Subj", "U_Proj", "U_Rem", "U_CntctName", "U_CustRefNr", "CardName" };
                    break;
                case "BEAS_WORK_ORD":
                    // Lists "belnr_id" twice; List.Contains matches either entry the same way.
                    flds = new List<string>() { "belnr_id", "docentry", "belnr_id", "knd_id", "kndname", "itemcode", "project" };
                    break;
                // Object_Activities
                case "OAT":
                    // Object activities, registered in DictCatTbl under OAT.
                    flds = new List<string>() { "AbsID", "Descript" };
                    break;

                default:
                    // An unknown category leaves every record unchanged.
                    return;

            #endregion

            }
            // Selects the codes of every non-deleted record in the category, whatever its table.
            string queryToSet = @"SELECT Code
                                FROM [@COR_SEARCH_USERFS] T1
                                WHERE T1.U_Category = '@P1' AND U_DeletedF <> 'Y'";
            queryToSet = queryToSet.Replace("@P1", EscapeSql(categoryCode));

            try {
                using (var r = B1Connector.GetB1Connector().ExecuteQuery(queryToSet)) {
                    while (r.Read()) {
                        var DTO = new UserFieldSettingsDTO();
                        DTO.Code = r.GetString(0);
                        DTO.Load();
                        // The match is case-sensitive against the stored column name, so
                        // "ItemCode" turns on the DOC record for that column and every record not
                        // listed, including new "U_" columns, is turned off.
                        DTO.Activated = flds.Contains(DTO.Field);
                        DTO.Save();
                    }
                }
            } catch (Exception exc) {
                // A failure is logged and swallowed; records saved before the failure keep their
                // new state.
                Debug.WriteMessage(exc, Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Returns every non-deleted setting of the category, active or not, as typed objects. It
        /// returns an empty list rather than null when nothing matches.
        /// </summary>
        public static List<UserFieldSettingsDTO> GetAllFields(string category) {
            UserFieldSettingsDTO dto = new UserFieldSettingsDTO();
            category = (dummyDoc.Contains(category)) ? "DOC" : category;
            List<IDTO> fieldSettings = dto.DAO.GetByWhereClause("WHERE U_DeletedF<>'Y' AND U_Category='" + EscapeSql(category) + "'");
            if (fieldSettings.Count > 0) {
                List<UserFieldSettingsDTO> returnL = new List<UserFieldSettingsDTO>();
                foreach (var field in fieldSettings)
                    returnL.Add((UserFieldSettingsDTO)field);
                return returnL;
            } else
                return new List<UserFieldSettingsDTO>();
        }

        /// <summary>
        /// Returns the category's non-deleted settings whose activation is stored as "Y"; an empty
        /// list when none match.
        /// </summary>
        public static List<UserFieldSettingsDTO> GetActivatedFields(string category) {
            UserFieldSettingsDTO dto = new UserFieldSettingsDTO();
            category = (dummyDoc.Contains(category)) ? "DOC" : category;
            List<IDTO> fieldSettings = dto.DAO.GetByWhereClause("WHERE U_DeletedF<>'Y' AND U_Act='Y' AND U_Category='" + EscapeSql(category) + "'");
            if (fieldSettings.Count > 0) {
                List<UserFieldSettingsDTO> returnL = new List<UserFieldSettingsDTO>();
                foreach (var field in fieldSettings) {
                    // Re-checks the loaded value, the same condition the WHERE clause already
                    // applies.
                    if (((UserFieldSettingsDTO)field).Activated)
                        returnL.Add((UserFieldSettingsDTO)field);
                }
                return returnL;
            } else
                return new List<UserFieldSettingsDTO>();
        }

        /// <summary>
        /// Returns the category's non-deleted settings stored as "N". A record whose flag is null
        /// or anything other than "Y" or "N" appears in neither this list nor the activated one,
        /// though Activated reads it as false.
        /// </summary>
        public static List<UserFieldSettingsDTO> GetDeactivatedFields(string category) {
            UserFieldSettingsDTO dto = new UserFieldSettingsDTO();
            category = (dummyDoc.Contains(category)) ? "DOC" : category;
            List<IDTO> fieldSettings = dto.DAO.GetByWhereClause("WHERE U_DeletedF<>'Y' AND U_Act='N' AND U_Category='" + EscapeSql(category) + "'");
            if (fieldSettings.Count > 0) {
                List<UserFieldSettingsDTO> returnL = new List<UserFieldSettingsDTO>();
                foreach (var field in fieldSettings) {
                    if (!((UserFieldSettingsDTO)field).Activated)
                        returnL.Add((UserFieldSettingsDTO)field);
                }
                return returnL;
            }
            return new List<UserFieldSettingsDTO>();
        }

        #endregion static functions

        #region egal
        /// <summary>
        /// Two settings are equal when category, table, column, activation and user-defined flag
        /// match; Code and the cached description are not compared. An object of another type falls
        /// back to the base comparison.
        /// </summary>
        public override bool Equals(object obj) {
            try {
                if(this.GetType() == obj.GetType()) {
                    var other = (obj as UserFieldSettingsDTO);

                    return other.Category == Category &&
                                   other.Field == Field &&
                                   other.Table == Table &&
                                   other.Activated == Activated &&
                                   other.IsUDF == IsUDF;
                }
                else {
                    return base.Equals(obj);
                }
            }
            catch(Exception e) {
                // A null argument makes GetType throw; the catch logs it and returns false.
                Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                return false;

            }

        }
        public override int GetHashCode() {
            return base.GetHashCode();
        }
        #endregion

        #region class DictCatTbl
        /// <summary>
        /// static class defining the Dictionary DictCatTbl that contains all tables for multiple categories
        /// 
        /// in detail:
        /// A Dictionary that contains all table for categories.
        /// For each category there needs to be a key-value pair
        /// in this dictionary defining the key as the category - value contains the dictionary, and for this  dictionary the key value pair - and again the key - value - is defining
        /// that for the given category these tables are included   
        /// outward -> for each category there is one entry with a set of tables incl their columns
        /// inwards -> a table name and it's columns (two strings)
        /// </summary>
        public static class DictCatTbl {

            /// <summary>
            /// Built on the first read of Dictionary and then reused for all later reads.
            /// </summary>
            private static Dictionary<String, List<KeyValuePair<String, String>>> dict;

            /// <summary>
            /// dictionary that contains all the tables necessary for each category search
            /// </summary>
            // dictionary is of format Dictionary<Category, List<Table, String_field_list>>
            // for each category, list of tables, and for each table the column condition (names joined by OR)
            public static Dictionary<String, List<KeyValuePair<String, String>>> Dictionary {
                // Maps each category code to its tables; each table carries a SQL condition of
                // OR-joined name='Column' terms. CheckConsistenceAndFill and IsAligned insert
                // these conditions verbatim, so they must stay valid SQL and keep the exact
                // name='X' form without spaces.
                get {
                    if (dict == null) {
                        dict = new Dictionary<string, List<KeyValuePair<String, String>>>();

                        // Business Partner - Activity
                        List<KeyValuePair<String, String>> tables = new List<KeyValuePair<string, string>>();
                        // Each KeyValuePair pairs a table name with its column condition; the
                        // trailing spaces inside some conditions are harmless in SQL.
                        tables.Add(new KeyValuePair<string, String>("OCLG", "name='ClgCode' OR name='Details' "
                            + "OR name='CardCode' OR name='Tel' OR name='DocNum' OR name='Attachment' OR name='Notes' "));
                        tables.Add(new KeyValuePair<string, String>("OCRD", "name='CardName'"));
                        // A category may list several tables, and the same table, such as OCRD,
                        // may appear under several categories with different columns.
                        dict.Add("BPA", tables);

                        // BusinessPartner
                        tables = new List<KeyValuePair<string, string>>();
                        tables.Add(new KeyValuePair<string, string>("OCRD", "name='CardCode' OR name='CardName' OR name='Phone1' "
                            + "OR name='Phone2' OR name='Notes' OR name='LicTradNum' OR name='Cellular' OR "
                            + "name='E_Mail' OR name='CardFName' OR name='Free_Text' OR name='State1' OR name='State2' OR name='AddID'"));
                        tables.Add(new KeyValuePair<string, string>("CRD1", "name='City' OR name='Address' OR name='Address2' OR name='Address3' "
                            + "OR name='Block' OR name='Building' OR name='ZipCode' OR name='Street' OR name='Country'"));
                        tables.Add(new KeyValuePair<string, string>("OTER", "name='descript'"));
                        dict.Add("BP", tables);

                        // Business Partner Contact
                        tables = new List<KeyValuePair<string, string>>();
                        tables.Add(new KeyValuePair<string, string>("OCPR", "name='Name' OR name='Position' OR name='Address' OR name='Tel1' OR name='Tel2' OR"
                            + " name='Fax' OR name='E_MailL' OR name='Profession' OR name='Title' OR name='Notes1' OR name='Notes2'"));
                        tables.Add(new KeyValuePair<string, string>("OCRD", "name='CardCode' OR name='CardName' "));
                        dict.Add("BPC", tables);
                        
                        // Marketing Document - DOCUMENT DRAFT
                        tables = new List<KeyValuePair<string, string>>();
                        tables.Add(new KeyValuePair<string, string>("ODRF", "name='DocNum' OR name='CardCode' OR name='CardName' "
                            + "OR name='Address' OR name='Comments' OR name='Address2' OR name='LicTradNum' OR name='DocDate' OR name='DocDueDate'"));
                        tables.Add(new KeyValuePair<string, string>("DRF1", "name='ItemCode' OR name='Dscription'"));
                        tables.Add(new KeyValuePair<string, string>("OCPR", "name='CntctCode' OR name='Name'"));
                        dict.Add("DRF", tables);

                        // Human Resource Management - Employee		
                        tables = new List<KeyValuePair<string, string>>();
                        tables.Add(new KeyValuePair<string, string>("OHEM", "name='lastName' OR name='firstName' OR name='middleName' OR name='jobTitle' " 
                            + "OR name='officeTel' OR name='officeExt' OR name='mobile' "
                            + "OR name='email' OR name='pager' OR name='fax' OR name='CPF'"));
                        dict.Add("HEM", tables);
						
                        // InventoryItems
                        tables = new List<KeyValuePair<string, string>>();
                        tables.Add(new KeyValuePair<string, string>("OITM", "name='ItemCode' OR name='ItemName' OR name='FrgnName' OR name='SuppCatNum' OR name='UserText'"));
                        tables.Add(new KeyValuePair<string, string>("OCRD", "name='CardCode' OR name='CardName'"));
                        dict.Add("ITM", tables);

                        // Opportunities
                        tables = new List<KeyValuePair<string, string>>();
                        tables.Add(new KeyValuePair<string, string>("OOPR", "name='Name' OR name='Memo' OR name='OpprId'"));
                        tables.Add(new KeyValuePair<string, string>("OCRD", "name='CardCode' OR name='CardName'"));
                        tables.Add(new KeyValuePair<string, string>("OCPR", "name='CntctCode'"));
                        dict.Add("OP", tables);
						
                        // Marketing Documents
                        tables = new List<KeyValuePair<string, string>>();
                        tables.Add(new KeyValuePair<string, string>("OPOR", "name='DocNum' OR name='CardCode' OR name='CardName' OR name='Address' OR name='Address2' OR name='NumAtCard' OR name='Comments' " +
                            " OR name='LicTradNum' OR name='Project' OR name='DocDate' OR name='DocDueDate' OR name='CreateDate' OR name='BPChCode' OR name='BPChCntc'"));
                        tables.Add(new KeyValuePair<string, string>("POR1", "name='ItemCode' OR name='Dscription' OR name='FreeTxt' OR name='Text' OR name='SerialNum' OR name='CFOPCode' OR name='TaxCode' OR name='SubCatNum'"));
                        tables.Add(new KeyValuePair<string, string>("OCPR", "name='CntctCode' OR name='Name'"));
                        tables.Add(new KeyValuePair<string, string>("OSRI", "name='IntrSerial' OR name='SuppSerial'"));
                        tables.Add(new KeyValuePair<string, string>("OUSG", "name='Usage'"));
                        tables.Add(new KeyValuePair<string, string>("POR12", "name='TaxId0' OR name='TaxId1' OR name='Vehicle' OR name='Carrier'"));
                        // All document categories in dummyDoc use this DOC entry, with the
                        // purchase order tables describing their columns.
                        dict.Add("DOC", tables);

                        // Service Module - Service Call
                        tables = new List<KeyValuePair<string, string>>();
                        tables.Add(new KeyValuePair<string, string>("OSCL", "name='callID' OR name='subject' OR name='customer' OR name='custmrName' "
                            + "OR name='itemCode' OR name='itemName' OR name='descrption' OR name='resolution' "
                            + "OR name='manufSN' OR name='internalSN' OR name='createDate' OR name='DocNum'"));
                        tables.Add(new KeyValuePair<string, string>("OCPR", "name='CntctCode' OR name='Name'"));
                        dict.Add("SC", tables);

                        // Contracts
                        tables = new List<KeyValuePair<string, string>>();
                        tables.Add(new KeyValuePair<string, string>("OCTR", "name='ContractID' OR name='CstmrCode' OR "
                            + "name='CstmrName' OR name='Descriptio'"));
                        tables.Add(new KeyValuePair<string, string>("CTR1", "name='ItemCode' OR name='ItemName'"));
                        tables.Add(new KeyValuePair<string, string>("OCRD", "name='CardName' "));
                        tables.Add(new KeyValuePair<string, string>("OCPR", "name='CntctCode' OR name='Name'"));
                        dict.Add("CTR", tables);

                        // WorkOrders
                        tables = new List<KeyValuePair<string, string>>();
                        tables.Add(new KeyValuePair<string, string>("OWOR", "name='DocNum' OR name='ItemCode' OR name='Comments' OR name='JrnlMemo' OR name='CardCode'"));
                        tables.Add(new KeyValuePair<string, string>("WOR1", "name='ItemCode'"));
                        tables.Add(new KeyValuePair<string, string>("OITM", "name='ItemName' OR name='FrgnName' OR name='SuppCatNum'"));
                        dict.Add("WOR", tables);

                        #region userdefined tables
                            // PROJECTS
                        dict.Add("SWA_CT_PRJ", new List<KeyValuePair<string, string>>() { 
                                new KeyValuePair<string, string>("@SWA_CT_PRJ", "name='Code' OR name='U_Name' OR name='U_Description' "
                                        + "OR name='U_CardCode' OR name='U_CardName' OR name='U_CntctName' OR name='U_ChannelName' OR name='U_ChannelCntNm' OR name='U_LeaderName' "
                                        + "OR name='U_CreateDate' OR name='U_ChangeDate'  OR name='U_UserField1' OR name='U_UserField2' OR name='U_UserField3' "
                                        + "OR name='U_UserField4' OR name='U_UserField5' OR name='U_UserField6' OR name='U_UserField7' OR name='U_UserField8' "
                                        + "OR name='U_UserField9' ")
                                        });


                            // SUBSCRIPTIONS
                        dict.Add("SWA_CT_SUB", new List<KeyValuePair<string, string>>() { 
                                new KeyValuePair<string, string>("@SWA_CT_SUBSCR", "name='Code' OR name='U_CardCode' OR name='U_Subj' OR name='U_Proj' "
                                       + "OR name='U_Rem' OR name='U_CntctName' OR name='U_CustRefNr' "
                                       + "OR name='U_UserField1' OR name='U_UserField2' OR name='U_UserField3' OR name='U_UserField4' "
                                       + "OR name='U_UserField5' OR name='U_UserField6' OR name='U_UserField7' OR name='U_UserField8' "
                                       + "OR name='U_UserField9' "),
                                new KeyValuePair<string, string>("OCRD", "name='CardName'")
                                });

                                // EQUIPMENT - INSTALLED -> no userfields
                            dict.Add("EQUIP", new List<KeyValuePair<string, string>>() { 
                                new KeyValuePair<string, string>("OINS", "name='internalSN' OR name='manufSN' OR "
                                    + "name='customer' OR name='custmrName' OR name='itemCode'"),
                                });

                            // WORKORDER TABLE "beas_fthaupt"
                            dict.Add("BEAS_WORK_ORD", new List<KeyValuePair<string, string>>() { 
                                new KeyValuePair<string, string>("beas_fthaupt", "name='belnr_id' OR name='docentry' OR name='knd_id' OR "
                                    + "name='kndname' OR name='itemcode' OR name='project'"),
                                });

                        #endregion user-defined fields stuff
                        // Journal entry
                        tables = new List<KeyValuePair<string, string>>();
                        // OJDT and JDT1 both list Ref1 and Ref2; the Description property gives
                        // the JDT1 columns their own translation keys.
                        tables.Add(new KeyValuePair<string, string>("OJDT", "name='Number' OR name='TransCode' OR name='Indicator' OR name='Memo' OR name='Ref1' OR name='Ref2' OR name='Ref3'"));
                        tables.Add(new KeyValuePair<string, string>("JDT1", "name='Ref1' OR name='Ref2' OR name='Ref3Line'"));
                        dict.Add("JDT", tables);

                        tables = new List<KeyValuePair<string, string>>();
                        // Object activities: OAT matches a case in SetDefaultFields, which
                        // switches on AbsID and Descript by default.
                        tables.Add(new KeyValuePair<string, string>("OOAT", "name='AbsID' OR name='BpCode' OR name='BpName' OR name='Descript' OR name='Remarks'"));
                        tables.Add(new KeyValuePair<string, string>("OAT1", "name='ItemCode' OR name='ItemName' OR name='FreeTxt'"));
                        dict.Add("OAT", tables);

                    }
                    // Later reads return this same dictionary instance.
                    return dict;
                } // get 
            } // Dictionary
        } // DictCatTbl Class
        #endregion DictCatTbl class

    }
}
