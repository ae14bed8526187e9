using System;
using System.Data.Common;
using System.Xml;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;

namespace IxbeRel
{
    /// <summary>
    /// Install steps of the accounting module that AccountingStart calls: the company's constants and
    /// install lists, the clean up before the tables are checked, and the account mapping from a file.
    /// </summary>
    internal class Install
    {
        /// <summary>
        /// Reads the company's country (CINF.LawsSet) and version, and builds the lists of tables,
        /// views and data values that the install creates and checks.
        /// </summary>
        public static void SetCompanyConstants()
        {
            string query = Hana.ConvertSqlQuery2HanaQuery("SELECT [LawsSet] FROM [CINF]");
            object lawsSet = B1Connector.GetB1Connector().ExecuteScalar(query);
            Global.Country = lawsSet == null ? "" : lawsSet.ToString().Trim();
            Global.CompType = Global.Country;
            

            Data.DTO.SetTableList();
            Data.SQLVIEWO.SetSQLViewList();
            Data.DVO.SetDVOList();
        }

        /// <summary>
        /// Forgets the configuration row read before the tables were (re)created, so the version
        /// check reads the stored version again.
        /// </summary>
        public static void CleanUp()
        {
            Data.DTOAccountingConfig.Refresh();
        }

        /// <summary>
        /// Assigns the accounts of a mapping file to their reporting classes (OACT.U_COR_FIN_Cls). The
        /// file is written by the mapping form's export: &lt;mapping&gt;&lt;plan id=".."&gt;&lt;map
        /// acct=".." class=".."/&gt;...; accounts the file does not name keep their class.
        /// </summary>
        public static void MappingFromFile(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);

            int count = 0;
            foreach (XmlElement map in doc.SelectNodes("/mapping/plan/map"))
            {
                using (DbConnection connection = B1Connector.GetB1Connector().CreateConnection())
                {
                    connection.Open();
                    DbCommand command = connection.CreateCommand();
                    command.CommandText = Hana.ConvertSqlQuery2HanaQuery("UPDATE [OACT] SET [U_COR_FIN_Cls] = @cls WHERE [AcctCode] = @acct");
                    DbParameter cls = command.CreateParameter();
                    cls.ParameterName = "cls";
                    cls.Value = map.GetAttribute("class");
                    command.Parameters.Add(cls);
                    DbParameter acct = command.CreateParameter();
                    acct.ParameterName = "acct";
                    acct.Value = map.GetAttribute("acct");
                    command.Parameters.Add(acct);
                    count += command.ExecuteNonQuery();
                }
            }
            Debug.WriteMessage("zenterel accounting & reports: " + count + " accounts mapped from " + path, Debug.DebugLevel.INFO);
        }
    }
}
