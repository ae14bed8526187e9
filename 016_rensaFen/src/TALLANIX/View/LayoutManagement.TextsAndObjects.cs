/*
 * Imports layout texts from an XML string into the TEXT user table and the Business One
 * multi-language translations, and stores saved queries in query categories. It also has helpers
 * that build SQL against @TALLANIX_ tables to test whether a row exists, count rows, find a row's
 * Code, get the next LineId, and update or fill rows from XML attributes. Fields of the partial
 * class drive the import: impOverwriteTexts ("Add new", "Overwrite", "Ignore"), impIntoCategory,
 * packageId and the textReplacements map. Each query is built in two forms, with bracketed names
 * for MSSQL and with Col() names otherwise. ObjectUpdate and ObjectFillUserTable both call
 * CheckDataBaseFields first, so that XML attributes without a matching column are left out.
 */
using System;
using SAPbobsCOM;
using System.Collections;
using System.Xml;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;
using rensaFen.DI;
using rensaFen.Install;
using rensaFen;
using CrystalDecisions.CrystalReports.Engine;
using Environment = rensaFen.DI.Environment;
using static LayoutHelper.LD;
using UserTable = rensaFen.DI.UserTable;

namespace TALLANIX.View
{
    public partial class LayoutManagement
    {
        #region Import
        /// <summary>
        /// Works in two passes over the textentry nodes. In "Add new" mode the first pass gives
        /// every XML code a new code in textReplacements. The second pass writes the main text row,
        /// then the translations for the other languages. Errors are logged rather than thrown, and
        /// the text table cache is refreshed at the end in every case.
        /// </summary>
        private void ImportTexts(string xmlString)
        {
            try
            {
                Company oCompany = SwissAddonFramework.B1Connector.GetB1Connector().Company;

                XmlDocument xmld = new XmlDocument();
                try
                {
                    // If parsing fails, the message is shown and the document stays empty. The
                    // node lists below then come back empty and no text is imported.
                    xmld.LoadXml(xmlString);
                }
                catch (Exception ex)
                {
                    string msg = "Error in text.xml : " + ex.Message;
                    SwissAddonFramework.UI.Dialogs.MessageBox.Show(msg, "Ok");
                    Debug.WriteMessage(msg, Debug.DebugLevel.ERROR);
                }

                // The root element is accepted as either "Text" or "text". The lowercase form is
                // tried only when the first path finds nothing.
                XmlNodeList xmlnList = xmld.SelectNodes("Text/textentry");
                if (xmlnList.Count < 1) xmlnList = xmld.SelectNodes("text/textentry");

                UserTable textTable = new UserTable(MainClass.prefix + "TEXT");

                int intrnERror = 0;

                // notExistingLangCode holds language short names already found missing from OLNG,
                // so each one is queried and reported once per import. existingCodes is shared
                // across calls to ObjectNewCode during this import.
                Hashtable notExistingLangCode = new Hashtable();
                Hashtable existingCodes = new Hashtable();
                string textCode = "";
                string newTextCode = "";
                // Only "Add new" does anything in this pass. It maps every code before any row is
                // written, so the second pass can look each one up.
                foreach (XmlNode xmlTextNode in xmlnList)
                {
                    textCode = xmlTextNode.Attributes["code"].Value;

                    if (impOverwriteTexts == "Add new")
                    {
                        newTextCode = ObjectNewCode("TEXT", existingCodes);
                        // Hashtable.Add throws on a duplicate key. A code that appears twice in
                        // the file, or is already in textReplacements, therefore ends the whole
                        // import in the outer catch.
                        textReplacements.Add(textCode, newTextCode);
                        textCode = newTextCode;
                    }
                }

                // For each text: resolve its final code, collect its translations keyed by OLNG
                // Code, write the main text, then the per-language translations.
                foreach (XmlNode xmlTextNode in xmlnList)
                {
                    // A fresh translations object for every text keeps lines loaded or added for
                    // one text from carrying into the next.
                    MultiLanguageTranslations mlang = (MultiLanguageTranslations)oCompany.GetBusinessObject(BoObjectTypes.oMultiLanguageTranslations);
                    textCode = xmlTextNode.Attributes["code"].Value;
                    // Codes remapped in the first pass are swapped for their new code. Otherwise
                    // the code from the file is used as it is.
                    if (textReplacements.Contains(textCode)) textCode = (string)textReplacements[textCode];
                    SetMsg("Text : " + textCode, false);
                    XmlNodeList xmlLang = xmlTextNode.SelectNodes("lang");
                    
                    Hashtable langs = new Hashtable();

                    string lan = "";
                    foreach (XmlNode xmlLangNode in xmlLang)
                    {
                        lan = xmlLangNode.Attributes["id"].Value;

                        // A short name already known to be missing is skipped without a query, so
                        // its text is dropped for this entry.
                        if (!notExistingLangCode.Contains(lan))
                        {
                            string query =  LayoutHelper.QueryUtils.FormatQuery("SELECT [Code] FROM [OLNG] WHERE [ShortName] = '" + EscapeSqlValue(lan) + "'");
                            using (System.Data.Common.DbDataReader rsetLangCode = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(query))
                            {
                                if (rsetLangCode.Read())
                                {
                                    // The langs key becomes the numeric OLNG Code as a string, not
                                    // the short name. If two lang nodes resolve to the same code,
                                    // the first one's text is kept.
                                    lan = rsetLangCode["Code"].ToString();
                                    if (!langs.Contains(lan))
                                    {
                                        langs.Add(lan, xmlLangNode.Attributes["text"].Value);
                                    }
                                }
                                else
                                {
                                    // The short name is cached as missing, so later entries with
                                    // it skip the query and the message.
                                    notExistingLangCode.Add(lan, lan);
                                    string msg = "Error: Language ShortName " + lan + " not found in OLNG";
                                    SetMsg(msg, true);
                                    Debug.WriteMessage("zenterel Designer : " + msg, Debug.DebugLevel.WARNING);
                                    continue;
                                }
                            }
                        }
                    }

                    //not for alle languages - only for the zenterel Maintext
                    string query2 = LayoutHelper.QueryUtils.FormatQuery("SELECT [Code] FROM [@TALLANIX_TEXT] WHERE [Code]='" + EscapeSqlValue(textCode) + "'");
                    // The main text lives in a single U_Text field. It is inserted when no row has
                    // this code, or always in "Add new" mode, where the code is new. An existing
                    // row is updated only in "Overwrite" mode; "Ignore" leaves it alone.
                    using (System.Data.Common.DbDataReader rsetText = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(query2))
                    {
                        if (!rsetText.Read() || impOverwriteTexts == "Add new")
                        {
                            try
                            {
                                // The main text is chosen by fallback: the default language, then
                                // key "3", then key "8", then whichever key the Hashtable
                                // enumerates first. For example, with only "8" present, "8" is
                                // used.
                                string replaceText = (string)langs[LayoutHelper.Settings.DefaultLangCode];
                                if (string.IsNullOrEmpty(replaceText)) replaceText = (string)langs["3"];
                                if (string.IsNullOrEmpty(replaceText)) replaceText = (string)langs["8"];

                                if (string.IsNullOrEmpty(replaceText))
                                {
                                    string existingCode = "";
                                    // Hashtable enumeration order is not defined, so with several
                                    // other languages the chosen one is arbitrary.
                                    foreach (string code in langs.Keys) { existingCode = code; break; }
                                    replaceText = (string)langs[existingCode];
                                }
                                replaceText = ReplaceTextParam(replaceText);
                                // The row is only queued on textTable with addDataDML and
                                // addRowDML. Values are escaped with EscapeSqlValue.
                                textTable.addDataDML("Code", "'" + EscapeSqlValue(textCode) + "'");
                                textTable.addDataDML("U_Text", "'" + EscapeSqlValue(replaceText) + "'");
                                textTable.addRowDML();
                            }
                            catch (Exception exc)
                            {
                                Debug.WriteMessage("zenterel Designer : Error adding Main - Text " + textCode + " " + exc.Message, Debug.DebugLevel.ERROR);
                            }
                        }
                        else if (impOverwriteTexts == "Overwrite")
                        {
                            try
                            {
                                // The update fallback differs from the insert one. After the
                                // default language and "3", it takes the first value in
                                // enumeration order, with no "8" step.
                                string replaceText = (string)langs[LayoutHelper.Settings.DefaultLangCode];
                                if (string.IsNullOrEmpty(replaceText)) replaceText = (string)langs["3"];
                                if (string.IsNullOrEmpty(replaceText))
                                {
                                    foreach (object langText in langs.Values) { replaceText = (string)langText; break; }
                                }
                                // Here quotes are doubled by hand before ReplaceTextParam, and the
                                // text is written as an N'' literal rather than passed through
                                // EscapeSqlValue.
                                replaceText = replaceText.Replace("'", "''");
                                replaceText = ReplaceTextParam(replaceText);

                                string queryUpdate = LayoutHelper.QueryUtils.FormatQuery("UPDATE [@TALLANIX_TEXT] SET [U_Text] = N'" + replaceText + "' WHERE [Code] = '" + EscapeSqlValue(textCode) + "'");
                                SQL.ExecuteNonQuery(queryUpdate);
                            }
                            catch (Exception exc)
                            {
                                Debug.WriteMessage("zenterel Designer : Error updating Main - Text " + textCode + " " + exc.Message, Debug.DebugLevel.ERROR);
                            }
                        }
                    }

                    //for all languages
                    string query3 = LayoutHelper.QueryUtils.FormatQuery("SELECT [TranEntry] FROM [OMLT] WHERE [TableName]='@TALLANIX_TEXT' AND [FieldAlias] ='U_Text' AND [PK]='" + EscapeSqlValue(textCode) + "'");
                    // OMLT holds one translation entry per table, field and primary key. Its
                    // TranEntry is the key used to load the existing translations for this text.
                    using (System.Data.Common.DbDataReader rset = LayoutHelper.QueryUtils.ExecuteQueries(query3, true))
                    {
                        if (rset.Read())
                        {
                            // With an existing entry, "Overwrite" and "Ignore" both add languages
                            // it lacks. Only "Overwrite" replaces texts already there. In "Add
                            // new" mode an existing entry falls through to the Add block below.
                            if (impOverwriteTexts == "Overwrite" || impOverwriteTexts == "Ignore")
                            {
                                // The TranEntry value is parsed as an int for GetByKey. The
                                // default language and empty texts are left out of the translation
                                // lines.
                                mlang.GetByKey(int.Parse(rset["TranEntry"].ToString()));

                                lan = "";
                                bool buUpdate = false;

                                foreach (string code in langs.Keys)
                                {
                                    if (code != LayoutHelper.Settings.DefaultLangCode && (string)langs[code] != "")
                                    {
                                        bool langFound = false;
                                        // The lines are scanned for this language code. On a match
                                        // the break leaves that line current, and the Overwrite
                                        // branch then writes to it.
                                        for (int i = 0; i < mlang.TranslationsInUserLanguages.Count; i++)
                                        {
                                            mlang.TranslationsInUserLanguages.SetCurrentLine(i);
                                            lan = mlang.TranslationsInUserLanguages.LanguageCodeOfUserLanguage.ToString();

                                            if (code == lan)
                                            {
                                                langFound = true;
                                                break;
                                            }
                                        }
                                        // A language missing from the entry gets a new line in
                                        // both "Ignore" and "Overwrite" modes.
                                        if (!langFound)
                                        {
                                            mlang.TranslationsInUserLanguages.Add();
                                            mlang.TranslationsInUserLanguages.LanguageCodeOfUserLanguage = int.Parse(code);
                                            mlang.TranslationsInUserLanguages.Translationscontent = (string)langs[code];
                                            buUpdate = true;
                                        }
                                        else if (impOverwriteTexts == "Overwrite")
                                        {
                                            // This changes the current line, the one matched in
                                            // the scan, in place.
                                            mlang.TranslationsInUserLanguages.LanguageCodeOfUserLanguage = int.Parse(code);
                                            mlang.TranslationsInUserLanguages.Translationscontent = (string)langs[code];
                                            buUpdate = true;
                                        }
                                    }
                                }

                                // Update is called only when a line was added or changed. The
                                // continue also skips the Add block for this text.
                                if (!buUpdate) continue; //do not update, because nothing changed
                                intrnERror = mlang.Update();
                                // Update's result is stored in intrnERror but not logged. The
                                // continue moves on to the next text, so the Add block never runs
                                // for an entry that already exists in these modes.
                                continue;
                            }
                        }
                        // Reached when there is no OMLT entry yet, or in "Add new" mode. In "Add
                        // new" the code is new, so a new entry is created for it.
                        if (!rset.HasRows || impOverwriteTexts == "Add new")
                        {
                            mlang.FieldAlias = "U_Text";
                            mlang.PrimaryKeyofobject = textCode;
                            mlang.TableName = "@TALLANIX_TEXT";
                            foreach (string code in langs.Keys)
                            {
                                if (code != LayoutHelper.Settings.DefaultLangCode && (string)langs[code] != "")
                                {
                                    // A new object already has one empty line. While its language
                                    // code is 0, that line is filled in place. Each later language
                                    // calls Add() first. Three extra languages give one filled
                                    // line plus two added ones.
                                    if (mlang.TranslationsInUserLanguages.LanguageCodeOfUserLanguage != 0) mlang.TranslationsInUserLanguages.Add();
                                    mlang.TranslationsInUserLanguages.LanguageCodeOfUserLanguage = int.Parse(code);
                                    mlang.TranslationsInUserLanguages.Translationscontent = (string)langs[code];
                                }
                            }

                            // A non-zero result is logged as a warning with the company's last
                            // error text. The import then goes on with the next text.
                            intrnERror = mlang.Add();

                            if (intrnERror != 0)
                            {
                                Debug.WriteMessage(intrnERror + " : " + oCompany.GetLastErrorDescription(), Debug.DebugLevel.WARNING);
                            }
                        }
                    };

                }
            }
            catch (Exception exc)
            {
                Debug.WriteMessage("zenterel Designer : Error Importing Text " + xmlString + " Msg: " + exc.Message, Debug.DebugLevel.WARNING);
            }
            finally
            {
                // The refresh runs on success, after a caught error, and after a parse failure.
                LayoutHelper.Settings.RefreshTextTable();
            }
        }

