using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;
using static Programmas.Tests.Buiten;

namespace Programmas.Tests
{
    [Collection("Programmas")]
    public class SbvzTests
    {
        const string Exe = "004_SBVZ/bin/Debug/net48/SBVZ.exe";
        static readonly Encoding Ansi = Encoding.GetEncoding(1252);
        readonly Buiten b;

        public SbvzTests(Buiten b) { this.b = b; }

        static string Map(string home, string sub) { return Path.Combine(home, "data", "SBVZ", sub); }

        // As the practice program drops a request: written under another name, then renamed.
        static void Verzoek(string home, string naam, string tekst)
        {
            Directory.CreateDirectory(Map(home, "in"));
            string tijdelijk = Path.Combine(Map(home, "in"), naam + ".nieuw");
            File.WriteAllText(tijdelijk, tekst, Ansi);
            File.Move(tijdelijk, Path.Combine(Map(home, "in"), naam + ".txt"));
        }

        static Dictionary<string, string> Antwoord(string home, string naam)
        {
            string bestand = Path.Combine(Map(home, "uit"), naam + ".txt");
            Wacht(() => File.Exists(bestand), "antwoord " + naam);
            var velden = new Dictionary<string, string>();
            foreach (string regel in File.ReadAllLines(bestand, Ansi))
                velden.Add(regel.Split(':')[0], regel.Substring(regel.IndexOf(':') + 1));
            return velden;
        }

        // Opens the tray icon's menu and clicks the item that many rows up from its bottom.
        static void TrayMenu(int rijenBoven)
        {
            string tray = Venster("YXTrayEmbedder");
            Xdo("mousemove", "--window", tray, "12", "12");
            string[] plek = Xdo("getmouselocation").Split(' ');
            int x = int.Parse(plek[0].Substring(2)), y = int.Parse(plek[1].Substring(2));
            Xdo("click", "3");
            System.Threading.Thread.Sleep(800);
            Klik(x - 147, y - 21 - 22 * (rijenBoven - 1));
        }

        [Fact]
        public void Start_verwerkt_wachtende_en_daarna_nieuwe_verzoeken()
        {
            string home = b.NieuweHome();
            Verzoek(home, "eerst", "vraagtype:opvragenpersoonsgegevens\r\njdsid:1\r\nbsn:123456782\r\n");
            Process p = b.Start(Exe, home);
            try
            {
                Assert.Equal("J", Antwoord(home, "eerst")["resultaat"]);
                Assert.True(Directory.Exists(Map(home, "uit")));
                Verzoek(home, "later", "vraagtype:opvragenpersoonsgegevens\r\njdsid:2\r\nbsn:111222333\r\n");
                Assert.Equal("Jansen", Antwoord(home, "later")["achternaam"]);
            }
            finally { Stop(p); }
        }

        [Fact]
        public void Persoonsgegevens_geeft_adres_en_persoon_en_ruimt_het_verzoek_op()
        {
            string home = b.NieuweHome();
            Verzoek(home, "pg", "vraagtype:opvragenpersoonsgegevens\r\njdsid:31\r\nbsn:123456782\r\n");
            Process p = b.Start(Exe, home);
            try
            {
                var a = Antwoord(home, "pg");
                Assert.Equal("opvragenpersoonsgegevens", a["vraagtype"]);
                Assert.Equal("31", a["jdsid"]);
                Assert.Equal("0000", a["status"]);
                Assert.Equal("Persoon gevonden", a["melding"]);
                Assert.Equal("Dorpsstraat|12|a|1234AB|Ergens|Ergenshuizen", string.Join("|", a["straat"], a["huisnr"], a["huisnrtoev"], a["postcode"], a["woonplaats"], a["gemeente"]));
                Assert.Equal("123456782|1980-12-31|J.P.|de|Vries|M|Jan Pieter", string.Join("|", a["bsn"], a["geboortedatum"], a["voorletter"], a["voorvoegsel"], a["achternaam"], a["geslacht"], a["voornamen"]));
                Assert.False(File.Exists(Path.Combine(Map(home, "in"), "pg.txt")));
                Assert.False(File.Exists(Path.Combine(Map(home, "uit"), "pg.tmp")));
            }
            finally { Stop(p); }
        }

        [Fact]
        public void Verifieren_in_beide_spellingen_vergelijkt_met_het_register()
        {
            string home = b.NieuweHome();
            Verzoek(home, "goed", "vraagtype:opvragenverifieren\r\njdsid:4\r\nbsn:123456782\r\ngeboortedatum:1980-12-31\r\nachternaam:Vries\r\ngeslacht:M\r\n");
            Verzoek(home, "fout", "vraagtype:opvraagenverifieren\r\njdsid:5\r\nbsn:123456782\r\ngeboortedatum:1980-12-30\r\nachternaam:Vries\r\ngeslacht:M\r\n");
            Process p = b.Start(Exe, home);
            try
            {
                var goed = Antwoord(home, "goed");
                Assert.Equal("J", goed["resultaat"]);
                Assert.Equal("Gegevens komen overeen", goed["melding"]);
                Assert.Equal("Ergens", goed["woonplaats"]);
                var fout = Antwoord(home, "fout");
                Assert.Equal("opvraagenverifieren", fout["vraagtype"]);
                Assert.Equal("N", fout["resultaat"]);
                Assert.Equal("0002", fout["status"]);
            }
            finally { Stop(p); }
        }

