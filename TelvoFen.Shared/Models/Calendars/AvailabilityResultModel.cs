/*
 * Result of an availability check: a success flag, data text, and an optional next date and time.
 */
using System;

namespace TelvoFen.Shared.Models.Calendars
{
    public class AvailabilityResultModel
    {
        public string Data { get; set; }
        public bool Success { get; set; }
        public DateTime? NextDateTime { get; set; }
    }
}
