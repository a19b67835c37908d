// Stand-in for the SBV-Z web service: answers the SOAP requests OpvragenPersoonsgegevens (by BSN)
// and OpvragenVerifieren (BSN, birth date, family name and sex compared with the register) from
// a small register file (stubs/sbvz-register.txt). Each operation has its own service address
// (.../opvragenverifieren.asmx, .../opvragenpersoonsgegevens.asmx); another address answers 404.
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml;

namespace Front
{
    class SbvzStub
    {
        const string NS = "http://CIBG.SBV.Interface.XIS.Webservice/mrt21";
        readonly Dictionary<string, string[]> Register = new Dictionary<string, string[]>();

        public SbvzStub(string bestand)
        {
            foreach (string regel in File.ReadAllLines(bestand))
                if (regel.Trim() != "" && !regel.StartsWith("#")) Register[regel.Split(';')[0]] = regel.Split(';');
        }

        static string Veld(XmlDocument doc, string naam)
        {
            XmlNodeList l = doc.GetElementsByTagName(naam, NS);
            return l.Count > 0 ? l[0].InnerText : "";
        }

        public Antwoord Behandel(Verzoek v)
        {
            var doc = new XmlDocument();
            doc.LoadXml(v.Tekst);
            bool verifieren = doc.GetElementsByTagName("OpvragenVerifieren", NS).Count > 0;
            string operatie = verifieren ? "OpvragenVerifieren" : "OpvragenPersoonsgegevens";
            if (!v.Pad.ToLowerInvariant().EndsWith("/" + operatie.ToLowerInvariant() + ".asmx"))
                return new Antwoord(404, "text/plain; charset=utf-8", "Geen dienst " + operatie + " op " + v.Pad);
            string[] p;
            Register.TryGetValue(Veld(doc, "BSN"), out p);
            string resultaat, code, melding;
            if (p == null) { resultaat = "N"; code = "0001"; melding = "BSN onbekend"; }
            else if (!verifieren) { resultaat = "J"; code = "0000"; melding = "Persoon gevonden"; }
            else if (Veld(doc, "Geboortedatum") == p[1] && Veld(doc, "Geslachtsnaam").ToLower() == p[4].ToLower() &&
                     Veld(doc, "Geslachtsaanduiding").ToUpper() == p[5]) { resultaat = "J"; code = "0000"; melding = "Gegevens komen overeen"; }
            else { resultaat = "N"; code = "0002"; melding = "Gegevens komen niet overeen"; }

            string xml = "<Resultaat>" + resultaat + "</Resultaat><Melding Code=\"" + code + "\">" + melding + "</Melding>";
            if (p != null)
                xml += "<Antwoord><Adres>" + E("Straatnaam", p[7]) + E("Huisnummer", p[8]) + E("Huisletter", p[9]) + E("Postcode", p[10]) +
                       E("Woonplaatsnaam", p[11]) + E("GemeenteVanInschrijving", p[12]) + "</Adres><Persoon>" + E("BSN", p[0]) +
                       E("Geboortedatum", p[1]) + E("Voorletter", p[2]) + E("VoorvoegselGeslachtsnaam", p[3]) + E("Geslachtsnaam", p[4]) +
                       E("Geslachtsaanduiding", p[5]) + E("Voornamen", p[6]) + "</Persoon></Antwoord>";
            return new Antwoord(200, "text/xml; charset=utf-8",
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + operatie + "Response xmlns=\"" + NS + "\"><" +
                operatie + "AntwoordBericht>" + xml + "</" + operatie + "AntwoordBericht></" + operatie + "Response></s:Body></s:Envelope>");
        }

        static string E(string naam, string waarde)
        {
            return waarde == "" ? "" : "<" + naam + ">" + SecurityElement.Escape(waarde) + "</" + naam + ">";
        }
    }
}
