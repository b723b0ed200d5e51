/*
 * Bridges push notifications to the app's Blazor pages. onRefreshToken saves a non-empty device
 * token in local storage under the NotificationToken key. Register publishes this instance through
 * INotifications.Instance, marks the app initialized, then routes any tapped notification left in
 * the AppConfigurations statics. ProcessNotification reads and clears those statics, so each
 * tapped notification is routed once. An order status change raises OnMessage with its status
 * before navigating to the order.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using TelvoFen.Shared.Constant;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models.Notification;
using TelvoFen.Shared.Services;

namespace TelvoFen.Device.Utils
{
    public class Notifications : INotifications
    {
        private const string KEY_LOCAL_STORAGE = "NotificationToken";

        private readonly NavigationManager _navigationManager;
        private readonly ILocalStorageService _localStorageService;

        public event EventHandler<PayloadNotification> OnMessage;

        public Notifications(NavigationManager navigationManager, ILocalStorageService localStorageService)
        {
            _navigationManager = navigationManager;
            _localStorageService = localStorageService;
        }

        /// <summary>
        /// Keeps the push token of this device; there is no backend route that takes it.
        /// </summary>
        public void onRefreshToken(string token)
        {
            // Null or empty tokens are dropped, so they never replace a stored token.
            if (string.IsNullOrEmpty(token)) return;

            _localStorageService.SetItem(KEY_LOCAL_STORAGE, token).RunAsync();
        }

        /// <summary>
        /// Makes this instance the one the platform hands tapped notifications to, and routes the
        /// notification that started the app, if any.
        /// </summary>
        public void Register()
        {
            INotifications.Instance = this;
            AppConfigurations.InitializedApp = true;

            ProcessNotification();
        }

        /// <summary>
        /// Routes the tapped notification held in AppConfigurations.NotificationType/NotificationValue.
        /// </summary>
        public void ProcessNotification()
        {
            var type = AppConfigurations.NotificationType;
            var value = AppConfigurations.NotificationValue;
            // Both statics are cleared before routing, so a later call finds nothing pending, even
            // after an unknown type.
            AppConfigurations.NotificationType = null;
            AppConfigurations.NotificationValue = null;

            if (string.IsNullOrEmpty(type)) return;

            switch (type)
            {
                case "OrderStatusChange":
                    // Value is split on '|' into order id and status: "ORD-2001|Enviado" raises
                    // OnMessage with StatusCode "Enviado", then navigates to /Orders/ORD-2001.
                    OnMessage?.Invoke(this, new PayloadNotification
                    {
                        Payload = JsonSerializer.Serialize(new { StatusCode = value.SplitOrEmpty('|', 1) })
                    });
                    _navigationManager.NavigateTo($"/Orders/{value.SplitOrEmpty('|', 0)}");
                    break;
                case "OrderCanceled":
                    _navigationManager.NavigateTo($"/Orders/{value.SplitOrEmpty('|', 0)}");
                    break;
                case "AssignmentOrder":
                case "ReAssignmentOrder":
                    // Assignment types ignore Value and open the order list.
                    _navigationManager.NavigateTo("/Orders");
                    break;
            }
        }
    }
}
