/*
 * Plain data holder for one record with code, element, text, date, count, plan and patient
 * numbers, initials and price. Its defaults are Aant 1, PlanNr -1, MwInit "00" and zv "pa".
 */
namespace NorteBex.ModelsDLL
{
    public class VerrichtingModelDLL
    {
        public string VerrCode { get; set; }

        public int Elem { get; set; }

        public string VerrTekst { get; set; } = "";

        public string Datum { get; set; }

        public string Vl { get; set; } = "";

        public int Aant { get; set; } = 1;

        public int PlanNr { get; set; } = -1;

        public int PatNr { get; set; }

        public string MwInit { get; set; } = "00";

        public string zv { get; set; } = "pa";

        public long prijs { get; set; }
    }
}
