using Microsoft.Win32;
using Newtonsoft.Json;
using static ValneVan.JSONZalsabexOBJ;
using static ValneVan.JSONZorgSomOBJ;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;

namespace ValneVan
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [ComVisibleAttribute(true)]
    public class ZalsabexForm : Form
    {

        WebBrowser ZalsabexBrowser = new WebBrowser();
        string thejson = "";
        /// <summary>
        /// Returns false instead of throwing, so callers can ignore a failed start.
        /// </summary>
        bool StartExeOrURLOrFolder(string start, string Arguments = "")
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = start,
                    Arguments = Arguments
                };
                Process.Start(startInfo);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void MaakMenu()
        {
            MainMenu menu1 = new MainMenu();

            if (Versie2)
            {
                MenuItem PDFmenu;
                PDFmenu = new MenuItem();
                PDFmenu.Text = "Opslaan als PDF";
                PDFmenu.Click += new EventHandler(menuPDF);
                menu1.MenuItems.Add(PDFmenu);

            }
            else
            {
                MenuItem bestand1 = new MenuItem();
                bestand1.Text = "Bestand";
                bestand1.MenuItems.Add("Verversen", new EventHandler(menuVerversen_Click));
                bestand1.MenuItems.Add("Afsluiten", new EventHandler(menuAfsluiten_Click));
                menu1.MenuItems.Add(bestand1);
                //
                MenuItem bewerken1 = new MenuItem();
                bewerken1.Text = "Bewerken";
                bewerken1.MenuItems.Add("Instellingen", new EventHandler(menuInstellingen_Click));
                menu1.MenuItems.Add(bewerken1);
                //
                MenuItem help1 = new MenuItem();
                help1.Text = "Help";
                help1.MenuItems.Add("Over", new EventHandler(menuOver_Click));
                menu1.MenuItems.Add(help1);
            }
            Menu = menu1;
        }

        private void menuPDF(System.Object sender, System.EventArgs e)
        {
            // The PDF is requested again with the same JSON. It is written to ZalsabexPDFFilename,
            // which is set only while parsing patid, so a request without patid has no file name.
            // The message shows even if nothing was written, and an exception ends here uncaught.
            GetFromZalsabex(thejson, false);
            MessageBox.Show("Gegevens als .PDF opgeslagen");
        }

        #region "ZALSABEX"
        public enum eVerzInfSys
        {
            ZALSABEX2021_PDF = 0,
            ZALSABEX2021_HTML = 1,
            ZORGSOM2021 = 2
        }
        public static eVerzInfSys VerzInfSys = eVerzInfSys.ZALSABEX2021_HTML;
        public static bool InDebugMode = false;
        private string berekeningurl;
        private string ZALSABEX_PDF_URL = "https://api.piensupport.nl/calculation/v1/reimbursement/pdf";
        private string ZALSABEX_HTML_URL = "https://api.piensupport.nl/calculation/v1/reimbursement/html";
        private string ZORGSOM_HTML_URL = "https://start.zorgsomonline.nl/update_patient";
        private string ZORGSOM_HTML_URL_TEST = "https://start.zorgsomonline.nl/update_patient";

        private bool Versie2 = true;
        private string pienbase;
        private string pdf_map;
        private string pdf_basis;
        private string SendJSON;
        private string PatNr = "";
        private string ZalsabexPDFFilename;
        private string DeHTML = "";
        /// <summary>
        /// This runs at construction. The ZALSABEX path exits when the store holds no matching
        /// certificate.
        /// </summary>
        X509Certificate2Collection ZalsabexCerts = vind_certificaten();

        private static X509Certificate2Collection vind_certificaten()
        {
            X509Certificate2Collection lZalsabexCerts = new X509Certificate2Collection();
            X509Store store = new X509Store("MY", StoreLocation.CurrentUser);
            store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2Collection certificates = store.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, false);
            foreach (X509Certificate2 certificate in certificates)
            {
                // IndexOf > 0 only matches when "CN=ZALSABEX" is not at the very start of the issuer
                // string. Only certificates valid right now are kept.
                if (certificate.Issuer.ToUpper().IndexOf("CN=ZALSABEX") > 0)
                {
                    lZalsabexCerts.Add(certificate);
                }
            }
            return lZalsabexCerts;
        }


     [STAThread]
        static int Main()
        {
            Application.EnableVisualStyles();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZalsabexForm));

            string[] args;
            args = Environment.GetCommandLineArgs();
            string objname="";
            string param1 = "";
            // param1 is always "" here, so this only checks for exactly two arguments after the
            // executable: a mode name and the parameter string.
            if (args.Length != 3 && param1 == "")
            {
                MessageBox.Show("Dit programma wordt voor u vanuit ZENVOBEX gestart.");
                return 1;
            }
            if (param1 == "")
            {
                objname = args[1];
                param1 = args[2];
            }

            //
            Application.Run(new ZalsabexForm(objname,param1) { Size = new Size(1024,800),WindowState= FormWindowState.Maximized,Text="Verzekering Viewer" , Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon") });
            return 0;
        }
        private ZalsabexForm(string wie, string deparm)
        {
            // A missing registry value yields just "Special", which is the not-found test. The
            // value is expected to end in a path separator, since "Special" is appended directly.
            pdf_map = (string)Registry.GetValue(@"HKEY_CURRENT_USER\Software\VB and VBA Program Settings\ZENVOBEXWind!\StartUp", "Lokatie", "") + "Special";
            if (pdf_map == "Special")
            {
                MessageBox.Show("Locatie van ZENVOBEX niet gevonden");
                // Close() in the constructor does not stop it; the remaining setup still runs.
                Close();
            }
            MaakMenu();

            wie = wie.ToUpper();
            if (wie == "PIENV3")
            {
                // Exit rather than Close: the form is not running yet, and without a client
                // certificate every request would fail.
                if (ZalsabexCerts.Count == 0)
                {
                    MessageBox.Show("Geen gelding ZALSABEX certificaat gevonden op deze pc.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    System.Environment.Exit(1);
                }
                thejson = GenereerZALSABEXSendJSON(deparm);
                // This runs synchronously in the constructor. A network error or an HTTP error
                // status throws here before the form exists.
                string html = GetFromZalsabex(thejson, true);
                ZalsabexBrowser.DocumentText = html;
            }
            if (wie == "ZORGSOMV3")
            {
                string Token = GetValueFrom("token=", "&", deparm);
                thejson = GenereerZORGSOMSendJSON(deparm);
                // This depends on the indented Json.NET layout and on pakketcodes being followed
                // by another property. An empty package list means coverage was never checked in
                // the practice program.
                if (thejson.IndexOf("\"pakketcodes\": [],") > 0)
                {
                    MessageBox.Show("Voer eerst een COV controle uit bij deze patient.","Verzekering viewer foutmelding",MessageBoxButtons.OK,MessageBoxIcon.Error);
                    System.Environment.Exit(1);
                }

                string url = ZORGSOM_HTML_URL;
                GetFromZorgSom(thejson, Token);

                // This swaps the last path segment for a patient query. Example:
                // ".../update_patient" becomes ".../?patient=123". PatNr is filled only when patid
                // was present.
                url = url.Substring(0, url.LastIndexOf('/')) + "/?patient=" + PatNr;
                StartExeOrURLOrFolder(url);
                // The ZorgSom path never shows the form. The process exits once the browser has
                // been started, even when the post failed.
                System.Environment.Exit(1);
            }
            ZalsabexBrowser.Dock = DockStyle.Fill;
            Controls.Add(ZalsabexBrowser);
            Load += new System.EventHandler(ZalsabexForm_Load);
        }

        private string GenereerZORGSOMSendJSON(string Param)
        {
            JSONZorgSomOBJ.Root MainObject = new JSONZorgSomOBJ.Root();
            JSONZorgSomOBJ.Patient MainPatient = new JSONZorgSomOBJ.Patient();
            List<Pakket_code> Pakket_codes = new List<Pakket_code>();
            List<treatment> treatments = new List<treatment>();
            Dictionary<int,List<treatment>> Plannen = new Dictionary<int, List<treatment>>();
            List<treatment> Plan = null;
            int teller = 0;
            int codeerdteller = 0;
            string code;
            string uzovi;
            string eropkomende = "eerste";
            uzovi = "";
            // Param has the form name=value&name=value. Parsing stops at the first empty segment,
            // so "&&" ends the loop early. Values that themselves contain '=' are cut at the
            // second '='.
            while (eropkomende != "")
            {
                teller++;
                eropkomende = GetCSVValue(Param, teller, '&');
                if (eropkomende == "") break;
               
                string veldnaam = GetCSVValue(eropkomende, 1, '=');
                string veldwaarde = GetCSVValue(eropkomende, 2, '=');
                switch (veldnaam)
                {
                    case "patid":
                        MainPatient.id = veldwaarde;
                        PatNr = MainPatient.id;
                        break;
                    case "geboortedatum":
                        // The date is expected as dd?mm?yyyy, ten characters. It is rearranged to
                        // yyyy?mm?dd with the original separator kept. Example: "31-12-1980"
                        // becomes "1980-12-31". Shorter input throws.
                        MainPatient.date_of_birth = veldwaarde.Substring(6, 4) + veldwaarde.Substring(2, 4) + veldwaarde.Substring(0, 2);
                        break;
                    case "UZOVIBasis":
                        uzovi = veldwaarde;
                        break;
                    case "PakketcodeBasis":
                        {
                            codeerdteller = 1;
                            code = GetCSVValue(veldwaarde, codeerdteller, ';');
                            while (code != "")
                            {
                                ValneVan.JSONZorgSomOBJ.Pakket_code Pakket = new Pakket_code();
                                // uzovi is read at this point, so UZOVIBasis must come before the
                                // package codes in the parameter string. Otherwise the packages
                                // are sent with an empty code.
                                Pakket.UZOVI = uzovi;
                                // The start date is always 1 January of the current year, whatever
                                // the real policy start is.
                                Pakket.Ingangsdatum = DateTime.Now.ToString("yyyy") + "-01-01";
                                Pakket.Pakketcode = code;
                                Pakket.Labelnaam = GetValueFrom("PakketnaamBasis=", "&", Param);
                                Pakket_codes.Add(Pakket);
                                codeerdteller++;
                                code = GetCSVValue(veldwaarde, codeerdteller, ';');
                            }
                            break;
                        }
                    case "PakketcodeAanvullend":
                        {
                            codeerdteller = 1;
                            code = GetCSVValue(veldwaarde, codeerdteller, ';');
                            while (code != "")
                            {
                                ValneVan.JSONZorgSomOBJ.Pakket_code Pakket = new Pakket_code();
                                Pakket.UZOVI = uzovi;
                                Pakket.Ingangsdatum = DateTime.Now.ToString("yyyy") + "-01-01";
                                Pakket.Pakketcode = code;
                                Pakket.Labelnaam = GetValueFrom("PakketnaamAanvullend=", "&", Param);
                                Pakket_codes.Add(Pakket);
                                codeerdteller++;
                                code = GetCSVValue(veldwaarde, codeerdteller, ';');
                            }
                            break;
                        }
                    case "behandelingen":
                        // Both regular and declared treatments go into one history list. The
                        // gedecl flag is ignored on this path.
                        treatments = VerwBehZS(treatments, veldwaarde, -1, false);
                        break;
                    case "behandelingenGedecl":
                        treatments = VerwBehZS(treatments, veldwaarde, -1, false);
                        break;
                    case "Plan01":
                        // Each plan gets its own list, keyed by plan number. Empty plans are left
                        // out. A second PlanNN field with the same number would make
                        // Dictionary.Add throw.
                        Plan = new List<treatment>(VerwBehZS(new List<treatment>(), veldwaarde, 1, false));
                        if (Plan.Count > 0)
                        {
                            Plannen.Add(1, Plan);
                        }
                        break;
                    case "Plan02":
                        Plan = new List<treatment>(VerwBehZS(new List<treatment>(), veldwaarde, 2, false));
                        if (Plan.Count > 0)
                        {
                            Plannen.Add(2, Plan);
                        }
                        break;
                    case "Plan03":
                        Plan = new List<treatment>(VerwBehZS(new List<treatment>(), veldwaarde, 3, false));
                        if (Plan.Count > 0)
                        {
                            Plannen.Add(3, Plan);
                        }
                        break;
                    case "Plan04":
                        Plan = new List<treatment>(VerwBehZS(new List<treatment>(), veldwaarde, 4, false));
                        if (Plan.Count > 0)
                        {
                            Plannen.Add(4, Plan);
                        }
                        break;
                    case "Plan05":
                        Plan = new List<treatment>(VerwBehZS(new List<treatment>(), veldwaarde, 5, false));
                        if (Plan.Count > 0)
                        {
                            Plannen.Add(5, Plan);
                        }
                        break;
                    case "Plan06":
                        Plan = new List<treatment>(VerwBehZS(new List<treatment>(), veldwaarde, 6, false));
                        if (Plan.Count > 0)
                        {
                            Plannen.Add(6, Plan);
                        }
                        break;
                    case "Plan07":
                        Plan = new List<treatment>(VerwBehZS(new List<treatment>(), veldwaarde, 7, false));
                        if (Plan.Count > 0)
                        {
                            Plannen.Add(7, Plan);
                        }
                        break;
                    case "Plan08":
                        Plan = new List<treatment>(VerwBehZS(new List<treatment>(), veldwaarde, 8, false));
                        if (Plan.Count > 0)
                        {
                            Plannen.Add(8, Plan);
                        }
                        break;
                    case "Plan09":
                        Plan = new List<treatment>(VerwBehZS(new List<treatment>(), veldwaarde, 9, false));
                        if (Plan.Count > 0)
                        {
                            Plannen.Add(9, Plan);
                        }
                        break;
                    case "Plan10":
                        Plan = new List<treatment>(VerwBehZS(new List<treatment>(), veldwaarde, 10, false));
                        if (Plan.Count > 0)
                        {
                            Plannen.Add(10, Plan);
                        }
                        break;
                    case "ZENVOBEXWindVersie":
                        break;
                    case "KoppelingVersie":
                        break;
                    case "PakketnaamBasis":
                        break;
                    case "UZOVIAanvullend":
                        break;
                    case "PakketnaamAanvullend":
                        break;
                    default:
                        if (InDebugMode) MessageBox.Show("veldnaam :" + veldnaam + " is niet bekend.");
                        break;
                }
               
            }

            MainObject.patient = MainPatient;
            MainObject.pakketcodes = Pakket_codes;
            MainObject.plans = Plannen;
            MainObject.history = treatments.ToArray();

            return JsonConvert.SerializeObject(MainObject,Formatting.Indented);
        }

        private List<treatment> VerwBehZS(List<treatment> lDeTransactions, string veldwaarde, int beh_plan, bool gedecl)
        {

            treatment Transaction;
            int teller = 1;
            string b = GetCSVValue(veldwaarde, teller, '-');
            while (b != "")
            {
                Transaction = new treatment();
                Transaction.date = DateTime.Now.ToString("yyyy-MM-dd");
          
                List<int> plannen = new List<int>();
                // Field 2 is the element number; 0 means none, so the list is left empty. A
                // non-numeric value throws.
                if (int.Parse(GetCSVValue(b, 2, '_')) != 0)
                {
                    plannen.Add(int.Parse(GetCSVValue(b, 2, '_')));
                }
               
                Transaction.elements = plannen;
                Transaction.treatment_code = GetCSVValue(b, 1, '_');
                Transaction.quantity = int.Parse(GetCSVValue(b, 3, '_'));
                if (GetCSVValue(b, 4, '_') == "NULL")
                {
                    Transaction.treatment_cost = 0;
                }
                else
                {
                    // Amounts arrive in cents. Example: "2500" becomes 25. float.Parse follows the
                    // current culture, and any other text than "NULL" that is not a number throws.
                    Transaction.treatment_cost = float.Parse(GetCSVValue(b, 4, '_')) / 100;
                }
                float tkKosten = GetTKKosten(veldwaarde, teller);
                if (tkKosten > 0)
                {
                    Transaction.material_cost = tkKosten / 100;
                }
                // Entries whose code ends in "00" after the first character carry the technical
                // cost of the entry before them. They are added to that entry through GetTKKosten
                // and never sent as treatments of their own. Substring(1) throws on an empty code.
                if(Transaction.treatment_code.Substring(1) != "00")
                {
                    lDeTransactions.Add(Transaction);
                }
               
                teller++;
                b = GetCSVValue(veldwaarde, teller, '-');
            }

            return lDeTransactions;
        }

        private List<Transaction> VerwBeh(List<Transaction> lDeTransactions, string veldwaarde, int beh_plan, bool gedecl)
        {


            Transaction Transaction;

            int teller = 1;
            string b = GetCSVValue(veldwaarde, teller, '-');
            while (b != "")
            {
                Transaction = new Transaction();
                Transaction.date = DateTime.Now.ToString("yyyy-MM-dd");
                Transaction.done = gedecl;

                Transaction.product = new Product() { productCode = GetCSVValue(b, 1, '_'), careType = "MZ" };
                if (GetCSVValue(b, 2, '_') != "0")
                {
                    Transaction.elementNumber = GetCSVValue(b, 2, '_');
                }
                Transaction.quantity = int.Parse(GetCSVValue(b, 3, '_'));
                if (GetCSVValue(b, 4, '_') == "NULL")
                {
                    Transaction.unitPrice = 0;
                }
                else
                {
                    // Unlike the ZorgSom path, the price is passed on in cents as an int. A
                    // decimal value throws here.
                    Transaction.unitPrice = int.Parse(GetCSVValue(b, 4, '_'));
                }
                var tkKosten = GetTKKosten(veldwaarde, teller);
                if (tkKosten > 0)
                {
                    Transaction.technicalCosts = tkKosten;
                }
                // Same rule as VerwBehZS: a "x00" code only holds the preceding entry's technical
                // cost and is not sent as its own transaction.
                if (Transaction.product.productCode.Substring(1) != "00")
                {
                    lDeTransactions.Add(Transaction);
                }
               
                teller++;
                b = GetCSVValue(veldwaarde, teller, '-');
            }
            return lDeTransactions;

        }

        private string GetValueFrom(string v1, string v2, string param)
        {
            string Value;
            int positie;
            positie = param.IndexOf(v1);

            if (positie == -1) return "";
            Value = param.Substring(positie + v1.Length);
            positie = Value.IndexOf(v2);
            if (positie > -1)
            {
                Value = Value.Substring(0, positie);
            }
            return Value;
        }

        private string GenereerZALSABEXSendJSON(string Param)
        {
            JSONZalsabexOBJ.Root MainObject = new JSONZalsabexOBJ.Root();
            JSONZalsabexOBJ.Patient MainPatient = new JSONZalsabexOBJ.Patient();
            List<Transaction> Transactions = new List<Transaction>();
            TreatmentPlan TreatmentPlan = new TreatmentPlan();
            List<Insurance> Insurances = new List<Insurance>();
            Random random;

            string aanvullenduzovi;
            string hoofduzovi;

            hoofduzovi = "";
            aanvullenduzovi = "";
            int teller = 0;
            int codeerdteller = 0;
            string eropkomende = "eerste";
            string code;
            code = "";
            while (eropkomende != "")
            {
                teller++;
                eropkomende = GetCSVValue(Param, teller, '&');
                if (eropkomende == "") break;
                string veldnaam = GetCSVValue(eropkomende, 1, '=');
                string veldwaarde = GetCSVValue(eropkomende, 2, '=');
                switch (veldnaam)
                {
                    case "patid":
                        MainPatient.reference = veldwaarde;
                        // The folder is looked up again here. After the message, Close() does not
                        // stop parsing, and pdf_map still holds "Special".
                        pdf_map = (string)Registry.GetValue(@"HKEY_CURRENT_USER\Software\VB and VBA Program Settings\ZENVOBEXWind!\StartUp", "Lokatie", "") + "Special";
                        if (pdf_map == "Special")
                        {
                            MessageBox.Show("Locatie van ZENVOBEX niet gevonden");
                            Close();
                        }

                        pdf_basis = veldwaarde.PadLeft(5, '0')+"-Pienberekening-";
                        string pdf_file;
                        int extra = 0;
                        // This picks the first unused number so earlier PDFs are never
                        // overwritten. Example: with 00042-Pienberekening-1.pdf present, -2.pdf is
                        // used. patid is left-padded to five digits.
                        do { extra ++; pdf_file = Path.Combine(pdf_map,pdf_basis + extra + ".pdf"); } while (File.Exists(pdf_file));
                        ZalsabexPDFFilename = pdf_file;
                        break;
                    case "geboortedatum":
                        // Same dd-mm-yyyy to yyyy-mm-dd reordering as the ZorgSom path. Input
                        // under ten characters throws.
                        MainPatient.birthDate = veldwaarde.Substring(6, 4) + veldwaarde.Substring(2, 4) + veldwaarde.Substring(0, 2);
                        break;
                    case "UZOVIBasis":
                        hoofduzovi = veldwaarde;
                        break;
                    case "PakketcodeBasis":
                        {
                            codeerdteller = 1;
                            code = GetCSVValue(veldwaarde, codeerdteller, ';');
                            while (code != "")
                            {
                                Insurance hoofd = new Insurance();
                                PackageIdentifier id = new PackageIdentifier();
                                id.packageCode = code;
                                // hoofduzovi is only set once UZOVIBasis has been read. The field
                                // order in the parameter string therefore matters.
                                id.uzovi = hoofduzovi;
                                hoofd.startDate = DateTime.Now.ToString("yyyy") + "-01-01";
                                hoofd.packageIdentifier = id;
                                Insurances.Add(hoofd);
                                codeerdteller++;
                                code = GetCSVValue(veldwaarde, codeerdteller, ';');
                            }
                            break;
                        }
                    case "UZOVIAanvullend":
                        aanvullenduzovi = veldwaarde;
                        break;
                    case "PakketcodeAanvullend":
                        {
                            // "0000" marks an absent supplementary insurer, and then no
                            // supplementary packages are sent. This works only if UZOVIAanvullend
                            // came earlier in the string.
                            if (aanvullenduzovi != "0000")
                            {
                                codeerdteller = 1;
                                code = GetCSVValue(veldwaarde, codeerdteller, ';');
                                while (code != "")
                                {
                                    Insurance anvullend = new Insurance();
                                    PackageIdentifier id = new PackageIdentifier();
                                    id.packageCode = code;
                                    id.uzovi = aanvullenduzovi;
                                    anvullend.startDate = DateTime.Now.ToString("yyyy") + "-01-01";
                                    anvullend.packageIdentifier = id;
                                    Insurances.Add(anvullend);

                                    codeerdteller++;
                                    code = GetCSVValue(veldwaarde, codeerdteller, ';');
                                }
                            }
                            break;
                        }
                    case "behandelingen":
                        Transactions = VerwBeh(Transactions, veldwaarde, -1, false);
                        break;
                    case "behandelingenGedecl":
                        Transactions = VerwBeh(Transactions, veldwaarde, -1, true);
                        break;
                    case "Plan01":
                        Transactions = VerwBeh(Transactions, veldwaarde, 1 ,false);
                        break;
                    case "Plan02":
                        Transactions = VerwBeh(Transactions, veldwaarde, 2 ,false);
                        break;
                    case "Plan03":
                        Transactions = VerwBeh(Transactions, veldwaarde, 3 ,false);
                        break;
                    case "Plan04":
                        Transactions = VerwBeh(Transactions, veldwaarde, 4 ,false);
                        break;
                    case "Plan05":
                        Transactions = VerwBeh(Transactions, veldwaarde, 5 ,false);
                        break;
                    case "Plan06":
                        Transactions = VerwBeh(Transactions, veldwaarde, 6, false);
                        break;
                    case "Plan07":
                        Transactions = VerwBeh(Transactions, veldwaarde, 7, false);
                        break;
                    case "Plan08":
                        Transactions = VerwBeh(Transactions, veldwaarde, 8, false);
                        break;
                    case "Plan09":
                        Transactions = VerwBeh(Transactions, veldwaarde, 9, false);
                        break;
                    case "Plan10":
                        Transactions = VerwBeh(Transactions, veldwaarde, 10, false);
                        break;
                    case "ZENVOBEXWindVersie":
                        break;
                    case "KoppelingVersie":
                        break;
                    case "PakketnaamBasis":
                        break;
                    case "PakketnaamAanvullend":
                        break;
                    default:
                        if (InDebugMode) MessageBox.Show("veldnaam :" + veldnaam + " is niet bekend");
                        break;
                }
               
            }
            random = new Random();
            // The request id is random within 1..49999 and not unique across requests.
            MainObject.requestId = random.Next(1, 50000).ToString();
            TreatmentPlan.patient = MainPatient;
            TreatmentPlan.insurances = Insurances;
            TreatmentPlan.transactions = Transactions;
            MainObject.treatmentPlan = TreatmentPlan;
            return JsonConvert.SerializeObject(MainObject, Formatting.Indented);
        }
        private string GetFromZorgSom(string thejson, string Token)
        {
            var httpWebRequest1 = (HttpWebRequest)WebRequest.Create(ZORGSOM_HTML_URL);
            if (InDebugMode)
            {
                System.Windows.Forms.Clipboard.SetText(thejson);
                System.Windows.Forms.MessageBox.Show(ZORGSOM_HTML_URL + "\r\nJSON in klembord");
            }
            httpWebRequest1.ContentType = "application/json";
            httpWebRequest1.UserAgent = "ZENVOBEXWind";
            httpWebRequest1.Accept = "text/html";
            httpWebRequest1.Method = "POST";
            httpWebRequest1.KeepAlive = true;
            // + binds tighter than ??, so the ?? never applies. A null token sends "Bearer " with
            // nothing after it.
            httpWebRequest1.Headers.Add("Authorization: Bearer " + Token ?? "");
            // ContentLength counts UTF-8 bytes. StreamWriter also writes UTF-8 without BOM, so
            // both match for non-ASCII text.
            httpWebRequest1.ContentLength = Encoding.UTF8.GetBytes(thejson).Length;
            using (StreamWriter streamWriter = new StreamWriter(httpWebRequest1.GetRequestStream()))
            {
                streamWriter.Write(thejson);
                streamWriter.Flush();
            }
            string text = null;
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)httpWebRequest1.GetResponse())
                {
                    using (var stream = response.GetResponseStream())
                    {
                        text = new StreamReader(stream).ReadToEnd();
                    }
                }

                // A null return means the service reported an error that has already been shown.
                // The caller ignores the result.
                return text;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Zorgsom geeft de volgende melding terug :\r\n" + ex.Message, "Verzekering viewer foutmelding", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }


        }

        private string GetFromZalsabex(string thejson, bool asHTML)
        {
            string loc_address;

            loc_address = ZALSABEX_HTML_URL;
            if (!asHTML) loc_address = ZALSABEX_PDF_URL;

            HttpWebRequest httpWebRequest1 = (HttpWebRequest)WebRequest.Create(loc_address);
            httpWebRequest1.ClientCertificates = ZalsabexCerts;
            httpWebRequest1.ContentType = "application/json";
            httpWebRequest1.UserAgent = "ZENVOBEXWind";
            httpWebRequest1.Accept = (asHTML ? "text/html" : "application/pdf");
            httpWebRequest1.Method = "POST";
            httpWebRequest1.KeepAlive = true;
            httpWebRequest1.ContentLength = Encoding.UTF8.GetBytes(thejson).Length;
            using (StreamWriter streamWriter = new StreamWriter(httpWebRequest1.GetRequestStream()))
            {
                streamWriter.Write(thejson);
                streamWriter.Flush();
            }
            string text = "";
            if (!asHTML)
            {
                using (HttpWebResponse response = (HttpWebResponse)httpWebRequest1.GetResponse())
                {
                    using (Stream webstream = response.GetResponseStream())
                    {
                        // File.Create overwrites, but the name was chosen as unused when the JSON
                        // was built. A second save in the same session reuses it and replaces the
                        // earlier PDF.
                        Stream filestream = File.Create(ZalsabexPDFFilename);
                        webstream.CopyTo(filestream);
                        filestream.Close();
                    }
                }
            }
            else
            {
                using (HttpWebResponse response = (HttpWebResponse)httpWebRequest1.GetResponse())
                {
                    using (var stream = response.GetResponseStream())
                    {
                        text = new StreamReader(stream).ReadToEnd();
                    }
                }
            }

            return text;
        }

        public string GetCSVValue(string sline, int position, char seperator)
        {
            // position is 1-based; a position past the last field yields "", which every caller
            // treats as the end of its list. Position 0 throws. An empty field in the middle also
            // returns "" and so ends a caller's loop early. Example: GetCSVValue("a-b", 3, '-')
            // gives "".
            List<string> sValues = sline.Split(seperator).ToList();
            if (position > sValues.Count) return "";
            return sValues[position - 1];
        }

        public void ObjToJsonFile<T>(string filePath, T objectToWrite, bool append = false) where T : new()
       {
            TextWriter writer = null;
            try
            {
                var contentsToWriteToFile = JsonConvert.SerializeObject(objectToWrite, Formatting.Indented);
                writer = new StreamWriter(filePath, append);
                writer.Write(contentsToWriteToFile);
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }

        /// <summary>
        /// A treatment is followed by its technical cost when the next entry's code has "00" at
        /// characters 2 and 3. That entry's fourth field is returned. Example:
        /// "A10_0_1_2500-A00_0_1_800" gives 800 for position 1.
        /// </summary>
        private int GetTKKosten(string veldwaarde, int teller)
        {
            var nextcode = GetCSVValue(veldwaarde, teller + 1, '-');
            if (nextcode == "")
            {
                return 0;
            }
            else
            {
                // Substring(1,3) throws when the next entry is shorter than four characters.
                if (nextcode.Substring(1,3) != "00_")
                {
                    return 0;
                }
                else
                {
                   return int.Parse(GetCSVValue(nextcode, 4, '_'));
                }
            }
        }
        #endregion
        private void ZalsabexForm_Load(object sender, EventArgs e)
        {
            ZalsabexBrowser.AllowWebBrowserDrop = false;
            ZalsabexBrowser.IsWebBrowserContextMenuEnabled = false;
            ZalsabexBrowser.WebBrowserShortcutsEnabled = false;
            // ComVisible and ObjectForScripting let the page's script call public members such as
            // BewaarPDF.
            ZalsabexBrowser.ObjectForScripting = this;
            ZalsabexBrowser.ScriptErrorsSuppressed = false;
        }

        private void GetResultInStream(bool AsPDF)
        {
            DeHTML = "";
            string result = AsPDF ? "pdf" : "html";
            string postData = SendJSON;
            var request = (HttpWebRequest)WebRequest.Create(berekeningurl + result);
            request.ClientCertificates = ZalsabexCerts;
            request.ContentType = "application/json";
            request.Accept = AsPDF ? "application/" + result : "text/html";
            request.Method = "POST";
            request.KeepAlive = true;
            request.ContentLength = Encoding.UTF8.GetBytes(postData).Length;

            using (StreamWriter streamWriter = new StreamWriter(request.GetRequestStream()))
            {
                streamWriter.Write(postData);
                streamWriter.Flush();
            }
            var httpResponse = (HttpWebResponse)request.GetResponse();
            using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
            {
                if (AsPDF)
                {
                    string pdf = "";
                    int extra=0;
                    // This uses the same numbering as when the JSON was built, so an earlier PDF
                    // is kept. The PDF is read as text through a StreamReader before it is
                    // written.
                    do { extra ++; pdf = Path.Combine(pdf_map, pdf_basis + extra + ".pdf");} while (File.Exists(pdf));
                    try
                    {
                        File.WriteAllText(pdf,streamReader.ReadToEnd());
                        MessageBox.Show("PDF-bestand opgeslagen bij patient.");
                    }
                    catch
                    {
                        MessageBox.Show("1: Het opslaan van de PDF is mislukt");
                    }
                }
                else
                {
                    DeHTML = streamReader.ReadToEnd();
                }
            }
        }

        #region "ValneVan"
        private void menuVerversen_Click(System.Object sender, System.EventArgs e)
        {
            ZalsabexBrowser.Refresh();
        }

        private void menuAfsluiten_Click(System.Object sender, System.EventArgs e)
        {
            Close();
        }

        private void menuInstellingen_Click(System.Object sender, System.EventArgs e)
        {
            System.Diagnostics.Process.Start("inetcpl.cpl", " ,3");
        }

        private void menuOver_Click(System.Object sender, System.EventArgs e)
        {
            MessageBox.Show("Zalsabex Support viewer voor ZENVOBEX versie 1.1");
        }

        public string BewaarPDF(string pdfmaker, string postdata)
        {
            if (!Directory.Exists(pdf_map))
            {
                try
                {
                    Directory.CreateDirectory(pdf_map);
                }
                catch
                {
                    return "2: Kan de map voor de Zalsabex PDF niet aanmaken";
                }
            }
            // UTF8Encoding(true) only affects GetPreamble; GetBytes adds no BOM.
            byte[] bytePostData = new UTF8Encoding(true).GetBytes(postdata);

            HttpWebRequest postr = (HttpWebRequest)WebRequest.Create(pienbase + pdfmaker);
            postr.Method = "POST";
            postr.ContentType = "application/x-www-form-urlencoded";
           
            postr.ClientCertificates = ZalsabexCerts;
            postr.ContentLength = bytePostData.Length;
            Stream postStream = postr.GetRequestStream();
            postStream.Write(bytePostData, 0, bytePostData.Length);
            postStream.Close();
            Stream loc_stream = postr.GetResponse().GetResponseStream();
            byte[] buffer = new byte[4096];
            string pdf = "";
            int extra=0;
            // pdf_basis is only set during ZALSABEX JSON parsing, so this needs the PIENV3 path to
            // have run.
            do { extra ++; pdf = Path.Combine(pdf_map, pdf_basis + extra + ".pdf");} while (File.Exists(pdf));
            try
            {
                using (FileStream fl = File.Create(pdf))
                {
                    int read;
                    do
                    {
                        read = loc_stream.Read(buffer, 0, buffer.Length);
                        // The loop ends on the zero-byte read. Writing 0 bytes then is harmless.
                        fl.Write(buffer, 0, read);
                    } while (read != 0);
                    fl.Close();
                    return "0: De PDF is opgeslagen op de patientenkaart";
                }
            }
            catch
            {
                return "1: Het opslaan van de PDF is mislukt";
            }

        }

        #endregion

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZalsabexForm));
            this.SuspendLayout();
            // 
            // ZalsabexForm
            // 
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ZalsabexForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.ZalsabexForm_Load_1);
            this.ResumeLayout(false);

        }

        private void ZalsabexForm_Load_1(object sender, EventArgs e)
        {
            
        }
    }
}
