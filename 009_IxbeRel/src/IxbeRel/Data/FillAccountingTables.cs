/*
 * Rebuilds the default accounting structure. Class groups and classes are wiped and reloaded from
 * classes.xml, core masks are wiped and rewritten from fixed values, and the default calculation
 * definitions are replaced by a fixed core-mask-to-group mapping. Each delete runs through
 * ExecuteReader with an empty block, which only executes the statement. A class takes the code of
 * the nearest group element read before it, so the order of elements in the XML decides group
 * membership.
 */
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;
using System.Xml;
using SwissAddonFramework;
namespace IxbeRel.Data
{
    internal sealed class FillAccountingTables
    {
        public static void FillValues()
        {
            /****************************************
             * account group, class
             ***************************************/
            // delete previous data
            string query = Hana.ConvertSqlQuery2HanaQuery("DELETE FROM [@COR_FIN_ACCTCLASS]");
            // Both tables are emptied before the XML is read, so rows present before the call do
            // not survive even if the file holds fewer entries.
            using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
            }

            query = Hana.ConvertSqlQuery2HanaQuery("DELETE FROM [@COR_FIN_ACCTCLSGRP]");
            using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
            }

            // read xml file
            string filePath = SwissAddonFramework.Global.BaseDirectory + @"\IxbeRel\CountryClasses\classes.xml";
            // The path is fixed under the framework base directory. Reading a missing file throws,
            // and by that point both tables have already been emptied.
            XmlTextReader reader = new XmlTextReader(filePath);
            // With no resolver, external DTDs or entities named in the file are not fetched.
            reader.XmlResolver = null;

            // account classes data
            var code = "";
            var id = "";
            var desc = "";
            var liq = "";
            // The local named var is legal because var is only a contextual keyword. It holds the
            // class's var attribute as a double.
            var var = 0.0;

            // account groups class data
            var group = "";

            // Sort runs across the whole file and is never reset per group, so classes are
            // numbered 0, 1, 2 and so on in document order. For example, two groups with three
            // classes each give the second group's classes 3, 4 and 5.
            var sort = 0;

