// Stand-in for Outlook (a host program that is not on these machines), shaped as its interop API
// with only the members MeldaRix calls. A displayed mail is a plain window with its subject, text
// and attachments and a send button: sending raises ItemSend and then closes the mail. SaveAs
// writes the mail's fields and attachment names as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0 }
    public enum OlAttachmentType { olByValue = 1 }
    public enum OlSaveAsType { olTXT = 0, olMSG = 3 }

    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);
    public delegate void ItemEvents_10_CloseEventHandler(ref bool Cancel);
    public delegate void InspectorEvents_10_CloseEventHandler();

    public interface ApplicationEvents_11_Event
    {
        event ApplicationEvents_11_ItemSendEventHandler ItemSend;
    }

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_CloseEventHandler Close;
    }

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_CloseEventHandler Close;
    }

    public class Application : ApplicationEvents_11_Event
    {
        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;

        public object CreateItem(OlItemType ItemType)
        {
            return new MailItem(this);
        }

        internal bool Verzend(MailItem mail)
        {
            bool annuleren = false;
            ItemSend?.Invoke(mail, ref annuleren);
            return !annuleren;
        }
    }

    public class MailItem : ItemEvents_10_Event
    {
        readonly Application App;
        readonly Inspector Inspector = new Inspector();
        event ItemEvents_10_CloseEventHandler Gesloten;
        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";
        public Attachments Attachments { get; } = new Attachments();

        internal MailItem(Application app) { App = app; }

        event ItemEvents_10_CloseEventHandler ItemEvents_10_Event.Close { add { Gesloten += value; } remove { Gesloten -= value; } }

        public Inspector GetInspector { get { return Inspector; } }

        public void SaveAs(string Path, object Type)
        {
            var regels = new List<string> { "Onderwerp: " + Subject };
            foreach (Attachment a in Attachments.Lijst) regels.Add("Bijlage: " + a.DisplayName);
            regels.Add("");
            regels.Add(Body);
            File.WriteAllLines(Path, regels);
        }

        public void Display(object Modal = null)
        {
            var venster = new Form { Text = Subject + " - Bericht", Width = 600, Height = 450 };
            var tekst = new TextBox { Multiline = true, Dock = DockStyle.Fill, Text = Body, ScrollBars = ScrollBars.Vertical };
            var bijlagen = new ListBox { Dock = DockStyle.Bottom, Height = 60 };
            var verzenden = new Button { Text = "&Verzenden", Dock = DockStyle.Top };
            Attachments.Gewijzigd = () => bijlagen.DataSource = Attachments.Lijst.ConvertAll(a => a.DisplayName);
            Attachments.Gewijzigd();
            verzenden.Click += (s, e) =>
            {
                Body = tekst.Text;
                if (App.Verzend(this)) venster.Close();
            };
            venster.FormClosed += (s, e) =>
            {
                bool annuleren = false;
                Gesloten?.Invoke(ref annuleren);
                Inspector.Sluit();
            };
            venster.Controls.AddRange(new Control[] { tekst, bijlagen, verzenden });
            venster.Show();
        }
    }

    public class Inspector : InspectorEvents_10_Event
    {
        event InspectorEvents_10_CloseEventHandler Gesloten;
        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close { add { Gesloten += value; } remove { Gesloten -= value; } }
        internal void Sluit() { Gesloten?.Invoke(); }
    }

    public class Attachments
    {
        internal readonly List<Attachment> Lijst = new List<Attachment>();
        internal Action Gewijzigd = () => { };

        public int Count { get { return Lijst.Count; } }

        /// <summary>
        /// Attachment indices start at 1.
        /// </summary>
        public Attachment this[object Index] { get { return Lijst[(int)Index - 1]; } }

        public Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            var a = new Attachment { FileName = (string)Source, DisplayName = (string)DisplayName ?? Path.GetFileName((string)Source) };
            Lijst.Add(a);
            Gewijzigd();
            return a;
        }

        public void Remove(int Index)
        {
            Lijst.RemoveAt(Index - 1);
            Gewijzigd();
        }
    }

    public class Attachment
    {
        public string DisplayName { get; set; }
        public string FileName { get; set; }
    }
}
