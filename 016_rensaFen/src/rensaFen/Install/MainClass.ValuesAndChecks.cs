/*
 * Seeds and checks the add-on's user tables and objects during installation, on the shared state
 * of the partial MainClass. FillValues1 reads every definition XML under templates\formparamdefs
 * in two passes: the first writes layout types, form types and the parameters nested under them,
 * and the second writes top-level parameters and their links to form types. While it runs, it
 * collects the codes it has seen into static lists and strings, then uses them to gather "T0"
 * database rows that no template names anymore. The other methods probe the schema, the registered
 * objects and the stored version, and create authorization entries. Most database work goes
 * through QueryUtils with SQL text built by concatenation, so every value is escaped with SqlText
 * first.
 */
using System;
using SAPbouiCOM;
using System.IO;
using LayoutHelper;
using System.Xml;
using System.Data.Common;
using System.Collections;
using rensaFen.DI;
using Environment = System.Environment;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;

using CrystalDecisions.CrystalReports.Engine;



namespace rensaFen.Install
{
    public partial class MainClass
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, so O'Brien
        /// becomes O''Brien. A null value comes back as null and is not turned into an empty
        /// string.
        /// </summary>
        static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Any exception not caught inside, such as a missing required XML attribute, ends the
        /// whole fill at that point and is only logged at DEBUG level. Later files, the text import
        /// and the "T0" scans are then skipped.
        /// </summary>
        public static void FillValues1()
        {
            try
            {

                // The UI application is used only to show progress messages in the status bar.
                SAPbouiCOM.Application app = B1Connector.GetB1Connector().Application;

                ((IApplication)app).SetStatusBarMessage("Filling...", BoMessageTime.bmt_Short, false);

                // Every file in the folder is parsed as XML except dirinfo.txt, so any other
                // non-XML file in the folder fails to load and is skipped by the catch below.
                foreach (string row in Directory.GetFiles(Globals.StartFolder + "templates\\formparamdefs"))
                {
                    if (Path.GetFileName(row) != "dirinfo.txt")
                    {
                        XmlDocument doc = null;
                        try
                        {
                            doc = new XmlDocument();
                            // With no resolver, Load does not fetch external DTDs or entities that
                            // a template references.
                            doc.XmlResolver = null;
                            doc.Load(row);
                        }
                        catch (Exception ex)
                        {
                            // A file that cannot be parsed is logged and skipped. The remaining
                            // files are still processed.
                            Debug.WriteMessage("Error Filling in " + row + " " + ex.Message, Debug.DebugLevel.INFO);
                            continue;
                        }

                        XmlNodeList formtypes;
                        UserTable formtype;
                        // The existence check below looks up one layout type code at a time. A row
                        // is only added when that code is not yet in the table, so existing layout
                        // types keep their stored names.
                        XmlNodeList layouttypes = doc.SelectNodes("formparamdef/layouttypes/layouttype");


                        // The formtype variable is reused: it holds the layout-type table here and
                        // the form-type table further down.
                        formtype = new UserTable(prefix + "LAYOUTTYPE");
                        foreach (XmlNode n in layouttypes)
                        {
                            string code   = n.Attributes["code"].Value;
                            string name   = n.Attributes["name"].Value;
                            formtype.addDataDML("Code",  "'" + SqlText(code) + "'");
                            formtype.addDataDML("Name", "'" + SqlText(name) + "'");

                            // QueryDataNum returns the COUNT as a decimal, so a result of 0 means
                            // the code is new and gets inserted. A failed insert is logged, and
                            // the loop moves on to the next layout type.
                            if (LD.QueryDataNum("SELECT COUNT(*) FROM [@TALLANIX_LAYOUTTYPE] WHERE [Code] = '" + SqlText(code) + "'", true) <= (decimal)0)
                            {
                                try
                                {
                                    formtype.addRowDML();
                                }
                                catch (Exception ex2)
                                {
                                    Debug.WriteMessage("Error Filling in " + row + " " + ex2.Message, Debug.DebugLevel.INFO);
                                }
                            }
                        }


                        // Each formtype node must carry formtype, code, name, u_objectid, replace
                        // and with. A missing one makes .Value throw on a null attribute, which
                        // aborts the fill. Only category is optional.
                        formtypes = doc.SelectNodes("formparamdef/formtypes/formtype");

                        formtype = new UserTable(prefix + "FORMTYPE");
                        foreach (XmlNode n in formtypes)
                        {
                            string formTypeId = n.Attributes["formtype"].Value;
                            string formTypeCode = n.Attributes["code"].Value;
                            string formTypeName = n.Attributes["name"].Value;

                            ((IApplication)app).SetStatusBarMessage("zenterel Designer : Formtype " + formTypeName, BoMessageTime.bmt_Medium, false);

                            string uid = n.Attributes["u_objectid"].Value;
                            string repl = n.Attributes["replace"].Value;
                            string with = n.Attributes["with"].Value;
                            // Stays "" when the node has no category attribute. Reading the
                            // missing attribute throws and the empty catch swallows it, so "" then
                            // means "leave U_Category alone".
                            string category = "";
                            try
                            {
                                category = n.Attributes["category"].Value;
                            }
                            catch (System.Exception e1)
                            {
                            }


                            // Records each template form type code once. formtypesString grows as
                            // ",'A','B'", with a leading comma that is trimmed before the final
                            // NOT IN query.
                            if (!formtypesList.Contains(formTypeCode))
                            {
                                formtypesList.Add(formTypeCode, "");
                                formtypesString = formtypesString + ",'" + SqlText(formTypeCode) + "'";
                            }

                            // Looks up existing rows by their form type id (U_FormType), not by
                            // code, so one template entry can update several stored rows that
                            // share the same form type.
                            using (DbDataReader s = QueryUtils.ExecuteQueries("SELECT [Code] FROM [@TALLANIX_FORMTYPE] WHERE [U_FormType]='" + SqlText(formTypeId) + "'", true))
                            {


                                try
                                {
                                    //update objectid,replace,with  for all
                                    while (s.Read())
                                    {
                                        // formTypeCode is overwritten with each stored Code. After
                                        // the loop it holds the last matching row's Code, and the
                                        // nested parameter links below are written against that
                                        // code rather than the template's.
                                        formTypeCode = s["Code"].ToString();

                                        // Rows whose Code starts with 'T' also get their category,
                                        // but only when the template gives one.
                                        if (category != "")
                                        {
                                            QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_ObjectId]='" + SqlText(uid) + "' , [U_Replace] = '" + SqlText(repl) + "', [U_With] = '" + SqlText(with) +
                                               "' , [U_Category] = '" + SqlText(category) +
                                                "'   WHERE [Code] = '" + SqlText(formTypeCode) + "' AND Left([Code],1)='T'", true);
                                        }
                                        else
                                        {
                                            QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_ObjectId]='" + SqlText(uid) + "' , [U_Replace] = '" + SqlText(repl) + "', [U_With] = '" + SqlText(with) + "'  WHERE [Code] = '" + SqlText(formTypeCode) + "' AND Left([Code],1)='T'", true);
                                        }

                                        // Rows whose Code does not start with 'T' get object id,
                                        // replace and with, but never a category. The WHERE
                                        // clauses of the two updates exclude each other, so each
                                        // row is updated by exactly one of them.
                                        QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_FORMTYPE] SET [U_ObjectId]='" + SqlText(uid) + "' , [U_Replace] = '" + SqlText(repl) + "', [U_With] = '" + SqlText(with) + "' WHERE [Code] = '" + SqlText(formTypeCode) + "' AND Left([Code],1)<>'T'", true);
                                    }

                                    // HasRows is read after the loop, and it reflects whether the
                                    // query matched at all. A new form type row is inserted only
                                    // when no stored row has this form type id.
                                    if (!s.HasRows)
                                    {
                                        formtype.addDataDML("Code", "'" + SqlText(formTypeCode) + "'");
                                        formtype.addDataDML("U_FormType", "'" + SqlText(formTypeId) + "'");
                                        formtype.addDataDML("Name", "'" + SqlText(formTypeName) + "'");
                                        formtype.addDataDML("U_ObjectId", "'" + SqlText(uid) + "'");
                                        formtype.addDataDML("U_Replace", "'" + SqlText(repl) + "'");
                                        formtype.addDataDML("U_With", "'" + SqlText(with) + "'");
                                        if (category != "")
                                        {
                                            formtype.addDataDML("U_Category", "'" + SqlText(category) + "'");
                                        }
                                        formtype.addRowDML();
                                    }
                                }
                                finally
                                {
                                    if (s != null)
                                    {
                                        ((System.IDisposable)s).Dispose();
                                    }
                                }
                            }

                            XmlNodeList parameters = null;
                            
                            try
                            {
                                // A node with no parameter children gives an empty list rather
                                // than null, so the loop below simply does nothing.
                                parameters = n.SelectNodes("parameter");
                            }
                            catch (Exception ex)
                            {

                            }

                            if (parameters != null)
                            {
                                UserTable parameter = new UserTable(prefix + "PARAM");
                                UserTable paramFT = new UserTable(prefix + "PARAMFTYPE");

                                foreach (XmlNode m in parameters)
                                {

                                    // AddParameter inserts or updates the parameter row and
                                    // returns its code, which is the key for the link rows.
                                    string code = AddParameter(m, parameter);
                                    // The next LineId is read once per parameter. For example,
                                    // stored LineIds 1 and 2 give 3 here.
                                    decimal nextLineId = LD.QueryDataNum("SELECT ISNULL(MAX([LineId]),0) + 1 FROM [@TALLANIX_PARAMFTYPE] WHERE [Code] = '" + SqlText(code) + "'", true);


                                    // A link is keyed by parameter code plus form type code, and
                                    // is only added when that pair is missing. addChildRowDML
                                    // writes it as a child line of the TALLANIX_PARAM row.
                                    string sql = "SELECT [Code] FROM [@TALLANIX_PARAMFTYPE] WHERE [Code] = '" + SqlText(code) +
                                        "' AND [U_FormType] ='" + SqlText(formTypeCode) + "'";
                                    sql = QueryUtils.FormatQuery(sql);


                                    using (DbDataReader s = QueryUtils.ExecuteQueries(sql, true))
                                    {

                                                // The link is only written when no row for this
                                                // parameter code and form type code exists, which
                                                // keeps reruns from adding duplicates.
                                                if (!s.HasRows)
                                                {
                                                    paramFT.addDataDML("Code", "'" + SqlText(code) + "'");
                                                    // Parameters nested under a form type get the next
                                                    // free LineId, as in the top-level pass.
                                                    paramFT.addDataDML("LineId", ((int)nextLineId).ToString());
                                                    paramFT.addDataDML("U_FormType", "'" + SqlText(formTypeCode) + "'");
                                                    paramFT.addChildRowDML("TALLANIX_PARAM");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //Handle Parameters
                foreach (string file in Directory.GetFiles(Globals.StartFolder + "templates\\formparamdefs"))
                {
                    if (Path.GetFileName(file) != "dirinfo.txt")
                    {
                        XmlDocument doc = null;
                        try
                        {
                            doc = new XmlDocument();
                            doc.XmlResolver = null;
                            doc.Load(file);
                        }
                        catch (Exception e)
                        {
                            Debug.WLine("Error Filling in " + file + " " + e.Message);
                            continue;
                        }

                        // The second pass covers parameters declared at the top level. Each one
                        // lists the form types it is valid for under validformtypes.
                        XmlNodeList parameters = doc.SelectNodes("formparamdef/parameters/parameter");
                        UserTable parameter = new UserTable(prefix + "PARAM");
                        UserTable paramFT = new UserTable(prefix + "PARAMFTYPE");

                        foreach (XmlNode n in parameters)
                        {
                            string code = AddParameter(n, parameter);

                            XmlNodeList formtypes = n.SelectNodes("validformtypes/formtype");

                            // MaxNum starts at the next free LineId for this parameter and stays 0
                            // only if the query returns no row. It is incremented after each link
                            // added below.
                            int MaxNum = 0;
                            // ISNULL makes a parameter without links start at 1. For example,
                            // existing LineIds 1 and 2 give MaxNum 3.
                            DbDataReader s = QueryUtils.ExecuteQueries("SELECT ISNULL(MAX([LineId]),0) + 1 AS [MaxNum] FROM [@TALLANIX_PARAMFTYPE] WHERE [Code] = '" + SqlText(code) + "'", true);
                            try
                            {
                                if (s.Read())
                                {
                                    MaxNum = int.Parse(s["MaxNum"].ToString());
                                }
                            }
                            finally
                            {
                                if (s != null) ((IDisposable)(s)).Dispose();
                            }


                            foreach (XmlNode m in formtypes)
                            {
                                string formTypeId = m.Attributes["formtype"].Value;

                                // Maps the form type id from the template to the stored Code,
                                // which is what the link rows key on.
                                string sql = QueryUtils.FormatQuery("SELECT [Code] FROM [@TALLANIX_FORMTYPE] WHERE [U_FormType] = '" + SqlText(formTypeId) + "'");

                                // If no stored form type has this id, formTypeCode stays "", and
                                // the existence check and insert below run with an empty
                                // U_FormType.
                                string formTypeCode = "";
                                DbDataReader s1 = QueryUtils.ExecuteQueries(sql, true);
                                try
                                {
                                    if (s1.Read())
                                    {
                                        formTypeCode = s1["Code"].ToString();
                                    }
                                }
                                finally
                                {
                                    if (s1 != null) ((IDisposable)(s1)).Dispose();
                                }

                                sql = "SELECT [Code] FROM [@TALLANIX_PARAMFTYPE] WHERE [Code] = '" + SqlText(code) +
                                            "' AND [U_FormType] ='" + SqlText(formTypeCode) + "'";

                                sql = QueryUtils.FormatQuery(sql);


                                using (DbDataReader s2 = QueryUtils.ExecuteQueries(sql, true))
                                {
                                    // New links take consecutive LineIds. Continuing the example,
                                    // two missing form types get 3 and then 4, and already linked
                                    // form types use none.
                                    if (!s2.HasRows)
                                    {
                                        paramFT.addDataDML("Code", "'" + SqlText(code) + "'");
                                        paramFT.addDataDML("LineId", MaxNum.ToString());
                                        paramFT.addDataDML("U_FormType", "'" + SqlText(formTypeCode) + "'");
                                        paramFT.addChildRowDML("TALLANIX_PARAM");
                                        // MaxNum only advances when a row was added, so skipped
                                        // form types leave no gaps in the LineIds.
                                        MaxNum = MaxNum + 1;
                                    }
                                }
                            }
                        }


                    }
                }

                // Every file in the text folder except dirinfo.txt is imported in the default
                // language. Unlike the template loops, failures here are not caught per file.
                foreach (string f in Directory.GetFiles(Globals.StartFolder + "text"))
                {
                    if (Path.GetFileName(f) != "dirinfo.txt")
                    {
                        Globals.ImportText(f, LayoutHelper.Settings.DefaultLangCode, false, "");
                    }
                }

                // formtypesString is only non-empty if at least one form type was read in the
                // first pass. Without that guard, the NOT IN list would be empty.
                if (formtypesString != "")
                {
                    // Drops the leading comma, so ",'A','B'" becomes "'A','B'". Because the result
                    // is written back to the static field, a later call that finds no new codes
                    // keeps the already trimmed list.
                    formtypesString = formtypesString.Substring(1, formtypesString.Length - 1);

                    // Finds stored form types with a "T0" code prefix that no template listed
                    // during this run.
                    string sql = "SELECT [Code],[U_FormType] FROM [@TALLANIX_FORMTYPE] WHERE LEFT([Code],2) = 'T0' AND [Code] Not IN ("
                    + formtypesString + ")";

                    DbDataReader s = QueryUtils.ExecuteQueries(sql, true);
                    try
                    {
                        while (s.Read())
                        {
                            string code = s["Code"].ToString();
                            // Each stale code is recorded once, with its U_FormType id as the
                            // value.
                            if (!illegalFormtypesList.Contains(code))
                            {
                                illegalFormtypesList.Add(code, s["U_FormType"].ToString());
                            }
                        }
                    }
                    finally
                    {
                        if (s != null) ((IDisposable)(s)).Dispose();
                    }

                }

                // The same check runs for parameters, using the codes that AddParameter gathered
                // in both passes.
                if (parameterString != "")
                {
                    parameterString = parameterString.Substring(1, parameterString.Length - 1);

                    // Stored "T0" parameters missing from the templates are collected with their
                    // U_Key into illegalParameterList.
                    string sql = "SELECT [Code],[U_Key] FROM [@TALLANIX_PARAM] WHERE LEFT([Code],2) = 'T0' AND [Code] Not IN ("
                         + parameterString + ")";

                    DbDataReader s = QueryUtils.ExecuteQueries(sql, true);
                    try
                    {
                        while (s.Read())
                        {
                            string code = s["Code"].ToString();
                            if (!illegalParameterList.Contains(code))
                            {
                                illegalParameterList.Add(code, s["U_Key"].ToString());
                            }
                        }
                    }
                    finally
                    {
                        if (s != null) ((IDisposable)(s)).Dispose();
                    }


                }

            }
            catch (Exception ex)
            {

                // Only the message is logged. The caller gets no signal that the fill stopped
                // early.
                Debug.WriteMessage("zenterel Designer : Error in Fill Values : " + ex.Message, Debug.DebugLevel.DEBUG);
            }

        }

        /// <summary>
        /// The node must carry code, u_key, u_ptype, u_itemid, u_matrixid and u_visorder. A missing
        /// one throws on .Value and ends the caller's loop. Returns the parameter code so that
        /// callers can key link rows on it.
        /// </summary>
        static string AddParameter(XmlNode n, UserTable ut)
        {
            string id = n.Attributes["code"].Value;

            // parameterList de-duplicates codes across both passes, so parameterString gets each
            // code only once, even when a parameter appears both nested and at the top level.
            if (!parameterList.Contains(id))
            {
                parameterList.Add(id, "");
                parameterString = parameterString + ",'" + SqlText(id) + "'";
            }
            
            string id2 = n.Attributes["u_key"].Value;
            SAPbouiCOM.Application app = B1Connector.GetB1Connector().Application;
            ((IApplication)app).SetStatusBarMessage("zenterel Designer : Parameter " + id2, BoMessageTime.bmt_Medium, false);

            // Only the Code is checked. A parameter that already exists keeps its stored U_Key and
            // U_VisOrder, while its type, item id and matrix id are refreshed from the template.
            using (DbDataReader s2 = QueryUtils.ExecuteQueries("SELECT [Code] FROM [@TALLANIX_PARAM] WHERE [Code] = '" + SqlText(id) + "'", true))
            {
                // The attributes are read before the branch, so a missing one throws even for
                // parameters that already exist.
                string ptype = n.Attributes["u_ptype"].Value;
                string itemID = n.Attributes["u_itemid"].Value;
                string matrixID = n.Attributes["u_matrixid"].Value;
                string visorder = n.Attributes["u_visorder"].Value;

                
                if (!s2.HasRows)
                {
                    ut.addDataDML("Code", "'" + SqlText(id) + "'");
                    ut.addDataDML("U_Key", "'" + SqlText(id2) + "'");
                    ut.addDataDML("U_PType", "'" + SqlText(ptype) + "'");
                    ut.addDataDML("U_ItemId", "'" + SqlText(itemID) + "'");
                    ut.addDataDML("U_MatrixId", "'" + SqlText(matrixID) + "'");
                    ut.addDataDML("U_VisOrder", "'" + SqlText(visorder) + "'");
                    ut.addRowDML();
                }
                else
                {
                    //update para, itemid, matrix
                    QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_PARAM] SET [U_PType] = '" + SqlText(ptype) +  "', [U_ItemId] = '" + SqlText(itemID)
                        + "' , [U_MatrixId] = '" + SqlText(matrixID) + "' WHERE [Code] = '"
                        + SqlText(id) + "'", true);
                }

            }

            // The code is returned whether the row was inserted, updated or left as is.
            return id;
        }

        /// <summary>
        /// Returns "" when every probe query runs. Otherwise it returns a message naming the first
        /// query that failed and the database error, so callers can treat any non-empty result as a
        /// missing table or field.
        /// </summary>
        public static string CheckTablesAndFields()
        {
            // Each entry selects TOP 1 of the columns expected in one table. The query fails when
            // the table or any listed column is absent, whether or not the table holds data.
            ArrayList reader = new ArrayList();
            string testQuery = "";

            reader.Add("SELECT TOP 1 [U_ObjectId], [U_Replace], [U_With], [U_FormType], [U_Category] FROM [@TALLANIX_FORMTYPE]");
            reader.Add("SELECT TOP 1 [Code], [Name] FROM [@TALLANIX_CATEGORIES]");

            reader.Add("SELECT TOP 1 [Code], [Name],[U_Desc],[U_ParamVal], [U_ParamKey], [U_SetId], [U_Sys] FROM [@TALLANIX_PARAMHISTORY]");
            reader.Add("SELECT TOP 1 [U_Status], [U_UseDataId], [U_FormType], [U_LayTypId], [U_Details], [U_FromForm], [U_IsTemplate], [U_Category], [U_DataTimer],[U_FileId],[U_DataExpId], [U_UseDes], [U_OnlyData],[U_DesCmd], [U_PrwCmd], [U_DesPath], [U_PrwPath], [U_UseTxtData], [U_UseParData], [U_UseDefData], [U_FromDB], [U_B1Version], [U_PkgId], [U_ImpHist], [U_NoNull], [U_ConnType], [U_DirtyRead], [U_ConnCache], [U_SoftScale], [U_UsedTables], [U_OptimizeQ] FROM [@TALLANIX_LAYOUT]");
            reader.Add("SELECT TOP 1 [U_LdData],[U_LdData39], [U_LayoutId] FROM [@TALLANIX_LAYOUTBLOB]");
            reader.Add("SELECT TOP 1 [U_MenuId],[U_MenuDesc] FROM [@TALLANIX_LAYOUTMENU]");
            reader.Add("SELECT TOP 1 [U_MenuId],[U_Id],[U_MenuDesc] FROM [@TALLANIX_LAYOUTMENU_S]");
            reader.Add("SELECT TOP 1 [U_LdData00], [U_LdData39] FROM [@TALLANIX_PKGBLOB]");
            reader.Add("SELECT TOP 1 [U_PkgId], [U_PkgVers] FROM [@TALLANIX_PKGHEAD]");
            reader.Add("SELECT TOP 1 [U_LayoutId], [U_Version], [U_IsTemplate] FROM [@TALLANIX_PKGLAYOUT]");
            reader.Add("SELECT TOP 1 [U_Code], [U_NameId] FROM [@TALLANIX_PKGPRNDEF]");
            reader.Add("SELECT TOP 1 [U_ParamId], [U_ParDesc], [U_DesVal], [U_ParamMode], [U_History] FROM [@TALLANIX_LAYOUTPARAM]");
            reader.Add("SELECT TOP 1 [U_Printer], [U_PaperSrc], [U_Page], [U_UserId], [U_Copy], [U_FormType], [U_FreeText1],[U_BackLay], [U_Duplex] FROM [@TALLANIX_LAYOUTPRINT]");
            reader.Add("SELECT TOP 1 [U_QueryId], [U_LinkFld], [U_QueryId2], [U_LinkFld2], [U_MyFType],[U_MyFDesc] FROM [@TALLANIX_LAYOUTSRC]");
            reader.Add("SELECT TOP 1 [U_QueryGId] FROM [@TALLANIX_LAYOUTTYPE]");
            reader.Add("SELECT TOP 1 [U_UserId],[U_LayoutId] FROM [@TALLANIX_STARTLAYOUTS]");
            reader.Add("SELECT TOP 1 [U_UserId],[U_AlertId],[U_PrnMode],[U_ScanPath] FROM [@TALLANIX_BATCHPRINT]");
            reader.Add("SELECT TOP 1 [U_SQLConn],[U_Lang],[U_Version],[U_PrwWnd],[U_PrwSize],[U_LogQuery], [U_DefPrint], [U_SetFlagP], [U_SetFlagE], [U_SetFlagF],[U_SetFPDF], [U_SmtpSrv],[U_SmtpPort], [U_SmtpUser], [U_SmtpPass], [U_SmtpSSL],[U_SelGrdX],[U_SelGrdY],[U_SelStepX], [U_SelStepY], [U_BBTimer], [U_InUpdate], [U_SpcToNBSP], [U_EndPrint], [U_ShowStatus], [U_TextBR], [U_AutoDraft], [U_AutoMeta],[U_ExtPath],[U_PaneParam],[U_BNewL],[U_SoftScale],[U_AddSig], [U_SimpleJob] /*, U_FreeLike */ FROM [@TALLANIX_MAIN]");
            reader.Add("SELECT TOP 1 [U_Key],[U_PType],[U_ItemId], [U_MatrixId], [U_VisOrder], [U_ShowPrw] FROM [@TALLANIX_PARAM]");
            reader.Add("SELECT TOP 1 [U_FormType] FROM [@TALLANIX_PARAMFTYPE]");
            reader.Add("SELECT TOP 1 [U_FormType],[U_NameId],[U_MLName],[U_Status],[U_MatrixId], [U_PrnKey], [U_PrnN], [U_PrnE],[U_PrnF],[U_PrnWord],[U_PrnExcel],[U_PrnSave], [U_PrnWeb], [U_AttType], [U_ToAdr], [U_FaxNr],[U_AddCC], [U_AddBCC], [U_Subject], [U_EmailTxt],[U_LangCode],[U_MailMode],[U_HtmlBody], [U_MailPrio],[U_AttNoMail],[U_DefType] FROM [@TALLANIX_PRNDEF]");
            reader.Add("SELECT TOP 1 [U_LayoutId],[U_UserId], [U_CountSQL], [U_CountMSQL], [U_FreeText1],[U_EFileName],[U_JobOption]  FROM [@TALLANIX_PRNDEFORD]");
            reader.Add("SELECT TOP 1 [U_CardCode] FROM [@TALLANIX_PRNDEFCARD]");
            reader.Add("SELECT TOP 1 [U_Text],[U_PrnDefId] FROM [@TALLANIX_TEXT]");
            reader.Add("SELECT TOP 1 [U_UserId] FROM [@TALLANIX_LAYOUTPERMS]");
            reader.Add("SELECT TOP 1 [U_NameId],[U_Mode],[U_Active],[U_T_InExecution],[U_T_ExeStartD],[U_T_ExeEndD],[U_T_StartDate],[U_T_StartTime],[U_T_EndDate],[U_T_NrOfOccs],[U_T_EndAfter],[U_T_Interval],[U_T_Seconds],[U_T_Days],[U_T_Weeks],[U_T_Monday],[U_T_Tuesday],[U_T_Wednesday],[U_T_Thursday],[U_T_Friday],[U_T_Saturday],[U_T_Sunday],[U_T_Day],[U_T_Month],[U_T_YearlyM],[U_T_YearlyD],[U_T_User],[U_A_SendEmail],[U_M_ColAdrTo],[U_M_ColAdrFrom],[U_A_Export],[U_M_ColPath],[U_A_Print],[U_A_Preview],[U_M_ColAttGrp],[U_M_ColFreeT],[U_M_ColLayDef],[U_Query],[U_M_ColText],[U_M_ColSubject],[U_M_ColFileName],[U_M_ColDocType],[U_M_AdrFrom],[U_M_AdrTo],[U_M_Text],[U_M_Subject],[U_NrOfRuns] FROM [@TALLANIX_SUBSCR2]");
            reader.Add("SELECT TOP 1 [U_LayoutId],[U_ParamKey],[U_Column] FROM [@TALLANIX_SUBSCRPARAM2]");

            // The loop stops at the first failing query, so only one problem is reported per call
            // even if several tables are incomplete.
            foreach (string q in reader)
            {
                try
                {

                    // Only whether the query executes matters. The reader is closed at once
                    // without being read.
                    DbDataReader test = QueryUtils.ExecuteQueries(q, true);
                    try
                    { }
                    finally
                    {
                        if (test != null)
                            ((IDisposable)test).Dispose(); 
                    }

                }
                catch (System.Exception exTest)
                {
                    testQuery = "CheckTablesAndFields in sql: " + q +
                                " returned : " + exTest.Message;
                    Debug.WLine(testQuery);
                    break;
                }
            }

            return testQuery;
        }

        /// <summary>
        /// Stores the running add-on version in U_Version of every MAIN row, since the update has
        /// no WHERE clause. A failed update is ignored, and the success line is logged either way.
        /// </summary>
        public static void WriteVersion()
        {
            try
            {
                QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_MAIN] SET [U_Version] = '" + Globals.LDVersion + "'", true);
            }
            catch (System.Exception ex)
            { }
            Debug.WLine("zenterel Designer : Table/UDO Installation Ok");
        }

