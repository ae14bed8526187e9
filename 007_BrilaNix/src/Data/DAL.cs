/*
 * Runs a list of SQL statements on one new connection inside a single database transaction,
 * committing only after every statement has succeeded. On HANA the command's schema is set before
 * the transaction begins. Any failure is logged, rolled back if a transaction was started, and
 * rethrown.
 */
using System.Collections.Generic;
using BrilaNix.Logic;
using SwissAddonFramework;
using SwissAddonFramework.Utils;

namespace BrilaNix.Data
{
    internal class DAL
    {
        public static void ExecuteCommandsInTransaction(List<string> commands)
        {
            using (var conn = SwissAddonFramework.Utils.SQL.CreateConnection())
            {
                using (var command = conn.CreateCommand())
                {
                    try
                    {
                        command.CommandType = System.Data.CommandType.Text;

                        conn.Open();                        

                        if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                        {
                            UDTUtils.SetHanaSchema(command);
                        }

                        // If Open or the HANA schema step throws, Transaction is still null, so
                        // the catch skips the rollback.
                        command.Transaction = conn.BeginTransaction();

                        // Statements run in list order on the same command; an empty list just
                        // commits an empty transaction.
                        foreach (var query in commands)
                        {
                            command.CommandText = query;
                            command.ExecuteNonQuery();
                        }

                        command.Transaction.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        UDTUtils.Log(ex);

                        if (command.Transaction != null)
                        {
                            command.Transaction.Rollback();
                        }
                        // Rethrows the original exception, so callers still see it after the
                        // rollback.
                        throw;
                    }
                }
            }
        }
    }
}
