/*
 * Reads and writes named settings in one of two stores. One is an Access database opened through
 * ODBC, whose Systeem table keys each value by a single combined string. The other is a MariaDB
 * settings table keyed by name, number and pc. The public LeesDBGegevens and SchrijfDBGegevens
 * check the static MariaDBActive flag and forward to the private Maria versions when it is true.
 * For the MariaDB path, LoadMariaDBini must fill the server fields and ConnectMaria must create
 * MariaCon before any read or write. The Access connection and command are shared statics, built
 * when the class is first used from the registry path.
 */
using System;
using System.IO;
using NorteBex;
using System.Data.Odbc;
using MySql.Data.MySqlClient;


namespace ToolsClass
{
    class Database
    {

        /// <summary>
        /// Chooses the store for every read and write; nothing in this class sets it, so it stays
        /// false unless set from outside.
        /// </summary>
        public static bool MariaDBActive = false;
        public static MySqlConnection MariaCon;
        public static string MariaDBServer = "";
        public static string MariaDBdatabase = "";
        public static string MariaDBPoort = "";
        /// <summary>
        /// MDBLocatie and MDBNaam are joined with no separator, so the stored folder must end in
        /// one for the path to be valid.
        /// </summary>
        public static OdbcConnection AccessCon = new OdbcConnection("Driver={Microsoft Access Driver (*.mdb)};DBQ=" + CommonDLL.MDBLocatie() + CommonDLL.MDBNaam());
        /// <summary>
        /// One command object is shared by all Access calls, which is why each use clears its
        /// parameters before adding new ones.
        /// </summary>
        public static OdbcCommand Accesscmd = new OdbcCommand();

        #region Maria DB
        /// <summary>
        /// Only creates the connection object; the Maria methods open and close it on each call.
        /// The return value is always empty.
        /// </summary>
        public static string ConnectMaria()
        {
            MariaCon = new MySqlConnection("SERVER=" + MariaDBServer + ";" +
                "DATABASE=" + MariaDBdatabase + ";" +
                "UID=root; PORT=" + MariaDBPoort + "; PASSWORD=<password>;SslMode=none;");
            return "";
        }

