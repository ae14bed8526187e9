using System;
using System.Xml;

namespace privoRa.Licencing
{
    /// <summary>
    /// One module's entry of the signed licence file: &lt;licence&gt; with moduleguid, modulename,
    /// moduleversion, noflicencedusers, validuntil and sapkey.
    /// </summary>
    public class Licence
    {
        public Licence(XmlNode node)
        {
            ModuleGuid = Text(node, "moduleguid");
            ModuleName = Text(node, "modulename");
            ModuleVersion = Text(node, "moduleversion");
            SapKey = Text(node, "sapkey");
            NOfLicencedUsers = Convert.ToInt32(Text(node, "noflicencedusers"));
            // Convert.ToDateTime parses using the current culture, as ModuleExists does.
            ValidUntil = Convert.ToDateTime(Text(node, "validuntil"));
        }

        private static string Text(XmlNode node, string element)
        {
            XmlNode child = node.SelectSingleNode(element);
            return child == null ? null : child.InnerText;
        }

        public string ModuleGuid { get; private set; }
        public string ModuleName { get; private set; }
        public string ModuleVersion { get; private set; }
        public int NOfLicencedUsers { get; private set; }
        public DateTime ValidUntil { get; private set; }
        public string SapKey { get; private set; }
    }
}
