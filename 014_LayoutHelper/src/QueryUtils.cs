using System;
using System.Data;
using System.Data.Common;
using SwissAddonFramework;
using SwissAddonFramework.Utils;

namespace LayoutHelper
{
    /// <summary>
    /// Runs the designer's SQL on the company database. Queries are written in MSSQL syntax; with
    /// dbindependent they are converted for the engine in use (FormatQuery), without it they run as
    /// given. A text may hold several statements separated by "/**/;".
    /// </summary>
    public class QueryUtils
    {
        public const string StatementSeparator = "/**/;";

        /// <summary>
        /// Converts an MSSQL query for HANA when the company runs on HANA, else returns it unchanged.
        /// </summary>
        public static string FormatQuery(string mssqlQuery)
        {
            if (Global.DbType == Global.DATABASE.HANA)
                return Hana.ConvertSqlQuery2HanaQuery(mssqlQuery);
            return mssqlQuery;
        }

        /// <summary>
        /// The query is in MSSQL syntax and converted for the engine in use.
        /// </summary>
        public static DbDataReader ExecuteQueries(string sql)
        {
            return ExecuteQueries(sql, true);
        }

        public static DbDataReader ExecuteQueries(string sql, bool dbindependent)
        {
            return ExecuteQueries(sql, dbindependent, 0, true);
        }

        /// <summary>
        /// Runs the statements in order on one connection and returns the rows of the last one that
        /// returns any (all rows are read before the connection closes). commandTimeout 0 keeps the
        /// driver's default. With closeConnection false the connection stays open for the reader of
        /// a single statement and closes with it.
        /// </summary>
        public static DbDataReader ExecuteQueries(string sql, bool dbindependent, int commandTimeout, bool closeConnection)
        {
            if (dbindependent)
                sql = FormatQuery(sql);
            string[] statements = sql.Split(new string[] { StatementSeparator }, StringSplitOptions.RemoveEmptyEntries);

            DbConnection con = B1Connector.GetB1Connector().CreateConnection();
            con.Open();
            try
            {
                if (!closeConnection && statements.Length == 1)
                    return CreateCommand(con, statements[0], commandTimeout).ExecuteReader(CommandBehavior.CloseConnection);

                DataTable result = new DataTable();
                foreach (string statement in statements)
                {
                    if (statement.Trim() == "")
                        continue;
                    using (DbDataReader reader = CreateCommand(con, statement, commandTimeout).ExecuteReader())
                    {
                        if (reader.FieldCount > 0)
                        {
                            result = new DataTable();
                            result.Load(reader);
                        }
                    }
                }
                con.Close();
                return result.CreateDataReader();
            }
            catch
            {
                con.Close();
                throw;
            }
        }

        public static int ExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(sql, true);
        }

        /// <summary>
        /// Returns the rows affected by all statements together.
        /// </summary>
        public static int ExecuteNonQuery(string sql, bool dbindependent)
        {
            if (dbindependent)
                sql = FormatQuery(sql);
            int count = 0;
            using (DbConnection con = B1Connector.GetB1Connector().CreateConnection())
            {
                con.Open();
                foreach (string statement in sql.Split(new string[] { StatementSeparator }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (statement.Trim() != "")
                        count += CreateCommand(con, statement, 0).ExecuteNonQuery();
                }
            }
            return count;
        }

        private static DbCommand CreateCommand(DbConnection con, string sql, int commandTimeout)
        {
            DbCommand cmd = con.CreateCommand();
            cmd.CommandText = B1Connector.HanaSelectTop(sql);
            if (commandTimeout > 0)
                cmd.CommandTimeout = commandTimeout;
            return cmd;
        }
    }
}
