using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using NorteBex.ModelsDLL;
using Xunit;
using static NorteBex.ModelsDLL.MedewerkerModelDLL;

namespace NorteBex.Tests
{
    [Collection("NorteBex")]
    public class NorteBexTests
    {
        static void Access(string sql) { DatabaseDLL.AccessExecuteReader(sql).Close(); }

        static string MariaWaarde(string sql)
        {
            using (MySqlDataReader r = DatabaseDLL.MariaExecuteReader(sql)) { return r.Read() ? r[0].ToString() : null; }
        }

        [Fact]
        public void Instellingen_via_Access_worden_geschreven_en_gelezen()
        {
            DatabaseDLL.MariaDBActive = false;
            DatabaseDLL.SchrijfDBGegevens(3, "Printer", "O'Brien");
            DatabaseDLL.SchrijfDBGegevens(3, "Printer", "Kantoor 'B'");
            Assert.Equal("Kantoor 'B'", DatabaseDLL.LeesDBGegevens(3, "Printer", "x"));
            Assert.Equal(1, DatabaseDLL.AccessAantalRec("Systeem", "WHERE SysOms='03Printer'"));
        }

        [Fact]
        public void Access_slaat_ook_een_lege_default_op_bij_een_ontbrekende_sleutel()
        {
            DatabaseDLL.MariaDBActive = false;
            Assert.Equal("", DatabaseDLL.LeesDBGegevens(4, "Leeg"));
            Assert.Equal("vijf", DatabaseDLL.LeesDBGegevens(4, "Vijf", "vijf"));
            Assert.Equal(1, DatabaseDLL.AccessAantalRec("Systeem", "WHERE SysOms='04Leeg'"));
            Assert.Equal("vijf", DatabaseDLL.LeesDBGegevens(4, "Vijf", "anders"));
        }

        [Fact]
        public void Instellingen_via_MariaDB_worden_geschreven_en_gelezen()
        {
            DatabaseDLL.MariaDBActive = true;
            try
            {
                DatabaseDLL.SchrijfDBGegevens(2, "Kleur", "rood");
                DatabaseDLL.SchrijfDBGegevens(2, "Kleur", "blauw's");
                Assert.Equal("blauw's", DatabaseDLL.LeesDBGegevens(2, "Kleur", "x"));
                Assert.Equal(1, DatabaseDLL.MariaAantalRec("settings", "WHERE name='Kleur' AND mw=2"));
                // Another staff member has its own row.
                Assert.Equal("groen", DatabaseDLL.MariaLeesDBGegevens(3, "Kleur", "groen"));
            }
            finally { DatabaseDLL.MariaDBActive = false; }
        }

        [Fact]
        public void MariaDB_slaat_een_lege_default_niet_op()
        {
            Assert.Equal("", DatabaseDLL.MariaLeesDBGegevens(5, "NietOpgeslagen", ""));
            Assert.Equal(0, DatabaseDLL.MariaAantalRec("settings", "WHERE name='NietOpgeslagen'"));
            DatabaseDLL.MariaLeesDBGegevens(5, "WelOpgeslagen", "ja");
            Assert.Equal(1, DatabaseDLL.MariaAantalRec("settings", "WHERE name='WelOpgeslagen'"));
        }

        [Fact]
        public void MariaDB_hulpmiddelen_werken_op_de_server()
        {
            Assert.Equal("127.0.0.1", DatabaseDLL.MariaDBServer);
            Assert.True(DatabaseDLL.BestaatMariaTabel("settings"));
            Assert.False(DatabaseDLL.BestaatMariaTabel("bestaatniet"));
            Assert.True(DatabaseDLL.ExsistTableFieldname("Notes", "Kind"));
            Assert.False(DatabaseDLL.ExsistTableFieldname("Notes", "Soort"));
            DatabaseDLL.MariaExecute("INSERT INTO Notes (patid, Kind, Note) VALUES (77, 2, 'hulp')");
            Assert.Equal("hulp", MariaWaarde("SELECT Note FROM Notes WHERE patid=77"));
            // The connection logs in with the configured account.
            string wachtwoord = DatabaseDLL.MariaDBPass;
            DatabaseDLL.MariaDBPass = "fout";
            try { Assert.False(DatabaseDLL.ConnectMaria()); }
            finally { DatabaseDLL.MariaDBPass = wachtwoord; Assert.True(DatabaseDLL.ConnectMaria()); }
        }

