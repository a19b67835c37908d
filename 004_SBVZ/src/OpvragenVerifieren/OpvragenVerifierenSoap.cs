namespace SBVZ.OpvragenVerifieren {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://CIBG.SBV.Interface.XIS.Webservice/mrt21", ConfigurationName="OpvragenVerifieren.OpvragenVerifierenSoap")]
    public interface OpvragenVerifierenSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://CIBG.SBV.Interface.XIS.Webservice/mrt21/OpvragenVerifieren", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SBVZ.OpvragenVerifieren.AntwoordType))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="OpvragenVerifierenAntwoordBericht")]
        SBVZ.OpvragenVerifieren.OpvragenVerifierenAntwoordBericht OpvragenVerifieren(SBVZ.OpvragenVerifieren.OpvragenVerifierenVraagBericht OpvragenVerifierenVraagBericht);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://CIBG.SBV.Interface.XIS.Webservice/mrt21/OpvragenVerifieren", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="OpvragenVerifierenAntwoordBericht")]
        System.Threading.Tasks.Task<SBVZ.OpvragenVerifieren.OpvragenVerifierenAntwoordBericht> OpvragenVerifierenAsync(SBVZ.OpvragenVerifieren.OpvragenVerifierenVraagBericht OpvragenVerifierenVraagBericht);
    }
}
