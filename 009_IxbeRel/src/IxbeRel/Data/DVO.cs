/*
 * Verifies that the database holds the rows and columns the add-on depends on. SetDVOList fills
 * three global lists of expected table, column, value and count entries. CheckDataValues walks
 * these lists, querying for a value's presence, a column's existence, and whether a value's row
 * count stays within a limit. Each query is written in bracketed SQL Server syntax and converted
 * for HANA before it runs. SetDVOList must run before CheckDataValues, because the lists live in
 * Global and start out unset. CheckBetaVersion separately probes for a U_Father column and warns
 * by message box when it is found.
 */
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Utils;
using System;
using System.Data.Common;
using System.Windows.Forms;
using MessageBox = SwissAddonFramework.UI.Dialogs.MessageBox;

namespace IxbeRel.Data
{
    class DVO
    {
        /// <summary>
        /// One check entry; the shorter constructors leave value null and count at 0.
        /// </summary>
        public class IDVO
        {
            public string tableName;
            public string columnName;
            public string value;
            public int count;

            public IDVO(String tableName,String columnName, string value)
            {
                this.tableName = tableName;
                this.columnName = columnName;
                this.value = value;
            }

            public IDVO(String tableName, String columnName)
            {
                this.tableName = tableName;
                this.columnName = columnName;
            }

            public IDVO(String tableName, String columnName, string value, int count)
            {
                this.tableName = tableName;
                this.columnName = columnName;
                this.value = value;
                this.count = count;
            }

            /// <summary>
            /// Works from its parameters, not the instance fields, so callers pass the item's own
            /// values. Single quotes in the value are doubled, so O'Brien becomes O''Brien, and
            /// null is treated as an empty string. Any query error returns false, so a failed query
            /// counts as a missing value.
            /// </summary>
            public bool DataValueExists(string tableName, string columnName, string value) 
            {
                try
                { 
                    string QueryString = "SELECT TOP 1 [" + columnName + "] FROM [" + tableName + "] WHERE [" + columnName + "] = '" + (value ?? "").Replace("'", "''") + "'";
                    QueryString = Hana.ConvertSqlQuery2HanaQuery(QueryString);

                    using (DbDataReader sboItem = B1Connector.GetB1Connector().ExecuteReader(QueryString))
                    {
                        if (sboItem.HasRows)
                            return true;
                        else
                            return false;
                    }
                }
                catch (Exception ex)
                {
                    return false;
                }
            }

            /// <summary>
            /// Returns true when the column can be queried, also on an empty table. A query error
            /// (missing table or column) gives false.
            /// </summary>
            public bool DataColumnExists(string tableName, string columnName)
            {
                try
                {
                    string QueryString = "SELECT TOP 1 [" + columnName + "] FROM [" + tableName + "]";
                    QueryString = Hana.ConvertSqlQuery2HanaQuery(QueryString);

                    // The reader is opened only to prove that the query runs; no row is read.
                    using (DbDataReader sboItem = B1Connector.GetB1Connector().ExecuteReader(QueryString))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    return false;
                }
            }

            /// <summary>
            /// Returns true only when a row comes back and its count is at most the allowed count.
            /// With count 1, a single matching row gives true and two rows give false. A query
            /// error or an empty result also gives false.
            /// </summary>
            public bool NoDuplicateValues(string tableName, string columnName, string value, int count)
            {
                try
                {
                    string QueryString = "SELECT COUNT(*) FROM [" + tableName + "] "
                                        +"WHERE [" + columnName + "] = '" + (value ?? "").Replace("'", "''") + "'";

                    QueryString = Hana.ConvertSqlQuery2HanaQuery(QueryString);

                    using (DbDataReader sboItem = B1Connector.GetB1Connector().ExecuteReader(QueryString))
                    {
                        if (sboItem.Read())
                            if (sboItem.GetInt32(0) > count)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        else
                            return false;
                    }
                }
                catch (Exception ex)
                {
                    string Message = ex.Message.ToString();
                    return false;
                }
            }
        } 

