/*
 * Holds one status entry: name, optional description and date text, and success, current, first
 * and last flags. HasDate and HasDescription are false for null or empty strings.
 */
namespace SharedUI.Models
{
    public class StatusTickets
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Date { get; set; }
        public bool HasDate => !string.IsNullOrEmpty(Date);
        public bool HasDescription => !string.IsNullOrEmpty(Description);
        public bool Success { get; set; }
        public bool IsLast { get; set; }
        public bool IsFirts { get; set; }
        public bool Current { get; set; }

        public enum TicketPosition
        {
            FIRST,
            CENTER,
            LAST
        }
    }
}