        /// <summary>
        /// Stores a saved query by name in its target category. An existing query with that name
        /// there gets its text updated and its key returned. Otherwise the category is found or
        /// created, and the query is added. An Update failure is only reported, while a failed
        /// Add of the category or the query throws.
        /// </summary>
        private string HandleQuery(string queryName, string queryCat, string queryString)
        {
            string queryId = "";
            string catId = "";
            string cat = "";

            // The category from the file is kept under Auto assign, and always for names starting
            // with TALLANIX_. Every other query goes into impIntoCategory.
            if (impIntoCategory != "Auto assign" && !queryCat.StartsWith("TALLANIX_"))
            {
                cat = impIntoCategory;
            }
            else
            {
                cat = queryCat;
            }

            // The lookup matches on both query name and category name. A query with the same name
            // in a different category is not found here and gets added as a new one.
            string selectQry = LayoutHelper.QueryUtils.FormatQuery("SELECT T0.[IntrnalKey], T1.[CategoryId] FROM [OUQR] T0 INNER JOIN [OQCN] T1 ON T0.[QCategory] = T1.[CategoryId] WHERE T0.[QName] = '" + EscapeSqlValue(queryName) + "' AND T1.[CatName] = '" + EscapeSqlValue(cat) + "'");
            string catIdStr = "";

            using (System.Data.Common.DbDataReader rset = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(selectQry))
            {
                if (rset.Read())
                {
                    queryId = rset["IntrnalKey"].ToString();
                    catIdStr = rset["CategoryId"].ToString();
                }
            }

            if(queryId != "")
            {
                SAPbobsCOM.UserQueries UQRY = (SAPbobsCOM.UserQueries)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUserQueries);
                // UserQueries needs both the internal key and the category id to load a saved
                // query.
                UQRY.GetByKey(int.Parse(queryId),int.Parse(catIdStr));
                UQRY.Query = queryString;
                // A failed update is shown with MessageTime.Always and logged. The existing key
                // is returned either way.
                if (UQRY.Update() != 0)
                {
                    string retVal = SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                    StatusBar.WriteError(retVal, StatusBar.MessageTime.Always);
                    Debug.WriteMessage("zenterel designer error queryhandling : " + retVal, Debug.DebugLevel.WARNING);
                }
                
                return queryId;
            }
            
