/*
 * Imports an exported XML document held in impDoc into the TALLANIX user tables. It first checks
 * the document's B1 version range, then imports form types, parameters and texts, then each Layout
 * node with its menus, query sources, parameters and template, then each Printdef node with its
 * document rows. Per-item choices come from impLayoutsActions and impPrintdefsActions ("Ignore",
 * "Overwrite", "Add new"), and renamed codes come from layoutReplacements and
 * printDefReplacements, all instance state read here. Text values are quote-escaped and numbers
 * normalised before being concatenated into SQL. Most steps swallow their own exceptions, so a
 * missing attribute skips one step or row rather than the whole import.
 */
using System;
using System.Xml;
using System.IO;
using System.Data.Common;
using System.Security.Cryptography;
using System.Globalization;


using SwissAddonFramework.Utils;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework;
using Utils = SwissAddonFramework.Utils;
using UserTable = rensaFen.DI.UserTable;
using PackageHandler2 = rensaFen.PackageHandler2;
using Globals = rensaFen.Globals;
using Menus = rensaFen.Menus;
using LD = LayoutHelper.LD;
using QueryUtils = LayoutHelper.QueryUtils;

namespace TALLANIX.View
{
    public partial class LayoutManagement
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. it's
        /// becomes it''s. Null is returned as null, so callers that wrap the result in quotes then
        /// get an empty literal.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Normalises a number for unquoted use in SQL. Null or empty input is returned unchanged.
        /// Otherwise the trimmed text is parsed with only a leading sign and a decimal point
        /// allowed, under the invariant culture, and printed back invariantly: " -1.50 " becomes
        /// "-1.50". Grouping separators, a comma decimal or an exponent make decimal.Parse throw
        /// FormatException, which the callers' catch blocks turn into a skipped row.
        /// </summary>
        private static string NumericSqlValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            decimal number = decimal.Parse(value.Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
            return number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Runs the whole import in a fixed order: version gate, form types, parameters, texts,
        /// layouts, print definitions, then refresh flags. Form types and parameters come before
        /// layouts because layout and printdef rows look up FORMTYPE codes and TALLANIX_PARAM codes
        /// that those steps may add.
        /// </summary>
        private void Import()
        {
            StartMsg();

            // A non-empty packageId marks a package install. Besides this message it stamps
            // U_PkgId on every imported layout and printdef and clears each printdef's order rows
            // before re-adding them.
            if (packageId != "")
            {
                SetMsg("Start install of Package : " + packageId, true);
            }
            else
            {
                SetMsg("Start Import...", false);
            }

            SetMsg("-".PadLeft(50, '-'), false);
            // These defaults span the widest range when the file gives no limits. A missing
            // attribute makes .Value throw on null, and a non-numeric value makes int.Parse throw;
            // both are caught below and the default stays.
            int minB1Version = 0;
            int maxB1Version = 9999999;
            // The /Export root and its Namespace attribute are required: if either is missing this
            // throws outside any try block and the exception leaves Import.
            XmlNode expNode = impDoc.SelectSingleNode("/Export");
            nameSpace = expNode.Attributes["Namespace"].Value;
            try
            {
                minB1Version = int.Parse(expNode.Attributes["MinB1Version"].Value);
            }
            catch (Exception) { };
            try
            {
                maxB1Version = int.Parse(expNode.Attributes["MaxB1Version"].Value);
            }
            catch (Exception) { };
            
            // Returns before anything is written when the running B1 version is outside the range,
            // so a rejected package leaves the database untouched.
            if (!PackageHandler2.IsValidPackageVersion(minB1Version, maxB1Version))
            {
                MessageBox.Show("This Package is only valid for SAP Versions between " + minB1Version + " and " + maxB1Version, "Ok");
                return;
            }


            if (nameSpace == "T")
            { // Templates are exported with Namespace = "T"
                nameSpace = "COR";
            }

            XmlNodeList impNodeList = null;

            // Child-less lists are fine here: SelectNodes returns an empty list when the path is
            // absent, and the called methods then receive no nodes.
            impNodeList = impDoc.SelectNodes("/Export/Formtypes/FormType");
            ImportFormTypes(impNodeList);


            impNodeList = impDoc.SelectNodes("/Export/Parameters/Param");
            ImportParams(impNodeList);

            // The Text section is optional. When /Export/Text is absent SelectSingleNode returns
            // null and reading OuterXml throws, which the empty catch turns into a skip; any error
            // inside ImportTexts is swallowed the same way.
            try
            {
                string impTextNodeStr = "";
                impTextNodeStr = impDoc.SelectSingleNode("/Export/Text").OuterXml;
                SetMsg("Import Texts. Please wait...", true);
                ImportTexts(impTextNodeStr);
            }
            catch (Exception) { };

            // One try covers the whole layout loop, so an exception not caught inside (for example
            // a Layout node without a Code attribute) stops the remaining layouts, shows a
            // message, and the import continues with print definitions.
            try
            {
                impNodeList = impDoc.SelectNodes("/Export/Layouts/Layout");
                SetMsg("Import Layouts...", true);
               
                foreach (XmlNode impNode in impNodeList)
                {
                    string layCode = impNode.Attributes["Code"].Value;
                    // Layouts marked "Ignore" are skipped before any attribute is changed or any
                    // row is touched.
                    if ((string)impLayoutsActions[layCode] == "Ignore")
                        continue;
                    SetMsg("Layout: " + layCode, true);

                    //replace Formtype
                    try
                    {
                        // The file carries the form type value in FormType; it is translated to
                        // the local FORMTYPE Code and added as U_FormType so ObjectFillUserTable
                        // writes the local code. XmlAttributeCollection.Append replaces an
                        // existing attribute of the same name, so an exported U_FormType is
                        // overridden. A missing FormType throws and is swallowed, leaving
                        // U_FormType as exported.
                        string formType = impNode.Attributes["FormType"].Value;
                        if (formType != "")
                        {
                            XmlAttribute impAttr = impDoc.CreateAttribute("U_FormType");
                            impAttr.Value = ObjectCode("U_FormType", formType, "", "", "", "", "FORMTYPE");
                            impNode.Attributes.Append(impAttr);
                        }
                    }
                    catch (Exception) { };
                    //layMenu

                    {
                        // Collects the menu ids from U_MenuId, U_SysMenuId and U_MenuList into one
                        // ';'-separated list. Example: U_MenuId="A" and U_MenuList="B;C" give
                        // "A;B;C;", and the trailing ';' is cut below to "A;B;C". The list and
                        // U_MenuDesc feed the menu rows written when the node has no LayMenuSys
                        // children.
                        string addonMenuId = "";
                        string addonMenuDesc = "";

                        if (impNode.Attributes["U_MenuDesc"] != null)
                        {
                            addonMenuDesc = impNode.Attributes["U_MenuDesc"].Value;
                        }

                        if (impNode.Attributes["U_MenuId"] != null)
                        {
                            addonMenuId += impNode.Attributes["U_MenuId"].Value + ";";
                        }

                        if (impNode.Attributes["U_SysMenuId"] != null)
                        {
                            addonMenuId += impNode.Attributes["U_SysMenuId"].Value + ";";
                        }

                        if (impNode.Attributes["U_MenuList"] != null)
                        {
                            addonMenuId += impNode.Attributes["U_MenuList"].Value + ";";
                        }

                        if (addonMenuId != "")
                        {
                            addonMenuId = addonMenuId.Substring(0, addonMenuId.Length - 1);
                        }

                        // Whether U_Version is present and non-empty decides below which menu
                        // table these attribute menu ids go to: LAYOUTMENU_S when it is set,
                        // LAYOUTMENU when it is empty.
                        string tmpV = "";
                        if (impNode.Attributes["U_Version"] != null)
                        {
                            tmpV = impNode.Attributes["U_Version"].Value;
                        }
                        // A designer path that does not exist on this machine is blanked so the
                        // stored layout does not point at a missing file.
                        if (impNode.Attributes["U_DesPath"] != null)
                        {
                            if (!File.Exists(impNode.Attributes["U_DesPath"].Value))
                            {
                                impNode.Attributes["U_DesPath"].Value = "";
                            }
                        }

                        // Only the file name of the preview path is kept, placed under the literal
                        // prefix \\FromDB\, e.g. C:\x\prev.pdf becomes \\FromDB\prev.pdf. An empty
                        // value is left as it is.
                        if (impNode.Attributes["U_PrwPath"] != null)
                        {
                            string prwName = impNode.Attributes["U_PrwPath"].Value;
                            if (!string.IsNullOrEmpty(prwName))
                            {
                                impNode.Attributes["U_PrwPath"].Value = "\\\\FromDB\\" + Path.GetFileName(prwName);
                            }
                        }
                        // The attribute is created empty first when absent, because assigning
                        // Value through the indexer needs an existing attribute.
                        if (packageId != "")
                        {
                            if (impNode.Attributes["U_PkgId"] == null)
                            {
                                XmlAttribute attrueCurrVersion = impDoc.CreateAttribute("U_PkgId");
                                impNode.Attributes.Append(attrueCurrVersion);
                            }
                            impNode.Attributes["U_PkgId"].Value = packageId;
                        }

                        // The existence check runs before the Overwrite branch deletes the row. It
                        // is only used when the action is not "Overwrite": then an already
                        // existing Code is swapped for its entry in layoutReplacements, and every
                        // row written below, header and children, uses that swapped code.
                        bool layoutExist = ObjectExist("Code", layCode, "", "", "", "", "", "", "LAYOUT");
                        string query = "";
                        string string2Keep = "";

                        // For Overwrite the header row is deleted so addRowDML can insert the same
                        // Code again. Child tables are not cleared here; each is handled in its
                        // own section below.
                        if ((string)impLayoutsActions[layCode] == "Overwrite")
                        {
                            // In a package install the current U_Format of the layout is read
                            // before the delete and written back after the insert, so the local
                            // format survives; a manual import takes the format from the file. An
                            // empty or missing value restores nothing.
                            if (!manualImport)
                            {
                                //layoutHandling should also work on Format=''
                                string2Keep = LD.QueryData("SELECT [U_Format] FROM  [@TALLANIX_LAYOUT] WHERE [Code] = '" + EscapeSqlValue(layCode) + "'", true);
                            }

                            query = QueryUtils.FormatQuery("DELETE FROM [@TALLANIX_LAYOUT] WHERE [Code] = '" + EscapeSqlValue(layCode) + "'");
                            Utils.SQL.ExecuteNonQuery(query);
                        }

                        else if (layoutExist)
                        {
                            layCode = (string)layoutReplacements[layCode];
                        }

                        // Code is set explicitly and excluded from ObjectFillUserTable so the
                        // possibly replaced layCode wins over the Code attribute of the node;
                        // every other matching attribute fills its column.
                        UserTable userTable = new UserTable("TALLANIX_LAYOUT");

                        userTable.addDataDML("Code", "'" + EscapeSqlValue(layCode) + "'");
                        ObjectFillUserTable("LAYOUT", userTable,
                                            impNode.Attributes,
                                            new string[] { "Code" });
                        
                        userTable.addRowDML();

                        // Runs after addRowDML, so the update hits the freshly inserted header row
                        // of layCode.
                        if (!string.IsNullOrEmpty(string2Keep))
                        {
                            LD.QueryData("UPDATE [@TALLANIX_LAYOUT] SET [U_Format] = '" + EscapeSqlValue(string2Keep) + "' WHERE [Code] = '" + EscapeSqlValue(layCode) + "'", true);
                        }
                        // LayMenuSys children are merged into LAYOUTMENU_S rather than replacing
                        // it. Rows whose U_Id is not in the file are deleted, unknown ids are
                        // inserted and known ids are updated. Example: the table holds U_Id 01,
                        // 02, 03 and the file lists 01 and 03, so 02 is deleted and 01 and 03 go
                        // to the update path.
                        XmlNodeList impNodeList2 = impNode.SelectNodes("LayMenuSys");
                        if (impNodeList2.Count > 0)
                        { // LayMenuSys changes
                            string layMenuSIds = "";
                            foreach (XmlNode impNode2 in impNodeList2)
                            {
                                if (impNode2.Attributes["U_Id"] != null)
                                {
                                    layMenuSIds = layMenuSIds + "'" + EscapeSqlValue(impNode2.Attributes["U_Id"].Value) + "',";
                                }
                            }
                            // When no child has a U_Id the list stays empty and nothing is
                            // deleted, which keeps the NOT IN clause from being built with an
                            // empty list.
                            if (layMenuSIds != "")
                            {
                                layMenuSIds = layMenuSIds.Substring(0, layMenuSIds.Length - 1);
                                query = QueryUtils.FormatQuery("DELETE FROM [@TALLANIX_LAYOUTMENU_S] WHERE [Code] = '" + EscapeSqlValue(layCode) + "' AND [U_Id] NOT IN (" + layMenuSIds + ")");
                                Utils.SQL.ExecuteNonQuery(query);
                            }

                            UserTable laymenuTable = new UserTable("TALLANIX_LAYOUTMENU_S");
                            // The returned value is used as the first LineId and is raised by one
                            // for each inserted row only; updated rows do not consume a LineId.
                            int laymenuIds = ObjectNextLineId("Code", layCode, "LAYOUTMENU_S", "");

                            foreach (XmlNode impNode2 in impNodeList2)
                            {
                                try
                                {
                                    // U_Id is required; a child without it throws here and the
                                    // catch skips that child. The other attributes default to
                                    // empty strings.
                                    string laymenuMuId = impNode2.Attributes["U_Id"].Value;
                                    string laymenuFunction = "";
                                    if (impNode2.Attributes["U_Function"] != null)
                                    {
                                        laymenuFunction = impNode2.Attributes["U_Function"].Value;
                                    }
                                    string laymenuSort = "";
                                    if (impNode2.Attributes["U_Sort"] != null)
                                    {
                                        laymenuSort = impNode2.Attributes["U_Sort"].Value;
                                    }
                                    string laymenuMenuId = "";
                                    if (impNode2.Attributes["U_MenuId"] != null)
                                    {
                                        laymenuMenuId = impNode2.Attributes["U_MenuId"].Value;
                                    }
                                    string laymenuMenuDesc = "";
                                    if (impNode2.Attributes["U_MenuDesc"] != null)
                                    {
                                        laymenuMenuDesc = impNode2.Attributes["U_MenuDesc"].Value;
                                    }

                                    // New U_Ids are inserted as child rows of the layout header;
                                    // U_Sort defaults to "0" and is written unquoted through
                                    // NumericSqlValue. An unparsable U_Sort throws after the
                                    // earlier fields were added, and the catch then skips
                                    // addChildRowDML for that child.
                                    if (!ObjectExist("Code", layCode, "U_Id", laymenuMuId, "", "", "", "", "LAYOUTMENU_S"))
                                    { //SQL + HANA

                                        laymenuTable.addDataDML("Code", "'" + EscapeSqlValue(layCode) + "'");
                                        laymenuTable.addDataDML("LineId", laymenuIds.ToString());
                                        laymenuIds++;
                                        laymenuTable.addDataDML("U_MenuId", "'" + EscapeSqlValue(laymenuMenuId) + "'");
                                        laymenuTable.addDataDML("U_MenuDesc", "'" + EscapeSqlValue(laymenuMenuDesc) + "'");
                                        laymenuTable.addDataDML("U_Id", "'" + EscapeSqlValue(laymenuMuId) + "'");
                                        laymenuTable.addDataDML("U_Function", "'" + EscapeSqlValue(laymenuFunction) + "'");
                                        if (string.IsNullOrEmpty(laymenuSort))
                                            laymenuSort = "0";
                                        laymenuTable.addDataDML("U_Sort", NumericSqlValue(laymenuSort));
                                        laymenuTable.addChildRowDML("TALLANIX_LAYOUT");
                                    }
                                    else
                                    {
                                        // The update only touches a row whose stored U_Function,
                                        // with NULL read as '', differs from the file. A row whose
                                        // function already matches keeps its menu id and
                                        // description, and U_Sort is never updated on this path.
                                        query = QueryUtils.FormatQuery("UPDATE [@TALLANIX_LAYOUTMENU_S] SET [U_Function] = '" + EscapeSqlValue(laymenuFunction) + "', [U_MenuId] = '" + EscapeSqlValue(laymenuMenuId) + "', [U_MenuDesc] = '" + EscapeSqlValue(laymenuMenuDesc) + "' WHERE ISNULL(CAST([U_Function] AS NVARCHAR(4000)),'') <> '" + EscapeSqlValue(laymenuFunction) + "' AND [Code] ='" + EscapeSqlValue(layCode) + "' AND [U_Id] = '" + EscapeSqlValue(laymenuMuId) + "'");
                                        Utils.SQL.ExecuteNonQuery(query);
                                    }
                                }
                                catch (Exception) { }
                            }
                        }
                        else
                        { // LayMenu changes
                            // Without LayMenuSys children every LAYOUTMENU_S row of the layout is
                            // deleted first, then rebuilt from the attribute menu ids collected
                            // above when there are any.
                            query = QueryUtils.FormatQuery("DELETE FROM [@TALLANIX_LAYOUTMENU_S] WHERE [Code] ='" + EscapeSqlValue(layCode) + "'");
                            QueryUtils.ExecuteNonQuery(query, true);

                            if (addonMenuId != "")
                            {
                                // With a version the attribute ids go to LAYOUTMENU_S under
                                // generated U_Ids; without one they go to LAYOUTMENU after that
                                // table is cleared.
                                if (tmpV != "")
                                { // LayMenuSys changes
                                    UserTable laymenuTable = new UserTable("TALLANIX_LAYOUTMENU_S");
                                    int laymenuIds = ObjectNextLineId("Code", layCode, "LAYOUTMENU_S", "");
                                    string[] addonMenuIds = addonMenuId.Split(';');
                                    int newId = 0;
                                    foreach (string laymenuMuId in addonMenuIds)
                                    {
                                        if (!string.IsNullOrEmpty(laymenuMuId))
                                        {
                                            try
                                            {
                                                // Ids are numbered by position among the non-empty
                                                // entries, formatted with two digits: 0 gives "00",
                                                // 9 gives "09", 100 gives "100". Empty entries from
                                                // Split are skipped and do not advance the counter.
                                                string newLaymenuId = newId.ToString("00");
                                                newId++;
                                                if (!ObjectExist("Code", layCode, "U_Id", newLaymenuId, "", "", "", "", "LAYOUTMENU"))
                                                {
                                                    laymenuTable.addDataDML("Code", "'" + EscapeSqlValue(layCode) + "'");
                                                    laymenuTable.addDataDML("LineId", laymenuIds.ToString());
                                                    laymenuIds++;
                                                    laymenuTable.addDataDML("U_MenuId", "'" + EscapeSqlValue(laymenuMuId) + "'");
                                                    laymenuTable.addDataDML("U_MenuDesc", "'" + EscapeSqlValue(addonMenuDesc) + "'");
                                                    laymenuTable.addDataDML("U_Id", "'" + newLaymenuId + "'");
                                                    laymenuTable.addChildRowDML("TALLANIX_LAYOUT");
                                                }
                                            }
                                            catch (Exception) { }
                                        }
                                    }
                                }
                                else
                                { // LayMenu changes
                                    // All LAYOUTMENU rows of the layout are replaced by one row
                                    // per split entry. Entries are not filtered for empties here,
                                    // so "A;;B" yields three rows, one with an empty menu id.
                                    query = QueryUtils.FormatQuery("DELETE FROM [@TALLANIX_LAYOUTMENU] WHERE [Code] ='" + EscapeSqlValue(layCode) + "'");
                                    Utils.SQL.ExecuteNonQuery(query);

                                    UserTable laymenuTable = new UserTable("TALLANIX_LAYOUTMENU");
                                    int laymenuIds = ObjectNextLineId("Code", layCode, "LAYOUTMENU", "");
                                    string[] addonMenuIds = addonMenuId.Split(';');
                                    foreach (string laymenuMuId in addonMenuIds)
                                    {
                                        try
                                        {
                                            laymenuTable.addDataDML("Code", "'" + EscapeSqlValue(layCode) + "'");
                                            laymenuTable.addDataDML("LineId", laymenuIds.ToString());
                                            laymenuIds++;
                                            laymenuTable.addDataDML("U_MenuId", "'" + EscapeSqlValue(laymenuMuId) + "'");
                                            laymenuTable.addDataDML("U_MenuDesc", "'" + EscapeSqlValue(addonMenuDesc) + "'");
                                            laymenuTable.addChildRowDML("TALLANIX_LAYOUT");
                                        }
                                        catch (Exception) { }
                                    }
                                }
                            }
                        }

                        // LayMenu children replace LAYOUTMENU completely. This runs after the
                        // attribute-based branch above, so when a layout has both LayMenu children
                        // and attribute menu ids without a version, the rows written from the
                        // attributes are deleted again and the children win.
                        impNodeList2 = impNode.SelectNodes("LayMenu");
                        if (impNodeList2.Count > 0)
                        {
                            // LayMenu changes
                            query = QueryUtils.FormatQuery("DELETE FROM [@TALLANIX_LAYOUTMENU] WHERE [Code] ='" + EscapeSqlValue(layCode) + "'");
                            Utils.SQL.ExecuteNonQuery(query);

                            UserTable laymenuTable = new UserTable("TALLANIX_LAYOUTMENU");
                            int laymenuIds = ObjectNextLineId("Code", layCode, "LAYOUTMENU", "");
                            foreach (XmlNode impNode2 in impNodeList2)
                            {
                                try
                                {
                                    string laymenuSort = "";
                                    if (impNode2.Attributes["U_Sort"] != null)
                                    {
                                        laymenuSort = impNode2.Attributes["U_Sort"].Value;
                                    }
                                    string laymenuFunction = "";
                                    if (impNode2.Attributes["U_Function"] != null)
                                    {
                                        laymenuFunction = impNode2.Attributes["U_Function"].Value;
                                    }
                                    string laymenuMenuId = "";
                                    if (impNode2.Attributes["U_MenuId"] != null)
                                    {
                                        laymenuMenuId = impNode2.Attributes["U_MenuId"].Value;
                                    }
                                    string laymenuMenuDesc = "";
                                    if (impNode2.Attributes["U_MenuDesc"] != null)
                                    {
                                        laymenuMenuDesc = impNode2.Attributes["U_MenuDesc"].Value;
                                    }

                                    laymenuTable.addDataDML("Code", "'" + EscapeSqlValue(layCode) + "'");
                                    laymenuTable.addDataDML("LineId", laymenuIds.ToString());
                                    laymenuIds++;
                                    laymenuTable.addDataDML("U_MenuId", "'" + EscapeSqlValue(laymenuMenuId) + "'");
                                    laymenuTable.addDataDML("U_MenuDesc", "'" + EscapeSqlValue(laymenuMenuDesc) + "'");
                                    laymenuTable.addDataDML("U_Function", "'" + EscapeSqlValue(laymenuFunction) + "'");
                                    if (string.IsNullOrEmpty(laymenuSort))
                                        laymenuSort = "0";
                                    laymenuTable.addDataDML("U_Sort", NumericSqlValue(laymenuSort));
                                    laymenuTable.addChildRowDML("TALLANIX_LAYOUT");
                                }
                                catch (Exception) { }
                            }
                        }

                        // Query sources and layout parameters of this layout are always deleted,
                        // even when the file has none, so after import they match the file
                        // exactly.
                        query = QueryUtils.FormatQuery("DELETE FROM [@TALLANIX_LAYOUTSRC] WHERE [Code] = '" + EscapeSqlValue(layCode) + "'");
                        Utils.SQL.ExecuteNonQuery(query);

                        query = QueryUtils.FormatQuery("DELETE FROM [@TALLANIX_LAYOUTPARAM] WHERE [Code] = '" + EscapeSqlValue(layCode) + "'");
                        Utils.SQL.ExecuteNonQuery(query);
                        impNodeList2 = impNode.SelectNodes("Query");
                        if (impNodeList2.Count > 0)
                        {
                            UserTable querysrcTable = new UserTable("TALLANIX_LAYOUTSRC");

                            int querysrcIds = ObjectNextLineId("Code", layCode, "LAYOUTSRC", "");

                            foreach (XmlNode impNode2 in impNodeList2)
                            {
                                try
                                {
                                    // QueryName, QueryCatName and QueryString are required; a
                                    // missing one throws and the catch skips this source row.
                                    // HandleQuery returns the query id that is written unquoted
                                    // into U_QueryId.
                                    string queryName = impNode2.Attributes["QueryName"].Value;
                                    string queryCat = impNode2.Attributes["QueryCatName"].Value;
                                    string queryVal = impNode2.Attributes["QueryString"].Value;

                                    string queryId = HandleQuery(queryName, queryCat, queryVal);

                                    string queryId2 = "";
                                    // The second query is optional: any missing attribute throws,
                                    // leaves queryId2 empty, and U_QueryId2 is then not set.
                                    try
                                    {
                                        queryName = impNode2.Attributes["QueryName2"].Value;
                                        queryCat = impNode2.Attributes["QueryCatName2"].Value;
                                        queryVal = impNode2.Attributes["QueryString2"].Value;
                                        queryId2 = HandleQuery(queryName, queryCat, queryVal);
                                    }
                                    catch (Exception) { }

                                    querysrcTable.addDataDML("Code", "'" + EscapeSqlValue(layCode) + "'");
                                    querysrcTable.addDataDML("LineId", querysrcIds.ToString());
                                    querysrcIds++;
                                    querysrcTable.addDataDML("U_QueryId", queryId);
                                    if (queryId2 != "")
                                        querysrcTable.addDataDML("U_QueryId2", queryId2);
                                    // Columns already set above are excluded so node attributes of
                                    // the same name cannot override the code, LineId or resolved
                                    // query ids.
                                    ObjectFillUserTable("LAYOUTSRC", querysrcTable,
                                            impNode2.Attributes,
                                            new string[] { "Code", "LineId", "U_QueryId", "U_QueryId2" });

                                    querysrcTable.addChildRowDML("TALLANIX_LAYOUT");
                                }
                                catch (Exception) { }
                            }
                        }

                        impNodeList2 = impNode.SelectNodes("LayParam");

                        if ( impNodeList2.Count > 0 )
                        {
                            UserTable paramTable = new UserTable("TALLANIX_LAYOUTPARAM");
                            int paramIds = ObjectNextLineId("Code", layCode, "LAYOUTPARAM", "U_ParamId");
                           
                            foreach (XmlNode impNode2 in impNodeList2)
                            {
                                try
                                {
                                    // U_ParamOrd and U_AskParam fill each other when only one is
                                    // given. U_ParamOrd copies U_AskParam unchanged, while
                                    // U_AskParam takes at most the first two characters of
                                    // U_ParamOrd, e.g. "123" gives "12". string2Keep is reused
                                    // here as a scratch variable; the format restore that used it
                                    // has already run.
                                    if (impNode2.Attributes["U_ParamOrd"] == null && impNode2.Attributes["U_AskParam"]!=null)
                                    {
                                        XmlAttribute impAttr = impDoc.CreateAttribute("U_ParamOrd");
                                        impAttr.Value = impNode2.Attributes["U_AskParam"].Value;
                                        impNode2.Attributes.Append(impAttr);
                                    }

                                    if (impNode2.Attributes["U_AskParam"] == null && impNode2.Attributes["U_ParamOrd"] != null)
                                    {
                                        XmlAttribute impAttr = impDoc.CreateAttribute("U_AskParam");
                                        string2Keep = impNode2.Attributes["U_ParamOrd"].Value;
                                        if (string2Keep.Length > 2)
                                        {
                                            string2Keep = string2Keep.Substring(0, 2);
                                        }

                                        impAttr.Value = string2Keep;
                                        impNode2.Attributes.Append(impAttr);
                                    }


                                    // ParamKey is required; ParamTyp is optional. An empty type
                                    // matches any type, because the "OR '' = ''" part of the
                                    // filter is then true.
                                    string paramKey = impNode2.Attributes["ParamKey"].Value;
                                    string paramType = "";
                                    try
                                    {
                                        paramType = impNode2.Attributes["ParamTyp"].Value;
                                    }
                                    catch (Exception) { };

                                    string tmpQ = string.Empty;
                                    // On SQL Server the COLLATE clause forces a case-sensitive
                                    // match so keys differing only in case are told apart; on HANA
                                    // string comparison is already case-sensitive. Only the HANA
                                    // text goes through FormatQuery.
                                    if (Global.DbType == Global.DATABASE.HANA)
                                    {
                                        tmpQ = QueryUtils.FormatQuery("SELECT T1.[Code] FROM [@TALLANIX_PARAM] T1 WHERE T1.[U_Key] = '" + EscapeSqlValue(paramKey) + "' AND (T1.[U_PType] = '" + EscapeSqlValue(paramType) + "' OR '" + EscapeSqlValue(paramType) + "' = '')");
                                    }
                                    else
                                    {
                                        tmpQ = "SELECT T1.[Code] FROM [@TALLANIX_PARAM] T1 WHERE T1.[U_Key] COLLATE Latin1_General_CS_AS  = '" + EscapeSqlValue(paramKey) + "' AND (T1.[U_PType]  COLLATE Latin1_General_CS_AS  = '" + EscapeSqlValue(paramType) + "' OR '" + EscapeSqlValue(paramType) + "' = '')";
                                    }
                                    //filter ( HANA - Case Sensitive )
                                    string paramId = "";
                                    // Only the first matching parameter is used. With no match
                                    // paramId stays empty and the row is still written with
                                    // U_ParamId ''.
                                    using (DbDataReader oDataReader = QueryUtils.ExecuteQueries(tmpQ, true))
                                    {
                                        if (oDataReader.Read())
                                        {
                                            paramId = oDataReader[0].ToString();
                                        }
                                    }

                                    paramTable.addDataDML("Code", "'" + EscapeSqlValue(layCode) + "'");
                                    paramTable.addDataDML("LineId", paramIds.ToString());
                                    paramIds++;
                                    paramTable.addDataDML("U_ParamId", "'" + EscapeSqlValue(paramId) + "'");
                                    ObjectFillUserTable("LAYOUTPARAM", paramTable,
                                            impNode2.Attributes,
                                            new string[] { "Code", "LineId", "U_ParamId" });

            
                                    paramTable.addChildRowDML("TALLANIX_LAYOUT");
                                }
                                catch (Exception) { }
                            }
                        } 

                        try
                        {
                            // The Template content is base64 text; it is decoded by the Layout
                            // object, passed through ReplaceInLayout and saved under layCode.
                            // Decode or save errors are swallowed just like a missing Template
                            // node.
                            string template = impNode.SelectSingleNode("Template").InnerXml;
                            rensaFen.Layout form = new rensaFen.Layout(layCode);
                            template = form.base64Decode(template);

                            template = ReplaceInLayout(template);
                            form.SaveLayout(template, false);
                        }
                        catch (Exception) { }; //Avoid Exception when no template Node exist

                        // Prepends one history line, "Imported <server date> by User : <B1 user>
                        // from File <importFile>", followed by CR LF and the previous history, so
                        // the newest entry comes first. The user name and file name are
                        // quote-escaped because they are embedded in the literal.
                        query = QueryUtils.FormatQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_ImpHist] = 'Imported ' /**/+ CAST(GetDate() AS NVARCHAR) /**/+ ' by User : " + EscapeSqlValue(B1Connector.GetB1Connector().Application.Company.UserName) + " from File " + EscapeSqlValue(importFile) + "' /**/+ CHAR(13) /**/+ CHAR(10) /**/+ CAST(ISNULL([U_ImpHist],'') AS NVARCHAR(4000)) WHERE [Code] = '" + EscapeSqlValue(layCode) + "'");
                        Utils.SQL.ExecuteNonQuery(query);
                        // Only a status of 9 is reset to 0, and only for this layout code; other
                        // status values are kept.
                        query = QueryUtils.FormatQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_Status] = 0  WHERE [U_Status] = 9 AND [Code] = '" + EscapeSqlValue(layCode) + "'");
                        Utils.SQL.ExecuteNonQuery(query);
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Error importing Layouts : " + exc.Message, "Ok");
            }

            // Print definitions run in their own try, so a failure in the layout loop does not
            // stop them, and an uncaught error here stops only the remaining printdefs.
            try
            {
                impNodeList = impDoc.SelectNodes("/Export/Printdefs/Printdef");
                SetMsg("Import Printdefinitions...", true);

                foreach (XmlNode impNode in impNodeList)
                {
                    string prnCode = impNode.Attributes["Code"].Value;
                    string prnName = impNode.Attributes["Name"].Value;

                    bool forceUpdate = false;
                    bool prnExist = false;
                    // The presence of U_ForceInstall alone forces the import, whatever its value;
                    // a forced node is never skipped by "Ignore".
                    forceUpdate = !(impNode.Attributes["U_ForceInstall"] == null);

                    // prnAction keeps the action as it was before the forced case rewrites the
                    // entry below. The "Add new" check reads this saved value, while the Overwrite
                    // decision later reads the rewritten entry. Example: a forced node marked
                    // "Ignore" whose name exists gets "Overwrite" in the table, skips the "Add
                    // new" block and is then overwritten.
                    string prnAction = (string)impPrintdefsActions[prnCode];
                    if (!forceUpdate && prnAction == "Ignore")
                        continue;
                    SetMsg("Printdef: " + prnCode, false);

                    string prdNameId = "";

                    try
                    {
                        prdNameId = impNode.Attributes["U_NameId"].Value;
                    }
                    catch (Exception) { }

                    // Without U_NameId the name id is Code followed by Name, e.g. Code "P1" and
                    // Name "Invoice" give "P1Invoice", then cut to at most 120 characters.
                    if (string.IsNullOrEmpty(prdNameId))
                    {
                        prdNameId = prnCode + prnName;
                    }

                    if (prdNameId.Length > 120)
                    {
                        prdNameId = prdNameId.Substring(0, 120);
                    }
                    if (packageId != "")
                    {
                        if (impNode.Attributes["U_PkgId"] == null)
                        { //legacy support for older print import
                            XmlAttribute attrueCurrVersion = impDoc.CreateAttribute("U_PkgId");
                            impNode.Attributes.Append(attrueCurrVersion);
                        }
                        impNode.Attributes["U_PkgId"].Value = packageId;
                    }

                    // Existence is judged by U_NameId, not by Code, so a printdef matches a stored
                    // one with the same name id even under another code.
                    bool bNameExist = ObjectExist("U_NameId", prdNameId, "", "", "", "", "", "", "PRNDEF");

                    if (forceUpdate)
                    {
                        if (bNameExist)
                            impPrintdefsActions[prnCode] = "Overwrite";
                        else
                            impPrintdefsActions[prnCode] = "Add new";

                        // prnExist true means document rows are always appended below rather than
                        // updated in place. It is set for forced nodes here and for every inserted
                        // printdef at the insert path, so only a non-forced Overwrite leaves it
                        // false.
                        prnExist = true;
                    }

                    // For "Add new" an existing name id is blanked so the new row does not share
                    // it, and the code is swapped for its replacement when one exists.
                    if (prnAction == "Add new")
                    {
                        if (bNameExist)
                            prdNameId = "";

                        if (printDefReplacements.Contains(prnCode))
                        {
                            prnCode = (string)printDefReplacements[prnCode];
                        }
                    }

                    //new imports with nameid
                    try
                    {
                        // Writes the final name id onto the node, possibly empty, so the insert or
                        // update stores it; Append replaces an exported U_NameId.
                        XmlAttribute impAttr = impDoc.CreateAttribute("U_NameId");
                        impAttr.Value = prdNameId;
                        impNode.Attributes.Append(impAttr);
                    }
                    catch (Exception) { };

                    //replace Formtype
                    try
                    {
                        string formType = impNode.Attributes["FormType"].Value;
                        if (!string.IsNullOrEmpty(formType))
                        {
                            XmlAttribute impAttr = impDoc.CreateAttribute("U_FormType");
                            impAttr.Value = ObjectCode("U_FormType", formType, "", "", "", "", "FORMTYPE");
                            impNode.Attributes.Append(impAttr);
                        }
                    }
                    catch (Exception) { };



                    try
                    {

                        // The printdef-level language query is resolved in the TALLANIX_Language
                        // category and its id stored as U_LangCode. Missing attributes skip this,
                        // and the language column then ends up NULL through the clear below.
                        string langQName = impNode.Attributes["LangQueryName"].Value;
                        string langQString = impNode.Attributes["LangQueryString"].Value;

                        string langQId = HandleQuery(langQName, "TALLANIX_Language", langQString);
                        XmlAttribute impAttr = impDoc.CreateAttribute("U_LangCode");
                        impAttr.Value = langQId;
                        impNode.Attributes.Append(impAttr);
                    }
                    catch (Exception) { };

                    // The language code of the current code's row is cleared first, so an
                    // overwrite without a language query does not keep the old value.
                    string query = QueryUtils.FormatQuery("UPDATE [@TALLANIX_PRNDEF] SET [U_LangCode] = NULL WHERE [Code] = '" + EscapeSqlValue(prnCode) + "'");
                    Utils.SQL.ExecuteNonQuery(query);

                    // Overwrite updates the row found by U_NameId and keeps its stored Code; the
                    // helper attributes and FormType are excluded because they are not columns of
                    // the table.
                    if ((string)impPrintdefsActions[prnCode] == "Overwrite")
                    {
                        ObjectUpdate("U_NameId", prdNameId, "", "", "", "", "", "", "PRNDEF",
                            impNode.Attributes, new string[] { "Code", "FormType", "LangQueryName", "LangQueryString" });
                    }
                    else
                    {
                        // The insert path writes a new header row under prnCode, with Code
                        // excluded from the node attributes.
                        UserTable userTable = new UserTable("TALLANIX_PRNDEF");

                        userTable.addDataDML("Code", "'" + EscapeSqlValue(prnCode) + "'");
                        prnExist = true;

                        // A status of "-1" is stored as "0". Otherwise, only in a non-forced
                        // package install with a FormType, the status becomes "1" when some stored
                        // printdef with status '0' already uses the same form type value; in every
                        // other case the exported status is kept.
                        if (impNode.Attributes["U_Status"] != null)
                        {
                            //reset to Blocked !!!
                            bool bStatBlocked = false;
                            bStatBlocked = impNode.Attributes["U_Status"].Value == "-1";

                            if (bStatBlocked)
                            {
                                impNode.Attributes["U_Status"].Value = "0";
                            }
                            else
                            {
                                if (!manualImport)
                                {
                                    if (!forceUpdate)
                                    {
                                        if (impNode.Attributes["FormType"] != null)
                                        {
                                            //Status = new if another one for the formtype is okay
                                            string qForStatCalc = QueryUtils.FormatQuery("SELECT T1.[U_FormType] FROM [@TALLANIX_PRNDEF] T0 INNER JOIN [@TALLANIX_FORMTYPE] T1 ON T0.[U_FormType]=T1.[Code] WHERE [U_Status] = '0' AND T1.[U_FormType]='" + EscapeSqlValue(impNode.Attributes["FormType"].Value) + "'");
                                            using (DbDataReader oDataReader = B1Connector.GetB1Connector().ExecuteReader(qForStatCalc))
                                            {
                                                if (oDataReader.HasRows)
                                                {
                                                    impNode.Attributes["U_Status"].Value = "1"; //New
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        ObjectFillUserTable("PRNDEF", userTable,
                            impNode.Attributes,
                            new string[] { "Code" });

                        userTable.addRowDML();
                    }

                    // The code is read back by name id so document rows attach to the row actually
                    // stored; after an Overwrite that is the existing row's Code. When the name id
                    // was blanked for "Add new", prnCode is kept as it is.
                    if (prdNameId != "")
                    {
                        prnCode = ObjectCode("U_NameId", prdNameId, "", "", "", "", "PRNDEF");
                    }

                    // A package install always clears the order rows of the printdef; a manual
                    // import clears them only when the file brings Document rows.
                    if (packageId != "")
                    {
                        query = QueryUtils.FormatQuery("DELETE FROM [@TALLANIX_PRNDEFORD] WHERE [Code] = '" + EscapeSqlValue(prnCode) + "'");
                        Utils.SQL.ExecuteNonQuery(query);
                    }
                    XmlNodeList impNodeList2 = impNode.SelectNodes("Document");
                    if (impNodeList2.Count > 0)
                    {
                        if (manualImport)
                        {
                            query = QueryUtils.FormatQuery("DELETE FROM [@TALLANIX_PRNDEFORD] WHERE [Code] = '" + EscapeSqlValue(prnCode) + "'");
                            Utils.SQL.ExecuteNonQuery(query);
                        }
                        UserTable printTable = new UserTable("TALLANIX_PRNDEFORD");
                        int printIds = ObjectNextLineId("Code", prnCode, "PRNDEFORD", "U_LayoutId");
                        foreach (XmlNode impNode2 in impNodeList2)
                        {
                            try
                            {
                                // U_LayoutId is mapped through layoutReplacements so the row
                                // points at a renamed layout. In a manual import a row whose
                                // layout does not exist in the database is skipped; a package
                                // install keeps it.
                                string layoutId = impNode2.Attributes["U_LayoutId"].Value;
                                if (layoutReplacements.Contains((layoutId)))
                                {
                                    layoutId = (string)layoutReplacements[layoutId];
                                }
                                if (string.IsNullOrEmpty(packageId) && !ObjectExist("Code", layoutId, "", "", "", "", "", "", "LAYOUT"))
                                {
                                    continue;
                                }
                                // U_FreeText1 is optional and, together with Code and U_LayoutId,
                                // forms the key used to find an existing order row.
                                string printfreeText1 = "";
                                try
                                {
                                    printfreeText1 = impNode2.Attributes["U_FreeText1"].Value;
                                }
                                catch (Exception) { }

                                // The two copy-count queries and the language query are each
                                // optional and resolved through HandleQuery, their ids stored as
                                // U_CountSQL, U_CountMSQL and U_LangCode. A missing attribute
                                // skips just that one.
                                try
                                {
                                    string queryName = impNode2.Attributes["CopyQueryName"].Value;
                                    string queryVal = impNode2.Attributes["CopyQueryString"].Value;

                                    string queryId = HandleQuery(queryName, "TALLANIX_Copy", queryVal);

                                    XmlAttribute impAttr = impDoc.CreateAttribute("U_CountSQL");
                                    impAttr.Value = queryId;
                                    impNode2.Attributes.Append(impAttr);
                                }
                                catch (Exception) { }

                                try
                                {
                                    string queryName = impNode2.Attributes["CopyQueryMName"].Value;
                                    string queryVal = impNode2.Attributes["CopyQueryMString"].Value;

                                    string queryId = HandleQuery(queryName, "TALLANIX_Copy", queryVal);

                                    XmlAttribute impAttr = impDoc.CreateAttribute("U_CountMSQL");
                                    impAttr.Value = queryId;
                                    impNode2.Attributes.Append(impAttr);
                                }
                                catch (Exception) { }

                                try
                                {
                                    string queryName = impNode2.Attributes["LangQueryName"].Value;
                                    string queryVal = impNode2.Attributes["LangQueryString"].Value;

                                    string queryId = HandleQuery(queryName, "TALLANIX_Language", queryVal);
                                    XmlAttribute impAttr = impDoc.CreateAttribute("U_LangCode");
                                    impAttr.Value = queryId;
                                    impNode2.Attributes.Append(impAttr);
                                }
                                catch (Exception) { }

                                // An order row is updated in place only in a non-forced Overwrite
                                // during a package install and only when a row with the same code,
                                // layout and free text exists; the free text column is cast to
                                // NVARCHAR(4000) for the comparison. The helper attributes are
                                // excluded from the update.
                                if (!prnExist && !manualImport &&
                                     ObjectExist("Code", prnCode,
                                                "U_LayoutId", layoutId,
                                                QueryUtils.FormatQuery("CAST([U_FreeText1] AS NVARCHAR(4000))"), printfreeText1,
                                                "", "", "PRNDEFORD"))
                                {
                                    ObjectUpdate("Code", prnCode,
                                                 "U_LayoutId", layoutId,
                                                 "U_FreeText1", printfreeText1,
                                                 "", "",
                                                 "PRNDEFORD",
                                                impNode2.Attributes,
                                                new string[] { "CopyQueryName", 
                                                                "CopyQueryString", 
                                                                "CopyQueryMName", 
                                                                "CopyQueryMString", 
                                                                "LangQueryName", 
                                                                "LangQueryString" });

                                }
                                else
                                {

                                    // Any other case appends a new order row with the next LineId,
                                    // excluding Code and LineId so the node cannot override them.
                                    printTable.addDataDML("Code", "'" + EscapeSqlValue(prnCode) + "'");
                                    printTable.addDataDML("LineId", printIds.ToString());
                                    printIds++;

                                    ObjectFillUserTable("PRNDEFORD", printTable,
                                                        impNode2.Attributes,
                                                        new string[] { "Code", "LineId" });

                                    printTable.addChildRowDML("TALLANIX_PRNDEF");

                                }

                            }
                            catch (Exception) { }
                        }
                    }
                    // As for layouts, only a status of 9 is reset to 0, for the code the document
                    // rows were written under.
                    query = QueryUtils.FormatQuery("UPDATE [@TALLANIX_PRNDEF] SET [U_Status] = 0  WHERE [U_Status] = 9 AND [Code] = '" + EscapeSqlValue(prnCode) + "'");
                    Utils.SQL.ExecuteNonQuery(query);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Error importing Layouts : " + exc.Message, "Ok");
            }

            // These run even after an error in either loop, because both loops catch their own
            // exceptions; the forms are flagged for refresh and the user query menus rebuilt to
            // include queries added by HandleQuery.
            Globals.LayoutFormNeedsRefresh = true;
            Globals.PrintdefFormNeedsRefresh = true;
            Menus.AddUserQueriesMenus();

            SetMsg("Import finished!", true);

            EndMsg();
        }


    }
}