        /// <summary>
        /// Replaces all three global lists on each call, so a second call resets them rather than
        /// appending to them.
        /// </summary>
        public static void SetDVOList()
        {
            Global.valueList = new System.Collections.Generic.List<IDVO>();
            Global.columnList = new System.Collections.Generic.List<IDVO>();
            Global.duplicateValueList = new System.Collections.Generic.List<IDVO>();

            // Each entry is checked separately, so the same table and column can appear with
            // different expected values.
            Global.valueList.Add(new IDVO("@COR_FIN_ACCTCFLOW", "U_CFGroup","11346"));
            Global.valueList.Add(new IDVO("@COR_FIN_ACCTCLASS", "U_ClsCode", "392"));
            Global.valueList.Add(new IDVO("@COR_FIN_ACCTCLSGRP", "U_ClsGroup", "1075"));
            Global.valueList.Add(new IDVO("@COR_FIN_ACCTCALCDEF","U_ClsGroup","1075"));
            Global.valueList.Add(new IDVO("@COR_FIN_ACCTCORMSK","U_CoreDesc","T0060025"));
            Global.valueList.Add(new IDVO("@COR_FIN_ACCTCFLOW", "U_CFGroup", "10222"));

            Global.columnList.Add(new IDVO("@COR_FIN_ACCTCALCDEF", "U_CoreMask"));
            Global.columnList.Add(new IDVO("@COR_FIN_ACCTCLSGRP", "U_ClsGroup"));
            Global.columnList.Add(new IDVO("@COR_FIN_ACCTCORMSK", "U_Typ"));
            Global.columnList.Add(new IDVO("@COR_FIN_ACCTGRPMSK", "U_GroupMask"));
            Global.columnList.Add(new IDVO("OACT", "U_COR_FIN_Cls"));

            // The only count check: the given value may occur in at most one row.
            Global.duplicateValueList.Add(new IDVO("@COR_FIN_ACCTCLSGRP", "U_ClsGroup","1080",1));
        }

        /// <summary>
        /// Returns true only when every check passed.
        /// </summary>
        public static bool CheckDataValues()
        {
            IDVO item;
            string tableName;
            string columnName;
            string value;
            int count;

            // Stays true on success and becomes false at the first failed check. Each loop stops
            // at its first failure, but the following lists are still checked, so at most three
            // warnings are logged.
            bool errors = true; 
            // First we search for the specified value in the specified column within the specified table.
            // If the value is not present, we stop searching. We don't need to search for more.
            foreach (IDVO dvoItem in Global.valueList)
            {
                item = dvoItem;
                tableName = item.tableName;
                columnName = item.columnName;
                value = item.value;

                if (!item.DataValueExists(tableName, columnName, value))
                {
                    Debug.WriteMessage("zenterel accounting & reports: Value "
                                            +value +" in Table "+tableName+" Column "+columnName +" is missing. Restart zenterel" , Debug.DebugLevel.WARNING);
                    errors = false;
                    break;
                }
            }

            foreach (IDVO dvoItem in Global.columnList)
            {
                item = dvoItem;
                tableName = item.tableName;
                columnName = item.columnName;

                if (!item.DataColumnExists(tableName, columnName))
                {
                    Debug.WriteMessage("zenterel accounting & reports: Column "+columnName+" in Table " +tableName+"  is missing. Restart zenterel", Debug.DebugLevel.WARNING);
                    errors = false;
                    break;
                }
            }


            foreach (IDVO dvoItem in Global.duplicateValueList)
            {
                item = dvoItem;
                tableName = item.tableName;
                columnName = item.columnName;
                value = item.value;
                count = item.count;

                if (!item.NoDuplicateValues(tableName, columnName, value, count))
                {
                    Debug.WriteMessage("zenterel accounting & reports: Duplicate Value "
                                            + value + " in Table " + tableName + " Column " + columnName + " is missing. Restart zenterel", Debug.DebugLevel.WARNING);
                    errors = false;
                    break;
                }
            }
            return errors;
        }

        /// <summary>
        /// Probes whether U_Father can be queried in the class table. If the query runs, the method
        /// shows two message boxes and returns true. Any exception, such as a missing column,
        /// returns false with no message.
        /// </summary>
        public static bool CheckBetaVersion()
        {
            string QueryString = "";
            bool betaversion = true;

            try
            {
                QueryString = Hana.ConvertSqlQuery2HanaQuery("SELECT TOP 1 [U_Father] FROM [@COR_FIN_AcctClass] ");
                using (DbDataReader sboItem = B1Connector.GetB1Connector().ExecuteReader(QueryString))
                { }
            }
            catch (Exception e )
            {
                betaversion = false;
            }

            if (betaversion)
            {
                // The first box uses untranslated text. The second joins the translated text, a
                // version note and a translated update request.
                MessageBox.Show("Beta Version detected!.Please remove COR_FIN_ACCTCLASS manually in Business One and restart zenterel!!!", "Thanks for testing");

                string msgLine0 = SwissAddonFramework.Language.LanguageManager.T("CSA", "Beta Version detected!.Please remove COR_FIN_ACCTCLASS manually in Business One and restart zenterel!!!");
                string msgLine1 = " zenterel designer Version >= 2.2. ";
                string msgLine2 = SwissAddonFramework.Language.LanguageManager.T("CSA", "Please update your system first.");
                
                MessageBox.Show(msgLine0 + msgLine1 + msgLine2, "OK");

                return betaversion;
            }
            else
                return betaversion;
        }

    }
}
