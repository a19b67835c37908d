using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.VisualBasic;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using SBVZ.OpvragenPersoonsgegevens;
using SBVZ.OpvragenVerifieren;

namespace SBVZ
{
    /// <summary>
    /// There is no main form, so the message loop started by Application.Run lasts until ExitThread
    /// is called from the Afsluiten menu item.
    /// </summary>
    public class SBVZApplicationContext : ApplicationContext
    {

        static readonly string DefaultTooltip = "ZENVOBEX SVBZ interface V1.7";
        /// <summary>
        /// Requests are picked up only with this extension. Answers are written under
        /// SchrijfExtentie and renamed back to this extension when done.
        /// </summary>
        static readonly string DataExtentie = "txt";
        static readonly string SchrijfExtentie = "tmp";
        /// <summary>
        /// This serial fragment is shared between vind_certificaten, which matches certificates
        /// against it, and VoerSerialPas_Click, which lets the user change it. It is persisted in
        /// the registry under SOFTWARE\SBVZ.
        /// </summary>
        public static String CertSerial = "";
       
        private String SBVZDirIn, SBVZDirUit, ZENVOBEXLokaal;
        /// <summary>
        /// Code page 1252 is used both to read request files and to write answer files, so both
        /// sides must use that encoding.
        /// </summary>
        private Encoding encoding = Encoding.GetEncoding(1252);
        /// <summary>
        /// This index stays 0 throughout this class, so the first certificate that
        /// vind_certificaten keeps is the one used.
        /// </summary>
        private int UziCertNummer = 0;
        private X509Certificate2Collection UZICerts;
        private X509Certificate2 UZICert;
        private OpvragenVerifieren.OpvragenVerifierenSoapClient opvragenverifieren_zeep;
        private OpvragenPersoonsgegevens.OpvragenPersoonsgegevensSoapClient opvragenpersoonsgegevens_zeep;

        /// <summary>
        /// The newest entry is at index 0. The list is kept so that an InfoForm opened later can be
        /// filled with every earlier message.
        /// </summary>
        private List<String> historie = new List<String>();
        private InfoForm MeldingsScherm = null;
        /// <summary>
        /// Prefixes the message with the local time, for example "14:03:07: 2 Certificaten
        /// gevonden". It stores the line in historie and also appends it to the message window when
        /// one exists.
        /// </summary>
        private void meld(String melding)
        {
            String tijd = DateTime.Now.ToString("HH:mm:ss");
            historie.Insert(0, tijd + ": " + melding);
            if (MeldingsScherm != null)
            {
                MeldingsScherm.VoegToe(tijd + ": " + melding);
            }
        }

        public SBVZApplicationContext()
        {
            InitializeContext();
        }


        private IContainer components;            // List of minor components
        private NotifyIcon notifyIcon;

        /// <summary>
        /// Reads a string value from HKEY_CURRENT_USER\SOFTWARE\&lt;Locatie&gt;. It returns Default
        /// when either the key or the value is absent, and otherwise the value converted with
        /// ToString.
        /// </summary>
        public static String LeesReg(String Locatie, String Sleutel, String Default)
        {
            String SleutelWaarde = null;
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\" + Locatie);
            if (regKey != null && (regKey.GetValue(Sleutel) != null))
                SleutelWaarde = regKey.GetValue(Sleutel).ToString();
            else
                SleutelWaarde = Default;
            return SleutelWaarde;
        }        // end of LeesReg

        /// <summary>
        /// Creates the key when it does not exist and stores the value as a registry string. Any
        /// exception is swallowed and reported as false.
        /// </summary>
        public static Boolean SchrijfReg(String Locatie, String Sleutel, String Waarde)
        {
            try
            {
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\" + Locatie + "\\");
                regKey.SetValue(Sleutel, Waarde, Microsoft.Win32.RegistryValueKind.String);
            }
            catch
            {
                return false;
            }
            return true;
        }        // end of SchrijfReg

