using System;
using MySql.Data.MySqlClient;
using NorteBex;
using NorteBex.ModelsDLL;

namespace Voorbeeld
{
    /// <summary>
    /// Uses NorteBex as the practice programs do, against the data folder that the registry names.
    /// </summary>
    class Program
    {
        static void Main()
        {
            DatabaseDLL.SchrijfDBGegevens(1, "Voorbeeld", "via Access");
            Console.WriteLine("Access:  Voorbeeld = " + DatabaseDLL.LeesDBGegevens(1, "Voorbeeld"));
            DatabaseDLL.LoadMariaDBini();
            Console.WriteLine("MariaDB verbonden: " + DatabaseDLL.ConnectMaria());
            DatabaseDLL.MariaDBActive = true;
            DatabaseDLL.SchrijfDBGegevens(1, "Voorbeeld", "via MariaDB");
            Console.WriteLine("MariaDB: Voorbeeld = " + DatabaseDLL.LeesDBGegevens(1, "Voorbeeld"));

            if (DatabaseDLL.AccessAantalRec("tandarts") == 0)
                DatabaseDLL.AccessExecuteReader("INSERT INTO tandarts (TNummer, PersNaam) VALUES (1, 'Tandarts Eén')").Close();
            MedewerkerModelDLL.LoadAllMW();
            foreach (var mw in MedewerkerModelDLL.dMedewerkers.Values)
            {
                mw.Dagen[5].actief = true;
                MedewerkerModelDLL.SaveDagen(mw, false);
                Console.WriteLine("Medewerker " + mw.MwID + " " + mw.naam + ": zaterdag opgeslagen als werkdag");
            }
            MedewerkerModelDLL.LoadAllMW();
            foreach (var mw in MedewerkerModelDLL.dMedewerkers.Values)
                Console.WriteLine("Medewerker " + mw.MwID + " na laden: zaterdag actief " + mw.Dagen[5].actief + ", werkt van " +
                                  mw.BeginDag.ToString("HH:mm") + " tot " + mw.EindDag.ToString("HH:mm") + ", online-soort " + mw.OASoort.SoortID);

            using (MySqlDataReader r = DatabaseDLL.MariaExecuteReader("SELECT 12 AS PatID, 'nieuw' AS Comment, 'Jansen' AS AchtNaam, " +
                "'P.' AS Voorlet, '' AS Voorvoeg, 'Petra' AS Voornaam, 'V' AS MofV, 'Laan' AS straat, '3' AS huisnr, '1000 AA' AS Postcode, " +
                "'Amsterdam' AS Plaats, '1985-04-02' AS GebDat, '1' AS Afbeh, '' AS email, '' AS telnr, '' AS telnr2, '' AS LastBeh"))
            {
                r.Read();
                PatientModelDLL pm = DatabaseDLL.PatModelUitReader(r, false);
                Console.WriteLine("Patiënt: " + pm.DhrOfMevr + " " + pm.VolledigeNaam + ", " + pm.straat + ", " + pm.leeftijd + " jaar");
                Console.WriteLine(pm.TekstVoorInAfspraak);
            }

            if (DatabaseDLL.AccessAantalRec("Historie", "WHERE HPatNr=12") == 0)
                DatabaseDLL.AccessExecuteReader("INSERT INTO Historie (HPatNr, HisrecV2) VALUES (12, ' ')").Close();
            Console.WriteLine("Historie: " + DatabaseDLL.AddAccessHis(12, DateTime.Now.ToString("dd-MM-yyyy") + " C11;"));
        }
    }
}