        /// <summary>
        /// Returns false if the ini file is missing or a read throws; a throw after the first Read
        /// leaves the earlier fields already updated. When the registry key is absent, the path
        /// starts with the fallback text, so File.Exists fails and false is returned.
        /// </summary>
        public static  bool LoadMariaDBini()
        {
            if (File.Exists(CommonDLL.MDBLocatie() + "ZENVOBEXSettings.ini"))
            {
                try
                {
                    IniFileDLL MyIni = new IniFileDLL(CommonDLL.MDBLocatie() + "ZENVOBEXSettings.ini");
                    MariaDBServer = MyIni.Read("Server", "MariaDB");
                    MariaDBdatabase = MyIni.Read("Database", "MariaDB");
                    MariaDBPoort = MyIni.Read("Poort", "MariaDB");

                }
                catch (Exception)
                {

                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;

        }
       #endregion

        /// <summary>
        /// The Access key is the id padded to two digits plus the name: TaID 5 with Naam "Kleur"
        /// gives "05Kleur", and 123 gives "123Kleur". A missing key is inserted with Default (null
        /// stored as empty) and Default is returned, so the first read of a key also creates its
        /// row.
        /// </summary>
        public static string LeesDBGegevens(int TaID, string Naam, string Default = "")
        {
            string Waarde = "";
            if (MariaDBActive == true)
            { return MariaLeesDBGegevens(TaID, Naam, Default); }

            // Close before Open because Open on an already open shared connection throws.
            AccessCon.Close();
            AccessCon.Open();
            Accesscmd.Connection = AccessCon;
            Accesscmd.CommandText = "SELECT MemoSysVal FROM Systeem where SysOms=?";
            Accesscmd.Parameters.Clear();
            Accesscmd.Parameters.AddWithValue("@SysOms", TaID.ToString("d2") + Naam);
            OdbcDataReader reader = Accesscmd.ExecuteReader();
            if (reader.HasRows)
            {
                reader.Read();
                Waarde = reader["MemoSysVal"].ToString();
            }
            else
            {
                AccessCon.Close();
                AccessCon.Open();
                Accesscmd.CommandText = "INSERT INTO `Systeem` (SysOms, MemoSysVal) VALUES(?,?)";
                Accesscmd.Parameters.Clear();
                Accesscmd.Parameters.AddWithValue("@SysOms", TaID.ToString("d2") + Naam);
                Accesscmd.Parameters.AddWithValue("@MemoSysVal", Default ?? "");
                Accesscmd.ExecuteNonQuery();
                Waarde = Default;

            }
            reader.Close();
            AccessCon.Close();
            return Waarde;
        }

        /// <summary>
        /// Callers here pass no pc, so only rows with an empty pc match. Unlike the Access path, a
        /// missing row is not created; Default is simply returned.
        /// </summary>
        static string MariaLeesDBGegevens(int TaID, string Naam, string Default = "", string pc = "")
        {
            string Waarde = "";
            // MariaCon must already exist from ConnectMaria. Closed first in case a failed call
            // left it open.
            MariaCon.Close();
            MariaCon.Open();
            MySqlCommand cmd = new MySqlCommand("SELECT value FROM `settings`  where name=@name AND mw=@mw AND pc=@pc", MariaCon);
            cmd.Parameters.AddWithValue("@name", Naam ?? "");
            cmd.Parameters.AddWithValue("@mw", TaID);
            cmd.Parameters.AddWithValue("@pc", pc ?? "");
            MySqlDataReader reader = cmd.ExecuteReader();
            if (reader.HasRows)
            {
                reader.Read();
                Waarde = reader["value"].ToString();
            }
            else
            {
                Waarde = Default;

            }
            reader.Close();
            MariaCon.Close();
            return Waarde;
        }

        public static bool SchrijfDBGegevens(int TaID, string Naam, string Waarde)
        {
            if (MariaDBActive == true)
            {              
                return MariaSchrijfDBGegevens(TaID, Naam, Waarde);
            }

            AccessCon.Close();
            AccessCon.Open();
            // Creates the row with Waarde if it is missing, so the UPDATE below always has a row
            // to change. That read closes the connection itself, hence the reopen.
            LeesDBGegevens(TaID, Naam, Waarde);
            AccessCon.Close();
            AccessCon.Open();
            Accesscmd.CommandText = "UPDATE systeem SET MemoSysVal=? WHERE SysOms=?";
            Accesscmd.Parameters.Clear();
            Accesscmd.Parameters.AddWithValue("@MemoSysVal", Waarde ?? "");
            Accesscmd.Parameters.AddWithValue("@SysOms", TaID.ToString("d2") + Naam);
            Accesscmd.ExecuteNonQuery();
            AccessCon.Close();
            return true;
        }

        /// <summary>
        /// Upsert in two steps: a SELECT on the same name, mw and pc decides between UPDATE and
        /// INSERT, then a second command writes waarde, with null stored as empty.
        /// </summary>
        static bool MariaSchrijfDBGegevens(int TaID, string Naam, string waarde, string pc = "")
       {
            MariaCon.Close();
            MariaCon.Open();
            string sqlstr = "SELECT value FROM `settings`  where name=@name AND mw=@mw AND pc=@pc";
            MySqlCommand cmd = new MySqlCommand(sqlstr, MariaCon);
            cmd.Parameters.AddWithValue("@name", Naam ?? "");
            cmd.Parameters.AddWithValue("@mw", TaID);
            cmd.Parameters.AddWithValue("@pc", pc ?? "");
            MySqlDataReader reader = cmd.ExecuteReader();
            if (reader.HasRows)
            {
                sqlstr = "UPDATE `settings` SET value=@value WHERE name=@name AND mw=@mw AND pc=@pc;";
            }
            else
            {

                sqlstr = "INSERT INTO `settings` (name,value,mw,pc)  VALUES(@name,@value,@mw,@pc);";

            }
            // The reader must be closed before the same connection can run the write command.
            reader.Close();
            MariaCon.Close();
            MariaCon.Open();
            MySqlCommand writeCmd = new MySqlCommand(sqlstr, MariaCon);
            writeCmd.Parameters.AddWithValue("@name", Naam ?? "");
            writeCmd.Parameters.AddWithValue("@value", waarde ?? "");
            writeCmd.Parameters.AddWithValue("@mw", TaID);
            writeCmd.Parameters.AddWithValue("@pc", pc ?? "");
            writeCmd.ExecuteNonQuery();
            MariaCon.Close();
            return true;
        }

    }
}