        [Fact]
        public void Onbekend_vraagtype_en_een_dienstfout_geven_hun_status_en_ruimen_op()
        {
            string home = b.NieuweHome(metCerts: false);
            Verzoek(home, "onbekend", "vraagtype:opvragenfoto\r\njdsid:6\r\n");
            Verzoek(home, "zonderpas", "vraagtype:opvragenpersoonsgegevens\r\njdsid:7\r\nbsn:123456782\r\n");
            Process p = b.Start(Exe, home);
            try
            {
                var onbekend = Antwoord(home, "onbekend");
                Assert.Equal("F|9999|Onbekend vraagtype", onbekend["resultaat"] + "|" + onbekend["status"] + "|" + onbekend["melding"]);
                var fout = Antwoord(home, "zonderpas");
                Assert.Equal("F|9998|Toegang tot de SBV server mislukt", fout["resultaat"] + "|" + fout["status"] + "|" + fout["melding"]);
                Assert.Empty(Directory.GetFiles(Map(home, "in")));
            }
            finally { Stop(p); }
        }

        [Fact]
        public void Waarden_met_dubbele_punten_en_lege_velden_houden_hun_sleutels()
        {
            string home = b.NieuweHome();
            Verzoek(home, "leeg", "vraagtype:opvragenpersoonsgegevens\r\njdsid:8:a:b\r\nbsn: 111222333 \r\nzonder dubbele punt\r\n");
            Process p = b.Start(Exe, home);
            try
            {
                var a = Antwoord(home, "leeg");
                Assert.Equal("8:a:b", a["jdsid"]);
                Assert.Equal("111222333", a["bsn"]);
                Assert.Equal("", a["voorvoegsel"]);
                Assert.Equal("", a["huisnrtoev"]);
            }
            finally { Stop(p); }
        }

        [Fact]
        public void Traymenu_meldingen_serial_versie_en_afsluiten()
        {
            string home = b.NieuweHome();
            Process p = b.Start(Exe, home);
            try
            {
                TrayMenu(2);
                string info = Venster("SBVZ meldingen");
                Assert.Contains("1 Certificaten gevonden", Klembord(info));
                Verzoek(home, "open", "vraagtype:x\r\njdsid:9\r\n");
                Antwoord(home, "open");
                Assert.StartsWith(System.DateTime.Now.ToString("HH:"), Klembord(info));
                Assert.Contains("Opdracht x voor patiënt 9 beëindigd.", Klembord(info).Split('\n')[0]);

                TrayMenu(1);
                string serial = Venster("Serial");
                Xdo("key", "--window", serial, "ctrl+a");
                Xdo("type", "--delay", "80", "--window", serial, "AB77F");
                Xdo("key", "--window", serial, "Return");
                string lees = "print(Microsoft.Win32.Registry.GetValue(@\"HKEY_CURRENT_USER\\SOFTWARE\\SBVZ\", \"CertSerial\", \"\"));";
                Wacht(() => Voer(home, "csharp", "-e", lees).Trim() == "77F", "CertSerial");
                // OK on the serial shown keeps it.
                TrayMenu(1);
                Xdo("key", "--window", Venster("Serial"), "Return");
                Wacht(() => Xdo("search", "--onlyvisible", "--name", "Serial") == "", "serial dicht");

                string tray = Venster("YXTrayEmbedder");
                Xdo("mousemove", "--window", tray, "12", "12", "click", "--repeat", "2", "--delay", "50", "1");
                WachtOpTekst("ZENVOBEX SVBZ interface V1.7");
                Xdo("key", "Return");

                TrayMenu(3);
                Wacht(() => p.HasExited, "afsluiten");
                // Checked last: Mono writes a registry change to disk some seconds later.
                Assert.Equal("77F", Voer(home, "csharp", "-e", lees).Trim());
            }
            finally { Stop(p); }
        }

        [Fact]
        public void Zonder_datalocatie_meldt_het_programma_dat()
        {
            string home = b.NieuweHome();
            Register(home, "Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@\"" + StartUp + "\", true).DeleteValue(\"ZENVOBEXDataLokaal\");");
            Process p = b.Start(Exe, home);
            try
            {
                WachtOpTekst("Locatie van ZENVOBEX niet gevonden");
                Xdo("key", "Return");
                Wacht(() => p.HasExited, "einde SBVZ");
                Assert.False(Directory.Exists(Path.Combine(home, "SBVZ")));
            }
            finally { Stop(p); }
        }
    }
}
