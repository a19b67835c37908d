namespace SBVZ.OpvragenPersoonsgegevens {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://CIBG.SBV.Interface.XIS.Webservice/mrt21", ConfigurationName="OpvragenPersoonsgegevens.OpvragenPersoonsgegevensSoap")]
    public interface OpvragenPersoonsgegevensSoap {
        [System.ServiceModel.OperationContractAttribute(Action="http://CIBG.SBV.Interface.XIS.Webservice/mrt21/OpvragenPersoonsgegevens", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SBVZ.OpvragenPersoonsgegevens.AntwoordType))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="OpvragenPersoonsgegevensAntwoordBericht")]
        OpvragenPersoonsgegevensAntwoordBericht OpvragenPersoonsgegevens(OpvragenPersoonsgegevensVraagBericht OpvragenPersoonsgegevensVraagBericht);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://CIBG.SBV.Interface.XIS.Webservice/mrt21/OpvragenPersoonsgegevens", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="OpvragenPersoonsgegevensAntwoordBericht")]
        System.Threading.Tasks.Task<OpvragenPersoonsgegevensAntwoordBericht> OpvragenPersoonsgegevensAsync(OpvragenPersoonsgegevensVraagBericht OpvragenPersoonsgegevensVraagBericht);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class OpvragenPersoonsgegevensSoapClient : System.ServiceModel.ClientBase<SBVZ.OpvragenPersoonsgegevens.OpvragenPersoonsgegevensSoap>, SBVZ.OpvragenPersoonsgegevens.OpvragenPersoonsgegevensSoap {
        public OpvragenPersoonsgegevensSoapClient() {
        }
        
        public OpvragenPersoonsgegevensSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public OpvragenPersoonsgegevensSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OpvragenPersoonsgegevensSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OpvragenPersoonsgegevensSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public OpvragenPersoonsgegevensAntwoordBericht OpvragenPersoonsgegevens(OpvragenPersoonsgegevensVraagBericht OpvragenPersoonsgegevensVraagBericht) {
            return base.Channel.OpvragenPersoonsgegevens(OpvragenPersoonsgegevensVraagBericht);
        }
        
        public System.Threading.Tasks.Task<OpvragenPersoonsgegevensAntwoordBericht> OpvragenPersoonsgegevensAsync(OpvragenPersoonsgegevensVraagBericht OpvragenPersoonsgegevensVraagBericht) {
            return base.Channel.OpvragenPersoonsgegevensAsync(OpvragenPersoonsgegevensVraagBericht);
        }
    }
}