        /// <summary>
        /// Looks in the current user's personal certificate store and keeps only certificates valid
        /// at this moment. A certificate is accepted when its issuer text contains a fixed
        /// organisation name after position 0, or when its serial number contains CertSerial after
        /// position 0. For example, serial "AB1234" with CertSerial "1234" is found at index 2 and
        /// kept, but CertSerial "AB12" is found at index 0 and not kept.
        /// </summary>
        private X509Certificate2Collection vind_certificaten()
        {
            X509Certificate2Collection certs = new X509Certificate2Collection();
            {
                X509Store oStore = new X509Store("MY", StoreLocation.CurrentUser);
                oStore.Open(OpenFlags.OpenExistingOnly);
                X509Certificate2Collection fcollection = oStore.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, false);
                // The stored serial is upper-cased here, because SerialNumber is compared
                // case-sensitively by IndexOf. An empty setting becomes "XXXX" before matching.
                CertSerial = LeesReg("SBVZ", "CertSerial", "").ToUpper();
                if (CertSerial == "") { CertSerial = "XXXX"; }
                String serial = "";
                foreach (X509Certificate2 cert in fcollection)
                {
                    serial = cert.SerialNumber;
                    if ((cert.Issuer.IndexOf("O=agentschap Centraal Informatiepunt Beroepen Gezondheidszorg") > 0) || serial.IndexOf(CertSerial) > 0)
                    {
                        certs.Add(cert);
                    }
                }
                meld(certs.Count.ToString() + " Certificaten gevonden");
                return certs;
            }
        }

        /// <summary>
        /// Returns the first certificate of the collection. On an empty collection it shows a
        /// message box before reading Current.
        /// </summary>
        private X509Certificate2 kies_certificaat(X509Certificate2Collection certs)
        {
            X509Certificate2Enumerator enumerator = certs.GetEnumerator();
            if (!enumerator.MoveNext())
            {
                System.Windows.Forms.MessageBox.Show("Geen UZI certificaat gevonden", "Certificaat probleem");
            }
            return (enumerator.Current);
        }

        /// <summary>
        /// Builds a client that uses HTTPS transport security and presents UZICert as the client
        /// certificate. Initieer and VerwerkBestand leave UZICert null when no certificate matched,
        /// and this method then assigns null.
        /// </summary>
        private OpvragenVerifieren.OpvragenVerifierenSoapClient maak_opvragenverifieren_zeep(X509Certificate2 UZICert)
        {
            var binding = new System.ServiceModel.BasicHttpBinding()
            {
                Security = { Mode = System.ServiceModel.BasicHttpSecurityMode.Transport, Transport = { ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Certificate } }
            };

            var endpoint = new System.ServiceModel.EndpointAddress("https://webservice.sbv-z.nl/cibg.sbv.interface.xis.webservice.mrt21/opvragenverifieren.asmx");
            var OpvragenVerifieren = new SBVZ.OpvragenVerifieren.OpvragenVerifierenSoapClient(binding, endpoint);
            OpvragenVerifieren.ClientCredentials.ClientCertificate.Certificate = UZICert;
            return OpvragenVerifieren;
        }
        /// <summary>
        /// Same construction as maak_opvragenverifieren_zeep. Only the service endpoint and the
        /// client type differ.
        /// </summary>
        private OpvragenPersoonsgegevens.OpvragenPersoonsgegevensSoapClient maak_opvragenpersoonsgegevens_zeep(X509Certificate2 UZICert)
        {
            var binding = new System.ServiceModel.BasicHttpBinding()
            {
                Security = { Mode = System.ServiceModel.BasicHttpSecurityMode.Transport, Transport = { ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Certificate } }
            };
            var endpoint = new System.ServiceModel.EndpointAddress("https://webservice.sbv-z.nl/cibg.sbv.interface.xis.webservice.mrt21/opvragenpersoonsgegevens.asmx");
            var OpvragenPersoonsgegevens = new SBVZ.OpvragenPersoonsgegevens.OpvragenPersoonsgegevensSoapClient(binding, endpoint);
            OpvragenPersoonsgegevens.ClientCredentials.ClientCertificate.Certificate = UZICert;
            return OpvragenPersoonsgegevens;
        }

