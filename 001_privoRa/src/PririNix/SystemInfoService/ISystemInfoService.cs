namespace PririNix.SystemInfoService {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SystemInfoService.ISystemInfoService")]
    public interface ISystemInfoService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISystemInfoService/SaveSystemInformation", ReplyAction="http://tempuri.org/ISystemInfoService/SaveSystemInformationResponse")]
        string SaveSystemInformation(string systemInformation);
    }
}
