/*
 * Prepares the add-on's working environment in an SAP Business One company and reports whether it
 * is ready. AllInPlace builds the category list and creates the per-user report and template
 * folders. It seeds those folders from the install folder when they are empty and adds a unique
 * FormType key on the form-type table when none is registered. It then runs the version,
 * table-field and UDO checks in that order, stopping at the first failure with -1. InstallQueries
 * adds query files to a named query category, and InitMainTable writes the single default settings
 * row when the main table is empty; SQL text is built by string concatenation, with EscapeSql
 * doubling quotes in names.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;
using SAPbobsCOM;
using SAPbouiCOM;
using rensaFen.Install;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;
using System.Linq;

namespace rensaFen.Install
{
	public partial class MainClass
	{
        /// <summary>
        /// Each entry is a three-letter code, a dot and a display name, such as "ITM.Item";
        /// AllInPlace replaces the list with a fresh one on every call.
        /// </summary>
        private static System.Collections.ArrayList validCategories;
        public static System.Collections.Hashtable PersistLayoutInfosOnReinstall;
        static void log(string s)
		{
            SwissAddonFramework.Messaging.Debug.WLine("zenterel Designer : " + s);
		}

        /// <summary>
        /// Doubles every single quote so a name can sit inside a quoted SQL literal, so O'Brien
        /// becomes O''Brien. Null stays null, which concatenates into the query as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns 0 when every check passes, and -1 when the version changed, the table and field
        /// check returned text, or a UDO is missing. Folder and template failures only show a
        /// message or are swallowed and do not change the result.
        /// </summary>
        public static int AllInPlace() 
        {
            validCategories = new System.Collections.ArrayList();
            validCategories.Add("GEN.General");
            validCategories.Add("FIN.Financial");
            validCategories.Add("OPR.Opportunity");
            validCategories.Add("DOC.Document");
            validCategories.Add("SAR.Sales Reports");
            validCategories.Add("PUR.Purchase Reports");
            validCategories.Add("BAN.Banking");
            validCategories.Add("BUP.BusinessPartner");
            validCategories.Add("ITM.Item");
            validCategories.Add("STO.Stock");
            validCategories.Add("PRD.Production");
            validCategories.Add("MRP.MRP");
            validCategories.Add("SRV.Service");
            validCategories.Add("EMP.Employee");
            validCategories.Add("USR.User");
            validCategories.Add("CSM.zenterel time");

            try
            {
                // This install-folder path stays in effect if anything below throws before
                // TemplatesPath is reassigned to the user's extension folder.
                Globals.TemplatesPath = Globals.InstallFolder + @"designer\templates\";
                Globals.IsExtensionFolderDefined();

                string userReportPath = Globals.ExtensionsPath;
                string dbSubPath = "";
                // When U_ExtPath is "Y", the company database name is added as a subfolder, so
                // each database gets its own external report folder. Example: company DB1 gives
                // tallanix\<ExternalReportFolderName>\DB1\.
                if (LayoutHelper.LD.QueryData("SELECT [U_ExtPath] FROM [@TALLANIX_MAIN]", true) == "Y")
                {
                    dbSubPath = @"\" + Globals.CompanyDBName;
                }

                // Example: extensions path C:\Ext\, folder name Reports and the per-database
                // setting on for DB1 give C:\Ext\tallanix\Reports\DB1\. Without a trailing
                // backslash on the extensions path, "tallanix" would be glued onto its last
                // segment.
                Globals.ExternalReportPath = userReportPath + @"tallanix\" + Globals.ExternalReportFolderName + dbSubPath + @"\";
                // CreateDirectory also creates missing parent folders and does nothing when the
                // folder exists, so repeated starts do not fail here.
                Directory.CreateDirectory(Globals.ExternalReportPath);

                Globals.TemplatesPath = userReportPath + @"tallanix\" + Globals.TemplatesFolderName + @"\";
                Directory.CreateDirectory(Globals.TemplatesPath);
                // Each feature keeps a templates folder for the shipped copies and a used folder
                // for the active file; the copy blocks below fill both.
                Directory.CreateDirectory(Globals.TemplatesPath + @"snippets\" + @"templates");
                Directory.CreateDirectory(Globals.TemplatesPath + @"snippets\" + @"usedsnippet");
                Directory.CreateDirectory(Globals.TemplatesPath + @"stylesheets\" + @"templates");
                Directory.CreateDirectory(Globals.TemplatesPath + @"stylesheets\" + @"usedstylesheet");
                Directory.CreateDirectory(Globals.TemplatesPath + @"ExternalReport");
                Directory.CreateDirectory(Globals.TemplatesPath + @"layouttemplates\" + @"templates");
                Directory.CreateDirectory(Globals.TemplatesPath + @"layouttemplates\" + @"usedtemplate");
            }
            catch (Exception ex)
            {
                SwissAddonFramework.UI.Dialogs.MessageBox.Show("zenterel designer : Error Templatefolder : " + ex.Message, "Ok");
            }

            // Windows paths ignore case by default, so this is the ExternalReport folder created
            // above.
            string TemplateTargetPath = Globals.TemplatesPath + @"externalreport\";
            //copy the templates from the installation folder
            try
            {
                // Seeding runs only when the target holds fewer than two files, and then every
                // shipped file is copied with overwrite. A single user file therefore still
                // triggers a full copy.
                if (Directory.GetFiles(TemplateTargetPath, "*.*").Length < 2)
                {
                    foreach (string s in Directory.GetFiles(Globals.InstallFolder + @"designer\templates\externalreport", "*.*"))
                    {
                        File.Copy(s, Globals.TemplatesPath + @"externalreport\" + Path.GetFileName(s), true);                        
                    }
                }
            }
            catch (Exception ex)
            {
            }

            TemplateTargetPath = Globals.TemplatesPath + @"snippets\usedsnippet\";
            try
            {
                // Seeding happens only when no .xml file is in use yet, so an existing active
                // snippet file is left alone.
                if (Directory.GetFiles(TemplateTargetPath, "*.xml").Length < 1)
                {
                    // The active default is copied first without overwrite; if that copy throws,
                    // the catch also skips copying the remaining templates.
                    File.Copy(Globals.InstallFolder + @"designer\templates\snippets\templates\vbsnippets.xml", Globals.TemplatesPath + @"snippets\usedsnippet\vbsnippets.xml");
                    foreach (string s in Directory.GetFiles(Globals.InstallFolder + @"designer\templates\snippets\templates", "*.xml"))
                    {
                        File.Copy(s, Globals.TemplatesPath + @"snippets\templates\" + Path.GetFileName(s), true);                        
                    }
                }
            }
            catch (Exception ex)
            {
            }
            TemplateTargetPath = Globals.TemplatesPath + @"layouttemplates\usedtemplate\";
            try
            {
                if (Directory.GetFiles(TemplateTargetPath, "*.rst").Length < 1)
                {
                    // As with snippets, the default empty layout template becomes the active one
                    // and all shipped .rst files go to the templates folder.
                    File.Copy(Globals.InstallFolder + @"designer\templates\layouttemplates\templates\standardemptytemplate.rst", Globals.TemplatesPath + @"layouttemplates\usedtemplate\standardemptytemplate.rst");
                    foreach (string s in Directory.GetFiles(Globals.InstallFolder + @"designer\templates\layouttemplates\templates", "*.rst"))
                    {
                        File.Copy(s, Globals.TemplatesPath + @"layouttemplates\templates\" + Path.GetFileName(s), true);                        
                    }
                }
            }
            catch (Exception ex)
            {
            }
            TemplateTargetPath = Globals.TemplatesPath + @"stylesheets\usedstylesheet\";
            try
            {   
                if (Directory.GetFiles(TemplateTargetPath, "*.rss").Length < 1)
                {
                    File.Copy(Globals.InstallFolder + @"designer\templates\stylesheets\templates\standardstylesheet.rss", Globals.TemplatesPath + @"stylesheets\usedstylesheet\standardstylesheet.rss");
                    foreach (string s in Directory.GetFiles(Globals.InstallFolder + @"designer\templates\stylesheets\templates", "*.rss"))
                    {
                        File.Copy(s, Globals.TemplatesPath + @"stylesheets\templates\" + Path.GetFileName(s), true);                        
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // Both come from the shared connector; company is needed to create the DI API metadata
            // object below.
            SAPbobsCOM.Company company = SwissAddonFramework.B1Connector.GetB1Connector().Company;
            SAPbouiCOM.Application thisApplication = SwissAddonFramework.B1Connector.GetB1Connector().Application;

            // check for right formType UDK
            using (System.Data.Common.DbDataReader oRecordset = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [KeyId] FROM [OUKD] WHERE [TableName]='@TALLANIX_FORMTYPE' AND [KeyName]='OneFT'", true))
            {
                // The key is looked up by name in the user-key metadata, so it is created only
                // when that name is not yet registered.
                if (!oRecordset.HasRows)
                {
                    SAPbobsCOM.UserKeysMD formUDK = null;
                    try
                    {
                        formUDK = ((SAPbobsCOM.UserKeysMD)(company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserKeys)));
                        // The DI API takes the user table name without the @ prefix that the SQL
                        // table name carries.
                        formUDK.TableName = "TALLANIX_FORMTYPE";
                        formUDK.KeyName = "OneFT";
                        formUDK.Elements.ColumnAlias = "FormType";
                        // Unique makes the database reject two rows with the same FormType value.
                        formUDK.Unique = SAPbobsCOM.BoYesNoEnum.tYES;
                        formUDK.Add();
                        company.GetLastErrorDescription();
                        // if there is an error, you cannot change it right forward, because the keys would be destroyed
                    }
                    catch (Exception ex)
                    {
                    }
                    finally
                    {
                        if (formUDK != null)
                        {
                            // The COM object is released in finally, so the reference is freed
                            // whether Add succeeds or throws.
                            if (Marshal.IsComObject(formUDK)) Marshal.ReleaseComObject(formUDK);
                        }
                        formUDK = null;
                        GC.Collect();
                    }
                }
            }

            //check the version and do a automatic update if needed
            CheckVersion();
            // The version check runs before the table check, so after an update the caller gets -1
            // and the later checks are not run in this call.
            if (Globals.versionChanged)
            {
                return -1;
            }

            //check if all tables and fields are available
            string s1 = CheckTablesAndFields();
            // Any non-empty text from the check counts as a failure.
            if (s1 != "")
            {
                return -1;
            }

            //check if all Udos are there
            if (!AllUDOInstalled())
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Nothing is installed when no category has that exact name, because Read then returns
        /// false.
        /// </summary>
        private static void InstallQueries(string groupName, string queryPath, string preFix)
        {
            SAPbobsCOM.Company company = SwissAddonFramework.B1Connector.GetB1Connector().Company;

            int error = 0;
            using (System.Data.Common.DbDataReader oRecordset = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [CategoryId] FROM [OQCN] WHERE [CatName]='" + EscapeSql(groupName) + "'", true))
            {
                if (oRecordset.Read())
                {
                    // The id filters the existing-query lookup and is set on each new query.
                    int categID = int.Parse(oRecordset["CategoryId"].ToString());
                    // One query object is reused for every file; each Add inserts the properties
                    // set just before it.
                    SAPbobsCOM.UserQueries qr = ((SAPbobsCOM.UserQueries)(company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserQueries)));

                    try
                    {
                        foreach (var file in Directory.GetFiles(queryPath))
                        {
                            SwissAddonFramework.Messaging.Debug.WLine(file);
                            string queryText = File.ReadAllText(file);
                            // Example: prefix LD_ and file Orders.sql give the query name
                            // LD_Orders.
                            string queryName = preFix + Path.GetFileNameWithoutExtension(file);

                            string query = LayoutHelper.QueryUtils.FormatQuery("SELECT [IntrnalKey] FROM [OUQR] WHERE [QCategory] = " + categID + " AND [QName]='" + EscapeSql(queryName) + "'");
                            using (System.Data.Common.DbDataReader subreader = LayoutHelper.QueryUtils.ExecuteQueries(query, true))
                            {
                                // A query whose name already exists in this category is left
                                // unchanged, so rerunning neither duplicates nor updates it.
                                if (!subreader.HasRows)
                                {
                                    qr.Query = queryText;
                                    qr.QueryCategory = categID;
                                    qr.QueryDescription = queryName;
                                    error = qr.Add();
                                    // A failed Add is logged and the loop goes on with the next
                                    // file, whereas an exception stops all remaining files.
                                    if (error != 0)
                                    {
                                        log("Error installing Queries. " + error + " : " + company.GetLastErrorDescription());
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log("Exception installing Queries : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when the main table has no rows, so an existing settings row is never
        /// overwritten.
        /// </summary>
        public static void InitMainTable()
        {
            using (System.Data.Common.DbDataReader oRecordset = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [Code] FROM [@TALLANIX_MAIN]", true))
            {
                if (!oRecordset.HasRows)
                {
                    rensaFen.DI.UserTable TALLANIX_MAIN;
                    TALLANIX_MAIN = new rensaFen.DI.UserTable("TALLANIX_MAIN");
                    // Values are passed as ready SQL literals, quotes included.
                    TALLANIX_MAIN.addDataDML("Code", "'00000001'");
                    TALLANIX_MAIN.addDataDML("Name", "'00000001'");
                    TALLANIX_MAIN.addDataDML("U_PrwSize", "'N'");
                    TALLANIX_MAIN.addDataDML("U_PrwWnd", "'1'");

                    string dft_lang = ((int)(SwissAddonFramework.B1Connector.GetB1Connector().Application.Language)).ToString();
                    // The list is semicolon-separated, and prefixing a semicolon lets the first
                    // entry match. Example: list 3;8; and language 8 give ;3;8;, which contains
                    // ;8;. The last entry matches only if the list ends with a semicolon.
                    if (!(";" + Globals.SupportedLangs).Contains(";" + dft_lang + ";"))
                    {
                        // Any language not found in the list falls back to 3.
                        dft_lang = "3";
                    }
                    TALLANIX_MAIN.addDataDML("U_Lang", "'" + dft_lang + "'");

                    TALLANIX_MAIN.addDataDML("U_Version", "'" + Globals.LDVersion + "'");
                    string country = LayoutHelper.LD.QueryData("SELECT [Country] FROM [OADM]", true);
                    // Uses the same delimiter trick on the company country code from OADM; soft
                    // scaling is stored and applied only for the listed countries.
                    if(";US;CA;MX;CR;CO;CL;VE;PH;".Contains(";" + country + ";")){
                        TALLANIX_MAIN.addDataDML("U_SoftScale", "'Y'");
                        Globals.SetSoftScale();
                    }

                    // Called once, after every column value has been added.
                    TALLANIX_MAIN.addRowDML();
                    TALLANIX_MAIN = null;
                }
            }
        } 
    }
}
