/*
 * Holds one patient's details as read by DatabaseDLL.PatModelUitReader, and builds display text
 * from them. The full name, the date of birth with age, and the appointment text are all computed
 * from the stored fields on each read, and their setters do nothing. A patient with PatID 0 stands
 * only for a comment.
 */
using NorteBex.Agenda.Models;
using System;

namespace NorteBex.ModelsDLL
{
    public class PatientModelDLL
    {
        public string DhrOfMevr
        {
            get
            {
                // Only "m", in either case, gives "dhr.". Any other value, including an empty one,
                // gives "mevr.".
                return MofV.ToLower() == "m" ? "dhr." : "mevr.";
            }
        }

        public int PatID { get; set; }

        //Track to status for DropDrag
        public cDropDragItem DropDragItem { get; set; }

        /// <summary>
        /// Holds the room, the duration, the chosen kind and the appointment while a patient is
        /// being dragged.
        /// </summary>
        public class cDropDragItem
        {
            public int KamerID { get; set; }

            public int Duur { get; set; }
            public SoortModelDLL.Soort GesectSoortItem { get; set; }
            public AfspraakModelDLL AfspraakM { get; set; }
        }

        public bool afbeh { get; set; } = true;

        public string voornaam { get; set; } = string.Empty;

        public string voorletters { get; set; } = string.Empty;

        public string voorvoeg { get; set; } = string.Empty;

        public string achternaam { get; set; } = string.Empty;

        public string TekstVoorInAfspraak
        {
            get
            {

                // Gives two lines: the name with the sex marker, then the date of birth with age
                // and the comment. The marker is shown in round brackets when afbeh is true and in
                // square brackets when it is not.
                if (PatID == 0) return Comment;
                //2 regels?
                if (afbeh) return ($"{VolledigeNaam} ({MofV}){Environment.NewLine}{GebdatEnL} {Comment}");
                return ($"{VolledigeNaam} [{MofV}]{Environment.NewLine}{GebdatEnL} {Comment}");
            }
            private set { }
        }

        public string GebdatEnL
        {
            get { return dtGebdat.ToString("dd-MM-yyyy ") + leeftijd + "j"; }
            private set { }
        }

        public string VolledigeNaam
        {
            //volle naam.A.Achternaam
            get
            {
                // Uses the first name, or the initials when the first name is blank. Trim drops
                // the extra space when there is no voorvoeg, so "Jan", "van", "Dijk" gives "Jan
                // van Dijk" and "J.", "", "Dijk" gives "J. Dijk".
                return ((voornaam.Trim() != "" ? voornaam : voorletters) + " " + voorvoeg).Trim() + " " + achternaam;
            }
            set
            { }
        }

        public string MofV { get; set; } = string.Empty;
        
        public string straat { get; set; } = string.Empty;

        public string huisnr { get; set; } = string.Empty;

        public string huisnrtoevoeging { get; set; } = string.Empty;

        public string postcode { get; set; } = string.Empty;

        public string plaats { get; set; } = string.Empty;

        public int leeftijd
        {
            get
            {
                DateTime Today = DateTime.Today;
                int age = Today.Year - dtGebdat.Year;

                // Takes one year off if this year's birthday has not come yet. For example,
                // someone born in June who is checked in May, 30 calendar years later, gets 29.
                if (dtGebdat.Date > Today.AddYears(-age)) age--;

                return age;
            }
            set
            { }
        }

        public DateTime dtGebdat { get; set; } = DateTime.Parse("1900-01-01");

        public DateTime dtLaatstBeh { get; set; } = DateTime.Parse("1900-01-01");

        public string telnr { get; set; } = string.Empty;

        public string telnr2 { get; set; } = string.Empty;

        public string Comment { get; set; } = string.Empty;

        public string memo { get; set; } = string.Empty;

        public string email { get; set; } = string.Empty;

    }
}
