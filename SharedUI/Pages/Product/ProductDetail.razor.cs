/*
 * Renders a product page as a hand-built render tree and keeps it in step with a product feed, a
 * browsing-history feed and analytics. Setting ProductCode starts a delayed load through
 * BuildProduct, and the feed answers through its OnResult event, whose handler stores the product,
 * picks the shown image and the effective price, and rerenders. Viewing time per product is kept
 * in the injected time keeper: SetProductView registers a product and later stores its history id,
 * and SetBrowserHistoryDuration reads and clears the elapsed time when the product changes, the
 * location changes or the page unloads. The comment form writes into CommentsViewModel, is checked
 * by ShowErrors and ValidateComment, and is sent through the feed, whose OnCommentAdded event
 * shows a dialog. Subscriptions made during initialization and on the first load are removed in
 * Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TelvoFen.Components.Models.Carousel;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Utils;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.DTO.BrowsingHistory;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Extensions;
using TimerUtils = SharedUI.Extensions.TimerUtils;
using SharedUI.Shared;
using SharedUI.Shared.Builders;
using SharedUI.Shared.Controls;
using SharedUI.Shared.Controls.Dialog;

namespace SharedUI.Pages.Product;

/// <summary>
/// ProductName is optional in the route and does not drive loading; only ProductCode does, and
/// ProductName is later overwritten with a friendly form of the loaded name.
/// </summary>
[Route("/Product/Detail/{ProductCode}/{ProductName?}")]
public class ProductDetail : ComponentBase, IDisposable
{
    #region PRIVATE INJECTED PROPERTIES

    [Inject] private ILocalizationService _localizationService { get; set; }

    [Inject] private NavigationManager _navigationManager { get; set; }

    /// <summary>
    /// Keyed by product code: holds the elapsed viewing time started by Register and the
    /// browsing-history id stored with SetData, both read back by SetBrowserHistoryDuration.
    /// </summary>
    [Inject] private ITimeKeeper<string> _timeKeeper { get; set; }

    [Inject] private IJSRuntime _jsRuntime { get; set; }

    /// <summary>
    /// Records that a product was viewed, returns the matching history record, and receives the
    /// viewing duration later.
    /// </summary>
    [Inject] private IBrowsingHistoryFeed _browsingHistory { get; set; }

    [Inject] private IBusinessFeed _businessFeed { get; set; }

    [Inject] private SharedUI.Analytics.Services.IAnalyticsService _analyticsService { get; set; }

    [Inject] private IBusinessSettings _businessSettings { get; set; }

    [Inject] private IWishList _wishList { get; set; }

    [Inject] private ICart _cart { get; set; }

    [Inject] private IDeviceInfo _deviceInfo { get; set; }

    [Inject] private IInfoUser _infoUser { get; set; }

    [Inject] private IStartup _startup { get; set; }

    /// <summary>
    /// Delivers the "ShareProduct" and "ReviewProduct" messages subscribed in OnInitializedAsync;
    /// Dispose removes every subscription this instance made.
    /// </summary>
    [Inject] private IMessagingCenter _messagingCenter { get; set; }
    
    /// <summary>
    /// Results come back through the OnResult and OnCommentAdded events rather than return values,
    /// and those handlers are attached once, by CreateEvents.
    /// </summary>
    [Inject] private IProductsFeed _productFeed { get; set; }

    #endregion
   

    #region SHAREWHATSAPP REFERENCE
    /// <summary>
    /// Captured during render, so it stays null until the share component has rendered;
    /// ShareProduct calls it with a null-conditional for that reason.
    /// </summary>
    private ShareWhatsApp ShareWhatsapp { get; set; }
    #endregion

    #region PUBLIC CASCADE PROPERTIES

    /// <summary>
    /// May be absent, so OnCommentAdded_OnResult reaches it only through a null-conditional call.
    /// </summary>
    [CascadingParameter]
    public DialogService DialogService { get; set; }

    #endregion

    #region PUBLIC PROPERTIES

    public LazyLoadImage FeatureImage { get; set; } = null;

    /// <summary>
    /// Set only when the comment form is rendered, which needs a signed-in user and an online
    /// configuration; otherwise it stays null and ReviewProduct passes null to the script.
    /// </summary>
    public ElementReference? ReviewContent { get; set; } = null;

    #endregion

    #region PARAMETERS PROPERTIES

    private string productCode;

    [Parameter]
    public string ProductCode
    {
        get => productCode;
        // Blazor assigns parameters again on every parent render, so the comparison keeps an
        // unchanged code from reloading, while a new code reloads. Navigating between variant
        // links reuses this instance with a new route value, which lands here.
        set
        {
            if (value != productCode)
            {
                productCode = value;
                Quantity = 1;
                // The getter returns the value just stored, so the new code is what gets loaded.
                this.BuildProduct(ProductCode);
            }
        }
    }

    [Parameter] public string ProductName { get; set; }
    #endregion

    #region CASCADE PARAMETERS PROPERTIES

    /// <summary>
    /// Dereferenced without a null check when deciding whether to show the comment form and in
    /// InsertWish, so a provider must cascade it.
    /// </summary>
    [CascadingParameter] private IComponentConfiguration ComponentConfiguration { get; set; }

    #endregion

    #region PUBLIC PROPERTIES

    /// <summary>
    /// Null until the first feed result; the render tree reads it through null-conditionals and
    /// shows skeletons meanwhile.
    /// </summary>
    public ProductModel Product { get; set; }

    /// <summary>
    /// Fetched once in OnInitializedAsync and passed to the discount timer and to related product
    /// cards so their countdowns use the server clock.
    /// </summary>
    private DateTime ServerTime { get; set; }

    /// <summary>
    /// Chosen when the feed delivers a product, and replaced when a thumbnail is clicked.
    /// </summary>
    public ProductImagesModel DefaultImage { get; set; }

    /// <summary>
    /// Created before the first await in OnInitializedAsync, so it already exists at the first
    /// render; the form bindings dereference it directly.
    /// </summary>
    public CommentsViewModel CommentsViewModel { get; set; }

    /// <summary>
    /// Captured from the editable star rating in the comment form; SendComment reads its
    /// CurrentRate and ClearComments resets it.
    /// </summary>
    public StarRating RatingProduct { get; set; }

    #endregion

    #region STATE PROPERTIES

    /// <summary>
    /// Effective unit price before tax: the discount value when a discount applies, otherwise the
    /// list price. AddExtra replaces it with the list price plus the selected extras, and the
    /// render adds tax when it is collected.
    /// </summary>
    public decimal ProductPrice { get; set; }

    /// <summary>
    /// Ensures CreateEvents attaches the feed handlers only once per instance, even though every
    /// product load passes through BuildProduct.
    /// </summary>
    public bool CreatedEvents { get; set; }

    /// <summary>
    /// Read by the location-change handler, which detaches itself on the next navigation after
    /// disposal, because Dispose does not remove that handler.
    /// </summary>
    public bool IsDisposed { get; set; }

    /// <summary>
    /// Copied from the loaded product; only the non-discount price branch reads it, while the
    /// discount branch reads Product.CollectTax directly.
    /// </summary>
    public bool CollectTax { get; set; }

    public decimal Quantity { get; set; } = 1;

    /// <summary>
    /// Replaced in OnInitializedAsync by the business step setting; also used as the stepper
    /// minimum, so the smallest orderable quantity is one step.
    /// </summary>
    public decimal Step { get; set; } = 1;

    #endregion

    #region RENDER

    /// <summary>
    /// Sequence numbers must stay fixed for each source position so the renderer's diff can match
    /// frames between renders; moving a block means keeping its numbers unique. Order of output:
    /// title header, head meta tags, main card, related products, comment form, then the posted
    /// comments.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TitleHeader>(0);
        builder.AddComponentParameter(1, "Title", this.Product?.ProductName);
        builder.AddComponentParameter(2, "HideShare", true);
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n\r\n");

        builder.OpenComponent<HeadBuilder>(4);
        // Meta tags are emitted only once a product has loaded; before that the fragment adds
        // nothing.
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(head =>
        {
            if (this.Product == null)
            {
                return;
            }

            head.OpenElement(6, "meta");
            head.AddAttribute(7, "property", "og:title");
            head.AddAttribute(8, "content", this.Product.ProductName);
            head.CloseElement();
            head.AddMarkupContent(9, "\r\n        ");
            head.OpenElement(10, "meta");
            head.AddAttribute(11, "property", "og:description");
            // The description is HTML, so tags are stripped before it goes into the description
            // meta tag.
            head.AddAttribute(12, "content", this.Product.ProductDescription.ExtractTextFromHtml());
            head.CloseElement();
            head.OpenElement(13, "meta");
            head.AddAttribute(14, "property", "og:image");
            head.AddAttribute(15, "content", this.Product.ResourceLink?.GetUrlImage());
            head.CloseElement();
            head.AddMarkupContent(16, "\r\n        ");
            head.OpenElement(17, "meta");
            head.AddAttribute(18, "property", "product:brand");
            head.AddAttribute(19, "content", this.Product.Brand);
            head.CloseElement();
            head.AddMarkupContent(20, "\r\n        ");
            head.OpenElement(21, "meta");
            head.AddAttribute(22, "property", "product:availability");
            head.AddAttribute(23, "content", this.Product.InStock ? "in stock" : "out of stock");
            head.CloseElement();
            head.AddMarkupContent(24, "\r\n        ");
            head.OpenElement(25, "meta");
            head.AddAttribute(26, "property", "product:price:amount");
            // The list price is published here, not the discounted or tax-inclusive value shown on
            // the page.
            head.AddAttribute(27, "content", (object)this.Product.Price);
            head.CloseElement();
            head.AddMarkupContent(28, "\r\n        ");
            head.OpenElement(29, "meta");
            head.AddAttribute(30, "property", "product:price:currency");
            head.AddAttribute(31, "content", _businessSettings.CurrencyCode);
            head.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(32, "\r\n\r\n");

        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "container my-4");
        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "row");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "mc-col-12 product-detail");
        builder.OpenElement(39, "section");
        builder.AddAttribute(40, "class", "mc-card");

        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "col-12 mc-hide-md");
        builder.OpenComponent<BreadCrumb>(43);
        builder.AddComponentParameter(44, "Id", "desktop");
        builder.AddComponentParameter(45, "ProductCode", this.Product?.ProductCode);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(46, "\r\n\r\n        ");

        builder.OpenElement(47, "label");
        builder.AddAttribute(48, "class", "mc-label mc-label-title mc-hide-md");
        builder.AddContent(49, this.Product?.ProductName);
        builder.CloseElement();
        builder.AddMarkupContent(50, "\r\n\r\n        ");

        builder.OpenElement(51, "div");
        builder.AddAttribute(52, "class", "mc-row");

        // Images column
        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class", "mc-col-12 mc-col-md-5 md-");
        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "mc-image mc-image-fit-contain");

        builder.OpenComponent<SkeletonScreen>(57);
        // SkeletonScreen shows the Loading fragment while Product is null and switches to Loaded
        // once the feed result arrives.
        builder.AddComponentParameter(58, "IsLoading", this.Product == null);
        builder.AddAttribute(59, "Loading", (RenderFragment)(loading =>
        {
            loading.AddMarkupContent(60, "<div class=\"card__image loading mc-image mc-image-medium w-100\"></div>");
        }));
        builder.AddAttribute(61, "Loaded", (RenderFragment)(loaded =>
        {
            loaded.OpenComponent<LazyLoadImage>(62);
            // The resource link is appended to a fixed storage host; with no DefaultImage the
            // source is just the host prefix.
            loaded.AddComponentParameter(63, "Src", "https://s3.amazonaws.com/" + DefaultImage?.ResourceLink);
            loaded.AddComponentParameter(64, "Alt", DefaultImage?.ImageAlternativeText ?? this.Product?.ProductName);
            loaded.AddComponentReferenceCapture(65, value => this.FeatureImage = (LazyLoadImage)value);
            loaded.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(66, "\r\n\r\n                    ");

        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "action-buttons");
        // The wish-list button shares the PWADisableCart flag with the stepper and add-to-cart
        // button, so disabling the cart hides all three.
        if (!_businessSettings.HasFeature("PWADisableCart"))
        {
            builder.OpenComponent<WishListButton>(69);
            // Keyed by the code: the button listens for its product's wish-list messages from the
            // moment it is made, so it is made again once the product (or another one) has loaded.
            builder.SetKey(this.Product?.ProductCode);
            builder.AddComponentParameter(70, "ProductCode", this.Product?.ProductCode);
            builder.AddComponentParameter(71, "Class", "button-action");
            builder.CloseComponent();
        }

        builder.OpenComponent<ShareWhatsApp>(72);
        builder.AddComponentParameter(73, "Image", "https://s3.amazonaws.com/" + DefaultImage?.ResourceLink);
        builder.AddComponentParameter(74, "Title", this.Product?.ProductName);
        // Share link built from the business URL, the product code and the friendly form of the
        // name, matching the route template.
        builder.AddComponentParameter(75, "Url",
            $"{_businessSettings.BusinessUrl}/product/detail/{this.Product?.ProductCode}/{this.Product?.ProductName?.FriendlyQueryString()}");
        builder.AddComponentReferenceCapture(76, value => this.ShareWhatsapp = (ShareWhatsApp)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Thumbnails appear only when there is more than one image. Clicking one sets
        // DefaultImage, and the event callback triggers the rerender that swaps the main picture.
        if (this.Product?.Images?.Count > 1)
        {
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "mc-row");
            foreach (var image in this.Product.Images)
            {
                builder.OpenElement(79, "div");
                builder.AddAttribute(80, "class", "mc-col-3");
                builder.AddAttribute(81, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.DefaultImage = image));
                // Keys thumbnails by resource link so the renderer matches them across renders;
                // two images with the same link would give duplicate keys, which Blazor rejects.
                builder.SetKey(image.ResourceLink);
                builder.OpenElement(82, "div");
                builder.AddAttribute(83, "class", "mc-image mc-image-small mc-image-fit-contain");
                builder.OpenComponent<LazyLoadImage>(84);
                builder.AddComponentParameter(85, "Src", "https://s3.amazonaws.com/" + image.ResourceLink);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(86, "\r\n\r\n            ");

        // Description column
        builder.OpenElement(87, "div");
        builder.AddAttribute(88, "class", "mc-col-12 mc-col-md-7 description-container");

        // Same breadcrumb as above with a different Id; the CSS classes show this one on small
        // screens and the other on wide ones.
        builder.OpenElement(89, "div");
        builder.AddAttribute(90, "class", "col-12 mc-hide mc-visible-md");
        builder.OpenComponent<BreadCrumb>(91);
        builder.AddComponentParameter(92, "Id", "mobile");
        builder.AddComponentParameter(93, "ProductCode", this.Product?.ProductCode);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(94, "\r\n\r\n                ");

        builder.OpenComponent<SkeletonScreen>(95);
        builder.AddComponentParameter(96, "IsLoading", this.Product == null);
        builder.AddAttribute(97, "Loading", (RenderFragment)(loading =>
        {
            loading.AddMarkupContent(98, "<div class=\"product__card_title c__dark w__lg loading\"></div>\r\n                        <div class=\"product__card_title c__default w__sm loading mt__xl\"></div>\r\n                        <div class=\"product__card_title c__default w__sm loading mt__lg\"></div>\r\n                        <div class=\"product__card_title c__default w__md loading mt__md\"></div>");
        }));
        builder.AddAttribute(99, "Loaded", (RenderFragment)(details =>
        {
            details.OpenElement(100, "label");
            details.AddAttribute(101, "class", "mc-label mc-label-title mc-hide mc-visible-md");
            details.AddContent(102, this.Product?.ProductName);
            details.CloseElement();

            if (!string.IsNullOrEmpty(this.Product?.Brand))
            {
                details.OpenElement(103, "div");
                details.AddAttribute(104, "class", "content-brand");
                details.OpenElement(105, "span");
                details.AddAttribute(106, "class", "title-brand");
                details.AddContent(107, _localizationService.GetString("Brand"));
                details.CloseElement();
                details.AddMarkupContent(108, "\r\n                                ");
                details.OpenElement(109, "span");
                details.AddAttribute(110, "class", "value-brand");
                details.AddContent(111, this.Product.Brand);
                details.CloseElement();
                details.CloseElement();
            }

            // Counts as in stock only when the flag is set and the quantity is positive; the same
            // pair of tests gates the stepper and the add-to-cart button.
            if ((this.Product?.InStock ?? false) && this.Product?.Quantity > 0)
            {
                details.AddMarkupContent(112, "<label class=\"in-stock\">En existencia</label>");
            }
            else
            {
                details.AddMarkupContent(113, "<label class=\"without-stock red\">Agotados</label>");
            }
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(114, "\r\n\r\n\r\n                ");

        builder.OpenElement(115, "p");
        builder.AddAttribute(116, "class", "mc-label-card-name");
        // MarkupString writes the description as raw HTML rather than encoded text.
        builder.AddContent(117, new MarkupString(this.Product?.ProductDescription ?? string.Empty));
        builder.CloseElement();

        // PWAHidePrice hides every price on the page, including the combo extra prices further
        // down.
        if (!_businessSettings.HasFeature("PWAHidePrice"))
        {
            // A discounted product shows two labels: the effective price, then the list price with
            // the "real" class.
            if (this.Product?.WithDiscount ?? false)
            {
                builder.OpenElement(118, "div");
                builder.AddAttribute(119, "class", "d-flex align-items-center");
                if (this.Product.CollectTax)
                {
                    builder.OpenElement(120, "label");
                    builder.AddAttribute(121, "class", "product-price");
                    // BusinessTax is a percentage: with ProductPrice 100 and tax 16 this gives 100
                    // + 100 × 0.16 = 116, shown as "116". The format groups thousands and drops
                    // trailing zeros, so 1234.5 shows as "1,234.5".
                    builder.AddContent(122, _businessSettings.CurrencySymbol + " " + (ProductPrice + ProductPrice * (_businessSettings.BusinessTax / 100m)).ToString("#,##0.##"));
                    builder.CloseElement();
                    builder.AddMarkupContent(123, "\r\n                                ");
                    builder.OpenElement(124, "label");
                    builder.AddAttribute(125, "class", "product-price real");
                    builder.AddContent(126, _businessSettings.CurrencySymbol + " " + (this.Product.Price + this.Product.Price * (_businessSettings.BusinessTax / 100m)).ToString("#,##0.##"));
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(127, "label");
                    builder.AddAttribute(128, "class", "product-price");
                    builder.AddContent(129, _businessSettings.CurrencySymbol + " " + ProductPrice.ToString("#,##0.##"));
                    builder.CloseElement();
                    builder.AddMarkupContent(130, "\r\n                                ");
                    builder.OpenElement(131, "label");
                    builder.AddAttribute(132, "class", "product-price real");
                    builder.AddContent(133, _businessSettings.CurrencySymbol + " " + this.Product.Price.ToString("#,##0.##"));
                    builder.CloseElement();
                }
                builder.CloseElement();

                // The countdown appears only when the discount asks for it, and gets ServerTime so
                // it counts from the server clock.
                if (this.Product.Discount?.ShowDealExpiryTimer ?? false)
                {
                    builder.OpenElement(134, "div");
                    builder.AddAttribute(135, "class", "product-timer");
                    builder.OpenElement(136, "span");
                    builder.AddAttribute(137, "class", "mr-1");
                    builder.AddContent(138, _localizationService.GetString("PromotionEndsInLabel"));
                    builder.CloseElement();
                    builder.AddMarkupContent(139, "\r\n                                ");
                    builder.OpenComponent<TelvoFen.Components.Shared.Timer>(140);
                    builder.AddComponentParameter(141, "EndDate", this.Product.Discount.EndDate);
                    builder.AddComponentParameter(142, "ServerTime", ServerTime);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }
            else
            {
                builder.OpenElement(143, "label");
                builder.AddAttribute(144, "class", "product-price");
                if (CollectTax)
                {
                    builder.AddContent(145, _businessSettings.CurrencySymbol + " " + (ProductPrice + ProductPrice * (_businessSettings.BusinessTax / 100m)).ToString("#,##0.##"));
                }
                else
                {
                    builder.AddContent(146, _businessSettings.CurrencySymbol + " " + ProductPrice.ToString("#,##0.##"));
                }
                builder.CloseElement();
            }
        }

        if (this.Product?.CustomFields?.Count > 0)
        {
            // Grouping by CustomName and taking the first of each group yields one heading per
            // name; the inner loop then lists every field with that name. Fields (Color, Red),
            // (Color, Blue), (Size, M) give headings Color and Size, with Red and Blue under
            // Color.
            foreach (var customVariant in this.Product.CustomFields.GroupBy(g => g.CustomName).Select(s => s.FirstOrDefault()))
            {
                builder.OpenElement(147, "label");
                builder.AddAttribute(148, "class", "variant-name");
                builder.AddContent(149, customVariant.CustomName);
                builder.CloseElement();

                builder.OpenElement(150, "div");
                builder.AddAttribute(151, "class", "variant-container");
                foreach (var variant in this.Product.CustomFields.Where(w => w.CustomName == customVariant.CustomName))
                {
                    builder.OpenElement(152, "a");
                    // A plain link: navigation reuses this component with a new route code, and
                    // the ProductCode setter reloads.
                    builder.AddAttribute(153, "href", "/product/detail/" + variant.ProductCode);
                    // Marked selected by comparing with the route parameter, whereas combo tags
                    // below compare with the loaded product's code.
                    builder.AddAttribute(154, "class", "variant " + (variant.ProductCode == ProductCode ? "selected" : string.Empty));
                    builder.OpenElement(155, "label");
                    builder.AddContent(156, variant.CustomValue);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }

        if (this.Product?.ComboVariants?.Count > 0)
        {
            builder.OpenElement(157, "div");
            builder.AddAttribute(158, "class", "combo-variants");
            foreach (var comboVariant in this.Product.ComboVariants)
            {
                builder.OpenElement(159, "a");
                builder.AddAttribute(160, "href", "/product/detail/" + comboVariant.ComboCode + "/" + comboVariant.ComboName?.FriendlyQueryString());
                builder.OpenElement(161, "label");
                builder.AddAttribute(162, "class", "tag-variant " + (comboVariant.ComboCode == this.Product.ProductCode ? "tag-variant-selected" : string.Empty));
                builder.AddContent(163, comboVariant.ComboName);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        if (this.Product?.ComboDetail?.Count > 0)
        {
            // Modifiable combos list optional extras; fixed combos list what is included, under a
            // different heading.
            if (this.Product.ComboIsModifiable)
            {
                builder.OpenElement(164, "label");
                builder.AddAttribute(165, "class", "variant-name");
                builder.AddContent(166, _localizationService.GetString("Extras"));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(167, "label");
                builder.AddAttribute(168, "class", "variant-name");
                builder.AddContent(169, _localizationService.GetString("ThisComboIncludes"));
                builder.CloseElement();
            }

            builder.OpenElement(170, "div");
            builder.AddAttribute(171, "class", "mc-row");
            foreach (var productCombo in this.Product.ComboDetail)
            {
                builder.OpenElement(172, "div");
                builder.AddAttribute(173, "class", "mc-col-4 extra-product");
                builder.OpenElement(174, "div");
                builder.AddAttribute(175, "class", "mc-image mc-image-small");
                // Clicking an extra calls AddExtra, which does nothing for fixed combos, so the
                // images there are inert.
                builder.AddAttribute(176, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddExtra(productCombo)));
                builder.OpenComponent<LazyLoadImage>(177);
                builder.AddComponentParameter(178, "Src", "https://s3.amazonaws.com/" + productCombo.ProductFCResourceLink);
                builder.CloseComponent();
                if (this.Product.ComboIsModifiable)
                {
                    builder.OpenElement(179, "div");
                    builder.AddAttribute(180, "class", "extra-badge-wrap");
                    // The badge follows the AddExtra flag that AddExtra toggles on the combo
                    // detail itself.
                    if (productCombo.AddExtra)
                    {
                        builder.AddMarkupContent(181, "<button class=\"extra-button-badge add-extra-button-checked\"><i class=\"fa fa-check\"></i></button>");
                    }
                    else
                    {
                        builder.AddMarkupContent(182, "<button class=\"extra-button-badge add-extra-button\"><i class=\"fa fa-plus\"></i></button>");
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(183, "\r\n\r\n                                ");

                builder.OpenElement(184, "label");
                builder.AddAttribute(185, "class", "mc-label-title-small");
                builder.AddContent(186, productCombo.productFCName);
                builder.CloseElement();

                if (!_businessSettings.HasFeature("PWAHidePrice"))
                {
                    builder.OpenElement(187, "label");
                    builder.AddAttribute(188, "class", "mc-label-card-price");
                    // Combo prices use the default number format, unlike the grouped format of the
                    // main price.
                    builder.AddContent(189, $"{_businessSettings.CurrencySymbol} {productCombo.ProductFCPrice}");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        if (!_businessSettings.HasFeature("PWADisableCart") && (this.Product?.InStock ?? false) && this.Product?.Quantity > 0)
        {
            builder.OpenElement(190, "div");
            builder.AddAttribute(191, "class", "mc-col-12");
            builder.OpenComponent<Stepper>(192);
            // Bounds run from one step up to the stock quantity; QuantityChanged writes the chosen
            // value back into Quantity.
            builder.AddComponentParameter(193, "Min", Step);
            builder.AddComponentParameter(194, "Max", (decimal)this.Product.Quantity);
            builder.AddComponentParameter(195, "Step", Step);
            builder.AddComponentParameter(196, "Quantity", Quantity);
            builder.AddComponentParameter(197, "QuantityChanged", EventCallback.Factory.Create<decimal>(this, (decimal value) => this.Quantity = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(198, "\r\n                        ");

            builder.OpenElement(199, "div");
            builder.AddAttribute(200, "class", "col-12");
            builder.OpenElement(201, "button");
            builder.AddAttribute(202, "class", "product-card-button");
            builder.AddAttribute(203, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddItemToCart));
            builder.AddContent(204, _localizationService.GetString("AddToCart"));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Related products are shown in a carousel; each card receives ServerTime so any discount
        // timers share the server clock.
        if (this.Product?.Related?.Count > 0)
        {
            builder.OpenElement(205, "div");
            builder.AddAttribute(206, "class", "mc-col-12 mc-margin-top-2");
            builder.OpenElement(207, "label");
            builder.AddAttribute(208, "class", "mc-label mc-label-title");
            builder.AddContent(209, _localizationService.GetString("RelatedProducts"));
            builder.CloseElement();
            builder.AddMarkupContent(210, "\r\n\r\n        ");

            builder.OpenComponent<Carousel<ProductModel>>(211);
            builder.AddComponentParameter(212, "Items", this.Product.Related);
            builder.AddComponentParameter(213, "Settings", CarouselDefaultSettings.Default);
            builder.AddComponentParameter(214, "ItemTemplate", (RenderFragment<ProductModel>)(product => card =>
            {
                card.OpenElement(215, "section");
                // ProductCard builds its view of the product once, when made: keyed by code, the
                // cards are made anew when another product's related products replace these.
                card.SetKey(product.ProductCode);
                card.AddAttribute(216, "class", "mc-card");
                card.OpenComponent<ProductCard>(217);
                card.AddComponentParameter(218, "Product", product);
                card.AddComponentParameter(219, "ServerDate", ServerTime);
                card.AddComponentParameter(220, "ShowProductName", true);
                card.CloseComponent();
                card.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The form needs a signed-in user and an online configuration; ComponentConfiguration is
        // read here without a null check.
        if (_infoUser.IsAuthenticated && ComponentConfiguration.IsOnline)
        {
            builder.OpenElement(221, "div");
            builder.AddAttribute(222, "class", "mc-col-12 product-detail-comments-container");
            // The wrapper's element reference becomes the scroll target for ReviewProduct.
            builder.AddElementReferenceCapture(223, value => this.ReviewContent = value);
            builder.OpenElement(224, "section");
            builder.AddAttribute(225, "class", "mc-card mc-card-transparent");

            builder.OpenElement(226, "label");
            builder.AddAttribute(227, "class", "mc-label-title");
            builder.AddContent(228, _localizationService.GetString("CustomerReviews"));
            builder.CloseElement();
            builder.AddMarkupContent(229, "\r\n\r\n            ");

            builder.OpenElement(230, "label");
            builder.AddAttribute(231, "class", "mc-input-title");
            builder.AddContent(232, _localizationService.GetString("Rating"));
            builder.AddContent(233, " *");
            builder.CloseElement();
            // Error labels appear only after ShowErrors has set the flags on a send attempt.
            if (CommentsViewModel?.ShowErrorRating ?? false)
            {
                builder.OpenElement(234, "label");
                builder.AddAttribute(235, "class", "mc-error");
                builder.AddContent(236, _localizationService.GetString("RequiredField"));
                builder.CloseElement();
            }
            builder.OpenComponent<StarRating>(237);
            builder.AddComponentParameter(238, "StarCount", 5);
            builder.AddComponentReferenceCapture(239, value => this.RatingProduct = (StarRating)value);
            builder.CloseComponent();
            builder.AddMarkupContent(240, "\r\n\r\n            ");

            builder.OpenElement(241, "label");
            builder.AddAttribute(242, "class", "mc-input-title");
            builder.AddContent(243, _localizationService.GetString("Nickname"));
            builder.AddContent(244, " *");
            builder.CloseElement();
            if (CommentsViewModel?.ShowErrorNickName ?? false)
            {
                builder.OpenElement(245, "label");
                builder.AddAttribute(246, "class", "mc-error");
                builder.AddContent(247, _localizationService.GetString("RequiredField"));
                builder.CloseElement();
            }
            builder.OpenElement(248, "input");
            builder.AddAttribute(249, "type", "text");
            builder.AddAttribute(250, "class", "form-control mc-input");
            builder.AddAttribute(251, "maxlength", "100");
            // Two-way binding written by hand: value is formatted from the view model, the change
            // binder writes edits back, and SetUpdatesAttributeName tells the renderer the browser
            // itself updates the value attribute.
            builder.AddAttribute(252, "value", BindConverter.FormatValue(CommentsViewModel.NickName));
            builder.AddAttribute(253, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => CommentsViewModel.NickName = value, CommentsViewModel.NickName));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(254, "\r\n\r\n            ");

            builder.OpenElement(255, "label");
            builder.AddAttribute(256, "class", "mc-input-title");
            builder.AddContent(257, _localizationService.GetString("AddAHeadline"));
            builder.AddContent(258, " *");
            builder.CloseElement();
            if (CommentsViewModel?.ShowErrorResume ?? false)
            {
                builder.OpenElement(259, "label");
                builder.AddAttribute(260, "class", "mc-error");
                builder.AddContent(261, _localizationService.GetString("RequiredField"));
                builder.CloseElement();
            }
            builder.OpenElement(262, "input");
            builder.AddAttribute(263, "type", "text");
            builder.AddAttribute(264, "class", "form-control mc-input");
            builder.AddAttribute(265, "maxlength", "50");
            builder.AddAttribute(266, "value", BindConverter.FormatValue(CommentsViewModel.Resume));
            builder.AddAttribute(267, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => CommentsViewModel.Resume = value, CommentsViewModel.Resume));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(268, "\r\n\r\n            ");

            builder.OpenElement(269, "label");
            builder.AddAttribute(270, "class", "mc-input-title");
            builder.AddContent(271, _localizationService.GetString("AddAReview"));
            builder.AddContent(272, " *");
            builder.CloseElement();
            if (CommentsViewModel?.ShowErrorComment ?? false)
            {
                builder.OpenElement(273, "label");
                builder.AddAttribute(274, "class", "mc-error");
                builder.AddContent(275, _localizationService.GetString("RequiredField"));
                builder.CloseElement();
            }
            builder.OpenElement(276, "textarea");
            builder.AddAttribute(277, "type", "text");
            builder.AddAttribute(278, "class", "form-control mc-input");
            builder.AddAttribute(279, "maxlength", "1000");
            builder.AddAttribute(280, "value", BindConverter.FormatValue(CommentsViewModel.Comment));
            builder.AddAttribute(281, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => CommentsViewModel.Comment = value, CommentsViewModel.Comment));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(282, "\r\n            <br>\r\n\r\n            ");

            builder.OpenElement(283, "button");
            builder.AddAttribute(284, "class", "mc-btn mc-btn-primary");
            builder.AddAttribute(285, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SendComment));
            builder.AddContent(286, _localizationService.GetString("SubmitReview"));
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        // Posted comments are listed for every visitor; the heading is repeated only under the
        // same condition that shows the form.
        if (this.Product?.Comments?.Count > 0)
        {
            builder.OpenElement(287, "div");
            builder.AddAttribute(288, "class", "mc-col-12 product-detail-comments-container");
            builder.OpenElement(289, "section");
            builder.AddAttribute(290, "class", "mc-card mc-card-transparent");
            if (_infoUser.IsAuthenticated && ComponentConfiguration.IsOnline)
            {
                builder.OpenElement(291, "label");
                builder.AddAttribute(292, "class", "mc-label-title");
                builder.AddContent(293, _localizationService.GetString("CustomerReviews"));
                builder.CloseElement();
            }

            builder.OpenElement(294, "div");
            builder.AddAttribute(295, "class", "product-detail-wrap-review");
            foreach (var comment in this.Product.Comments)
            {
                builder.OpenElement(296, "div");
                builder.AddAttribute(297, "class", "product-detail-review-item");
                builder.OpenElement(298, "label");
                builder.AddAttribute(299, "class", "product-detail-review-nickname");
                builder.AddContent(300, comment.NickName);
                builder.CloseElement();
                builder.AddMarkupContent(301, "\r\n                        ");
                builder.OpenElement(302, "label");
                builder.AddAttribute(303, "class", "product-detail-review-date");
                // Twelve-hour clock with an AM/PM designator, day before month.
                builder.AddContent(304, comment.Date.ToString("dd/MM/yyyy hh:mm tt"));
                builder.CloseElement();
                builder.AddMarkupContent(305, "\r\n                        ");
                builder.OpenComponent<StarRating>(306);
                builder.AddComponentParameter(307, "StarCount", 5);
                // If Points carries a fraction, the int cast truncates it, so 4.7 shows four
                // stars.
                builder.AddComponentParameter(308, "CurrentRate", (int)comment.Points);
                builder.AddComponentParameter(309, "ReadOnly", true);
                builder.AddComponentParameter(310, "ContainerClass", "product-detail-review-start");
                builder.AddComponentParameter(311, "ItemClass", "product-detail-star-review");
                builder.CloseComponent();
                builder.AddMarkupContent(313, "\r\n\r\n                        ");
                builder.OpenElement(314, "label");
                builder.AddAttribute(315, "class", "product-detail-review-resume");
                builder.AddContent(316, comment.Resume);
                builder.CloseElement();
                builder.AddMarkupContent(317, "\r\n                        ");
                builder.OpenElement(318, "label");
                builder.AddAttribute(319, "class", "product-detail-review-comment");
                builder.AddContent(320, comment.Comment);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    #endregion

    #region ON INITIALIZED

    /// <summary>
    /// CommentsViewModel is assigned before the awaited server-time call, so it exists when Blazor
    /// renders at that first await. Step is set only afterwards, so the first render uses the
    /// default of 1.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Messages published under these names open the share dialog or scroll to the comment
        // form.
        _messagingCenter.Subscribe<object, bool>(this, "ShareProduct", this.ShareProduct); 
        _messagingCenter.Subscribe<object, bool>(this, "ReviewProduct", this.ReviewProduct); 

        // This handler is not removed in Dispose; it detaches itself on the next navigation once
        // IsDisposed is set.
        _navigationManager.LocationChanged += NavigationManager_LocationChanged;
        // Lets the viewing duration be flushed when the page unloads, not only on navigation.
        _deviceInfo.OnBeforeUnload += this.DeviceInfoOnBeforeUnload;
        // The start-up sets the branch office only then: a product asked for before is asked for again, at that office.
        _startup.OnReadySecondaryResourcesRequired += this.StartupOnReadySecondaryResourcesRequired;

        // Prefilled from the signed-in user; with both parts empty it is a single space, which
        // validation trims to empty.
        this.CommentsViewModel = new CommentsViewModel()
        {
            NickName = _infoUser.Name + " " + _infoUser.LastName
        };
        ServerTime = await _businessFeed.GetServerTime();

        // A missing or zero step setting falls back to 1; a setting of 0.5 gives a step and
        // minimum of 0.5.
        Step = (_businessSettings?.CustomFields?.StepProductQuantity ?? 0) == 0 ? 1 : _businessSettings.CustomFields.StepProductQuantity ?? 1;

        await base.OnInitializedAsync();
    }



    /// <summary>
    /// No extra work here; loading is started by the ProductCode setter instead.
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
    }

    #endregion

    #region MESSAGING CENTER

    private void ShareProduct(Object e, bool s)
    {
        this.ShareWhatsapp?.Show();
    }

    private void ReviewProduct(Object e, bool s)
    {
        // Calls a script function that must be present on the page; the task is not awaited, and
        // the element is null when the form is not shown.
        _jsRuntime.InvokeVoidAsync("utils.scrollToView", this.ReviewContent);
    }

    #endregion

    #region EVENTS

    /// <summary>
    /// Called only from the BuildProduct timer callback, guarded by CreatedEvents; Dispose detaches
    /// both handlers.
    /// </summary>
    private void CreateEvents()
    {
        _productFeed.OnResult += ProductFeed_OnResult;
        _productFeed.OnCommentAdded += OnCommentAdded_OnResult;
    }

    #endregion

    #region BUILD PRODUCTS

    /// <summary>
    /// TimerUtils.Invoke runs the load after 300 ms, labelled by the product code. Because the
    /// setter can run before OnInitializedAsync, the feed handlers are attached inside the delayed
    /// callback, just before the first request.
    /// </summary>
    protected void BuildProduct(string productCode)
    {
        TimerUtils.Invoke(TimeSpan.FromMilliseconds(300), () =>
        {
            if (!this.CreatedEvents)
            {
                CreateEvents();
                this.CreatedEvents = true;
            }

            // The product arrives later through OnResult, not from this call.
            _productFeed.GetDetailWithEvent(productCode);
        }, productCode);
    }

    private void StartupOnReadySecondaryResourcesRequired(object sender, EventArgs e) => this.BuildProduct(ProductCode);

    #endregion

    #region NAVIGATION MANAGER
    
    /// <summary>
    /// Flushes the viewing time of the current product on every navigation. After disposal it
    /// unsubscribes, but still performs this last flush.
    /// </summary>
    private void NavigationManager_LocationChanged(object sender, EventArgs e)
    {
        if (IsDisposed)
        {
            _navigationManager.LocationChanged -= NavigationManager_LocationChanged;
        }
        
        if (Product != null)
        {
            this.SetBrowserHistoryDuration(this.Product.ProductCode);
        }
    }
    #endregion

    #region PRODUCT FEED EVENTS

    /// <summary>
    /// InvokeAsync runs the update on the renderer's context, since the feed raises its event from
    /// its own flow. TrackProduct must run before Product is replaced, because it compares the
    /// incoming product with the previous one and flushes the previous one's time. A null result
    /// clears Product, so the skeletons return.
    /// </summary>
    private void ProductFeed_OnResult(object sender, ProductModel product)
    {
        InvokeAsync(() =>
        {
            this.TrackProduct(product);

            this.Product = product;
            if (this.Product == null) return;
            this.ProductName = this.Product.ProductName?.FriendlyQueryString() ?? String.Empty;
            
            // Image fallback order: the featured image, then the first image, else one built from
            // the product's own resource link and alternative text.
            this.DefaultImage = this.Product.Images?.Find(img => img.Featured) ??
                                this.Product.Images?.FirstOrDefault() ?? new ProductImagesModel
                                {
                                    ResourceLink = product.ResourceLink,
                                    ImageAlternativeText = product.ImageAlternativeText
                                };

            // A discount applies only with both the flag and a Discount object: WithDiscount true,
            // DiscountValue 80 and Price 100 give ProductPrice 80; otherwise 100.
            this.ProductPrice = product != null && product.WithDiscount && product.Discount != null ? product.DiscountValue : product.Price;
            this.CollectTax = product.CollectTax;
            
            StateHasChanged();
        });
    }

    /// <summary>
    /// Repeated results for the same code leave timing alone. A new code starts its view tracking
    /// and closes the old product's duration. When both products are null the codes match, so
    /// nothing happens.
    /// </summary>
    private void TrackProduct(ProductModel product)
    {
        if (product?.ProductCode == this.Product?.ProductCode)
        {
            return;
        }

        if (product != null)
        {
            this.SetProductView(product.ProductCode);
        }

        if (this.Product != null)
        {
            this.SetBrowserHistoryDuration(this.Product.ProductCode);
        }
    }
    
    #endregion

    #region DEVICE INFO

    /// <summary>
    /// Flushes the current product's viewing time when the page is about to unload.
    /// </summary>
    private void DeviceInfoOnBeforeUnload(object sender, IDeviceInfo e)
    {
        if (this.Product != null)
        {
            this.SetBrowserHistoryDuration(this.Product.ProductCode);
        }
    }
    #endregion

    #region HISTORY VIEWED
    /// <summary>
    /// The timer starts at once so viewing time counts from arrival. After 1.5 s the view is
    /// recorded and the history id is fetched and stored. Until then GetData has no id, so leaving
    /// earlier sends no duration.
    /// </summary>
    private void SetProductView(string productCode)
        {
            this._timeKeeper.Register(productCode);

            // The lambda parameter carries the product code passed as the last argument; the label
            // string keeps each product's call separate.
            TimerUtils.Invoke(TimeSpan.FromSeconds(1.5), async (string productCode) =>
            {
                await this._browsingHistory.UserProductViewed(productCode);
                this._timeKeeper.SetData(productCode, (await _browsingHistory.BrowsingHistoryProduct(productCode))?.HistoryId);
            }, $"UserProductViewed_{productCode}", productCode);
        }

        /// <summary>
        /// Reads the id first, then GetAndClear, which clears the elapsed time even when the check
        /// below returns early. The immediate flag picks a 0 s or 1.5 s delay; every caller here
        /// uses the default of 0.
        /// </summary>
        private void SetBrowserHistoryDuration(string productCode, bool immediate = true)
        {
            var historyId = this._timeKeeper.GetData(productCode);
            var duration = this._timeKeeper.GetAndClear(productCode);

            // Nothing is sent when the history id is not yet stored or no time has elapsed.
            if (string.IsNullOrEmpty(historyId) || duration <= 0)
            {
                return;
            }

            TimerUtils.Invoke(TimeSpan.FromSeconds(immediate ? 0.0 : 1.5), () =>
            {
                // The duration is truncated to a whole number, and the call is not awaited.
                _browsingHistory.UpdateDuration(productCode, historyId, (int)duration);
            }, $"SetBrowserHistoryDuration_{productCode}");
        }
    #endregion

    #region COMMENTS

    /// <summary>
    /// Success shows a confirmation and clears the form; failure keeps the entered text so it can
    /// be sent again.
    /// </summary>
    private void OnCommentAdded_OnResult(object sender, bool success)
    {
        if (success)
        {
            this.DialogService?.ShowConfirmation(_localizationService.GetString("Sent"),
                _localizationService.GetString("CommentSentSuccessfully"), accept: _localizationService.GetString("Accept"));
            // Clearing also empties the nickname, so the user's name is not prefilled again for a
            // second comment.
            ClearComments();
        }
        else
        {
            this.DialogService?.ShowConfirmation(_localizationService.GetString("Error"), _localizationService.GetString("ErrorSubmittingComment"),
                accept: _localizationService.GetString("Accept"));
        }
    }

    /// <summary>
    /// The route code and the star widget's rating are copied in first. RatingProduct is captured
    /// whenever the send button exists, because both render in the same form block.
    /// </summary>
    public void SendComment()
    {
        this.CommentsViewModel.ProductCode = this.ProductCode;
        this.CommentsViewModel.Rating = this.RatingProduct.CurrentRate;

        // Flags are refreshed before validation so every empty field is marked at once, even when
        // sending is blocked; the click's rerender shows them.
        this.ShowErrors();
        if (this.ValidateComment())
        {
            _productFeed.AddCommentWithEvent(this.CommentsViewModel);
        }
    }

    private void ShowErrors()
    {
        // A missing rating or one of zero or below marks the rating as an error.
        CommentsViewModel.ShowErrorRating = !(this.CommentsViewModel?.Rating > 0);
        CommentsViewModel.ShowErrorNickName = string.IsNullOrEmpty(this.CommentsViewModel?.NickName?.Trim());
        CommentsViewModel.ShowErrorResume = string.IsNullOrEmpty(this.CommentsViewModel?.Resume?.Trim());
        CommentsViewModel.ShowErrorComment = string.IsNullOrEmpty(this.CommentsViewModel?.Comment?.Trim());
    }

    /// <summary>
    /// Mirrors ShowErrors; fields holding only whitespace count as empty after Trim.
    /// </summary>
    private bool ValidateComment()
    {
        if (string.IsNullOrEmpty(this.CommentsViewModel?.NickName?.Trim()))
        {
            return false;
        }

        if (string.IsNullOrEmpty(this.CommentsViewModel?.Resume?.Trim()))
        {
            return false;
        }

        if (string.IsNullOrEmpty(this.CommentsViewModel?.Comment?.Trim()))
        {
            return false;
        }

        if (this.CommentsViewModel?.Rating <= 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Resets the error flags, the field values and the view-model rating, then rerenders.
    /// </summary>
    private void ClearComments()
    {
        CommentsViewModel.ShowErrorComment = false;
        CommentsViewModel.ShowErrorNickName = false;
        CommentsViewModel.ShowErrorRating = false;
        CommentsViewModel.ShowErrorResume = false;

        CommentsViewModel.Comment = String.Empty;
        CommentsViewModel.Resume = String.Empty;
        CommentsViewModel.NickName = String.Empty;
        CommentsViewModel.Rating = 0;
        
        // The star component keeps its own current rate, so it has to be reset separately from the
        // view model.
        RatingProduct.SetCurrentRate(0);
        StateHasChanged();
    }
    #endregion

    #region WISHLIST

    /// <summary>
    /// ToggleWish reports whether the toggle went through; only then, and only online, is the local
    /// IsWish flipped. The add-to-wish-list event is sent only when the flip leaves the product
    /// wished.
    /// </summary>
    private void InsertWish(ProductModel product)
    {
        InvokeAsync(async () =>
        {
            if (await _wishList.ToggleWish(product))
            {
                if (ComponentConfiguration.IsOnline)
                {
                    product.IsWish = !product.IsWish;

                    if (product.IsWish)
                    {
                        // Sends the list price and a quantity of 1 along with the business
                        // currency and pixel settings.
                        await SharedUI.Analytics.Extensions.UnifiedAnalyticsExtensions.TrackAddToWishListEvent(_analyticsService, product.ProductCode, 
                            product.ProductName, "", _businessSettings.CurrencyCode, 
                            product.Price, 1, 0, _businessSettings.FacebookPixelSettings);
                    }
                }
            }

            StateHasChanged();
        });
    }

    #endregion

    #region COMBO

    /// <summary>
    /// Fixed combos ignore clicks. Otherwise the price is rebuilt from the list price: Price 100
    /// with extras of 20 and 15 selected gives 135; with none selected DefaultIfEmpty supplies 0,
    /// giving 100. Any discount value is replaced by this sum.
    /// </summary>
    public void AddExtra(ComboDetailModel productCombo)
    {
        if (!this.Product.ComboIsModifiable)
        {
            return;
        }
        
        productCombo.AddExtra = !productCombo.AddExtra;
        this.ProductPrice = this.Product.Price + (this.Product.ComboDetail.Where(detail => detail.AddExtra)
            .Select(detail => detail.ProductFCPrice).DefaultIfEmpty().Sum());
    }

    #endregion

    #region CART
    /// <summary>
    /// The cart call comes first; the analytics call is wrapped so a tracking failure is written to
    /// the console instead of escaping the click handler.
    /// </summary>
    private async Task AddItemToCart()
    {
        _cart?.AddToCart(this.Product.ProductCode, Quantity, this.Product.ProductType, this.Product.SelectedExtras);
        try
        {
            // Tracks with the friendly form of ProductName and the effective ProductPrice.
            await SharedUI.Analytics.Extensions.UnifiedAnalyticsExtensions.TrackAddToCartEvent(_analyticsService, _businessSettings.CurrencyCode, this.ProductCode, 
                this.ProductName, (double)this.ProductPrice, 1, 0, _businessSettings.FacebookPixelSettings);
        }
        catch (Exception e)
        {
            Console.WriteLine($"Error TrackAddToCartEvent {e}");
        }
        
    }
    #endregion

    #region DISPOSE

    /// <summary>
    /// IsDisposed is set first so the still-attached location handler can detach itself. Messaging,
    /// feed and unload subscriptions are removed here.
    /// </summary>
    void IDisposable.Dispose()
    {
        IsDisposed = true;

        _messagingCenter.Unsubscribe<ProductDetail>(this);

        _productFeed.OnResult -= ProductFeed_OnResult;
        _productFeed.OnCommentAdded -= this.OnCommentAdded_OnResult;
        _deviceInfo.OnBeforeUnload -= this.DeviceInfoOnBeforeUnload;
        _startup.OnReadySecondaryResourcesRequired -= this.StartupOnReadySecondaryResourcesRequired;
    }

    #endregion
}
