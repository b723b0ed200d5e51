/*
 * Hosts SharedUpsertCreditCard to add a card, or to edit one when the route carries a
 * CreditCardId. After the first render it asks the child to load that id. When the child reports
 * that a card was saved or was not found, the page navigates to a validated returnUrl from the
 * query string, or back to the card list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Shared.Views;
using System;

namespace SharedUI.Pages.CreditCards
{
    [Authorize]
    [Route("/CreditCards/Upsert/{CreditCardId?}")]
    public class UpsertCreditCard : ComponentBase
    {
        [Parameter]
        public string CreditCardId { get; set; }

        [Inject]
        private ICheckoutData CheckoutData { get; set; }

        [Inject]
        private IAddressBookFeed AddressBookFeed { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        private SharedUpsertCreditCard SharedUpsertCreditCard { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "min-content");
            builder.OpenComponent<SharedUpsertCreditCard>(2);
            builder.AddComponentParameter(3, "AddCreditCard", EventCallback.Factory.Create<string>(this, Added));
            builder.AddComponentParameter(4, "CreditCardNotFound", EventCallback.Factory.Create<string>(this, CreditCardNotFound));
            builder.AddComponentReferenceCapture(5, component => SharedUpsertCreditCard = (SharedUpsertCreditCard)component);
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);

            // Runs only on the first render, because the child reference is captured while
            // rendering and later renders do not repeat the request. A null, empty or whitespace
            // id leaves the form in add mode.
            if (!string.IsNullOrEmpty(CreditCardId?.Trim()) && firstRender)
            {
                SharedUpsertCreditCard.Update(CreditCardId);
            }
        }

        public void CreditCardNotFound(string creditCard)
        {
            var uri = new Uri(NavigationManager.Uri);
            var queryParameters = System.Web.HttpUtility.ParseQueryString(uri.Query);
            // ParseQueryString decodes the query values, and a missing returnUrl gives null, which
            // falls through to the card list.
            var returnUrl = GetLocalReturnUrl(queryParameters["returnUrl"]);

            if (string.IsNullOrEmpty(returnUrl))
            {
                NavigationManager.NavigateTo($"CreditCards", false);
            }
            else
            {
                NavigationManager.NavigateTo($"{returnUrl}", false);
            }
        }

        /// <summary>
        /// Resolves returnUrl against NavigationManager.BaseUri and keeps it only if the absolute
        /// result still starts with the base URI, compared without regard to case. Example: a
        /// relative value such as Checkout resolves under the base and is returned. An absolute URL
        /// on another host, or a path with enough ../ to climb above the base, fails the prefix
        /// check and yields null.
        /// </summary>
        private string GetLocalReturnUrl(string returnUrl)
        {
            if (string.IsNullOrEmpty(returnUrl))
            {
                return null;
            }

            var baseUri = NavigationManager.BaseUri;
            if (Uri.TryCreate(new Uri(baseUri), returnUrl, out var target)
                && target.AbsoluteUri.StartsWith(baseUri, StringComparison.OrdinalIgnoreCase))
            {
                return target.AbsoluteUri;
            }

            return null;
        }

        /// <summary>
        /// Uses the same routing as CreditCardNotFound: the return URL if it passes
        /// GetLocalReturnUrl, otherwise the CreditCards list resolved relative to the base URI.
        /// </summary>
        public void Added(string creditCard)
        {
            var uri = new Uri(NavigationManager.Uri);
            var queryParameters = System.Web.HttpUtility.ParseQueryString(uri.Query);
            var returnUrl = GetLocalReturnUrl(queryParameters["returnUrl"]);

            if (string.IsNullOrEmpty(returnUrl))
            {
                NavigationManager.NavigateTo($"CreditCards", false);
            }
            else
            {
                NavigationManager.NavigateTo($"{returnUrl}", false);
            }
        }
    }
}
