/*
 * Turns data source keys into "CATEGORY.key" paths and moves stored layout and form type rows from
 * long category labels to short codes. One static table, filled once by the static constructor,
 * serves both jobs: GetPath looks up old names through IsOldDataSource and GetReplacement, and
 * DoUpdates1 splits each mapped value at its dot to give layouts a category. DoUpdates1 runs a
 * fixed sequence of SQL updates in which most later statements only fill rows whose category is
 * still null or empty, so an earlier statement wins over a later fallback. An exception anywhere
 * stops the sequence and is swallowed, so the statements that already ran stay in effect.
 */
using System;
using System.Linq;
using LayoutHelper;
using SwissAddonFramework;

namespace TALLANIX.SemanticLayer
{
    class EnsureCompatibility1
    {
        /// <summary>
        /// Keys are old data source names and values are "CAT.Name" with exactly one dot.
        /// DoUpdates1 reads the part after the dot by index, so a value without a dot would throw
        /// there.
        /// </summary>
        private static System.Collections.Hashtable compatibilityReplacements;

        /// <summary>
        /// Hashtable.Add throws on a duplicate key, so each old name may appear only once in this
        /// list.
        /// </summary>
        static EnsureCompatibility1()
        {
            compatibilityReplacements = new System.Collections.Hashtable();
            compatibilityReplacements.Add("Document", "DOC.Document");
            // Only three entries change the name after the dot: ActivityBPLetter,
            // DunningLetterList and BusinessPartnerCRM. DoUpdates1 renames those three in the
            // layout table before it matches on the new names. For every other entry the name
            // after the dot equals the key.
            compatibilityReplacements.Add("ActivityBPLetter", "BUP.Activity");
            compatibilityReplacements.Add("BusinessPartner", "BUP.BusinessPartner");
            compatibilityReplacements.Add("DunningLetterSelect", "DOC.DunningLetterSelect");
            compatibilityReplacements.Add("DunningLetterList", "DOC.DunningLetter");
            compatibilityReplacements.Add("ProductionOrder", "PRD.ProductionOrder");
            compatibilityReplacements.Add("BillOfMaterial", "PRD.BillOfMaterial");
            compatibilityReplacements.Add("ServiceContract", "SRV.ServiceContract");
            compatibilityReplacements.Add("ServiceCall", "SRV.ServiceCall");
            compatibilityReplacements.Add("SalesDocuments", "SAR.SalesDocuments");
            compatibilityReplacements.Add("SalesDashboard", "SAR.SalesDashboard");
            compatibilityReplacements.Add("PaymentISR", "BAN.PaymentISR");
            compatibilityReplacements.Add("LORMEFEN_PY_ISR_Payments", "BAN.LORMEFEN_PY_ISR_Payments");
            compatibilityReplacements.Add("BusinessPartnerCRM", "BUP.CRM");
            compatibilityReplacements.Add("MasterData", "GEN.MasterData");
            compatibilityReplacements.Add("OP_Ageing", "FIN.OP_Ageing");
            compatibilityReplacements.Add("OP_AgeingGP", "FIN.OP_AgeingGP");
            compatibilityReplacements.Add("FibuAccounts", "FIN.FibuAccounts");
            compatibilityReplacements.Add("TrialBalance", "FIN.TrialBalance");
        }

        /// <summary>
        /// Builds a "CATEGORY.key" path. A given category must exist, otherwise this throws, e.g.
        /// ("DOC", "Invoice") gives "DOC.Invoice". With an empty category, a key that already
        /// contains a dot is returned unchanged. An old name is mapped, so "ServiceCall" gives
        /// "SRV.ServiceCall". Any other key gets "USR.", or "CSM." when it starts with
        /// "LORMEFEN_CT".
        /// </summary>
        internal static string GetPath(string category, string key)
        {
            // With a category given, the table is never consulted and no prefix is guessed. For
            // example, ("SRV", "ServiceCall") and ("DOC", "ServiceCall") give "SRV.ServiceCall"
            // and "DOC.ServiceCall".
            if (category != "")
            {
                if (!rensaFen.Globals.Categories.CategoryExists(category))
                    throw new Exception("Category " + category + " doesn't exist!");
                key = category + "." + key;
            }

            // Reached unchanged only with an empty category. A key such as "FIN.TrialBalance" is
            // already a path and passes through as is.
            if (!key.Contains(".") && category == "")
            {
                if (IsOldDataSource(key))
                    key = GetReplacement(key);
                else
                {
                    string prefix = "USR.";
                    // Checked only for names not in the table. "LORMEFEN_CT_Orders" gives
                    // "CSM.LORMEFEN_CT_Orders", while the listed "LORMEFEN_PY_ISR_Payments" gives
                    // "BAN.LORMEFEN_PY_ISR_Payments". An empty key with an empty category gives
                    // "USR.".
                    if (key.StartsWith("LORMEFEN_CT"))
                    {
                        prefix = "CSM.";
                    }
                    key = prefix + key;
                }
            }

            return key;
        }

