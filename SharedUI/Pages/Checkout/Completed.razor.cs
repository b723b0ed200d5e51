/*
 * Order confirmation page. On start it takes the order id from the shared checkout data; if there
 * is no order, it sends the shopper home and replaces the history entry. Otherwise it clears the
 * checkout data, so coming back to this page later also sends the shopper home. The page shows
 * thank-you messages, the order number, a link to the order and a link back to the store.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.BankAccount;
using TelvoFen.Shared.Services;

namespace SharedUI.Pages.Checkout;

[Route("/Checkout/Completed")]
public class Completed: ComponentBase
{
    [Inject]
    private ILocalizationService _localizationService { get; set; }

    [Inject]
    private NavigationManager _nativationManager { get; set; }

    [Inject]
    private ICartFeed _cart { get; set; }

    [Inject]
    private ICheckoutData CheckoutData { get; set; }

    /// <summary>
    /// Not a route parameter; OnInitialized fills it from the checkout data, and it stays empty
    /// when there is no order.
    /// </summary>
    public string OrderId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mc-main-row");
        builder.OpenElement(2, "section");
        builder.AddAttribute(3, "class", "mc-card checkout-message-container");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "checkout-message-wrap");
        builder.AddMarkupContent(6, "<img data-src=\"/_content/SharedUI/images/smiley-face.svg\" loading=\"lazy\">\n");

        builder.OpenElement(7, "label");
        builder.AddAttribute(8, "class", "checkout-message-title");
        builder.AddContent(9, _localizationService.GetString("YourOrderComplete"));
        builder.CloseElement();
        builder.AddMarkupContent(10, "\n");

        builder.OpenElement(11, "label");
        builder.AddAttribute(12, "class", "checkout-message-subtitle");
        builder.AddContent(13, _localizationService.GetString("ThankYouForYourPurchase"));
        builder.CloseElement();
        builder.AddMarkupContent(14, "\n");

        builder.OpenElement(15, "label");
        builder.AddAttribute(16, "class", "checkout-message-subtitle-3");
        builder.AddContent(17, "Orden no. ");
        builder.AddContent(18, OrderId);
        builder.CloseElement();
        builder.AddMarkupContent(19, "\n");

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "d-flex gap-2");
        builder.OpenElement(22, "a");
        // With an empty OrderId, this link becomes "/Orders/".
        builder.AddAttribute(23, "href", $"/Orders/{OrderId}");
        builder.AddAttribute(24, "class", "mc-btn mc-btn-outline mc-btn-success");
        builder.AddContent(25, "Ver mi orden");
        builder.CloseElement();
        builder.AddMarkupContent(26, "\n");
        builder.OpenElement(27, "a");
        builder.AddAttribute(28, "href", "/");
        builder.AddAttribute(29, "class", "mc-btn mc-btn-success");
        builder.AddContent(30, _localizationService.GetString("ContinueShopping"));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        _cart.GetOrderHeader();
        // The id is read before Reset clears the checkout data, so the page can still show it
        // afterwards.
        OrderId = CheckoutData.Order?.OrderId ?? string.Empty;
        if (CheckoutData.Order == null)
        {
            // Passing true as the third argument replaces the history entry, so Back does not
            // return to this page.
            _nativationManager.NavigateTo("/", false, true);
            return;
        }
        // Clearing the checkout data after reading the id means a second visit finds no order and
        // is sent home.
        CheckoutData.Reset();
        base.OnInitialized();
    }
}