        /// <summary>
        /// Returns 0 when the folder already exists or was just created. Returns 1 after showing a
        /// message box that describes the exception raised by CreateDirectory.
        /// </summary>
        private int check_maak_map(String map)
        {
            if (Directory.Exists(map))
            {
                return 0;
            }
            else
                try
                {
                    Directory.CreateDirectory(map);
                }
                catch (Exception e)
                {
                    String melding;

                    if (e is IOException)
                        melding = "Er is een naamprobleem bij het aanmaken van map " + map;
                    else if (e is UnauthorizedAccessException)
                        melding = "Er is een rechtenprobleem bij het aanmaken van map " + map;
                    else if (e is PathTooLongException)
                        melding = "De naam van map " + map + " is te lang";
                    else
                        melding = "Er is een fout opgetreden bij het aanmaken van map " + map + ": " + e.Message;
                    MessageBox.Show(melding + "\r\nNeem contact op met ZENVOBEX");
                    return 1;
                }
            return 0;
        }        // end of check_maak_map

        /// <summary>
        /// Runs at startup and again after the serial is changed, so the folder paths, the
        /// certificate and both SOAP clients are rebuilt each time. The data location comes from a
        /// registry value that the host application keeps under HKEY_CURRENT_USER.
        /// </summary>
        private void Initieer()
        {
            ZENVOBEXLokaal = (String)Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\VB and VBA Program Settings\\ZENVOBEXWind!\\StartUp", "ZENVOBEXDataLokaal", "");
            if (String.IsNullOrEmpty(ZENVOBEXLokaal))
            {
                System.Windows.Forms.MessageBox.Show("Locatie van ZENVOBEX niet gevonden");
                // ExitThreadCore hides the tray icon first. Environment.Exit then ends the process
                // immediately, so the constructor and Application.Run never continue.
                ExitThreadCore();
                Environment.Exit(1);
            }
            else
            {
                meld("ZENVOBEX data locatie gevonden");
            }

            String SBVZDir = Path.Combine(ZENVOBEXLokaal, "SBVZ");
            SBVZDirIn = Path.Combine(SBVZDir, "in");
            SBVZDirUit = Path.Combine(SBVZDir, "uit");

            // The || operator stops at the first folder that fails, so at most one message from
            // check_maak_map appears before this one.
            if (check_maak_map(SBVZDir) != 0 || check_maak_map(SBVZDirIn) != 0 || check_maak_map(SBVZDirUit) != 0)
            {
                System.Windows.Forms.MessageBox.Show("Niet alle mappen voor de SBVZ koppeling bestaan of konden worden aangemaakt.");
                ExitThreadCore();
                Environment.Exit(1);
            }
            else
            {
                meld("Alle mappen voor de SBVZ kopping zijn gevonden");
            }

            // When no certificate matches, UZICert becomes null rather than the process stopping,
            // and requests are still attempted with a client that has no certificate.
            UZICerts = vind_certificaten();
            if (UZICerts.Count > 0)
            {
                UZICert = UZICerts[UziCertNummer];
            }
            else
            {
                UZICert = null;
            }

            opvragenverifieren_zeep = maak_opvragenverifieren_zeep(UZICert);
            opvragenpersoonsgegevens_zeep = maak_opvragenpersoonsgegevens_zeep(UZICert);
        }        // end of Initieer


        /// <summary>
        /// Turns a failed service call into the short text written as "melding" in the answer file,
        /// while the full exception message goes to the history. On a SecurityNegotiationException
        /// both clients are rebuilt with the current UZICert, so the next request runs on fresh
        /// clients, which is why the caller's answer asks the user to try again.
        /// </summary>
        private String verzoekfout(Exception e)
        {
            String melding;
            if (e is System.Net.WebException)
            {
                meld("Fout in webverbinding: " + e.Message);
                melding = "Toegang tot de SBV server mislukt";
            }
            else if (e is System.ServiceModel.EndpointNotFoundException)
            {
                meld("Fout in webverbinding: " + e.Message);
                melding = "Toegang tot de SBV server mislukt";
            }
            else if (e is System.ServiceModel.Security.MessageSecurityException)
            {
                meld("Fout in webverbinding: " + e.Message);
                melding = "Kaartlezer niet gevonden 1";
            }
            else if (e is System.ServiceModel.Security.SecurityNegotiationException)
            {
                opvragenverifieren_zeep = maak_opvragenverifieren_zeep(UZICert);
                opvragenpersoonsgegevens_zeep = maak_opvragenpersoonsgegevens_zeep(UZICert);
                meld("Fout in webverbinding: " + e.Message);
                melding = "Probeer het nogmaals";
            }
            else
            {
                meld("Onbekende fout: " + e.Message);
                melding = "Er is iets onbekends fout gegaan: " + e.Message;
            }
            return melding;
        }        // end of verzoekfout

