/*
 * Declares reading the inbox count and messages, and an argument-free call that marks them as
 * read.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Feed;

public interface INotificationFeed
{
    Task<int> GetInboxCount();
    Task<List<UserInboxModel>> GetUserInbox();
    Task<HttpResult> MarkAsRead();
}
