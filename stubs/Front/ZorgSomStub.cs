// Stand-in for the ZorgSom service: POST /update_patient with a bearer token stores the posted
// patient; GET /?patient=ID shows what was stored for that patient.
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Front
{
    class ZorgSomStub
    {
        readonly Dictionary<string, JObject> Patienten = new Dictionary<string, JObject>();

        public Antwoord Behandel(Verzoek v)
        {
            if (v.Methode == "POST" && v.Pad == "/update_patient")
            {
                string kop;
                v.Koppen.TryGetValue("Authorization", out kop);
                if (kop == null || !kop.StartsWith("Bearer ") || kop.Substring(7).Trim() == "")
                    return new Antwoord(401, "text/plain", "Geen geldig token");
                JObject p = JObject.Parse(v.Tekst);
                lock (Patienten) Patienten[(string)p["patient"]["id"]] = p;
                return new Antwoord(200, "text/html", "<html><body>Patiënt bijgewerkt</body></html>");
            }
            if (v.Methode == "GET" && v.Pad.StartsWith("/?patient="))
            {
                JObject p;
                lock (Patienten) Patienten.TryGetValue(v.Pad.Substring(10), out p);
                if (p == null) return new Antwoord(404, "text/plain", "Patiënt onbekend");
                var html = "<html><body><h1>Patiënt " + WebUtility.HtmlEncode((string)p["patient"]["id"]) + "</h1>";
                html += "<p>Geboren " + WebUtility.HtmlEncode((string)p["patient"]["date_of_birth"]) + "</p><ul>";
                foreach (var pk in p["pakketcodes"]) html += "<li>Pakket " + WebUtility.HtmlEncode(pk["UZOVI"] + " " + pk["Pakketcode"] + " " + pk["Labelnaam"]) + "</li>";
                foreach (var plan in (JObject)p["plans"])
                    foreach (var t in plan.Value) html += "<li>Plan " + plan.Key + ": " + Behandeling(t) + "</li>";
                foreach (var t in p["history"]) html += "<li>Historie: " + Behandeling(t) + "</li>";
                return new Antwoord(200, "text/html; charset=utf-8", html + "</ul></body></html>");
            }
            return new Antwoord(404, "text/plain", "Niet gevonden");
        }

        static string Behandeling(JToken t)
        {
            return WebUtility.HtmlEncode(t["treatment_code"] + " x" + t["quantity"] + " EUR " + t["treatment_cost"] + " + materiaal EUR " + t["material_cost"]);
        }
    }
}