        /// <summary>
        /// Sends the bsn, geboortedatum, achternaam and geslacht values of the request. A key that
        /// is missing from the Hashtable yields null. On success it writes resultaat, status and
        /// melding from the first Melding entry, then an address block and a person block when the
        /// answer has them, and returns 0. Any exception writes resultaat F with status 9998 and
        /// returns 1.
        /// </summary>
        private int opvragenverifieren(Hashtable verzoek, StreamWriter schrijver)
        {
            OpvragenVerifieren.VraagTypePersoon persoon = new OpvragenVerifieren.VraagTypePersoon();
            persoon.BSN = (String)verzoek["bsn"];
            persoon.Geboortedatum = (String)verzoek["geboortedatum"];
            persoon.Geslachtsnaam = (String)verzoek["achternaam"];
            persoon.Geslachtsaanduiding = (String)verzoek["geslacht"];
            OpvragenVerifieren.OpvragenVerifierenVraagBericht probv = new OpvragenVerifieren.OpvragenVerifierenVraagBericht();
            probv.Vraag = new OpvragenVerifieren.OpvragenVerifierenVraagType();
            probv.Vraag.Persoon = persoon;
            OpvragenVerifieren.OpvragenVerifierenAntwoordBericht res = null;
            String melding = "";
            try
            {
                res = opvragenverifieren_zeep.OpvragenVerifieren(probv);
            }
            catch (Exception e)
            {
                melding = verzoekfout(e);
                schrijver.WriteLine("resultaat:" + "F");
                schrijver.WriteLine("status:9998");
                schrijver.WriteLine("melding:" + melding);
                return 1;
            }
            schrijver.WriteLine("resultaat:" + res.Resultaat);
            schrijver.WriteLine("status:" + res.Melding[0].Code);
            schrijver.WriteLine("melding:" + res.Melding[0].Value);
            // Each address field missing from the answer is written with an empty value, so every
            // key line is still present whenever the block is written.
            if (res.Antwoord != null)
                if (res.Antwoord.Adres != null)
                {
                    OpvragenVerifieren.AntwoordTypeAdres ala = res.Antwoord.Adres;
                    schrijver.WriteLine("straat:" + ((ala.Straatnaam != null) ? ala.Straatnaam.Value : ""));
                    schrijver.WriteLine("huisnr:" + ((ala.Huisnummer != null) ? ala.Huisnummer.Value : ""));
                    schrijver.WriteLine("huisnrtoev:" + ((ala.Huisletter != null) ? ala.Huisletter.Value : ""));
                    schrijver.WriteLine("postcode:" + ((ala.Postcode != null) ? ala.Postcode.Value : ""));
                    schrijver.WriteLine("woonplaats:" + ((ala.Woonplaatsnaam != null) ? ala.Woonplaatsnaam : ""));
                    schrijver.WriteLine("gemeente:" + ((ala.GemeenteVanInschrijving != null) ? ala.GemeenteVanInschrijving.Value : ""));
                }
            // The person block follows the address block, and fields absent from the answer are
            // again written with empty values.
            if (res.Antwoord != null)
                if (res.Antwoord.Persoon != null)
                {
                    OpvragenVerifieren.AntwoordTypePersoon apa = res.Antwoord.Persoon;
                    schrijver.WriteLine("bsn:" + ((apa.BSN != null) ? apa.BSN : ""));
                    schrijver.WriteLine("geboortedatum:" + ((apa.Geboortedatum != null) ? apa.Geboortedatum.Value : ""));
                    schrijver.WriteLine("voorletter:" + ((apa.Voorletter != null) ? apa.Voorletter.Value : ""));
                    schrijver.WriteLine("voorvoegsel:" + ((apa.VoorvoegselGeslachtsnaam != null) ? apa.VoorvoegselGeslachtsnaam.Value : ""));
                    schrijver.WriteLine("achternaam:" + ((apa.Geslachtsnaam != null) ? apa.Geslachtsnaam.Value : ""));
                    schrijver.WriteLine("geslacht:" + ((apa.Geslachtsaanduiding != null) ? apa.Geslachtsaanduiding.Value : ""));
                    schrijver.WriteLine("voornamen:" + ((apa.Voornamen != null) ? apa.Voornamen.Value : ""));
                }

            return 0;
        }        // end of opvragenverifieren

