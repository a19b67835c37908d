/*
 * Static helpers shared by the program. They read the database folder and file name from an HKCU
 * registry key, write registry strings, test files and the Winword.exe App Paths entry, show a
 * modal text prompt, and pick fields out of delimited strings. Database joins the two registry
 * readers' results to open its Access file and to find its ini file. Each reader returns fallback
 * text instead of null when the key is missing.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.IO;
using System.Drawing;
using System.Data.Odbc;

namespace NorteBex
{
    public class CommonDLL
    {
        /// <summary>
        /// Reads the Lokatie value; if the StartUp key is absent it returns fixed text instead,
        /// which callers then use as part of a path.
        /// </summary>
        public static string MDBLocatie()
        {
            string MDBLocatie = null;
            RegistryKey regkey;
            regkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\VB and VBA Program Settings\ZENVOBEXWind!\StartUp");
            if (regkey != null)
            {
                MDBLocatie = regkey.GetValue("Lokatie").ToString();
            }
            else
            {
                MDBLocatie = "Locatie niet gevonden";
            }
            return MDBLocatie;
        }

        /// <summary>
        /// Tries an exclusive read open; any exception, including a missing file or denied access,
        /// counts as locked.
        /// </summary>
        public static bool IsFileLocked(string TheFile)
        {
            try
            {
                using (FileStream TestFileStream = new FileStream(TheFile, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                }
            }
            catch
            {
                return true;
            }
            return false;
        }

        //Check om te kijken of MS Word is geinstalleerd
        public static bool IsOfficeInstalled()
        {
            // Only checks that the App Paths entry for Winword.exe exists. The key is closed at
            // once, but the reference stays non-null, so the result is still correct.
            RegistryKey reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe");
            if (reg != null)
            {
                reg.Close();
            }
            return (reg != null);
        }

        /// <summary>
        /// Builds a new fixed-size dialog on each call. value is shown as the starting text and
        /// overwritten with the box text whether OK or Cancel was chosen.
        /// </summary>
        public static DialogResult InputBox(string title, string promptText, ref string value)
        {
            Form form = new Form(); Label label = new Label();
            TextBox textBox = new TextBox(); Button buttonOk = new Button();
            Button buttonCancel = new Button();
            form.Text = title; label.Text = promptText; textBox.Text = value;
            buttonOk.Text = "OK"; buttonCancel.Text = "Cancel";
            buttonOk.DialogResult = DialogResult.OK; buttonCancel.DialogResult = DialogResult.Cancel;
            label.SetBounds(9, 20, 372, 13); textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23); buttonCancel.SetBounds(309, 72, 75, 23);
            label.AutoSize = true;
            textBox.Anchor = textBox.Anchor | AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            // The autosized label sets the width once it is added: a label ending at 250 gives 300
            // (the minimum), and one ending at 400 gives 410.
            form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog; form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false; form.MaximizeBox = false;
            form.AcceptButton = buttonOk; form.CancelButton = buttonCancel;
            DialogResult dialogResult = form.ShowDialog();
            value = textBox.Text;
            form.Dispose();
            return dialogResult;
        }



        /// <summary>
        /// position is 1-based: "a;b;c" with 2 and ';' gives "b". A position past the end gives
        /// empty, and 0 or less throws from the list index.
        /// </summary>
        public static string GetCSVValue(string sline, int position, char seperator)
        {
            List<string> items = sline.Split(seperator).ToList();
            if (position > items.Count)
            {
                return "";
            }
            return items[position - 1];
        }

        /// <summary>
        /// Rows are split by '|', fields in a row by '^', both 1-based: "a^b|c", 2, 1 gives "b".
        /// A row past the last one, or any row of an empty list, gives null; a field missing from
        /// an existing row gives Default.
        /// </summary>
        public static string GetListValue(string list, int field, int row, string Default = "")
        {
            if (string.IsNullOrEmpty(list)) return null;
            string[] rijen = list.Split('|');
            // Both row and field must be at least 1; zero indexes -1 and throws.
            if (row > rijen.Length) return null;
            string[] velden = rijen[row - 1].Split('^');
            return field > velden.Length ? Default : velden[field - 1];
        }

        /// <summary>
        /// Creates HKCU\SOFTWARE\Locatie if needed and stores Waarde as a string value. Any failure
        /// is reported only as false.
        /// </summary>
        public static bool SchrijfReg(string Locatie, string Sleutel, string Waarde)
        {
            try
            {
                // CreateSubKey also opens the key if it already exists.
                RegistryKey regKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\" + Locatie + "\\");
                regKey.SetValue(Sleutel, Waarde, RegistryValueKind.String);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Path.GetFileName drops any folder part first, so only the last segment is checked:
        /// "report*.txt" fails on '*'.
        /// </summary>
        public static bool IsFileNameCorrect(string fileName)
        {
            fileName = Path.GetFileName(fileName);
           return  (!fileName.Any(f => Path.GetInvalidFileNameChars().Contains(f)));

        }


        /// <summary>
        /// Same key as MDBLocatie but reads the BestandsNaam value, with the same fallback text
        /// when the key is missing.
        /// </summary>
        public static string MDBNaam()
        {
            string MDBNaam = null;
            RegistryKey regkey;
            regkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\VB and VBA Program Settings\ZENVOBEXWind!\StartUp");
            if (regkey != null)
            {
                MDBNaam = regkey.GetValue("BestandsNaam").ToString();
            }
            else
            {
                MDBNaam = "Locatie niet gevonden";
            }
            return MDBNaam;
        }
    }

}
