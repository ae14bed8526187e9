/*
 * Represents one master-data job stored as a row of the @RENROLOR_CUSTOM_MDM user table, keyed by
 * Code. Get loads the columns into properties, and Exists only counts matching rows. GetProperties
 * and GetUDFs parse the DataXml and UDFXml texts into the dictionaries that ItemBatchUpdater walks
 * when writing property flags and user fields. Scheduler reads the same table directly for its
 * timing fields and writes back the processing flag and last-run data.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml;
using SwissAddonFramework;
using SwissAddonFramework.Utils;

namespace JalteTix.Logic.MasterDataManagement {
    internal class MasterDataManagementConfig {
        public const string QuerySourceType_None = "";
        public const string QuerySourceType_UserQuery = "U";
        public const string QuerySourceType_Text = "T";
        
        public string ObjectKey { get; set; }
        public string ObjectType { get; set; }
        public string Name { get; set; }
        public string NameId { get; set; }        
        public string DSType { get; set; }
        public string QueryId { get; set; }
        public string QueryText { get; set; }
        public string PKColumn { get; set; }
        /// <summary>
        /// A value of Y turns on the all-or-nothing transaction in ItemBatchUpdater. Any other
        /// value lets rows succeed or fail one by one.
        /// </summary>
        public string RollBackOnError { get; set; }
        public string Active { get; set; }
        public DateTime? ActiveFrom { get; set; }
        public DateTime? ActiveTo { get; set; }
        public string Recurrence { get; set; }
        public int? WeekDay { get; set; }        
        public int? Month { get; set; }
        public int? Day { get; set; }
        /// <summary>
        /// ExecTime and LastExecTime hold a time packed as HHMM in a short, as Scheduler reads and
        /// writes it; for example, 930 means 09:30 and 1407 means 14:07.
        /// </summary>
        public short? ExecTime { get; set; }
        public DateTime? LastExecDate { get; set; }
        public short? LastExecTime { get; set; }
        public int? ExecCount { get; set; }
        public string Processing { get; set; }
        public string DataXml { get; set; }
        public string UDFXml { get; set; }
        public ObjectConfigBase ObjectConfig { get; set; }

        public MasterDataManagementConfig() {
        }

        /// <summary>
        /// A null or empty key returns false without running a query. Single quotes in the key are
        /// doubled so the value stays inside the SQL string literal; for example, O'Neil becomes
        /// O''Neil.
        /// </summary>
        public static bool Exists(string objectKey) {

            if (string.IsNullOrEmpty(objectKey)) {
                return false;
            }

            string sql = string.Format("SELECT COUNT(*) FROM [@RENROLOR_CUSTOM_MDM] WHERE [Code] = '{0}'", objectKey.Replace("'", "''"));
            sql = QueryUtils.FormatQuery(sql);
            int exists = Convert.ToInt32(SQL.ExecuteScalar(sql));
            return exists > 0;
        }

        /// <summary>
        /// Returns null when no row has the given Code, and a null key is looked up as an empty
        /// string. Only the first row read is used.
        /// </summary>
        public static MasterDataManagementConfig Get(string objectKey) {

            MasterDataManagementConfig config = null;

            string sql = string.Format("SELECT * FROM [@RENROLOR_CUSTOM_MDM] WHERE [Code] = '{0}'", (objectKey ?? string.Empty).Replace("'", "''"));
            sql = QueryUtils.FormatQuery(sql);
            using (DbDataReader reader = SQL.ExecuteReader(sql)) {
                if (reader.Read()) {
                    config = new MasterDataManagementConfig();
                    config.ObjectKey = QueryUtils.GetDbValueAsString(reader["Code"], true);
                    config.ObjectType = QueryUtils.GetDbValueAsString(reader["U_ObjType"], true);
                    config.Name = QueryUtils.GetDbValueAsString(reader["U_Name"], true);
                    config.NameId = QueryUtils.GetDbValueAsString(reader["U_NameId"], true);
                     
                    config.DSType = QueryUtils.GetDbValueAsString(reader["U_DSType"], true);
                    config.QueryId = QueryUtils.GetDbValueAsString(reader["U_QueryId"], true);
                    config.QueryText = QueryUtils.GetDbValueAsString(reader["U_Query"], true);
                    config.PKColumn = QueryUtils.GetDbValueAsString(reader["U_PKColumn"], true);
                    config.RollBackOnError = QueryUtils.GetDbValueAsString(reader["U_RollBackOnErr"], true);
                    config.Active = QueryUtils.GetDbValueAsString(reader["U_Active"], true);
                    config.ActiveFrom = QueryUtils.GetDbValueAsDateTime(reader["U_ActiveFrom"], false);
                    config.ActiveTo = QueryUtils.GetDbValueAsDateTime(reader["U_ActiveTo"], false);
                    config.Recurrence = QueryUtils.GetDbValueAsString(reader["U_Recurrence"], true);
                    config.WeekDay = QueryUtils.GetDbValueAsInt(reader["U_WeekDay"], false);
                    config.Month = QueryUtils.GetDbValueAsInt(reader["U_Month"], false);
                    config.Day = QueryUtils.GetDbValueAsInt(reader["U_Day"], false);
                    config.ExecTime = QueryUtils.GetDbValueAsShort(reader["U_ExecTime"], false);
                    config.LastExecDate = QueryUtils.GetDbValueAsDateTime(reader["U_LastExecDate"], false);
                    config.LastExecTime = QueryUtils.GetDbValueAsShort(reader["U_LastExecTime"], false);
                    config.ExecCount = QueryUtils.GetDbValueAsInt(reader["U_ExecCount"], true);
                    config.DataXml = QueryUtils.GetDbValueAsString(reader["U_Data"], true);
                    config.UDFXml = QueryUtils.GetDbValueAsString(reader["U_UDF"], true);
                }
            }

            return config;
        }

        /// <summary>
        /// Starts with flags 1 to 64 all set to N, so every property has an entry even when DataXml
        /// is empty. It then overwrites them with attributes P0 to P64 of the /Data root, where a
        /// P0 attribute adds an extra key 0. Values are copied as written, and ItemBatchUpdater
        /// acts only on Y.
        /// </summary>
        public Dictionary<int, string> GetProperties() {
            Dictionary<int, string> dict = new Dictionary<int, string>();

            for (int index = 1; index <= 64; index++) {
                dict[index] = "N";
            }

            if (string.IsNullOrEmpty(this.DataXml) == false) {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(this.DataXml);
                XmlNode node = document.SelectSingleNode("/Data");
                for (int index = 0; index <= 64; index++) {
                    XmlAttribute attribute = node.Attributes["P" + index.ToString()];
                    if (attribute != null) {
                        dict[index] = attribute.Value;
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Maps each attribute of the /UDF root of UDFXml from name to value; for example, &lt;UDF
        /// Color="Red"/&gt; gives Color → Red. An empty UDFXml gives an empty dictionary. Names
        /// carry no U_ prefix.
        /// </summary>
        public Dictionary<string, string> GetUDFs() {

            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(this.UDFXml) == false) {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(this.UDFXml);
                XmlNode node = document.SelectSingleNode("/UDF");
                foreach (XmlAttribute attribute in node.Attributes) {
                    dict[attribute.Name] = attribute.Value;
                }
            }

            return dict;
        }
    }
}
