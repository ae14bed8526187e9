/*
 * Finds which configured tables are missing their table or any of their columns in the database,
 * and lists what would have to be created for them. GetMissingSchemaInfo loads the existing table
 * names once. For each Config it then checks the table name and, through hasMissingFields, the
 * columns. Each hit becomes a SchemaInfo holding the handler's NameId, its table name and all
 * field names except Code.
 */
using LayoutHelper;
using SwissAddonFramework.Utils;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace BrilaNix.Logic.ImportExport
{
    public class SchemaInfo
    {
        public string UDTHandlerNameId { get; set; }

        public string TableName { get; set; }

        public List<string> FieldNames { get; set; }

        public static List<SchemaInfo> GetMissingSchemaInfo(List<Config> configList)
        {
            List<SchemaInfo> missingSchemaInfoList = new List<SchemaInfo>();

            List<string> allTables = getAllUDTs();

            foreach (Config config in configList)
            {
                // Table names are compared in upper case because getAllUDTs stores them
                // upper-cased, and the column check runs only when the table exists.
                if (!allTables.Contains(config.TableName.ToUpper()) || hasMissingFields(config))
                {
                    SchemaInfo info = new SchemaInfo();
                    info.UDTHandlerNameId = config.NameId;
                    info.TableName = config.TableName;
                    info.FieldNames = new List<string>();

                    // All non-Code fields are listed, not only the missing ones.
                    foreach (Field field in config.Fields)
                    {
                        if (field.FieldName.ToUpper() != "CODE")
                        {
                            info.FieldNames.Add(field.FieldName);
                        }
                    }

                    missingSchemaInfoList.Add(info);
                }
            }
            return missingSchemaInfoList;
        }

        private static List<string> getAllUDTs()
        {
            List<string> result = new List<string>();
            string query = QueryUtils.FormatQuery("SELECT [TableName] FROM [OUTB]");
            using (DbDataReader dbReader = SQL.ExecuteReader(query))
            {
                while (dbReader.Read())
                {
                    result.Add(dbReader["TableName"].ToString().ToUpper());
                }
            }
            return result;
        }

        private static bool hasMissingFields(Config config)
        {
            bool result = false;

            // Retrieve the columns
            List<string> columnList = new List<string>();
            string tableName = config.TableName == null ? null : config.TableName.Replace("'", "''");
            // The column rows belong to the table whose TableID is the table name with a leading
            // @.
            string query = QueryUtils.FormatQuery(String.Format("SELECT [AliasID] FROM [CUFD] WHERE [TableID] = '@{0}'", tableName));
            using (DbDataReader dbReader = SQL.ExecuteReader(query))
            {
                while (dbReader.Read())
                {
                    // AliasID is stored without the U_ prefix, so the prefix is added here:
                    // AliasID Price becomes U_PRICE, which matches a configured field named
                    // U_Price after upper-casing.
                    columnList.Add("U_" + dbReader["AliasID"].ToString().ToUpper());
                }
            }

            foreach(Field field in config.Fields)
            {
                // Code is skipped because it is not a user column, and the first absent field ends
                // the search.
                if(field.FieldName.ToUpper() != "CODE" && !columnList.Contains(field.FieldName.ToUpper()))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
    }
}
