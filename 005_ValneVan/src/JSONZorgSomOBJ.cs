/*
 * Declares data classes only, with no logic. Root ties one Patient to a list of Pakket_code
 * records and a history array of treatment entries. It also has a plans dictionary that maps int
 * keys to treatment lists, so several lists can sit side by side under distinct keys.
 */
using System.Collections.Generic;

namespace ValneVan
{
    public class JSONZorgSomOBJ
    {
        public class Patient
        {
            public string id { get; set; }
            public string date_of_birth { get; set; }
        }

        public class Pakket_code
        {
            public string UZOVI { get; set; }
            public string Pakketcode { get; set; }
            public string Labelnaam { get; set; }
            public string Ingangsdatum { get; set; }
        }

        public class treatment
        {
            /// <summary>
            /// Costs are double, so fractional amounts fit, but binary rounding can apply.
            /// </summary>
            public double treatment_cost { get; set; }
            public List<int> elements { get; set; }
            public string treatment_code { get; set; }
            public string date { get; set; }
            public double material_cost { get; set; }
            public int quantity { get; set; }
        }

        public class Root
        {
            public Patient patient { get; set; }
            public List<Pakket_code> pakketcodes { get; set; }
            public Dictionary<int, List<treatment>> plans { get; set; }
            public treatment[] history { get; set; }
        }
    }
}
