// Stand-in for Word (a host program that is not on these machines), shaped as its interop API with
// only the members MeldaRix calls. A document is held as text in a RichTextBox, read from and saved
// to RTF; a shown document is a plain window with its text, and closing it raises
// DocumentBeforeClose.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat { wdFormatDocument = 0, wdFormatRTF = 6 }
    public enum WdReplace { wdReplaceNone = 0, wdReplaceOne = 1, wdReplaceAll = 2 }
    public enum WdFindWrap { wdFindStop = 0, wdFindContinue = 1 }

    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);

    public class Application
    {
        public bool Visible { get; set; }
        public bool ShowAnimation { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public Documents Documents { get; }
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        internal Document Actief;

        public Application() { Documents = new Documents(this); }

        public Selection Selection { get { return new Selection(Actief); } }

        public void Activate()
        {
            if (Actief?.Venster == null) return;
            // Word keeps its own size and place when the caller set no width.
            if (Width > 0) Actief.Venster.SetBounds(Left, Top, Width, Actief.Venster.Height);
            Actief.Venster.Activate();
        }

        internal bool VoorSluiten(Document doc)
        {
            bool annuleren = false;
            DocumentBeforeClose?.Invoke(doc, ref annuleren);
            return annuleren;
        }
    }

    public class Documents
    {
        readonly Application App;
        internal Documents(Application app) { App = app; }

        public Document Open(object FileName)
        {
            return Nieuw(new Document(App, (string)FileName));
        }

        /// <summary>
        /// A new, unsaved document; with a Template it starts with that document's text.
        /// </summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            var doc = new Document(App, null);
            if (Template is string sjabloon) doc.Tekst.LoadFile(sjabloon, RichTextBoxStreamType.RichText);
            return Nieuw(doc);
        }

        Document Nieuw(Document doc)
        {
            App.Actief = doc;
            if (App.Visible) doc.Toon();
            return doc;
        }
    }

    public interface _Document
    {
        void SaveAs2(object FileName, object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks,
            ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks, ref object CompatibilityMode);
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public class Document : _Document
    {
        readonly Application App;
        internal readonly RichTextBox Tekst = new RichTextBox { Dock = DockStyle.Fill };
        internal Form Venster;
        // An open document keeps its file in use, as Word does.
        FileStream Bestand;
        string Naam;

        internal Document(Application app, string bestand)
        {
            App = app;
            Naam = bestand == null ? "Document" : Path.GetFileName(bestand);
            if (bestand == null) return;
            Bestand = new FileStream(bestand, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            Tekst.LoadFile(Bestand, RichTextBoxStreamType.RichText);
        }

        internal void Toon()
        {
            Venster = new Form { Text = Naam + " - Word", Width = 700, Height = 500 };
            Venster.Controls.Add(Tekst);
            // Only a close of the document itself asks DocumentBeforeClose, not the end of the program.
            Venster.FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing) e.Cancel = App.VoorSluiten(this); };
            Venster.FormClosed += (s, e) => Bestand?.Dispose();
            Venster.Show();
        }

        public void SaveAs2(object FileName, object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks,
            ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks, ref object CompatibilityMode)
        {
            Tekst.SaveFile((string)FileName, RichTextBoxStreamType.RichText);
            Naam = Path.GetFileName((string)FileName);
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            if (Venster != null) Venster.Close();
            else Bestand?.Dispose();
        }
    }

    public class Selection
    {
        public Find Find { get; }
        internal Selection(Document doc) { Find = new Find(doc); }
    }

    public class Find
    {
        readonly Document Doc;
        internal Find(Document doc) { Doc = doc; }

        /// <summary>
        /// Finds FindText in the whole document; with Replace wdReplaceAll every match is replaced.
        /// MatchCase and MatchWholeWord are honoured; the other options are not.
        /// </summary>
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards,
            ref object MatchSoundsLike, ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format,
            ref object ReplaceWith, ref object Replace, ref object MatchKashida, ref object MatchDiacritics,
            ref object MatchAlefHamza, ref object MatchControl)
        {
            string patroon = Regex.Escape((string)FindText);
            if ((bool)MatchWholeWord) patroon = @"\b" + patroon + @"\b";
            var opties = (bool)MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase;
            bool gevonden = Regex.IsMatch(Doc.Tekst.Text, patroon, opties);
            if (gevonden && (int)Replace == (int)WdReplace.wdReplaceAll)
                Doc.Tekst.Text = Regex.Replace(Doc.Tekst.Text, patroon, ((string)ReplaceWith).Replace("$", "$$"), opties);
            return gevonden;
        }
    }
}
