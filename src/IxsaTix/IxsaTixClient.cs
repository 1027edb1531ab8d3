namespace MobileScan.IxsaTix {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class IxsaTixClient : System.ServiceModel.ClientBase<IIxsaTix>, IIxsaTix {
        
        public IxsaTixClient() {
        }
        
        public IxsaTixClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public IxsaTixClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IxsaTixClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IxsaTixClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetLizenzStringsResponse IIxsaTix.GetLizenzStrings(GetLizenzStringsRequest request) {
            return base.Channel.GetLizenzStrings(request);
        }
        
        public LizenzStrings GetLizenzStrings(LizenzStrings lizenzStrings) {
            GetLizenzStringsRequest inValue = new GetLizenzStringsRequest();
            inValue.lizenzStrings = lizenzStrings;
            GetLizenzStringsResponse retVal = ((IIxsaTix)(this)).GetLizenzStrings(inValue);
            return retVal.GetLizenzStringsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLizenzStringsResponse> IIxsaTix.GetLizenzStringsAsync(GetLizenzStringsRequest request) {
            return base.Channel.GetLizenzStringsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetLizenzStringsResponse> GetLizenzStringsAsync(LizenzStrings lizenzStrings) {
            GetLizenzStringsRequest inValue = new GetLizenzStringsRequest();
            inValue.lizenzStrings = lizenzStrings;
            return ((IIxsaTix)(this)).GetLizenzStringsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUpdateAuthorityResponse IIxsaTix.GetUpdateAuthority(GetUpdateAuthorityRequest request) {
            return base.Channel.GetUpdateAuthority(request);
        }
        
        public UpdateAuthority GetUpdateAuthority(UpdateAuthority updateAuthority) {
            GetUpdateAuthorityRequest inValue = new GetUpdateAuthorityRequest();
            inValue.updateAuthority = updateAuthority;
            GetUpdateAuthorityResponse retVal = ((IIxsaTix)(this)).GetUpdateAuthority(inValue);
            return retVal.GetUpdateAuthorityResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetUpdateAuthorityResponse> IIxsaTix.GetUpdateAuthorityAsync(GetUpdateAuthorityRequest request) {
            return base.Channel.GetUpdateAuthorityAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetUpdateAuthorityResponse> GetUpdateAuthorityAsync(UpdateAuthority updateAuthority) {
            GetUpdateAuthorityRequest inValue = new GetUpdateAuthorityRequest();
            inValue.updateAuthority = updateAuthority;
            return ((IIxsaTix)(this)).GetUpdateAuthorityAsync(inValue);
        }
        
        public LizenzStrings1 GetLizenzStringseKabu(LizenzStrings1 lizenzStrings) {
            return base.Channel.GetLizenzStringseKabu(lizenzStrings);
        }
        
        public System.Threading.Tasks.Task<LizenzStrings1> GetLizenzStringseKabuAsync(LizenzStrings1 lizenzStrings) {
            return base.Channel.GetLizenzStringseKabuAsync(lizenzStrings);
        }
        
        public bool CheckUpdateAuthorityeKabu(string installationUid) {
            return base.Channel.CheckUpdateAuthorityeKabu(installationUid);
        }
        
        public System.Threading.Tasks.Task<bool> CheckUpdateAuthorityeKabuAsync(string installationUid) {
            return base.Channel.CheckUpdateAuthorityeKabuAsync(installationUid);
        }
    }
}
