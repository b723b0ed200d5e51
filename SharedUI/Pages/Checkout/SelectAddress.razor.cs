/*
 * A Blazor checkout page that requires an authorized user lists their saved addresses, lets them
 * pick one for the order, and manages that address book. The address list loads when the page
 * initializes. Clicking an entry stores it in the shared CheckoutData. The "use this address"
 * button validates the route before moving on to /checkout. A per-entry popup offers Update, which
 * goes to the upsert page, or Delete, which is confirmed in a modal. SeletedAddressOptions carries
 * the address from the popup to the modal and then to DeleteAddress, so ShowPopupDeleteAddress
 * must run before either of them.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Services;
using SharedUI.Shared.Controls;
using System;
using System.Collections.Generic;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Enums;
using SharedUI.Extensions;
using TelvoFen.Components.Shared.Icons;
using SharedUI.Shared.Controls.Dialog;

namespace SharedUI.Pages.Checkout
{
    [Authorize]
    [Route("/checkout/address")]
    public partial class SelectAddress : ComponentBase
    {
        [Inject]
        private ILocalizationService _localizationService { get; set; }
        [Inject]
        private IMcToast Toast { get; set; }
        [Inject]
        private IRouteFeed RouteFeed { get; set; }
        [Inject]
        private ICheckoutData CheckoutData { get; set; }
        [Inject]
        private IAddressBookFeed AddressBook { get; set; }
        [Inject]
        private IBusinessSettings BusinessSettings { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        /// <summary>
        /// Cascaded from an ancestor component; this page uses it to show the loading dialog, the
        /// invalid-route confirmation and to close dialogs.
        /// </summary>
        [CascadingParameter]
        public DialogService DialogService { get; set; }

        /// <summary>
        /// Stays null until the GetAddressBook callback assigns it, so the render and HideAllPopup
        /// both tolerate null.
        /// </summary>
        private List<UserAddressViewModel> UserAddresses { get; set; }
        /// <summary>
        /// Assigned by the component reference capture during rendering, so it is usable only from
        /// event handlers after the first render.
        /// </summary>
        private Modal ModalDeleteAddress { get; set; }
        /// <summary>
        /// Holds the address picked for deletion; the modal content and DeleteAddress read it, and
        /// it is cleared after a successful delete.
        /// </summary>
        UserAddressViewModel SeletedAddressOptions { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals tied to source position, so the diff can match
        /// elements across renders; inside the loop every address reuses the same numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "mc-list-min address-wrap");

            // The null-conditional comparison is false for both a null and an empty list, so the
            // list wrapper is skipped while loading or when no addresses exist.
            if (UserAddresses?.Count > 0)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "mc-list secondary-font");

                foreach (var address in UserAddresses)
                {
                    // Selection is matched by AddressId against the model stored in CheckoutData,
                    // not by reference, because SelectedAddress stores a converted copy.
                    var isSelected = CheckoutData.Address?.AddressId == address.AddressId;

                    builder.OpenElement(4, "div");
                    builder.AddAttribute(5, "class", "mc-list-item-wrap " + (isSelected ? "address-item-selected" : string.Empty));

                    builder.OpenElement(6, "span");
                    builder.AddAttribute(7, "class", "address-marker");
                    // The foreach variable is scoped to each iteration, so every handler captures
                    // its own address.
                    builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectedAddress(address)));
                    RenderIcon(builder, 9, PhosphorIconNames.MapPin);
                    builder.CloseElement();

                    builder.OpenElement(14, "div");
                    builder.AddAttribute(15, "class", "address-description");
                    builder.AddAttribute(16, "title", address.AddressLine1);
                    builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectedAddress(address)));
                    builder.OpenElement(18, "label");
                    builder.AddAttribute(19, "class", "address-name");
                    builder.AddContent(20, address.AddressName);
                    builder.CloseElement();
                    builder.OpenElement(22, "label");
                    builder.AddAttribute(23, "class", "address-line");
                    builder.AddContent(24, address.AddressLine1);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "class", "item-settings");
                    // Toggle logic: the current flag is read before HideAllPopup clears every flag
                    // and is then negated back in. Clicking a closed menu opens it and closes the
                    // others, and clicking an open one closes it.
                    builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    {
                        var showPopup = !address.ShowPoup;
                        HideAllPopup();
                        address.ShowPoup = showPopup;
                        StateHasChanged();
                    }));
                    RenderIcon(builder, 29, PhosphorIconNames.DotsThreeVertical);
                    builder.CloseElement();

                    if (address.ShowPoup)
                    {
                        builder.OpenElement(33, "ul");
                        builder.AddAttribute(34, "class", "popup-options");

                        builder.OpenElement(35, "li");
                        builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowPopupDeleteAddress(address)));
                        RenderIcon(builder, 37, PhosphorIconNames.Trash);
                        builder.AddContent(41, " ");
                        builder.AddContent(42, _localizationService.GetString("Delete"));
                        builder.CloseElement();

                        builder.OpenElement(44, "li");
                        builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateAddress(address)));
                        RenderIcon(builder, 46, PhosphorIconNames.PencilSimple);
                        builder.AddContent(50, " ");
                        builder.AddContent(51, _localizationService.GetString("Update"));
                        builder.CloseElement();

                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            // The confirm button appears only once an address is chosen; UseThisAddress and a
            // failed validation can clear it again.
            if (CheckoutData.Address != null)
            {
                builder.OpenElement(52, "button");
                builder.AddAttribute(53, "class", " mc-btn mc-btn-outline mc-btn-primary btn-expand-rounded my-4");
                builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UseThisAddress));
                RenderIcon(builder, 55, PhosphorIconNames.MapPin);
                builder.AddContent(59, " ");
                builder.AddContent(60, _localizationService.GetString("UseThisAddress"));
                builder.CloseElement();
            }

            builder.OpenElement(61, "a");
            builder.AddAttribute(62, "class", "mc-btn mc-btn-primary btn-expand-rounded");
            // The current page URI is escaped into returnUrl so the add form can send the user
            // back here.
            builder.AddAttribute(63, "href", "AddressBook/Upsert?returnUrl=" + Uri.EscapeDataString(NavigationManager.Uri));
            builder.AddContent(64, _localizationService.GetString("AddAddress"));
            builder.CloseElement();

            builder.CloseElement();

            // The delete modal sits outside the section and is always rendered, so the reference
            // capture below assigns ModalDeleteAddress on the first render.
            builder.OpenComponent<Modal>(66);
            builder.AddAttribute(67, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(68, "div");
                content.AddAttribute(69, "class", "address-delete-content");
                content.AddContent(70, _localizationService.GetString("DeleteAddressConfirmation"));
                content.OpenElement(72, "label");
                content.AddAttribute(73, "class", "address-delete-name");
                content.AddContent(74, SeletedAddressOptions.AddressName);
                content.CloseElement();
                content.OpenElement(76, "label");
                content.AddAttribute(77, "class", "address-delete-line");
                content.AddContent(78, SeletedAddressOptions.AddressLine1);
                content.CloseElement();
                content.OpenElement(80, "button");
                content.AddAttribute(81, "class", "mc-btn mc-btn-primary btn-address-new");
                content.AddAttribute(82, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteAddress));
                content.AddContent(83, _localizationService.GetString("Delete"));
                content.CloseElement();
                content.CloseElement();
            }));
            builder.AddComponentReferenceCapture(84, value => ModalDeleteAddress = (Modal)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// OpenRegion gives the icon its own sequence scope, so its inner numbers 0–3 never collide
        /// with the caller's. Callers still leave gaps after the passed number, for example 9 then
        /// 14.
        /// </summary>
        private static void RenderIcon(RenderTreeBuilder builder, int sequence, PhosphorIconNames iconName)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<PhosphorIcon>(0);
            builder.AddComponentParameter(1, "IconName", iconName);
            builder.AddComponentParameter(2, "Weight", IconWeight.Fill);
            builder.AddComponentParameter(3, "CssClass", "ph-lg");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The fetch is started without awaiting, so the first render runs with UserAddresses still
        /// null.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            GetAddressBook();
        }
        /// <summary>
        /// Converts the view model into the model kept in CheckoutData, which the rest of checkout
        /// reads, then re-renders so the highlight and the confirm button update.
        /// </summary>
        public void SelectedAddress(UserAddressViewModel address)
        {
            HideAllPopup();

            CheckoutData.Address = address.ToUserAddressModel();

            StateHasChanged();
        }
        /// <summary>
        /// Shows a loading dialog while ValidateRoute checks the chosen address. On success it
        /// closes the dialog and navigates to /checkout. On failure it clears the selection and
        /// shows a confirmation dialog with only an "Accept" button.
        /// </summary>
        private async void UseThisAddress()
        {
            HideAllPopup();
            if (CheckoutData.Address == null)
            {
                return;
            }

            DialogService.ShowLoading();
            if (await AddressBook.ValidateRoute(CheckoutData.Address))
            {
                DialogService.Close();
                NavigationManager.NavigateTo("/checkout");
            }
            else
            {
                // Clearing the address hides the confirm button after the re-render below, so the
                // user must pick another address.
                CheckoutData.Address = null;
                DialogService.ShowConfirmation(_localizationService.GetString("InvalidRouteTitle"), _localizationService.GetString("AddressSelectedNotValidMessageWarning"), buttonNoText: _localizationService.GetString("Accept"));
            }

            StateHasChanged();
        }
        /// <summary>
        /// Closes the confirmation modal first and then deletes by SeletedAddressOptions.AddressId.
        /// The boolean passed to the callback decides between the success path and the error toast.
        /// </summary>
        private void DeleteAddress()
        {
            ModalDeleteAddress.Close();

            AddressBook.DeleteAddress(SeletedAddressOptions.AddressId).RunAsync((deleted) =>
            {
                DialogService.Close();
                // InvokeAsync moves the state changes and StateHasChanged onto the component's
                // dispatcher, which a callback from the feed needs.
                InvokeAsync(async () =>
                {
                    if (deleted)
                    {
                        // If the deleted address is the current checkout choice, it is cleared so
                        // checkout cannot continue with an address that no longer exists.
                        if(CheckoutData.Address?.AddressId == SeletedAddressOptions.AddressId)
                        {
                            CheckoutData.Address = null;
                        }

                        SeletedAddressOptions = null;
                        // The list is reloaded from the feed instead of being edited locally, so
                        // it reflects the stored address book.
                        GetAddressBook();
                        await Toast.Show(_localizationService.GetString("AddressDeletedSuccessfully"), "success");
                    }
                    else
                    {
                        await Toast.Show(_localizationService.GetString("AddressDeletedErrorMessage"), "error");
                    }

                    StateHasChanged();
                });
            });
        }
        /// <summary>
        /// Navigates to the upsert page with the address id and an escaped returnUrl pointing back
        /// to this page.
        /// </summary>
        private void UpdateAddress(UserAddressViewModel address)
        {
            NavigationManager.NavigateTo($"/AddressBook/Upsert/{address.AddressId}?returnUrl={Uri.EscapeDataString(NavigationManager.Uri)}");
        }
        private void ShowPopupDeleteAddress(UserAddressViewModel address)
        {
            // Must be set before Show, because the modal content renders this address's name and
            // line.
            SeletedAddressOptions = address;
            ModalDeleteAddress.Show();
        }
        /// <summary>
        /// Resets the popup flag on every loaded address. It returns early while the list is still
        /// null during the initial load.
        /// </summary>
        private void HideAllPopup()
        {
            if (UserAddresses == null)
            {
                return;
            }

            foreach (var address in UserAddresses)
            {
                address.ShowPoup = false;
            }
        }
        /// <summary>
        /// Replaces the whole list in the feed callback. InvokeAsync(StateHasChanged) then
        /// schedules the re-render on the dispatcher, because this assignment happens outside a
        /// component event.
        /// </summary>
        public void GetAddressBook()
        {
            AddressBook.GetAddressBook().RunAsync((address) =>
            {
                UserAddresses = address.ToUserAddressViewModel();
                InvokeAsync(StateHasChanged);
            });
        }
    }
}
