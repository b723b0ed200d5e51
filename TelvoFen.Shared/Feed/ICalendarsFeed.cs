/*
 * Declares an availability lookup that starts from a given date.
 */
using TelvoFen.Shared.Models.Calendars;

namespace TelvoFen.Shared.Feed;

public interface ICalendarsFeed
{
    Task<AvailabilityResultModel> GetAvailabilityDateTime(DateTime startDate);
}
