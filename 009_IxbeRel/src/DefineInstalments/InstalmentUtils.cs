/*
 * Static helpers shared by the instalment code. Company and Application are fetched from the
 * B1Connector on first use and then cached. ParseObjectKey reads a DocEntry out of an event object
 * key. Switch tables map object type codes to header and line table names, and form types to
 * object types. Unknown inputs return string.Empty, which CopyFromSourceDocument treats as a
 * reason to stop.
 */
using System.Xml;
using SwissAddonFramework;
using SAPbobsCOM;
using SAPbouiCOM;

namespace DefineInstalments
{
    internal class InstalmentUtils
    {
        /// <summary>
        /// Cached after the first read; later reads return the same instance without asking the
        /// connector again.
        /// </summary>
        private static SAPbobsCOM.Company _company = null;
        public static SAPbobsCOM.Company Company
        {
            get
            {
                if (_company == null)
                {
                    _company = B1Connector.GetB1Connector().Company;
                }
                return _company;
            }
        }

        /// <summary>
        /// Same lazy caching as Company, applied to the UI Application object.
        /// </summary>
        private static Application _application = null;
        public static Application Application
        {
            get
            {
                if (_application == null)
                {
                    _application = B1Connector.GetB1Connector().Application;
                }
                return _application;
            }
        }

        /// <summary>
        /// Parse the ObejctKey of a BusinessObjectInfo and return DocEntry
        /// </summary>
        /// <param name="xml">Content of BusinessObjectInfo.ObjectKey</param>
        /// <returns>DocEntry</returns>
        public static int ParseObjectKey(string xml)
        {
            int number = 0;

            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources such as DTDs are not fetched while the key is
            // loaded.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlNodeList nodes = doc.GetElementsByTagName("DocEntry");
            // Only the first DocEntry element is used if several are present.
            if (nodes.Count > 0)
            {
                string entry = nodes[0].InnerText;
                int.TryParse(entry, out number);
            }

            return number;
        }

        /// <summary>
        /// Header table for an object type; it uses the same keys as GetLinesTableName.
        /// </summary>
        public static string GetMasterTableName(string objectType)
        {
            switch (objectType)
            {
                // sales
                case "23": return "OQUT";
                case "17": return "ORDR";
                case "13": return "OINV";
                case "15": return "ODLN";
                // purchase
                case "22": return "OPOR";
                case "18": return "OPCH";
                case "20": return "OPDN";
                case "540000988": return "OPQT";
                // return
                case "16": return "ORDN";
                case "21": return "ORPD";
                case "14": return "ORIN";
                case "19": return "ORPC";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// CopyFromSourceDocument puts this result straight into TARGET_QUERY and SOURCE_QUERY as
        /// the table name, so only the listed codes can reach those queries.
        /// </summary>
        public static string GetLinesTableName(string objectType)
        {
            switch (objectType)
            {
                // sales
                case "23": return "QUT1";
                case "17": return "RDR1";
                case "13": return "INV1";
                case "15": return "DLN1";
                //purchase
                case "22": return "POR1";
                case "18": return "PCH1";
                case "20": return "PDN1";
                case "540000988": return "PQT1";
                //return
                case "16": return "RDN1";
                case "21": return "RPD1";
                case "14": return "RIN1";
                case "19": return "RPC1";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Maps a form type to its object type. The 540000988 entry maps to the same number, and
        /// any unlisted form type gives string.Empty.
        /// </summary>
        public static string GetObjectTypeByFormType(string formType)
        {
            switch (formType)
            {
                // sales
                case "149": return "23";
                case "139": return "17";
                case "133": return "13";
                case "140": return "15";
                // purchase
                case "142": return "22";
                case "141": return "18";
                case "143": return "20";
                case "540000988": return "540000988";
                // return
                case "180": return "16";
                case "182": return "21";
                case "179": return "14";
                case "181": return "19";
                default: return string.Empty;
            }
        }
    }
}
