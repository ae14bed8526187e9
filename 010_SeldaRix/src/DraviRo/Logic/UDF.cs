/*
 * Creates a user-defined field through the DI API metadata object and checks whether one already
 * exists. The caller sets TableName, Alias, Description and FieldType before calling Add. Add
 * creates the field, ends any open transaction with a commit on success or a rollback on failure,
 * and releases the COM object in every case. Exists is static and counts matching rows in CUFD.
 */
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Utils;
using System;
using System.Runtime.InteropServices;
namespace DraviRo.Logic {
    class UDF {
        // Methods
        public void Add() {
            SAPbobsCOM.UserFieldsMD oUDF = null;
            SAPbobsCOM.Company company = B1Connector.GetB1Connector().Company;
            try {
                oUDF = (SAPbobsCOM.UserFieldsMD)company.GetBusinessObject(BoObjectTypes.oUserFields);
                oUDF.TableName = TableName;
                oUDF.Name = Alias;
                oUDF.Description = Description;
                oUDF.Type = FieldType;
                int rc = oUDF.Add();
                // A non-zero return code is turned into an exception with the DI error
                // description, which the catch below wraps again.
                if (rc != 0) {
                    string error = company.GetLastErrorDescription();
                    throw new Exception(error);
                }
                if (company.InTransaction) {
                    company.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                }
            }
            catch (Exception e) {
                if (company.InTransaction) {
                    company.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                }

                // Every failure, including the one raised above, leaves as a new exception naming
                // alias and table, with the original as inner exception.
                string error = string.Format("Failed to create UDF: {0} on table: {1}", this.Alias, this.TableName);
                throw new Exception(error, e);
            }
            finally {
                if (oUDF != null) {
                    Marshal.ReleaseComObject(oUDF);
                    oUDF = null;
                }
                GC.Collect();
            }
        }

        public static bool Exists(string tableName, string alias) {
            string sql = Hana.ConvertSqlQuery2HanaQuery("SELECT COUNT(*) FROM [CUFD] WHERE [TableID] = '{0}' AND [AliasID] = '{1}'");
            // Single quotes are doubled before formatting, so a table name like O'X becomes O''X
            // inside the literal; a null argument is formatted as an empty string.
            string query = string.Format(sql,
                tableName == null ? null : tableName.Replace("'", "''"),
                alias == null ? null : alias.Replace("'", "''"));
            if (Global.DbType == Global.DATABASE.HANA)
                query = Hana.ConvertSqlQuery2HanaQuery(query);
            int iResult = Convert.ToInt32(B1Connector.GetB1Connector().ExecuteScalar(query));
            // True when at least one field with this table and alias is found.
            return iResult > 0;
        }

        public string TableName { get; set; }
        public string Alias { get; set; }
        public string Description { get; set; }
        public BoFieldTypes FieldType { get; set; }
    }
}
