/*
 * Hosts a live page preview that is driven from JavaScript: on initialization it hands a .NET
 * object reference to the script side, which later calls back into Render with a
 * PreviewComponentModel. Render stores that model in the injected view model, builds the CSS list,
 * and then either patches component properties in place or rebuilds the whole page. The
 * CssProperties, Header, Footer and PageBuilder instances are only reachable through the reference
 * captures in BuildRenderTree, so Render depends on at least one render having run after the model
 * arrives. Screen-resize events keep the cascaded user's width and mobile flag current and
 * broadcast the width through the messaging center.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TelvoFen.Components.Models.User;
using TelvoFen.Components.Services;
using TelvoFen.Components.Utils;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared;
using TelvoFen.Shared.Components;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Shared;
using SharedUI.Shared.Builders;
using SharedUI.Shared.Controls;
using SharedUI.Shared.Views;
using System.Net.Http.Json;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SharedUI.Pages.Preview;

[Route("/Preview/{PageName?}")]
public class PreviewPage : ComponentBase, IDisposable
{
    public PreviewPage()
    {
    }

    private int RenderCount { get; set; }

    [Parameter]
    public string PageName { get; set; }

    [Inject]
    private IMessagingCenter _messagingCenter { get; set; }

    [Inject]
    private ILocalStorageService _localstorageService { get; set; }

    [CascadingParameter]
    private IComponentConfiguration ComponentConfiguration { get; set; }

    [CascadingParameter]
    private IBusinessConfiguration BusinessConfiguration { get; set; }

    [Inject]
    private IPreviewComponentsViewModel _viewModel { get; set; }

    [Inject]
    private IBusinessSettings _businessSettings { get; set; }

    [Inject]
    private IPagesFeed _pageFeed { get; set; }

    [Inject]
    private IBusinessFeed _businessFeed { get; set; }

    [Inject]
    private IDeviceInfo deviceInfo { get; set; }

    [Inject]
    private IJSRuntime _jsRuntime { get; set; }

    [Inject]
    private ILocalizationService _localizationService { get; set; }
    private List<ComponentsModel> Components { get; set; }
    private PageBuilder PageBuilder { get; set; }

    private IUser User { get; set; }

    private ComponentsModel HeaderComponent { get; set; }
    private ComponentsModel FooterComponent { get; set; }
    private CssProperties CssProperties { get; set; }

    private List<string> CssStyles { get; set; }
    private Header? _header { get; set; }
    private Footer? _footer { get; set; }

    public TabControl.ItemTab[] Tabs { get; set; }

    /// <summary>
    /// Created lazily by whichever of OnInitialized or ReinitAnimations runs first, then shared by
    /// both; the script side keeps it to invoke Render, and Dispose releases it.
    /// </summary>
    private DotNetObjectReference<PreviewPage>? _objRef;

    /// <summary>
    /// CssProperties is emitted before the early return so its reference is captured on the very
    /// first render, before any preview model exists; SetStyle relies on it later.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CssProperties>(0);
        builder.AddComponentReferenceCapture(1, value => CssProperties = (CssProperties)value);
        builder.CloseComponent();

        if (_viewModel.PreviewComponent is null)
            return;

        builder.OpenComponent<TitleHeader>(2);
        builder.AddComponentParameter(3, "Title", _localizationService.GetString("Home", null));
        builder.CloseComponent();

        // Header, page body, footer and tabs all sit inside this cascade, so each receives the
        // same User instance that OnScreenResize later mutates.
        builder.OpenComponent<CascadingValue<IUser>>(4);
        builder.AddComponentParameter(5, "Value", User);
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Header>(7);
            content.AddComponentReferenceCapture(8, value => _header = (Header)value);
            content.CloseComponent();

            content.OpenElement(10, "div");
            content.AddAttribute(11, "class", "main mc-container-fluid");
            content.OpenComponent<PageBuilder>(12);
            // Keying on the template id makes Blazor discard the PageBuilder and create a new one
            // when the id changes, and the capture below then points PageBuilder at the new
            // instance.
            content.SetKey(_viewModel.PreviewComponent?.Template?.Id);
            content.AddComponentReferenceCapture(13, value => PageBuilder = (PageBuilder)value);
            content.CloseComponent();
            content.CloseElement();

            content.OpenComponent<Footer>(15);
            content.AddComponentReferenceCapture(16, value => _footer = (Footer)value);
            content.CloseComponent();

            content.OpenComponent<TabControl>(18);
            content.AddComponentParameter(19, "Tabs", Tabs);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {

        base.OnInitialized();
        // The call is not awaited, so OnInitialized returns before the script side has finished
        // registering the reference.
        _jsRuntime.InvokeVoidAsync("previewComponent.init", _objRef ??= DotNetObjectReference.Create(this));
        // Paired with the unsubscribe in Dispose so a disposed page no longer receives resize
        // callbacks.
        deviceInfo.OnScreenResize += OnScreenResize; // Subscribe to changes in deviceWidth
    }

    public void Dispose()
    {
        deviceInfo.OnScreenResize -= OnScreenResize;
        _objRef?.Dispose();
    }

    /// <summary>
    /// Initialize runs even for a null model so that Tabs and User exist; a null model then stops
    /// here without touching the view model.
    /// </summary>
    [JSInvokable("render")]
    public async Task Render(PreviewComponentModel? previewComponents, bool refreshAll)
    {
        Initialize(previewComponents);
        if (previewComponents is null)
            return;
        HeaderComponent = previewComponents.HeaderComponent;
        FooterComponent = previewComponents.FooterComponent;

        _viewModel.PreviewComponent = previewComponents;

        // A null PageBuilder means BuildRenderTree has not yet rendered past its early return;
        // requesting a render now that PreviewComponent is set lets it emit and capture
        // PageBuilder, Header and Footer, and the code below still tolerates PageBuilder staying
        // null.
        if (PageBuilder == null)
        {
            await InvokeAsync(StateHasChanged);
        }

        SetStyle(previewComponents);
        // The in-place path runs only when refreshAll is false, a PageBuilder exists and
        // UpdateProperties returns true; in every other case control falls through to the full
        // rebuild.
        if (!refreshAll && PageBuilder is not null
            && _viewModel.UpdateProperties(
                PageBuilder.PropertyComponents,
                ComponentsModel.Map(HeaderComponent),
                ComponentsModel.Map(FooterComponent)))
        {
            await HeaderAndFooter(refreshAll);

            // After properties are patched, the selected component's subscriptions are renewed,
            // data is reloaded and animations restarted, instead of recreating the component tree.
            PageBuilder.ResubscribeComponentsByComponent(_viewModel.SelectedComponent);
            PageBuilder.LoadData();
            await ReinitAnimations();
            return;
        }
        Console.WriteLine("PageBuilder?.Rebuild");
        await HeaderAndFooter(refreshAll);
        // Full rebuild from the view model's components; when PageBuilder is still null this line
        // does nothing.
        PageBuilder?.Rebuild(_viewModel.ToComponents());
    }
    /// <summary>
    /// Pushes the stored header and footer models into the captured Header and Footer instances,
    /// which exist only once the preview has rendered.
    /// </summary>
    private async Task HeaderAndFooter(bool refreshAll)
    {
        await _header.SetComponent(HeaderComponent);
        await _footer.SetComponent(FooterComponent);
    }

    /// <summary>
    /// Clears pwaStorage before restarting animations; any script failure is only written to the
    /// console, so Render still completes.
    /// </summary>
    private async Task ReinitAnimations()
    {
        try
        {
            await _jsRuntime.InvokeVoidAsync("pwaStorage.clearAll");
            _objRef ??= DotNetObjectReference.Create(this);
            await _jsRuntime.InvokeVoidAsync("animations.reInit", _objRef);
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }

    /// <summary>
    /// Two passes over page root, header and footer: first every component that is not of the
    /// adaptive-properties type, then only those of that type, so all adaptive entries end up after
    /// all ordinary ones in CssStyles.
    /// </summary>
    private void SetStyle(PreviewComponentModel previewComponents)
    {
        CssStyles = GetStyles(_viewModel.PreviewComponent?.CurrentPage?.RootComponent, c => !(c.Type ==
                                                                                              "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent"));
        CssStyles.AddRange(GetCssCode(_viewModel.PreviewComponent?.CurrentPage?.RootComponent,
            c => !(c.Type == "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent")));


        CssStyles.AddRange(GetStyles(_viewModel.PreviewComponent?.HeaderComponent, c => !(c.Type == "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent")));
        CssStyles.AddRange(GetCssCode(_viewModel.PreviewComponent?.HeaderComponent, c => !(c.Type == "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent")));


        CssStyles.AddRange(GetStyles(_viewModel.PreviewComponent?.FooterComponent,
            c => !(c.Type == "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent")));
        CssStyles.AddRange(GetCssCode(_viewModel.PreviewComponent?.FooterComponent,
            c => !(c.Type == "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent")));

        CssStyles.AddRange(GetStyles(_viewModel.PreviewComponent?.CurrentPage?.RootComponent, c => c.Type ==
                                                                                              "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent"));
        // Passing true rewrites the [this] placeholder with the adaptive component's ParentId, so
        // its rules target the parent element rather than the adaptive component itself.
        CssStyles.AddRange(GetCssCode(_viewModel.PreviewComponent?.CurrentPage?.RootComponent,
            c => c.Type == "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent",true));


        CssStyles.AddRange(GetStyles(_viewModel.PreviewComponent?.HeaderComponent, c => c.Type ==
                                                                                     "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent"));
        CssStyles.AddRange(GetCssCode(_viewModel.PreviewComponent?.HeaderComponent,
            c => c.Type == "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent",true));


        CssStyles.AddRange(GetStyles(_viewModel.PreviewComponent?.FooterComponent, c => c.Type ==
                                                                                     "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent"));
        CssStyles.AddRange(GetCssCode(_viewModel.PreviewComponent?.FooterComponent,
            c => c.Type == "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent",true));
        // Hands the selected theme's values together with the collected style strings to the
        // CssProperties instance captured in BuildRenderTree.
        CssProperties.Refresh(_viewModel?.PreviewComponent?.SelectedTheme?.Values, CssStyles);

    }
    /// <summary>
    /// FlattenTree is lazy, so a null root only fails while Where enumerates it; for example, a
    /// null HeaderComponent makes the predicate read Type on null, the NullReferenceException is
    /// caught, and an empty list is returned.
    /// </summary>
    public List<string> GetStyles(ComponentPreview component, Func<ComponentPreview, bool> predicate)
    {
        try
        {
            var tree = FlattenTree(component);
            return tree?.Where(predicate).Select(x => x.CssStyleSheet).ToList() ?? new List<string>();
        }
        catch (Exception e)
        {
            Console.WriteLine("GetStyles " + e.Message);
        }
        return new List<string>();

        
    }

    private string GetStyle(ComponentPreview component)
    {
        var max = component.Properties.FirstOrDefault(x => x.PropertyName == "MaxWidth")?.Value;
        var min = component.Properties.FirstOrDefault(x => x.PropertyName == "MinWidth")?.Value;
        return $"@media only screen and (max-width: {max}px) and (min-width: {min}px) {{ {component.CssStyleSheet.Replace(component.Id, component.ParentId)}}}";
    }


    /// <summary>
    /// Each non-empty CssCode has its [this] placeholder turned into a data-id selector; for
    /// CssCode "[this] { color: red; }" on Id "a1" the result is ".pwa-components [data-id='a1'] {
    /// color: red; }", or the ParentId in place of "a1" when withParent is true.
    /// </summary>
    public List<string> GetCssCode(ComponentPreview component, Func<ComponentPreview, bool> predicate, bool withParent = false)
    {
        try
        {
            var tree = FlattenTree(component);
            return tree?
                    .Where(predicate)
                    .Where(x => !string.IsNullOrEmpty(x.CssCode))
                    .Select(x => x.CssCode.Replace("[this]", $".pwa-components [data-id='{(withParent ? x.ParentId : x.Id)}']"))
                    .ToList()
                ?? new List<string>();
        }
        catch (Exception e)
        {
            Console.WriteLine("GetStyles " + e.Message);
        }
        return new List<string>();
    }

    /// <summary>
    /// Tabs and User are created only once, so later Render calls keep the first user name; the
    /// mobile flag is true when DisplaySize is 575 or less.
    /// </summary>
    private void Initialize(PreviewComponentModel? previewComponents = null)
    {
        Tabs = Tabs ?? GetTabs();
        if (User == null)
        {
            User = new InfoUser
            {
                Name = previewComponents?.User?.Name,
                IsAuthenticated = true, ScreenWidth = (int)deviceInfo.ScreenWidth,
                IsMobile = (int)deviceInfo.DisplaySize <= 575
            };
        }
        // Copies the incoming interactive flag into the cascaded configuration only when it
        // differs from the current value.
        if (previewComponents is not null && ComponentConfiguration.IsInteractive != previewComponents.ComponentsConfiguration.IsInteractive)
        {
            ComponentConfiguration.IsInteractive = previewComponents.ComponentsConfiguration.IsInteractive;
        }
        // Runs the resize handler once directly so the new User and any listeners start from the
        // current screen size.
        OnScreenResize(this, deviceInfo);
    }
    /// <summary>
    /// Work is marshalled onto the renderer's context through InvokeAsync without being awaited;
    /// the values are read from the injected deviceInfo, and nothing happens until Initialize has
    /// created User.
    /// </summary>
    private void OnScreenResize(object? sender, IDeviceInfo info)
    {
        InvokeAsync(() =>
        {
            if (User != null)
            {
                User.ScreenWidth = (int)deviceInfo.ScreenWidth;
                User.IsMobile = (int)deviceInfo.DisplaySize <= 575;
                _messagingCenter.Send<object, int>(this, "SizeWindowChanged", User.ScreenWidth);
            }

        });
    }
    /// <summary>
    /// Depth-first pre-order walk that yields each node before its descendants; a root R with
    /// children A (which has child A1) and B yields R, A, A1, B.
    /// </summary>
    private static IEnumerable<ComponentPreview> FlattenTree(ComponentPreview viewModel)
    {
        yield return viewModel;
        foreach (var child in viewModel.Children.SelectMany(FlattenTree))
            yield return child;
    }
    /// <summary>
    /// Builds five tabs: four navigate by Href, while the last has no Href and instead toggles the
    /// header's navigation menu, using a null check because the Header reference may not have been
    /// captured yet.
    /// </summary>
    public TabControl.ItemTab[] GetTabs()
    {
        return new[]
        {
            new TabControl.ItemTab() { Icon = "ph-house-bold ph-lg", Href = "/", Title = "Inicio" },
            new TabControl.ItemTab() { Icon = "ph-heart-bold ph-lg", Href = "/wishlist", Title = "Lista de deseo" },
            new TabControl.ItemTab() { Icon = "ph-user-bold ph-lg", Href = "/account", Title = "Mi cuenta" },
            new TabControl.ItemTab() { Icon = "ph-shopping-cart-simple-bold ph-lg", Href = "/Cart", Title = "Carrito" },
            new TabControl.ItemTab() { Icon = "ph-list-bold ph-lg", CallbackAction = () =>
            {
                _header?.ToggleNavMenu();
            }, Title = "Menú" }
        };
    }
}
