using System;
using System.Collections;
using SAPbobsCOM;
using SwissAddonFramework.Messaging;
using TALLANIX.ExternalReport.View;
using IsolationLevel = System.Data.IsolationLevel;

namespace rensaFen.DI
{
    /// <summary>
    /// This class allows you to add and remove user fields on an existing system table.
    /// </summary>
    public class SystemTable : ITable
    {
        /// <summary>
        /// The name of the system table that all field operations work on.
        /// </summary>
        private string tableName;
        private Company company;

        /// <summary>
        /// Table constructor
        /// </summary>
        /// <param name="tableName">Name of the table</param>
        public SystemTable(string tableName)
        {
            this.company = SwissAddonFramework.B1Connector.GetB1Connector().Company;
            this.tableName = tableName;

            Debug.WLine("Search Table: TableName(" + tableName + ")");
            // Checks that the table exists by running a query on it and closing the reader at
            // once. Any failure is reported as a missing table.
            try
            {
                using (LayoutHelper.QueryUtils.ExecuteQueries("SELECT * FROM " + tableName, true))
                {
                }
            }
            catch (Exception) { throw new Exception("Table " + tableName + " does not exists"); }
        }

        /// <summary>
        /// Method responsible for adding a new user field.
        /// </summary>
        /// <param name="fieldName">Name of the Field</param>
        /// <param name="description">Field description</param>
        /// <param name="type">Field type</param>
        /// <param name="editSize">Field size</param>
        /// <param name="mandatory">False = Not Mandatory, True = Mandatory</param>
        /// <param name="defaultValue">Default value</param>
        /// <param name="validValues">List of valid values</param>
        /// <param name="linkedTable">Linked table</param>
        public void addField(string fieldName, string description, BoFieldTypes type, int editSize, BoYesNoEnum mandatory, string defaultValue, string linkedTable, Hashtable validValues)
        {
            Debug.WLine("Add Field: TableName(" + tableName + ") FieldName(" + fieldName + ") Description (" + description + ") Type(" + type + ") EditSize(" + editSize + ") linkedTable(" + linkedTable + ")");

            string exists = "";

            // Looks up the field by table and alias in CUFD. If it exists, the method returns
            // without changes even when the new definition differs, so repeated setup calls do
            // nothing.
            using (System.Data.Common.DbDataReader dataReader = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [AliasID] FROM [CUFD] WHERE [TableID] = '" + EscapeSql(tableName) + " ' AND [AliasID] = '" + EscapeSql(fieldName) + "'", true))
            {
                if (dataReader.Read())
                    exists = dataReader["AliasID"].ToString();
            }

            if (exists != "")
            {
                Debug.WLine("Field not added - Field already exists!");
                return;
            }
            var oField = (UserFieldsMD)company.GetBusinessObject(BoObjectTypes.oUserFields);

            oField.TableName = tableName;
            oField.Name = fieldName;
            oField.Description = description;
            oField.Type = type;
            oField.EditSize = editSize;
            oField.Mandatory = mandatory;
            oField.DefaultValue = defaultValue;
            // A linked table is set only when one is given.
            if (linkedTable != null)
                oField.LinkedTable = linkedTable;

            // Valid values are set only when a table of them is given.
            if (validValues != null)
            {
                foreach (DictionaryEntry entry in validValues)
                {
                    oField.ValidValues.Value = Convert.ToString(entry.Key);
                    oField.ValidValues.Description = Convert.ToString(entry.Value);
                    oField.ValidValues.Add();
                }
            }

            // Add returns 0 on success. Any other result throws with the company's last error code
            // and description.
            if (oField.Add() != 0)
                throw new Exception(company.GetLastErrorCode() + ": UserField " + fieldName + " on Table " + tableName + " is not possible to create or already exists: " + company.GetLastErrorDescription());

            Debug.WLine("Field added: TableName(" + tableName + ") FieldName(" + fieldName + ") Description (" + description + ") Type(" + type + ") EditSize(" + editSize + ") linkedTable(" + linkedTable + ")");

            // The reference is dropped and a collection is forced so the COM object behind the
            // metadata object is released before another is created.
            oField = null;
            GC.Collect();
        }

        /// <summary>
        /// Method responsible for adding a new user field.
        /// </summary>
        /// <param name="fieldName">Name of the Field</param>
        /// <param name="description">Field description</param>
        /// <param name="type">Field type</param>
        /// <param name="editSize">Field size</param>
        /// <param name="mandatory">False = Not Mandatory, True = Mandatory</param>
        /// <param name="defaultValue">Default value</param>
        public void addField(string fieldName, string description, BoFieldTypes type, int editSize, BoYesNoEnum mandatory, string defaultValue)
        {
            // Passes null for the linked table and the valid values.
            addField(fieldName, description, type, editSize, mandatory, defaultValue, null, null);
        }

        /// <summary>
        /// Method responsible for removing a field.
        /// </summary>
        /// <param name="fieldName">Name of the field to be removed</param>
        public void removeField(string fieldName)
        {
            Debug.WLine("Remove Field: FieldName(" + fieldName + ")");

            // Looks up the numeric FieldID needed by GetByKey. If no row is found, nothing is
            // removed and no error is raised.
            using (System.Data.Common.DbDataReader dataReader = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [FieldID] FROM [CUFD] WHERE [TableID] = '" + EscapeSql(tableName) + " ' AND [AliasID] = '" + EscapeSql(fieldName) + "'", true))
            {
                if (dataReader.Read())
                {
                    var fieldId = int.Parse(dataReader["FieldID"].ToString());
                    var oField = (UserFieldsMD)company.GetBusinessObject(BoObjectTypes.oUserFields);

                    oField.GetByKey(tableName, fieldId);

                    // Remove returns 0 on success. Any other result throws with the company's last
                    // error description.
                    if (oField.Remove() != 0)
                        throw (new Exception("UserField " + fieldName + " not possible to remove: " + company.GetLastErrorDescription()));

                    Debug.WLine("Field removed: FieldName(" + fieldName + ") FieldID(" + fieldId + ")");

                    oField = null;
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Because this is a System-Table. It's not possible to remove the hole Table!
        /// </summary>
        public void removeTable() { throw (new NotSupportedException("Remove is not possible by a System-Table!")); }

        /// <summary>
        /// Adding data lines is not supported by a System-Table.
        /// </summary>
        /// <param name="hTable">Hash table with the data.</param>
        public string addData(Hashtable hTable) { throw new NotSupportedException("AddData not implemented"); }

        /// <summary>
        /// Because this is a System-Table. The methode is not supported, please use the methode addData(Hashtable htTable)
        /// </summary>
        /// <param name="code">nothing.</param>
        /// <param name="name">nothing</param>
        /// <param name="hTable">nothing</param>
        public string addData(string code, string name, Hashtable hTable) { throw (new NotSupportedException("Please use method addData(System.Collections.Hashtable hTable)!!")); }

        /// <summary>
        /// Doubles single quotes for use in quoted SQL literals. A null input stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