            //query category 
            selectQry = LayoutHelper.QueryUtils.FormatQuery("SELECT [CategoryId] FROM [OQCN] T1 WHERE T1.[CatName] = '" + EscapeSqlValue(cat) + "'");
            // No query with this name exists in the category yet. The category id is looked up by
            // name, and the category is created below if it is missing.
            using (System.Data.Common.DbDataReader rset = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(selectQry))
            {
                if (rset.Read())
                {
                    catIdStr = rset[0].ToString();
                }
            }

            if (catIdStr == "")
            {
                QueryCategories QRY = (QueryCategories)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oQueryCategories);
                QRY.Name = cat;
                if (QRY.Add() != 0) throw new Exception(SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription());

                // GetNewObjectKey returns the key of the category just added. It is used as the id
                // for the checks and the Add that follow.
                catIdStr = SwissAddonFramework.B1Connector.GetB1Connector().Company.GetNewObjectKey();
            }

            // A category counts as accessible here if its PermMask contains a Y anywhere.
            selectQry = LayoutHelper.QueryUtils.FormatQuery("SELECT [CategoryId] FROM [OQCN] WHERE [CategoryId] = " + catIdStr + " AND [PermMask] LIKE '%Y%'");
            bool perm = false;
            string origPerm = null;
            using (System.Data.Common.DbDataReader rset = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(selectQry))
            {
                perm = rset.HasRows;
            }

