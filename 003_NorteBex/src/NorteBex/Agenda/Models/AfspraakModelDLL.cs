namespace NorteBex.Agenda.Models
{
    /// <summary>
    /// An appointment carried by a drag-and-drop item; no member of it is used yet.
    /// </summary>
    public class AfspraakModelDLL
    {
    }
}
