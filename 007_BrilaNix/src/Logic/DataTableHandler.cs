/*
 * Loads records of one user table into a UI DataTable, tracks edits in memory and writes them back
 * to the database in one transaction. Each query run also fills rowStatusIndex, a parallel
 * System.Data.DataTable with one row per UI row, so row i of both tables describes the same
 * record. Added and modified rows are marked there, and the codes of deleted rows are kept in
 * deletedCodes. CommitChangesSQL turns these into generated insert, update and delete queries,
 * while CommitChangesDI goes through the DI API UserTable and flags deleted records instead of
 * removing them. DataTable, QueryGenerator, FieldMetadataList and TableName must be set, and
 * ExecuteQuery run, before rows are edited or committed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using BrilaNix.Data;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Utils;
using DataColumn = SwissAddonFramework.UI.Components.DataColumn;
using DataTable = SwissAddonFramework.UI.Components.DataTable;

namespace BrilaNix.Logic {
    /// <summary>
    /// Every add or remove touches the UI table and rowStatusIndex at the same index, so the
    /// positional pairing between them holds between commits.
    /// </summary>
    class DataTableHandler {
        public DataTable DataTable { get; set; }
        public List<FieldMetadata> FieldMetadataList { get; set; }
        public QueryGenerator QueryGenerator { get; set; }
        public int RowCount {
            get {
                // With no DataTable assigned the count is 0 rather than an exception.
                if(DataTable == null)
                    return 0;

                return DataTable.Rows.Count;
            }
        }
        public string TableName { get; set; }
        
        /// <summary>
        /// Only rows that already had a non-empty Code are queued here, so a row added and deleted
        /// before a commit leaves no trace. The list is cleared only after a successful commit;
        /// ExecuteQuery does not clear it.
        /// </summary>
        private List<string> deletedCodes = new List<string>();
        /// <summary>
        /// Filled by the rewritten query from generateIndexTableQuery, where the Code column is
        /// replaced by a constant 0, so every loaded row starts as RowStatus.None.
        /// </summary>
        private System.Data.DataTable rowStatusIndex = new System.Data.DataTable();
        private List<string> columnNames = new List<string>();
        private const string CodeColId = "Code";
        private const string RowStatusColId = "RowStatus";
        /// <summary>
        /// 0 means no code has been allocated yet; once set, further codes are counted up in memory
        /// without asking the database again. ExecuteQuery does not reset it.
        /// </summary>
        private int lastAllocatedCode;

        /// <summary>
        /// Stored as its int value in the RowStatus column of rowStatusIndex.
        /// </summary>
        public enum RowStatus {
            None = 0,
            Added = 1,
            Modified = 2
        }

        /// <summary>
        /// Resets the status index and column names, runs the query into the UI table, then runs a
        /// rewritten copy on a separate connection to rebuild rowStatusIndex. Any failure is
        /// wrapped in UDTHandlerException with the query attached under "Query".
        /// </summary>
        public void ExecuteQuery(string query) {
            try {
                rowStatusIndex.Clear();
                columnNames.Clear();

                UDTUtils.LogIfDebug(String.Format("UDT Handler executing query:\n{0}", query));
                DataTable.ExecuteQuery(query);

                //Clear the table if the only row found has a blank code value.
                if(DataTable.Rows.Count == 1) {
                    string code = DataTable.GetValue(CodeColId, 0);
                    if(String.IsNullOrEmpty(code)) {
                        DataTable.Rows.Clear();
                    }
                }

                // Column names are cached so ColumnExists can answer without touching the UI
                // table.
                foreach (KeyValuePair<string, DataColumn> item in DataTable.Columns) {
                    columnNames.Add(item.Key);
                }
                
                // Both result sets are matched only by position, so the rewritten query must
                // return the same rows in the same order; CommitChangesSQL rejects a count
                // mismatch.
                string indexQuery = generateIndexTableQuery(query);
                using(DbConnection connection = SQL.CreateConnection()) {
                    connection.Open();
                    using(DbCommand command = connection.CreateCommand()) {
                        command.CommandText = indexQuery;

                        // On HANA the command needs the schema set before it runs.
                        if(SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA) {
                            UDTUtils.SetHanaSchema(command);
                        }

                        using(DbDataAdapter adapter = SQL.ProviderFactory.CreateDataAdapter()) {
                            adapter.SelectCommand = command;
                            adapter.Fill(rowStatusIndex);
                        }
                    }
                }
            }
            catch (Exception ex) {
                ex.Data.Add("Query", query);
                throw new UDTHandlerException("UDT Handler failed to execute the query.", ex);
            }
        }

        /// <summary>
        /// Appends a blank row with status Added and returns its index, the last one. Its Code
        /// stays empty until a commit allocates one.
        /// </summary>
        public int AddRow() {
            int index = -1;

            try {
                DataTable.Rows.Add();

                rowStatusIndex.Rows.Add(new object[] { getRowStatusAsInt(RowStatus.Added) });

                index = DataTable.Rows.Count - 1;
            }
            catch (Exception ex) {
                throw new UDTHandlerException("Failed to add row.", ex);
            }
            
            return index;
        }

        /// <summary>
        /// Removing from both tables at the same index shifts every later row down by one in both,
        /// which keeps them paired. A code already queued is not added twice.
        /// </summary>
        public void DeleteRow(int rowIndex) {
            try {
                string code = DataTable.GetValue(CodeColId, rowIndex);
                if(!String.IsNullOrEmpty(code) && !deletedCodes.Contains(code)) {
                    deletedCodes.Add(code);
                }

                DataTable.Rows.Remove(rowIndex);

                rowStatusIndex.Rows.RemoveAt(rowIndex);
            }
            catch (Exception ex) {
                ex.Data.Add("RowIndex", rowIndex);
                throw new UDTHandlerException("Failed to delete row.", ex);
            }
        }

        /// <summary>
        /// Only an unchanged row becomes Modified; an Added row stays Added so it is still
        /// committed as an insert.
        /// </summary>
        public void MarkRowAsDirty(int rowIndex) {
            try {
                RowStatus rowState = getRowStatus(rowIndex);

                if(rowState.Equals(RowStatus.None)) {
                    setRowStatus(rowIndex, RowStatus.Modified);
                }
            }
            catch (Exception ex) {
                ex.Data.Add("RowIndex", rowIndex);
                throw new UDTHandlerException("Failed to update row.", ex);
            }
        }

        /// <summary>
        /// Null or empty values are skipped, so this method cannot blank a field. The row is still
        /// marked Modified even if every value was skipped, unless it is Added.
        /// </summary>
        public void SetValues(int rowIndex, Dictionary<string, string> values) {
            try {
                foreach (KeyValuePair<string, string> pair in values) {
                    if(String.IsNullOrEmpty(pair.Value))
                        continue;
                    DataTable.SetValue(pair.Key, rowIndex, pair.Value);
                }
                
                //Only change the row status to modified if it isn't new.
                RowStatus rowStatus = getRowStatus(rowIndex);
                if(rowStatus != RowStatus.Added)
                    setRowStatus(rowIndex, RowStatus.Modified);
            } catch (Exception ex) {
                ex.Data.Add("RowIndex", rowIndex);
                throw new UDTHandlerException(
                    "Failed to set default values. Please check if the datatype and length are matching the default values.", ex);
            }
        }

        /// <summary>
        /// Checks against the names captured by the last ExecuteQuery; before any query it returns
        /// false.
        /// </summary>
        public bool ColumnExists(string uniqueId) {
            return columnNames.Contains(uniqueId);
        }
        
        /// <summary>
        /// Builds an insert for each Added row and an update for each Modified row, appends the
        /// deletes, and runs them all through DAL in one transaction. Statuses are reset to None
        /// and deletedCodes cleared only if that call succeeds. New codes are written into the UI
        /// rows before the transaction, so after a failure those rows keep them while still Added,
        /// and the next attempt allocates fresh codes because lastAllocatedCode has moved on.
        /// </summary>
        public void CommitChangesSQL() {
            try {
                List<string> commitQueries = new List<string>();
                
                // Positions are the only link between status and data, so a mismatch would pair
                // rows with the wrong status.
                if(rowStatusIndex.Rows.Count != DataTable.Rows.Count) {
                    throw new Exception("Row count mismatch");
                }

                for (int rowIndex = 0; rowIndex < rowStatusIndex.Rows.Count; rowIndex++) {
                    RowStatus rowState = getRowStatus(rowIndex);
                    if(rowState == RowStatus.Added || rowState == RowStatus.Modified) {
                        Dictionary<string, string> rowData = getRowData(rowIndex);
                        if(rowState == RowStatus.Added) {
                            string code = getNextAvailableCode();
                            string insertQuery = QueryGenerator.GetInsertQuery(code, rowData);
                            
                            // Storing the code lets a later update of this row, once it is
                            // Modified, find its key.
                            DataTable.SetValue(CodeColId, rowIndex, code);
                            commitQueries.Add(insertQuery);
                        }
                        else if(rowState == RowStatus.Modified) {
                            string code = DataTable.GetValue(CodeColId, rowIndex);
                            string updateQuery = QueryGenerator.GetUpdateQuery(code, rowData);
                            commitQueries.Add(updateQuery);
                        }
                    }
                }

                // Deletes run after all inserts and updates in the same batch.
                foreach (string deletedCode in deletedCodes) {
                    string deleteQuery = QueryGenerator.GetDeleteQuery(deletedCode);
                    commitQueries.Add(deleteQuery);
                }
                
                DAL.ExecuteCommandsInTransaction(commitQueries);
                deletedCodes.Clear();

                for (int rowIndex = 0; rowIndex < rowStatusIndex.Rows.Count; rowIndex++) {
                    setRowStatus(rowIndex, RowStatus.None);
                }
            }
            catch (Exception ex) {
                throw new UDTHandlerException("Failed to save UDT.", ex);
            }
        }

        /// <summary>
        /// Walks the rows the same way as CommitChangesSQL, but through the DI API inside a company
        /// transaction, with typed values from getUntypedRowData. New rows get Name equal to Code,
        /// and deleted records are kept but flagged with U_DeletedF set to "Y". A non-zero result
        /// from Add or Update stops the loop with the DI error text and rolls everything back. This
        /// path does not check that the row counts match.
        /// </summary>
        public void CommitChangesDI() {
            SAPbobsCOM.UserTable table = null;

            Company company = B1Connector.GetB1Connector().Company;
            // The transaction starts outside the try, so a failure here is not wrapped or rolled
            // back.
            company.StartTransaction();

            try {
                table = B1Connector.GetB1Connector().Company.UserTables.Item(TableName);

                for (int rowIndex = 0; rowIndex < rowStatusIndex.Rows.Count; rowIndex++) {
                    RowStatus rowState = getRowStatus(rowIndex);
                    if(rowState == RowStatus.Added || rowState == RowStatus.Modified) {
                        Dictionary<string, object> rowData = getUntypedRowData(rowIndex);
                        if(rowState == RowStatus.Added) {
                            table.Code = getNextAvailableCode();
                            table.Name = table.Code;
                            DataTable.SetValue(CodeColId, rowIndex, table.Code);
                        }
                        else if(rowState == RowStatus.Modified) {
                            string code = DataTable.GetValue(CodeColId, rowIndex);
                            // The record must be loaded by key before its fields are changed, or
                            // Update has nothing to write to.
                            if(!table.GetByKey(code)) throw new Exception(string.Format("No matching records found: {0}", code));
                        }
                        foreach (KeyValuePair<string, object> pair in rowData) {
                            table.UserFields.Fields.Item(pair.Key).Value = pair.Value;
                        }

                        int returnVal = 0;
                        if(rowState == RowStatus.Added) {
                            returnVal = table.Add();
                        }
                        else if(rowState == RowStatus.Modified) {
                            returnVal = table.Update();
                        }

                        if(returnVal != 0) {
                            string error = B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                            throw new Exception(string.Format("[{0}] {1}", returnVal.ToString(), error));
                        }
                    }
                }

                // Each queued code is loaded and flagged instead of being removed from the table.
                foreach (string deletedCode in deletedCodes) {
                    if(!table.GetByKey(deletedCode)) throw new Exception(string.Format("No matching records found: {0}", deletedCode));
                    table.UserFields.Fields.Item("U_DeletedF").Value = "Y";
                    int returnVal = table.Update();

                    if(returnVal != 0) {
                        string error = B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                        throw new Exception(string.Format("[{0}] {1}", returnVal.ToString(), error));
                    }
                }

                // Statuses are reset before the transaction is committed; deletedCodes is cleared
                // only after the commit call returns.
                for (int rowIndex = 0; rowIndex < rowStatusIndex.Rows.Count; rowIndex++) {
                    setRowStatus(rowIndex, RowStatus.None);
                }

                company.EndTransaction(BoWfTransOpt.wf_Commit);
                deletedCodes.Clear();
            }
            catch (Exception ex) {
                // Codes already written into added UI rows are not reverted by the rollback.
                company.EndTransaction(BoWfTransOpt.wf_RollBack);
                throw new UDTHandlerException("Failed to save UDT.", ex);
            }
            finally {
                table = null;
            }
        }

        /// <summary>
        /// Replaces text from the first T0."Code" (HANA) or T0.[Code] to the end of that line with
        /// a constant column, keeping the later lines such as FROM, WHERE and ORDER BY. For
        /// example, the line "SELECT T0.[Code], T0.[U_Name]" becomes "SELECT 0 AS [RowStatus]". The
        /// query must therefore end its column list on the line of T0.Code; without a match it is
        /// returned unchanged.
        /// </summary>
        private string generateIndexTableQuery(string query) {
            StringBuilder builder = new StringBuilder(query);

            Regex regex = null;
            if(SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA) {
                // Multiline makes $ stop at the end of the matching line rather than the end of
                // the whole query.
                regex = new Regex(@"T0\.""Code"".+$", RegexOptions.Multiline);
            }
            else {
                regex = new Regex(@"T0\.\[Code\].+$", RegexOptions.Multiline);
            }

            if(regex.IsMatch(query)) {
                Match match = regex.Match(query);
                builder.Remove(match.Index, match.Length);
                if(SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA) {
                    builder.Insert(match.Index, "0 AS \"" + RowStatusColId + "\"");
                }
                else {
                    builder.Insert(match.Index, "0 AS [" + RowStatusColId + "]");
                }
            }

            return builder.ToString();
        }

        private RowStatus getRowStatus(int rowIndex) {
            // The stored value is unboxed straight to int, so the column must hold Int32 values.
            return (RowStatus)(int)rowStatusIndex.Rows[rowIndex][RowStatusColId];
        }

        private string getRowStatusAsString(RowStatus rowStatus) {
            return ((int)rowStatus).ToString();
        }

        private int getRowStatusAsInt(RowStatus rowStatus) {
            return (int)rowStatus;
        }

        private void setRowStatus(int rowIndex, RowStatus rowStatus) {
            rowStatusIndex.Rows[rowIndex][RowStatusColId] = getRowStatusAsInt(rowStatus);
        }

        /// <summary>
        /// Returns one string per field in FieldMetadataList, for the SQL query generator. A Date
        /// field that cannot be read is left empty, while a failed read of any other type is
        /// rethrown. Dates become yyyyMMdd text and decimals are parsed with the current culture
        /// and written with "." as separator, so "1,5" under a comma culture becomes "1.5". A field
        /// name listed twice makes Add throw.
        /// </summary>
        private Dictionary<string, string> getRowData(int rowIndex) {
            Dictionary<string, string> dataDictionary = new Dictionary<string, string>();

            foreach (FieldMetadata field in FieldMetadataList) {
                string fieldName = field.FieldName;
                string value = string.Empty;

                try {
                    value = DataTable.GetValue(fieldName, rowIndex);
                }
                catch {
                    if(field.DataType != FieldMetadata.DataTypes.Date) {
                        throw;
                    }
                }

                if(field.DataType == FieldMetadata.DataTypes.Date && value.Length > 0) {
                    value = Convert.ToDateTime(value).ToString("yyyyMMdd");
                } else if (field.DataType == FieldMetadata.DataTypes.Decimal && value.Length > 0) {
                    //Commit as a number with a "." as the decimal separator when decimals are involved.
                    decimal decValue = decimal.Parse(value);
                    value = decValue.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                }

                dataDictionary.Add(fieldName, value);
            }

            return dataDictionary;
        }

        /// <summary>
        /// Same reading rules as getRowData, but returns typed values for the DI API: DateTime for
        /// dates, double for decimals, int for numbers and text otherwise. Empty values stay empty
        /// strings whatever the type.
        /// </summary>
        private Dictionary<string, object> getUntypedRowData(int rowIndex) {
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            foreach (FieldMetadata field in FieldMetadataList) {
                string fieldName = field.FieldName;
                string value = string.Empty;
                object valueObj = null;

                try {
                    value = DataTable.GetValue(fieldName, rowIndex);
                }
                catch {
                    if(field.DataType != FieldMetadata.DataTypes.Date) {
                        throw;
                    }
                }

                if(field.DataType == FieldMetadata.DataTypes.Date && value.Length > 0) {
                    valueObj = Convert.ToDateTime(value);
                }
                else if(field.DataType == FieldMetadata.DataTypes.Decimal && value.Length > 0) {
                    valueObj = double.Parse(value);
                }
                else if(field.DataType == FieldMetadata.DataTypes.Numeric && field.EditType == FieldMetadata.EditTypes.Hour && value.Length > 0) {
                    // For example "930" is padded to "0930" and becomes "09:30".
                    valueObj = value.PadLeft(4, '0').Insert(2, ":");    // Converts from HHmm to HH:mm format
                }
                else if(field.DataType == FieldMetadata.DataTypes.Numeric && value.Length > 0) {
                    valueObj = int.Parse(value);
                }
                else {
                    valueObj = value;
                }

                dataDictionary.Add(fieldName, valueObj);
            }

            return dataDictionary;
        }

        /// <summary>
        /// The first call asks the database for the last code and adds one, or starts at 1 when the
        /// query returns null. If the query fails or its result is not a boxed int, the cast throws
        /// and the table's row count plus one is used instead. Later calls just add one to
        /// lastAllocatedCode. D8 pads to eight digits, so 42 gives "00000042".
        /// </summary>
        private string getNextAvailableCode() {
            int code = 0;

            try {
                if(lastAllocatedCode == 0) {
                    string lastCodeQuery = QueryGenerator.GetLastCodeQuery();
                    object executeScalarVal = SQL.ExecuteScalar(lastCodeQuery);
                    code = executeScalarVal != null ? (int)executeScalarVal + 1 : 1;
                }
                else {
                    code = lastAllocatedCode + 1;
                }
            }
            catch {
                string allRowQuery = QueryGenerator.GetAllRowCountQuery();
                int rowCount = Convert.ToInt32(SQL.ExecuteScalar(allRowQuery));
                code = rowCount + 1;
            }

            lastAllocatedCode = code;

            return code.ToString("D8");
        }
    }
}
