using System.Diagnostics;
using System.IO;
using Xunit;
using static Programmas.Tests.Buiten;

namespace Programmas.Tests
{
    [Collection("Programmas")]
    public class MeldaRixTests
    {
        const string Exe = "002_MeldaRix/bin/Debug/net48/MeldaRix.exe";
        const string Sjabloon = @"{\rtf1\ansi Geachte NAAM NAAMX,\par Uw nummer is PATID.\par}";
        readonly Buiten b;

        public MeldaRixTests(Buiten b) { this.b = b; }

        static string Map(string home, string sub) { return Path.Combine(home, "data", "Special", sub); }

        string Home(params string[] sjablonen)
        {
            string home = b.NieuweHome(false);
            foreach (string naam in sjablonen) File.WriteAllText(Path.Combine(Map(home, "Sjablonen"), naam + ".rtf"), Sjabloon);
            return home;
        }

        static void Toets(string venster, string toetsen)
        {
            Xdo("windowactivate", "--sync", venster);
            Xdo("key", "--clearmodifiers", toetsen);
        }

        static void Typ(string venster, string tekst)
        {
            Toets(venster, "ctrl+a");
            Xdo("type", "--delay", "50", tekst);
            Xdo("key", "Return");
        }

        [Fact]
        public void Start_toont_de_sjablonen_om_uit_te_kiezen()
        {
            Process p = b.Start(Exe, Home("Brief", "Herinnering"), "NAAM=Jan");
            try
            {
                // The second template listed is chosen and an e-mail made from it.
                string hoofd = Venster("MeldaRix");
                Toets(hoofd, "Down");
                Toets(hoofd, "alt+e");
                Venster("Herinnering - Bericht");
            }
            finally { Stop(p); }
        }

        [Fact]
        public void Nieuw_sjabloon_wordt_een_leeg_RTF_in_Word_en_overschrijft_niets()
        {
            string home = Home("Bestaand");
            Process p = b.Start(Exe, home, "NAAM=Jan");
            try
            {
                string hoofd = Venster("MeldaRix");
                Toets(hoofd, "alt+n");
                Typ(Venster("Nieuw sjabloon"), "Recall");
                Venster("Recall.rtf - Word");
                Assert.StartsWith(@"{\rtf", File.ReadAllText(Path.Combine(Map(home, "Sjablonen"), "Recall.rtf")));
                Toets(hoofd, "alt+n");
                Typ(Venster("Nieuw sjabloon"), "Bestaand");
                Assert.Contains("Geachte NAAM NAAMX", Klembord(Venster("Bestaand.rtf - Word")));
                Assert.Equal(Sjabloon, File.ReadAllText(Path.Combine(Map(home, "Sjablonen"), "Bestaand.rtf")));
            }
            finally { Stop(p); }
        }

        [Fact]
        public void Bewerken_kopieren_en_hernoemen_maar_niet_een_sjabloon_in_gebruik()
        {
            string home = Home("Brief");
            string map = Map(home, "Sjablonen");
            Process p = b.Start(Exe, home, "NAAM=Jan");
            try
            {
                string hoofd = Venster("MeldaRix");
                Toets(hoofd, "alt+k");
                Typ(Venster("Sjabloon kopi"), "Kopie");
                string kopie = Path.Combine(map, "Kopie.rtf");
                // File.Copy makes the file before it writes it.
                Wacht(() => File.Exists(kopie) && File.ReadAllText(kopie) != "", "kopie");
                Assert.Equal(Sjabloon, File.ReadAllText(kopie));
                Toets(hoofd, "alt+h");
                Typ(Venster("Sjabloon hernoemen"), "Hernoemd");
                Wacht(() => File.Exists(Path.Combine(map, "Hernoemd.rtf")), "hernoemd");
                Assert.False(File.Exists(kopie));
                Toets(hoofd, "alt+b");
                Assert.Contains("Uw nummer is PATID", Klembord(Venster("Hernoemd.rtf - Word")));
                Toets(hoofd, "alt+b");
                WachtOpTekst("Het sjabloon is in gebruik en kan nu niet worden bewerkt.");
            }
            finally { Stop(p); }
        }

