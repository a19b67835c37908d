using System.Xml.Serialization;

namespace SBVZ.OpvragenVerifieren
{
    // The service's message types, with only the members that SBVZ reads and writes.

    [XmlType(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class OpvragenVerifierenVraagBericht
    {
        public OpvragenVerifierenVraagType Vraag { get; set; }
    }

    [XmlType(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class OpvragenVerifierenVraagType
    {
        public VraagTypePersoon Persoon { get; set; }
    }

    [XmlType(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class VraagTypePersoon
    {
        public string BSN { get; set; }
        public string Geboortedatum { get; set; }
        public string Geslachtsnaam { get; set; }
        public string Geslachtsaanduiding { get; set; }
    }

    [XmlType(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class OpvragenVerifierenAntwoordBericht
    {
        public string Resultaat { get; set; }
        [XmlElement("Melding")]
        public Melding[] Melding { get; set; }
        public AntwoordType Antwoord { get; set; }
    }

    [XmlType(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class Melding
    {
        [XmlAttribute]
        public string Code { get; set; }
        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class AntwoordType
    {
        public AntwoordTypeAdres Adres { get; set; }
        public AntwoordTypePersoon Persoon { get; set; }
    }

    [XmlType(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class AntwoordTypeAdres
    {
        public Gegeven Straatnaam { get; set; }
        public Gegeven Huisnummer { get; set; }
        public Gegeven Huisletter { get; set; }
        public Gegeven Postcode { get; set; }
        public string Woonplaatsnaam { get; set; }
        public Gegeven GemeenteVanInschrijving { get; set; }
    }

    [XmlType(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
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
    [XmlType(Namespace = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21")]
    public class Gegeven
    {
        [XmlText]
        public string Value { get; set; }
    }
}
