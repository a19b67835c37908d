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

namespace SBVZ.OpvragenPersoonsgegevens
{
    // The service's message types, with only the members that SBVZ reads and writes.

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class OpvragenPersoonsgegevensVraagBericht
    {
        public OpvragenPersoonsgegevensVraagType Vraag { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class OpvragenPersoonsgegevensVraagType
    {
        public string BSN { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class OpvragenPersoonsgegevensAntwoordBericht
    {
        public string Resultaat { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("Melding")]
        public Melding[] Melding { get; set; }
        public AntwoordType Antwoord { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class Melding
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Code { get; set; }
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class AntwoordType
    {
        public AntwoordTypeAdres Adres { get; set; }
        public AntwoordTypePersoon Persoon { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class AntwoordTypeAdres
    {
        public Gegeven Straatnaam { get; set; }
        public Gegeven Huisnummer { get; set; }
        public Gegeven Huisletter { get; set; }
        public Gegeven Postcode { get; set; }
        public string Woonplaatsnaam { get; set; }
        public Gegeven GemeenteVanInschrijving { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class AntwoordTypePersoon
    {
        public string BSN { get; set; }
        public Gegeven Geboortedatum { get; set; }
        public Gegeven Voorletter { get; set; }
        public Gegeven VoorvoegselGeslachtsnaam { get; set; }
        public Gegeven Geslachtsnaam { get; set; }
        public Gegeven Geslachtsaanduiding { get; set; }
        public Gegeven Voornamen { get; set; }
    }

    /// <summary>
    /// A field of the answer whose text is its value.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class Gegeven
    {
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }
}