        /// <summary>
        /// Counts the registered objects whose code starts with TALLANIX_ and checks that five
        /// child tables are registered. Each child-table query that throws counts as not
        /// registered, while a failure of the count query propagates to the caller.
        /// </summary>
        public static bool AllUDOInstalled()
        {
            int numUDO = 0;
            // The count must reach Globals.neededUDOs. For example, if 5 are needed and 6 exist,
            // this part of the check passes.
            using (DbDataReader s1 = QueryUtils.ExecuteQueries("SELECT CAST(ISNULL(COUNT([Code]),0) AS INT) AS [Cnt] FROM [OUDO] WHERE [Code] LIKE 'TALLANIX_%'", true))
            {
                if (s1.Read())
                {
                    numUDO = int.Parse(s1["Cnt"].ToString());
                }
            }


            bool q_1Ok = false;
            try
            { 
                // UDO1 lists the child tables registered for each object. HasRows only shows that
                // some object owns the table.
                using (DbDataReader q1 = QueryUtils.ExecuteQueries("SELECT [Code] FROM [UDO1] WHERE [TableName] = 'TALLANIX_LAYOUTPERMS'", true))
                {
                    q_1Ok = q1.HasRows;
                }
            }
            catch (System.Exception)
            { }

            bool q_2Ok = false;
            try
            {
                using (DbDataReader q2 = QueryUtils.ExecuteQueries("SELECT [Code] FROM [UDO1] WHERE [TableName] = 'TALLANIX_STARTLAYOUTS'", true))
                {
                    q_2Ok = q2.HasRows;
                }
            }
            catch (System.Exception)
            { }

            bool q_3Ok = false;
            try
            {
                using (DbDataReader q3 = QueryUtils.ExecuteQueries("SELECT [Code] FROM [UDO1] WHERE [TableName] = 'TALLANIX_BATCHPRINT'", true))
                {
                    q_3Ok = q3.HasRows;
                }
            }
            catch (System.Exception)
            { }

            bool q_4Ok = false;
            try 
            {
                // Requires the menu tables to be registered under the TALLANIX_LAYOUT object, not
                // just to exist.
                using (DbDataReader q4 = QueryUtils.ExecuteQueries("SELECT [Code] FROM [UDO1] WHERE [TableName] = 'TALLANIX_LAYOUTMENU' AND [Code] = 'TALLANIX_LAYOUT'", true))
                {
                    q_4Ok = q4.HasRows;
                }
            }
            catch (System.Exception)
            { }

            bool q_5Ok = false;
            try
            {
                // Like the menu table check above, this one requires the table to belong to the
                // TALLANIX_LAYOUT object specifically.
                using (DbDataReader q5 = QueryUtils.ExecuteQueries("SELECT [Code] FROM [UDO1] WHERE [TableName] = 'TALLANIX_LAYOUTMENU_S' AND [Code] = 'TALLANIX_LAYOUT'", true))
                {
                    q_5Ok = q5.HasRows;
                }
            }
            catch (System.Exception)
            { }




            // numUDO only needs to reach Globals.neededUDOs, so extra TALLANIX_ objects do not fail
            // the check.
            bool AllUDOs = ((numUDO >= Globals.neededUDOs) && q_1Ok && q_2Ok && q_3Ok && q_4Ok && q_5Ok);
            // Only a complete installation records the current version. A partial one reports an
            // error in the status bar instead.
            if (AllUDOs)
            {
                WriteVersion();
            }
            else
            {
                StatusBar.WriteError(@"zenterel designer : UDO installation incomplete");
            }

            return AllUDOs;
        }

