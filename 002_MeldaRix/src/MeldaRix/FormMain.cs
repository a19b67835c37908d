using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using NorteBex;

namespace MeldaRix
{
    /// <summary>
    /// The templates of the practice, to edit and to make an e-mail or a letter from for the patient
    /// that the practice program passes as "NAAM=waarde&amp;NAAM=waarde".
    /// </summary>
    class FormMain : Form
    {
        public static Dictionary<string, string> dparameters = new Dictionary<string, string>();

        ListBox lstSjablonen = new ListBox { Dock = DockStyle.Fill };
        ListBox lstBijlagen = new ListBox { Dock = DockStyle.Bottom, Height = 80 };
        Button btnBijlageErbij, btnBijlageEraf;

        static string SjabloonMap { get { return CommonDLL.MDBLocatie() + @"Special\Sjablonen\"; } }

        string Gekozen { get { return lstSjablonen.SelectedItem == null ? null : SjabloonMap + lstSjablonen.SelectedItem + ".rtf"; } }

        public FormMain()
        {
            string[] args = Environment.GetCommandLineArgs();
            LeesParameters(args.Length > 1 ? args[1] : "");
            Text = "MeldaRix";
            Width = 620;
            Height = 420;
            var knoppen = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 190, FlowDirection = FlowDirection.TopDown };
            knoppen.Controls.Add(Knop("&Nieuw", Properties.Resources._16add_icon, Nieuw_Click));
            knoppen.Controls.Add(Knop("&Kopiëren", Properties.Resources.copy_icon, Kopieer_Click));
            knoppen.Controls.Add(Knop("&Bewerken", Properties.Resources.edit_icon, Bewerk_Click));
            knoppen.Controls.Add(Knop("&Hernoemen", Properties.Resources.Editing_Rename_icon, Hernoem_Click));
            knoppen.Controls.Add(Knop("&E-mail maken", null, Email_Click));
            Button btnBrief = Knop("B&rief maken", null, Brief_Click);
            btnBrief.Visible = CommonDLL.IsOfficeInstalled();
            knoppen.Controls.Add(btnBrief);
            knoppen.Controls.Add(btnBijlageErbij = Knop("Bijlage &toevoegen", null, BijlageErbij_Click));
            knoppen.Controls.Add(btnBijlageEraf = Knop("Bijlage &verwijderen", null, BijlageEraf_Click));
            knoppen.Controls.Add(Knop("&Sluiten", Properties.Resources.Very_Basic_Close_icon, (s, e) => Close()));
            btnBijlageErbij.Enabled = btnBijlageEraf.Enabled = false;
            Controls.AddRange(new Control[] { lstSjablonen, knoppen, lstBijlagen });
            VulLijst(null);
        }

        /// <summary>
        /// Reads "NAAM=waarde&amp;NAAM=waarde" as the sibling ValneVan does: an empty part ends the
        /// list, and a value holding '=' is cut there.
        /// </summary>
        static void LeesParameters(string param)
        {
            for (int teller = 1; CommonDLL.GetCSVValue(param, teller, '&') != ""; teller++)
            {
                string deel = CommonDLL.GetCSVValue(param, teller, '&');
                dparameters[CommonDLL.GetCSVValue(deel, 1, '=')] = CommonDLL.GetCSVValue(deel, 2, '=');
            }
        }

        static Button Knop(string tekst, System.Drawing.Image plaatje, EventHandler klik)
        {
            var knop = new Button { Text = tekst, Image = plaatje, Width = 180, Height = 28, ImageAlign = System.Drawing.ContentAlignment.MiddleLeft };
            knop.Click += klik;
            return knop;
        }

        void VulLijst(string kies)
        {
            lstSjablonen.Items.Clear();
            if (Directory.Exists(SjabloonMap))
            {
                string[] bestanden = Directory.GetFiles(SjabloonMap, "*.rtf");
                Array.Sort(bestanden);
                foreach (string bestand in bestanden) lstSjablonen.Items.Add(Path.GetFileNameWithoutExtension(bestand));
            }
            if (lstSjablonen.Items.Count > 0) lstSjablonen.SelectedIndex = Math.Max(0, lstSjablonen.Items.IndexOf(kies ?? ""));
        }

        /// <summary>
        /// Asks a template name; null when cancelled, empty or not usable as a file name.
        /// </summary>
        string VraagNaam(string titel, string naam)
        {
            if (CommonDLL.InputBox(titel, "Naam van het sjabloon:", ref naam) != DialogResult.OK || naam.Trim() == "") return null;
            if (!CommonDLL.IsFileNameCorrect(naam))
            {
                MessageBox.Show("Deze naam kan geen bestandsnaam zijn.");
                return null;
            }
            return naam.Trim();
        }

        void Nieuw_Click(object sender, EventArgs e)
        {
            string naam = VraagNaam("Nieuw sjabloon", "");
            if (naam == null) return;
            Office.CreateDocument(SjabloonMap + naam + ".rtf");
            VulLijst(naam);
            Office.EditSjabloonDocument(SjabloonMap + naam + ".rtf");
        }

        void Kopieer_Click(object sender, EventArgs e) { KopieerOfHernoem("Sjabloon kopiëren", File.Copy); }

        void Hernoem_Click(object sender, EventArgs e) { KopieerOfHernoem("Sjabloon hernoemen", File.Move); }

        void KopieerOfHernoem(string titel, Action<string, string> doe)
        {
            if (Gekozen == null) return;
            string naam = VraagNaam(titel, lstSjablonen.SelectedItem.ToString());
            if (naam == null) return;
            if (File.Exists(SjabloonMap + naam + ".rtf"))
            {
                MessageBox.Show("Er is al een sjabloon met deze naam.");
                return;
            }
            doe(Gekozen, SjabloonMap + naam + ".rtf");
            VulLijst(naam);
        }

        void Bewerk_Click(object sender, EventArgs e)
        {
            if (Gekozen == null) return;
            if (CommonDLL.IsFileLocked(Gekozen))
            {
                MessageBox.Show("Het sjabloon is in gebruik en kan nu niet worden bewerkt.");
                return;
            }
            Office.EditSjabloonDocument(Gekozen);
        }

        void Email_Click(object sender, EventArgs e)
        {
            if (Gekozen == null) return;
            Office.WordOrEmail = "email";
            Office.MaakEmail(Gekozen);
            btnBijlageErbij.Enabled = btnBijlageEraf.Enabled = true;
        }

        void Brief_Click(object sender, EventArgs e)
        {
            if (Gekozen == null) return;
            Office.WordOrEmail = "word";
            Office.MaakBrief(Gekozen);
        }

        void BijlageErbij_Click(object sender, EventArgs e)
        {
            using (var kies = new OpenFileDialog())
            {
                if (kies.ShowDialog() != DialogResult.OK) return;
                Office.AddBijlage(kies.FileName, true);
                lstBijlagen.SelectedIndex = lstBijlagen.Items.Add(kies.FileName);
            }
        }

        void BijlageEraf_Click(object sender, EventArgs e)
        {
            if (lstBijlagen.SelectedItem == null) return;
            Office.AddBijlage(lstBijlagen.SelectedItem.ToString(), false);
            lstBijlagen.Items.Remove(lstBijlagen.SelectedItem);
        }
    }
}
