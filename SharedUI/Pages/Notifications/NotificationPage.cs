/*
 * Lists the signed-in user's inbox notifications and opens a modal preview when one is clicked.
 * Initialization starts an inbox fetch. Its callback, running on the renderer's dispatcher, stores
 * the list, derives IsEmpty, re-renders and then asks the feed to mark notifications read.
 * Rendering has three states: IsEmpty shows a bell card with localized text, a non-empty Inbox
 * shows the list, and otherwise only the wrapper divs and the modal render.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using SharedUI.Shared.Controls;

namespace SharedUI.Pages.Notifications;

[Authorize]
[Route("/notifications")]
public class NotificationPage : ComponentBase
{
    /// <summary>
    /// Filled by the component reference capture at the end of BuildRenderTree, so it is null until
    /// the first render. That causes no trouble, because only the click handlers of rendered list
    /// items reach ShowPreviewNotification.
    /// </summary>
    private Modal ModalPreviewNotification { get; set; }

    [Inject]
    private ILocalizationService _localizationService { get; set; }
    [Inject]
    INotificationFeed NotificationFeed { get; set; }

    private List<UserInboxModel> Inbox { get; set; }

    private bool IsEmpty { get; set; }

    /// <summary>
    /// Null until an item is clicked, which is why the always-present modal reads it with
    /// null-conditional access.
    /// </summary>
    private UserInboxModel PreviewNotification { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The integer first arguments are sequence numbers the renderer uses to match frames
        // between renders, so they must stay constant literals. Every pass of the loop reuses 24
        // to 47.
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "content");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "mc-main-row");

        if (IsEmpty)
        {
            __builder.OpenElement(4, "section");
            __builder.AddAttribute(5, "class", "mc-card notification-empty-container");
            __builder.OpenComponent<LazyLoadImage>(6);
            __builder.AddComponentParameter(7, "Class", "notification-image-bell");
            __builder.AddComponentParameter(8, "Src", "/_content/SharedUI/images/notification.svg");
            __builder.AddComponentParameter(9, "OnError", false);
            __builder.CloseComponent();
            __builder.AddMarkupContent(10, "\r\n                ");
            __builder.OpenElement(11, "label");
            __builder.AddAttribute(12, "class", "notification-empty-title");
            __builder.AddContent(13, _localizationService.GetString("YouHaveNoNotifications"));
            __builder.CloseElement();
            __builder.AddMarkupContent(14, "\r\n                ");
            __builder.OpenElement(15, "label");
            __builder.AddAttribute(16, "class", "notification-empty-message");
            __builder.AddContent(17, _localizationService.GetString("YouHaveNoNotificationsMessage"));
            __builder.CloseElement();
            __builder.CloseElement();
        }
        else if (Inbox?.Count > 0)
        {
            __builder.OpenElement(18, "section");
            __builder.AddAttribute(19, "class", "mc-card secondary-font");
            __builder.OpenElement(20, "div");
            __builder.AddAttribute(21, "class", "mc-card-row");
            __builder.OpenElement(22, "div");
            __builder.AddAttribute(23, "class", "mc-col-12");

            foreach (var notification in Inbox)
            {
                __builder.OpenElement(24, "div");
                __builder.AddAttribute(25, "class", "notification-list-item");
                // The lambda captures the foreach variable, which C# scopes per iteration, so each
                // item opens its own notification rather than the last one.
                __builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(() => { ShowPreviewNotification(notification); })));

                // Trimming first means a null, empty or whitespace-only link skips the thumbnail.
                // The link is still passed untrimmed as Src.
                if (!string.IsNullOrEmpty(notification.ResourceLink?.Trim()))
                {
                    __builder.OpenComponent<LazyLoadImage>(27);
                    __builder.AddComponentParameter(28, "Class", "notfication-item-image");
                    __builder.AddComponentParameter(29, "Src", notification.ResourceLink);
                    __builder.AddComponentParameter(30, "OnError", false);
                    __builder.CloseComponent();
                }

                __builder.OpenElement(31, "div");
                __builder.AddAttribute(32, "class", "notification-item-wrap");
                __builder.OpenElement(33, "div");
                __builder.AddAttribute(34, "class", "notification-item-detail");
                __builder.OpenElement(35, "label");
                __builder.AddAttribute(36, "class", "notification-item-title " + (notification.UnRead ? "notification-unread" : string.Empty));
                __builder.AddContent(37, notification.Title);
                __builder.CloseElement();
                __builder.AddMarkupContent(38, "\r\n                                        ");
                __builder.OpenElement(39, "label");
                __builder.AddAttribute(40, "class", "notification-item-expiry");
                // hh gives a 12-hour clock and tt the current culture's AM/PM designator, so 14:05
                // shows as 02:05 plus the PM marker. The slashes become the culture's date
                // separator.
                __builder.AddContent(41, notification.StartDate.ToString("yyyy/MM/dd hh:mm tt"));
                __builder.CloseElement();
                __builder.AddMarkupContent(42, "\r\n                                        ");
                __builder.OpenElement(43, "label");
                __builder.AddAttribute(44, "class", "notification-item-subtitle");
                __builder.AddContent(45, notification.MessageBody);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(46, "\r\n                                    <i class=\"fa fa-chevron-right\"></i>");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(47, "\r\n                            <label class=\"mc-divider\"></label>");
            }

            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(48, "\r\n\r\n");
        __builder.OpenComponent<Modal>(49);
        __builder.AddAttribute(50, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenElement(51, "div");
            __builder2.AddAttribute(52, "class", "notification-preview-container");
            __builder2.OpenElement(53, "div");
            __builder2.AddAttribute(54, "class", "notification-preview-image");
            __builder2.OpenComponent<LazyLoadImage>(55);
            __builder2.AddComponentParameter(56, "Src", PreviewNotification?.ResourceLink);
            __builder2.AddComponentParameter(57, "OnError", false);
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(58, "\r\n        ");
            __builder2.OpenElement(59, "div");
            __builder2.AddAttribute(60, "class", "notification-preview-detail");
            __builder2.OpenElement(61, "label");
            __builder2.AddAttribute(62, "class", "notification-item-title");
            __builder2.AddContent(63, PreviewNotification?.Title);
            __builder2.CloseElement();
            __builder2.AddMarkupContent(64, "\r\n            ");
            __builder2.OpenElement(65, "label");
            __builder2.AddAttribute(66, "class", "notification-item-subtitle");
            __builder2.AddContent(67, PreviewNotification?.MessageBody);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        __builder.AddComponentReferenceCapture(68, (__value) => { ModalPreviewNotification = (Modal)__value; });
        __builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();

        // Inbox is also still null here, so both the empty card and the list stay hidden until the
        // fetch completes.
        IsEmpty = false;

        GetNotifications();
    }

    private void ShowPreviewNotification(UserInboxModel inboxModel)
    {
        PreviewNotification = inboxModel;

        // PreviewNotification is set before Show so the modal content reflects the chosen item.
        // Because the click arrives through an EventCallback, this component re-renders after the
        // handler returns.
        ModalPreviewNotification.Show();
    }

    private void GetNotifications()
    {
        NotificationFeed.GetUserInbox().RunAsync(inbox =>
        {
            // Wrapping the update in InvokeAsync changes the fields and calls StateHasChanged on
            // the renderer's dispatcher rather than on the feed callback's thread.
            InvokeAsync(() =>
            {
                Inbox = inbox;
                // The > binds before == false. With a null Inbox the lifted comparison yields
                // false, so a null or empty inbox gives IsEmpty true, and a list of three gives
                // false.
                IsEmpty = Inbox?.Count > 0 == false;

                StateHasChanged();

                // Marking read starts only after the re-render is requested and has no callback.
                // The unread styling on screen therefore comes from the list as it was fetched.
                NotificationFeed.MarkAsRead().RunAsync();
            });
        });
    }
}
