using TelvoFen.Shared.Models.Google;

namespace TelvoFen.Shared.Feed.Google;

/// <summary>
/// Interface for Google API services
/// </summary>
public interface IGoogleFeed
{
    /// <summary>
    /// Autocomplete method for Google Places API
    /// </summary>
    /// <param name="input">Input text to autocomplete</param>
    /// <returns>GoogleAutoCompleteModel</returns>
    Task<GoogleAutoCompleteModel> AutoComplete(string input);

    /// <summary>
    /// Gets the details of a place.
    /// </summary>
    /// <param name="placeId">The place identifier.</param>
    /// <returns></returns>
    Task<GooglePlaceDetailModel> Detail(string placeId);
}
