using System.Configuration;
using System.ServiceModel;
using PririNix.SystemInfoService;
using SwissAddonFramework.Messaging;

namespace privoRa.Administration
{
    /// <summary>
    /// Sends the system information to the maker's system info service. Its address is the setting
    /// PririNix.SystemInfoService (appSettings).
    /// </summary>
    internal static class WebService
    {
        public static void SendInfo(SystemInfo info)
        {
            string address = ConfigurationManager.AppSettings["PririNix.SystemInfoService"] ?? "http://localhost:8731/SystemInfoService";
            ChannelFactory<ISystemInfoService> factory = new ChannelFactory<ISystemInfoService>(new BasicHttpBinding(), new EndpointAddress(address));
            try
            {
                string answer = factory.CreateChannel().SaveSystemInformation(info.ToString());
                Debug.WriteMessage("System info sent: " + answer, Debug.DebugLevel.INFO);
            }
            finally
            {
                factory.Abort();
            }
        }
    }
}
