using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Programmas.Tests
{
    /// <summary>
    /// Runs the programs as child processes, as the practice program starts them: each with a HOME
    /// of its own (Mono registry and certificate stores), on the test run's display, with the
    /// stand-in front as proxy. Windows are driven with xdotool; what they show is read by OCR.
    /// </summary>
    public class Buiten : IDisposable
    {
        public static readonly string Repo = ZoekRepo();
        public readonly string Certs = Tijdelijk("certs");
        public readonly string Log = Tijdelijk("log");
        public readonly string Proxy;
        readonly Process front;

        public Buiten()
        {
            Voer(null, "bash", Repo + "/stubs/certs.sh", Certs);
            var psi = new ProcessStartInfo("mono", Q(Repo + "/stubs/Front/bin/Debug/net48/Front.exe") + " " + Q(Certs) + " " + Q(Log) + " " +
                                                   Q(Repo + "/stubs/sbvz-register.txt")) { UseShellExecute = false, RedirectStandardOutput = true };
            front = Process.Start(psi);
            Proxy = front.StandardOutput.ReadLine().Substring("http_proxy=".Length);
        }

        public void Dispose() { front.Kill(); }

        static string ZoekRepo()
        {
            string map = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(map, "All.slnx"))) map = Path.GetDirectoryName(map.TrimEnd('/'));
            return map;
        }

        static string Q(string s) { return "\"" + s.Replace("\"", "\\\"") + "\""; }

        public static string Tijdelijk(string naam)
        {
            string map = Path.Combine(Path.GetTempPath(), naam + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(map);
            return map;
        }

        /// <summary>
        /// A new HOME with the data folder HOME/data and its registry values, and unless told
        /// otherwise the client certificates.
        /// </summary>
        public string NieuweHome(bool metCerts = true)
        {
            string home = Tijdelijk("home");
            if (metCerts) Voer(null, "bash", Repo + "/stubs/certs.sh", Certs, home);
            else
            {
                Directory.CreateDirectory(Path.Combine(home, ".config/.mono/certs/MY"));
                Voer(home, "cert-sync", "--quiet", "--user", Path.Combine(Certs, "server-ca.crt"));
            }
            Voer(home, "bash", Repo + "/stubs/data.sh", Path.Combine(home, "data"));
            return home;
        }

        /// <summary>
        /// Runs C# statements against the Mono registry of that HOME.
        /// </summary>
        public static void Register(string home, string code)
        {
            Voer(home, "csharp", "-e", code);
        }

        public const string StartUp = @"Software\VB and VBA Program Settings\ZENVOBEXWind!\StartUp";

        public static string Voer(string home, string programma, params string[] args)
        {
            var psi = new ProcessStartInfo(programma, string.Join(" ", Array.ConvertAll(args, Q))) { UseShellExecute = false, RedirectStandardOutput = true };
            if (home != null) psi.EnvironmentVariables["HOME"] = home;
            using (Process p = Process.Start(psi))
            {
                string uit = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, programma + " " + string.Join(" ", args) + " faalde");
                return uit;
            }
        }

        public Process Start(string exe, string home, params string[] args)
        {
            var psi = new ProcessStartInfo("mono", Q(Path.Combine(Repo, exe)) + " " + string.Join(" ", Array.ConvertAll(args, Q))) { UseShellExecute = false };
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["http_proxy"] = Proxy;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.WorkingDirectory = home;
            return Process.Start(psi);
        }

        /// <summary>
        /// A page of a stand-in service, fetched through the front.
        /// </summary>
        public string Haal(string url)
        {
            return Voer(null, "curl", "-s", "--proxy", Proxy, "--cacert", Path.Combine(Certs, "server-ca.crt"), url);
        }

        public static void Wacht(Func<bool> voorwaarde, string wat, int seconden = 60)
        {
            DateTime eind = DateTime.Now.AddSeconds(seconden);
            while (!voorwaarde())
            {
                Assert.True(DateTime.Now < eind, "Gewacht op: " + wat);
                Thread.Sleep(300);
            }
        }

        public static string Xdo(params string[] args)
        {
            var psi = new ProcessStartInfo("xdotool", string.Join(" ", args)) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process p = Process.Start(psi))
            {
                string uit = p.StandardOutput.ReadToEnd().Trim();
                p.WaitForExit();
                return uit;
            }
        }

        public static string Venster(string naam)
        {
            string id = "";
            Wacht(() => (id = Xdo("search", "--onlyvisible", "--name", Q(naam)).Split('\n')[0]) != "", "venster " + naam);
            return id;
        }

        public static void Klik(int x, int y, int knop = 1)
        {
            // Mono's menus need the mouse to rest on an item before a click counts there.
            Xdo("mousemove", (x + 1).ToString(), y.ToString());
            Thread.Sleep(500);
            Xdo("mousemove", x.ToString(), y.ToString());
            Thread.Sleep(500);
            Xdo("mousedown", knop.ToString());
            Thread.Sleep(200);
            Xdo("mouseup", knop.ToString());
        }

        /// <summary>
        /// The text on the screen, read by OCR from a screenshot at twice its size.
        /// </summary>
        public static string Scherm()
        {
            string png = Path.Combine(Path.GetTempPath(), "scherm-" + Guid.NewGuid().ToString("N") + ".png");
            Voer(null, "bash", "-c", "import -window root png:- | convert - -resize 200% " + Q(png));
            string tekst = Voer(null, "tesseract", png, "-");
            File.Delete(png);
            return tekst.Replace('\n', ' ');
        }

        public static void WachtOpTekst(string tekst)
        {
            // OCR often loses a full stop, so stops do not count.
            Wacht(() => Scherm().Replace(".", "").Contains(tekst.Replace(".", "")), "tekst " + tekst);
        }

        /// <summary>
        /// The text of a window's focused text box, through the clipboard.
        /// </summary>
        public static string Klembord(string venster)
        {
            Voer(null, "bash", "-c", "printf - | xclip -selection clipboard >/dev/null 2>&1");
            string tekst = "-";
            Wacht(() =>
            {
                Xdo("windowactivate", "--sync", venster);
                Xdo("key", "--window", venster, "ctrl+a", "ctrl+c");
                Thread.Sleep(300);
                tekst = Voer(null, "xclip", "-o", "-selection", "clipboard");
                return tekst != "-" && tekst != "";
            }, "klembord");
            return tekst;
        }

        public static void Stop(Process p)
        {
            if (!p.HasExited) p.Kill();
            p.WaitForExit();
        }
    }

    [CollectionDefinition("Programmas")]
    public class ProgrammasCollectie : ICollectionFixture<Buiten> { }
}
