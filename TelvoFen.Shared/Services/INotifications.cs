/*
 * Contract for a push-notification service, reachable through a settable static Instance, that
 * raises OnMessage with each received payload.
 */
using TelvoFen.Shared.Models.Notification;

namespace TelvoFen.Shared.Services
{
    public interface INotifications
    {
        static INotifications? Instance { get; set; }

        event EventHandler<PayloadNotification> OnMessage;

        void onRefreshToken(string token);

        void Register();

        void ProcessNotification();
    }
}