        [Fact]
        public void Access_hulpmiddelen_en_historie_aanvullen()
        {
            Assert.Equal("O''Brien \"\"x\"\"", DatabaseDLL.AccessEscapeString("O'Brien \"x\""));
            Access("INSERT INTO Historie (HPatNr, HisrecV2) VALUES (7, 'A;')");
            Assert.Equal("A;B;", DatabaseDLL.AddAccessHis(7, "B;"));
            Assert.Equal("C;", DatabaseDLL.AddAccessHis(7, "C;", false));
            using (var r = DatabaseDLL.AccessExecuteReader("SELECT HisrecV2 FROM Historie WHERE HPatNr=7"))
            {
                Assert.True(r.Read());
                Assert.Equal("C;", r["HisrecV2"].ToString());
            }
            Assert.Equal(1, DatabaseDLL.AccessAantalRec("Historie", "WHERE HPatNr=7"));
            // A patient without a Historie row gets one.
            Assert.Equal("D;", DatabaseDLL.AddAccessHis(8, "D;"));
            Assert.Equal(1, DatabaseDLL.AccessAantalRec("Historie", "WHERE HPatNr=8 AND HisrecV2='D;'"));
        }

        [Fact]
        public void Patient_wordt_uit_een_rij_gelezen_met_afgeleide_teksten()
        {
            DateTime gebdat = DateTime.Today.AddYears(-30).AddDays(1);
            PatientModelDLL pm;
            using (var r = DatabaseDLL.MariaExecuteReader("SELECT 42 AS PatID, 'let op' AS Comment, 'Vries' AS AchtNaam, 'J.' AS Voorlet, " +
                "'de' AS Voorvoeg, 'Jan' AS Voornaam, 'M' AS MofV, 'Dorpsstraat' AS straat, '12' AS huisnr, '1234 AB' AS Postcode, " +
                "'Ergens' AS Plaats, '" + gebdat.ToString("yyyy-MM-dd") + "' AS GebDat, '0' AS Afbeh, 'j@x.nl' AS email, " +
                "'010' AS telnr, '' AS telnr2, '' AS LastBeh"))
            {
                Assert.True(r.Read());
                pm = DatabaseDLL.PatModelUitReader(r, false);
            }
            Assert.Equal("Jan de Vries", pm.VolledigeNaam);
            Assert.Equal("Dorpsstraat 12", pm.straat);
            Assert.Equal("dhr.", pm.DhrOfMevr);
            Assert.Equal(29, pm.leeftijd);
            Assert.Equal(gebdat.ToString("dd-MM-yyyy ") + "29j", pm.GebdatEnL);
            Assert.Equal("Jan de Vries [M]" + Environment.NewLine + pm.GebdatEnL + " let op", pm.TekstVoorInAfspraak);
            Assert.Equal(new DateTime(1900, 1, 1), pm.dtLaatstBeh);

            DatabaseDLL.MariaExecute("INSERT INTO Notes (patid, Kind, Note) VALUES (42, 2, 'ander'), (42, 1, 'memo')");
            Assert.Equal("memo", DatabaseDLL.LeesMDPatMemo(42));
            Assert.Equal("", DatabaseDLL.LeesMDPatMemo(43));
        }

