/*
 * Sends place autocomplete and place detail lookups to the app's own GoogleMap API routes, online
 * only, and returns the deserialized result. Neither request sets RequestType, so both use the
 * DataModel default.
 */
using TelvoFen.Shared.Feed.Google;
using TelvoFen.Shared.Models.Google;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;

namespace TelvoFen.Utils.Data.Feed;

public class GoogleFeed : IGoogleFeed
{
    private ISync _dataSync;

    public GoogleFeed(ISync dataSync)
    {
        _dataSync  = dataSync;
    }

    /// <summary> Response type GoogleAutoCompleteModel </summary>
    public async Task<GoogleAutoCompleteModel> AutoComplete(string input)
    {
        // The input is escaped with Uri.EscapeDataString so spaces and slashes stay inside one
        // path segment; for example, "Main St/5" becomes "Main%20St%2F5".
        var apiGet = await _dataSync.Get(new DataModel<GoogleAutoCompleteModel>
        {
            Uri = $"api/GoogleMap/place/autocomplete/{System.Uri.EscapeDataString(input)}",
            SourceType = SourceType.OnlineApi
        });

        return apiGet.Result;
    }

    /// <summary> Response type GooglePlaceDetailModel </summary>
    public async Task<GooglePlaceDetailModel> Detail(string placeId)
    {
        // Unlike AutoComplete, the placeId is inserted into the path without escaping.
        var apiGet = await _dataSync.Get(new DataModel<GooglePlaceDetailModel>
        {
            Uri = $"api/GoogleMap/place/details/{placeId}",
            SourceType = SourceType.OnlineApi
        });

        return apiGet.Result;
    }
}
