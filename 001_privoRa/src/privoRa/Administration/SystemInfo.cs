using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SwissAddonFramework;

namespace privoRa.Administration
{
    /// <summary>
    /// The installation's system information that is sent to the maker's system info service: the
    /// company, the client version and the loaded modules, as XML.
    /// </summary>
    public class SystemInfo
    {
        public string MachineName;
        public string OSVersion;
        public string CompanyDB;
        public string SAPVersion;
        public string SAPKey;
        public string FrameworkVersion;
        public List<string> Modules = new List<string>();

        public SystemInfo()
        {
            MachineName = Environment.MachineName;
            OSVersion = Environment.OSVersion.ToString();
            CompanyDB = B1Connector.GetB1Connector().Company.CompanyDB;
            SAPVersion = B1Connector.GetB1Connector().Company.Version.ToString();
            SAPKey = B1Connector.GetB1Connector().SAPKey;
            FrameworkVersion = Global.FrameworkVersion;
            foreach (Global.ModuleInfo module in Global.LoadedModules.Values)
            {
                Modules.Add(module.ModuleGuid + " " + module.ModuleVersion);
            }
        }

        public override string ToString()
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(SystemInfo)).Serialize(writer, this);
                return writer.ToString();
            }
        }
    }
}
