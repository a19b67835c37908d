namespace SBVZ.OpvragenVerifieren {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class OpvragenVerifierenSoapClient : System.ServiceModel.ClientBase<SBVZ.OpvragenVerifieren.OpvragenVerifierenSoap>, SBVZ.OpvragenVerifieren.OpvragenVerifierenSoap {
        public OpvragenVerifierenSoapClient() {
        }
        
        public OpvragenVerifierenSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public OpvragenVerifierenSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OpvragenVerifierenSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OpvragenVerifierenSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public OpvragenVerifierenAntwoordBericht OpvragenVerifieren(OpvragenVerifierenVraagBericht OpvragenVerifierenVraagBericht) {
            return base.Channel.OpvragenVerifieren(OpvragenVerifierenVraagBericht);
        }
        
        public System.Threading.Tasks.Task<OpvragenVerifierenAntwoordBericht> OpvragenVerifierenAsync(OpvragenVerifierenVraagBericht OpvragenVerifierenVraagBericht) {
            return base.Channel.OpvragenVerifierenAsync(OpvragenVerifierenVraagBericht);
        }
    }
}
