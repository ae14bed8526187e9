/*
 * Builds, once, the set of user tables named by the exclude file, by matching every user table in
 * the company database against the lines of UDTExcludeList.txt. The constructor reads the table
 * names and the file lines, both upper-cased. Contains upper-cases its argument too, so lookups
 * ignore case.
 */
using System.Collections.Generic;
using System.IO;
using System.Data.Common;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;
using BrilaNix.Data;

namespace BrilaNix.Logic
{

    /*
     * <SUMMARY>Single instance class, so that the excludelist file is only accessed once.</SUMMARY>
     */
    class UDTExcludeList
    {
        const string GetAllTableNamesQuery = "SELECT SUBSTRING([name],2,LEN([name])) AS [UDT] FROM sys.objects WHERE [type] = 'U' AND NAME LIKE '@%'";
        const string GetAllTableNamesQuery_Hana = @"
            SELECT SUBSTRING(object_name,2,LENGTH(object_name)) AS ""UDT"" 
            FROM sys.objects 
            WHERE schema_name = '{0}'
            AND object_type = 'TABLE'
            AND object_name LIKE '@%'";

        static UDTExcludeList instance;
        public static UDTExcludeList Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UDTExcludeList();
                }
                return instance;
            }
        }

        readonly string ExcludeListFilePath = Path.Combine(Logic.Global.Module.XmlPath, "UDTExcludeList.txt");
        List<string> excludeList = new List<string>();

        /// <summary>
        /// Collects all UDTs that match an entry of the UDTExcludeList.txt file
        /// </summary>
        private UDTExcludeList()
        {

            // get all UDT names from DB
            List<string> tblNames = new List<string>();
            List<string> toExcludeTableNames = new List<string>();

            string query = GetAllTableNamesQuery;

            //if query for HANA
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                // On HANA the schema to search is the company database name.
                query = string.Format(GetAllTableNamesQuery_Hana, 
                    SwissAddonFramework.B1Connector.GetB1Connector().Company.CompanyDB);
            }


            using (DbDataReader dbDataReader = SQL.ExecuteReader(query))
            {
                while (dbDataReader.Read())
                {
                    tblNames.Add(dbDataReader.GetString(0).ToUpper());
                }
            }

            // get all table names to exclude from the file
            using (StreamReader reader = new StreamReader(ExcludeListFilePath))
            {
                // A missing file makes StreamReader throw out of the constructor, so Instance
                // stays null and the next access tries again.
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    toExcludeTableNames.Add(line.Trim().ToUpper());
                }
            }

            // check all keys in
            foreach (string tblName in tblNames)
            {
                foreach (string tableString in toExcludeTableNames)
                {
                    // An entry matches a table exactly or, when it ends in '*', by the prefix
                    // before its last '*'. For entry ABC* the prefix is ABC, so ABC_ITEMS matches
                    // and AB does not. The break adds each table at most once.
                    if (tableString == tblName || (tableString.EndsWith("*") && tblName.StartsWith(tableString.Substring(0, tableString.LastIndexOf('*')))))
                    {
                        excludeList.Add(tblName);
                        break;
                    }
                }
            }
        }

        public bool Contains(string tableName)
        {
            return this.excludeList.Contains(tableName.ToUpper());
        }
    }
}