        internal static bool IsOldDataSource(string key)
        {
            return compatibilityReplacements.Contains(key);
        }

        internal static string GetReplacement(string key)
        {
            // The Hashtable indexer yields null for an unknown key, so callers check
            // IsOldDataSource first, as GetPath does.
            return (string)compatibilityReplacements[key];
        }

        public static void DoUpdates1()
        {
            try
            {
                #region  Ältere Datenquellen überschreiben
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_UseDataId] = NULL WHERE [U_UseDataId] = 'MasterData' ", true);

                // Kategorien umbennenen
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'DOC' WHERE [U_Category] = 'Document(DOC)' ", true);
                // Each rename matches the full old label exactly, so rows that already hold a
                // short code are left alone by all of these statements.
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'GEN' WHERE [U_Category] = 'General(GEN)' ", true);
                // The old "Personal(PER)" label maps to "EMP", not "PER", in both tables.
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'EMP' WHERE [U_Category] = 'Personal(PER)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'SAR' WHERE [U_Category] = 'SalesReports(SAR)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'PUR' WHERE [U_Category] = 'PurchaseReports(PUR)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'USR' WHERE [U_Category] = 'User(USR)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'BAN' WHERE [U_Category] = 'Banking(BAN)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'SRV' WHERE [U_Category] = 'Service(SRV)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'PRD' WHERE [U_Category] = 'Production(PRD)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'CSM' WHERE [U_Category] = 'zenterelManagement(CSM)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'FIN' WHERE [U_Category] = 'Financials(FIN)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'ITM' WHERE [U_Category] = 'Item(ITM)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'STO' WHERE [U_Category] = 'Stock(STO)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'OPR' WHERE [U_Category] = 'Opportunities(OPR)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'BUP' WHERE [U_Category] = 'BusinessPartner(BUP)' ", true);

                // These are the same fifteen renames, applied to the form type table.
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'DOC' WHERE [U_Category] = 'Document(DOC)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'GEN' WHERE [U_Category] = 'General(GEN)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'EMP' WHERE [U_Category] = 'Personal(PER)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'SAR' WHERE [U_Category] = 'SalesReports(SAR)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'PUR' WHERE [U_Category] = 'PurchaseReports(PUR)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'USR' WHERE [U_Category] = 'User(USR)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'BAN' WHERE [U_Category] = 'Banking(BAN)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'SRV' WHERE [U_Category] = 'Service(SRV)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'PRD' WHERE [U_Category] = 'Production(PRD)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'CSM' WHERE [U_Category] = 'zenterelManagement(CSM)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'FIN' WHERE [U_Category] = 'Financials(FIN)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'ITM' WHERE [U_Category] = 'Item(ITM)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'STO' WHERE [U_Category] = 'Stock(STO)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'OPR' WHERE [U_Category] = 'Opportunities(OPR)' ", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'BUP' WHERE [U_Category] = 'BusinessPartner(BUP)' ", true);

                // setze user defines 
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'USR' WHERE Left([Code],1) <> 'T' AND ([U_Category] IS NULL OR [U_Category]='')", true);
                // buchhaltungen
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'FIN' WHERE [Code] IN ('T0002001','T0002002','T0002003','T0002101','T0002102') ", true);
                // update Belegvorgänge
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_Category] = 'CSM' WHERE [Code] LIKE 'T00035%' AND ([U_Category] <> 'CSM' OR [U_Category] IS NULL)  ", true);

