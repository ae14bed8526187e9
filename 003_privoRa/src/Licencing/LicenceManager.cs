/*
 * Stores, verifies and applies RSA-signed XML licence documents for a Business One add-on.
 * ImportLicenceFile checks an incoming document's signature and replaces the stored row keyed by
 * the installation's SAPKey. It then rebuilds the cached licence list. GetLicences reads that
 * stored document through GetLicenceFile and verifies it again. For each licence element it
 * updates module records and per-user assignment rows, then deletes assignment rows for modules
 * that no longer appear in the document. The static licenceList is shared by all callers, and
 * RefreshLicenseList clears it so that the next GetLicences call rebuilds it, while ModuleExists
 * reads the stored document directly and bypasses the cache.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using System.Xml.XPath;
using System.CodeDom.Compiler;
using System.Data;
using System.Data.SqlClient;

using System.Xml.Serialization; 

using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Messaging;

using privoRa.Loader.Data;

namespace privoRa.Licencing
{
    /// <summary>
    /// Has only static members, so all state lives in the static cache below and is shared by every
    /// caller in the process.
    /// </summary>
    public sealed class LicenceManager
    {
        /// <summary>
        /// Cache keyed by module GUID, where null means not built yet or just cleared. Once
        /// GetLicences creates it, the dictionary stays even when it ends up empty (no stored
        /// document, bad signature, failed on-demand check). Later calls then return that empty
        /// result until RefreshLicenseList runs.
        /// </summary>
        private static Dictionary<String, Licence> licenceList;

      
        /// <summary>
        /// Returns true only when the XML parses, its signature verifies, the row is written and
        /// the cache refresh succeeds. Every failure shows a message box and returns false.
        /// </summary>
        public static bool ImportLicenceFile(String licenceXml)
        {
            XmlDocument licenceDoc;
            try
            {
                licenceDoc = new XmlDocument();
                licenceDoc.LoadXml(licenceXml);
                // A false result means the signature did not verify. An absent or duplicated
                // Signature element throws instead, as does malformed XML, and the catch below
                // reports those cases as a missing signature.
                if (!IsLicenceSignatureOK(licenceDoc))
                {
                    MessageBox.Show("License signature is wrong. License not installed.", "OK");
                    Debug.WriteMessage("Licence import: License signature is wrong", Debug.DebugLevel.DEBUG);
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.WriteMessage("Licence import: " + e, Debug.DebugLevel.ERROR);
                MessageBox.Show("License signature is missing. License not installed.", "OK");
                return false;
            }
            try
            {
                SqlCommand command = new SqlCommand();
                // This command is executed only in the MSSQL branch further down. So the
                // [@SWA_LICENCES] text runs for on-demand installations on MSSQL, while on HANA
                // the string-built statements below are used instead.
                if (Global.IsB1OnDemand || Global.DbType == Global.DATABASE.HANA)
                {
                    // Delete comes first so that this SAPKey keeps a single row. The next Code is
                    // the largest numeric Code plus one, left-padded to eight characters. For
                    // example, a largest code of 00000012 gives '0000000' + '13', and RIGHT(...,
                    // 8) yields 00000013, while an empty table yields 00000001.
                    command.CommandText =
@"DELETE FROM [@SWA_LICENCES] WHERE [U_SAPKey] = @prmSAPKey; 

                                        DECLARE @MaxCount AS nvarchar(max)
  
                                        SELECT  @MaxCount = CASE 
		                                        WHEN COUNT(*) = 0 THEN RIGHT('0000000' + CAST(1 AS nvarchar), 8) 
		                                        ELSE RIGHT('0000000' + CAST(MAX(CAST([Code] AS int)+1) AS nvarchar), 8) 
		                                        END
                                        FROM [@SWA_LICENCES]


                                        INSERT INTO [@SWA_LICENCES] ([Code], [Name], [U_Data], [U_SAPKey]) VALUES (@MaxCount, @MaxCount, @data, @prmSAPKey)";
                }
                else
                {
                    // Delete-then-insert in one batch replaces any earlier document stored for
                    // this SAPKey.
                    command.CommandText = "DELETE FROM zenterel.dbo.licences WHERE sapkey = @prmSAPKey; INSERT INTO zenterel.dbo.licences (data, sapkey) VALUES (@data, @prmSAPKey);";
                }
                command.Parameters.AddWithValue("@data", licenceXml);
                command.Parameters.AddWithValue("@prmSAPKey", B1Connector.GetB1Connector().SAPKey);
                    
                if (Global.DbType == Global.DATABASE.MSSQL)
                {
                    // The returned reader is disposed straight away because the batch only
                    // modifies data and has no rows to read.
                    using (B1Connector.GetB1Connector().ExecuteQuery(command))
                    {
                    }
                }
                else {
                    // The HANA path runs without parameters: each placeholder sits inside quotes
                    // and is replaced textually with a value whose single quotes are doubled, so
                    // it stays one literal.
                    string sqlQuery = "DELETE FROM \"@SWA_LICENCES\" WHERE \"U_SAPKey\" = '@prmSAPKey'";
                    sqlQuery = sqlQuery.Replace("@prmSAPKey", EscapeSqlLiteral(B1Connector.GetB1Connector().SAPKey));
                    B1Connector.GetB1Connector().ExecuteNonQuery(sqlQuery);
       

                    // First query the new code
                    string sqlQuery1 = @"SELECT  CASE 
                                                 WHEN COUNT(*) = 0 THEN RIGHT('0000000'|| TO_NVARCHAR(1),8)
                                                       ELSE RIGHT('0000000' || TO_NVARCHAR(MAX(TO_INT(""Code"")+1)), 8)  
                                                 END AS ""MaxCount""
                                        FROM ""@SWA_LICENCES""";
                    // Same padding rule as the T-SQL version, written with the || concatenation
                    // and TO_NVARCHAR/TO_INT functions; the CASE always yields one eight-character
                    // string.
                    String code = (String)B1Connector.GetB1Connector().ExecuteScalar(sqlQuery1);

                    // Then query with the new code and the license data
                    String sqlQuery2 = @"INSERT INTO ""@SWA_LICENCES"" (""Code"", ""Name"", ""U_Data"", ""U_SAPKey"") VALUES ('@MaxCount', '@MaxCount', '@data', '@prmSAPKey')";
                    
                    sqlQuery2 = sqlQuery2.Replace("@MaxCount", EscapeSqlLiteral(code));
                    sqlQuery2 = sqlQuery2.Replace("@data", EscapeSqlLiteral(licenceXml));
                    sqlQuery2 = sqlQuery2.Replace("@prmSAPKey", EscapeSqlLiteral(B1Connector.GetB1Connector().SAPKey));
                    B1Connector.GetB1Connector().ExecuteNonQuery(sqlQuery2);
                }
            }
            catch (Exception e)
            {
                Debug.WriteMessage("Could not install licensefile: " + e, Debug.DebugLevel.ERROR);
                MessageBox.Show("Could not install licensefile. Do you have at least MSSQL 2000 SP4 installed?.\n\nMessage: " + e.Message, "OK");
                return false;
            }
            try
            {
                // The rebuild reads the row just stored in the database rather than licenceXml, so
                // what gets applied is whatever the table now holds for this SAPKey.
                RefreshLicenseList();
            }
            catch (Exception e)
            {
                Debug.WriteMessage("Could not refresh the licenses: " + e, Debug.DebugLevel.ERROR);
                MessageBox.Show("Could not refresh the licenses.\n\nMessage: " + e.Message, "OK");
                return false;
            }
            return true;
        }


        /// <summary>
        /// Counts assignment rows for the module that are flagged 'Y' (a null flag counts as 'N'),
        /// limited to users who are not locked and not in group 99. It throws when the reader
        /// returns no row, and GetLicences catches that and skips the licence.
        /// </summary>
        public static int CountLicencedUsers(String moduleGuid)
        {

            string query = "SELECT COUNT(Code) FROM [@COR_COR_LICENCE] WHERE [U_ModuleGuid]='" + EscapeSqlLiteral(moduleGuid) + "' AND ISNULL(U_IsLUsed, 'N') = 'Y' AND U_UserId IN (SELECT USERID FROM OUSR WHERE Locked != 'Y' AND GROUPS != 99)";
            if (Global.DbType == Global.DATABASE.HANA)
            {
                // Same filter in HANA syntax, using quoted identifiers and IFNULL in place of
                // brackets and ISNULL.
                query = "SELECT COUNT(\"Code\") FROM \"@COR_COR_LICENCE\" WHERE \"U_ModuleGuid\"='" + EscapeSqlLiteral(moduleGuid) + "' AND IFNULL(\"U_IsLUsed\", 'N') = 'Y' AND \"U_UserId\" IN (SELECT \"USERID\" FROM \"OUSR\" WHERE \"Locked\" != 'Y' AND \"GROUPS\" != 99)";
            }

            string licences = "total user licence";

            using (var licCountReader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
                if (licCountReader.Read())
                {
                    return licCountReader.GetInt32(0);
                }
                else {
                    throw new Exception("Could not count " + licences + " (" + moduleGuid + ") number");
                }
            }
        }


        /// <summary>
        /// Clearing the field first makes GetLicences skip its cached return and redo all database
        /// synchronisation.
        /// </summary>
        public static void RefreshLicenseList()
        {
            licenceList = null;
            GetLicences();
        }

        /// <summary>
        /// Builds the cache once: load and verify the stored document, load active users, modules
        /// and assignment rows, apply each licence, then remove assignments for unlicensed modules.
        /// Any early return leaves an empty cached dictionary and skips both the per-licence work
        /// and the final cleanup.
        /// </summary>
        public static Dictionary<String, Licence> GetLicences()
        {         
            if (licenceList != null)
                return licenceList;

            licenceList = new Dictionary<string, Licence>();
            
            XmlDocument doc = GetLicenceFile();
            if (doc == null)
            {
                return licenceList;
            }

            try
            {
                if (!IsLicenceSignatureOK(doc))
                {
                    Debug.WriteMessage("Licensefile is not valid.", Debug.DebugLevel.DEBUG);
                    return licenceList;
                }
            }
            catch (Exception e)
            {
                Debug.WriteMessage("Licensefile is not valid: " + e.Message, Debug.DebugLevel.ERROR);
                return licenceList;
            }

            // Uses the same user filter as CountLicencedUsers, so the users who get assignment
            // rows are the same set that is counted.
            string query = "SELECT \"USERID\" FROM \"OUSR\" WHERE \"Locked\" != 'Y' AND \"GROUPS\" != 99";

            List<string> userIds = new List<string>();

            using (var userReader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
                while (userReader.Read())
                {
                    // USERID is read as a 16-bit integer and turned into a string so it can be
                    // compared with LicenceDTO.UserId.
                    userIds.Add(userReader.GetInt16(0).ToString());
                }
            }

            privoRa.Loader.Data.ModuleDTO modDTO = new privoRa.Loader.Data.ModuleDTO();

            // Modules and assignment rows are loaded once before the loop. Rows created or saved
            // during the loop are not added back into these lists.
            List<IDTO> modules = modDTO.DAO.GetByWhereClause("WHERE [U_DeletedF] <> 'Y'");

            LicenceDTO licDTO = new LicenceDTO();
            List<IDTO> licences = licDTO.DAO.GetByWhereClause("WHERE [U_DeletedF] <> 'Y'");

            String licenceXpath = "/licences/licence";

            // On-demand installations read licences under /licences_ONDEMAND. The document must
            // also contain a version 1.0 configuration of type ON_DEMAND and a configuration whose
            // database equals the current company database, otherwise nothing is licensed.
            if (Global.IsB1OnDemand)
            {
                try
                {
                    licenceXpath = "/licences_ONDEMAND/licence";

                    string queryClouChecker = "/licences_ONDEMAND/configuration[@version='1.0'][1][licenceType='ON_DEMAND'][1]/../configuration[database='@@dbName'][1]/database";
                    queryClouChecker = queryClouChecker.Replace("@@dbName", B1Connector.GetB1Connector().Company.CompanyDB);

                    XmlNode configurationClouChecker = doc.SelectSingleNode(queryClouChecker);

                    if (configurationClouChecker == null)
                    {
                        Debug.WriteMessage("Licensefile is not valid [CHECK 2].", Debug.DebugLevel.DEBUG);
                        return licenceList;
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteMessage("Licensefile is not valid [CHECK 1]: " + e.Message, Debug.DebugLevel.ERROR);
                    return licenceList;
                }
            }


            foreach (XmlNode node in doc.SelectNodes(licenceXpath))
            {
                Licence lic = new Licence(node);


                // Only the first licence element for a module GUID is applied; later ones with the
                // same GUID are just logged.
                if (!licenceList.ContainsKey(lic.ModuleGuid))
                {
                    int currentUsedCount = 0;
                    try
                    {
                        currentUsedCount = CountLicencedUsers(lic.ModuleGuid);
                    }
                    catch (Exception e)
                    {
                        Debug.WriteMessage(e.Message, Debug.DebugLevel.ERROR);
                        // When counting fails the licence is skipped entirely: it is not cached
                        // and its module and user rows are left alone. The final cleanup will then
                        // delete its assignment rows.
                        continue;
                    }

                    foreach (ModuleDTO modFound in modules.FindAll(dto => ((ModuleDTO)dto).ModuleGuid == lic.ModuleGuid))
                    {
                        // Module records are saved only when a value differs. LicVal uses eight
                        // digits (year, month, day) so the comparison is a plain string match.
                        if ((modFound.LicCount == lic.NOfLicencedUsers.ToString()) && (modFound.LicVal == lic.ValidUntil.ToString("yyyyMMdd")))
                        {
                            //do nothing
                        }
                        else {
                            modFound.LicCount = lic.NOfLicencedUsers.ToString();
                            modFound.LicVal = lic.ValidUntil.ToString("yyyyMMdd");
                            modFound.Save();
                        }
                    }

                    bool userRemoved = false;

                    // Over-allocation resets every existing assignment for the module and warns
                    // the user. The three listed GUIDs are exempt unless their licensed count is
                    // zero or less. For example, 7 used with 5 licensed resets an ordinary module,
                    // but COR_CUBE_SALES with 5 licensed keeps its assignments.
                    if (currentUsedCount > lic.NOfLicencedUsers)
                    {
                        if (!(lic.ModuleGuid == "COR_CUBE_FINANCE"
                         || lic.ModuleGuid == "COR_CUBE_INVENTORY"
                         || lic.ModuleGuid == "COR_CUBE_SALES") || lic.NOfLicencedUsers <= 0)
                        {

                            userRemoved = true;

                            String moduleName = String.IsNullOrEmpty(lic.ModuleName) ? lic.ModuleGuid : lic.ModuleName;
                            // The product name from the module table, when found and not null,
                            // replaces the licence's own name or GUID in the warning text.
                            query = "SELECT \"U_ProductName\" FROM \"@COR_COR_MODULES\" WHERE \"U_ModuleGuid\"='" + EscapeSqlLiteral(lic.ModuleGuid) + "'";

                            using (var busniessModuleTypeReader = B1Connector.GetB1Connector().ExecuteReader(query))
                            {
                                if (busniessModuleTypeReader.Read() && !busniessModuleTypeReader.IsDBNull(0))
                                {
                                    moduleName = busniessModuleTypeReader.GetString(0);
                                }
                            }

                            Debug.WriteMessage("License (" + moduleName + ") is used by to many users", Debug.DebugLevel.DEBUG);
                            MessageBox.Show("License (" + moduleName + ") is used by to many users. Please assign this license again to the required users.", "OK");

                        }
                    }

                    // Existing assignment rows for this module, matched against each active user
                    // below.
                    List<IDTO> dbLicList = licences.FindAll(dto => ((LicenceDTO)dto).ModuleGuid == lic.ModuleGuid);

                    foreach (String usr in userIds)
                    {
                        //create non existing Lic items
                        LicenceDTO found = (LicenceDTO)dbLicList.Find(dto => ((LicenceDTO)dto).UserId == usr);
                        if (found == null)
                        {
                            found = new LicenceDTO();
                            found.ModuleGuid = lic.ModuleGuid;
                            found.UserId = usr;

                            // New rows are auto-assigned only when nobody uses the module yet and
                            // all active users fit the licence. With 4 users and 5 licences each
                            // new row gets 'Y'; with 6 users all get 'N'. currentUsedCount is not
                            // updated inside this loop, so every new row in one pass gets the same
                            // value.
                            if (currentUsedCount == 0 && userIds.Count <= lic.NOfLicencedUsers)
                            {
                                found.IsLUsed = "Y";
                            }
                            else
                            {
                                found.IsLUsed = "N";
                            }

                            found.Save();
                        }
                        else if (userRemoved)
                        {
                            found.IsLUsed = "N";
                            found.Save();
                        }

                    }

                    // The licence is cached even when the over-allocation path ran, so the module
                    // stays licensed with no users assigned.
                    licenceList.Add(lic.ModuleGuid, lic);
                }
                else
                {
                    Debug.WriteMessage("License (" + lic.ModuleGuid + ") already exist", Debug.DebugLevel.DEBUG);
                }
            }

            // Cleanup of assignment rows whose module GUID did not end up in the cache, including
            // modules skipped because counting failed.
            query = "SELECT DISTINCT \"U_ModuleGuid\" FROM \"@COR_COR_LICENCE\"";

            using (var moduleReader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
                while (moduleReader.Read())
                {
                    String existingModuleGuid = moduleReader.GetString(0);
                    if (!licenceList.ContainsKey(existingModuleGuid))
                    {
                        String updateQuery = "DELETE FROM \"@COR_COR_LICENCE\" WHERE \"U_ModuleGuid\"='" + EscapeSqlLiteral(existingModuleGuid) + "'";
                        try
                        {
                            // The delete runs through a DI API Recordset. A failure for one module
                            // is logged, and the remaining modules are still processed.
                            Recordset userSignatureQuery = (Recordset)B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.BoRecordset);
                            userSignatureQuery.DoQuery(updateQuery);
                            Debug.WriteMessage("Deleted " + existingModuleGuid + " from license table list, because it is not anymore in the license file.", Debug.DebugLevel.DEBUG);
                        }
                        catch (Exception delExc)
                        {
                            Debug.WriteMessage("Could no delete license table entries for module " + existingModuleGuid + ". Message: " + delExc.Message, Debug.DebugLevel.ERROR);
                        }
                    }
                }
            }

            return licenceList;
        }

        /// <summary>
        /// Returns the stored document for this SAPKey, or null when there is no row, the XML does
        /// not parse, or the query fails; each failure is only logged. Only the first row read is
        /// used, and the table is chosen by the same rule as in ImportLicenceFile.
        /// </summary>
        private static XmlDocument GetLicenceFile()
        {
            string query = null;

            String sapKey = B1Connector.GetB1Connector().SAPKey;
            if(Global.IsB1OnDemand || Global.DbType == Global.DATABASE.HANA)
            {
                query = "SELECT [U_Data] FROM [@SWA_LICENCES] WHERE [U_SAPKey] = '" + EscapeSqlLiteral(sapKey) + "'";
            }
            else
            {
                query = "SELECT data FROM zenterel.dbo.licences WHERE sapkey = '" + EscapeSqlLiteral(sapKey) + "'";
            }

            try
            {
                if (Global.DbType == Global.DATABASE.MSSQL)
                {
                    SqlCommand command = (SqlCommand)B1Connector.GetB1Connector().CreateCommand(query);
                    using (SqlDataReader licdata = B1Connector.GetB1Connector().ExecuteQuery(command))
                    {
                        if (licdata.Read())
                        {
                            XmlDocument licenceDoc = new XmlDocument();
                            try
                            {
                                licenceDoc.LoadXml(licdata.GetString(0));
                                return licenceDoc;
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteMessage("Loading licensefile from database: " + ex.Message, Debug.DebugLevel.ERROR);
                            }
                        } 
                    }
                }
                else
                {
                    // The bracketed query is rewritten into HANA syntax by the framework helper
                    // before it is run through the generic reader.
                    query = SwissAddonFramework.Utils.Hana.ConvertSqlQuery2HanaQuery(query);

                    query = query.Replace("@prmSAPKey", B1Connector.GetB1Connector().SAPKey);
                    using (System.Data.Common.DbDataReader licdata = B1Connector.GetB1Connector().ExecuteReader( query))
                    {
                        if (licdata.Read())
                        {
                            XmlDocument licenceDoc = new XmlDocument();
                            try
                            {
                                licenceDoc.LoadXml(licdata.GetString(0));
                                return licenceDoc;
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteMessage("Loading licensefile from database: " + ex.Message, Debug.DebugLevel.ERROR);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.WriteMessage("Getting licensefile from database: " + e.Message, Debug.DebugLevel.ERROR);
            }

            return null;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a '...' literal, e.g. ab'c becomes
        /// ab''c; null is returned as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns false when there are no references, a reference does not cover the whole
        /// document, or the signature check fails. Zero or several Signature elements throw a
        /// CryptographicException, and callers treat that as invalid.
        /// </summary>
        private static bool IsLicenceSignatureOK(XmlDocument doc)
        {
            // The key holds only a modulus and exponent, i.e. a public key, so it can verify
            // signatures but not create them.
            RSA key = new RSACryptoServiceProvider();
            key.FromXmlString("<RSAKeyValue><Modulus>wxxYtV8oyxUU4KheQg/qAA8PGhMPNXsCkGm/+eb/76PICYlPSFD1qx9KyBMnpaklYLsBLgI3CENxBWTFJzxYGYIXNdmdDr39aa18SkJIKDAAcOxv+TgpHeA/tNAm0Kwn7XRyFNc7NcWP+F6/4bZYOVcrz5VAZEW6BrBXevsAmjU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
            // Get the XML Signature node and load it into an XmlElement object.
            XmlNodeList nodeList = doc.GetElementsByTagName("Signature");
            if (nodeList.Count <= 0)
            {
                throw new CryptographicException("Verification failed: No Signature was found in the document.");
            }
            if (nodeList.Count >= 2)
            {
                throw new CryptographicException("Verification failed: More that one signature was found for the document.");
            }
            // The element is passed to both the constructor and LoadXml: the constructor sets the
            // owner document used to resolve '#id' references, and LoadXml reads the signature
            // content.
            SignedXml signedXml = new SignedXml((XmlElement)nodeList[0]);

            signedXml.LoadXml((XmlElement)nodeList[0]);

            // The signature must cover the whole licence document.
            if (signedXml.SignedInfo.References.Count == 0)
            {
                // Without this check a signature with no references would go to CheckSignature
                // without any signed content.
                return false;
            }
            foreach (System.Security.Cryptography.Xml.Reference reference in signedXml.SignedInfo.References)
            {
                // Every reference must cover the whole document, so a valid signature over just
                // one fragment cannot vouch for unsigned licence elements elsewhere in the file.
                if (!ReferenceCoversDocument(signedXml, doc, reference.Uri))
                {
                    return false;
                }
            }

            // Check the signature and return the result.
            return signedXml.CheckSignature(key);
        }

        /// <summary>
        /// An empty URI denotes the whole containing document and is accepted. '#id' is accepted
        /// only when the id resolves to the root element: for example, "#lic" on the root gives
        /// true, while "#lic" on a child gives false. A bare "#", null and any other form give
        /// false.
        /// </summary>
        private static bool ReferenceCoversDocument(SignedXml signedXml, XmlDocument doc, string uri)
        {
            if (uri == null)
            {
                return false;
            }
            if (uri.Length == 0)
            {
                return true;
            }
            if (uri.Length > 1 && uri[0] == '#')
            {
                XmlElement referenced = signedXml.GetIdElement(doc, uri.Substring(1));
                return referenced != null && referenced == doc.DocumentElement;
            }
            return false;
        }

        /// <summary>
        /// Plain holder that ModuleExists fills from one licence element.
        /// </summary>
        public class Module
        {
            public String Name { get; set; }
            public String Guid { get; set; }
            public DateTime DueDate { get; set; }
            public int LicenceNum { get; set; }

            public Module() { }
        }

        /// <summary>
        /// oModule is always non-null, but its fields are set only when true is returned. It reads
        /// only /licences/licence, so an on-demand document rooted at licences_ONDEMAND yields
        /// false. The cache and database rows are not touched.
        /// </summary>
        public static bool ModuleExists(string moduleGuid, out Module oModule)
        {

            oModule = new Module();


            try
            {
                XmlDocument doc = GetLicenceFile();

                if (doc == null)
                {
                    Debug.WriteMessage("ActivateModule: Not able to load the licence file", Debug.DebugLevel.DEBUG);
                    return false;
                }

                if (!IsLicenceSignatureOK(doc))
                {
                    StatusBar.WriteError("License signature is wrong. License not installed.");
                    Debug.WriteMessage("ActivateModule: License signature is wrong", Debug.DebugLevel.DEBUG);
                    return false;
                }

                XmlNode moduleNode = doc.SelectSingleNode("/licences/licence[moduleguid='" + moduleGuid + "']");

                if (moduleNode == null)
                {
                    Debug.WriteMessage("Licence validation: The licence file does not contain licences for module " + moduleGuid.ToString(), Debug.DebugLevel.DEBUG);
                    return false;
                }

                // A missing child element throws a NullReferenceException here. That exception,
                // and parse errors from the two Convert calls, fall into the catch below, which
                // reports a status-bar error and returns false.
                oModule.Name = moduleNode.SelectSingleNode("modulename").InnerText;
                oModule.Guid = moduleNode.SelectSingleNode("moduleguid").InnerText;
                oModule.LicenceNum = Convert.ToInt32(moduleNode.SelectSingleNode("noflicencedusers").InnerText);
                oModule.DueDate = Convert.ToDateTime(moduleNode.SelectSingleNode("validuntil").InnerText);


            }
            catch (Exception e)
            {
                StatusBar.WriteError("An error occurred validating the licence, please contact your SAP Partner");
                Debug.WriteMessage("ActivateModule: An error occured " + e, Debug.DebugLevel.ERROR);
                return false;
            }

            return true;
        }
    }
}