        [Fact]
        public void E_mail_vult_de_patient_in_met_bijlagen_en_verzenden_sluit_MeldaRix()
        {
            string home = Home("Brief");
            string eerste = Path.Combine(home, "foto.txt"), tweede = Path.Combine(home, "verwijzing.txt");
            File.WriteAllText(eerste, "1");
            File.WriteAllText(tweede, "2");
            Process p = b.Start(Exe, home, "NAAM=Jan&PATID=42");
            try
            {
                string hoofd = Venster("MeldaRix");
                Toets(hoofd, "alt+e");
                string mail = Venster("Brief - Bericht");
                // E-mails replace by regular expression, so NAAMX changes too.
                Assert.Contains("Geachte Jan JanX,", Klembord(mail));
                foreach (string bijlage in new[] { eerste, tweede })
                {
                    Toets(hoofd, "alt+t");
                    Typ(Venster("Open"), bijlage);
                    System.Threading.Thread.Sleep(1000);
                }
                Toets(hoofd, "alt+v");
                Toets(mail, "alt+v");
                Wacht(() => p.HasExited, "einde MeldaRix");
                string msg = File.ReadAllText(Path.Combine(Map(home, "Emails"), "00042-Brief.msg"));
                Assert.Contains("Onderwerp: Brief", msg);
                Assert.Contains("Bijlage: foto.txt", msg);
                Assert.DoesNotContain("verwijzing.txt", msg);
                Assert.Contains("Uw nummer is 42.", msg);
            }
            finally { Stop(p); }
        }

        [Fact]
        public void Verzonden_mail_krijgt_een_vrij_nummer_een_schone_naam_en_zonder_PATID_00000()
        {
            string home = Home("Vraag: ja?");
            File.WriteAllText(Path.Combine(Map(home, "Emails"), "00000-Vraag- ja-.msg"), "ouder");
            // An empty part ends the parameters, and a value is cut at a second '='.
            Process p = b.Start(Exe, home, "NAAM=Jan=de&&PATID=42");
            try
            {
                Toets(Venster("MeldaRix"), "alt+e");
                Toets(Venster("Bericht"), "alt+v");
                Wacht(() => p.HasExited, "einde MeldaRix");
                string msg = File.ReadAllText(Path.Combine(Map(home, "Emails"), "00000-Vraag- ja-2.msg"));
                Assert.Contains("Geachte Jan JanX,", msg);
                Assert.Contains("Uw nummer is PATID.", msg);
            }
            finally { Stop(p); }
        }

        [Fact]
        public void Brief_vervangt_hele_woorden_in_Word_en_sluiten_sluit_MeldaRix()
        {
            Process p = b.Start(Exe, Home("Brief"), "NAAM=Jan&PATID=42");
            try
            {
                Toets(Venster("MeldaRix"), "alt+r");
                string word = Venster("Document - Word");
                string tekst = Klembord(word);
                Assert.Contains("Geachte Jan NAAMX,", tekst);
                Assert.Contains("Uw nummer is 42.", tekst);
                Toets(word, "alt+F4");
                Wacht(() => p.HasExited, "einde MeldaRix");
            }
            finally { Stop(p); }
        }

        [Fact]
        public void Zonder_Word_wordt_geen_brief_aangeboden()
        {
            const string sleutel = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe";
            string home = Home("Brief");
            Register(home, "Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(@\"" + sleutel + "\");");
            try
            {
                Process p = b.Start(Exe, home, "NAAM=Jan");
                try
                {
                    Venster("MeldaRix");
                    WachtOpTekst("E-mail maken");
                    Assert.DoesNotContain("Brief maken", Scherm());
                }
                finally { Stop(p); }
            }
            finally
            {
                Register(home, "Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\" + sleutel + "\", \"\", \"OfficeStandIn.dll\");");
            }
        }
    }
}
