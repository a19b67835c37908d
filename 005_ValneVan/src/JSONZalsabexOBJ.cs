/*
 * Holds data classes with get/set properties and no logic. Root carries a requestId and a
 * TreatmentPlan, which groups one Patient, a list of Insurance entries and a list of Transaction
 * entries. Each Insurance points to a PackageIdentifier, and each Transaction points to a Product.
 * Every date is kept as a string, so no format is checked here.
 */
using System.Collections.Generic;

namespace ValneVan
{
    public class JSONZalsabexOBJ
    {
        public class PackageIdentifier
        {
            public string packageCode { get; set; }
            public string uzovi { get; set; }
        }

        public class Insurance
        {
            public PackageIdentifier packageIdentifier { get; set; }
            public string startDate { get; set; }
            public string endDate { get; set; }
        }

        public class Patient
        {
            public string birthDate { get; set; }
            public string reference { get; set; }
        }

        public class Product
        {
            public string careType { get; set; }
            public string productCode { get; set; }
        }

        public class Transaction
        {
            public string date { get; set; }
            public bool done { get; set; }
            /// <summary>
            /// Typed object, so any value can be assigned, including a number, text or null;
            /// readers must check its runtime type before use.
            /// </summary>
            public object elementNumber { get; set; }
            public string jawType { get; set; }
            public Product product { get; set; }
            public int quantity { get; set; }
            /// <summary>
            /// Price and cost are int, so fractional amounts cannot be held.
            /// </summary>
            public int unitPrice { get; set; }
            public int technicalCosts { get; set; }
        }

        public class TreatmentPlan
        {
            public List<Insurance> insurances { get; set; }
            public Patient patient { get; set; }
            public List<Transaction> transactions { get; set; }
        }

        public class Root
        {
            public string requestId { get; set; }
            public TreatmentPlan treatmentPlan { get; set; }
        }
    }
}
