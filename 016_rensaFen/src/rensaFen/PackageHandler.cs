/*
 * The reinstall decision comes first. A changed program version forces it. Otherwise each valid
 * package is checked against the highest version stored for its name and against a marker file
 * named from name and version, and either one missing triggers it. A reinstall deletes the folders
 * under StartFolder except ExtensionFolder, recreates them and relocates external-report files,
 * then copies every valid package and writes its marker. pkgName, pkgPrefix and pkgVersion are
 * overwritten for each package, so CheckFileName, IsPackageInDB and movePackage always refer to
 * the one parsed last. After an install, the database part is reinstalled when needed and LDInit
 * runs.
 */
using System;
using System.IO;
using SAPbobsCOM;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Data;
using rensaFen.Data;

using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using Messaging = SwissAddonFramework.Messaging;
using SAPbouiCOM;

namespace rensaFen
{
    /// <summary>
    /// Installs every "*ldpack.xml" package in Global.BaseDirectory that is valid for the current
    /// company database. All work runs in the constructor: files go under Globals.StartFolder, and
    /// each name and version is recorded in TALLANIX_INSTPACK.
    /// </summary>
    class PackageHandler
    {
        private XmlSchemaSet packageXsd;

        /// <summary>
        /// Becomes true once any valid package has gone through movePackage, even if that move
        /// reported an error.
        /// </summary>
        public bool PackageInstalled = false;
        private string pkgName = "";
        /// <summary>
        /// Gets a trailing "_" when not empty, e.g. "AB" becomes "AB_", and is put in front of the
        /// package name and the copied file names.
        /// </summary>
        private string pkgPrefix = "";
        private double pkgVersion;
        private bool backupData;

        public string CheckFileName
        {
            // Marker path; for name "AB_Pack" and version 1.25 it is StartFolder +
            // "AB_Pack_125.sld" (the dot is removed).
            get { return Globals.StartFolder + pkgName + "_" + pkgVersion.ToString(Globals.nfi).Replace(".", "") + ".sld"; }
        }

