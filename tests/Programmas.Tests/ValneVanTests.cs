using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Programmas.Tests.Buiten;

namespace Programmas.Tests
{
    [Collection("Programmas")]
    public class ValneVanTests
    {
        const string Exe = "005_ValneVan/bin/Debug/net48/ValneVan.exe";
        readonly Buiten b;

        public ValneVanTests(Buiten b) { this.b = b; }

        static string Parameters(string patid, string extra = "")
        {
            return "patid=" + patid + "&geboortedatum=31-12-1980&UZOVIBasis=3311&PakketcodeBasis=B1;B2&PakketnaamBasis=Basis" +
                   "&UZOVIAanvullend=0000&PakketcodeAanvullend=A1&behandelingen=C11_0_1_2500-V11_12_2_3000-V00_0_1_800" +
                   "&behandelingenGedecl=M01_0_1_1000&Plan01=M03_0_1_1500&onbekend=1" + extra;
        }

        // The JSON that the stand-in front received for that host and patient.
        JObject Ontvangen(string pad, string patid)
        {
            string tekst = null;
            Wacht(() => (tekst = Directory.GetFiles(b.Log).OrderBy(f => f).Select(File.ReadAllText)
                .LastOrDefault(t => t.Contains(pad) && t.Contains("\"" + patid + "\""))) != null, "verzoek " + pad);
            return JObject.Parse(tekst.Substring(tekst.IndexOf("\n\n") + 2));
        }

        static int Einde(Process p)
        {
            Wacht(() => p.HasExited, "einde");
            return p.ExitCode;
        }

        [Fact]
        public void Zonder_de_twee_argumenten_meldt_het_programma_dat_en_stopt()
        {
            Process p = b.Start(Exe, b.NieuweHome(false));
            WachtOpTekst("Dit programma wordt voor u vanuit ZENVOBEX gestart");
            Xdo("key", "Return");
            Assert.Equal(1, Einde(p));
        }

        [Fact]
        public void PIENV3_toont_de_berekening_in_het_venster()
        {
            Process p = b.Start(Exe, b.NieuweHome(), "PIENV3", Parameters("4101"));
            try
            {
                Venster("Verzekering Viewer");
                Assert.Equal("4101", (string)Ontvangen("/reimbursement/html", "4101")["treatmentPlan"]["patient"]["reference"]);
            }
            finally { Stop(p); }
        }

        [Fact]
        public void PIENV3_zonder_ZALSABEX_certificaat_stopt_met_een_melding()
        {
            Process p = b.Start(Exe, b.NieuweHome(metCerts: false), "PIENV3", Parameters("4102"));
            WachtOpTekst("Geen gelding ZALSABEX certificaat gevonden op deze pc.");
            Xdo("key", "Return");
            Assert.Equal(1, Einde(p));
        }

        [Fact]
        public void Opslaan_als_PDF_schrijft_het_eerste_vrije_nummer()
        {
            string home = b.NieuweHome();
            string special = Path.Combine(home, "data", "Special");
            File.WriteAllText(Path.Combine(special, "00042-Pienberekening-1.pdf"), "ouder");
            Process p = b.Start(Exe, home, "PIENV3", Parameters("42"));
            try
            {
                string venster = Venster("Verzekering Viewer");
                Xdo("mousemove", "--window", venster, "30", "8");
                string[] plek = Xdo("getmouselocation").Split(' ');
                Klik(int.Parse(plek[0].Substring(2)), int.Parse(plek[1].Substring(2)));
                string pdf = Path.Combine(special, "00042-Pienberekening-2.pdf");
                WachtOpTekst("Gegevens als .PDF opgeslagen");
                Assert.StartsWith("%PDF-1.4", File.ReadAllText(pdf));
                Assert.Contains("(Totaal EUR 118,00) '", File.ReadAllText(pdf));
                Assert.Equal("ouder", File.ReadAllText(Path.Combine(special, "00042-Pienberekening-1.pdf")));
            }
            finally { Stop(p); }
        }

