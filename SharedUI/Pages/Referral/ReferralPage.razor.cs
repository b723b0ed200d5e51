/*
 * Page for signed-in users that lists the people they have referred and lets them refer someone
 * new. The list is an infinite-scrolling component that pulls pages of 20 referrals through
 * GetUserReferrers. The Refer button opens a modal whose name and email inputs are bound to
 * UserName and UserEmail. Send posts those values to the referrals feed: a null response shows an
 * error dialog and leaves the modal open; otherwise the list is cleared and the modal closed. The
 * list and modal instances are captured during rendering, so the handlers can reach them only
 * after the first render.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Shared.DTO.UserReferrals;
using TelvoFen.Shared.Feed;
using SharedUI.Extensions;
using SharedUI.Shared.Controls;
using SharedUI.Shared.Controls.Dialog;

namespace SharedUI.Pages.Referral
{
    [Authorize]
    [Route("/Referral")]
    public class ReferralPage : ComponentBase
    {
        #region Components

        /// <summary>
        /// Cascaded from an enclosing component and may be missing; in that case a failed send
        /// shows no message.
        /// </summary>
        [CascadingParameter]
        public DialogService DialogService { get; set; }

        #endregion

        #region Injects
        
        [Inject]
        private ILocalizationService _localizationService { get; set; }
        
        [Inject]
        private IUserReferralsFeed _userReferral { get; set; }

        #endregion

        #region Variables

        private List<UserReferralDto> Referrals { get; set; }
        
        /// <summary>
        /// Set by the reference capture on the Modal component during rendering. It is null before
        /// the first render, hence the null-conditional calls.
        /// </summary>
        private Modal ReferralModal { get; set; }
        
        /// <summary>
        /// Captured the same way as ReferralModal; Send clears it after a successful referral.
        /// </summary>
        private InfiniteScrolling<UserReferralDto>? InfiniteScrolling { get; set; }
        
        /// <summary>
        /// Written by the name input's change event, which fires when the value is committed rather
        /// than on each keystroke. Neither field is reset after sending, so the modal reopens with
        /// the last values.
        /// </summary>
        private string UserName { get; set; }

        private string UserEmail { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Only a null response counts as failure; any non-null response, whatever it holds, takes
        /// the success path.
        /// </summary>
        private async Task Send()
        {
            var response = await _userReferral.New(new NewReferralDto
            {
                ReferredUserEmail = UserEmail,
                ReferredUserName = UserName,
            });

            if (response is null)
            {
                // The title and message are fixed text, and only the confirm label is localized.
                // The cancel label is empty and no callbacks are attached, so the dialog only
                // informs.
                DialogService?.ShowConfirmation(
                    "Error",
                    "Lo sentimos, ha ocurrido un error enviando la solicitud. Por favor intentelo más tarde.",
                    onConfirm: null,
                    onCancel: null,
                    _localizationService.GetString("Ok", null),
                    string.Empty,
                    controlButtonsDisplay: true);

                // Returning here keeps the modal open with the entered values, so the user can
                // send again.
                return;
            }

            // Runs only after a non-null response; the loaded list is cleared first and the modal
            // is closed after it.
            InfiniteScrolling?.Clear();
            ReferralModal?.Close();
        }

        /// <summary>
        /// Items provider for the scroller. It turns the zero-based PageIndex into a one-based page
        /// number and always asks for 20 items; for example, PageIndex 0 requests page 1 and
        /// PageIndex 2 requests page 3.
        /// </summary>
        private async Task<List<UserReferralDto>?> GetUserReferrers(
                    InfiniteScrollingItemsProviderRequest request)
        {
                const int pageSize = 20;

                var referrals = await _userReferral.GetAll(request.PageIndex + 1, pageSize);

                // Returns null when the feed returns null or its Results is null; otherwise it
                // returns a new list built from the results.
                return referrals?.Results?.ToList();
        }

        private void OpenReferralModal()
        {
            ReferralModal?.Show();
            
        }

        #endregion

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "referral-users");
            __builder.OpenComponent<InfiniteScrolling<UserReferralDto>>(2);
            __builder.AddComponentParameter(3, "ItemsProvider", new ItemsProviderRequestDelegate<UserReferralDto>(GetUserReferrers));
            __builder.AddComponentParameter(4, "ItemTemplate", (RenderFragment<UserReferralDto>)(refer => __builder2 =>
            {
                __builder2.OpenElement(5, "div");
                __builder2.AddAttribute(6, "class", "user");
                __builder2.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { }));
                __builder2.OpenElement(8, "div");
                __builder2.AddAttribute(9, "class", "detail-line");
                __builder2.OpenElement(10, "span");
                __builder2.AddContent(11, refer.ReferredUserName);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(12, "\r\n                    ");
                __builder2.OpenElement(13, "span");
                __builder2.AddAttribute(14, "class", "status");
                __builder2.AddContent(15, refer.StateDescription);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(16, "\r\n                ");
                __builder2.OpenElement(17, "label");
                __builder2.AddAttribute(18, "class", "email");
                __builder2.AddContent(19, refer.ReferredUserEmail);
                __builder2.CloseElement();
                // The resend button is emitted only for referrals the feed marks with
                // CanResendEmail.
                if (refer.CanResendEmail)
                {
                    __builder2.AddMarkupContent(20, "<button class=\"mc-btn mc-btn-primary\">Reenviar correo</button>");
                }
                __builder2.CloseElement();
            }));
            // Spinner plus the localized PleaseWait text, passed to the scroller as its
            // LoadingTemplate.
            __builder.AddComponentParameter(21, "LoadingTemplate", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenElement(22, "div");
                __builder2.AddMarkupContent(23, "<i class=\"fas fa-spinner fa-spin\"></i>\r\n                ");
                __builder2.AddContent(24, _localizationService.GetString("PleaseWait", null));
                __builder2.AddMarkupContent(25, " ...\r\n            ");
                __builder2.CloseElement();
            }));
            // Stores the rendered scroller instance so Send can clear it; the assignment happens
            // during rendering, once the component exists.
            __builder.AddComponentReferenceCapture(26, __value => InfiniteScrolling = (InfiniteScrolling<UserReferralDto>)__value);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(27, "\r\n\r\n");
            __builder.OpenElement(28, "button");
            __builder.AddAttribute(29, "class", "mc-btn mc-btn-primary btn-referral");
            // Opens the referral modal; nothing happens if the modal reference has not been
            // captured yet.
            __builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenReferralModal));
            __builder.AddContent(31, _localizationService.GetString("Refer", null));
            __builder.CloseElement();
            __builder.AddMarkupContent(32, "\r\n\r\n\r\n");
            __builder.OpenComponent<Modal>(33);
            // The modal is always part of the render tree. It is shown and closed only through the
            // captured ReferralModal reference.
            __builder.AddComponentParameter(34, "ModalSize", Modal.ModalSizes.Small);
            __builder.AddAttribute(35, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenElement(36, "div");
                __builder2.AddAttribute(37, "class", "p-3");
                __builder2.OpenElement(38, "div");
                __builder2.AddAttribute(39, "class", "mc-row");
                __builder2.OpenElement(40, "div");
                __builder2.AddAttribute(41, "class", "mc-col-12");
                __builder2.AddMarkupContent(42, "<h2 class=\"text-center\">Referir</h2>\r\n\r\n                ");

                __builder2.OpenElement(43, "div");
                __builder2.AddAttribute(44, "class", "form-group my-2");
                __builder2.OpenElement(45, "label");
                __builder2.AddAttribute(46, "class", "mc-input-title ml-1");
                __builder2.AddContent(47, _localizationService.GetString("FirstName", null));
                __builder2.CloseElement();
                __builder2.AddMarkupContent(48, "\r\n                    ");
                __builder2.OpenElement(49, "div");
                __builder2.AddAttribute(50, "class", "input-group simply-control border-radius-100 border-0 py-2");
                __builder2.OpenElement(51, "span");
                __builder2.AddAttribute(52, "class", "input-group-text border-0");
                __builder2.OpenComponent<PhosphorIcon>(53);
                __builder2.AddComponentParameter(54, "IconName", PhosphorIconNames.User);
                __builder2.AddComponentParameter(55, "Weight", IconWeight.Light);
                __builder2.AddComponentParameter(56, "CssClass", "ph-xl align-middle");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(57, "\r\n                        ");
                __builder2.OpenElement(58, "input");
                __builder2.AddAttribute(59, "type", "text");
                __builder2.AddAttribute(60, "class", "form-control mc-input border-0");
                __builder2.AddAttribute(61, "placeholder", "");
                // Two-way binding: the value is formatted from UserName, and the change event
                // writes the input text back to UserName.
                __builder2.AddAttribute(62, "value", BindConverter.FormatValue(UserName));
                __builder2.AddAttribute(63, "onchange", EventCallback.Factory.CreateBinder(this, __value => { UserName = __value; }, UserName));
                // Tells the renderer that the change event updates the value attribute, so diffing
                // keeps the DOM value in step with UserName.
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(64, "\r\n\r\n                ");

                __builder2.OpenElement(65, "div");
                __builder2.AddAttribute(66, "class", "form-group my-2");
                __builder2.OpenElement(67, "label");
                __builder2.AddAttribute(68, "class", "mc-input-title ml-1");
                __builder2.AddContent(69, _localizationService.GetString("Email", null));
                __builder2.CloseElement();
                __builder2.AddMarkupContent(70, "\r\n                    ");
                __builder2.OpenElement(71, "div");
                __builder2.AddAttribute(72, "class", "input-group simply-control border-radius-100 border-0 py-2");
                __builder2.OpenElement(73, "span");
                __builder2.AddAttribute(74, "class", "input-group-text border-0");
                __builder2.OpenComponent<PhosphorIcon>(75);
                __builder2.AddComponentParameter(76, "IconName", PhosphorIconNames.Envelope);
                __builder2.AddComponentParameter(77, "Weight", IconWeight.Light);
                __builder2.AddComponentParameter(78, "CssClass", "ph-xl align-middle");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(79, "\r\n                        ");
                __builder2.OpenElement(80, "input");
                __builder2.AddAttribute(81, "type", "text");
                __builder2.AddAttribute(82, "class", "form-control mc-input border-0");
                __builder2.AddAttribute(83, "placeholder", "");
                __builder2.AddAttribute(84, "value", BindConverter.FormatValue(UserEmail));
                // Same binding pattern as the name input, targeting UserEmail.
                __builder2.AddAttribute(85, "onchange", EventCallback.Factory.CreateBinder(this, __value => { UserEmail = __value; }, UserEmail));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();

                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(86, "\r\n        ");
                __builder2.OpenElement(87, "div");
                __builder2.AddAttribute(88, "class", "row");
                __builder2.OpenElement(89, "div");
                __builder2.AddAttribute(90, "class", "col-xs-12 text-center");
                __builder2.OpenElement(91, "button");
                __builder2.AddAttribute(92, "class", "mc-btn mc-btn-primary");
                // The event callback awaits Send and re-renders the page when it completes, so the
                // error dialog or the closed modal appears right away.
                __builder2.AddAttribute(93, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Send));
                __builder2.AddContent(94, "Enviar");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }));
            // Captures the Modal instance used by OpenReferralModal and Send.
            __builder.AddComponentReferenceCapture(95, __value => ReferralModal = (Modal)__value);
            __builder.CloseComponent();
        }
    }
}
