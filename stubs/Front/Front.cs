// Stand-in front for the outside HTTPS services, which cannot be reached here. Runs and tests point
// Mono at it through http_proxy: it takes "CONNECT host:443", answers "200 Connection
// established", does the TLS handshake itself with a server certificate for the three hosts (made
// by stubs/certs.sh), asks for the client certificate and checks it against the test CA that the
// host needs, reads one HTTP request and hands it by host name to the service stand-ins. Each
// request that reaches a stand-in is also written to the log folder.
//
// Usage: mono Front.exe CERTDIR LOGDIR REGISTER
// The first line printed is "http_proxy=http://127.0.0.1:PORT"; stop the front by ending it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Front
{
    public class Verzoek
    {
        public string Methode, Pad, Host;
        public Dictionary<string, string> Koppen = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Inhoud;
        public string Tekst { get { return Encoding.UTF8.GetString(Inhoud); } }
    }

    public class Antwoord
    {
        public int Status = 200;
        public string Soort = "text/html; charset=utf-8";
        public byte[] Inhoud;
        public Antwoord(int status, string soort, string tekst) : this(status, soort, Encoding.UTF8.GetBytes(tekst)) { }
        public Antwoord(int status, string soort, byte[] inhoud) { Status = status; Soort = soort; Inhoud = inhoud; }
    }

    class Program
    {
        static X509Certificate2 ServerCert;
        static string LogMap;
        static int Teller;
        // Which test CA a host's client certificate must come from; null: no certificate asked.
        static readonly Dictionary<string, X509Certificate2> NodigeCA = new Dictionary<string, X509Certificate2>();
        static readonly Dictionary<string, Func<Verzoek, Antwoord>> Diensten = new Dictionary<string, Func<Verzoek, Antwoord>>();

        static void Main(string[] args)
        {
            ServerCert = new X509Certificate2(Path.Combine(args[0], "server.pfx"), "test");
            LogMap = args[1];
            Directory.CreateDirectory(LogMap);
            NodigeCA["webservice.sbv-z.nl"] = new X509Certificate2(Path.Combine(args[0], "uzi-ca.crt"));
            NodigeCA["api.piensupport.nl"] = new X509Certificate2(Path.Combine(args[0], "zalsabex-ca.crt"));
            NodigeCA["start.zorgsomonline.nl"] = null;
            Diensten["webservice.sbv-z.nl"] = new SbvzStub(args[2]).Behandel;
            Diensten["api.piensupport.nl"] = ZalsabexStub.Behandel;
            Diensten["start.zorgsomonline.nl"] = new ZorgSomStub().Behandel;

            var luisteraar = new TcpListener(IPAddress.Loopback, 0);
            luisteraar.Start();
            Console.WriteLine("http_proxy=http://127.0.0.1:" + ((IPEndPoint)luisteraar.LocalEndpoint).Port);
            Console.Out.Flush();
            while (true)
            {
                TcpClient klant = luisteraar.AcceptTcpClient();
                new Thread(() => Verbinding(klant)) { IsBackground = true }.Start();
            }
        }

        static string LeesRegel(Stream s)
        {
            var b = new StringBuilder();
            int c;
            while ((c = s.ReadByte()) >= 0 && c != '\n') if (c != '\r') b.Append((char)c);
            return c < 0 && b.Length == 0 ? null : b.ToString();
        }

        static void Verbinding(TcpClient klant)
        {
            try
            {
                using (klant)
                {
                    NetworkStream net = klant.GetStream();
                    string[] eerste = (LeesRegel(net) ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(LeesRegel(net))) { }
                    string host = eerste.Length > 1 ? eerste[1].Split(':')[0].ToLowerInvariant() : "";
                    if (eerste[0] != "CONNECT" || !Diensten.ContainsKey(host))
                    {
                        Schrijf(net, new Antwoord(502, "text/plain", "Onbekende host " + host));
                        return;
                    }
                    byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                    net.Write(ok, 0, ok.Length);
                    X509Certificate2 klantCert = null;
                    var tls = new SslStream(net, false, (a, cert, c, f) => { if (cert != null) klantCert = new X509Certificate2(cert); return true; });
                    tls.AuthenticateAsServer(ServerCert, NodigeCA[host] != null, SslProtocols.Tls12, false);
                    // One request a connection: on a reused one, Mono's WCF client, called on SBVZ's
                    // WinForms thread, now and then never takes in the answer and times out.
                    Verzoek v = LeesVerzoek(tls, host);
                    if (v != null)
                    {
                        Antwoord a;
                        if (NodigeCA[host] != null && !UitgegevenDoor(klantCert, NodigeCA[host]))
                            a = new Antwoord(403, "text/plain", "Geen clientcertificaat van de juiste CA");
                        else
                        {
                            Log(v);
                            a = Diensten[host](v);
                        }
                        Schrijf(tls, a);
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("front: " + e.Message);
            }
        }

        static bool UitgegevenDoor(X509Certificate2 cert, X509Certificate2 ca)
        {
            if (cert == null) return false;
            var keten = new X509Chain();
            keten.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            keten.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
            keten.ChainPolicy.ExtraStore.Add(ca);
            keten.Build(cert);
            X509ChainElementCollection el = keten.ChainElements;
            return el.Count > 1 && el[el.Count - 1].Certificate.Thumbprint == ca.Thumbprint;
        }

        static Verzoek LeesVerzoek(Stream s, string host)
        {
            string regel = LeesRegel(s);
            if (string.IsNullOrEmpty(regel)) return null;
            string[] delen = regel.Split(' ');
            var v = new Verzoek { Methode = delen[0], Pad = delen[1], Host = host };
            while (!string.IsNullOrEmpty(regel = LeesRegel(s)))
            {
                int i = regel.IndexOf(':');
                if (i > 0) v.Koppen[regel.Substring(0, i).Trim()] = regel.Substring(i + 1).Trim();
            }
            string lengte, verwacht;
            if (v.Koppen.TryGetValue("Expect", out verwacht) && verwacht.ToLower() == "100-continue")
            {
                byte[] verder = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                s.Write(verder, 0, verder.Length);
            }
            v.Inhoud = new byte[v.Koppen.TryGetValue("Content-Length", out lengte) ? int.Parse(lengte) : 0];
            for (int n = 0, r; n < v.Inhoud.Length; n += r)
                if ((r = s.Read(v.Inhoud, n, v.Inhoud.Length - n)) <= 0) return null;
            return v;
        }

        static void Schrijf(Stream s, Antwoord a)
        {
            string kop = "HTTP/1.1 " + a.Status + " " + (a.Status == 200 ? "OK" : "Fout") + "\r\nContent-Type: " + a.Soort +
                         "\r\nContent-Length: " + a.Inhoud.Length + "\r\nConnection: close\r\n\r\n";
            byte[] k = Encoding.ASCII.GetBytes(kop);
            s.Write(k, 0, k.Length);
            s.Write(a.Inhoud, 0, a.Inhoud.Length);
            s.Flush();
        }

        static void Log(Verzoek v)
        {
            var b = new StringBuilder(v.Methode + " https://" + v.Host + v.Pad + "\n");
            foreach (var k in v.Koppen) b.Append(k.Key + ": " + k.Value + "\n");
            b.Append("\n" + v.Tekst);
            File.WriteAllText(Path.Combine(LogMap, Interlocked.Increment(ref Teller).ToString("D4") + "-" + v.Host + ".txt"), b.ToString());
        }
    }
}
