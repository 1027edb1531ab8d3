using System.Threading.Tasks;
using System.ServiceModel;

namespace MobileScan.IxsaTix
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="IxsaTix.IIxsaTix")]
    public interface IIxsaTix
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIxsaTix/GetLizenzStrings", ReplyAction="http://tempuri.org/IIxsaTix/GetLizenzStringsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetLizenzStringsResponse GetLizenzStrings(GetLizenzStringsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIxsaTix/GetLizenzStrings", ReplyAction="http://tempuri.org/IIxsaTix/GetLizenzStringsResponse")]
        Task<GetLizenzStringsResponse> GetLizenzStringsAsync(GetLizenzStringsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIxsaTix/GetUpdateAuthority", ReplyAction="http://tempuri.org/IIxsaTix/GetUpdateAuthorityResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetUpdateAuthorityResponse GetUpdateAuthority(GetUpdateAuthorityRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIxsaTix/GetUpdateAuthority", ReplyAction="http://tempuri.org/IIxsaTix/GetUpdateAuthorityResponse")]
        Task<GetUpdateAuthorityResponse> GetUpdateAuthorityAsync(GetUpdateAuthorityRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIxsaTix/GetLizenzStringseKabu", ReplyAction="http://tempuri.org/IIxsaTix/GetLizenzStringseKabuResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        LizenzStrings1 GetLizenzStringseKabu(LizenzStrings1 lizenzStrings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIxsaTix/GetLizenzStringseKabu", ReplyAction="http://tempuri.org/IIxsaTix/GetLizenzStringseKabuResponse")]
        Task<LizenzStrings1> GetLizenzStringseKabuAsync(LizenzStrings1 lizenzStrings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIxsaTix/CheckUpdateAuthorityeKabu", ReplyAction="http://tempuri.org/IIxsaTix/CheckUpdateAuthorityeKabuResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        bool CheckUpdateAuthorityeKabu(string installationUid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIxsaTix/CheckUpdateAuthorityeKabu", ReplyAction="http://tempuri.org/IIxsaTix/CheckUpdateAuthorityeKabuResponse")]
        Task<bool> CheckUpdateAuthorityeKabuAsync(string installationUid);
    }
}