        public PackageHandler(bool fillValues, bool backupData)
        {
            this.backupData = backupData;
            DirectoryInfo myDir = new DirectoryInfo(Global.BaseDirectory);

            // With a changed version the scan is skipped and packagesInDB starts false, so
            // Globals.ReInstall runs later.
            bool packagesInDB = !Globals.versionChanged;
            bool packagesInDir = false;
            bool reinstall = Globals.versionChanged;

            if (!reinstall)
            {
                // The scan stops at the first valid package whose database record or marker file
                // is missing.
                foreach (FileInfo file in myDir.GetFiles("*ldpack.xml"))
                {
                    try
                    {
                        XmlReaderSettings settings = new XmlReaderSettings();
                        XmlReader reader = XmlReader.Create(file.OpenText(), settings);
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(reader);
                        if (IsValidPackageForThisDB(xmlDoc))
                        {
                            Debug.WriteMessage("zenterel designer : " + file.Name + " validated against DB...", Debug.DebugLevel.VERBOSE);
                            pkgVersion = double.Parse(xmlDoc.SelectSingleNode("/package/packagedef").Attributes["pkgversion"].Value, Globals.nfi);
                            pkgPrefix = xmlDoc.SelectSingleNode("/package/packagedef").Attributes["pkgprefix"].Value;
                            if (pkgPrefix != "") pkgPrefix += "_";
                            pkgName = pkgPrefix + xmlDoc.SelectSingleNode("/package/packagedef").Attributes["pkgname"].Value;

                            packagesInDB = IsPackageInDB();
                            packagesInDir = IsPackageInDirectory();

                            // packagesInDB keeps the result of the package that triggered the
                            // reinstall, which decides the database reinstall below.
                            if (!packagesInDB || !packagesInDir)
                            {
                                reinstall = true;
                                break;
                            }
                        }
                    }
                    catch (XmlException ex)
                    {
                        // Only XmlException is caught here; a malformed package shows a message
                        // and ends the constructor without installing anything.
                        B1Connector.GetB1Connector().Application.MessageBox("Error in Package : " + file.FullName + " : \n" + ex.Message, 1, "OK", "", "");
                        return;
                    }
                }
            }

            if (reinstall)
            {
                Debug.WriteMessage("zenterel designer : File Package Installer Reinstall started.", Debug.DebugLevel.VERBOSE);
                try
                {
                    // Every subfolder except one ending in "ExtensionFolder" is deleted with its
                    // contents; if an exception occurs, folders not yet deleted stay.
                    foreach (string dir in Directory.GetDirectories(Globals.StartFolder))
                    {
                        if (!dir.EndsWith("ExtensionFolder"))
                            Directory.Delete(dir, true);
                    }
                }
                catch (Exception)
                {
                    //keine Ordner zu löschen
                }

                Globals.CheckStartFolders();
                // External-report paths are relocated before any package files are copied back.
                CheckExternalReportPath();
                // Every valid package is installed, not only the one that triggered the reinstall;
                // an unreadable file is reported and skipped.
                foreach (FileInfo file in myDir.GetFiles("*ldpack.xml"))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    try
                    {
                        xmlDoc.Load(file.OpenText());
                    }
                    catch (Exception exR)
                    {
                        B1Connector.GetB1Connector().Application.MessageBox("zenterel designer : " + file.Name + "\n Error: " + exR.Message, 1, "OK", "", "");
                        continue;
                    }
                    if (IsValidPackageForThisDB(xmlDoc))
                    {
                        pkgVersion = double.Parse(xmlDoc.SelectSingleNode("/package/packagedef").Attributes["pkgversion"].Value, Globals.nfi);
                        pkgPrefix = xmlDoc.SelectSingleNode("/package/packagedef").Attributes["pkgprefix"].Value;
                        if (pkgPrefix != "") pkgPrefix += "_";
                        pkgName = pkgPrefix + xmlDoc.SelectSingleNode("/package/packagedef").Attributes["pkgname"].Value;
                        // The old marker is deleted first and only recreated at the end of a
                        // successful movePackage, so a failed move triggers another reinstall on
                        // the next start.
                        File.Delete(this.CheckFileName);
                        Debug.WriteMessage("zenterel designer : File Package Installer before moving :" + file.Name, Debug.DebugLevel.VERBOSE);
                        movePackage(xmlDoc);
                        DTOPackageInstalled dtoPInst = new DTOPackageInstalled();
                        // A record is added only when none exists with this name and version, so
                        // repeated reinstalls don't duplicate rows.
                        int cnt = dtoPInst.DAO.GetByWhereClause("WHERE U_PName = '" + pkgName.Replace("'", "''") + "' AND U_PVersion ='" + pkgVersion + "'").Count;
                        if (cnt < 1)
                        {
                            dtoPInst.PName = pkgName;
                            dtoPInst.PVersion = pkgVersion.ToString("0.######", Globals.nfi);
                            dtoPInst.Save();
                        }
                        PackageInstalled = true;
                    }
                }
                try
                {
                    if (PackageInstalled)
                    {
                        if (!packagesInDB)
                        {
                            // Runs when the program version changed or the last checked package
                            // had a newer version than the one stored in the database.
                            Globals.ReInstall(fillValues, true, true, backupData);
                        }
                        
                        Globals.LDInit();
                    }
                }
                catch (Exception ex)
                {
                    // The message points to TALLANIX_InstPack, the table whose stored versions
                    // IsPackageInDB compares against.
                    B1Connector.GetB1Connector().Application.MessageBox("Error installing LD Data into DB : " + ex.Message + "\\nPlease reset Package Version to 0 if a specific Package doesn't work anymore (Usertable TALLANIX_InstPack)", 1, "OK", "", "");
                }
            }
        }

