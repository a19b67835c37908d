/*
 * Fills a template with the key/value pairs in FormMain.dparameters and shows the result either as
 * an Outlook mail or as a new Word document; it can also open a template in Word for editing or
 * create an empty RTF template. The static fields hold the one mail item and the one Word instance
 * in use, so AddBijlage only works after MaakEmail has set mailItem. When the mail or the Word
 * document closes, the whole program ends. Sending the mail first saves a copy as a .msg file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Outlook = Microsoft.Office.Interop.Outlook;
using Word = Microsoft.Office.Interop.Word;
using NorteBex;

namespace MeldaRix
{
    class Office
    {

        public static string WordOrEmail = "email";
        /// <summary>
        /// Passed by ref for each optional COM argument so that Word uses its own default.
        /// </summary>
        public static object missing = System.Reflection.Missing.Value;
        public static Outlook.Application OutlookApp;
        public static Outlook.MailItem mailItem;
        public static Word.Application wordApp;
        public static Word.Document document;
        static object isReadOnly;
        public static Outlook.Inspector myInspector;


        public static void EditSjabloonDocument(string bestand)
        {
            // A path that does not exist returns without starting Word.
            if (!File.Exists(bestand)) { return; }
            wordApp = new Word.Application();
            wordApp.ShowAnimation = true;
            wordApp.Visible = true;
            document = wordApp.Documents.Open(bestand);
            wordApp.Left = 0;
            wordApp.Top = 0;
            // Word's width is the primary screen width minus 400, so 1920 gives 1520.
            wordApp.Width = Screen.PrimaryScreen.Bounds.Width - 400;
            wordApp.Activate();
        }


        /// <summary>
        /// Does nothing if the file already exists; otherwise it saves a blank document from a
        /// hidden Word in RTF, the same format MaakEmail loads.
        /// </summary>
        public static void CreateDocument(string bestand)
        {
            if (!File.Exists(bestand))
            {
                // This local shadows the static wordApp, so the static field is left unchanged.
                Word.Application wordApp = new Word.Application();
                wordApp.ShowAnimation = false;
                wordApp.Visible = false;
                Word._Document oDoc = wordApp.Documents.Add(ref missing, ref missing, ref missing, ref missing);

                oDoc.SaveAs2(bestand, Word.WdSaveFormat.wdFormatRTF, ref missing, ref missing, ref missing, ref missing, ref isReadOnly, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,ref missing);
                oDoc.Close(ref missing, ref missing, ref missing);
            }
        }

        /// <summary>
        /// Makes an e-mail from the template: its text as the body, with every parameter key
        /// replaced by its value, and its name as the subject. Sending files the mail; closing it
        /// ends the tool.
        /// </summary>
        public static void MaakEmail(string bestand)
        {
            OutlookApp = new Outlook.Application();
            mailItem = (Outlook.MailItem)OutlookApp.CreateItem(Outlook.OlItemType.olMailItem);
            // The RichTextBox only converts the RTF into plain text, so the template's formatting
            // does not reach the mail body.
            RichTextBox sjabloon = new RichTextBox();
            sjabloon.LoadFile(bestand, RichTextBoxStreamType.RichText);
            string tekst = sjabloon.Text;
            // Replacements run in dictionary order, so a later key can also match text that an
            // earlier value inserted.
            foreach (KeyValuePair<string, string> parameter in FormMain.dparameters)
            {
                tekst = FindAndReplaceEmail(tekst, parameter.Key, parameter.Value);
            }
            mailItem.Body = tekst;
            // For example, a template named Uitnodiging.rtf gives the subject "Uitnodiging".
            mailItem.Subject = Path.GetFileNameWithoutExtension(bestand);
            // The handler always saves the static mailItem, not the Item it is given.
            OutlookApp.ItemSend += Application_ItemSend;
            ((Outlook.ItemEvents_10_Event)mailItem).Close += Application_CloseItem;
            myInspector = mailItem.GetInspector;
            ((Outlook.InspectorEvents_10_Event)myInspector).Close += Application_CloseItem;
            // Display(false) is not modal, so MaakEmail returns while the mail is still open.
            mailItem.Display(false);
        }

        /// <summary>
        /// Opens the template in Word as a new document and replaces every parameter key by its
        /// value. Closing the document ends the tool.
        /// </summary>
        public static void MaakBrief(string bestand)
        {
            wordApp = new Word.Application();
            wordApp.Visible = true;
            object sjabloon = bestand;
            // Documents.Add uses the template as the base of a new document, so replacements never
            // change the template file.
            document = wordApp.Documents.Add(ref sjabloon, ref missing, ref missing, ref missing);
            foreach (KeyValuePair<string, string> parameter in FormMain.dparameters)
            {
                // Replacement works on the Selection of the Word instance, which is the document
                // just added.
                FindAndReplace(wordApp, parameter.Key, parameter.Value);
            }
            wordApp.DocumentBeforeClose += CloseWord;
            wordApp.Activate();
        }

        /// <summary>
        /// Replaces every whole-word, case-insensitive, non-wildcard match. Continue-wrap covers
        /// the whole document whatever the cursor position, and matchKashida is passed as false for
        /// the last four options.
        /// </summary>
        static void FindAndReplace(Word.Application fileOpen, object findText, object replaceWithText)
        {
            object matchCase = false;
            object matchWholeWord = true;
            object matchWildCards = false;
            object matchSoundLike = false;
            object matchAllWordForms = false;
            object forward = true;
            object format = false;
            object matchKashida = false;
            object replace = (int)Word.WdReplace.wdReplaceAll;
            object wrap = (int)Word.WdFindWrap.wdFindContinue;
            fileOpen.Selection.Find.Execute(ref findText,
    ref matchCase, ref matchWholeWord, ref matchWildCards, ref matchSoundLike,
    ref matchAllWordForms, ref forward, ref wrap, ref format, ref replaceWithText,
    ref replace, ref matchKashida, ref matchKashida, ref matchKashida, ref matchKashida);
        }

        /// <summary>
        /// The key is a regex pattern and the value a replacement string, so metacharacters in a
        /// key and "$" in a value have special meaning. Unlike the Word path, matches inside words
        /// also count, so key "NAAM" also changes "ACHTERNAAM".
        /// </summary>
        static string FindAndReplaceEmail(string fileOpen, string findText, string replaceWithText)
        {
            //RegexOptions.Ignorecase is not case sensitive

            return Regex.Replace(fileOpen, findText, replaceWithText, RegexOptions.IgnoreCase);
        }


        /// <summary>
        /// This parameterless overload is the one attached to the inspector's Close event. Without
        /// a message loop the process exits with code 1.
        /// </summary>
        static void Application_CloseItem()
        {
            if (System.Windows.Forms.Application.MessageLoop)
            {
                // WinForms app
                System.Windows.Forms.Application.Exit();
            }
            else
            {
                // Console app
                System.Environment.Exit(1);
            }
        }
        internal static void AddBijlage(string fileName, bool DoAdd)
        {
            if(DoAdd)
            {
                // The attachment's display name is the bare file name, which is what removal later
                // compares against.
                mailItem.Attachments.Add(fileName, Outlook.OlAttachmentType.olByValue, 1, Path.GetFileName(fileName));
            }
            else
            {
                // Outlook attachment indices are 1-based. After a removal the next attachment
                // takes this index, so it is looked at again.
                for (int index = 1; index <= mailItem.Attachments.Count; index++)
                {
                    // Only the file name is compared, so attachments with that name from any
                    // folder are all removed.
                    if(mailItem.Attachments[index].DisplayName==Path.GetFileName(fileName))
                    {
                        mailItem.Attachments.Remove(index);
                        index--;
                    }
                }
            }
        }

        /// <summary>
        /// This overload is attached to the mail item's Close event; Cancel stays false, so the
        /// close goes ahead.
        /// </summary>
        static void Application_CloseItem(ref bool Cancel)
        {
            if (System.Windows.Forms.Application.MessageLoop)
            {
                // WinForms app
                System.Windows.Forms.Application.Exit();
            }
            else
            {
                // Console app
                System.Environment.Exit(1);
            }
        }

        /// <summary>
        /// Saves the outgoing mail as folder + pid + "-" + subject + suffix + ".msg". It runs
        /// before the send, and because Cancel is never set the send still proceeds.
        /// </summary>
        static void Application_ItemSend(object Item, ref bool Cancel)
        {
            // MDBLocatie's result is joined directly, so it must end in a path separator.
            string whereToStoreStuff = CommonDLL.MDBLocatie() + @"Special\Emails\";
            string subject = mailItem.Subject;
            if (string.IsNullOrEmpty(subject))
            { subject = "Geen onderwerp"; }
            // Characters that Windows forbids in file names become "-", so "Re: a/b" turns into
            // "Re- a-b".
            subject = subject.Replace("<", "-");
            subject = subject.Replace(">", "-");
            subject = subject.Replace(":", "-");
            subject = subject.Replace("\"", "-");
            subject = subject.Replace("/", "-");
            subject = subject.Replace("\\", "-");
            subject = subject.Replace("|", "-"); 
            subject = subject.Replace("?", "-");
            subject = subject.Replace("*", "-");

            string pid = "00000";
            if (FormMain.dparameters.ContainsKey("PATID"))
            { pid = FormMain.dparameters["PATID"]; while (pid.Length < 5) { pid = "0" + pid; } }
            int sav = 1;
            string savs = "";
            // The first name has no suffix; the next ones use 2, 3 and so on, so if
            // "00042-Brief.msg" exists the copy is saved as "00042-Brief2.msg".
            while (File.Exists(whereToStoreStuff + pid + "-" + subject + savs + ".msg"))
            {
                sav++;
                savs = sav.ToString();
            }

            mailItem.SaveAs(whereToStoreStuff + pid + "-" + subject + savs + ".msg", Outlook.OlSaveAsType.olMSG);
        }

        /// <summary>
        /// DocumentBeforeClose fires for any document in this Word instance; the program exits
        /// without cancelling the close.
        /// </summary>
        static void CloseWord(Word.Document Doc, ref bool Cancel)
        {
            if (System.Windows.Forms.Application.MessageLoop)
            {
                // WinForms app
                System.Windows.Forms.Application.Exit();
            }
            else
            {
                // Console app
                System.Environment.Exit(1);
            }
        }
    }
}
