/*
 * Renders the account menu page: a greeting, a list of account links and up to four featured
 * products, all inside MainContent. Two business feature flags decide which links appear:
 * "PWADisableCatalog" hides the shopping-related items and "PWADisableLogin" hides the sign-in,
 * sign-out and delete items. OnInitialized subscribes to catalog changes and starts the
 * referral-program lookup, and both paths re-render through InvokeAsync(StateHasChanged). Sign-out
 * calls the logout API, clears the cart's local storage and then reloads the app at the root.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Shared.DTO.UserReferrals;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Shared;
using SharedUI.Shared.Controls;

namespace SharedUI.Pages.Account;

[Authorize]
[Route("/Account")]
public class Account : ComponentBase, System.IDisposable
{
    #region Injections

    [Inject]
    IBusinessSettings _businessSettings { get; set; }

    [Inject]
    ILocalizationService _localizationService { get; set; }

    [Inject]
    NavigationManager _navigationManager { get; set; }

    [Inject]
    IInfoUser _infoUser { get; set; }

    [Inject]
    HttpClient _httpClient { get; set; }

    [Inject]
    IUserReferralsFeed _referral { get; set; }

    [Inject]
    IRuntimeApp _runtimeApp { get; set; }

    /// <summary>
    /// Starts false and is set only by the referral lookup callback in OnInitialized, so the Refer
    /// item can appear after the first render.
    /// </summary>
    private bool HasReferralProgram { get; set; }

    [Inject]
    IWishList WishList { get; set; }

    [Inject]
    ICatalogFeed Catalog { get; set; }

    [Inject]
    ICartFeed _cartFeed { get; set; }

    #endregion

    #region Rendering

    /// <summary>
    /// The menu is passed as MainContent's ChildContent fragment, so it renders wherever
    /// MainContent places its child content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MainContent>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildAccountMenu);
        builder.CloseComponent();
    }

    private void BuildAccountMenu(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "account-menu");

        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "account-user-name");
        // An anonymous visitor still gets a greeting, with an empty name: for example "Hello" + "
        // " + "" + "!" gives "Hello !".
        builder.AddContent(4, _localizationService.GetString("Hello") + " " + (_infoUser.IsAuthenticated ? _infoUser.FullName : string.Empty) + "!");
        builder.CloseElement();

        if (_infoUser.IsAuthenticated)
        {
            builder.OpenElement(5, "label");
            builder.AddAttribute(6, "class", "account-user-email");
            builder.AddContent(7, _infoUser.Email);
            builder.CloseElement();
        }

        builder.OpenElement(8, "ul");
        builder.AddAttribute(9, "class", "account-nav");

        // Notifications sits outside both catalog checks, so it is the only navigation item left
        // when the catalog is disabled.
        if (!_businessSettings.HasFeature("PWADisableCatalog"))
        {
            AddNavItem(builder, 10, "/Orders", PhosphorIconNames.Truck, _localizationService.GetString("YourOrders"), NavLinkMatch.All);
            AddNavItem(builder, 11, "/myaccount", PhosphorIconNames.User, "Mi Cuenta");
            AddNavItem(builder, 12, "/AddressBook", PhosphorIconNames.MapPin, _localizationService.GetString("Addresses"));
            AddNavItem(builder, 13, "/CreditCards", PhosphorIconNames.CreditCard, _localizationService.GetString("PaymentMethods"));
        }

        AddNavItem(builder, 14, "/notifications", PhosphorIconNames.Bell, _localizationService.GetString("Notifications"));

        if (!_businessSettings.HasFeature("PWADisableCatalog"))
        {
            AddNavItem(builder, 15, "/Wishlist", PhosphorIconNames.Heart, _localizationService.GetString("WishList"));

            // Refer needs three things: the catalog enabled, an authenticated user and a referral
            // program returned by the lookup.
            if (_infoUser.IsAuthenticated && HasReferralProgram)
            {
                AddNavItem(builder, 16, "/Referral", PhosphorIconNames.UsersThree, _localizationService.GetString("Refer"));
            }
        }

        if (!_businessSettings.HasFeature("PWADisableLogin"))
        {
            if (_infoUser.IsAuthenticated)
            {
                // The href "javascript:void(0)" keeps the anchor from navigating, so the click
                // only runs LogoutUser.
                AddLinkItem(builder, 17, "javascript:void(0)", PhosphorIconNames.SignOut, _localizationService.GetString("SignOut"),
                    EventCallback.Factory.Create<MouseEventArgs>(this, LogoutUser));
            }
            else
            {
                AddLinkItem(builder, 18, "/Login?returnUrl=" + System.Uri.EscapeDataString(_navigationManager.Uri), PhosphorIconNames.SignIn, _localizationService.GetString("SignIn"));
            }

            if (_infoUser.IsAuthenticated)
            {
                AddLinkItem(builder, 19, "/DeleteMyAccount", PhosphorIconNames.UserMinus, _localizationService.GetString("DeleteDataFromMyAccount"));
            }
        }

        builder.CloseElement();

        // When FeaturedProducts is null, "?.Count > 0" evaluates to false, so a missing list and
        // an empty list both show nothing, and Take(4) caps the list at four products.
        if (!_businessSettings.HasFeature("PWADisableCatalog") && Catalog.FeaturedProducts?.Count > 0)
        {
            builder.OpenElement(20, "label");
            builder.AddAttribute(21, "class", "mc-item-item mt-3 mb-3 text-center w-100 fw-bold text-x20");
            builder.AddContent(22, _localizationService.GetString("FeaturedProducts"));
            builder.CloseElement();

            builder.OpenComponent<ProductList>(23);
            builder.AddComponentParameter(24, "ListProducts", Catalog.FeaturedProducts.Take(4).ToList());
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Each item opens its own region, so the inner sequence numbers 0 to 6 can repeat across items
    /// while the caller's sequence tells the items apart during diffing. Match is set only when a
    /// value is passed: Orders uses All, so it is active only on an exact URL match, and the other
    /// items keep NavLink's default.
    /// </summary>
    private void AddNavItem(RenderTreeBuilder builder, int sequence, string href, PhosphorIconNames icon, string text, NavLinkMatch? match = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "li");
        builder.AddAttribute(1, "class", "account-item-menu");
        builder.OpenComponent<NavLink>(2);
        builder.AddComponentParameter(3, "href", href);
        if (match.HasValue)
        {
            builder.AddComponentParameter(4, "Match", match.Value);
        }
        builder.AddComponentParameter(5, "class", "item-link");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            AddMenuIcon(content, 0, icon);
            content.AddContent(1, " " + text);
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a plain anchor instead of a NavLink, so these items never get active-link styling.
    /// The onclick attribute is added only when a callback is supplied.
    /// </summary>
    private void AddLinkItem(RenderTreeBuilder builder, int sequence, string href, PhosphorIconNames icon, string text, EventCallback<MouseEventArgs>? onClick = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "li");
        builder.AddAttribute(1, "class", "account-item-menu");
        builder.OpenElement(2, "a");
        builder.AddAttribute(3, "href", href);
        if (onClick.HasValue)
        {
            builder.AddAttribute(4, "onclick", onClick.Value);
        }
        builder.AddAttribute(5, "class", "item-link");
        AddMenuIcon(builder, 6, icon);
        builder.AddContent(7, " " + text);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wrapped in a region so the icon's internal sequence numbers stay independent of the caller's
    /// numbering.
    /// </summary>
    private static void AddMenuIcon(RenderTreeBuilder builder, int sequence, PhosphorIconNames icon)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<PhosphorIcon>(0);
        builder.AddComponentParameter(1, "IconName", icon);
        builder.AddComponentParameter(2, "Weight", IconWeight.Regular);
        builder.AddComponentParameter(3, "CssClass", "ph-xl account-menu-icon");
        builder.CloseComponent();
        builder.CloseRegion();
    }

    #endregion

    protected override void OnInitialized()
    {
        base.OnInitialized();

        Catalog.OnPropertyChanged += Catalog_OnPropertyChanged;

        // The callback records whether a program exists and re-renders through InvokeAsync, which
        // runs StateHasChanged on the component's dispatcher.
        _referral.GetActiveReferralProgram().RunAsync(program =>
        {
            HasReferralProgram = program is not null;
            InvokeAsync(StateHasChanged);
        });
    }

    /// <summary>
    /// Any catalog property change re-renders the whole menu, which is how featured products that
    /// arrive after the first render become visible.
    /// </summary>
    protected void Catalog_OnPropertyChanged(object sender, ICatalogFeed catalog)
    {
        InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }

    public void Dispose()
    {
        Catalog.OnPropertyChanged -= Catalog_OnPropertyChanged;
    }

    /// <summary>
    /// Flips IsWish only when ToggleWish reports success, so a failed toggle leaves the heart in
    /// its previous state.
    /// </summary>
    public void InsertWish(ProductModel product)
    {
        InvokeAsync(async () =>
        {
            var isToggleSuccess = await WishList?.ToggleWish(product);
            product.IsWish = isToggleSuccess ? !product.IsWish : product.IsWish;
            StateHasChanged();
        });
    }

    /// <summary>
    /// Runs in a fixed order: the server logout, then clearing the stored cart, then a forced full
    /// reload of "/" that discards in-memory state. The response status is not inspected.
    /// </summary>
    private async Task LogoutUser()
    {
        await _httpClient.GetAsync($"/api/account/logoutuser");
        _cartFeed.ClearLocalStorage();
        _navigationManager.NavigateTo("/", true);
    }
}