            if (!perm)
            {
                
                //change permission for this user                
                QueryCategories QRY = (QueryCategories)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oQueryCategories);
                QRY.GetByKey(int.Parse(catIdStr));
                origPerm = QRY.Permissions;
                // Permissions must be a non-empty string, since Substring with length -1 throws on
                // an empty one. The string keeps its length: a Y is put in front and the last
                // character is dropped, so "NNNN" becomes "YNNN". The Update result is not
                // checked.
                QRY.Permissions = "Y" + QRY.Permissions.Substring(0, QRY.Permissions.Length - 1);
                QRY.Update();
            }

            //query 
            SAPbobsCOM.UserQueries UQuery = (SAPbobsCOM.UserQueries)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUserQueries);
            UQuery.Query = queryString;
            UQuery.QueryCategory = int.Parse(catIdStr);
            UQuery.QueryDescription  = queryName;
            string addError = null;
            // A failed Add is reported and its error is kept. The exception waits until the
            // category's permissions have been put back.
            if (UQuery.Add() != 0)
            {
                string retVal = SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                StatusBar.WriteError(retVal, StatusBar.MessageTime.Always);
                Debug.WriteMessage("zenterel designer error queryhandling : " + retVal, Debug.DebugLevel.WARNING);
                addError = retVal;
            }

            queryId = SwissAddonFramework.B1Connector.GetB1Connector().Company.GetNewObjectKey();
            // The new key is split on tab, and only the part before the first tab is returned.
            string[] newObjKey = queryId.Split('\t');

            // The original permission string is restored whether the Add succeeded or not. Its
            // Update result is not checked either.
            if (!perm)
            {
                QueryCategories QRY = (QueryCategories)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oQueryCategories);
                QRY.GetByKey(int.Parse(catIdStr));
                QRY.Permissions = origPerm;
                QRY.Update();
            }

            // The exception is thrown only after the permissions are restored, so a failed Add
            // still leaves the category as it was.
            if (addError != null) throw new Exception(addError);
            return newObjKey[0];
        }

        #endregion
        #region Object operations

        public static int ObjectNextLineId(string pkfield, string id, string table, string notNullField)
        {
            // With a notNullField given, rows for this key whose notNullField is NULL are deleted
            // first. They then drop out of the MAX below. An empty string skips the delete.
            if (notNullField != "")
            {
                string deleteQuery = string.Empty;

                if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
                {
                    deleteQuery = LayoutHelper.QueryUtils.FormatQuery("DELETE FROM [@TALLANIX_" + table + "] WHERE [" + pkfield + "] = '" + EscapeSqlValue(id) + "' AND [" + notNullField + "] IS NULL");
                }
                else
                {
                    // Outside MSSQL (HANA) the key comparison is case-sensitive as it is.
                    deleteQuery = LayoutHelper.QueryUtils.FormatQuery("DELETE FROM [@TALLANIX_" + table + "] WHERE " + Col(pkfield) + " = '" + EscapeSqlValue(id) + "' AND " + Col(notNullField) + " IS NULL");
                }

                SQL.ExecuteNonQuery(deleteQuery);
            }
            string query = string.Empty;
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
            {
                // ISNULL turns the MAX of no rows into 0, so a key with no lines yet gets LineId
                // 1.
                query = LayoutHelper.QueryUtils.FormatQuery("SELECT ISNULL(MAX([LineId]),0) FROM [@TALLANIX_" + table + "] WHERE [" + pkfield + "] = '" + EscapeSqlValue(id) + "'");
            }
            else
            {
                query = LayoutHelper.QueryUtils.FormatQuery("SELECT ISNULL(MAX([LineId]),0) FROM [@TALLANIX_" + table + "] WHERE " + Col(pkfield) + " = '" + EscapeSqlValue(id) + "'");
            }

            using (System.Data.Common.DbDataReader rsetCode = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(query))
            {
                if (rsetCode.Read())
                {
                    // The value is read as text and parsed, so a non-integer result would make
                    // int.Parse throw.
                    return int.Parse(rsetCode[0].ToString()) + 1;
                }

            }
            // Reached only if the query returns no row at all.
            return 1;
        }

        /// <summary>
        /// Returns the Code of the first row matching pkfield = id, plus the second and third key
        /// pairs when their values are non-empty. Returns "" when no row matches.
        /// </summary>
        private string ObjectCode(string pkfield, string id, string pkfield2, string id2, string pkfield3, string id3, string table)
        {
            string f2 = "";
            string f3 = "";
            // A key pair whose value is null or empty adds no filter, so the lookup then ignores
            // that column.
            if (!string.IsNullOrEmpty(id2))
            {
                if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
                {
                    f2 = LayoutHelper.QueryUtils.FormatQuery(" AND [" + pkfield2 + "] = '" + EscapeSqlValue(id2) + "'");
                }
                else
                {
                    f2 = " AND " + Col(pkfield2) + " = '" + EscapeSqlValue(id2) + "'";
                }
            }
            if (!string.IsNullOrEmpty(id3))
            {
                if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
                {
                    f3 = LayoutHelper.QueryUtils.FormatQuery(" AND [" + pkfield3 + "] = '" + EscapeSqlValue(id3) + "'");
                }
                else
                {
                    f3 = " AND " + Col(pkfield3) + " = '" + EscapeSqlValue(id3) + "'";
                }
            }

            string query = string.Empty;
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
            {
                query = LayoutHelper.QueryUtils.FormatQuery("SELECT [Code] FROM [@TALLANIX_" + table + "] WHERE [" + pkfield + "] = '" + EscapeSqlValue(id) + "'" + f2 + f3);
            }
            else
            {
                query = LayoutHelper.QueryUtils.FormatQuery("SELECT [Code] FROM [@TALLANIX_" + table + "] WHERE " + Col(pkfield) + " = '" + EscapeSqlValue(id) + "'" + f2 + f3);
            }

            // Only the first row is read. If several rows match, which Code comes back depends on
            // the database's row order.
            using (System.Data.Common.DbDataReader rsetCode = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(query))
            {
                if (rsetCode.Read())
                {
                    return rsetCode["Code"].ToString();
                }                
            }
            return "";

        }

        public static int ObjectCount(string table)
        {
            // CAST keeps the count an INT so int.Parse reads it. The table argument is the part
            // after @TALLANIX_.
            string query = "SELECT CAST(COUNT(*) AS INT) FROM [@TALLANIX_" + table + "]";

            using (System.Data.Common.DbDataReader rsetCode = LayoutHelper.QueryUtils.ExecuteQueries(query, true))
            {
                if (rsetCode.Read())
                {
                    return int.Parse(rsetCode[0].ToString());
                }
                // Reached only when the query returns no row.
                return 0;
            }
        }

        /// <summary>
        /// Builds one UPDATE from the XML attributes. Every attribute except the key fields,
        /// ignored names and unknown columns becomes a SET item, and the key pairs form the WHERE
        /// clause. For example, Code="A" U_Name="x" with pkfield Code gives SET [U_Name] = 'x'
        /// WHERE [Code] = 'A'.
        /// </summary>
        private void ObjectUpdate(string pkfield, string id, string pkfield2, string id2, string pkfield3, string id3, string pkfield4, string id4, string table, XmlAttributeCollection attributes, params string[] ignoreAttributeNames)
        {
            if (attributes.Count > 0)
            {
                string query2 = "";
                string query3 = "";
                string query4 = "";

                Hashtable attrkeys = new Hashtable();
                // When packageId is set, LAYOUT rows keep their U_MenuList and U_MenuDesc. LAYOUT
                // and PRNDEF rows also keep their install U_Status unless the XML carries
                // U_ForceInstall.
                if (packageId != "")
                {
                    //reset the install status
                    if (table == "LAYOUT" || table == "PRNDEF")
                    {
                        if (table == "LAYOUT")
                        {
                            attrkeys.Add("U_MenuList", "");
                            attrkeys.Add("U_MenuDesc", "");
                        }

                        // Without U_ForceInstall the stored U_Status is not overwritten. With it,
                        // U_Status from the XML is written.
                        if (attributes["U_ForceInstall"] == null)
                        {
                            attrkeys.Add("U_Status", "");
                        }
                        else
                        {
                            
                            // The marker is removed from the caller's attribute collection, so it
                            // is never written as a column. The XML node stays changed after this
                            // call.
                            attributes.RemoveNamedItem("U_ForceInstall");
                        }
                    }
                }
                if (ignoreAttributeNames != null)
                {
                    foreach (string name in ignoreAttributeNames)
                    {
                        if (!attrkeys.Contains(name)) attrkeys.Add(name, "");
                    }
                }

                // Key field names are added with Hashtable.Add, which throws if a key name is also
                // in ignoreAttributeNames or repeats another key field.
                attrkeys.Add(pkfield, "");

                if (!string.IsNullOrEmpty(id2))
                {
                    if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
                    {
                        query2 = LayoutHelper.QueryUtils.FormatQuery(" AND " + Environment.StartBracket + pkfield2 + Environment.EndBracket + " = '" + id2.Replace("'", "''") + "'");
                    }
                    else
                    {
                        query2 = " AND " + Col(pkfield2) + " = '" + id2.Replace("'", "''") + "'";
                    }
                    attrkeys.Add(pkfield2, "");
                }

                if (!string.IsNullOrEmpty(id3))
                {
                    if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
                    {
                        query3 = LayoutHelper.QueryUtils.FormatQuery(" AND " + Environment.StartBracket + pkfield3 + Environment.EndBracket + " = '" + id3.Replace("'", "''") + "'");
                    }
                    else
                    {
                        query3 = " AND " + Col(pkfield3) + " = '" + id3.Replace("'", "''") + "'";
                    }
                    attrkeys.Add(pkfield3, "");
                }

                if (!string.IsNullOrEmpty(id4))
                {
                    if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
                    {
                        query4 = LayoutHelper.QueryUtils.FormatQuery(" AND " + Environment.StartBracket + pkfield4 + Environment.EndBracket + " = '" + id4.Replace("'", "''") + "'");
                    }
                    else
                    {
                        query4 = " AND " + Col(pkfield4) + " = '" + id4.Replace("'", "''") + "'";
                    }
                    attrkeys.Add(pkfield4, "");
                }

                // Attributes with no matching column in the table are added to attrkeys, so they
                // drop out of the SET list.
                CheckDataBaseFields(attrkeys, attributes, table);
           
                string attr = " SET ";
                string value;
                foreach (XmlAttribute attribute in attributes)
                {
                    if (!attrkeys.Contains(attribute.Name))
                    {
                        value = attribute.Value;
                        // A U_Status of "-1" in the XML is stored as "0".
                        if (attribute.Name == "U_Status" && value == "-1") value = "0";
                        value = ReplaceTextParam(value);
                        attr += Environment.StartBracket + attribute.Name + Environment.EndBracket + " = '" + value.Replace("'", "''") + "',";
                    }
                }

                // Drops the trailing comma. When no attribute was added, " SET " becomes " SET",
                // and the check below then skips the update.
                attr = attr.Substring(0, attr.Length - 1);

                // Nothing is executed when every attribute was a key, ignored, or missing from the
                // table.
                if (attr != " SET")
                {
                    string query1 = string.Empty;
                    if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
                    {
                        query1 = "UPDATE " + Environment.StartBracket + "@TALLANIX_" + table + Environment.EndBracket + " " + attr + " WHERE " + Environment.StartBracket + pkfield + Environment.EndBracket + " = '" + EscapeSqlValue(id) + "'" + query2 + query3 + query4;
                    }
                    else
                    {
                        query1 = "UPDATE " + Environment.StartBracket + "@TALLANIX_" + table + Environment.EndBracket + " " + attr + " WHERE " + Col(pkfield) + " = '" + EscapeSqlValue(id) + "'" + query2 + query3 + query4;
                    }
                    SQL.ExecuteNonQuery(query1);
                }
            }
        }

        /// <summary>
        /// Checks each attribute not already in ignoreAttributs for a column of the same name,
        /// using a query that can return no rows. The caller's Hashtable is extended in place with
        /// every name the database rejects.
        /// </summary>
        private void CheckDataBaseFields(Hashtable ignoreAttributs, XmlAttributeCollection attributes, string table)
        {
            string query;

            foreach (XmlAttribute attribute in attributes)
            {
                if (!ignoreAttributs.Contains(attribute.Name))
                {
                    // Any exception from the probe counts as a missing column, including errors
                    // that have other causes.
                    try
                    {
                        query = LayoutHelper.QueryUtils.FormatQuery("SELECT [" + attribute.Name + "] FROM [@TALLANIX_" + table + "] WHERE 1 = 2");
                        using (System.Data.Common.DbDataReader rset = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(query))
                        {
                            //fieldexistes
                        }
                    }
                    catch (Exception) { if (!ignoreAttributs.Contains(attribute.Name)) ignoreAttributs.Add(attribute.Name, ""); }
                }
            }
        }

        /// <summary>
        /// Queues the XML attributes as column values on ut. The attributes in ignoreAttributeNames
        /// and those without a matching column are left out. The caller still has to add the row.
        /// </summary>
        private void ObjectFillUserTable(string table, UserTable ut, XmlAttributeCollection attributes, params string[] ignoreAttributeNames)
        {
            if (attributes.Count > 0)
            {
                Hashtable attrkeys = new Hashtable();
                if (ignoreAttributeNames != null)
                {
                    foreach (string name in ignoreAttributeNames)
                    {
                        if (!attrkeys.Contains(name)) attrkeys.Add(name, "");
                    }
                }

                // Unlike ObjectUpdate, there are no key fields or install-status rules here. Only
                // the ignore list and the column check filter the attributes.
                CheckDataBaseFields(attrkeys, attributes, table);
                string value;
                foreach (XmlAttribute attribute in attributes)
                {
                
                    if (!attrkeys.Contains(attribute.Name))
                    {
                        value = attribute.Value;
                        value = ReplaceTextParam(value);
                        // The Name attribute goes through ReplaceTextParam a second time, in the
                        // overload taking the default language code.
                        if (attribute.Name == "Name") value = LayoutHelper.LD.ReplaceTextParam(value, LayoutHelper.Settings.DefaultLangCode);
                        // Values are escaped and quoted as string literals, whatever the column
                        // type.
                        ut.addDataDML(attribute.Name, "'" + EscapeSqlValue(value) + "'");
                    }
                }
            }
        }

        public static bool ObjectExist(string pkfield, string id, string pkfield2, string id2, string pkfield3, string id3, string pkfield4, string id4, string table)
        {
            string query2 = "";
            string query3 = "";
            string query4 = "";

            if (!string.IsNullOrEmpty(id2))
            {
                if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
                {
                    query2 = LayoutHelper.QueryUtils.FormatQuery(" AND [" + pkfield2 + "] = '" + id2.Replace("'", "''") + "'");
                }
                else
                {
                    query2 = " AND " + Col(pkfield2) + " = '" + id2.Replace("'", "''") + "'";
                }
            }            

            if (!string.IsNullOrEmpty(id3))
            {
                if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
                {
                    query3 = LayoutHelper.QueryUtils.FormatQuery(" AND [" + pkfield3 + "] = '" + id3.Replace("'", "''") + "'");
                }
                else
                {
                    query3 = " AND " + Col(pkfield3) + " = '" + id3.Replace("'", "''") + "'";
                }
            }            

            if (!string.IsNullOrEmpty(id4))
            {
                if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
                {
                    query4 = LayoutHelper.QueryUtils.FormatQuery(" AND [" + pkfield4 + "] = '" + id4.Replace("'", "''") + "'");
                }
                else
                {
                    query4 = " AND " + Col(pkfield4) + " = '" + id4.Replace("'", "''") + "'";
                }
            }

            string query1 = string.Empty;
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
            {
                // In the MSSQL branch only the base statement goes through FormatQuery here. The
                // extra key fragments were each formatted when they were built and are appended
                // afterwards.
                query1 = LayoutHelper.QueryUtils.FormatQuery("SELECT [" + pkfield + "] FROM [@TALLANIX_" + table + "] WHERE [" + pkfield + "] = '" + EscapeSqlValue(id) + "'") + query2 + query3 + query4;
            }
            else
            {
                query1 = "SELECT " + Col(pkfield) + " FROM [@TALLANIX_" + table + "] WHERE  " + Col(pkfield) + " = '" + EscapeSqlValue(id) + "'" + query2 + query3 + query4;
            }
            using (System.Data.Common.DbDataReader rset = LayoutHelper.QueryUtils.ExecuteQueries(query1, true))
            {
                // Only HasRows is checked, so no row is read and several matches also give true.
                return rset.HasRows;
            }
        }

        #endregion

    }
}
