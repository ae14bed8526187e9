/*
 * Loads the data definitions from XML files under the start folder and registers each one as a SQL
 * data source with the semantic manager. The constructor first reads the named root queries. It
 * then reads the root query groups, which take their query strings from those root queries. Next
 * it reads each datadef container that matches the current database type, resolving query names
 * against the container's own queries before the root ones. Results are kept in static hashtables
 * that every construction rebuilds. Finally it reads replace/with pairs per form type, turns each
 * container into an XMLFileSqlDataSource, and copies the DOC document sources into the STO and PRD
 * categories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using TALLANIX.SemanticLayer;
using System.Collections;
using TALLANIX.SemanticLayer.Sql;
using SwissAddonFramework.Messaging;
using LayoutHelper;
using SwissAddonFramework;

namespace rensaFen {
    public class TemplateData {

        /// <summary>
        /// Dictionary with key "id" of root query and value "queryString"
        /// </summary>
        public static Hashtable rootQueries ;

        /// <summary>
        /// Root query groups keyed by the group's id attribute. Each value is an ArrayList of
        /// SqlSourceParam in file order, built by FillRootQueryDefs and appended whole to any
        /// container querydef whose ref names that id.
        /// </summary>
        public static Hashtable rootQueryDefs;

        /// <summary>
        /// Dictionary with key "id" and value "queryString"
        /// </summary>
        public static Hashtable queries ;

        /// <summary>
        /// Dictionary with key "category.templatename" and the value TemplateDataContainer instance
        /// </summary>
        public static Hashtable templateDataContainers;

        /// <summary>
        /// Keyed by the U_FormType column, each value holding the replace/with pair from the first
        /// row read for that key.
        /// </summary>
        public static Hashtable replaceWithContainers;

        /// <summary>
        /// Errors are handled at three levels. A failure inside one datadef file shows a message
        /// box and moves on to the next file. A failure reading form types only writes a status bar
        /// warning. Anything else ends the loading part. The data source registration block after
        /// the outer catch runs in every case.
        /// </summary>
        public TemplateData() {
            string verstr = "";
            string category = "";
            try {
                // FillRootQueries must run before FillRootQueryDefs, because the query groups copy
                // their query strings out of rootQueries while they are read.
                FillRootQueries();
                FillRootQueryDefs();

                templateDataContainers = new Hashtable();

                // Every file in the folder except dirinfo.txt is parsed as XML, and one file may
                // hold several containers.
                foreach (string fullFilePath in Directory.GetFiles(Globals.StartFolder + "queries\\datadefs")) {
                    // Reset per file so that an error message reports the key reached within the
                    // file that failed.
                    verstr = "";
                    category = "";
                    try {
                        if (Path.GetFileName(fullFilePath) != "dirinfo.txt") {
                            XmlDocument definitionsDoc = new XmlDocument();
                            definitionsDoc.Load(fullFilePath);


                            foreach (XmlNode datadefNode in definitionsDoc.SelectNodes("datadef/containers/container")) {

                                // Local queries are rebuilt per container, so a querydef only sees
                                // ids from its own container or from rootQueries.
                                queries = new Hashtable();
                                // Without a dbtype value the container counts as MSSQL only. With
                                // one, each flag is set by substring, so "mssql,hana" enables both
                                // and "hana" alone turns MSSQL off.
                                bool hana = false;
                                bool mssql = true;

                                string s = "";
                                try {
                                    // When the attribute is absent, the indexer returns null and
                                    // reading Value throws. The empty catch then leaves s empty,
                                    // which keeps the defaults.
                                    s = datadefNode.Attributes["dbtype"].Value;
                                } catch (Exception) { }

                                if (!string.IsNullOrEmpty(s)) {
                                    hana = s.Contains("hana");
                                    mssql = s.Contains("mssql");
                                }


                                if ((mssql == true && Global.DbType == Global.DATABASE.MSSQL)
                                    ||
                                    (hana == true && Global.DbType == Global.DATABASE.HANA)
                                    ) {
                                    // The key attribute is required: without it the exception
                                    // skips the rest of this file. The category attribute is
                                    // optional.
                                    verstr = datadefNode.Attributes["key"].Value;
                                    try {
                                        category = datadefNode.Attributes["category"].Value;
                                    } catch (Exception) {
                                    }
                                    // The result becomes this container's key in
                                    // templateDataContainers, and the registration step below
                                    // splits it at '.' into category and template name.
                                    verstr = EnsureCompatibility1.GetPath(category, verstr);

                                    foreach (XmlNode qryNode in datadefNode.SelectNodes("queries/query")) {
                                        string queryStr = qryNode.InnerText;
                                        // A repeated id within one container makes Hashtable.Add
                                        // throw, which abandons this file from this container on.
                                        queries.Add(qryNode.Attributes["id"].Value, queryStr);
                                    }

                                    TemplateDataContainer tdc = new TemplateDataContainer();


                                    XmlNodeList nodelist = datadefNode.SelectNodes("querydefs/querydef");
                                    foreach (XmlNode querydefNode in nodelist) {
                                        string refid = "";
                                        if (querydefNode.Attributes["ref"] != null) {
                                            refid = querydefNode.Attributes["ref"].Value;
                                        }

                                        SqlSourceParam param = null;

                                        // Without a ref, the querydef is built inline. query1,
                                        // query2, linkfield1 and linkfield2 are required, while
                                        // myformtype and myformdesc default to empty.
                                        if (refid == "") {

                                            string queryname1 = querydefNode.Attributes["query1"].Value;
                                            string queryname2 = querydefNode.Attributes["query2"].Value;
                                            string linkfield1 = querydefNode.Attributes["linkfield1"].Value;
                                            string linkfield2 = querydefNode.Attributes["linkfield2"].Value;
                                            string myFormType = "";
                                            string myFormDesc = "";
                                            if (querydefNode.Attributes["myformtype"] != null) {
                                                myFormType = querydefNode.Attributes["myformtype"].Value;
                                            }
                                            if (querydefNode.Attributes["myformdesc"] != null) {
                                                myFormDesc = querydefNode.Attributes["myformdesc"].Value;
                                            }
                                            string queryval1 = "";
                                            // An empty name means no query on that side. Otherwise
                                            // the container's own query wins over a root query
                                            // with the same id. A name found in neither place
                                            // shows a message box and leaves the string empty, so
                                            // loading continues.
                                            if (queryname1 != "") {
                                                if (queries.Contains(queryname1)) {
                                                    queryval1 = (string)queries[queryname1];
                                                } else {
                                                    if (rootQueries.Contains(queryname1)) {
                                                        queryval1 = (string)rootQueries[queryname1];
                                                    } else {
                                                        B1Connector.GetB1Connector().Application.MessageBox("zenterel Designer : UseData " + verstr + ", Query " + queryname1 + " not found in Query - Lists!", 1, "OK", "", "");
                                                    }
                                                }
                                            }

                                            string queryval2 = "";
                                            // Same lookup order as for query1: container queries
                                            // first, then rootQueries, then a message box with an
                                            // empty string.
                                            if (queryname2 != "") {
                                                if (queries.Contains(queryname2)) {
                                                    queryval2 = (string)queries[queryname2];
                                                } else {
                                                    if (rootQueries.Contains(queryname2)) {
                                                        queryval2 = (string)rootQueries[queryname2];
                                                    } else {
                                                        B1Connector.GetB1Connector().Application.MessageBox("zenterel Designer : UseData " + verstr + " Query " + queryname2 + " not found in Query - Lists!", 1, "OK", "", "");
                                                    }
                                                }
                                            }

                                            // The resolved query strings travel with their names,
                                            // link fields and optional form type and description
                                            // in one SqlSourceParam.
                                            param = new SqlSourceParam(queryname1, queryval1, linkfield1, queryname2, queryval2, linkfield2, myFormType, myFormDesc);
                                            tdc.queryDefs.Add(param);
                                        }
                                        else {
                                            // An unknown ref throws, which drops the rest of this
                                            // file but keeps the containers already added from it.
                                            if (!rootQueryDefs.Contains(refid)) {
                                                throw new LayoutException("zenterel Designer : Referenced Querydef " + refid + " not found!");
                                            }

                                            ArrayList al = (ArrayList)rootQueryDefs[refid];
                                            // The group's entries are appended in their file order
                                            // after any querydefs this container already holds, so
                                            // inline and referenced querydefs can be mixed.
                                            foreach (SqlSourceParam sqlp in al) {
                                                tdc.queryDefs.Add(sqlp);
                                            }
                                        }
                                    }

                                    nodelist = datadefNode.SelectNodes("formtypes/formtype");
                                    foreach (XmlNode formNode in nodelist) {
                                        string formType = formNode.Attributes["id"].Value;
                                        // Each form type id is stored as both key and value, so
                                        // the table acts as a set, and a repeated id throws on
                                        // Add.
                                        tdc.formTypes.Add(formType, formType);
                                    }
                                    // A key already used by an earlier container or file makes Add
                                    // throw, which is reported as a load error for this file.
                                    templateDataContainers.Add(verstr, tdc);
                                }
                            }
                        }
                    }
                    catch (Exception e) {
                        // Only the first level of InnerException is added to the message.
                        string msg = "zenterel Designer : Error loading UseData from File " + Path.GetFileName(fullFilePath) + " in Key : " + verstr + "\n" + e.Message;
                        if (e.InnerException != null) {
                            msg += " Inner Message : " + e.InnerException.Message;
                        }
                        B1Connector.GetB1Connector().Application.MessageBox(msg, 1, "OK", "", "");
                        Debug.WriteMessage(msg, Debug.DebugLevel.ERROR);
                    }
                }

                try {
                    // This step runs after all datadef files, and a failure here does not stop
                    // loading; it only writes a warning and a debug entry.
                    using (System.Data.Common.DbDataReader rs = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [U_FormType],[U_Replace],[U_With] FROM [@TALLANIX_FORMTYPE]", true)) {
                        // The table is replaced only once the query has returned a reader.
                        replaceWithContainers = new Hashtable();
                        while (rs.Read()) {
                            string key = rs["U_FormType"].ToString();
                            // Only the first row per form type is kept, so later rows with the
                            // same U_FormType are ignored.
                            if (!replaceWithContainers.Contains(key)) {
                                ReplaceWithContainer rwc = new ReplaceWithContainer(rs["U_Replace"].ToString(), rs["U_With"].ToString());
                                replaceWithContainers.Add(key, rwc);
                            }
                        }
                    }
                }
                catch (Exception e) {
                    string msg = "zenterel Designer : Error in formtypes : " + e.Message;
                    if (e.InnerException != null) {
                        msg += " Inner Message : " + e.InnerException.Message;
                    }
                    StatusBar.WriteWarning(msg, StatusBar.MessageTime.Long);
                    Debug.WriteMessage(msg, Debug.DebugLevel.ERROR);
                }
            }
            catch (Exception e) {
                // Reached only by errors outside the per-file and form type handlers, such as a
                // missing datadefs folder.
                string msg = "zenterel Designer : Generic Error loading UseData " + e.Message;
                if (e.InnerException != null) {
                    msg += " Inner Message : " + e.InnerException.Message;
                }
                B1Connector.GetB1Connector().Application.MessageBox(msg, 1, "OK", "", "");
                Debug.WriteMessage(msg, Debug.DebugLevel.ERROR);
            }

            //fill DataSources
            {
                Categories cats = Globals.Categories;

                // Each container key must have the form category.templateName: temp[0] is the
                // category and temp[1] the name, and any text after a second dot is dropped.
                foreach (string catTemplatekey in TemplateData.templateDataContainers.Keys) {
                    //key = category.templateName
                    string[] temp = catTemplatekey.Split('.');
                    string tempcat = temp[0];
                    string tempname = temp[1];
                    TemplateData.TemplateDataContainer tempData = (TemplateData.TemplateDataContainer)TemplateData.templateDataContainers[catTemplatekey];
                    rensaFen.XMLFileSqlDataSource newSource = new XMLFileSqlDataSource();
                    newSource.Category = tempcat;
                    newSource.DataSourceName = tempname;
                    // The data source receives the container's querydef list itself, not a copy.
                    newSource.SourcesList = tempData.queryDefs;
                    // Every form type id listed in the container becomes a valid form type of the
                    // source, which GetValidParameters later uses to pick parameters.
                    foreach (string ft in tempData.formTypes.Keys) {
                        LDFormType newLDFormType = new LDFormType();
                        newLDFormType.Key = ft;
                        newSource.AddFormType(newLDFormType);
                    }
                    SemanticManager.GetManager().AddDataSource(newSource);
                }

                #region Create Categories for Document
                // When either DOC source exists, the STO mappings for both names are set. The
                // copies below are registered only for the names that actually exist under DOC.
                if (cats["DOC"]["all"].DataSourceExists("Document") || cats["DOC"]["all"].DataSourceExists("Document_88")) {

                    cats["STO"]["all"]["Document"].DataSourceName = "Document";
                    cats["STO"]["720"]["Document"].DataSourceName = "Document";
                    cats["STO"]["721"]["Document"].DataSourceName = "Document";
                    cats["STO"]["65213"]["Document"].DataSourceName = "Document";
                    cats["STO"]["65214"]["Document"].DataSourceName = "Document";

                    cats["STO"]["all"]["Document_88"].DataSourceName = "Document_88";
                    cats["STO"]["720"]["Document_88"].DataSourceName = "Document_88";
                    cats["STO"]["721"]["Document_88"].DataSourceName = "Document_88";
                    cats["STO"]["65213"]["Document_88"].DataSourceName = "Document_88";
                    cats["STO"]["65214"]["Document_88"].DataSourceName = "Document_88";

                    rensaFen.XMLFileSqlDataSource tempsqlDataSource = null;
                    if (cats["DOC"]["all"].DataSourceExists("Document")) {
                        //SOURCE of STO
                        tempsqlDataSource = new XMLFileSqlDataSource();
                        // The STO source takes the sources of the already registered DOC source
                        // with the same name, and SetSources stores that list without copying it.
                        tempsqlDataSource.SetSources(SemanticManager.GetManager().GetSqlDataSourceFromDataSrcId("DOC", "Document").GetSources());
                        tempsqlDataSource.Category = "STO";
                        tempsqlDataSource.DataSourceName = "Document";
                        SemanticManager.GetManager().AddDataSource(tempsqlDataSource);

                        //SOURCE of PRD     
                        cats["PRD"]["all"]["Document"].DataSourceName = "Document";
                        cats["PRD"]["65213"]["Document"].DataSourceName = "Document";
                        cats["PRD"]["65214"]["Document"].DataSourceName = "Document";

                        tempsqlDataSource = new XMLFileSqlDataSource();
                        tempsqlDataSource.SetSources(SemanticManager.GetManager().GetSqlDataSourceFromDataSrcId("DOC", "Document").GetSources());
                        tempsqlDataSource.Category = "PRD";
                        tempsqlDataSource.DataSourceName = "Document";
                        SemanticManager.GetManager().AddDataSource(tempsqlDataSource);
                    }

                    // The same STO and PRD registration, done for Document_88 only when that DOC
                    // source exists.
                    if (cats["DOC"]["all"].DataSourceExists("Document_88")) {
                        //SOURCE of STO
                        tempsqlDataSource = new XMLFileSqlDataSource();
                        tempsqlDataSource.SetSources(SemanticManager.GetManager().GetSqlDataSourceFromDataSrcId("DOC", "Document_88").GetSources());
                        tempsqlDataSource.Category = "STO";
                        tempsqlDataSource.DataSourceName = "Document_88";
                        SemanticManager.GetManager().AddDataSource(tempsqlDataSource);

                        //SOURCE of PRD     
                        cats["PRD"]["all"]["Document_88"].DataSourceName = "Document_88";
                        cats["PRD"]["65213"]["Document_88"].DataSourceName = "Document_88";
                        cats["PRD"]["65214"]["Document_88"].DataSourceName = "Document_88";

                        tempsqlDataSource = new XMLFileSqlDataSource();
                        tempsqlDataSource.SetSources(SemanticManager.GetManager().GetSqlDataSourceFromDataSrcId("DOC", "Document_88").GetSources());
                        tempsqlDataSource.Category = "PRD";
                        tempsqlDataSource.DataSourceName = "Document_88";
                        SemanticManager.GetManager().AddDataSource(tempsqlDataSource);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Reads the queries defined for root template queries that can be referenced via Key (e.g. Incoming)
        /// </summary>
        private void FillRootQueries() {
            // The catch wraps the whole folder loop, so a duplicate id or an unreadable file stops
            // reading all later queries and files. Entries read before that stay in rootQueries.
            try {
                rootQueries = new Hashtable();

                foreach (string fullFilePath in Directory.GetFiles(Globals.StartFolder + "queries\\rootqueries")) {
                    if (Path.GetFileName(fullFilePath) != "dirinfo.txt") {
                        XmlDocument definitionsDoc = new XmlDocument();
                        definitionsDoc.Load(fullFilePath);

                        foreach (XmlNode queryNode in definitionsDoc.SelectNodes("rootqueries/query")) {
                            // The query text is the node's inner text, stored under its id
                            // attribute.
                            string queryStr = queryNode.InnerText;
                            string keystr = queryNode.Attributes["id"].Value;
                            // Ids must be unique across all root query files, not just within one
                            // file.
                            if (!rootQueries.Contains(keystr)) {
                                rootQueries.Add(keystr, queryStr);
                            } else {
                                throw new LayoutException("zenterel Designer : Rootquery " + keystr + " already exists. Please check Package.");
                            }
                        }
                    }
                }
            } catch (Exception e) {
                string msg = "zenterel Designer : Error Reading the Root - Queries " + e.Message;
                Debug.WriteMessage(msg, Debug.DebugLevel.ERROR);
                B1Connector.GetB1Connector().Application.MessageBox(msg, 1, "OK", "", "");
            }
        }

        /// <summary>
        /// Format of rootquerydefs.xml should look like following :
        /// rootquerydefs
        ///     querygroup id="1"
        ///         querydef
        ///             query1 :    /one of the Rootqueries defined in class variable "rootQueries"
        ///             query2 :    
        ///             linkfield1 :
        ///             linkfield2 :
        /// 
        /// </summary>
        private void FillRootQueryDefs() {
            // As in FillRootQueries, one error ends the whole read and keeps the groups read so
            // far.
            try {
                rootQueryDefs = new Hashtable();

                foreach (string fullFilePath in Directory.GetFiles(Globals.StartFolder + "queries\\rootquerydefs")) {
                    if (Path.GetFileName(fullFilePath) != "dirinfo.txt") {
                        XmlDocument definitionsDoc = new XmlDocument();
                        definitionsDoc.Load(fullFilePath);

                        XmlNodeList nodelist = definitionsDoc.SelectNodes("rootquerydefs/querygroup");
                        foreach (XmlNode querygroupNode in nodelist) {
                            // Each querygroup becomes one rootQueryDefs entry, and a container
                            // querydef with a matching ref takes over all of its querydefs.
                            string keystr = querygroupNode.Attributes["id"].Value;

                            XmlNodeList querydeflist = querygroupNode.SelectNodes("querydef");
                            ArrayList pQueries = new ArrayList();
                            foreach (XmlNode querydefNode in querydeflist) {
                                string queryname1 = querydefNode.Attributes["query1"].Value;
                                string queryname2 = querydefNode.Attributes["query2"].Value;
                                string linkfield1 = querydefNode.Attributes["linkfield1"].Value;
                                string linkfield2 = querydefNode.Attributes["linkfield2"].Value;
                                string myFormType = "";
                                string myFormDesc = "";
                                if (querydefNode.Attributes["myformtype"] != null) {
                                    myFormType = querydefNode.Attributes["myformtype"].Value;
                                }
                                if (querydefNode.Attributes["myformdesc"] != null) {
                                    myFormDesc = querydefNode.Attributes["myformdesc"].Value;
                                }

                                // Names are looked up in rootQueries only. A Hashtable returns
                                // null for a missing key, so an unknown or empty name gives a null
                                // query string without any message; GetValidParameters later skips
                                // such strings.
                                SqlSourceParam param = new SqlSourceParam(queryname1, (string)rootQueries[queryname1], linkfield1, queryname2, (string)rootQueries[queryname2], linkfield2, myFormType, myFormDesc);
                                pQueries.Add(param);
                            }

                            // Group ids must be unique across all files in the folder.
                            if (!rootQueryDefs.Contains(keystr)) {
                                rootQueryDefs.Add(keystr, pQueries);
                            } else {
                                throw new LayoutException("zenterel Designer : RootqueryDef " + keystr + " already exists. Please check Package.");
                            }
                        }
                    }
                }
            } catch (Exception e) {
                string msg = "zenterel Designer : Error Reading the Root - Querydefs " + e.Message;
                Debug.WriteMessage(msg, Debug.DebugLevel.ERROR);
                B1Connector.GetB1Connector().Application.MessageBox(msg, 1, "OK", "", "");
            }
        }


        /// <summary>
        /// Container class that contains info about a File's formtypes and queries.
        /// </summary>
        private class TemplateDataContainer {
            /// <summary>
            /// formTypes holds form type ids as both key and value, and queryDefs keeps the
            /// querydefs in the order they were read.
            /// </summary>
            public Hashtable formTypes;
            public List<SqlSourceParam> queryDefs;

            public TemplateDataContainer() {
                queryDefs = new List<SqlSourceParam>();
                formTypes = new Hashtable();

            }

        }
    }

    /// <summary>
    /// Holds the U_Replace and U_With texts of one form type row, stored in
    /// TemplateData.replaceWithContainers under that row's U_FormType.
    /// </summary>
    public class ReplaceWithContainer {
        public string replace;
        public string with;

        public ReplaceWithContainer(string replace, string with) {
            this.replace = replace;
            this.with = with;
        }

    }
}
