using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace SwissAddonFramework.UI.ContextHelp
{
    /// <summary>
    /// The help page of each form type. A mapping file lists
    /// &lt;mappings&gt;&lt;mapping formtype="T" file="page.html" /&gt;&lt;/mappings&gt; with the pages in a help folder.
    /// </summary>
    public static class HelpManager
    {
        private static readonly Dictionary<string, string> pages = new Dictionary<string, string>();

        /// <summary>A missing mapping file adds no pages (its callers have logged it).</summary>
        public static void AddMappingsFromFile(string mappingFile, string helpDirectory)
        {
            if (!File.Exists(mappingFile)) return;
            XmlDocument doc = new XmlDocument();
            doc.Load(mappingFile);
            lock (pages)
            {
                foreach (XmlElement mapping in doc.SelectNodes("/mappings/mapping"))
                {
                    pages[mapping.GetAttribute("formtype")] = Path.Combine(helpDirectory, mapping.GetAttribute("file"));
                }
            }
        }

        /// <summary>Opens the help page of the form type; false when it has none.</summary>
        public static bool DisplayHelp(string formType, int paneLevel)
        {
            string page;
            lock (pages)
            {
                if (!pages.TryGetValue(formType, out page))
                {
                    return false;
                }
            }
            Process.Start(page);
            return true;
        }
    }
}
