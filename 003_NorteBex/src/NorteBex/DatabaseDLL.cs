/*
 * Gives static access to an Access database over ODBC and to a MariaDB server over two MySQL
 * connections, which all callers share. LoadMariaDBini fills the server, database and port, and
 * ConnectMaria then builds MariaCon for readers and MariaCon2 for commands and settings; no Maria
 * method can run before that. Settings are stored as name/value pairs: in Access under a two-digit
 * staff number plus the name, in MariaDB under name, mw and pc. MariaDBActive decides which store
 * SchrijfDBGegevens and LeesDBGegevens use. Each reader method closes and reopens its connection
 * first, so only one reader per connection can be open at a time.
 */
using NorteBex.ModelsDLL;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Data.Odbc;
using System.IO;

namespace NorteBex
{
    public class DatabaseDLL
    {
        /// <summary>
        /// Field numbers, counted from 1, of a treatment type row as SaveSoorten writes it.
        /// </summary>
        public enum BehSoort
        {
            /// <summary>
            /// Unieke_ID is 1, and each later member counts on by one, so Volgorde is 2 and
            /// DefaultTijd is 11.
            /// </summary>
            Unieke_ID = 1, Volgorde, Actief, IsBeh, Lces, Lang, Kleur, Kleur_Tekst, Kleur_Brush, Kleur_BrushSterkte, DefaultTijd
        }

        /// <summary>
        /// When true, SchrijfDBGegevens and LeesDBGegevens pass straight on to the MariaDB settings
        /// table and leave Access alone.
        /// </summary>
        public static bool MariaDBActive = false;
        public static int WPFAgenda = -1;
        public static string MariaDBServer = "";
        public static string MariaDBdatabase = "";
        public static string MariaDBPoort = "";
        public static string MariaDBUser = "root";
        public static string MariaDBPass = "<db-password>";
        /// <summary>
        /// Every Access method reuses this one command. Each one sets its own CommandText and
        /// Connection, so calls must not overlap while one of them is still in use.
        /// </summary>
        public static OdbcCommand Accesscmd = new OdbcCommand();
        /// <summary>
        /// Built once, when the class is first used, from the folder and file name given by
        /// CommonDLL.
        /// </summary>
        public static OdbcConnection AccessCon = new OdbcConnection(
            @"Driver={Microsoft Access Driver (*.mdb)};DBQ=" + CommonDLL.MDBLocatie() + CommonDLL.MDBNaam());
        public static MySqlConnection MariaCon;//for reader;
        public static MySqlConnection MariaCon2; //for Queries


        ///<summary>
        /// Access is nog steeds in ieder geval deels aanwezig.... maar moet dus verdwijnen.
        ///</summary>
        public static int AccessAantalRec(string Tabel, string Where = "")
        {
            // The shared connection is closed and opened again, so a reader that is still open on
            // AccessCon ends here. Where is added after the table name exactly as passed, so it
            // must contain the WHERE keyword itself.
            AccessCon.Close();
            Accesscmd.CommandText = "SELECT COUNT(*) FROM " + Tabel + " " + Where;
            Accesscmd.Connection = AccessCon;
            AccessCon.Open();
            return (int)Accesscmd.ExecuteScalar();
        }

        public static void MariaExecute(string commandText)
        {
            // MariaCon2 is closed again after each command. Callers must close any reader they
            // have on it first, because a MySQL connection allows only one open reader.
            if (MariaCon2.State == ConnectionState.Closed) MariaCon2.Open();
            MySqlCommand myCommand = new MySqlCommand(commandText, MariaCon2);
            myCommand.ExecuteNonQuery();
            MariaCon2.Close();
        }

        /// <summary>
        /// Doubles both single and double quotes, so a value such as O'Neil becomes O''Neil.
        /// </summary>
        public static string AccessEscapeString(string input)
        {
            return input.Replace("'", "''").Replace("\"", "\"\"");
        }

        /// <summary>
        /// Doubles single quotes only. A null input comes back as null.
        /// </summary>
        private static string AccessQuote(string input)
        {
            return input?.Replace("'", "''");
        }

        private static string MariaEscape(string input)
        {
            // Null is passed through instead of being sent to MySqlHelper.
            return input == null ? null : MySqlHelper.EscapeString(input);
        }