        /// <summary>
        /// Sends only the bsn value. It writes the same output layout and uses the same return
        /// codes (0 and 1, with 9998 on failure) as opvragenverifieren, so readers of the answer
        /// file can treat both kinds of answer alike.
        /// </summary>
        private int opvragenpersoonsgegevens(Hashtable verzoek, StreamWriter schrijver)
        {
            OpvragenPersoonsgegevens.OpvragenPersoonsgegevensVraagType persoon = new OpvragenPersoonsgegevens.OpvragenPersoonsgegevensVraagType();
            persoon.BSN = (String)verzoek["bsn"];
            OpvragenPersoonsgegevens.OpvragenPersoonsgegevensVraagBericht probv = new OpvragenPersoonsgegevens.OpvragenPersoonsgegevensVraagBericht();
            probv.Vraag = persoon;
            OpvragenPersoonsgegevens.OpvragenPersoonsgegevensAntwoordBericht res = null;

            String melding = "";
            try
            {
                res = opvragenpersoonsgegevens_zeep.OpvragenPersoonsgegevens(probv);
            }
            catch (Exception e)
            {
                melding = verzoekfout(e);
                schrijver.WriteLine("resultaat:" + "F");
                schrijver.WriteLine("status:9998");
                schrijver.WriteLine("melding:" + melding);
                return 1;
            }
            schrijver.WriteLine("resultaat:" + res.Resultaat);
            schrijver.WriteLine("status:" + res.Melding[0].Code);
            schrijver.WriteLine("melding:" + res.Melding[0].Value);
            if (res.Antwoord != null)
                if (res.Antwoord.Adres != null)
                {
                    OpvragenPersoonsgegevens.AntwoordTypeAdres ala = res.Antwoord.Adres;
                    schrijver.WriteLine("straat:" + ((ala.Straatnaam != null) ? ala.Straatnaam.Value : ""));
                    schrijver.WriteLine("huisnr:" + ((ala.Huisnummer != null) ? ala.Huisnummer.Value : ""));
                    schrijver.WriteLine("huisnrtoev:" + ((ala.Huisletter != null) ? ala.Huisletter.Value : ""));
                    schrijver.WriteLine("postcode:" + ((ala.Postcode != null) ? ala.Postcode.Value : ""));
                    schrijver.WriteLine("woonplaats:" + ((ala.Woonplaatsnaam != null) ? ala.Woonplaatsnaam : ""));
                    schrijver.WriteLine("gemeente:" + ((ala.GemeenteVanInschrijving != null) ? ala.GemeenteVanInschrijving.Value : ""));
                }
            if (res.Antwoord != null)
                if (res.Antwoord.Persoon != null)
                {
                    OpvragenPersoonsgegevens.AntwoordTypePersoon apa = res.Antwoord.Persoon;
                    schrijver.WriteLine("bsn:" + ((apa.BSN != null) ? apa.BSN : ""));
                    schrijver.WriteLine("geboortedatum:" + ((apa.Geboortedatum != null) ? apa.Geboortedatum.Value : ""));
                    schrijver.WriteLine("voorletter:" + ((apa.Voorletter != null) ? apa.Voorletter.Value : ""));
                    schrijver.WriteLine("voorvoegsel:" + ((apa.VoorvoegselGeslachtsnaam != null) ? apa.VoorvoegselGeslachtsnaam.Value : ""));
                    schrijver.WriteLine("achternaam:" + ((apa.Geslachtsnaam != null) ? apa.Geslachtsnaam.Value : ""));
                    schrijver.WriteLine("geslacht:" + ((apa.Geslachtsaanduiding != null) ? apa.Geslachtsaanduiding.Value : ""));
                    schrijver.WriteLine("voornamen:" + ((apa.Voornamen != null) ? apa.Voornamen.Value : ""));
                }
            return 0;
        }        // end of opvragenpersoonsgegevens

