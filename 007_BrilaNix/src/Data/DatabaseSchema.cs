/*
 * Answers catalog questions about tables and columns, with one query for HANA and another for SQL
 * Server. The HANA queries read sys.objects, sys.columns and sys.data_types, limited to the schema
 * named by the company database. The SQL Server queries read sys.objects, sys.columns and
 * sys.types in the current database. Each method sends a single scalar query and takes a null
 * result to mean "not found". Table and column names are embedded as literals after their single
 * quotes are doubled.
 */
using System;
using LayoutHelper;
using SwissAddonFramework;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Utils;

namespace BrilaNix.Data
{
    internal class DatabaseSchema
    {
        /// <summary>
        /// return true if the table exists in the database
        /// </summary>
        /// <returns></returns>
        public static bool TableExists(string tableName)
        {
            // HANA matches the company schema and object type TABLE; SQL Server matches type 'U',
            // a user table.
            var query = string.Empty;

            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                query = string.Format(
                    @"
                    SELECT 1 FROM sys.objects
                    WHERE schema_name = '{0}'
                    AND object_name = '{1}'
                    AND object_type = 'TABLE'", 
                    B1Connector.GetB1Connector().Company.CompanyDB, escapeLiteral(tableName));
            }
            else
            {
                query = string.Format(
                    @"
                    SELECT 1 FROM sys.objects
                    WHERE [name] = '{0}'
                    AND [type] = 'U'", escapeLiteral(tableName));
            }

            object result = SwissAddonFramework.Utils.SQL.ExecuteScalar(query);

            // ExecuteScalar yields null when there is no row, so a missing table gives false.
            return result != null;
        }

        public static bool ColumnExists(string tableName, string columnName)
        {
            var query = string.Empty;

            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                query = string.Format(
                    @"
                    SELECT 1 
                    FROM sys.columns AS sc
                    JOIN sys.objects AS so ON (so.schema_name = sc.schema_name AND so.object_oid = sc.table_oid)
                    WHERE so.schema_name = '{0}'
                    AND so.object_type = 'TABLE'
                    AND so.object_name = '{1}'
                    AND sc.column_name = '{2}'", 
                    B1Connector.GetB1Connector().Company.CompanyDB, escapeLiteral(tableName), escapeLiteral(columnName));
            }
            else
            {
                // This query filters on object and column name only, with no object-type
                // condition.
                query = string.Format(
                    @"
                    SELECT 1
                    FROM sys.objects AS so
                    JOIN sys.columns AS sc ON (sc.object_id = so.object_id)
                    WHERE so.[name] = '{0}'
                    AND sc.[name] = '{1}'", escapeLiteral(tableName), escapeLiteral(columnName));
            }

            // A returned row means the column exists; no row gives null and therefore false.
            object result = SwissAddonFramework.Utils.SQL.ExecuteScalar(query);

            return result != null;
        }

        /// <summary>
        /// this returns the data type name as it exists in our SQL dialect not the system_type name nor the user_type name found in sys.type
        /// </summary>
        /// <returns></returns>
        public static string GetColumnDataType(string tableName, string columnName)
        {
            var query = string.Empty;

            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                // type_name comes from sys.data_types, matched to the column through data_type_id.
                query = string.Format(@"
                SELECT dt.type_name
                FROM sys.columns AS sc
                JOIN sys.objects AS so ON (so.schema_name = sc.schema_name AND so.object_oid = sc.table_oid)
                JOIN sys.data_types AS dt ON (dt.type_id = sc.data_type_id)
                WHERE so.schema_name = '{0}'
                AND so.object_type = 'TABLE'
                AND so.object_name = '{1}'
                AND sc.column_name = '{2}'", 
                B1Connector.GetB1Connector().Company.CompanyDB, escapeLiteral(tableName), escapeLiteral(columnName));
            }
            else
            {
                // The type name comes from sys.types, joined on system_type_id.
                query = string.Format(
                    @"
                    SELECT st.[name]
                    FROM sys.objects AS so
                    JOIN sys.columns AS sc ON (sc.object_id = so.object_id)
                    join sys.types AS st ON (st.system_type_id = sc.system_type_id)
                    WHERE so.[name] = '{0}'
                    AND sc.[name] = '{1}'", escapeLiteral(tableName), escapeLiteral(columnName));
            }

            object result = SwissAddonFramework.Utils.SQL.ExecuteScalar(query);

            // Null tells the caller the column was not found, as opposed to an empty type name.
            if (result == null)
            {
                return null;
            }

            return result.ToString();
        }

        /// <summary>
        /// Doubles single quotes so a name stays inside its SQL literal, for example a'b becomes
        /// a''b; null stays null.
        /// </summary>
        private static string escapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
