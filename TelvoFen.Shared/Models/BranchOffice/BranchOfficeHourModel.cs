/*
 * Describes one day's opening hours for a branch office: start and end times as text, day-off and
 * special-day flags, an optional special-day date with a note, and a sort order.
 */
using System;

namespace TelvoFen.Shared.Models.BranchOffice
{
    public class BranchOfficeHourModel
    {
        public string BranchOfficeHourId { get; set; }
        public string BranchOfficeId { get; set; }
        public string DayName { get; set; }
        public string StartHour { get; set; }
        public string EndHour { get; set; }
        public bool OffDay { get; set; }
        public bool SpecialDay { get; set; }
        public DateTime? SpecialDayDate { get; set; }
        public string SpecialDateNote { get; set; }
        public int Order { get; set; }
        public DateTime AvailableDay { get; set; }
    }
}
