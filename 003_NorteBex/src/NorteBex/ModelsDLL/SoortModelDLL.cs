/*
 * Keeps two static tables of Soort records keyed by id and moves them between one database text
 * value and edited collections. LoadSoorten reads the value, seeding default rows when it is
 * empty, then clears and refills both tables. UpdateSoorten merges edited collections back in and
 * numbers new entries. SaveSoorten joins both tables into the text again and writes it. Records
 * are split by "|" and fields by "^", and a flag field decides which table a record lands in;
 * running Load before Update makes new ids count up from the stored maxima.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace NorteBex.ModelsDLL
{
    public class SoortModelDLL
    {
        /// <summary>
        /// Keyed by UniekID; UpdateSoorten numbers ids across this table and dNotSoorten together,
        /// so a new id clashes with neither.
        /// </summary>
        public static Dictionary<int, Soort> dBehSoorten = new Dictionary<int, Soort>(); //stores beh soorten
        public static Dictionary<int, Soort> dNotSoorten = new Dictionary<int, Soort>();

        public class Soort
        {
            public int UniekID { get; set; }
            public int Volgorde { get; set; }

            public bool IsPressed { get; set; }

            /// <summary>
            /// Hidden rather than Collapsed, so an unpressed item still keeps its layout space.
            /// </summary>
            public System.Windows.Visibility Pressed
            {
                get
                {
                    if (IsPressed == false)
                    {
                        return System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        return System.Windows.Visibility.Visible;
                    }
                }
            }

            public bool Actief { get; set; }

            public string Afkorting { get; set; }
            public string Omschrijving { get; set; }

            public SolidColorBrush BorderColor { get; set; }
            public SolidColorBrush BackgroundColor { get; set; }

            public int DefaultTijd { get; set; }
           
        }
        /// <summary>
        /// Finds the largest UniekID and Volgorde over both tables, then walks each collection:
        /// items with UniekID 0 get the next id and order number and are added, and the others
        /// overwrite the entry with their id. Example: stored maxima id 14 and order 13 give the
        /// first new item id 15 and order 14, and the next one 16 and 15, whichever collection it
        /// is in. Items are changed in place, and entries absent from the collections stay in the
        /// tables.
        /// </summary>
        public static void UpdateSoorten(BindableCollection<Soort> behSoorten, BindableCollection<Soort> notSoorten)
        {
            int maxID = 0;
            int maxVolgorde = 0;

            foreach (KeyValuePair<int, Soort> kvp in dBehSoorten)
            {
                if (maxID < kvp.Value.UniekID) maxID = kvp.Value.UniekID;
                if (maxVolgorde < kvp.Value.Volgorde)  maxVolgorde = kvp.Value.Volgorde;
            }

            foreach (KeyValuePair<int, Soort> kvp in dNotSoorten)
            {
                if (maxID < kvp.Value.UniekID) maxID = kvp.Value.UniekID;
                if (maxVolgorde < kvp.Value.Volgorde) maxVolgorde = kvp.Value.Volgorde;
            }

            foreach (Soort soort in behSoorten)
            {
                // "ABC" becomes "AB"; a null Afkorting throws here.
                if (soort.Afkorting.Length > 2)
                {
                    soort.Afkorting = soort.Afkorting.Substring(0, 2);
                }
                if (soort.UniekID == 0) //nieuwe ingave
                {
                    maxID++;
                    maxVolgorde++;
                    soort.UniekID = maxID;
                    soort.Volgorde = maxVolgorde;
                    // Add cannot collide, since maxID is above every stored id.
                    dBehSoorten.Add(soort.UniekID, soort);
                }
                else
                {
                    // The indexer adds or replaces, so an unknown nonzero id is inserted under
                    // that id.
                    dBehSoorten[soort.UniekID] = soort; //update bestaand
                }
            }
            // Uses the same counters, so new ids keep rising across both loops.
            foreach (Soort soort in notSoorten)
            {
                if (soort.Afkorting.Length > 2)
                {
                    soort.Afkorting = soort.Afkorting.Substring(0, 2);
                }
                if (soort.UniekID == 0) //nieuwe ingave
                {
                    maxID++;
                    maxVolgorde++;
                    soort.UniekID = maxID;
                    soort.Volgorde = maxVolgorde;
                    dNotSoorten.Add(soort.UniekID, soort);
                }
                else
                {
                    dNotSoorten[soort.UniekID] = soort; //update bestaand
                }
            }
        }
        /// <summary>
        /// Builds one record per entry, the beh table first, with "1" or "0" in the fourth field to
        /// match the table it came from. Brushes and colours are written through ToString as
        /// "#AARRGGBB" text, so an alpha applied on load is kept.
        /// </summary>
        public static void SaveSoorten()
        {
            string strDBString = "";
            foreach (KeyValuePair<int, Soort> kvp in dBehSoorten)
            {
                strDBString += kvp.Value.UniekID.ToString() + "^";
                strDBString += kvp.Value.Volgorde.ToString() + "^";
                strDBString += kvp.Value.Actief == true ? "1^" : "0^";
                strDBString += "1^";
                strDBString += kvp.Value.Afkorting + "^";
                strDBString += kvp.Value.Omschrijving + "^";
                strDBString += kvp.Value.BorderColor + "^";
                // The literal "0" fields sit where the default rows hold 60 and 20; LoadSoorten
                // leaves a colour unchanged when its strength reads 0.
                strDBString += "0^";
                strDBString += kvp.Value.BackgroundColor + "^";
                strDBString += "0^";
                strDBString += kvp.Value.DefaultTijd.ToString();
                strDBString += "|";
            }
            //notsoorten
            foreach (KeyValuePair<int, Soort> kvp in dNotSoorten)
            {
                strDBString += kvp.Value.UniekID.ToString() + "^";
                strDBString += kvp.Value.Volgorde.ToString() + "^";
                strDBString += kvp.Value.Actief == true ? "1^" : "0^";
                strDBString += "0^";
                strDBString += kvp.Value.Afkorting + "^";
                strDBString += kvp.Value.Omschrijving + "^";
                strDBString += kvp.Value.BorderColor.Color + "^";
                strDBString += "0^";
                strDBString += kvp.Value.BackgroundColor + "^";
                strDBString += "0^";
                strDBString += kvp.Value.DefaultTijd.ToString();
                strDBString += "|";
            }
            // Remove drops the trailing "|"; with both tables empty the string is empty, and
            // Remove(-1) throws ArgumentOutOfRangeException.
            DatabaseDLL.MariaSchrijfDBGegevens(1, "BehandelSoorten", strDBString.Remove(strDBString.Length - 1));
        }
        /// <summary>
        /// Returns null on success or an error text, so callers have to check the result; parse
        /// errors and duplicate ids all end in the catch, which can leave the tables partly filled.
        /// </summary>
        public static string LoadSoorten()
        {
            try
            {
                string strDBString = DatabaseDLL.MariaLeesDBGegevens(1, "BehandelSoorten");
                // An empty value means nothing is stored yet: default rows are built, written back
                // and then parsed like stored data. In the last two rows id and order differ (id
                // 14 at order 12).
                if (strDBString == "")
                {
                    //creer nieuwe rij
                    strDBString += "1^1^1^1^CO^controle^#E0E0E0^60^#E0E0E0^20^15|";
                    strDBString += "2^2^1^1^PA^parodontologie^#00FF00^60^#00FF00^20^30|";
                    strDBString += "3^3^1^1^VU^vullingen^#FFE0C0^60^#FFE0C0^20^20|";
                    strDBString += "4^4^1^1^PR^prothetiek^#FF00FF^60^#FF00FF^20^60|";
                    strDBString += "5^5^1^1^KB^kroon- en brugwerk ^#FFFF00^60^#FFFF00^20^20|";
                    strDBString += "6^6^1^1^OR^orthodontie^#C0C0FF^60^#C0C0FF^20^15|";
                    strDBString += "7^7^1^1^GN^gnatologie^#FF8000^60^#FF8000^20^10|";
                    strDBString += "8^8^1^1^IM^implantologie^#FFC0FF^60^#FFC0FF^20^30|";
                    strDBString += "9^9^1^1^EN^endo^#800080^60^#800080^20^60|";
                    strDBString += "10^10^1^1^EX^extractie^#FF0000^60^#FF0000^20^10|";
                    strDBString += "11^11^1^1^OV^overige^#808080^60^#808080^20^10|";
                    strDBString += "14^12^1^0^VR^vrij^#bfff00^60^#40ff00^10^30|";
                    strDBString += "13^13^1^0^BZ^bezoek^#ff8000^60^#ff4000^10^30|";
                    DatabaseDLL.MariaSchrijfDBGegevens(1, "BehandelSoorten", strDBString);
                }
                // Clearing first makes a reload replace the tables rather than merge into them.
                dBehSoorten.Clear();
                dNotSoorten.Clear();
                // Records are read by index from 1 until the id field of record i comes back null
                // or empty.
                for (int i = 1; CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Unieke_ID, i) != null && CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Unieke_ID, i) != ""; i++)
                {
                    var soort = new Soort();
                    soort.UniekID = int.Parse(CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Unieke_ID, i, "0"));
                    soort.IsPressed = false;
                    soort.Volgorde = int.Parse(CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Volgorde, i, "0"));
                    soort.Actief = CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Actief, i, "1") == "1" ? true : false;
                    soort.Afkorting = CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Lces, i, "1");
                    soort.Omschrijving = CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Lang, i, "1");
                    soort.BorderColor = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Kleur, i, "0"));
                    string strTemp = CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Kleur_Brush, i, "0");
                    // The stored strength is scaled by 2.1 and used as the alpha byte. Example: 20
                    // gives 42, hex "2A", so "#E0E0E0" and "#FFE0E0E0" become "#2AE0E0E0". Values
                    // are clamped into 20..245, and 0 leaves the colour unchanged.
                    int iColor = Convert.ToInt32(float.Parse(CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Kleur_BrushSterkte, i, "1")) * 2.1);
                    if (iColor != 0)
                    {
                        // Raising anything below 20 to 20 keeps iColor.ToString("X") at two digits
                        // (20 is "14", 250 is "FA"), so the result is a valid "#AARRGGBB"; a
                        // colour text shorter than six characters makes Substring throw into the
                        // catch.
                        if (iColor > 250) iColor = 245;
                        if (iColor < 20) iColor = 20;
                        if (iColor != 0)
                        { strTemp = "#" + iColor.ToString("X") + strTemp.Substring(strTemp.Length - 6); }
                    }
                    soort.BackgroundColor = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(strTemp);
                    // The border colour is rebuilt from the same Kleur text, this time taking its
                    // alpha from the Kleur_Tekst strength with the same scaling; for example, 100
                    // gives 210, "D2".
                    strTemp = CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Kleur, i, "0");
                        //colorfader
                        iColor = Convert.ToInt32(float.Parse(CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Kleur_Tekst, i, "1")) * 2.1);
                    if(iColor != 0)
                    {
                        if (iColor > 250) iColor = 245;
                        if (iColor < 20) iColor = 20;
                        if (iColor != 0)
                        { strTemp = "#" + iColor.ToString("X") + strTemp.Substring(strTemp.Length - 6); } //we gaan de eerste waarde veranderen
                    }
                    soort.BorderColor = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(strTemp);
                    // Non-numeric DefaultTijd text raises FormatException into the catch.
                    soort.DefaultTijd = int.Parse(CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.DefaultTijd, i,"10"));
                    // An IsBeh value of "1" sends the record to dBehSoorten and anything else to
                    // dNotSoorten; a repeated id makes Add throw and ends the load through the
                    // catch.
                    if (CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.IsBeh, i, "1") == "1")
                    {
                        dBehSoorten.Add(int.Parse(CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Unieke_ID, i, "0")), soort);
                    }
                    else
                    {
                        dNotSoorten.Add(int.Parse(CommonDLL.GetListValue(strDBString, (int)DatabaseDLL.BehSoort.Unieke_ID, i, "0")), soort);
                    }
                }
            }
            catch (Exception ex)
            {
                return "Fout bij LoadSoorten : " + ex.Message;
            }
            return null;
        }
    }
}
