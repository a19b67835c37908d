/*
 * Keeps every staff member in the static dMedewerkers dictionary, filled by LoadAllMW from two
 * Access tables. For each member, LoadDagen builds two seven-day schedules, a normal one and an OA
 * one, from settings strings in MariaDB, and LoadOASoort reads the appointment kind and durations.
 * SaveDagen and SaveOASoort write the same strings back in the format the loaders parse. LoadDagen
 * updates BeginDag and EindDag on the member already in dMedewerkers, so the member must be added
 * before its days are loaded.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;


namespace NorteBex.ModelsDLL
{
    public class MedewerkerModelDLL
    {
        /// <summary>
        /// Keyed by staff ID. Rows from the tandarts table keep their TNummer, while rows from
        /// Medew get 10 plus their volgnr.
        /// </summary>
        public static Dictionary<int, Medewerker> dMedewerkers = new Dictionary<int, Medewerker>();

        /// <summary>
        /// Haalt de Dagen tijden uit MariaDB en stopt deze in een Dag lijst.
        /// Als deze niet bestaat (NULL) dan zet hij algemene tijden in de Dagen en de Lijst.
        /// </summary>
        /// <returns></returns>
        public static Dag[] LoadDagen(int mwID, bool OA)
        {
            //Ten 1e maal aanmaken vna 7 dagen.
            Dag[] Dagen = new Dag[7];


            string extentieOA = OA ? "OA" : "";
            // The setting is named AgendaDagen or OAAgendaDagen, under mw equal to mwID. With an
            // empty default, nothing is written when the setting is missing.
            string strVrijedag = DatabaseDLL.MariaLeesDBGegevens(mwID, extentieOA + "AgendaDagen", "");

            // No stored schedule: every day gets three free blocks, 00:00–08:00, 12:00–13:00 and
            // 17:00–23:59. BeginDag and EindDag are left untouched.
            if (strVrijedag == "")
            {
                //Maak algemene tijden.
                vrijetijd nightBlock = new vrijetijd
                {
                    begin = DateTime.Parse("2019-01-01  00:00:00"),
                    eind = DateTime.Parse("2040-01-01  08:00:00")
                };
                vrijetijd lunchBreak = new vrijetijd
                {
                    begin = DateTime.Parse("2019-01-01  12:00:00"),
                    eind = DateTime.Parse("2040-01-01  13:00:00")
                };
                vrijetijd nightEvening = new vrijetijd
                {
                    begin = DateTime.Parse("2019-01-01  17:00:00"),
                    eind = DateTime.Parse("2040-01-01  23:59:59")
                };
               
                    for (int i = 0; i <= 6; i++)
                    {
                        if (Dagen[i] == null) { Dagen[i] = new Dag(); };
                        if (Dagen[i].vrijetijden == null) { Dagen[i].vrijetijden = new List<vrijetijd>(); }
                        // Index 0 is maandag, so in the normal schedule indices 0–4, Monday to
                        // Friday, are active. In the OA schedule every day starts inactive.
                        if (!OA)
                        {
                            //Week..
                            Dagen[i].actief = (i < 5) ? true : false;
                        }
                        else
                        {
                            Dagen[i].actief = false;
                        }

                        // Each day gets its own copies of the three blocks, so changing one day
                        // leaves the others as they are.
                        Dagen[i].vrijetijden.Add(new vrijetijd { begin = nightBlock.begin, eind = nightBlock.eind });
                        Dagen[i].vrijetijden.Add(new vrijetijd { begin = lunchBreak.begin, eind = lunchBreak.eind });
                        Dagen[i].vrijetijden.Add(new vrijetijd { begin = nightEvening.begin, eind = nightEvening.eind });
                    }
            }
            else
            {
                for (int i = 0; i <= 6; i++)
                {
                    if (Dagen[i] == null) { Dagen[i] = new Dag(); };
                    if (Dagen[i].vrijetijden == null) { Dagen[i].vrijetijden = new List<vrijetijd>(); }
                    // Day i is the (i+1)th ';' field. Inside it, the part before '#' is the active
                    // flag ("1" means active) and the part after it is the list of free blocks.
                    string strDagTdn = CommonDLL.GetCSVValue(strVrijedag, i + 1, ';');
                    Dagen[i].actief = CommonDLL.GetCSVValue(strDagTdn, 1, '#') == "1" ? true : false;
                    string strTdnLst = CommonDLL.GetCSVValue(strDagTdn, 2, '#');
                    // Reads one block per pass, j counting from 1, until GetListValue returns
                    // null.
                    for (int j = 1; CommonDLL.GetListValue(strTdnLst, 1, j, "") != null; j++)
                    {
                        string strTdn;
                        vrijetijd tijden = new vrijetijd();
                        strTdn = CommonDLL.GetListValue(strTdnLst, 1, j, "");
                        // Values shorter than a full date, such as the "HH:mm" that SaveDagen
                        // writes for OA, get 2019-01-01 for a begin and 2040-01-01 for an end, the
                        // same dates vrijetijd uses by default.
                        if (strTdn.Length < 11) { strTdn = "2019-01-01  " + strTdn; }
                        tijden.begin = DateTime.Parse(strTdn);
                        strTdn = CommonDLL.GetListValue(strTdnLst, 2, j, "");
                        // An end of fewer than four characters, an empty one for example, becomes
                        // 23:59.
                        if (strTdn.Length < 4) { strTdn = "23:59"; }
                        if (strTdn.Length < 11) { strTdn = "2040-01-01  " + strTdn; }
                        tijden.eind = DateTime.Parse(strTdn);
                        //BeginTijd
                        if (Dagen[i].actief)
                        {
                            // On active days, BeginDag becomes the earliest end of a free block
                            // and EindDag the latest begin. For example, blocks ending 08:00,
                            // 13:00 and 23:59 give BeginDag 08:00 (on the 2040 date), and blocks
                            // beginning 00:00, 12:00 and 17:00 give EindDag 17:00 (on the 2019
                            // date). Both use dMedewerkers[mwID], which must already exist.
                            if (
                                dMedewerkers[mwID].
                                    BeginDag == DateTime.MinValue |
                                dMedewerkers[mwID].
                                    BeginDag > tijden.eind)
                            {
                                dMedewerkers[mwID].
                                    BeginDag = tijden.eind;
                            }
                            //EindTijd
                            if (
                                dMedewerkers[mwID].
                                    EindDag == DateTime.MinValue |
                                dMedewerkers[mwID].
                                    EindDag < tijden.begin)
                            {
                                dMedewerkers[mwID].
                                    EindDag = tijden.begin;
                            }
                        }

                        Dagen[i].vrijetijden.Add(tijden);
                    }
                }


            }


            // Runs for both branches, so every day gets its name, with index 0 as maandag.
            string[] Dagtxts = { "maandag", "dinsdag", "woensdag", "donderdag", "vrijdag", "zaterdag", "zondag" };

            for (int i = 0; i <= 6; i++)
            {
                Dagen[i].dagafk = Dagtxts[i];
            }
            return Dagen;
        }

        /// <summary>
        /// Afspraakopties / Soort / Medewerkers / Werkschema Afspraken..
        /// </summary>
        /// <param name="MW"></param>
        public static void SaveDagen(Medewerker MW, bool OA)
        {
            // Writes days joined by ';' and each day as flag#blocks, with the blocks joined by '|'
            // and written as begin^end. For example, an active OA day with one block gives
            // "1#12:00^13:00". OA stores times only, while the normal schedule stores full
            // date-times.
            string extentieOA = OA ? "OA" : "";
            string WSSettings = "";
            if (OA)
            {
                for (int i = 0; i < MW.OADagen.Length; i++)
                {
                    if (MW.OADagen[i].actief)
                    {
                        WSSettings += "1#";
                    }
                    else
                    {
                        WSSettings += "0#";
                    }

                    for (int j = 0; j < MW.OADagen[i].vrijetijden.Count; j++)
                    {
                        WSSettings += MW.OADagen[i].vrijetijden[j].begin.ToString("HH:mm");
                        WSSettings += "^" + MW.OADagen[i].vrijetijden[j].eind.ToString("HH:mm");
                        if (j < MW.OADagen[i].vrijetijden.Count - 1) { WSSettings += "|"; }
                    }
                    if (i < MW.OADagen.Length - 1) { WSSettings += ";"; }
                }
            }
            else
            {
                for (int i = 0; i < MW.Dagen.Length; i++)
                {
                    if (MW.Dagen[i].actief)
                    {
                        WSSettings += "1#";
                    }
                    else
                    {
                        WSSettings += "0#";
                    }

                    for (int j = 0; j < MW.Dagen[i].vrijetijden.Count; j++)
                    {
                        WSSettings += MW.Dagen[i].vrijetijden[j].begin.ToString("yyyy-MM-dd HH:mm");
                        WSSettings += "^" + MW.Dagen[i].vrijetijden[j].eind.ToString("yyyy-MM-dd HH:mm");
                        if (j < MW.Dagen[i].vrijetijden.Count - 1) { WSSettings += "|"; }
                    }
                    if (i < MW.Dagen.Length - 1) { WSSettings += ";"; }
                }
            }


            DatabaseDLL.MariaSchrijfDBGegevens(MW.MwID, extentieOA + "AgendaDagen", WSSettings); //Tijden..
        }

        public static void LoadAllMW()
        {
            // Clearing first lets a second call rebuild the list instead of adding to it.
            dMedewerkers.Clear();
            
            // Staff rows whose persnaam is exactly that literal are skipped.
            using (OdbcDataReader readerMW = DatabaseDLL.AccessExecuteReader("SELECT * FROM tandarts where persnaam<>'**********' ORDER BY TNummer"))
            {
                while (readerMW.Read())
                {
                    Medewerker mw = new Medewerker();
                    int mwid = readerMW.GetInt32(readerMW.GetOrdinal("TNummer"));
                    mw.MwID = mwid;
                    // The initials are the number written with two digits, so TNummer 5 gives
                    // "05". An empty name becomes "TA5".
                    mw.Initialen = mwid.ToString("D2");
                    mw.naam = readerMW["PersNaam"].ToString();
                    if (mw.naam.Trim() == "") { mw.naam = "TA" + mw.MwID; }
                    // Dictionary.Add throws on a key that already exists, so TNummer values must
                    // not clash with 10 + volgnr from Medew.
                    dMedewerkers.Add(mwid, mw);
                    dMedewerkers[mwid].Dagen = LoadDagen(mwid, false);
                    dMedewerkers[mwid].OADagen = LoadDagen(mwid, true);
                    dMedewerkers[mwid].OASoort = LoadOASoort(mwid);
                }
            }
            using (OdbcDataReader readerMW = DatabaseDLL.AccessExecuteReader("SELECT * FROM Medew where volgnr <> 0 ORDER BY volgnr"))
            {
                while (readerMW.Read())
                {
                    Medewerker mw = new Medewerker();
                    // For example, volgnr 3 gets ID 13. Rows with volgnr 0 are excluded by the
                    // query.
                    int mwid = 10 + readerMW.GetInt32(readerMW.GetOrdinal("volgnr"));
                    mw.MwID = mwid;
                    mw.naam = readerMW["MWNaam"].ToString();
                    mw.Initialen = readerMW["MwNr"].ToString();
                    dMedewerkers.Add(mwid, mw);
                    dMedewerkers[mwid].Dagen = LoadDagen(mwid, false);
                    dMedewerkers[mwid].OADagen = LoadDagen(mwid, true);
                    dMedewerkers[mwid].OASoort = LoadOASoort(mwid);
                }
            }

        }

        /// <summary>
        /// Afspraakopties / Soort / Medewerkers / Duur Afspraken..
        /// </summary>
        /// <param name="MW"></param>
        public static void SaveOASoort(Medewerker MW)
        {
            // The result is SoortID followed by each duration, joined by commas. For example,
            // SoortID 1 with 15, 30, 45, 60 and 75 gives "1,15,30,45,60,75".
            string WSSettings = MW.OASoort.SoortID.ToString() + ",";
            for (int i = 0; i < MW.OASoort.DuurAantalPat.Count; i++)
            {
                WSSettings += MW.OASoort.DuurAantalPat[i].ToString();
                if (i < MW.OASoort.DuurAantalPat.Count - 1) { WSSettings += ","; }
            }

            DatabaseDLL.MariaSchrijfDBGegevens(MW.MwID, "OASoort", WSSettings); //Tijden..
        }

        /// <summary>
        /// Afspraakopties / Soort / Medewerkers / Duur Afspraken..
        /// </summary>
        /// <param name="mwID"></param>
        private static oaSoort LoadOASoort(int mwID)
        {

            // When the setting is missing, this default is written to the settings table and used:
            // SoortID 1 with the durations 15, 30, 45, 60 and 75.
            string strOASoort = DatabaseDLL.MariaLeesDBGegevens(mwID, "OASoort", "1,15,30,45,60,75");

            oaSoort Soort = new oaSoort();

            Soort.DuurAantalPat = new List<int>();

            Soort.SoortID = int.Parse(CommonDLL.GetCSVValue(strOASoort, 1, ','));


            // Only fields 2 to 6 are read, so DuurAantalPat always ends up with exactly five
            // entries.
            for (int i = 2; i <= 6; i++)
            {
                Soort.DuurAantalPat.Add(int.Parse(CommonDLL.GetCSVValue(strOASoort, i, ',')));
            }
            
            return Soort;

        }

        /// <summary>
        /// One weekday of a schedule: whether it is active, its Dutch day name, and the blocks of
        /// time when the day is not available.
        /// </summary>
        public class Dag
        {
            public bool actief { get; set; }
            public string dagafk { get; set; }
            public List<vrijetijd> vrijetijden { get; set; }
        }

        public class oaSoort
        {
            public int SoortID { get; set; }
            public List<int> DuurAantalPat { get; set; }
        }

        /// <summary>
        /// Only the time of day is meaningful here. Begins carry the date 2019-01-01 and ends
        /// 2040-01-01, both as defaults and in LoadDagen.
        /// </summary>
        public class vrijetijd
        {
            public DateTime begin { get; set; } = DateTime.Parse("2019-01-01 0:00");

            public DateTime eind { get; set; } = DateTime.Parse("2040-01-01 23:59");
        }

        public class Medewerker
        {
            public string naam { get; set; }
            public string Initialen { get; set; }
            public int MwID { get; set; }

            /// <summary>
            /// 7 elementen in Dagen.
            /// </summary>
            public Dag[] Dagen { get; set; }

            /// <summary>
            /// The OA schedule, stored and loaded separately from Dagen under OAAgendaDagen.
            /// </summary>
            public Dag[] OADagen { get; set; }

            /// <summary>
            /// Vroegste beginTijd  en het einde in mozardt weergeven in Dags verticale orientatie Lijnen.
            /// </summary>
            public DateTime BeginDag { get; set; }
            /// <summary>
            /// The latest begin of a free block on an active day, set by LoadDagen. It stays
            /// DateTime.MinValue when no schedule is stored.
            /// </summary>
            public DateTime EindDag { get; set; }

            public bool Select { get; set; }

            public oaSoort OASoort { get; set; }
        }
    }
}
