/*
 * Reads the current user's notification inbox and unread count, and marks the inbox as read. The
 * business id and user id go in the URL path of every request. Only the inbox list falls back to
 * local storage; the count and mark-as-read requests always go online.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed;

public class NotificationFeed : INotificationFeed
{
    private readonly ISync DataSync;
    private readonly IMonitorStatusNetwork _monitorStatusNetwork;
    private readonly IBusinessSettings BusinessSettings;
    private readonly IInfoUser IInfoUser;

    public NotificationFeed(ISync dataSync, IMonitorStatusNetwork monitorStatusNetwork, IBusinessSettings businessSettings, IInfoUser infoUser)
    {
        DataSync = dataSync;
        _monitorStatusNetwork = monitorStatusNetwork;
        BusinessSettings = businessSettings;
        IInfoUser = infoUser;
    }

    public async Task<List<UserInboxModel>> GetUserInbox()
    {
        // Online, the inbox is read from the API and from storage; offline, it comes from storage
        // only. The single key "Notifications" does not include the business or user id.
        var response = await DataSync.Get(new DataModel<List<UserInboxModel>>
        {
            Uri = $"api/Notifications/Inbox/{BusinessSettings.BusinessId}/{IInfoUser.Id}",
            RequestType = RequestTypes.Get,
            SourceType = _monitorStatusNetwork.Online ? SourceType.OnlineApiAndStorage : SourceType.Storage,
            LocalStorageName = "Notifications"
        });

        return response.Result;
    }

    public async Task<int> GetInboxCount()
    {
        // The count has no storage entry or offline fallback and is always requested online.
        var response = await DataSync.Get(new DataModel<int>
        {
            Uri = $"api/Notifications/Inbox/Count/{BusinessSettings.BusinessId}/{IInfoUser.Id}",
            RequestType = RequestTypes.Get,
            SourceType = SourceType.OnlineApi
        });

        return response.Result;
    }

    public async Task<HttpResult> MarkAsRead()
    {
        // A POST with no body; the target is identified by the ids in the path. The server's
        // HttpResult is returned as is.
        var response = await DataSync.Get(new DataModel<HttpResult>
        {
            Uri = $"api/Notifications/Inbox/MarkAsRead/{BusinessSettings.BusinessId}/{IInfoUser.Id}",
            RequestType = RequestTypes.Post,
            SourceType = SourceType.OnlineApi
        });

        return response.Result;
    }
}
