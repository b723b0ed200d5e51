/*
 * Lists saved credit cards, gives each one a settings menu with delete and update options, and
 * links to a page for adding a new card. OnInitialized starts an asynchronous fetch from
 * ICreditCardFeed and subscribes to device-wide clicks. Feed results arrive in callbacks that move
 * back onto the renderer through InvokeAsync before they touch state. At most one card's menu is
 * open at a time, because HideAllPopup clears the per-card ShowPoup flags on each toggle and on
 * clicks outside a menu. Deleting goes through a confirmation Modal that acts on
 * SelectedCreditCard and refetches the list on success, and Dispose removes the click
 * subscription.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Extensions;
using SharedUI.Shared.Controls;
using SharedUI.Shared.Controls.Dialog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharedUI.Pages.CreditCards
{
    [Authorize]
    [Route("/CreditCards")]
    public class CreditCardPage : ComponentBase, IDisposable
    {
        [CascadingParameter]
        public DialogService DialogService { get; set; }

        [Inject]
        private ILocalizationService _localizationService { get; set; }

        [Inject]
        private IMcToast Toast { get; set; }

        [Inject]
        private ICheckoutData CheckoutData { get; set; }

        [Inject]
        private ICreditCardFeed CreditCardFeed { get; set; }

        [Inject]
        private IDeviceInfo _deviceInfo { get; set; }

        [Inject]
        private IBusinessSettings BusinessSettings { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Null until the first fetch completes, then a list that may be empty. Both the render and
        /// HideAllPopup tolerate null.
        /// </summary>
        private List<CreditCardViewModel> CreditCards { get; set; }

        /// <summary>
        /// Captured from the rendered Modal, so it is only available after the first render. The
        /// delete menu items appear after that, so it is set by the time ShowPopupDeleteCreditCard
        /// runs.
        /// </summary>
        private Modal ModalDeleteCreditCards { get; set; }

        /// <summary>
        /// The card that the delete modal names and that DeleteCreditCard removes.
        /// ShowPopupDeleteCreditCard sets it just before the modal is shown.
        /// </summary>
        private CreditCardViewModel SelectedCreditCard { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "content-credit-card creditcard-wrap min-content");

            // When CreditCards is null, CreditCards?.Count is a null int? and the comparison is
            // false. So before the fetch returns, or when there are no cards, only the add link
            // and the modal render.
            if (CreditCards?.Count > 0)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "creditcard-container secondary-font");

                foreach (var creditCard in CreditCards)
                {
                    // Every card reuses the same sequence numbers, and no keys are set, so the
                    // renderer matches card elements by their position in the list.
                    builder.OpenElement(4, "div");
                    builder.AddAttribute(5, "class", "creditcard-item");

                    builder.OpenElement(6, "div");
                    builder.AddAttribute(7, "class", "creditcard-detail");
                    builder.OpenElement(8, "i");
                    builder.AddAttribute(9, "class", creditCard.CreditCardTypeImage);
                    builder.CloseElement();
                    builder.AddMarkupContent(10, " ");
                    builder.OpenElement(11, "label");
                    builder.AddAttribute(12, "class", "creditcard-name");
                    builder.AddContent(13, creditCard.CreditCardId);
                    builder.CloseElement();
                    builder.AddMarkupContent(14, " ");
                    builder.OpenElement(15, "div");
                    builder.AddAttribute(16, "class", "creditcard-item-settings");
                    builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    {
                        // The new state is read before HideAllPopup because that call also clears
                        // this card's flag. Example: if this card's menu is open, showPopup is
                        // false and the menu closes. If another card's menu is open, that one
                        // closes and this one opens.
                        var showPopup = !creditCard.ShowPoup;
                        HideAllPopup();
                        creditCard.ShowPoup = showPopup;
                        StateHasChanged();
                    }));
                    builder.AddMarkupContent(18, "<i class=\"fas fa-ellipsis-v\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();

                    // The options list exists in the DOM only while the flag is set, and
                    // OnClickBody's class lookup relies on that.
                    if (creditCard.ShowPoup)
                    {
                        builder.OpenElement(19, "ul");
                        builder.AddAttribute(20, "class", "creditcard-popup-options");
                        builder.OpenElement(21, "li");
                        builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowPopupDeleteCreditCard(creditCard)));
                        builder.AddMarkupContent(23, "<i class=\"fa fa-times\"></i> ");
                        builder.AddContent(24, _localizationService.GetString("Delete"));
                        builder.CloseElement();
                        builder.AddMarkupContent(25, " ");
                        builder.OpenElement(26, "li");
                        builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateCreditCard(creditCard)));
                        builder.AddMarkupContent(28, "<i class=\"fa fa-pen\"></i> ");
                        builder.AddContent(29, _localizationService.GetString("Update"));
                        builder.CloseElement();
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            // With Match set to All, the NavLink is marked active only when the current URL equals
            // its href, which is resolved against the app's base URI.
            builder.OpenComponent<NavLink>(30);
            builder.AddComponentParameter(31, "class", "mc-btn mc-btn-primary btn-expand-rounded my-4");
            builder.AddComponentParameter(32, "href", "CreditCards/Upsert");
            builder.AddComponentParameter(33, "Match", NavLinkMatch.All);
            builder.AddAttribute(34, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(35, _localizationService.GetString("AddCreditCard"));
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(36, " ");

            builder.OpenComponent<Modal>(37);
            builder.AddAttribute(38, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(39, "div");
                content.AddAttribute(40, "class", "creditcard-delete-content p-4");
                content.AddContent(41, _localizationService.GetString("DeleteCreditCardConfirmation"));
                content.AddMarkupContent(42, " ");
                content.OpenElement(43, "label");
                content.AddAttribute(44, "class", "creditcard-delete-name");
                content.AddContent(45, SelectedCreditCard.CreditCardId);
                content.CloseElement();
                content.AddMarkupContent(46, " ");
                content.OpenElement(47, "button");
                content.AddAttribute(48, "class", "mc-btn mc-btn-primary btn-creditcard-new");
                content.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteCreditCard));
                content.AddContent(50, _localizationService.GetString("Delete"));
                content.CloseElement();
                content.CloseElement();
            }));
            builder.AddComponentReferenceCapture(51, modal => ModalDeleteCreditCards = (Modal)modal);
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Neither call blocks: the list arrives later through the feed callback, and the click
            // handler is attached before any fetch result comes back.
            GetCreditCards();
            SetEvents();
        }

        public void OnClickcreditcard()
        {
            HideAllPopup();
        }

        private void SetEvents()
        {
            // Paired with the removal in Dispose. Without that removal, the device service would
            // keep calling OnClickBody after the component is gone.
            _deviceInfo.OnClick += OnClickBody;
        }

        public void OnClickBody(object sender, IDeviceInfo deviceInfo)
        {
            // If the nearest matching class around the clicked element is the options list, the
            // click was inside an open menu and the menus stay open. A null lookup result counts
            // as a click outside.
            if (_deviceInfo.GetClosestClassNameAndElement("creditcard-popup-options")?.Where(c => c == "creditcard-popup-options").Any() ?? false)
            {
                return;
            }

            HideAllPopup();
            // The device service raises this event, not a rendered element, so the re-render is
            // passed to the renderer with InvokeAsync instead of calling StateHasChanged directly.
            InvokeAsync(StateHasChanged);
        }

        private void DeleteCreditCard()
        {
            // Opens the loading dialog and closes the confirmation modal before calling the feed.
            // The callback closes the loading dialog whether or not the delete succeeded.
            DialogService.ShowLoading();
            ModalDeleteCreditCards.Close();

            CreditCardFeed.DeleteCreditCard(SelectedCreditCard.CreditCardId).RunAsync((deleted) =>
            {
                DialogService.Close();
                // The toast and state updates run through InvokeAsync on the renderer. On success,
                // GetCreditCards starts a second fetch, and the list refreshes only when that
                // fetch returns, after this StateHasChanged.
                InvokeAsync(async () =>
                {
                    if (deleted)
                    {
                        GetCreditCards();
                        await Toast.Show(_localizationService.GetString("CreditCardDeletedSuccessfully"), "success");
                    }
                    else
                    {
                        await Toast.Show(_localizationService.GetString("GenericErrorMessage"), "error");
                    }

                    StateHasChanged();
                });
            });
        }

        private void UpdateCreditCard(CreditCardViewModel creditCard)
        {
            // forceLoad false keeps this a client-side navigation, and the card id fills the
            // optional route segment of UpsertCreditCard.
            NavigationManager.NavigateTo($"/CreditCards/Upsert/{creditCard.CreditCardId}", false);
        }

        private void ShowPopupDeleteCreditCard(CreditCardViewModel creditCard)
        {
            SelectedCreditCard = creditCard;
            ModalDeleteCreditCards.Show();
        }

        private void HideAllPopup()
        {
            // Covers clicks and toggles that happen before the first fetch has set the list.
            if (CreditCards == null)
            {
                return;
            }

            foreach (var creditCard in CreditCards)
            {
                creditCard.ShowPoup = false;
            }
        }

        public void GetCreditCards()
        {
            CreditCardFeed.CreditCardList().RunAsync((creditCards) =>
            {
                InvokeAsync(() =>
                {
                    // A null feed result becomes an empty list, so CreditCards is non-null after
                    // any completed fetch. Each feed item is converted with
                    // To<CreditCardViewModel>.
                    CreditCards = creditCards?.Select(c => c.To<CreditCardViewModel>()).ToList() ?? new List<CreditCardViewModel>();
                    StateHasChanged();
                });
            });
        }

        public void Dispose()
        {
            // Because the class implements IDisposable, Blazor calls this when the component is
            // removed; it detaches the handler added in SetEvents.
            _deviceInfo.OnClick -= OnClickBody;
        }
    }
}
