/*
 * Renders the app-style header as two rows built directly in BuildRenderTree. The first row holds
 * the business logo linking to the site root, then an optional login link and mini cart. The
 * second row holds a back button, a search box and a share button. The "PWADisableLogin",
 * "PWADisableCart" and "PWADisableCatalog" feature checks drop the login link, the cart and the
 * search input. OnInitialized builds the login return-url query from the current page before
 * registering the base class's message subscriptions. Back and share clicks are not handled here:
 * they are broadcast through the injected messaging center, and searches go through the base
 * class's GoToSearch.
 */
using TelvoFen.Components.Utils;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Shared.Icons;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net;

namespace TelvoFen.Components.PartialViews.Header
{
    public class AppHeaderComponent : HeaderComponentBase
    {
        [Inject]
        private NavigationManager _navigationManager { get; set; } = default!;

        [Inject]
        private IMessagingCenter _messagingCenter { get; set; } = default!;

        /// <summary>
        /// Set by the reference capture when the mini cart is rendered, so it stays null while
        /// "PWADisableCart" is on.
        /// </summary>
        private Shared.MiniCart? _miniCart { get; set; }
        /// <summary>
        /// Query string appended to "/login", computed once in OnInitialized; it is empty on the
        /// root page, otherwise "?returnUrl=" plus the URL-encoded base-relative path.
        /// </summary>
        private string? ReturnUrl { get; set; }

        /// <summary>
        /// Each element keeps a fixed sequence number tied to its source position, including those
        /// inside the feature checks, so the renderer can match elements between renders whether or
        /// not a conditional block was emitted.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "top-row navbar navbar-dark");

            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "class", "navbar-brand");
            builder.AddAttribute(4, "href", "/");
            builder.AddAttribute(5, "aria-label", "Inicio");
            builder.OpenComponent<LazyLoadImage>(6);
            builder.AddComponentParameter(7, "Class", "img-business-logo");
            builder.AddComponentParameter(8, "Src", BusinessLogo);
            builder.AddComponentParameter(9, "Alt", BusinessName);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "toolbar-items");
            if (!HasFeature("PWADisableLogin"))
            {
                builder.OpenElement(13, "a");
                // For example, on page "products/5" the link becomes
                // "/login?returnUrl=products%2F5", because UrlEncode also escapes the slash.
                builder.AddAttribute(14, "href", "/login" + ReturnUrl);
                builder.AddAttribute(15, "class", "login-link");
                builder.OpenComponent<PhosphorIcon>(16);
                builder.AddComponentParameter(17, "IconName", PhosphorIconNames.User);
                builder.AddComponentParameter(18, "Weight", IconWeight.Bold);
                builder.AddComponentParameter(19, "CssClass", "ph-lg");
                builder.CloseComponent();
                builder.CloseElement();
            }
            if (!HasFeature("PWADisableCart"))
            {
                builder.OpenComponent<Shared.MiniCart>(20);
                // The captured reference is assigned after the child component is created, not
                // during this render pass.
                builder.AddComponentReferenceCapture(21, value => _miniCart = (Shared.MiniCart)value);
                builder.CloseComponent();
            }
            // The first close ends the toolbar-items div and the second ends the top-row div.
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "second-top-row");

            builder.OpenElement(25, "button");
            builder.AddAttribute(26, "class", "back-button ");
            builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
            builder.AddAttribute(28, "aria-label", "Regresar");
            builder.OpenComponent<PhosphorIcon>(29);
            builder.AddComponentParameter(30, "IconName", PhosphorIconNames.ArrowLeft);
            builder.AddComponentParameter(31, "Weight", IconWeight.Bold);
            builder.AddComponentParameter(32, "CssClass", "ph-lg");
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "search-container");
            // The click handler sits on the whole container, so a tap anywhere in it calls
            // GoToSearch; that method returns early itself when the catalog feature is disabled.
            builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToSearch));
            if (!HasFeature("PWADisableCatalog"))
            {
                builder.AddMarkupContent(37, "<i class=\"ph-magnifying-glass-bold ph-lg search-left-icon\"></i>");
                builder.OpenElement(38, "input");
                builder.AddAttribute(39, "type", "text");
                builder.AddAttribute(40, "class", "input-search");
                builder.AddAttribute(41, "onkeypress", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyPress));
                builder.AddAttribute(42, "placeholder", PlaceholderSearch);
                // Together with the oninput binder and SetUpdatesAttributeName, this forms a
                // two-way binding: typing writes Keywords, and the renderer treats "value" as the
                // attribute the event updates.
                builder.AddAttribute(43, "value", BindConverter.FormatValue(Keywords));
                builder.AddAttribute(44, "oninput", EventCallback.Factory.CreateBinder(this, value => Keywords = value, Keywords));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(46, "button");
            builder.AddAttribute(47, "class", "share-button ");
            builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Share));
            builder.AddAttribute(49, "aria-label", "Compartir");
            builder.OpenComponent<PhosphorIcon>(50);
            builder.AddComponentParameter(51, "IconName", PhosphorIconNames.ShareNetwork);
            builder.AddComponentParameter(52, "Weight", IconWeight.Fill);
            builder.AddComponentParameter(53, "CssClass", "ph-lg");
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // ToBaseRelativePath gives the path after the app base, including any query, and is
            // empty on the root page.
            var uri = _navigationManager.ToBaseRelativePath(_navigationManager.Uri);
            // A path of only whitespace counts as empty, so no returnUrl is added.
            ReturnUrl = string.IsNullOrEmpty(uri?.Trim()) ? string.Empty : $"?returnUrl={WebUtility.UrlEncode(uri)}";

            // SubscribeMessage builds a channel name from Component.Id, so Component must already
            // be set here.
            SubscribeMessage();
        }

        /// <summary>
        /// Only an Enter press with non-blank Keywords starts a search, and nothing happens while
        /// the configuration is not interactive; for example, "  " plus Enter is ignored.
        /// </summary>
        private void KeyPress(KeyboardEventArgs e)
        {
            if (!Configuration.IsInteractive)
            {
                return;
            }

            if (e.Key == "Enter")
            {
                if ((Keywords?.Trim() ?? string.Empty) != string.Empty)
                {
                    GoToSearch();
                }
            }
        }

        private void GoBack()
        {
            // The true payload is fixed; whichever subscriber listens for "OnGoBack" performs the
            // navigation.
            _messagingCenter.Send<object, bool>(this, "OnGoBack", true);
        }

        private void Share()
        {
            // As with GoBack, this only sends a message; "OnShare" subscribers do the sharing.
            _messagingCenter.Send<object, bool>(this, "OnShare", true);
        }
    }
}