        /// <summary>
        /// Moves external-report layouts (type T0000030) whose stored path lies in an
        /// "externalreport\&lt;FileId&gt;" folder to Globals.ExternalReportPath. For example,
        /// "D:\x\tallanix\externalreport\F1\FileToDesign\r.rpt" becomes ExternalReportPath +
        /// "F1\FileToDesign\r.rpt". Paths are compared without case.
        /// </summary>
        private void CheckExternalReportPath()
        {
            try
            {
                // The LIKE pattern is built from each row's own U_FileId, so only design paths
                // containing "tallanix\externalreport\<FileId>\FileToDesign" match.
                string query = "SELECT [Code], [U_DesPath], [U_FileId] FROM [@TALLANIX_LAYOUT] WHERE [U_LayTypId] = 'T0000030' AND [U_FileId] IS NOT NULL AND [U_DesPath] LIKE '%tallanix\\externalreport\\'/**/+ [U_FileId] /**/+ '\\FileToDesign%'";

                using (var reader = LayoutHelper.QueryUtils.ExecuteQueries(query, true))
                {
                    try
                    {
                        while (reader.Read())
                        {
                            var layoutCode = reader["Code"].ToString();
                            var desPath = reader["U_DesPath"].ToString();
                            var fileId = reader["U_FileId"].ToString();

                            var ExpectedDesPath = Globals.ExternalReportPath + fileId + "\\FileToDesign\\" + Path.GetFileName(desPath);
                            // A path already at its target is skipped, so a second run changes
                            // nothing.
                            if (desPath.ToLower() != ExpectedDesPath.ToLower())
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(ExpectedDesPath));
                                // If the old file is missing, nothing is copied but the stored
                                // path is still updated.
                                if (File.Exists(desPath))
                                {
                                    File.Copy(desPath, ExpectedDesPath, true);
                                }

                                // The reader is only used to run the UPDATE; its result is not
                                // read.
                                using (var subreader = B1Connector.GetB1Connector().ExecuteReader("UPDATE [@TALLANIX_LAYOUT] SET [U_DesPath] = '" + ExpectedDesPath.Replace("'", "''") + "' WHERE [Code] = '" + layoutCode.Replace("'", "''") + "'"))
                                {
                                }
                            }                                
                        }
                    }
                    catch (Exception) { }
                }

