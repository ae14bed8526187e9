/*
 * Makes sure the account group mask table is filled. When rows with group mask '1' and 9 both
 * exist, the table is left as it is. Otherwise the country's groupmask.xml under the base
 * directory is read, and the whole table is rewritten from the file's map elements.
 */
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Utils;
using System;
using System.Data.Common;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using MessageBox = SwissAddonFramework.UI.Dialogs.MessageBox;

namespace IxbeRel.Data
{
    sealed class FillACCTGRPMSK
    {
        public static void FillGroupMask()
        {
            // True means no rebuild is needed; it stays true only when both lookups find rows.
            bool bUpdateButOne = true;
            //Check {@COR_FIN_ACCTGRPMSK} Groupmask-classes 1,9

            string strSql = Hana.ConvertSqlQuery2HanaQuery("SELECT [U_GroupMask] FROM [@COR_FIN_ACCTGRPMSK] WHERE [U_GroupMask] = '1'");
            using (DbDataReader sboItem = B1Connector.GetB1Connector().ExecuteReader(strSql))
            {
                bUpdateButOne = Convert.ToBoolean(sboItem.HasRows);
            };

            // For example, '1' present and 9 missing clears the table here and then rebuilds it.
            // '1' missing and 9 present skips this delete but still rebuilds.
            strSql = Hana.ConvertSqlQuery2HanaQuery("SELECT TOP 1 [U_GroupMask] FROM [@COR_FIN_ACCTGRPMSK] WHERE [U_GroupMask] = 9 ");
            using (DbDataReader sboItem = B1Connector.GetB1Connector().ExecuteReader(strSql))
            {
                if (sboItem.HasRows == false)
                {
                    // The delete is sent through ExecuteReader, and the reader is disposed at
                    // once.
                    bUpdateButOne = false;
                    /*DELETE ROW*/
                    using (DbDataReader ignoreMe = B1Connector.GetB1Connector().ExecuteReader(Hana.ConvertSqlQuery2HanaQuery("DELETE FROM [@COR_FIN_ACCTGRPMSK]")))
                    { }
                }
            }

            if (!bUpdateButOne)
            {

            // Throws when the company country is empty, or when
            // BaseDirectory\IxbeRel\CountryClasses\<country>\groupmask.xml is absent. By
            // then the table may already be empty.
            Debug.WriteMessage("zenterel accounting & reports: Check Group Mask ...", Debug.DebugLevel.VERBOSE);

            //INITIALIZE
            if (Global.Country == "") throw new Exception("LawSet Country in CINF not found. Mapping not possible!");


            //CHECK FOR PREDEFINDED COUNTRY MASKING FILE
            string mapFilePath = SwissAddonFramework.Global.BaseDirectory + @"\IxbeRel\CountryClasses\" + Global.Country;

            //CHECK FOR PREDEFINDED COUNTRY MASKING FILE
                if (!File.Exists(mapFilePath + @"\groupmask.xml")) throw new Exception("No GroupMask for Country " + Global.Country + " found. You need to assign the Groupmasks manually");

                MapGroupMask(mapFilePath + @"\groupmask.xml");
            }
        }

        /// <summary>
        /// Can be called on its own; it empties the table first, then adds one row per map element
        /// in the file.
        /// </summary>
        public static void MapGroupMask(string path)
        {
            /*DELETE ROW*/
            string strSqlDel = Hana.ConvertSqlQuery2HanaQuery("DELETE FROM [@COR_FIN_ACCTGRPMSK]");
            using (DbDataReader ignoreMe = B1Connector.GetB1Connector().ExecuteReader(strSqlDel))
            {}

            XmlTextReader reader = new XmlTextReader(path);
            // A null resolver keeps the reader from fetching external resources referenced by the
            // file.
            reader.XmlResolver = null;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "map")
                    {
                        string groupmask = "";
                        string typ = "";
                        string coremask = "";

                        // A missing attribute leaves its field as an empty string.
                        if (reader.MoveToAttribute("groupmask"))
                            groupmask = reader.Value;

                        if (reader.MoveToAttribute("typ"))
                            typ = reader.Value;

                        if (reader.MoveToAttribute("coremask"))
                            coremask = reader.Value;

                        DTOAccountGroupMask item = new DTOAccountGroupMask();
                        item.GroupMask = groupmask;
                        item.Typ = typ;
                        item.CoreMask = coremask;
                        // Rows are saved one at a time, so an exception partway through the file
                        // leaves only the rows saved so far.
                        item.Save();
                    }
                }
            }
            return;
        }
    }
}
