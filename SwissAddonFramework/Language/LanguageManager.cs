using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace SwissAddonFramework.Language
{
    /// <summary>
    /// Texts per module in the client's language. A resource is XML:
    /// &lt;translations module="M"&gt;&lt;text key="K"&gt;&lt;en&gt;..&lt;/en&gt;&lt;de&gt;..&lt;/de&gt;&lt;/text&gt;&lt;/translations&gt;.
    /// A key without a text in the language is shown as it is.
    /// </summary>
    public static class LanguageManager
    {
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static void AddLanguageResourceFromFile(string path)
        {
            AddLanguageResourceFromString(File.ReadAllText(path));
        }

        public static void AddLanguageResourceFromString(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            string module = doc.DocumentElement.GetAttribute("module");
            lock (texts)
            {
                foreach (XmlElement text in doc.DocumentElement.SelectNodes("text"))
                {
                    foreach (XmlElement lang in text.ChildNodes.OfType<XmlElement>())
                    {
                        texts[Id(module, text.GetAttribute("key"), lang.Name)] = lang.InnerText;
                    }
                }
            }
        }

        private static string Id(string module, string key, string language)
        {
            return module + "\u0001" + key + "\u0001" + language;
        }

        private static string CurrentLanguage()
        {
            try
            {
                switch (B1Connector.GetB1Connector().Application.Language)
                {
                    case SAPbouiCOM.BoLanguages.ln_German: return "de";
                    case SAPbouiCOM.BoLanguages.ln_French: return "fr";
                    case SAPbouiCOM.BoLanguages.ln_Italian: return "it";
                }
            }
            catch (Exception)
            {
            }
            return "en";
        }

        public static string T(string module, string key)
        {
            string text;
            lock (texts)
            {
                if (texts.TryGetValue(Id(module, key, CurrentLanguage()), out text) || texts.TryGetValue(Id(module, key, "en"), out text))
                {
                    return text;
                }
            }
            return key;
        }

        public static string T(string module, string key, object[] args)
        {
            return string.Format(T(module, key), args);
        }

        public static string T(string module, string key, Dictionary<string, string> replacements)
        {
            string text = T(module, key);
            foreach (KeyValuePair<string, string> r in replacements)
            {
                text = text.Replace(r.Key, r.Value);
            }
            return text;
        }

        /// <summary>
        /// Translates the texts of a client form definition (form title, item captions and
        /// descriptions, column titles) with the module's texts.
        /// </summary>
        public static void TranslateXml(string module, XmlDocument doc)
        {
            foreach (XmlAttribute a in doc.SelectNodes("//form/@title|//item/@description|//specific/@caption|//column/@title|//column/@description"))
            {
                if (a.Value != "")
                    a.Value = T(module, a.Value);
            }
        }

        public static string TranslateKey(string module, string key)
        {
            return T(module, key);
        }
    }
}
