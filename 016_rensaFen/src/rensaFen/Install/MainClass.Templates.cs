using System;
using System.Collections;
using System.Data.Common;
using System.IO;
using System.Xml;
using SAPbobsCOM;
using LayoutHelper;

namespace rensaFen.Install
{
    public partial class MainClass
    {
        /// <summary>
        /// Query folders under StartFolder\queries\queriestoinstall and the query category each
        /// goes to (queries named "TALLANIX_" + file name; document queries without prefix).
        /// </summary>
        static readonly string[,] queryFolders = new string[,]
        {
            { "copy", "TALLANIX_Copy", "TALLANIX_" },
            { "language", "TALLANIX_Language", "TALLANIX_" },
            { "data", "TALLANIX_Data", "TALLANIX_" },
            { "document", "TALLANIX_Document", "" }
        };

        /// <summary>
        /// Installs the queries the packages brought (query categories are created when missing),
        /// then their templates: the layouts and print definitions of each def.xml under
        /// templates\layouttemplates (layout management's export format), imported as a package.
        /// </summary>
        public static void InstallTemplates1()
        {
            for (int i = 0; i < queryFolders.GetLength(0); i++)
            {
                string path = Globals.StartFolder + @"queries\queriestoinstall\" + queryFolders[i, 0];
                if (!Directory.Exists(path) || Directory.GetFiles(path).Length == 0)
                    continue;
                EnsureQueryCategory(queryFolders[i, 1]);
                InstallQueries(queryFolders[i, 1], path, queryFolders[i, 2]);
            }
            string root = Globals.StartFolder + @"templates\layouttemplates\";
            if (!Directory.Exists(root))
                return;
            foreach (string dir in Directory.GetDirectories(root))
            {
                string def = Path.Combine(dir, "def.xml");
                if (!File.Exists(def))
                    continue;
                try
                {
                    PackageInfo package = new PackageInfo();
                    package.XmlContent = File.ReadAllText(def);
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(package.XmlContent);
                    foreach (XmlNode n in doc.SelectNodes("/Export/Layouts/Layout"))
                        package.Layouts[n.Attributes["Code"].Value] = "Overwrite";
                    foreach (XmlNode n in doc.SelectNodes("/Export/Printdefs/Printdef"))
                        package.Printdefs[n.Attributes["Code"].Value] = "Overwrite";
                    new TALLANIX.View.LayoutManagement(package);
                }
                catch (Exception ex)
                {
                    log("Error installing the templates of " + def + " : " + ex.Message);
                }
            }
        }

        static void EnsureQueryCategory(string name)
        {
            using (DbDataReader r = QueryUtils.ExecuteQueries("SELECT [CategoryId] FROM [OQCN] WHERE [CatName]='" + EscapeSql(name) + "'", true))
            {
                if (r.Read())
                    return;
            }
            Company company = SwissAddonFramework.B1Connector.GetB1Connector().Company;
            QueryCategories category = (QueryCategories)company.GetBusinessObject(BoObjectTypes.oQueryCategories);
            category.Name = name;
            if (category.Add() != 0)
                log("Error adding query category " + name + " : " + company.GetLastErrorDescription());
        }

        /// <summary>
        /// Removes the template layouts (U_IsTemplate = 'Y') with their blobs, users and printers, so
        /// the templates can be installed anew; with all, every layout and print definition goes.
        /// False when the removal failed.
        /// </summary>
        public static bool DeleteTemplateRecords(bool all)
        {
            string where = all ? "" : " WHERE [U_IsTemplate] = 'Y'";
            try
            {
                ArrayList layouts = new ArrayList();
                using (DbDataReader r = QueryUtils.ExecuteQueries("SELECT [Code] FROM [@TALLANIX_LAYOUT]" + where, true))
                {
                    while (r.Read())
                        layouts.Add(r["Code"].ToString());
                }
                foreach (string code in layouts)
                {
                    Globals.DeleteLayoutUsersAndPrinters(code);
                    Globals.DeleteLayout(code);
                }
                if (all)
                {
                    QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_PRNDEFORD]", true);
                    QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_PRNDEF]", true);
                }
                return true;
            }
            catch (Exception ex)
            {
                log("Error deleting templates : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Removes the designer's UDOs and then its user tables (everything named TALLANIX_).
        /// </summary>
        public static void Uninstall1()
        {
            ArrayList objects = new ArrayList();
            using (DbDataReader r = QueryUtils.ExecuteQueries("SELECT [Code] FROM [OUDO] WHERE [Code] LIKE '" + prefix + "%'", true))
            {
                while (r.Read())
                    objects.Add(r["Code"].ToString());
            }
            foreach (string code in objects)
                new rensaFen.DI.UserObject(code).remove();

            ArrayList tables = new ArrayList();
            using (DbDataReader r = QueryUtils.ExecuteQueries("SELECT [TableName] FROM [OUTB] WHERE [TableName] LIKE '" + prefix + "%'", true))
            {
                while (r.Read())
                    tables.Add(r["TableName"].ToString());
            }
            foreach (string table in tables)
                new rensaFen.DI.UserTable(table).removeTable();
        }

        /// <summary>
        /// Adds the code of every layout the file packages hold (def.xml of each folder under
        /// StartFolder\templates\layouttemplates: /Export/Layouts/Layout/@Code).
        /// </summary>
        public static void GetReinstallLayoutsFromFile(Hashtable validLayouts)
        {
            foreach (XmlNode n in ReadTemplateDefs("/Export/Layouts/Layout"))
            {
                string code = n.Attributes["Code"] == null ? "" : n.Attributes["Code"].Value;
                if (code != "" && !validLayouts.ContainsKey(code))
                    validLayouts.Add(code, "");
            }
        }

        /// <summary>
        /// Adds the name id of every print definition the file packages hold
        /// (/Export/Printdefs/Printdef/@U_NameId).
        /// </summary>
        public static void GetReinstallPrintdefsFromFile(Hashtable validPrintdefs)
        {
            foreach (XmlNode n in ReadTemplateDefs("/Export/Printdefs/Printdef"))
            {
                string nameId = n.Attributes["U_NameId"] == null ? "" : n.Attributes["U_NameId"].Value;
                if (nameId != "" && !validPrintdefs.ContainsKey(nameId))
                    validPrintdefs.Add(nameId, "");
            }
        }

        static ArrayList ReadTemplateDefs(string xpath)
        {
            ArrayList nodes = new ArrayList();
            string root = Globals.StartFolder + @"templates\layouttemplates\";
            if (!Directory.Exists(root))
                return nodes;
            foreach (string dir in Directory.GetDirectories(root))
            {
                string def = Path.Combine(dir, "def.xml");
                if (!File.Exists(def))
                    continue;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                try
                {
                    doc.Load(def);
                }
                catch (XmlException ex)
                {
                    log("Error reading " + def + " : " + ex.Message);
                    continue;
                }
                foreach (XmlNode n in doc.SelectNodes(xpath))
                    nodes.Add(n);
            }
            return nodes;
        }
    }
}