            while (reader.Read())
            {
                // Node is an element.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // A group element resets id and desc, but its code stays in group for the
                    // classes that follow it.
                    if (reader.Name == "group")
                    {
                        // reset account group class data
                        group = "";
                        id = "";
                        desc = "";
                        // check for attributes
                        if (reader.MoveToAttribute("code"))
                            group = reader.Value;

                        if (reader.MoveToAttribute("id"))
                            id = reader.Value;

                        if (reader.MoveToAttribute("mldesc"))
                            desc = reader.Value;

                        // add new item
                        DTOAccountClassGrp dtoClGrp = new DTOAccountClassGrp();
                        dtoClGrp.ClsGroup = group;
                        dtoClGrp.GroupDesc = desc;
                        dtoClGrp.GroupId = id;
                        dtoClGrp.Save();
                    }

                    // group is not reset here, so each class gets the code of the last group
                    // element before it, or an empty string if no group element came first.
                    if (reader.Name == "cls")
                    {
                        // reset account class data
                        code = "";
                        id = "";
                        desc = "";
                        liq = "";
                        var = 0.0;
                        
                        // check for attributes
                        if (reader.MoveToAttribute("code"))
                            code = reader.Value;

                        if (reader.MoveToAttribute("id"))
                            id = reader.Value;

                        if (reader.MoveToAttribute("mldesc"))
                            desc = reader.Value;

                        if (reader.MoveToAttribute("liq"))
                            liq = reader.Value;

                        // If the value does not parse, TryParse sets var to 0, the same as when
                        // the attribute is absent.
                        if (reader.MoveToAttribute("var"))
                            double.TryParse(reader.Value, out var);

                        // add new items
                        DTOAccountClass dto = new DTOAccountClass();
                        dto.ClsCode = code;
                        dto.ClsDesc = desc;
                        dto.ClsId = id;
                        dto.Liq = liq;
                        dto.Var = var;
                        dto.ClsGroup = group;
                        dto.Sort = sort;
                        dto.Save();

                        // increment sort order
                        sort += 1;


                    }
                }
            }

            /****************************************
            * account core mask
            ***************************************/
            // delete previous data
            query = Hana.ConvertSqlQuery2HanaQuery("DELETE FROM [@COR_FIN_ACCTCORMSK]");
            using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
            }

            // balance

            DTOAccountCoreMask dtoCoreMask = new DTOAccountCoreMask();
            // Eleven fixed core masks are written, 10 through 95. The first three have type B and
            // the rest type P, and these mask codes are the values the mapping array below refers
            // to.
            dtoCoreMask.CoreMask = "10";
            dtoCoreMask.CoreDesc = "T0060000";
            dtoCoreMask.CoreId = "Aktiven/Assets";
            dtoCoreMask.Typ = "B";
            dtoCoreMask.Save();

            dtoCoreMask = new DTOAccountCoreMask();
            dtoCoreMask.CoreMask = "20";
            dtoCoreMask.CoreDesc = "T0060025";
            dtoCoreMask.CoreId = "Passiven/Liabilities";
            dtoCoreMask.Typ = "B";
            dtoCoreMask.Save();

            dtoCoreMask = new DTOAccountCoreMask();
            dtoCoreMask.CoreMask = "30";
            dtoCoreMask.CoreDesc = "T0060099";
            dtoCoreMask.CoreId = "Eigenkapital/Equity";
            dtoCoreMask.Typ = "B";
            dtoCoreMask.Save();

            dtoCoreMask = new DTOAccountCoreMask();
            dtoCoreMask.CoreMask = "40";
            dtoCoreMask.CoreDesc = "T0060044";
            dtoCoreMask.CoreId = "Gesamtleistung/Turnover";
            dtoCoreMask.Typ = "P";
            dtoCoreMask.Save();

            dtoCoreMask = new DTOAccountCoreMask();
            dtoCoreMask.CoreMask = "50";
            dtoCoreMask.CoreDesc = "T0060043";
            dtoCoreMask.CoreId = "Rohertrag/Gross Profit";
            dtoCoreMask.Typ = "P";
            dtoCoreMask.Save();

            dtoCoreMask = new DTOAccountCoreMask();
            dtoCoreMask.CoreMask = "60";
            dtoCoreMask.CoreDesc = "T0060042";
            dtoCoreMask.CoreId = "Betrieblicher Rohertrag/Operating Gross Profit";
            dtoCoreMask.Typ = "P";
            dtoCoreMask.Save();


            dtoCoreMask = new DTOAccountCoreMask();
            dtoCoreMask.CoreMask = "65";
            dtoCoreMask.CoreDesc = "T0060150";
            dtoCoreMask.CoreId = "Betrieblicher Rohertrag mit Löhne/Operating Gross Profit after Salary";
            dtoCoreMask.Typ = "P";
            dtoCoreMask.Save();

            dtoCoreMask = new DTOAccountCoreMask();
            dtoCoreMask.CoreMask = "70";
            dtoCoreMask.CoreDesc = "T0060151";
            dtoCoreMask.CoreId = "Ergebnis vor Abschreibung, Zinsen und Steuern/EBITDA";
            dtoCoreMask.Typ = "P";
            dtoCoreMask.Save();

            dtoCoreMask = new DTOAccountCoreMask();
            dtoCoreMask.CoreMask = "75";
            dtoCoreMask.CoreDesc = "T0060152";
            dtoCoreMask.CoreId = "Ergebnis vor Zinsen und Steuern/EBIT";
            dtoCoreMask.Typ = "P";
            dtoCoreMask.Save();


            dtoCoreMask = new DTOAccountCoreMask();
            dtoCoreMask.CoreMask = "80";
            dtoCoreMask.CoreDesc = "T0060040";
            dtoCoreMask.CoreId = "Ergebnis vor Steuern/EBT";
            dtoCoreMask.Typ = "P";
            dtoCoreMask.Save();

            dtoCoreMask = new DTOAccountCoreMask();
            dtoCoreMask.CoreMask = "95";
            dtoCoreMask.CoreDesc = "T0060039";
            dtoCoreMask.CoreId = "Ergebnis/Profit(Loss)";
            dtoCoreMask.Typ = "P";
            dtoCoreMask.Save();

            /****************************************
             * account calc def
             ***************************************/
            // delete previous data
            // Important!!! Only delete default mapping, not previous defined ones!!!!
            query = Hana.ConvertSqlQuery2HanaQuery("DELETE FROM [@COR_FIN_ACCTCALCDEF] WHERE [U_DefId] = 'Default'");
            using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
            }
            // A flat array of pairs: each even index is a core mask and the odd index after it is
            // a class-group code, giving 33 pairs. The length must stay even, or mapping[i + 1]
            // would run past the end of the array.
            var mapping =
                new string[]
                {
                    "10", "1000", // ACTIVA
                    "10", "1005",
                    "10", "1010",
                    "10", "1015",
                    "10", "1020",
                    "10", "1025",
                    "10", "1030",
                    "10", "1035",
                    "10", "1040",
                    "10", "1045",
                    "10", "1049",
                    "10", "1050",
                    "10", "1060",
                    "10", "1065",
                    "20", "1070", // LIABILITIES
                    "20", "1075",
                    "20", "1080",
                    "20", "1083",
                    "20", "1084",
                    "20", "1085",
                    "30", "1090", // EQUITY
                    "30", "1100",
                    "30", "1110",
                    "40", "5000", // TURNOVER
                    "50", "5010", // GROSS PROFIT
                    "60", "5020", // OPERATING GROSS PROFIT
                    "65", "5025", // OPERATING GROSS PROFIT AFTER SALARY
                    "70", "5030", // EBITDA
                    "75", "5035", // EBIT
                    "80", "5040", // EBT
                    "80", "5050",
                    "80", "5060",
                    "95", "5070" // PROFIT or LOSS
                };

            // The step of 2 walks the pairs. For example, i = 0 saves core mask 10 with class
            // group 1000, i = 2 saves 10 with 1005, and the last pair, i = 64, saves 95 with 5070.
            for (int i = 0; i < mapping.Length; i = i + 2)
            {
                var dto = new DTOAccountCalcDef();
                dto.CoreMask = mapping[i];
                dto.ClsGroup = mapping[i + 1];
                // Tagging every row Default is what lets the delete above remove only these rows
                // on the next run.
                dto.DefId = "Default";
                dto.Save();
            }
        }
    }
}