        [Fact]
        public void Automatische_afspraakbevestiging_houdt_hoogstens_een_rij()
        {
            DatabaseDLL.AddUpdateRemoveFromAutoAfsprBev(9, true);
            DatabaseDLL.AddUpdateRemoveFromAutoAfsprBev(9, true);
            Assert.Equal(1, DatabaseDLL.MariaAantalRec("afsprbev", "WHERE patid=9"));
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), MariaWaarde("SELECT dtMutatie FROM afsprbev WHERE patid=9").Substring(0, 10));
            DatabaseDLL.AddUpdateRemoveFromAutoAfsprBev(9, false);
            Assert.Equal(0, DatabaseDLL.MariaAantalRec("afsprbev", "WHERE patid=9"));
        }

        [Fact]
        public void Werkschemas_worden_geladen_en_opgeslagen()
        {
            Access("INSERT INTO tandarts (TNummer, PersNaam) VALUES (1, 'Dr. Aa')");
            Access("INSERT INTO tandarts (TNummer, PersNaam) VALUES (2, ' ')");
            Access("INSERT INTO Medew (volgnr, MWNaam, MwNr) VALUES (1, 'Piet', 'PV')");
            LoadAllMW();
            Assert.Equal(new[] { 1, 2, 11 }, new List<int>(dMedewerkers.Keys).ToArray());
            Assert.Equal("TA2", dMedewerkers[2].naam);
            Assert.Equal("PV", dMedewerkers[11].Initialen);
            Medewerker mw = dMedewerkers[1];
            Assert.True(mw.Dagen[4].actief);
            Assert.False(mw.Dagen[5].actief);
            Assert.False(mw.OADagen[0].actief);
            Assert.Equal(new[] { 15, 30, 45, 60, 75 }, mw.OASoort.DuurAantalPat.ToArray());

            mw.Dagen[5].actief = true;
            mw.Dagen[0].vrijetijden[1].eind = DateTime.Parse("2040-01-01 13:30");
            mw.Dagen[5].vrijetijden = new List<vrijetijd> { new vrijetijd { begin = DateTime.Parse("2019-01-01 00:00"), eind = DateTime.Parse("2040-01-01 09:30") } };
            SaveDagen(mw, false);
            mw.OADagen[2].actief = true;
            SaveDagen(mw, true);
            mw.OASoort.SoortID = 4;
            mw.OASoort.DuurAantalPat = new List<int> { 5, 10, 15, 20, 25 };
            SaveOASoort(mw);

            LoadAllMW();
            mw = dMedewerkers[1];
            Assert.True(mw.Dagen[5].actief);
            Assert.Single(mw.Dagen[5].vrijetijden);
            Assert.Equal(DateTime.Parse("2040-01-01 09:30"), mw.Dagen[5].vrijetijden[0].eind);
            Assert.Equal(3, mw.Dagen[0].vrijetijden.Count);
            // Only Monday's lunch was changed.
            Assert.Equal(DateTime.Parse("2040-01-01 13:30"), mw.Dagen[0].vrijetijden[1].eind);
            Assert.Equal(DateTime.Parse("2040-01-01 13:00"), mw.Dagen[1].vrijetijden[1].eind);
            Assert.True(mw.OADagen[2].actief);
            Assert.False(mw.OADagen[3].actief);
            Assert.Equal(DateTime.Parse("2040-01-01 13:00"), mw.OADagen[2].vrijetijden[1].eind);
            Assert.Equal(4, mw.OASoort.SoortID);
            Assert.Equal(new[] { 5, 10, 15, 20, 25 }, mw.OASoort.DuurAantalPat.ToArray());
            Assert.Equal(DateTime.Parse("2040-01-01 08:00"), mw.BeginDag);
            Assert.Equal(DateTime.Parse("2019-01-01 17:00"), mw.EindDag);
        }

        [Fact]
        public void Werkschema_lezen_stopt_na_het_laatste_blok_en_vult_een_ontbrekend_einde_aan()
        {
            dMedewerkers[30] = new Medewerker { MwID = 30 };
            DatabaseDLL.MariaSchrijfDBGegevens(30, "AgendaDagen", "1#00:00^07:30|18:00;0#");
            Dag[] dagen = LoadDagen(30, false);
            Assert.Equal(2, dagen[0].vrijetijden.Count);
            Assert.Equal(DateTime.Parse("2040-01-01 23:59"), dagen[0].vrijetijden[1].eind);
            Assert.Empty(dagen[1].vrijetijden);
            Assert.Empty(dagen[6].vrijetijden);
            Assert.False(dagen[6].actief);
            Assert.Equal("zondag", dagen[6].dagafk);
        }
    }
}
