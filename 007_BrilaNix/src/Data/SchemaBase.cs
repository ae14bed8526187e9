/*
 * Base class for types that maintain one user-defined table. A subclass sets TableName,
 * TableDescription and TableType, then calls InitSchema, which reads the current column names of
 * "@" plus TableName from the catalog into a list. TableExists and FieldExists answer only from
 * that list, so they show the state at InitSchema time and do not see fields created since.
 * CreateTable, CreateField and RemoveField each use a DI API metadata object, commit or roll back
 * an open company transaction, wrap failures, and set SchemaHasChanged in their finally block.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Runtime.InteropServices;
using BrilaNix.Logic;
using LayoutHelper;
using SAPbobsCOM;
using SwissAddonFramework;

namespace BrilaNix.Data
{
    internal abstract class SchemaBase
    {
        /// <summary>
        /// SQL Server: every column name of the object called {0}.
        /// </summary>
        private const string FIELDS_QUERY = @"
            SELECT sc.[name] FROM sys.objects AS so
            JOIN sys.columns AS sc ON sc.object_id = so.object_id
            WHERE so.[name] = '{0}'";

        /// <summary>
        /// HANA: column names in position order, for {1} in company schema {0}.
        /// </summary>
        private const string FIELDS_QUERY_HANA = @"
            SELECT sc.column_name
            FROM sys.columns AS sc
            JOIN sys.objects AS so ON (so.schema_name = sc.schema_name AND so.object_oid = sc.table_oid)
            WHERE so.schema_name = '{0}'
            AND so.object_type = 'TABLE'
            AND so.object_name = '{1}'
            ORDER BY sc.position";

        /// <summary>
        /// Bare table name without "@"; FullTableName and the DI API calls work from it.
        /// </summary>
        protected string TableName { get; set; }

        protected string TableDescription { get; set; }

        protected BoUTBTableType TableType { get; set; }

        /// <summary>
        /// Set to true in the finally blocks of the create and remove methods, so it is true even
        /// when they fail.
        /// </summary>
        protected bool SchemaHasChanged { get; set; }

        /// <summary>
        /// Only appended to, by InitSchema.
        /// </summary>
        private List<string> _existingFieldsList = new List<string>();

        private string FullTableName
        {
            // Example: COR_CUSTOM_UDTCONF becomes @COR_CUSTOM_UDTCONF, the name that the catalog
            // queries match.
            get { return "@" + TableName; }
        }

        protected void InitSchema()
        {
            var query = string.Format(FIELDS_QUERY, FullTableName);
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                query = LayoutHelper.QueryUtils.FormatQuery(string.Format(FIELDS_QUERY_HANA, B1Connector.GetB1Connector().Company.CompanyDB, FullTableName));
            }

            // Reads column 0 of each row, which works for both queries because each selects a
            // single column.
            using (var reader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
                while (reader.Read())
                {
                    var name = reader[0].ToString();
                    _existingFieldsList.Add(name);
                }
            }
        }

        /// <summary>
        /// A missing table returns no catalog rows, so an empty list means the table is absent.
        /// </summary>
        protected bool TableExists()
        {
            return _existingFieldsList != null && _existingFieldsList.Count > 0;
        }

        /// <summary>
        /// Adds the table through UserTablesMD; the field list is not reloaded, so FieldExists
        /// still reports only the columns found by InitSchema.
        /// </summary>
        protected void CreateTable()
        {
            UserTablesMD oUserTablesMD = null;

            var oCompany = B1Connector.GetB1Connector().Company;
            
            try
            {
                oUserTablesMD = (SAPbobsCOM.UserTablesMD)oCompany.GetBusinessObject(BoObjectTypes.oUserTables);

                oUserTablesMD.TableName = TableName;
                oUserTablesMD.TableDescription = TableDescription;
                oUserTablesMD.TableType = TableType;

                if (oUserTablesMD.Add() != 0)
                {
                    var error = oCompany.GetLastErrorDescription();
                    throw new Exception(error);
                }

                if (oCompany.InTransaction)
                {
                    oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                }
            }
            catch (Exception exception)
            {
                UDTUtils.Log(exception);

                if (oCompany.InTransaction)
                {
                    oCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }

                var msg = string.Format("Failed to create table: {0}", TableName);

                throw new Exception(msg, exception);
            }
            finally
            {

                // Set in finally, so it is true even when Add failed and an exception is on its
                // way out.
                SchemaHasChanged = true;

                if (oUserTablesMD != null)
                {
                    if (Marshal.IsComObject(oUserTablesMD)) Marshal.ReleaseComObject(oUserTablesMD);
                    oUserTablesMD = null;
                }

                GC.Collect();
            }
        }

        protected bool FieldExists(string fieldName)
        {
            return _existingFieldsList != null && _existingFieldsList.Contains(fieldName);
        }

        /// <summary>
        /// Size 0 and an empty default mean neither EditSize nor DefaultValue is assigned.
        /// </summary>
        protected void CreateField(string fieldName, string description, BoFieldTypes type)
        {
            CreateField(fieldName, description, type, 0);
        }

        protected void CreateField(string fieldName, string description, BoFieldTypes type, int size)
        {
            CreateField(fieldName, description, type, size, "");
        }

        protected void CreateField(string fieldName, string description, BoFieldTypes type, int size, string defaultValue)
        {
            UserFieldsMD oUserFieldsMD = null;
            var oCompany = B1Connector.GetB1Connector().Company;

            try
            {
                oUserFieldsMD = (UserFieldsMD)oCompany.GetBusinessObject(BoObjectTypes.oUserFields);

                oUserFieldsMD.TableName = TableName;
                oUserFieldsMD.Name = fieldName;
                oUserFieldsMD.Description = description;
                oUserFieldsMD.Type = type;
                // An empty string means "no default".
                if (defaultValue != "")
                {
                    oUserFieldsMD.DefaultValue = defaultValue;
                }

                // EditSize is applied only for a positive size, so memo fields keep the DI API
                // default.
                if (size > 0)
                {
                    oUserFieldsMD.EditSize = size;
                }

                if (oUserFieldsMD.Add() != 0)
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
                UDTUtils.Log(exception);

                if (oCompany.InTransaction)
                {
                    oCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }

                var msg = string.Format("Failed to create UDF: {0} on table: {1}", fieldName, TableName);

                throw new Exception(msg, exception);
            }
            finally
            {
                SchemaHasChanged = true;

                if (oUserFieldsMD != null)
                {
                    if (Marshal.IsComObject(oUserFieldsMD)) Marshal.ReleaseComObject(oUserFieldsMD);
                    oUserFieldsMD = null;
                }

                GC.Collect();
            }
        }

        /// <summary>
        /// Finds the numeric field id in CUFD, loads the field by "@" plus TableName and that id,
        /// then removes it.
        /// </summary>
        protected void RemoveField(string fieldName)
        {
            UserFieldsMD oUserFieldsMD = null;
            var oCompany = B1Connector.GetB1Connector().Company;

            try
            {
                var fieldId = GetFieldId(fieldName);

                oUserFieldsMD = (UserFieldsMD)oCompany.GetBusinessObject(BoObjectTypes.oUserFields);
                oUserFieldsMD.GetByKey(string.Format("@{0}", TableName), fieldId);

                if (oUserFieldsMD.Remove() != 0)
                {
                    var error = oCompany.GetLastErrorDescription();
                    throw new Exception(error);
                }

                if (oCompany.InTransaction)
                {
                    oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                }
            }
            catch (Exception exception)
            {
                UDTUtils.Log(exception);

                if (oCompany.InTransaction)
                {
                    oCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }

                var msg = string.Format("Failed to remove UDF: {0} on table: {1}", fieldName, TableName);

                throw new Exception(msg, exception);
            }
            finally
            {
                SchemaHasChanged = true;

                if (oUserFieldsMD != null)
                {
                    if (Marshal.IsComObject(oUserFieldsMD)) Marshal.ReleaseComObject(oUserFieldsMD);
                    oUserFieldsMD = null;
                }

                GC.Collect();
            }
        }

        private short GetFieldId(string fieldName)
        {
            // Example: fieldName Filter on COR_CUSTOM_UDTCONF queries TableID
            // '@COR_CUSTOM_UDTCONF' and AliasID 'Filter', the alias without "U_".
            var query = LayoutHelper.QueryUtils.FormatQuery(string.Format("SELECT [FieldID] FROM [CUFD] WHERE [TableID] = '@{0}' AND [AliasID] = '{1}'", TableName, fieldName));

            var scalar = SwissAddonFramework.Utils.SQL.ExecuteScalar(query);
            if (scalar == null)
            {
                // A missing row throws here, before any DI API object is created.
                throw new Exception(string.Format("Invalid field: U_{0} in table: @{1}", fieldName, TableName));
            }

            // An unboxing cast like this succeeds only when the provider returns a boxed Int16;
            // any other numeric type throws InvalidCastException.
            var fieldId = (short) scalar;

            return fieldId;
        }
    }
}