        /// <summary>
        /// UDO3 holds the columns registered for an object. Returns true if the field alias appears
        /// at least once for that object code, and false for zero matches or when no row is read.
        /// </summary>
        public static bool CheckUDOField(string fieldName,string UDOName){
                        string sql =
                "SELECT CAST(ISNULL(COUNT([ColAlias]),0) AS INT) AS [Cnt] FROM [UDO3] " +
                "WHERE [ColAlias] = '"+SqlText(fieldName)+"' AND [Code] ='"+SqlText(UDOName)+"'";

            int fieldFound = 0;
            using (DbDataReader s1 = QueryUtils.ExecuteQueries(sql, true))
            {
                if (s1.Read())
                {
                    fieldFound = int.Parse(s1["Cnt"].ToString());
                }
            }

            Debug.WLine("zenterel Designer : CheckUDOField. The Field "+fieldName+" was found "+ fieldFound + " times");

            return (fieldFound > 0);
        }



        /// <summary>
        /// Sets Globals.versionChanged from the stored version. If the table cannot be read or has
        /// no row, the flag keeps the default true set first.
        /// </summary>
        public static void CheckVersion()
        {
            try
            {
                Globals.versionChanged = true;

                using (DbDataReader r1 = QueryUtils.ExecuteQueries("SELECT [U_Version] FROM [@TALLANIX_MAIN]", true))
                {
                    if (r1.Read())
                    {
                        string oldVersion = r1["U_Version"].ToString();
                        // Only the first MAIN row is compared. The meaning of the result comes
                        // from Globals.VersionCompare.
                        Globals.versionChanged = Globals.VersionCompare(Globals.LDVersion, oldVersion);
                    }
                }
            }
            catch (System.Exception ee)
            {

                // The error is logged and not rethrown, so callers proceed with versionChanged
                // still true.
                Debug.WLine("zenterel Designer : Error reading Version : " + ee.Message);
            }
        }

