/*
 * Seeds the cash-flow mapping table. When the table has no rows, each map element of a country XML
 * file becomes one row. When it already has rows, only a fallback row for cash-flow group 10222 is
 * added, and only if that group is missing. The XML loader saves rows one by one without checking
 * for duplicates.
 */
using System;
using System.Linq;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;
using System.IO;
using System.Xml;
using SwissAddonFramework;
namespace IxbeRel.Data
{
    internal sealed class FillACCTCFLOW
    {
        public static void FillCashflowTables()
        {
            // Check if table is empty
            bool tablesEmpty = true;
            // tablesEmpty receives HasRows, so it is true when the table already holds at least
            // one row, and the false branch below is the empty-table case.
            string query = Hana.ConvertSqlQuery2HanaQuery("SELECT [U_ClsCode] FROM [@COR_FIN_ACCTCFLOW]");
            using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
                tablesEmpty = dbReader.HasRows;
            }
            
            if (tablesEmpty == false)
            {
                // Add mapping
                Debug.WriteMessage("zenterel accounting & reports: Check Account Cash Flow ...", Debug.DebugLevel.INFO);
                // read specific file
                string filePath = SwissAddonFramework.Global.BaseDirectory + @"\IxbeRel\CountryClasses\cashflowgroup.xml";
                // Without the file an empty table cannot be seeded, so the method throws instead
                // of leaving the mapping empty.
                if (File.Exists(filePath) == false)
                {
                    throw new Exception("No CashFlow Mapping found. You need to set the CashFlow mapping manually");
                }

                AddCashflow(filePath);
            }
            else
            {
                // check if 10222 is there
                query = Hana.ConvertSqlQuery2HanaQuery("SELECT * FROM [@COR_FIN_ACCTCFLOW] WHERE [U_CFGroup] = '10222' ");
                using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
                {
                    if (dbReader.HasRows == false)
                    {
                        // add fallback
                        DTOACCTCFLOW dto = new DTOACCTCFLOW();
                        dto.ClsCode = "222";
                        dto.CFGroup = "10222";
                        dto.CFFactor = "1";
                        dto.Sort = "222";
                        dto.Save();
                    }
                }
                
            }        
        }

        // Add cashflow from xml file (for country)
        public static void AddCashflow(string path)
        {
             // read xml file
            XmlTextReader reader = new XmlTextReader(path);
            // With no resolver, the reader does not fetch external DTDs or entities that the file
            // refers to.
            reader.XmlResolver = null;

            while (reader.Read())
            {
                // Node is an element.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "map")
                    {
                       
                        // Attributes missing from a map element leave these values as empty
                        // strings, and they are saved as they are.
                        var clscode = "";
                        var cfgroup = "";
                        var cffactor = "";
                        var sort = "";

                       
                        // check for attributes
                        if (reader.MoveToAttribute("clscode"))
                            clscode = reader.Value;

                        if (reader.MoveToAttribute("cfgroup"))
                            cfgroup = reader.Value;

                        if (reader.MoveToAttribute("cffactor"))
                            cffactor = reader.Value;

                        if (reader.MoveToAttribute("sort"))
                            sort = reader.Value;                    

                        // add new item 
                        DTOACCTCFLOW dto = new DTOACCTCFLOW();
                        
                        dto.ClsCode = clscode;
                        dto.CFGroup = cfgroup;
                        dto.CFFactor = cffactor;
                        dto.Sort = sort;

                        dto.Save();
                        

                    }
                }
            }
        }

    }
}
