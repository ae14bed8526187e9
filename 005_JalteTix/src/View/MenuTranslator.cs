using System.IO;
using System.Xml;
using SwissAddonFramework.Language;

namespace JalteTix.View {
    /// <summary>
    /// Translates the String of every menu in a LoadBatchActions document with the texts of the
    /// module's translation file (module EVVILIX); a text without translation stays as it is.
    /// </summary>
    class MenuTranslator {
        public string GetTranslatedMenus(string menus, string translationFile) {
            if (File.Exists(translationFile)) {
                LanguageManager.AddLanguageResourceFromFile(translationFile);
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(menus);
            foreach (XmlElement menu in doc.SelectNodes("//Menu[@String]")) {
                menu.SetAttribute("String", LanguageManager.T("EVVILIX", menu.GetAttribute("String")));
            }
            return doc.OuterXml;
        }
    }
}
