using System;
using System.Threading.Tasks;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.Calendars;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed
{
    /// <summary>
    /// Implementation of the ICalendarsFeed interface providing methods to manage calendar data.
    /// Handles retrieving calendar information from a remote data source.
    /// </summary>
    public class CalendarsFeed : ICalendarsFeed
    {
        /// <summary>
        /// Gets the data synchronization service used for retrieving calendar information.
        /// </summary>
        private ISync _dataSync { get; }

        /// <summary>
        /// Gets the business settings that provide configuration specific to a business context.
        /// </summary>
        private IBusinessSettings _businessSettings { get; }

        /// <summary>
        /// Initializes a new instance of the CalendarsFeed class with required dependencies.
        /// </summary>
        /// <param name="dataSync">Service for data synchronization operations</param>
        /// <param name="businessSettings">Service providing business-specific configuration</param>
        public CalendarsFeed(ISync dataSync, IBusinessSettings businessSettings)
        {
            _dataSync = dataSync;
            _businessSettings = businessSettings;
        }

        /// <summary>
        /// Checks available scheduling slots starting from a specific date and time.
        /// Retrieves the data from the server.
        /// </summary>
        /// <param name="startDate">The starting date and time to check for availability</param>
        /// <returns>A model containing available time slots and scheduling information</returns>
        public async Task<AvailabilityResultModel> GetAvailabilityDateTime(DateTime startDate)
        {
            var availability = await _dataSync.Get<AvailabilityResultModel>(
              new()
              {
                  Uri = $"api/Calendars/AvailabilityDateTime/{startDate.ToString("yyyy-MM-dd hh:mm tt", System.Globalization.CultureInfo.InvariantCulture)}/{_businessSettings.BusinessId}",
                  RequestType = RequestTypes.GET,
                  SourceType = SourceType.CLOUD,
                  LocalStorageName = "BranchOfficeHours"
              }, false);

            return availability.Result;
        }
    }

}