        [Fact]
        public void ZORGSOMV3_werkt_de_patient_bij_en_stopt()
        {
            Process p = b.Start(Exe, b.NieuweHome(false), "ZORGSOMV3", Parameters("4103", "&token=geheim"));
            Assert.Equal(1, Einde(p));
            Assert.Contains("<h1>Patiënt 4103</h1>", b.Haal("https://start.zorgsomonline.nl/?patient=4103"));
            string log = Directory.GetFiles(b.Log).Select(File.ReadAllText).Single(t => t.Contains("\"4103\""));
            Assert.Contains("Authorization: Bearer geheim", log);
        }

        [Fact]
        public void ZORGSOMV3_zonder_pakketcodes_vraagt_eerst_een_COV_controle()
        {
            Process p = b.Start(Exe, b.NieuweHome(false), "ZORGSOMV3", "patid=4104&token=geheim&behandelingen=C11_0_1_2500");
            WachtOpTekst("Voer eerst een COV controle uit bij deze patient.");
            Xdo("key", "Return");
            Assert.Equal(1, Einde(p));
        }

        [Fact]
        public void ZORGSOMV3_toont_een_foutmelding_van_ZorgSom()
        {
            Process p = b.Start(Exe, b.NieuweHome(false), "ZORGSOMV3", Parameters("4105", "&token="));
            try { WachtOpTekst("Zorgsom geeft de volgende melding terug"); }
            finally { Stop(p); }
        }

        [Fact]
        public void Zonder_Lokatie_meldt_het_programma_dat()
        {
            string home = b.NieuweHome();
            Register(home, "Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@\"" + StartUp + "\", true).DeleteValue(\"Lokatie\");");
            Process p = b.Start(Exe, home, "PIENV3", Parameters("4106"));
            try { WachtOpTekst("Locatie van ZENVOBEX niet gevonden"); }
            finally { Stop(p); }
        }

        [Fact]
        public void Zalsabex_JSON_volgt_de_regels_van_de_parameters()
        {
            Process p = b.Start(Exe, b.NieuweHome(), "PIENV3", Parameters("4107"));
            try
            {
                JObject plan = (JObject)Ontvangen("/reimbursement/html", "4107")["treatmentPlan"];
                Assert.Equal("1980-12-31", (string)plan["patient"]["birthDate"]);
                // The supplementary insurer 0000 leaves its packages out.
                Assert.Equal(new[] { "3311 B1", "3311 B2" }, plan["insurances"].Select(i => i["packageIdentifier"]["uzovi"] + " " + i["packageIdentifier"]["packageCode"]));
                Assert.Equal(new[] { "C11", "V11", "M01", "M03" }, plan["transactions"].Select(t => (string)t["product"]["productCode"]));
                JToken v11 = plan["transactions"][1];
                Assert.Equal("12|2|3000|800", v11["elementNumber"] + "|" + v11["quantity"] + "|" + v11["unitPrice"] + "|" + v11["technicalCosts"]);
                Assert.Equal(JTokenType.Null, plan["transactions"][0]["elementNumber"].Type);
                Assert.True((bool)plan["transactions"][2]["done"]);
                Assert.False((bool)plan["transactions"][3]["done"]);
            }
            finally { Stop(p); }
        }

        [Fact]
        public void ZorgSom_JSON_rekent_centen_om_en_houdt_plannen_apart()
        {
            Process p = b.Start(Exe, b.NieuweHome(false), "ZORGSOMV3", Parameters("4108", "&token=geheim"));
            Einde(p);
            JObject zs = Ontvangen("/update_patient", "4108");
            Assert.Equal("1980-12-31", (string)zs["patient"]["date_of_birth"]);
            Assert.Equal(new[] { "3311 B1 Basis", "3311 B2 Basis", "3311 A1 " }, zs["pakketcodes"].Select(k => k["UZOVI"] + " " + k["Pakketcode"] + " " + k["Labelnaam"]));
            Assert.Equal(new[] { "C11", "V11", "M01" }, zs["history"].Select(t => (string)t["treatment_code"]));
            JToken v11 = zs["history"][1];
            Assert.Equal(30.0, (double)v11["treatment_cost"]);
            Assert.Equal(8.0, (double)v11["material_cost"]);
            Assert.Equal(new[] { 12 }, v11["elements"].Select(e => (int)e));
            Assert.Equal("M03", (string)zs["plans"]["1"][0]["treatment_code"]);
            Assert.Equal(15.0, (double)zs["plans"]["1"][0]["treatment_cost"]);
        }
    }
}
