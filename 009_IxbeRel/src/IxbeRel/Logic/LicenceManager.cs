/*
 * Decides whether add-on modules may be used. ActivateModule calls ModuleExists, which reads the
 * licence XML stored for this installation's key, checks its RSA signature against an embedded
 * public key and copies the module's entry into a Module; IsUserAuthorized then checks the current
 * user's flag and the seat count in the licence table. Modules that pass are added to the shared
 * Global.enabledModules list, which IsActiveModule later reads without further checks. Failures at
 * any step are logged and returned as false rather than thrown. IsModuleLicenced reads a separate
 * licence source and does not touch that list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;

namespace IxbeRel.Logic
{
    internal sealed class LicenceManager
    {
        #region Known LicenceModules
        /// <summary>
        /// Each member name doubles as the module GUID text: ModuleExists puts it into the XPath
        /// filter on moduleguid and IsModuleLicenced uses it as a dictionary key, so renaming a
        /// member changes which licence entry matches.
        /// </summary>
        internal enum ModuleGUID
        {
            RENROLOR_CASHFLOW,
            Posting,
            Accounting,
            Liquidity,
            BookingWizard
        }

        /// <summary>
        /// True when a licence for the feature (its GUID is the enum name) is installed for the company:
        /// the signed licences the loader reads (privoRa.Licencing.LicenceManager.GetLicences).
        /// </summary>
        internal static bool IsModuleLicenced(ModuleGUID moduleGuid)
        {
            return privoRa.Licencing.LicenceManager.GetLicences().ContainsKey(moduleGuid.ToString());
        }

        #endregion Known LicenceModules

        /// <summary>
        /// Holds one licence entry as read by ModuleExists; LicenceNum is the seat limit that
        /// IsUserAuthorized compares against the number of users flagged as using the module.
        /// </summary>
        internal class Module
        {
            public string Name { get; set; }

            public string Guid { get; set; }

            public DateTime DueDate { get; set; }

            public int LicenceNum { get; set; }
        }

        /// <summary>
        ///     Validate the licence signature
        /// </summary>
        private static bool IsLicenceSignatureOK(XmlDocument doc)
        {
            try
            {
                // The public key is fixed in code, so only files signed with the matching private
                // key pass.
                var rsaKey = new RSACryptoServiceProvider();
                rsaKey.FromXmlString(
                    "<RSAKeyValue><Modulus>wxxYtV8oyxUU4KheQg/qAA8PGhMPNXsCkGm/+eb/76PICYlPSFD1qx9KyBMnpaklYLsBLgI3CENxBWTFJzxYGYIXNdmdDr39aa18SkJIKDAAcOxv+TgpHeA/tNAm0Kwn7XRyFNc7NcWP+F6/4bZYOVcrz5VAZEW6BrBXevsAmjU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
                // Exactly one Signature element must exist; none or several throw here, and the
                // catch below turns that into false.
                var nodeList = doc.GetElementsByTagName("Signature");
                if (nodeList.Count <= 0)
                {
                    throw new CryptographicException("Verification failed: No Signature was found in the document.");
                }
                if (nodeList.Count >= 2)
                {
                    throw new CryptographicException(
                        "Verification failed: More that one signature was found for the document.");
                }
                // The signature element is both the context given to SignedXml and the element it
                // loads; CheckSignature then verifies the references and the signature value with
                // the RSA key.
                var signedXml = new SignedXml((XmlElement) nodeList[0]);
                signedXml.LoadXml((XmlElement) nodeList[0]);
                return signedXml.CheckSignature(rsaKey);
            }
            catch (Exception ex)
            {
                // Any failure, including malformed key or signature XML, is logged and reported to
                // the caller as an invalid signature.
                Debug.WriteMessage(ex, Debug.DebugLevel.WARNING);
                StatusBar.WriteError("An error occurred validating the licence signature, please contact your SAP Partner");
                return false;
            }
        }

        private static XmlDocument GetLicenceFile()
        {
            // One licence document is expected per installation key; only the first row read is
            // used.
            var sql = Hana.ConvertSqlQuery2HanaQuery(@"SELECT [data] FROM [zenterel][.dbo].[licences] WHERE [sapkey] = @prmSAPKey");
            SqlCommand sqlCmd;
            try
            {
                sqlCmd = new SqlCommand(sql);
                sqlCmd.Parameters.AddWithValue("@prmSAPKey", B1Connector.GetB1Connector().SAPKey);

                using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(sqlCmd))
                {
                    // With no row, or with text that is not well-formed XML, the method falls
                    // through to return null, which ModuleExists treats as a missing licence file.
                    if (dbReader.Read())
                    {
                        try
                        {
                            var licenceFileDoc = new XmlDocument();
                            licenceFileDoc.LoadXml(dbReader.GetString(0));
                            return licenceFileDoc;
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteMessage("Loading licensefile from database: " + ex.Message, Debug.DebugLevel.ERROR);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("An error occurred getting the licence file from database: " + ex.Message, Debug.DebugLevel.ERROR);
            }
            return null;
        }

        private static bool IsUserAuthorized(Module oModule, int userId)
        {
            try
            {
                var sqlCmd = new SqlCommand();

                // One row gives both the number of users marked as using the module and the
                // current user's own flag. When the user has no row the subquery yields DBNull,
                // whose ToString is empty, so the user counts as unauthorized; several rows for
                // the same user and module make the subquery fail, which ends in the catch and
                // returns false.
                sqlCmd.CommandText = Hana.ConvertSqlQuery2HanaQuery(@"SELECT COUNT(*) AS [Assigned Licences], (SELECT [U_IsLUsed] FROM [@RENROLOR_RENROLOR_LICENCE] WHERE [U_UserId] = @P1 AND [U_ModuleGuid] = @P2 )AS [Licence current user]
                            FROM [@RENROLOR_RENROLOR_LICENCE]
                            WHERE [U_ModuleGuid] = @P2 AND [U_IsLUsed] = 'Y'");
                sqlCmd.Parameters.AddWithValue("@P1", userId);
                sqlCmd.Parameters.AddWithValue("@P2", oModule.Guid);
                var countUsers = 0;
                var isUserAuthorized = false;
                using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(sqlCmd))
                {
                    // COUNT(*) without GROUP BY always returns exactly one row, so the result of
                    // Read is not checked.
                    dbReader.Read();
                    countUsers = Convert.ToInt32(dbReader["Assigned Licences"]);
                    isUserAuthorized = dbReader["Licence current user"].ToString() == "Y";
                }
                // Over-allocation blocks every user of the module, not just the extra ones: with 5
                // licensed seats and 6 users flagged, even a flagged user gets false, while
                // exactly 5 flagged still passes.
                if (countUsers > oModule.LicenceNum)
                {
                    StatusBar.WriteError("Assigned licences (" + countUsers +") are more than allwed (" + oModule.LicenceNum + ")");
                    Debug.WriteMessage("Assigned licences (" + countUsers +") are more than allwed (" + oModule.LicenceNum + ") for user " + userId, Debug.DebugLevel.WARNING);
                    return false;
                }
                if (!isUserAuthorized)
                {
                    Debug.WriteMessage("User " + userId + " is not authorized to use module " + oModule.Guid, Debug.DebugLevel.WARNING);
                }
                return isUserAuthorized;
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("An error occurred validating the user licence: " + ex.Message, Debug.DebugLevel.ERROR);
            }
            return false;
        }

        internal static bool ModuleExists(ModuleGUID moduleGuid, out Module oModule)
        {
            // Created before any check so the out value is never null, even when false is returned
            // with empty fields.
            oModule = new Module();
            try
            {
                var licenceFileDoc = GetLicenceFile();
                if (licenceFileDoc == null)
                {
                    Debug.WriteMessage("ActivateModule: Not able to load the licence file", Debug.DebugLevel.WARNING);
                    return false;
                }
                // The signature is checked before any content is read, so a file that fails
                // verification yields no module data.
                if (!IsLicenceSignatureOK(licenceFileDoc))
                {
                    StatusBar.WriteError("License signature is wrong. License not installed.");
                    Debug.WriteMessage("ActivateModule: License signature is wrong", Debug.DebugLevel.WARNING);
                    return false;
                }
                // The enum name is matched as text, e.g. "RENROLOR_CASHFLOW". Only the first
                // matching licence node is used.
                var node = licenceFileDoc.SelectSingleNode("/licences/licence[moduleguid='" + moduleGuid + "']");
                if (node == null)
                {
                    Debug.WriteMessage(
                        "Licence validation: The licence file does not contain licences for module " +
                        moduleGuid.ToString(), Debug.DebugLevel.WARNING);
                    return false;
                }
                // A missing child element throws NullReferenceException, and a non-numeric count
                // or unparseable date throws a format error; the catch below reports both as a
                // failed validation. Convert.ToDateTime parses with the current culture.
                oModule.Name = node.SelectSingleNode("modulename").InnerText;
                oModule.Guid = node.SelectSingleNode("moduleguid").InnerText;
                oModule.LicenceNum = Convert.ToInt32(node.SelectSingleNode("noflicencedusers").InnerText);
                oModule.DueDate = Convert.ToDateTime(node.SelectSingleNode("validuntil").InnerText);
                return true;
            }
            catch (Exception ex)
            {
                StatusBar.WriteError("An error occurred validating the licence, please contact your SAP Partner");
                Debug.WriteMessage("ActivateModule: An error occured " + ex, Debug.DebugLevel.ERROR);
                return false;
            }
        }

        internal static bool ActivateModule(ModuleGUID moduleGuid)
        {
            try
            {
                Module oModule = null;
                if (!ModuleExists(moduleGuid, out oModule))
                {
                    return false;
                }

                var userId = B1Connector.GetB1Connector().UserId;
                var isAuthorizedToUseModule = IsUserAuthorized(oModule, userId);

								// The shared list is created on first use so that later calls find
								// it.
								if (Global.enabledModules == null) Global.enabledModules = new List<LicenceManager.ModuleGUID>();

                 // Only a successful check adds the module, and only once; a false result does not
                 // remove a module added by an earlier call.
                 if (isAuthorizedToUseModule)
                 {
										if (!Global.enabledModules.Contains(moduleGuid)) Global.enabledModules.Add(moduleGuid);
                 }
                return isAuthorizedToUseModule;
            }
            catch (Exception ex)
            {
                StatusBar.WriteError("An error occurred validating the licence, please contact your SAP Partner");
                Debug.WriteMessage("ActivateModule: An error occured " + ex, Debug.DebugLevel.ERROR);
                return false;
            }
        }

        /// <summary>
        /// Answers from the in-memory list only, with no database or signature check, so it
        /// reflects what has been added to it, such as by ActivateModule.
        /// </summary>
        internal static bool IsActiveModule(ModuleGUID moduleGuid)
        {
            return Global.enabledModules.Contains(moduleGuid);
        }
    }
}
