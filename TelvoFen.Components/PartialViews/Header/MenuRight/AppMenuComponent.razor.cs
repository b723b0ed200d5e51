/*
 * Renders the right-hand app menu as a SideBar whose content is built by hand with
 * RenderTreeBuilder: an optional user header and search bar, then an accordion of navigation
 * links, install help, a promotion submenu, delivery conditions and a category grid. Feature flags
 * checked through HasFeature hide the login, catalog and cart parts. Menu, category and product
 * data arrive through MessagingCenter subscriptions set up in OnInitialized, and each handler
 * stores the data and calls Refresh. Open/closed state lives in CollapseNavMenu and is pushed to
 * the captured SideBar reference, while SideBar reports user changes back through ChangeSideBar.
 * Navigation events close the menu, and Dispose detaches the subscriptions and the LocationChanged
 * handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Enum;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Extensions;
using TelvoFen.Components.Models.Category;
using TelvoFen.Components.Models.Menu;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Models.User;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Shared.Controls.Accordion;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Components.Utils;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.PartialViews.Header.MenuRight;

public class AppMenuComponent : HeaderComponentBase, IDisposable
{
    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, so it stays null until the first
    /// render; ToggleNavMenu and CloseNavMenu depend on that render having happened.
    /// </summary>
    private SideBar SideBar { get; set; }

    /// <summary>
    /// Set once in OnInitialized from User.OS and used to choose between the iOS manual install
    /// hint and the browser install prompt.
    /// </summary>
    private bool IsIOS { get; set; }

    private bool IsFirefox { get; set; }

    [CascadingParameter]
    private IUser User { get; set; }

    [CascadingParameter]
    private IBusinessConfiguration BusinessConfiguration { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    /// <summary>
    /// Passed straight to SideBar.Toggle, and CloseNavMenu passes false, so false here means the
    /// menu is hidden despite the name.
    /// </summary>
    private bool CollapseNavMenu { get; set; } = true;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SideBar>(0);
        builder.AddComponentParameter(1, "Class", "menu-right");
        // SideBar reports its own open/closed changes through this callback, so CollapseNavMenu
        // keeps matching what is on screen and the next ToggleNavMenu flips from the real state.
        builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<bool>(this, ChangeSideBar));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildSideBarContent);
        // Captures the rendered SideBar instance; the high sequence number keeps it clear of the
        // numbers used inside the child content.
        builder.AddComponentReferenceCapture(225, value => SideBar = (SideBar)value);
        builder.CloseComponent();
    }

    private void BuildSideBarContent(RenderTreeBuilder builder)
    {
        if (!HasFeature("PWADisableLogin"))
        {
            BuildUserHeader(builder);
        }

        if (!HasFeature("PWADisableCatalog"))
        {
            BuildSearchBar(builder);
        }

        builder.OpenComponent<AccordionMenu>(27);
        builder.AddComponentParameter(28, "Class", "menu-list");
        builder.AddAttribute(29, "ChildContent", (RenderFragment)BuildMenuList);
        builder.CloseComponent();
    }

    private void BuildUserHeader(RenderTreeBuilder builder)
    {
        bool isAuthenticated = User?.IsAuthenticated ?? false;

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "top-header");
        if (isAuthenticated)
        {
            string fullName = User?.FullName;
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "img-profile");
            // Only authenticated users get the initials avatar, and a null FullName renders empty
            // content rather than calling UserUtils with null.
            builder.AddContent(8, fullName == null ? null : UserUtils.GetTwoFirstLetters(fullName));
            builder.CloseElement();
        }
        builder.OpenElement(9, "label");
        builder.AddAttribute(10, "class", "user-name");
        // Passes the authentication flag, the full name and MenuTitle to IfElse, which picks the
        // label text.
        builder.AddContent(11, BooleanExtentions.IfElse(isAuthenticated, User?.FullName, MenuTitle));
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildSearchBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "search-bar-on-aside");
        builder.OpenComponent<PhosphorIcon>(14);
        builder.AddComponentParameter(15, "IconName", PhosphorIconNames.MagnifyingGlass);
        builder.AddComponentParameter(16, "CssClass", "nav-icon");
        builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, SearchBar));
        builder.CloseComponent();
        builder.AddMarkupContent(18, " ");
        builder.OpenElement(19, "input");
        builder.AddAttribute(20, "type", "text");
        builder.AddAttribute(21, "placeholder", "Buscar");
        builder.AddAttribute(22, "onkeypress", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyPress));
        builder.AddAttribute(23, "aria-label", "Buscar");
        builder.AddAttribute(24, "enterkeyhint", "Buscar");
        // These attributes plus SetUpdatesAttributeName reproduce what @bind generates: the value
        // is formatted from Keywords, oninput writes it back, and the renderer is told that value
        // is updated by that event so it does not overwrite what the user is typing.
        builder.AddAttribute(25, "value", BindConverter.FormatValue(Keywords));
        builder.AddAttribute(26, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => Keywords = value, Keywords));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildMenuList(RenderTreeBuilder builder)
    {
        // The install entry appears only in browser mode, off Firefox and when the platform is not
        // APP; a null User or BusinessConfiguration hides it or lets it through through the
        // null-conditional defaults.
        if (!IsFirefox && (User?.IsBrowserMode ?? false) && BusinessConfiguration?.Platform != Platforms.APP)
        {
            builder.OpenComponent<AccordionItem>(30);
            builder.AddComponentParameter(31, "Class", "menu-item");
            builder.AddComponentParameter(32, "Id", BooleanExtentions.Else(!User.IsBrowserMode || IsIOS || IsFirefox, "install-prompt-button"));
            builder.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create(this, OnClickItem));
            builder.AddAttribute(34, "Item", (RenderFragment)(item =>
            {
                AddIcon(item, 35, PhosphorIconNames.SquaresFour, "icon");
                item.AddMarkupContent(38, " ");
                item.AddMarkupContent(39, "<span class=\"title\">Instalar app</span>");
            }));
            // On iOS the expanded content shows manual Add to Home Screen steps, and on other
            // platforms BuildInstallHelp renders nothing and OnClickItem raises the prompt
            // instead.
            builder.AddAttribute(40, "Content", (RenderFragment)BuildInstallHelp);
            builder.CloseComponent();
        }

        // Link items are spaced 11 sequence numbers apart because AddLinkItem consumes sequence
        // through sequence+10, so 49, 60, 71 and 82 never overlap.
        AddLinkItem(builder, 49, "/", PhosphorIconNames.HouseSimple, "Inicio");

        if (!HasFeature("PWADisableCatalog"))
        {
            AddLinkItem(builder, 60, "/Wishlist", PhosphorIconNames.Heart, "Lista de deseo");
        }

        if (!HasFeature("PWADisableLogin"))
        {
            AddLinkItem(builder, 71, "/Account", PhosphorIconNames.User, "Mi cuenta");
        }

        if (!HasFeature("PWADisableCart"))
        {
            AddLinkItem(builder, 82, "/Cart", PhosphorIconNames.ShoppingCartSimple, "Carrito");
        }

        builder.OpenComponent<AccordionItem>(93);
        builder.AddComponentParameter(94, "ClassContent", "sub-menu");
        // The no-op action leaves the header as a plain expander, and BuildPromoteContent fills
        // its body; AddActionItem uses 96 through 103, so the content starts at 104.
        builder.AddAttribute(95, "Item", (RenderFragment)(item => AddActionItem(item, 96, () => { }, PhosphorIconNames.CrownSimple, "Promover")));
        builder.AddAttribute(104, "Content", (RenderFragment)BuildPromoteContent);
        builder.CloseComponent();

        if (!HasFeature("PWADisableCatalog") || !HasFeature("PWADisableCart") || !HasFeature("PWADisableCatalog"))
        {
            builder.OpenComponent<AccordionItem>(182);
            // IsActive returns the active CSS class when the current path is /DeliveryConditions,
            // and that class becomes the item's Class.
            builder.AddComponentParameter(183, "Class", IsActive("/DeliveryConditions"));
            builder.AddAttribute(184, "Item", (RenderFragment)(item =>
            {
                item.OpenElement(185, "a");
                item.AddAttribute(186, "href", "/DeliveryConditions");
                item.AddAttribute(187, "class", "menu-item");
                AddIcon(item, 188, PhosphorIconNames.Handshake, "icon");
                item.AddMarkupContent(191, " ");
                item.OpenElement(192, "span");
                item.AddAttribute(193, "class", "title");
                item.AddContent(194, DeliveryConditions);
                item.CloseElement();
                item.CloseElement();
            }));
            builder.CloseComponent();
        }

        // The null-conditional Count comparison is false when TreeCategories is null, so the
        // catalog section is skipped both when there is no data yet and when the list is empty.
        if (!HasFeature("PWADisableCatalog") && TreeCategories?.Count > 0)
        {
            builder.OpenComponent<AccordionItem>(195);
            builder.AddComponentParameter(196, "Class", "menu-item");
            builder.AddAttribute(197, "Item", (RenderFragment)(item =>
            {
                AddIcon(item, 198, PhosphorIconNames.Cube, "icon");
                item.AddMarkupContent(201, " ");
                item.OpenElement(202, "span");
                item.AddAttribute(203, "class", "title");
                item.AddContent(204, CatalogTitle);
                item.CloseElement();
            }));
            builder.AddAttribute(205, "Content", (RenderFragment)BuildCategoryGrid);
            builder.CloseComponent();
        }
    }

    private void BuildInstallHelp(RenderTreeBuilder builder)
    {
        // Non-iOS users get no help text because tapping the item triggers the browser install
        // prompt in OnClickItem.
        if (!IsIOS)
        {
            return;
        }

        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "info-content");
        builder.AddMarkupContent(43, " Presione ");
        AddIcon(builder, 44, PhosphorIconNames.Export, "ph-lg");
        builder.AddMarkupContent(47, " y luego ");
        builder.AddMarkupContent(48, "<b>\"Add to Home Screen/Agregar a pantalla de inicio\"</b>");
        builder.CloseElement();
    }

    private void BuildPromoteContent(RenderTreeBuilder builder)
    {
        if (!HasFeature("PWADisableCatalog"))
        {
            AddLinkItem(builder, 105, "/Referral", PhosphorIconNames.UsersThree, "Referidos");

            builder.OpenComponent<AccordionItem>(116);
            builder.AddAttribute(117, "Item", (RenderFragment)(item => AddActionItem(item, 118, ShareProduct, PhosphorIconNames.ShareNetwork, "Compartir producto")));
            // The hint appears only away from product detail pages, where ShareProduct does
            // nothing, telling the user to open a product first.
            builder.AddAttribute(126, "Content", (RenderFragment)(content =>
            {
                if (!On("/Product/Detail/"))
                {
                    content.AddMarkupContent(127, "<div class=\"info-content\">Selecciona un producto para compartirlo con tus amigos por <b>WhatsApp</b></div>");
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<AccordionItem>(128);
            builder.AddAttribute(129, "Item", (RenderFragment)(item => AddActionItem(item, 130, ReviewProduct, PhosphorIconNames.Star, "Comentar producto")));
            builder.AddAttribute(138, "Content", (RenderFragment)BuildReviewHelp);
            builder.CloseComponent();

            AddLinkItem(builder, 147, "/points", PhosphorIconNames.Coin, "Acumula puntos");
        }

        AddLinkItem(builder, 158, "/notifications", PhosphorIconNames.Bell, "Notificaciones");

        // A null SocialMedia list makes the comparison false, so the networks item is hidden
        // rather than shown empty.
        if (BusinessConfiguration?.SocialMedia?.Count > 0)
        {
            builder.OpenComponent<AccordionItem>(169);
            builder.AddAttribute(170, "Item", (RenderFragment)(item => AddActionItem(item, 171, () => { }, PhosphorIconNames.Megaphone, "Nuestras redes sociales ")));
            builder.AddAttribute(179, "Content", (RenderFragment)(content =>
            {
                content.OpenElement(180, "div");
                content.OpenComponent<SocialMedia>(181);
                content.CloseComponent();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }
    }

    private void BuildReviewHelp(RenderTreeBuilder builder)
    {
        bool isAuthenticated = User?.IsAuthenticated ?? false;
        // A signed-in user on a product page can act directly through ReviewProduct, so no help
        // text is rendered there.
        if (On("/Product/Detail/") && isAuthenticated)
        {
            return;
        }

        builder.OpenElement(139, "div");
        builder.AddAttribute(140, "class", "info-content");
        if (!isAuthenticated)
        {
            builder.OpenElement(141, "b");
            builder.OpenElement(142, "a");
            builder.AddAttribute(143, "href", "/Login?returnUrl=" + Uri.EscapeDataString(_navigationManager.Uri));
            builder.AddContent(144, "Ingresa a tu cuenta");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(145, " y califica tu experiencia con los productos de la tienda. ");
        }
        else
        {
            builder.AddMarkupContent(146, " Califica tu experiencia con los productos de la tienda. ");
        }
        builder.CloseElement();
    }

    private void BuildCategoryGrid(RenderTreeBuilder builder)
    {
        builder.OpenElement(206, "div");
        builder.AddAttribute(207, "class", "tree-category-grid app-tree-category-grid");
        // Each category reuses sequence numbers 208 to 224 on every iteration, which Blazor
        // accepts for loop bodies, and no keys are set, so frames are matched by position.
        foreach (CategoryTreeItemModel category in TreeCategories)
        {
            builder.OpenElement(208, "a");
            builder.AddAttribute(209, "href", category.UrlCategory);
            builder.AddAttribute(210, "aria-label", category.CategoryName);
            builder.OpenElement(211, "figure");
            builder.OpenElement(212, "figcaption");
            builder.OpenElement(213, "label");
            builder.AddAttribute(214, "class", "item-caption menu-category-description");
            builder.AddContent(215, category.CategoryName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(216, " ");
            builder.OpenElement(217, "div");
            // AllCssClasses is inserted between the fixed classes, so the image container styling
            // follows the inherited setting.
            builder.AddAttribute(218, "class", "image-container category-image " + AllCssClasses + " radius-x10");
            builder.OpenElement(219, "picture");
            builder.AddAttribute(220, "class", "picture-image-component");
            builder.OpenComponent<LazyLoadImage>(221);
            builder.AddComponentParameter(222, "Src", category.UrlImage);
            builder.AddComponentParameter(223, "Alt", category.CategoryName);
            builder.AddComponentParameter(224, "Class", "ajust-auto stretch-cover");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Sequence layout is fixed relative to sequence: component +0, Class +1, Item +2, anchor +3 to
    /// +5, icon +6 to +8 (AddIcon takes three), space +9 and title +10. For example 49 uses 49
    /// through 59. The title is inserted as raw markup, so it must already be markup-safe.
    /// </summary>
    private void AddLinkItem(RenderTreeBuilder builder, int sequence, string href, PhosphorIconNames iconName, string title)
    {
        builder.OpenComponent<AccordionItem>(sequence);
        builder.AddComponentParameter(sequence + 1, "Class", IsActive(href));
        builder.AddAttribute(sequence + 2, "Item", (RenderFragment)(item =>
        {
            item.OpenElement(sequence + 3, "a");
            item.AddAttribute(sequence + 4, "href", href);
            item.AddAttribute(sequence + 5, "class", "menu-item");
            AddIcon(item, sequence + 6, iconName, "icon");
            item.AddMarkupContent(sequence + 9, " ");
            item.AddMarkupContent(sequence + 10, $"<span class=\"title\">{title}</span>");
            item.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence through sequence+7 with the icon at +3 to +5; callers start the next attribute
    /// at sequence+8, as 118 is followed by 126.
    /// </summary>
    private void AddActionItem(RenderTreeBuilder builder, int sequence, Action onClick, PhosphorIconNames iconName, string title)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", "menu-item");
        builder.AddAttribute(sequence + 2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        AddIcon(builder, sequence + 3, iconName, "icon");
        builder.AddMarkupContent(sequence + 6, " ");
        builder.AddMarkupContent(sequence + 7, $"<span class=\"title\">{title}</span>");
        builder.CloseElement();
    }

    /// <summary>
    /// Takes three sequence numbers, from sequence to sequence+2, which callers must leave free.
    /// </summary>
    private static void AddIcon(RenderTreeBuilder builder, int sequence, PhosphorIconNames iconName, string cssClass)
    {
        builder.OpenComponent<PhosphorIcon>(sequence);
        builder.AddComponentParameter(sequence + 1, "IconName", iconName);
        builder.AddComponentParameter(sequence + 2, "CssClass", cssClass);
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // The cascaded User is dereferenced directly, so it must be supplied before
        // initialization; null Browser or OS values count as not Firefox and not iOS.
        IsFirefox = User.Browser?.Equals("firefox", StringComparison.InvariantCultureIgnoreCase) ?? false;
        IsIOS = User.OS?.Equals("ios", StringComparison.InvariantCultureIgnoreCase) ?? false;
        CollapseNavMenu = false;
        // The three data subscriptions pass true and the toggle subscription passes false as the
        // last argument of Subscribe.
        MessagingCenter.Subscribe<List<MenuItems>>(
            this,
            "AppMenu",
            SetAppMenu,
            true);

        // Category trees are addressed by this component's Component.Id rather than a fixed name,
        // so only data sent to that id reaches this menu.
        MessagingCenter.Subscribe<List<CategoryTreeItemModel>>(this, Component.Id, SetCategoryTreeModel, true);
        MessagingCenter.Subscribe<List<ProductModel>>(
            this,
            "MostViewedProducts",
            SetMostViewedProducts,
            true);
        
        MessagingCenter.Subscribe<bool>(
            this,
            "ToggleNavMenu",
            ToggleNavMenu,
            false);

       // Every navigation closes the menu; Dispose removes this handler so the NavigationManager
       // stops calling into a disposed component.
       _navigationManager.LocationChanged += NavigationManager_LocationChanged;

        base.OnInitialized();
    }

    public string IsActive(string url)
    {
        // Compares only absolute paths, so query strings and fragments are ignored; /Cart?x=1
        // matches the link /Cart, and the relative link is resolved against the base URI first.
        return new Uri(_navigationManager.Uri).AbsolutePath
           .Equals(_navigationManager.ToAbsoluteUri(url).AbsolutePath)
               .If("active-menu-item ");
    }

    public bool On(string url)
    {
        // A substring test on the path, so /Product/Detail/42 matches the prefix /Product/Detail/.
        return new Uri(_navigationManager.Uri).AbsolutePath.Contains(url).If(true);
    }

    private void OnClickItem()
    {
        // Mirrors the render-time rule for the install item: on iOS, Firefox or outside browser
        // mode the click only expands the item, and otherwise the install prompt is requested and
        // the menu closes.
        if (!User.IsBrowserMode || IsIOS || IsFirefox)
        {
           return;
        }
        MessagingCenter.Send<object, bool>(this, "InstallPrompt", true);
        CloseNavMenu();
    }

    private void NavigationManager_LocationChanged(object sender, LocationChangedEventArgs e)
    {
        CloseNavMenu();
    }

    private void GotTo(string goTo)
    {
        // Client-side navigation that adds a history entry: no forced reload and no replace.
        _navigationManager.NavigateTo(goTo, false, false);
    }

    private void GoToSignOut()
    {
        MessagingCenter.Send<object, bool>(this, "GoToSignOut", true);
    }

    private void GoToSignIn()
    {
        MessagingCenter.Send<object, bool>(this, "GoToLogin", true);
    }

    private void ShareProduct()
    {
        // Sharing needs a product in view, so off product detail pages the click does nothing and
        // the hint in the expanded content explains why; on a product page the menu closes before
        // the message is sent.
        if (On("/Product/Detail/"))
        {
            CloseNavMenu();
        }
        else
        {
            return;
        }

        MessagingCenter.Send<object, bool>(this, "ShareProduct", true);
    }

    private void ReviewProduct()
    {
        // Follows the same rule as ShareProduct, acting only on product detail pages and closing
        // the menu first.
        if (On("/Product/Detail/"))
        {
            CloseNavMenu();
        }
        else
        {
            return;
        }
        MessagingCenter.Send<object, bool>(this, "ReviewProduct", true);
    }

    public void ToggleNavMenu()
    {
        // Relies on ChangeSideBar keeping CollapseNavMenu in sync, otherwise the flip would start
        // from a stale state.
        CollapseNavMenu = !CollapseNavMenu;
        SideBar.Toggle(CollapseNavMenu);
    }

    public void CloseNavMenu()
    {
        CollapseNavMenu = false;
        SideBar.Toggle(CollapseNavMenu);
    }

    public void ChangeSideBar(bool toggle)
    {
        CollapseNavMenu = toggle;
    }

    /// <summary>
    /// Matches the MessagingCenter handler signature for the ToggleNavMenu message; the sender and
    /// payload are ignored.
    /// </summary>
    public void ToggleNavMenu(object sender, bool e)
    {
        ToggleNavMenu();
    }

    private void SetAppMenu(object sender, List<MenuItems> menuItems)
    {
        AppMenuItems = menuItems;
        Refresh();
    }

    private void SetMostViewedProducts(object sender, List<ProductModel> products)
    {
        MostViewedProducts = products;
        Refresh();
    }

    private void SetCategoryTreeModel(object sender, List<CategoryTreeItemModel> categoryTrees)
    {
        TreeCategories = categoryTrees;
        Refresh();
    }

    private void KeyPress(KeyboardEventArgs e)
    {
        // Key presses are ignored until Configuration.IsInteractive is true.
        if (!Configuration.IsInteractive)
        {
            return;
        }

        if (IsActioGoButton(e))
        {
            // Trim turns whitespace-only input such as "   " into an empty string, so blank
            // searches do not navigate.
            if (!string.IsNullOrEmpty(Keywords?.Trim()))
            {
                GoToSearch();
                Refresh();
            }
        }
    }
    private bool IsActioGoButton(KeyboardEventArgs e)
    {
        // Matches Enter by key name or the numeric keypad Enter by physical code,
        // case-insensitively; a null Key or Code counts as no match.
        if (e.Key?.Equals("Enter", StringComparison.InvariantCultureIgnoreCase) == true || 
            e.Code?.Equals("NumpadEnter", StringComparison.InvariantCultureIgnoreCase) == true)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The magnifier icon only re-renders the component and does not start a search; searching
    /// happens through Enter in KeyPress.
    /// </summary>
    private void SearchBar()
    {
        Refresh();
    }

    void IDisposable.Dispose()
    {
        // Removes the subscriptions registered for this instance before detaching the navigation
        // handler, so messages and navigation events stop reaching the disposed component.
        MessagingCenter.Unsubscribe<AppMenuComponent>(this);
        _navigationManager.LocationChanged -= NavigationManager_LocationChanged;
    }
}