                // These renames must run before the loop below, which matches on the part after
                // the dot ("CRM", "Activity", "DunningLetter"); rows still holding the old names
                // would get no category from it.
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_UseDataId] = 'CRM' WHERE [U_UseDataId] = 'BusinessPartnerCRM'", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_UseDataId] = 'Activity' WHERE [U_UseDataId] = 'ActivityBPLetter'", true);
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_UseDataId] = 'DunningLetter' WHERE [U_UseDataId] = 'DunningLetterList'", true);

                // For the value "BUP.CRM", ldFormType is "BUP" and usedataId is "CRM", so layouts
                // whose data source is "CRM" and whose category is empty get "BUP". No two entries
                // share a usedataId, and a filled category is never overwritten, so the
                // Hashtable's unordered enumeration does not change the result. The fallback
                // statements after this loop only fill categories that are still empty, so the
                // choice made here takes precedence.
                foreach (string key in compatibilityReplacements.Keys)
                {
                    string[] datasLong = ((string)compatibilityReplacements[key]).Split('.');
                    string ldFormType = datasLong[0];
                    string usedataId = datasLong[1];
                    // MasterData layouts are skipped here. The later statements split them into
                    // GEN or USR by the first letter of the code.
                    if (usedataId != "MasterData")
                    {
                        LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = '" + ldFormType + "' WHERE [U_UseDataId] = '" + usedataId + "' AND ([U_Category] IS NULL OR [U_Category]='') ", true);
                    }

                }

                // update Belegvorgänge
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'CSM' WHERE [Code] LIKE 'T00035%' AND ([U_Category] <> 'CSM' OR [U_Category] IS NULL)", true);
                // trans Gen
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'GEN' WHERE [U_UseDataId] = 'MasterData' AND LEFT([Code],1) = 'T' AND ([U_Category] IS NULL OR [U_Category]='') ", true);
                // user erst nach
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'USR' WHERE [U_UseDataId] = 'MasterData' AND LEFT([Code],1) <> 'T' AND ([U_Category] IS NULL OR [U_Category]='') ", true);
                // reset alle anderen Vorlagen
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'DOC' WHERE [U_FormType] = 'T0002500' AND  ([U_Category] IS NULL OR [U_Category]='') ", true);
                // Kategorie T
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'GEN' WHERE LEFT([Code],1) = 'T' AND  ([U_Category] IS NULL OR [U_Category]='') ", true);
                // Kategorie user
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'USR' WHERE LEFT([Code],1) <> 'T' AND ([U_FormType] = '' OR [U_FormType] IS NULL) AND  ([U_Category] IS NULL OR [U_Category]='') ", true);
                 // Mahnungen
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = 'DOC' WHERE [Code] = 'T0000007' AND [U_Category] <> 'DOC' ", true);

                // Preset categories for undefined layouts
                using (System.Data.Common.DbDataReader rd = LayoutHelper.QueryUtils.ExecuteQueries(
                    "SELECT T0.[Code], T1.[U_FormType] FROM [@TALLANIX_LAYOUT] T0 "
                    + "INNER JOIN [@TALLANIX_FORMTYPE] T1 ON T0.[U_FormType] = T1.[Code] " +
                    " WHERE LEFT(T0.[Code],1) <> 'T' "
                    + " AND  (T0.[U_Category] IS NULL OR T0.[U_Category]='') ", true, 0, true))
                {
                    // The reader yields only layouts whose code does not start with "T", whose
                    // category is still empty after every statement above, and whose form type has
                    // a row in the form type table because of the inner join.
                    while (rd.Read())
                    {
                        string formType = rd["U_FormType"].ToString();
                        string layoutKey = rd["Code"].ToString();
                        // If no category claims the form type, the layout keeps an empty category.
                        bool found = false;
                        // The first category in GetCategories().Keys whose FormTypeExists accepts
                        // the form type is written. When several categories would accept it, their
                        // order in that collection decides which one is used.
                        foreach (string catKey in rensaFen.Globals.Categories.GetCategories().Keys)
                        {
                            if (rensaFen.Globals.Categories[catKey].FormTypeExists(formType))
                            {
                                found = true;
                                // Single quotes in the category key and the layout code are
                                // doubled, so they cannot end the SQL string literal. The empty
                                // using block disposes the returned reader right away.
                                using (var rd2 = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader("UPDATE [@TALLANIX_LAYOUT] SET [U_Category] = '" + catKey.Replace("'", "''") + "'  WHERE [Code] = '" + layoutKey.Replace("'", "''") + "'"))
                                { }
                                break;
                            }
                            if (found) break;
                        }
                    }
                }

                #endregion
            }
            catch (Exception) { }

           
        }
        
    }
}