        public static bool ExsistTableFieldname(string TableName, string FieldName)
        {
            const string fieldNames = "SELECT column_name FROM information_schema.columns";
            // Looks up the column in information_schema, limited to the configured database, so a
            // table with the same name in another schema does not count.
            string queryString = fieldNames + " WHERE table_schema = '" + MariaEscape(MariaDBdatabase) + "'" +
                                 " AND table_name = '" + MariaEscape(TableName) + "'" +
                                 " AND column_name = '" + MariaEscape(FieldName) + "'";
            // The reader was opened with CloseConnection, so disposing it here also closes
            // MariaCon.
            using (MySqlDataReader result = MariaExecuteReader(queryString)) { return result.HasRows; }

        }

        public static MySqlDataReader MariaExecuteReader(string commandText)
        {
            // An earlier reader on MariaCon ends here. The caller owns the returned reader, and
            // closing it also closes MariaCon.
            if (MariaCon.State == ConnectionState.Open) MariaCon.Close();
            MariaCon.Open();
            MySqlCommand myCommand = new MySqlCommand(commandText, MariaCon);
            return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }

        public static OdbcDataReader AccessExecuteReader(string commandText)
        {
            // Same pattern as MariaExecuteReader, using the shared Accesscmd.
            AccessCon.Close();
            Accesscmd.CommandText = commandText;
            Accesscmd.Connection = AccessCon;
            AccessCon.Open();
            return Accesscmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

        public static bool ConnectMaria()
        {
            // Both connections share this string. Server, database and port come from the
            // settings file, user and password from MariaDBUser and MariaDBPass.
            string connectstring = "SERVER=" + MariaDBServer + ";DATABASE=" + MariaDBdatabase + ";UID=" + MariaDBUser + ";PORT=" +
                                   MariaDBPoort + ";PASSWORD=" + MariaDBPass + ";SslMode=Preferred;";
            MariaCon = new MySqlConnection(connectstring);
            MariaCon2 = new MySqlConnection(connectstring);

            try
            {
                // Opening both connections tests the settings. Both are closed again straight away
                // and reopened on demand by the other methods.
                MariaCon.Open();
                MariaCon2.Open();
                MariaCon.Close();
                MariaCon2.Close();
                return true;
            }
            catch (Exception err)
            {
                // On failure the message is written to the console and false is returned. Nothing
                // is thrown to the caller.
                Console.WriteLine("Error connecting to MariaDB: " + err.Message);
                return false;
            }
        }

        /// <summary>
        /// Fills a patient from the current row of dbReader. The caller must already have called
        /// Read. With NoComment set, the Comment column is not read at all.
        /// </summary>
        public static PatientModelDLL PatModelUitReader(MySqlDataReader dbReader, bool NoComment)
        {
            PatientModelDLL pm = new PatientModelDLL();
            // Int32.Parse throws if PatID is empty or not a number.
            pm.PatID = Int32.Parse(dbReader["PatID"].ToString());
            pm.Comment = NoComment ? "" : dbReader["Comment"].ToString();
            // A row with PatID 0 carries only a comment. PatientModelDLL.TekstVoorInAfspraak then
            // shows just that comment.
            if (pm.PatID == 0) { return pm; }
            pm.achternaam = dbReader["AchtNaam"].ToString().Trim();
            pm.voorletters = dbReader["Voorlet"].ToString().Trim();
            pm.voorvoeg = dbReader["Voorvoeg"].ToString().Trim();
            pm.voornaam = dbReader["Voornaam"].ToString().Trim();
            pm.MofV = dbReader["MofV"].ToString().Trim();
            // straat ends up holding the house number too. For example, street "Kerkstraat" and
            // huisnr "12" give "Kerkstraat 12", while huisnr keeps "12" on its own.
            pm.straat = dbReader["straat"].ToString().Trim() + " " + dbReader["huisnr"].ToString().Trim();
            pm.huisnr = dbReader["huisnr"].ToString().Trim();
            pm.postcode = dbReader["Postcode"].ToString();
            pm.plaats = dbReader["Plaats"].ToString();
            try
            {
                // A date that cannot be parsed, such as an empty or NULL column, falls back to
                // 1900-01-01 instead of failing.
                pm.dtGebdat = DateTime.Parse(dbReader["GebDat"].ToString());
            }
            catch { pm.dtGebdat = DateTime.Parse("1900-01-01"); }
            // Only the text "1" counts as true. Any other value gives false.
            pm.afbeh = dbReader["Afbeh"].ToString() == "1";
            pm.email = dbReader["email"].ToString().Trim();
            pm.telnr = dbReader["telnr"].ToString().Trim();
            pm.telnr2 = dbReader["telnr2"].ToString().Trim();
            try
            {
                pm.dtLaatstBeh = DateTime.Parse(dbReader["LastBeh"].ToString());
            }
            catch { pm.dtLaatstBeh = DateTime.Parse("1900-01-01"); }
            return pm;
        }

        public static bool LoadMariaDBini()
        {
            // A missing settings file returns false before anything is read. User and password
            // keep the values in the fields.
            if (!File.Exists(CommonDLL.MDBLocatie() + "ZENVOBEXSettings.ini")) return false;
            try
            {
                IniFileDLL Ini = new IniFileDLL(CommonDLL.MDBLocatie() + "ZENVOBEXSettings.ini");
                MariaDBServer = Ini.Read("Server", "MariaDB");
                MariaDBdatabase = Ini.Read("Database", "MariaDB");
                MariaDBPoort = Ini.Read("Poort", "MariaDB");
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Unlike the other Maria helpers, this one leaves MariaCon open. The next
        /// MariaExecuteReader closes it before reopening.
        /// </summary>
        public static int MariaAantalRec(string Tabel, string Where = "")
        {
            //aantal records uit Tabel  'Where'
            if (MariaCon.State == ConnectionState.Closed) MariaCon.Open();
            MySqlCommand myCommand = new MySqlCommand("SELECT COUNT(*) FROM " + Tabel + " " + Where, MariaCon);
            // MySQL returns COUNT(*) as a 64-bit value, so the result is parsed from text instead
            // of unboxed straight to int.
            return Int32.Parse(myCommand.ExecuteScalar().ToString());
        }

        public static bool BestaatMariaTabel(string tabelnaam)
        {
            if (MariaCon.State == ConnectionState.Closed) MariaCon.Open();
            // MariaExecuteReader closes and reopens MariaCon itself. Any row returned by SHOW
            // TABLES LIKE counts as an existing table.
            MySqlDataReader reader = MariaExecuteReader("SHOW TABLES LIKE '" + MariaEscape(tabelnaam) + "'");
            int telTabellen = reader.HasRows ? 1 : 0;
            reader.Close();
            return telTabellen > 0;
        }

        public static bool SchrijfDBGegevens(int TaID, string Naam, string Waarde)
        {
            if (MariaDBActive) { return MariaSchrijfDBGegevens(TaID, Naam, Waarde); }
            AccessCon.Close();
            AccessCon.Open();
            Accesscmd.Connection = AccessCon;
            // The key is the staff number written with two digits, followed by the name. For
            // example, TaID 3 and Naam "Kleur" give SysOms "03Kleur".
            Accesscmd.CommandText = "SELECT count(*) FROM Systeem where SysOms='" + TaID.ToString("d2") + AccessQuote(Naam) + "'";
            int Tel = (int)Accesscmd.ExecuteScalar();
            AccessCon.Close();
            AccessCon.Open();
            // Works as an upsert: a count of 0 inserts a new row, and any other count updates the
            // rows that already exist.
            if (Tel == 0)
            {
                Accesscmd.CommandText = "INSERT INTO `Systeem` (SysOms, MemoSysVal) VALUES('" + TaID.ToString("d2") +
                                        AccessQuote(Naam) + "','" + AccessQuote(Waarde) + "')";
            }
            else
            {
                Accesscmd.CommandText = "UPDATE systeem SET MemoSysVal='" + AccessQuote(Waarde) + "' WHERE SysOms='" +
                                        TaID.ToString("d2") + AccessQuote(Naam) + "'";
            }

            Accesscmd.ExecuteNonQuery();
            AccessCon.Close();
            return true;
        }

        public static string LeesDBGegevens(int TaID, string Naam, string Default = "")
        {
            string strWaarde = "";
            // The Access path below writes Default, even an empty one, when the key is missing.
            // The MariaDB path writes it only when it is not empty.
            if (MariaDBActive) { return MariaLeesDBGegevens(TaID, Naam, Default); }
            AccessCon.Close();
            AccessCon.Open();
            Accesscmd.Connection = AccessCon;
            Accesscmd.CommandText = "SELECT MemoSysVal FROM Systeem where SysOms='" + TaID.ToString("d2") + AccessQuote(Naam) + "'";
            OdbcDataReader result = Accesscmd.ExecuteReader();
            if (result.HasRows)
            {
                result.Read();
                strWaarde = result["MemoSysVal"].ToString();
            }
            else
            {
                AccessCon.Close();
                AccessCon.Open();
                // The missing key is created with the default value, and that default is returned.
                Accesscmd.CommandText = "INSERT INTO `Systeem` (SysOms, MemoSysVal) VALUES('" + TaID.ToString("d2") +
                                        AccessQuote(Naam) + "','" + AccessQuote(Default) + "')";
                Accesscmd.ExecuteNonQuery();
                strWaarde = Default;
            }
            result.Close();
            AccessCon.Close();
            return strWaarde;
        }


        public static string MariaLeesDBGegevens(int TaID, string Naam, string Default = "", string pc = "")
        {
            string strWaarde = "";
            // Settings rows are keyed by name, mw (the staff number) and pc. An empty pc, the
            // default, matches rows stored with pc ''.
            if (MariaCon2.State == ConnectionState.Closed) MariaCon2.Open();
            MySqlDataReader result = new
                MySqlCommand(
                    "SELECT value FROM `settings`  where name='" + MySqlHelper.EscapeString(Naam) + "' AND mw=" + TaID +
                    " AND pc='" + MariaEscape(pc) + "'", MariaCon2).ExecuteReader();
            if (result.HasRows)
            {
                result.Read();
                strWaarde = result["value"].ToString();
            }
            else
            {
                // The reader is closed before writing, because MariaSchrijfDBGegevens sends
                // another command over MariaCon2.
                if (Default != "")
                {
                    result.Close();
                    MariaSchrijfDBGegevens(TaID, Naam, Default);
                }
                strWaarde = Default;
            }
            result.Close();
            return strWaarde;
        }

        public static bool MariaSchrijfDBGegevens(int TaID, string Naam, string waarde, string pc = "")
        {
            if (MariaCon2.State == ConnectionState.Closed) MariaCon2.Open();
            // Reads first to choose between UPDATE and INSERT. The row key is the same as in
            // MariaLeesDBGegevens.
            string strcmd = "SELECT value FROM `settings`  where name='" + MariaEscape(Naam) + "' AND mw=" + TaID + " AND pc='" + MariaEscape(pc) + "'";
            MySqlDataReader result = new MySqlCommand(strcmd, MariaCon2).ExecuteReader();
            if (result.HasRows)
            {
                strcmd = "UPDATE `settings` SET value='" + MySqlHelper.EscapeString(waarde) + "' WHERE name='" + MariaEscape(Naam) +
                         "' AND mw=" + TaID + " AND pc='" + MariaEscape(pc) + "';";
            }
            else
            {
                strcmd = "INSERT INTO `settings` (name,value,mw,pc)  VALUES('" + MariaEscape(Naam) + "','" +
                         MySqlHelper.EscapeString(waarde) + "'," + TaID + ",'" + MariaEscape(pc) + "');";
            }

            // Must come before MariaExecute, which runs over the same MariaCon2 connection and
            // cannot do so while this reader is open.
            result.Close();
            MariaExecute(strcmd);
            // Always returns true. A database error is thrown to the caller.
            return true;
        }

        public static string LeesMDPatMemo(int PatID)
        {
            string strWaarde = "";
            if (MariaCon2.State == ConnectionState.Closed) MariaCon2.Open();
            // Reads only notes of Kind 1 for the patient. If several match, the first row read is
            // used, and an empty string is returned when none match.
            MySqlDataReader result =
                new MySqlCommand("SELECT * FROM Notes where patid=" + PatID + " AND Kind=1", MariaCon2).ExecuteReader();
            if (result.HasRows)
            {
                result.Read();
                strWaarde = result["Note"].ToString();
            }

            result.Close();
            return strWaarde;
        }


        /// <summary>
        ///     'his' :&verrichting, verrichtingen, voeg verrichtingen toe aan "his"
        /// </summary>
        /// <param name="PatID"></param>
        /// <param name="Verrichtingen"></param>
        /// <param name="append"></param>
        /// <returns>ToegevoegdeVerrichtingen</returns>
        public static string AddAccessHis(int PatID, string Verrichtingen, bool append = true)
        {
            string OudeVerr = "";
            bool hisrecords = true;

            if (AccessCon.State == ConnectionState.Closed) AccessCon.Open();
            // With append set, the old text is read and kept in front of the new text. Without it,
            // the stored text is replaced.
            if (append)
            {
                using (OdbcCommand hisCmd = new OdbcCommand("SELECT * FROM Historie where HPatNr=" + PatID, AccessCon))
                {
                    using (OdbcDataReader hisReader = hisCmd.ExecuteReader())
                    {
                        if (!hisReader.HasRows) { hisrecords = false; }
                        else
                        {
                            // If several Historie rows exist, the text of the last row read is
                            // kept. A single space counts as empty.
                            while (hisReader.Read())
                            {
                                OudeVerr = hisReader["HisrecV2"].ToString();
                                if (OudeVerr == " ") { OudeVerr = ""; }
                            }
                        }
                    }
                }

                if (OudeVerr.Trim() == "") { OudeVerr = ""; }
            }

            string ToegevoegdeVerrichtingen = " ";
            using (OdbcCommand hisSchrijfCmd =
                new OdbcCommand("UPDATE Historie SET HisrecV2=? WHERE HPatNr = " + PatID, AccessCon))
            {
                // For example, old text "X" and Verrichtingen "Y" give "XY". An empty result is
                // stored as a single space instead.
                ToegevoegdeVerrichtingen = OudeVerr + Verrichtingen;
                if (ToegevoegdeVerrichtingen == "") { ToegevoegdeVerrichtingen = " "; }
                hisSchrijfCmd.Parameters.Add("@HisrecV2", OdbcType.Text).Value = ToegevoegdeVerrichtingen;
                // ExecuteReader runs the UPDATE; its reader only tells how many rows changed.
                // AccessCon stays open. A patient without a Historie row gets one with the text.
                using (OdbcDataReader hisSchrijfReader = hisSchrijfCmd.ExecuteReader())
                {
                    if (hisSchrijfReader.RecordsAffected == 0) { hisrecords = false; }
                }
                // Also true when the patient has no Historie rows at all, since then the UPDATE
                // changed nothing.
                if (!hisrecords)
                {
                    // ODBC parameters are matched to the '?' marks by position. The text parameter
                    // is already first, so adding HPatNr second fits the column order of the
                    // INSERT.
                    hisSchrijfCmd.CommandText = "INSERT INTO Historie (HisrecV2, HPatNr) VALUES (?, ?)";
                    hisSchrijfCmd.Parameters.Add("@HPatNr", OdbcType.Int).Value = PatID;
                    hisSchrijfCmd.ExecuteNonQuery();
                }
            }
            return ToegevoegdeVerrichtingen;
        }

        /// <summary>
        /// Afspraakbifij/
        /// </summary>
        /// <param name="patID"></param>
        /// <param name="AddUpdate"></param>
        public static void AddUpdateRemoveFromAutoAfsprBev(int patID, bool AddUpdate)
        {
            // The delete always runs first, so this method leaves at most one row per patient.
            // AddUpdate false only removes.
            //First Remove:
            string query = "DELETE FROM afsprbev WHERE PatID=" + patID + ";";
            if (AddUpdate)
            {
                // Both statements go to the server in one MariaExecute call. dtMutatie gets the
                // server's current time, cut to whole minutes.
                query += "INSERT INTO afsprbev (patid, dtMutatie) ";
                query += "VALUES (" + patID + ", DATE_FORMAT(NOW(), '%Y-%m-%d %H:%i'));";
            }
            MariaExecute(query);
        }

    }
}