        /// <summary>
        /// Handles one request file named relative to SBVZDirIn and writes its answer under the
        /// same name in SBVZDirUit. UZICert is refreshed before each file, but the SOAP clients are
        /// only rebuilt with it in Initieer and in verzoekfout. The status counter is accumulated
        /// but not returned.
        /// </summary>
        private void VerwerkBestand(String bestand)
        {
            UZICerts = vind_certificaten();
            if (UZICerts.Count > 0)
            {
                UZICert = UZICerts[UziCertNummer];
            }
            else
            {
                UZICert = null;
            }
            meld("Bestand om te verwerken '" + bestand + "'");
            // Blocks the calling thread for 200 ms before opening the file. With the timer, this
            // is the UI thread; with the watcher, it is a thread-pool thread.
            System.Threading.Thread.Sleep(200);
            // Every occurrence of ".txt" is replaced, for example "123.txt" becomes "123.tmp", and
            // "a.txt.txt" becomes "a.tmp.tmp".
            String dest = bestand.Replace("." + DataExtentie, "." + SchrijfExtentie);
            int status = 0;
            try
            {
                // FileShare.ReadWrite lets the file be opened even while another process still has
                // it open for writing.
                using (Stream lezen = File.Open(Path.Combine(SBVZDirIn, bestand), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    StreamReader lezer = new StreamReader(lezen, encoding);
                    Hashtable verzoek = new Hashtable();
                    String regel;
                    while ((regel = lezer.ReadLine()) != null)
                    {
                        // Splits only at the first colon, so "melding:a:b" gives the key "melding"
                        // and the value "a:b". The value is trimmed but the key is not. Lines
                        // without a colon are ignored. A repeated key makes Hashtable.Add throw
                        // ArgumentException, which the IOException handlers do not catch, although
                        // the outer finally still runs.
                        String[] delen = regel.Split(new char[] { ':' }, 2);
                        if (delen.Length == 2)
                        {
                            verzoek.Add(delen[0], delen[1].Trim());
                        }
                    }
                    meld("Opdracht " + verzoek["vraagtype"] + " voor patiënt " + verzoek["jdsid"] + " gestart.");
                    // The input is closed here, before the answer is written, so the file is no
                    // longer held open by this process when it is deleted later.
                    lezen.Close();
                    try
                    {

                        if (File.Exists(Path.Combine(SBVZDirUit, dest)))
                        {
                            File.Delete(Path.Combine(SBVZDirUit, dest));
                        }
                        using (Stream wegschrijven = File.Create(Path.Combine(SBVZDirUit, dest)))
                        {
                            StreamWriter schrijver = new StreamWriter(wegschrijven, encoding);
                            // The answer always starts by echoing the request's vraagtype and
                            // jdsid, even when the type is unknown.
                            schrijver.WriteLine("vraagtype:" + verzoek["vraagtype"]);
                            schrijver.WriteLine("jdsid:" + verzoek["jdsid"]);
                            // Both spellings of the verification type go to the same handler. A
                            // missing vraagtype is a null string and falls to the default branch,
                            // which writes status 9999.
                            switch ((String)verzoek["vraagtype"])
                            {
                                case "opvragenverifieren":
                                    status = status + opvragenverifieren(verzoek, schrijver);
                                    break;
                                case "opvraagenverifieren":
                                    status = status + opvragenverifieren(verzoek, schrijver);
                                    break;
                                case "opvragenpersoonsgegevens":
                                    status = status + opvragenpersoonsgegevens(verzoek, schrijver);
                                    break;
                                default:
                                    schrijver.WriteLine("resultaat:" + "F");
                                    schrijver.WriteLine("status:" + "9999");
                                    schrijver.WriteLine("melding:" + "Onbekend vraagtype");
                                    break;
                            }
                            // The StreamWriter is never disposed, so this Flush is what moves its
                            // buffered text into the file. Closing only the underlying stream
                            // would lose that text.
                            schrijver.Flush();
                            wegschrijven.Close();
                            meld("Opdracht " + verzoek["vraagtype"] + " voor patiënt " + verzoek["jdsid"] + " beëindigd.");
                        }
                    }
                    catch (IOException e)
                    {
                        meld("Er ging iets fout bij het wegschrijven: " + e.Message);
                        status++;
                    }
                    finally
                    {
                        // This runs even after a write IOException, so the .tmp file takes the
                        // request's .txt name in the output folder whether or not it is complete.
                        try
                        {
                            Microsoft.VisualBasic.FileSystem.Rename(Path.Combine(SBVZDirUit, dest), Path.Combine(SBVZDirUit, bestand));
                        }
                        catch (IOException e)
                        {
                            meld("Er ging iets fout bij het hernoemen: " + e.Message);
                        }
                    }
                }
            }

            catch (IOException e)
            {
                meld("Er ging iets fout bij het inlezen: " + e.Message);
                status++;
            }
            finally
            {
                // The request file is deleted after success and after failure alike, so a later
                // scan does not pick it up again, unless the delete itself fails.
                try
                {
                    File.Delete(Path.Combine(SBVZDirIn, bestand));
                }
                catch (IOException e)
                {
                    meld("Er ging iets fout bij het verwijderen: " + e.Message);
                }
            }
        }        // end of VerwerkBestand

        /// <summary>
        /// Processes the .txt entries that exist at the moment of the scan, one after another on
        /// the calling thread.
        /// </summary>
        private void HoofdLus()
        {
            foreach (String fileName in Directory.GetFileSystemEntries(SBVZDirIn, "*." + DataExtentie))
            {
                VerwerkBestand(Path.GetFileName(fileName));
            }
        }        // HoofdLus

        /// <summary>
        /// Only renames are watched, so a request file appears here only when it is renamed to a
        /// .txt name, not when a .txt file is created directly. FileSystemWatcher raises this on a
        /// thread-pool thread, not on the UI thread.
        /// </summary>
        private void BestandHernoemd(object source, RenamedEventArgs e)
        {
            if (e.Name.EndsWith("." + DataExtentie))
            {
                VerwerkBestand(e.Name);
            }
        }        // end of BestandHernoemd

        /// <summary>
        /// Builds the tray icon and menu, then runs Initieer, which may exit the process. HoofdLus
        /// clears the backlog before the watcher or timer is started.
        /// </summary>
        private void InitializeContext()
        {
            components = new System.ComponentModel.Container();
            notifyIcon = new NotifyIcon(components)
            {
                ContextMenuStrip = new ContextMenuStrip(),
                Icon = Resources.Resource1.SBVZ,
                Text = DefaultTooltip,
                Visible = true
            };
            notifyIcon.ContextMenuStrip.Items.Add(new ToolStripSeparator());
            notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem("&Afsluiten", null, Afsluiten_Click));
            notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem("&Meldingen", null, Meldingen_Click));
            notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem("&Voer Serial pas in", null, VoerSerialPas_Click));
            notifyIcon.ContextMenuStrip.Items.Add(new ToolStripSeparator());
            notifyIcon.ContextMenuStrip.Opening += new CancelEventHandler(ContextMenuStrip_Opening);
            notifyIcon.ContextMenuStrip.AutoClose = true;
            notifyIcon.ContextMenuStrip.Visible = false;
            notifyIcon.DoubleClick += new EventHandler(notifyIcon_DoubleClick);

            Initieer();
            HoofdLus();

            // The comparison is case-insensitive through ToUpper, so a location such as
            // "c:\jdsdata" also selects the watcher. Every other location uses the polling timer.
            if (ZENVOBEXLokaal.ToUpper() == "C:\\JDSDATA")
            {
                meld("Controle middels filechange " + ZENVOBEXLokaal);
                FileSystemWatcher watcher = new FileSystemWatcher();
                watcher.Path = SBVZDirIn;
                watcher.Filter = "*." + DataExtentie;
                // Add event handler.
                watcher.Renamed += new RenamedEventHandler(BestandHernoemd);
                watcher.EnableRaisingEvents = true;
            }
            else
            {
                meld("Controle middels Timer " + ZENVOBEXLokaal);
                // The WinForms timer ticks on the thread that runs the message loop, the same
                // thread that runs the menu handlers.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                // HoofdLus runs on the UI thread every 400 ms, so the tray menu does not respond
                // while a service call for a file is in progress.
                timer.Interval = 400;  // 400 ms
                timer.Tick += Each_Tick;
                timer.Start();
            }
        }        // end of InitializeContext

        /// <summary>
        /// Shows a modal dialog and returns the button that was pressed. The ref value is both the
        /// initial text and the result, and it is overwritten with the text box content even when
        /// Cancel is chosen. The width is at least 300, or the label's right edge plus 10, for
        /// example 360 for a label ending at 350.
        /// </summary>
        public static DialogResult InputBox(string title, string promptText, ref string value)
        {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            form.Text = title;
            label.Text = promptText;
            textBox.Text = value;

            buttonOk.Text = "OK";
            buttonCancel.Text = "Cancel";
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;

            label.SetBounds(9, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);

            label.AutoSize = true;
            textBox.Anchor = textBox.Anchor | AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            form.ClientSize = new System.Drawing.Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            form.ClientSize = new System.Drawing.Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            DialogResult dialogResult = form.ShowDialog();
            value = textBox.Text;
            form.Dispose();
            return dialogResult;
        }

        /// <summary>
        /// Stores the entered serial without its first two characters, for example "AB1234" becomes
        /// "1234", then re-initialises and handles pending requests. Cancel, or OK on the value shown,
        /// keeps the stored serial.
        /// </summary>
        private void VoerSerialPas_Click(Object sender, EventArgs e)
        {
            CertSerial = LeesReg("SBVZ", "CertSerial", "");
            if (CertSerial == "") { CertSerial = "XXXX"; }
            String getoond = CertSerial;
            // The ref argument writes the edited text straight into CertSerial. On Cancel or an
            // unchanged value, that text stays in the static field without being stored in the
            // registry.
            if (InputBox("Serial", "Geef het serialnummer van de pas", ref CertSerial) != DialogResult.OK || CertSerial == getoond) { return; }
            if (CertSerial.Length >= 2)
            {
                // A two-character entry becomes empty and a one-character entry is kept whole.
                // Trim happens only after the cut, so " AB12" loses " A" and is stored as "B12".
                CertSerial = CertSerial.Substring(2, CertSerial.Length - 2);
            }
            SchrijfReg("SBVZ", "CertSerial", CertSerial.Trim());
            // Initieer selects the certificate again against the new serial and rebuilds both
            // clients before pending files are handled.
            Initieer();
            HoofdLus();

        }
        /// <summary>
        /// Timer handler that rescans the input folder on each tick.
        /// </summary>
        public void Each_Tick(Object sender, EventArgs e)
        {
            this.HoofdLus();
        }

        /// <summary>
        /// The menu is created with Visible false, so each opening sets it visible and never
        /// cancels it.
        /// </summary>
        private void ContextMenuStrip_Opening(Object sender, CancelEventArgs e)
        {
            e.Cancel = false;
            notifyIcon.ContextMenuStrip.Visible = true;
        }

        /// <summary>
        /// A double click only shows the version text that is also used as the tooltip.
        /// </summary>
        private void notifyIcon_DoubleClick(Object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show(DefaultTooltip);
        }

        /// <summary>
        /// The container holds the NotifyIcon, because it was created with components, so disposing
        /// the container also disposes the icon.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
        }

        /// <summary>
        /// ExitThread leads to ExitThreadCore, which ends the message loop, so Application.Run
        /// returns and Main finishes.
        /// </summary>
        private void Afsluiten_Click(Object sender, EventArgs e)
        {
            ExitThread();
        }
        /// <summary>
        /// Reuses an open message window. When none exists or the last one was closed, a new one is
        /// created and filled with the full history, and later meld calls append to it through
        /// VoegToe.
        /// </summary>
        private void Meldingen_Click(Object sender, EventArgs e)
        {
            if (MeldingsScherm == null || MeldingsScherm.is_gesloten())
            {
                MeldingsScherm = new InfoForm();
                MeldingsScherm.VulTekst(historie);
            }
            MeldingsScherm.Visible = true;
            MeldingsScherm.WindowState = FormWindowState.Normal;
        }
        /// <summary>
        /// The tray icon is hidden before the loop ends, so it disappears from the notification
        /// area as soon as the application stops.
        /// </summary>
        protected override void ExitThreadCore()
        {
            notifyIcon.Visible = false;
            base.ExitThreadCore();
        }
    }
}
