// Stand-in for the maker's web services that the administration module (001) calls, on this machine:
// - the licence service (ASMX, PririNix.Zalrotra2.Service): refuses every request with a SOAP fault;
// - the system info service (WCF ISystemInfoService.SaveSystemInformation): prints what it received.
// Start: mono PririNixServices.exe [prefix], default http://localhost:8731/ (the modules' default addresses).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace PririNixServices
{
    public static class Services
    {
        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "http://localhost:8731/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on the prefix and answers on a background thread.</summary>
        public static HttpListener Start(string prefix)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.Out.WriteLine("SERVICES: listening on " + prefix);
            Console.Out.Flush();
            Thread thread = new Thread(delegate()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    Answer(context);
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string operation = Operation(body);
            string reply;
            int status = 200;
            if (context.Request.Url.AbsolutePath.StartsWith("/SystemInfoService", StringComparison.OrdinalIgnoreCase) && operation == "SaveSystemInformation")
            {
                string info = Argument(body, "systemInformation");
                Console.Out.WriteLine("SYSTEM INFO SERVICE: received " + info.Length + " characters: " + info.Replace("\r", "").Replace("\n", " "));
                reply = Envelope("<SaveSystemInformationResponse xmlns=\"http://tempuri.org/\"><SaveSystemInformationResult>saved</SaveSystemInformationResult></SaveSystemInformationResponse>");
            }
            else
            {
                Console.Out.WriteLine("LICENCE SERVICE: " + operation + " refused");
                status = 500;
                reply = Envelope("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>The licence service grants no licence to this system.</faultstring></soap:Fault>");
            }
            Console.Out.Flush();
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string Envelope(string content)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + content + "</soap:Body></soap:Envelope>";
        }

        /// <summary>The name of the first element in the SOAP body.</summary>
        private static string Operation(string body)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(body);
                XmlNode b = doc.DocumentElement.SelectSingleNode("*[local-name()='Body']");
                return b != null && b.FirstChild != null ? b.FirstChild.LocalName : "";
            }
            catch (XmlException)
            {
                return "";
            }
        }

        private static string Argument(string body, string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(body);
            XmlNode n = doc.SelectSingleNode("//*[local-name()='" + name + "']");
            return n != null ? n.InnerText : "";
        }
    }
}
