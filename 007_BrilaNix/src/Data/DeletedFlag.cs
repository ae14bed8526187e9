/*
 * Adds a one-character user field DeletedF, default "N", to a given table when the database
 * catalog shows no U_DeletedF column on it. The check uses a per-database catalog query, and the
 * field is added through UserFieldsMD. DI API error -2004 shows a restart message and returns
 * without throwing. Any other failure is logged, rolled back if a transaction is open, and
 * rethrown wrapped.
 */
using System;
using SAPbobsCOM;
using LayoutHelper;
using SwissAddonFramework;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Utils;

namespace BrilaNix.Data
{
    internal class DeletedFlag
    {
        /// <summary>
        /// SQL Server check; {0} is the table name, and the column name is fixed.
        /// </summary>
        private const string ColExistsQueryTemplate = @"
            SELECT 1 FROM sys.objects AS so
            JOIN sys.columns AS sc ON sc.object_id = so.object_id
            WHERE so.[name] = '{0}'
            AND sc.[name] = 'U_DeletedF'";

        /// <summary>
        /// HANA check; {0} is the company schema and {1} the table name.
        /// </summary>
        private const string ColExistsQueryTemplate_Hana = @"
            SELECT 1 
            FROM sys.columns AS sc
            JOIN sys.objects AS so ON (so.schema_name = sc.schema_name AND so.object_oid = sc.table_oid)
            WHERE so.schema_name = '{0}'
            AND so.object_type = 'TABLE'
            AND so.object_name = '{1}'
            AND sc.column_name = 'U_DeletedF'";

        /// <summary>
        /// Does nothing when the column already exists, so repeated calls add the field only once.
        /// </summary>
        public static void CreateDeletedFlagColumn(string tableName)
        {
            if (!columnExists(tableName))
            {
                UserFieldsMD oUserFieldsMD = null;
                var oCompany = B1Connector.GetB1Connector().Company;

                try
                {
                    oUserFieldsMD = (UserFieldsMD)oCompany.GetBusinessObject(BoObjectTypes.oUserFields);

                    oUserFieldsMD.TableName = tableName;
                    oUserFieldsMD.Name = "DeletedF";
                    oUserFieldsMD.Description = "Deleted Flag";
                    oUserFieldsMD.Type = BoFieldTypes.db_Alpha;
                    oUserFieldsMD.Size = 1;
                    oUserFieldsMD.EditSize = 1;
                    oUserFieldsMD.DefaultValue = "N";

                    int result = oUserFieldsMD.Add();
                    if (result == -2004)
                    {
                        /// this error number indicates that the table directory is in a different state than the meta-directory ( = * ufd1 *)
                        /// this situation can be corrected by restarting SAP.
                        MessageBox.Show("Please restart SAP before continuing.", "OK");
                        // Returns normally with the field still missing, so a later call checks
                        // again and retries the Add.
                        return;
                    }

                    // Every other non-zero result is turned into an exception that carries the DI
                    // API error text.
                    if (result != 0)
                    {
                        string error = oCompany.GetLastErrorDescription();
                        throw new Exception(error);
                    }

                    if (oCompany.InTransaction)
                    {
                        oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                    }
                }
                catch (Exception exception)
                {
                    Logic.UDTUtils.Log(exception);

                    if (oCompany.InTransaction)
                    {
                        oCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                    }

                    var msg = string.Format("Failed to create UDF: U_DeletedF on table: {0}", tableName);

                    // Wraps the error with the table name and keeps the original as the inner
                    // exception.
                    throw new Exception(msg, exception);
                }
                finally
                {
                    if (oUserFieldsMD != null)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(oUserFieldsMD)) System.Runtime.InteropServices.Marshal.ReleaseComObject(oUserFieldsMD);
                        oUserFieldsMD = null;
                    }

                    // Forces a collection after releasing the COM object.
                    GC.Collect();
                }
            }
        }

        private static bool columnExists(string tableName)
        {
            // Doubles single quotes so the name stays inside the SQL literal.
            var safeTableName = tableName == null ? null : tableName.Replace("'", "''");

            var query = string.Format(ColExistsQueryTemplate, safeTableName);
            // The SQL Server query is built first and replaced when the database is HANA.
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                query = string.Format(ColExistsQueryTemplate_Hana, B1Connector.GetB1Connector().Company.CompanyDB, safeTableName);
            }
            
            var scalar = SwissAddonFramework.Utils.SQL.ExecuteScalar(query);

            // Null from ExecuteScalar means no matching row, so the column is absent.
            return scalar != null;
        }
    }
}