                // Same relocation for preview paths, into the FileToView folder.
                query = "SELECT [Code], [U_PrwPath], [U_FileId] FROM [@TALLANIX_LAYOUT] WHERE [U_LayTypId] = 'T0000030' AND [U_FileId] IS NOT NULL AND [U_PrwPath] LIKE '%tallanix\\externalreport\\' /**/+ [U_FileId] /**/+ '\\FileToView%'";
                using (var reader = LayoutHelper.QueryUtils.ExecuteQueries(query, true))
                {                    
                    try
                    {
                        while (reader.Read())
                        {
                            var layoutCode = reader["Code"].ToString();
                            var prwPath = reader["U_PrwPath"].ToString();
                            var fileId = reader["U_FileId"].ToString();

                            var ExpectedPrwPath = Globals.ExternalReportPath + fileId + "\\FileToView\\" + Path.GetFileName(prwPath);
                            if (prwPath.ToLower() != ExpectedPrwPath.ToLower())
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(ExpectedPrwPath));
                                if (File.Exists(prwPath))
                                {
                                    File.Copy(prwPath, ExpectedPrwPath, true);
                                }

                                using (var subreader = B1Connector.GetB1Connector().ExecuteReader("UPDATE [@TALLANIX_LAYOUT] SET [U_PrwPath] = '" + ExpectedPrwPath.Replace("'", "''") + "' WHERE [Code] = '" + layoutCode.Replace("'", "''") + "'"))
                                {
                                }
                            }                        
                        }
                    }
                    catch (Exception) { }
                }
            }
            catch(Exception ex)
            {
                // Errors outside the row loops are only logged and do not stop the install.
                Debug.WriteMessage("zenterel designer : error updating external report paths " + ex.Message, Debug.DebugLevel.ERROR);
            }
        }

        private bool IsPackageInDB()
        {
            // U_PVersion is text, so commas become dots before the cast; "1,5" and "1.5" both read
            // as 1.5, and a name with no rows gives 0.
            using (var reader = LayoutHelper.QueryUtils.ExecuteQueries("SELECT ISNULL(CAST(MAX(CAST(REPLACE([U_PVersion],',','.') AS DECIMAL(19,6))) AS DECIMAL(19,6)),0) AS [MaxVersion] FROM [@TALLANIX_INSTPACK] WHERE [U_PName] = '" + pkgName.Replace("'", "''") + "'", true))
            {
                if (reader.Read())
                {
                    decimal instPackVersion = reader.GetDecimal(0);
                    // Only a stored version below the package version counts as missing. For
                    // example, 1.2 stored against package 1.25 returns false, while 1.3 stored
                    // returns true.
                    if (instPackVersion < (decimal)pkgVersion)
                        return false;
                }
                return true;
            }
        }

        private bool IsPackageInDirectory()
        {
            if (!File.Exists(CheckFileName))
            {
                return false;
            }
            return true;
        }

        private bool IsValidPackageForThisDB(XmlDocument xmlDoc)
        {
            bool isValid = false;
            try
            {
                XmlNodeList validDatabases = xmlDoc.SelectNodes("/package/validdatabases/db");
                // A package without any validdatabases/db entry is valid for every company
                // database.
                if (validDatabases.Count < 1)
                    return true;
                string dbName;
                foreach (XmlNode dbNode in validDatabases)
                {
                    dbName = dbNode.Attributes["name"].Value;
                    // The match is an exact, case-sensitive comparison with CompanyDB.
                    if (dbName == B1Connector.GetB1Connector().Company.CompanyDB)
                        return true;
                }
            }
            catch (Exception)
            {
                // Any error while reading the list, such as a db node without a name attribute,
                // counts as valid.
                isValid = true;
            }
            return isValid;
        }

        private void FileDel(string path)
        {
            // Deletes only the files directly in the folder, not subfolders.
            string[] files = Directory.GetFiles(path);
            foreach (string file in files)
            {
                File.Delete(file);
            }
        }

        private void movePackage(XmlDocument xmlDoc) {
            try {
                // LawsSet is read once and used to filter every layout below.
                string currentDBLaws = "";
                string query = "SELECT [LawsSet] FROM [CINF]";
                using (var reader = LayoutHelper.QueryUtils.ExecuteQueries(query, true))
                {
                    if (reader.Read())
                    {
                        currentDBLaws = reader["LawsSet"].ToString();
                    }
                }                

                XmlNodeList layouts = xmlDoc.SelectNodes("package/layouts/layout");
                foreach (XmlNode designXmlNode in layouts) {
                    string layoutValidCountries = "";
                    try {
                        // A missing attribute throws and is caught, leaving "" so the layout
                        // applies to all countries.
                        layoutValidCountries = designXmlNode.Attributes["validcountries"].Value;
                    }
                    catch (Exception) { }

                    // A layout is skipped when validcountries is set and does not contain LawsSet,
                    // ignoring case. For example, "CH,DE" keeps a "DE" database and skips an "AT"
                    // one.
                    if (layoutValidCountries != "") {
                        if (!layoutValidCountries.ToLower().Contains(currentDBLaws.ToLower())) {
                            continue;
                        }
                    }

                    string packDirName = designXmlNode.Attributes["foldername"].Value;
                    string layoutName = packDirName;
                    bool isExternalReport = false;
                    try {
                        if (designXmlNode.Attributes["isexternalreport"].Value == "Y")
                            isExternalReport = true;
                    }
                    catch (Exception) { }
                    try {
                        string sourceFile = this.MakeLDPath(designXmlNode.SelectSingleNode("layoutdefpath").InnerXml);
                        // Target is templates\layouttemplates\<prefix><foldername>, holding
                        // def.xml and <foldername>.sld.
                        packDirName = Globals.StartFolder + @"templates\layouttemplates\" + pkgPrefix + packDirName;
                        if (!Directory.Exists(packDirName)) {
                            try {
                                Directory.CreateDirectory(packDirName);
                            }
                            catch (Exception) {
                            }
                        }
                        File.Copy(sourceFile, packDirName + "\\def.xml", true);

                        sourceFile = this.MakeLDPath(designXmlNode.SelectSingleNode("layoutdatapath").InnerXml);
                        File.Copy(sourceFile, packDirName + "\\" + layoutName + ".sld", true);
                    }
                    catch (NullReferenceException )
                    {
                    }

                    // For external reports, FileToDesign and FileToView are created and emptied,
                    // then filled from designfile and previewfile. A missing node leaves "" and
                    // File.Exists skips the copy.
                    if (isExternalReport)
                    {
                        string newdir = packDirName;
                        string filetodesigndir = newdir + "\\FileToDesign\\";
                        string filetoviewdir = newdir + "\\FileToView\\";
                        Directory.CreateDirectory(filetodesigndir);
                        Directory.CreateDirectory(filetoviewdir);

                        FileDel(filetodesigndir);
                        FileDel(filetoviewdir);

                        string design = "";
                        try
                        {
                            design = this.MakeLDPath(designXmlNode.SelectSingleNode("designfile").InnerXml);
                        }
                        catch (Exception) { }

                        string preview = "";
                        try
                        {
                            preview = this.MakeLDPath(designXmlNode.SelectSingleNode("previewfile").InnerXml);
                                
                        }
                        catch (Exception) { }

                        if (File.Exists(design))
                        {
                            File.Copy(design, filetodesigndir + Path.GetFileName(design), true);
                        }

                        if (File.Exists(preview))
                        {
                            File.Copy(preview, filetoviewdir + Path.GetFileName(preview), true);
                        }
                    }
                }

                
                // If the general node is missing, each block below ends in a caught
                // NullReferenceException and copies nothing.
                XmlNode generalXmlNode = xmlDoc.SelectSingleNode("package/general");

                string shortName = "";
                try {
                    // Each list goes to its own folder under StartFolder, named prefix + base name
                    // + ".xml" (or ".qld" for the query lists); a missing source file throws to
                    // the outer catch.
                    foreach (XmlNode pathNode in generalXmlNode.SelectNodes("formdefs/formdefpath")) {
                        var sourceFile = this.MakeLDPath(pathNode.SelectSingleNode("./text()").InnerText);
                        shortName = pkgPrefix + System.IO.Path.GetFileNameWithoutExtension(sourceFile) + ".xml";
                        File.Copy(sourceFile, Globals.StartFolder + @"templates\formparamdefs\" + shortName, true);
                    }
                }
                catch (NullReferenceException ) { }
                try {
                    foreach (XmlNode pathNode in generalXmlNode.SelectNodes("datadefs/datadefpath")) {
                        var sourceFile = this.MakeLDPath(pathNode.SelectSingleNode("./text()").InnerText);
                        shortName = pkgPrefix + System.IO.Path.GetFileNameWithoutExtension(sourceFile) + ".xml";
                        File.Copy(sourceFile, Globals.StartFolder + @"queries\datadefs\" + shortName, true);
                    }
                }
                catch (NullReferenceException ) { }
                try {
                    foreach (XmlNode pathNode in generalXmlNode.SelectNodes("rootqueries/rootquerypath")) {
                        var sourceFile = this.MakeLDPath(pathNode.SelectSingleNode("./text()").InnerText);
                        shortName = pkgPrefix + System.IO.Path.GetFileNameWithoutExtension(sourceFile) + ".xml";
                        File.Copy(sourceFile, Globals.StartFolder + @"queries\rootqueries\" + shortName, true);
                    }
                }
                catch (NullReferenceException ) { }
                try {
                    foreach (XmlNode pathNode in generalXmlNode.SelectNodes("rootquerydefs/rootquerydefpath")) {
                        var sourceFile = this.MakeLDPath(pathNode.SelectSingleNode("./text()").InnerText);
                        shortName = pkgPrefix + System.IO.Path.GetFileNameWithoutExtension(sourceFile) + ".xml";
                        File.Copy(sourceFile, Globals.StartFolder + @"queries\rootquerydefs\" + shortName, true);
                    }
                }
                catch (NullReferenceException ) { }
                try {
                    foreach (XmlNode pathNode in generalXmlNode.SelectNodes("texts/textpath")) {
                        var sourceFile = this.MakeLDPath(pathNode.SelectSingleNode("./text()").InnerText);
                        shortName = pkgPrefix + System.IO.Path.GetFileNameWithoutExtension(sourceFile) + ".xml";
                        File.Copy(sourceFile, Globals.StartFolder + @"text\" + shortName, true);
                    }
                }
                catch (NullReferenceException ) { }
                try {
                    foreach (XmlNode pathNode in generalXmlNode.SelectNodes("copyqueries/copyquery")) {
                        var sourceFile = this.MakeLDPath(pathNode.SelectSingleNode("./text()").InnerText);

                        shortName = pkgPrefix + System.IO.Path.GetFileNameWithoutExtension(sourceFile) + ".qld";
                        File.Copy(sourceFile, Globals.StartFolder + @"queries\queriestoinstall\copy\" + shortName, true);
                    }
                }
                catch (NullReferenceException ) { }
                try {
                    foreach (XmlNode pathNode in generalXmlNode.SelectNodes("languagequeries/languagequery")) {
                        var sourceFile = this.MakeLDPath(pathNode.SelectSingleNode("./text()").InnerText);

                        shortName = pkgPrefix + System.IO.Path.GetFileNameWithoutExtension(sourceFile) + ".qld";
                        File.Copy(sourceFile, Globals.StartFolder + @"queries\queriestoinstall\language\" + shortName, true);
                    }
                }
                catch (NullReferenceException ) { }
                try {
                    foreach (XmlNode pathNode in generalXmlNode.SelectNodes("dataqueries/dataquery")) {
                        var sourceFile = this.MakeLDPath(pathNode.SelectSingleNode("./text()").InnerText);

                        shortName = pkgPrefix + System.IO.Path.GetFileNameWithoutExtension(sourceFile) + ".qld";
                        File.Copy(sourceFile, Globals.StartFolder + @"queries\queriestoinstall\data\" + shortName, true);
                    }
                }
                catch (NullReferenceException ) { }
                try {
                    foreach (XmlNode pathNode in generalXmlNode.SelectNodes("documentqueries/documentquery")) {
                        var sourceFile = this.MakeLDPath(pathNode.SelectSingleNode("./text()").InnerText);

                        // Document queries are the only files copied without the package prefix.
                        shortName = System.IO.Path.GetFileNameWithoutExtension(sourceFile) + ".qld";
                        File.Copy(sourceFile, Globals.StartFolder + @"queries\queriestoinstall\document\" + shortName, true);
                    }
                }
                catch (NullReferenceException ) { }
                // The marker is written last, so it exists only when every copy above succeeded.
                File.CreateText(this.CheckFileName);
                Messaging.StatusBar.WriteSucess("Package " + this.pkgName + " moved.");
                if (backupData) {
                    System.Threading.Thread.Sleep(1000);
                }
            }
            catch (Exception ex) {
                // On any other failure the marker is not written, so the next start sees the
                // package as missing and reinstalls.
                B1Connector.GetB1Connector().Application.MessageBox("Error moving Package " + this.pkgName + " : \n" + ex.Message, 1, "OK", "", "");
            }
        }

        private string MakeLDPath(string dataPath)
        {
            if (!dataPath.StartsWith("\\"))
            {
                dataPath = @"\" + dataPath;
            }
            dataPath = Global.BaseDirectory + dataPath;
            // Trim runs on the joined path, so it drops trailing spaces of the entry; for " a.xml"
            // a leading space stays after the added backslash.
            return dataPath.Trim();             //cutting of leading or trailing spaces
        }
        
    }
}
