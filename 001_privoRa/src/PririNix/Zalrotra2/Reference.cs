#pragma warning disable 1591

namespace PririNix.Zalrotra2 {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CheckSystemCompletedEventHandler(object sender, CheckSystemCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetLicencesCompletedEventHandler(object sender, GetLicencesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetLicencesV2CompletedEventHandler(object sender, GetLicencesV2CompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetSipCompletedEventHandler(object sender, GetSipCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetSipListCompletedEventHandler(object sender, GetSipListCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetTrialLicencesCompletedEventHandler(object sender, GetTrialLicencesCompletedEventArgs e);
    
    /// <summary>
    /// Client of the maker's licence service. Its address is the setting PririNix.Zalrotra2.Service
    /// (appSettings); timeout and proxy are the administration settings (COR_COR_SETTINGS).
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceSoap", Namespace="http://tempuri.org/")]
    public partial class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public Service() {
            this.Url = System.Configuration.ConfigurationManager.AppSettings["PririNix.Zalrotra2.Service"] ?? "http://localhost:8731/Zalrotra2/Service.asmx";
            int timeout;
            if (int.TryParse(privoRa.Loader.Data.SettingsDTO.GetValue(privoRa.Loader.Data.SettingsDTO.KEYS.InternetUpdateTimeout), out timeout)) {
                this.Timeout = timeout * 1000;
            }
            string proxyAddress = privoRa.Loader.Data.SettingsDTO.GetValue(privoRa.Loader.Data.SettingsDTO.KEYS.ProxyAddress);
            if (proxyAddress != "") {
                string proxyPort = privoRa.Loader.Data.SettingsDTO.GetValue(privoRa.Loader.Data.SettingsDTO.KEYS.ProxyPort);
                System.Net.WebProxy proxy = new System.Net.WebProxy(proxyPort == "" ? proxyAddress : proxyAddress + ":" + proxyPort);
                if (privoRa.Loader.Data.SettingsDTO.GetValue(privoRa.Loader.Data.SettingsDTO.KEYS.ProxyUseTrusted) == "Y") {
                    proxy.UseDefaultCredentials = true;
                }
                else {
                    proxy.Credentials = new System.Net.NetworkCredential(privoRa.Loader.Data.SettingsDTO.GetValue(privoRa.Loader.Data.SettingsDTO.KEYS.ProxyUser), privoRa.Loader.Data.SettingsDTO.GetValue(privoRa.Loader.Data.SettingsDTO.KEYS.ProxyPW), privoRa.Loader.Data.SettingsDTO.GetValue(privoRa.Loader.Data.SettingsDTO.KEYS.ProxyDomain));
                }
                this.Proxy = proxy;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetTrialLicences", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetTrialLicences(string sapKey) {
            object[] results = this.Invoke("GetTrialLicences", new object[] {
                        sapKey});
            return ((string)(results[0]));
        }
    }
    
    /// <summary>
    /// The end of an asynchronous call of the service: the string it returned (each call's CompletedEventArgs).
    /// </summary>
    public class ServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public partial class CheckSystemCompletedEventArgs : ServiceCompletedEventArgs {
        internal CheckSystemCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetLicencesCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetLicencesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetLicencesV2CompletedEventArgs : ServiceCompletedEventArgs {
        internal GetLicencesV2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetSipCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetSipCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetSipListCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetSipListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetTrialLicencesCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetTrialLicencesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
}

#pragma warning restore 1591
