using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SBVZ
{
    /// <summary>
    /// The message window: the history newest first, with new messages added on top while it is open.
    /// </summary>
    public class InfoForm : Form
    {
        private readonly TextBox Tekst = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
        private bool gesloten = false;

        public InfoForm()
        {
            Text = "SBVZ meldingen";
            Width = 600;
            Height = 400;
            Controls.Add(Tekst);
            FormClosed += (s, e) => gesloten = true;
        }

        public void VulTekst(List<String> regels)
        {
            Tekst.Lines = regels.ToArray();
        }

        public void VoegToe(String regel)
        {
            Tekst.Text = regel + Environment.NewLine + Tekst.Text;
        }

        public bool is_gesloten()
        {
            return gesloten;
        }
    }
}
