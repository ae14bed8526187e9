/*
 * Lists a table's column names by querying the database's system catalog, using a HANA query or an
 * SQL Server query depending on Global.DbType. ColumnExists builds on that list, so both answers
 * come from one catalog query per call.
 */
using System;
using System.Collections.Generic;
using SAPbobsCOM;
using SwissAddonFramework;

namespace RenvaTia.Database
{
    public class SchemaUtils
    {
        /// <summary>
        /// Matches the table by object name only, without a schema filter; {0} is the table name.
        /// </summary>
        private const string GETCOLUMNS_QUERY_SQL =
            @"
            SELECT sc.[name] 
            FROM sys.objects AS so
            JOIN sys.columns AS sc ON sc.object_id = so.object_id
            WHERE so.[name] = '{0}'";

        /// <summary>
        /// On HANA the schema is the company database name, only tables are matched, and the
        /// columns come back in their defined order.
        /// </summary>
        private const string GETCOLUMNS_QUERY_HANA =
           @"
            SELECT sc.column_name
            FROM sys.columns AS sc
            JOIN sys.objects AS so ON (so.schema_name = sc.schema_name AND so.object_oid = sc.table_oid)
            WHERE so.schema_name = '{0}'
            AND so.object_type = 'TABLE'
            AND so.object_name = '{1}'
            ORDER BY sc.position";

        public static bool ColumnExists(string tableName, string columnName)
        {
            List<string> columns = GetColumnNames(tableName);
            // List.Contains compares exactly and case-sensitively, and an unknown table yields an
            // empty list, so the result is false.
            bool columnExists = columns.Contains(columnName);
            return columnExists;
        }

        public static List<string> GetColumnNames(string tableName)
        {
            List<string> columns = new List<string>();

            string query = null;
            if (Global.DbType == Global.DATABASE.HANA)
            {
                query = string.Format(GETCOLUMNS_QUERY_HANA, EscapeSqlLiteral(((Company)B1Connector.GetB1Connector().Company).CompanyDB), EscapeSqlLiteral(tableName));
            }
            else
            {
                query = string.Format(GETCOLUMNS_QUERY_SQL, EscapeSqlLiteral(tableName));
            }
            using (System.Data.Common.DbDataReader reader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
                while (reader.Read())
                {
                    string columnName = reader[0].ToString();
                    columns.Add(columnName);
                }
            }
            return columns;
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes so a name such as O'X becomes O''X and stays inside the quoted
            // literal; null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