        /// <summary>
        /// Does nothing unless the current user is a superuser. Otherwise it adds an authorization
        /// node when neither OUPT nor the DI object has the id, and then optionally grants it to
        /// users.
        /// </summary>
        public static void CreateAcessRights(string permissionName, string permissionID, string formType, string fatherUID, bool enableByDefault)
        {

            SAPbobsCOM.UserPermissionTree oPer;
            try
            {

                if (Globals.IsSuperUser)
                {

                    oPer = (SAPbobsCOM.UserPermissionTree)B1Connector.GetB1Connector().Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserPermissionTree);

                    bool found = false;


                     // OUPT is checked first and GetByKey second, so an existing entry is detected
                     // by either source before any Add is tried.
                     using (DbDataReader s = QueryUtils.ExecuteQueries("SELECT [AbsId] FROM [OUPT] WHERE [AbsId] = '" + SqlText(permissionID) + "'", true))
                     { 
                            if (s.HasRows)
                            {
                                   found = true;
                            }
                     }

                    // When the GetByKey call finds the entry, the object now holds it, and its
                    // fields are not changed here.
                    if ((!found) && !oPer.GetByKey(permissionID))
                    {



                        string msg = "zenterel designer : Create Authorization " + permissionID;
                        Debug.WriteMessage(msg, Debug.DebugLevel.INFO);

                        oPer.Name = permissionName;
                        oPer.PermissionID = permissionID;
                        oPer.UserPermissionForms.FormType = formType;
                        // New entries offer only full or no access.
                        oPer.Options = SAPbobsCOM.BoUPTOptions.bou_FullNone;
                        // An empty fatherUID creates a top-level entry. Any other value places it
                        // under that parent id.
                        if (fatherUID != "")
                        {
                            oPer.ParentID = fatherUID;
                        }

                        // Add returns 0 on success. Any other code is shown with the company's
                        // last error description and then logged, and the method continues.
                        int tmp = int.Parse(oPer.Add().ToString());
                        if (tmp != 0)
                        {
                            msg = "zenterel designer : Error creating Authorization : " + Environment.NewLine + B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                            Debug.WriteMessage(msg, Debug.DebugLevel.INFO);
                            MessageBox.Show(msg, "Ok");
                        }
                    }

                    // CreateUserPermissions runs for both new and existing entries when
                    // enableByDefault is set, so existing entries are granted again as well.
                    if (enableByDefault)
                    {
                        CreateUserPermissions(permissionID);
                    }

                    // Releases the COM object right away and forces a collection, so the DI object
                    // does not stay alive until a later garbage collection.
                    if ((object)oPer != null)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(oPer)) System.Runtime.InteropServices.Marshal.ReleaseComObject(oPer);
                        oPer = null;
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception, including its stack trace, goes to the debug log, while the
                // status bar shows only the message. Nothing is rethrown, so the caller continues.
                string errMSg = "zenterel designer error creating permission " + permissionName + "\n" + ex;
                StatusBar.WriteError("zenterel designer: Error in Permission Creation: " + ex.Message);
                Debug.WriteMessage(errMSg, Debug.DebugLevel.DEBUG);
            }
        }
    }
}
