// Stand-in for the Zalsabex reimbursement calculation: POST .../html or .../pdf with the JSON of
// a treatment plan gives a page or a PDF computed from it: each transaction's amount from
// quantity, unitPrice and technicalCosts (cents), the totals, the insurance packages asked about,
// the patient's reference and birth date.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Front
{
    static class ZalsabexStub
    {
        public static Antwoord Behandel(Verzoek v)
        {
            bool pdf = v.Pad.EndsWith("/pdf");
            if (v.Methode != "POST" || !(pdf || v.Pad.EndsWith("/html")))
                return new Antwoord(404, "text/plain", "Niet gevonden");
            JObject plan = (JObject)JObject.Parse(v.Tekst)["treatmentPlan"];
            var regels = new List<string>();
            regels.Add("Patient " + plan["patient"]["reference"] + ", geboren " + plan["patient"]["birthDate"]);
            foreach (var ins in plan["insurances"])
                regels.Add("Verzekering " + ins["packageIdentifier"]["uzovi"] + " pakket " + ins["packageIdentifier"]["packageCode"] + " vanaf " + ins["startDate"]);
            long totaal = 0, techniek = 0;
            foreach (var t in plan["transactions"])
            {
                long bedrag = (long)t["quantity"] * (long)t["unitPrice"] + (long)t["technicalCosts"];
                totaal += bedrag;
                techniek += (long)t["technicalCosts"];
                regels.Add(t["product"]["productCode"] + " element " + ((string)t["elementNumber"] ?? "-") + " aantal " + t["quantity"] +
                           " a " + Euro((long)t["unitPrice"]) + " techniek " + Euro((long)t["technicalCosts"]) + " = " + Euro(bedrag) +
                           ((bool)t["done"] ? " (gedeclareerd)" : ""));
            }
            regels.Add("Techniekkosten " + Euro(techniek));
            regels.Add("Totaal " + Euro(totaal));
            if (pdf) return new Antwoord(200, "application/pdf", Pdf(regels));
            var html = new StringBuilder("<html><body><h1>Vergoedingsberekening</h1>");
            foreach (string r in regels) html.Append("<p>" + WebUtility.HtmlEncode(r) + "</p>");
            return new Antwoord(200, "text/html; charset=utf-8", html.Append("</body></html>").ToString());
        }

        static string Euro(long centen)
        {
            return "EUR " + (centen / 100) + "," + (centen % 100).ToString("D2");
        }

        /// <summary>
        /// A minimal valid PDF: one page with the lines in Helvetica.
        /// </summary>
        static byte[] Pdf(List<string> regels)
        {
            var tekst = new StringBuilder("BT /F1 11 Tf 50 800 Td 14 TL\n");
            foreach (string r in regels) tekst.Append("(" + r.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '\n");
            tekst.Append("ET");
            string[] objecten =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + tekst.Length + " >>\nstream\n" + tekst + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            Encoding latin1 = Encoding.GetEncoding(1252);
            var uit = new MemoryStream();
            var plekken = new List<long>();
            byte[] b = latin1.GetBytes("%PDF-1.4\n");
            uit.Write(b, 0, b.Length);
            for (int i = 0; i < objecten.Length; i++)
            {
                plekken.Add(uit.Position);
                b = latin1.GetBytes((i + 1) + " 0 obj\n" + objecten[i] + "\nendobj\n");
                uit.Write(b, 0, b.Length);
            }
            long xref = uit.Position;
            var staart = new StringBuilder("xref\n0 " + (objecten.Length + 1) + "\n0000000000 65535 f \n");
            foreach (long p in plekken) staart.Append(p.ToString("D10") + " 00000 n \n");
            staart.Append("trailer\n<< /Size " + (objecten.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            b = latin1.GetBytes(staart.ToString());
            uit.Write(b, 0, b.Length);
            return uit.ToArray();
        }
    }
}
