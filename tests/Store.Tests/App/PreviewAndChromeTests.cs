/*
 * Drives the rendered app through the page editor's preview, the storage-clearing route, the
 * culture selector, the update checker, and the footer and header controls. It checks the markup,
 * the recorded JS interop calls, bUnit's navigation history, local storage and cookies.
 * EditorModel and Preview build what the preview test sends to the page. EditorModel makes a page
 * whose root is one content component, and it converts the pages feed's header and footer trees
 * with Preview. The culture test changes CultureInfo.CurrentCulture and restores it in a finally
 * block. Several tests detect a reload by finding an entry with ForceLoad set in the navigation
 * history.
 */
using System.Globalization;
using System.Net.Http.Json;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using SharedUI.Pages.Preview;
using SharedUI.Shared.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Components;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;

namespace Store.Tests.App;

/// <summary>The page editor's preview, clearing the storage, and the app's own chrome: culture, update offer, footer and header.</summary>
public class PreviewAndChromeTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    public PreviewAndChromeTests(StoreAppFixture api) : base(api) { }

    /// <summary>
    /// Converts a ComponentsModel tree recursively. Each property becomes a DTO with the same name,
    /// value and type. A null Children list becomes an empty one. Every node gets IsVisible set to
    /// true.
    /// </summary>
    private static ComponentPreview Preview(ComponentsModel c) => new()
    {
        Id = c.Id, ParentId = c.ParentId, Type = c.Type, CssClass = c.CssClass, CssCode = c.CssCode, Animation = c.Animation, IsVisible = true,
        Properties = c.Properties.Select(p => new ComponentPropertyValueDto { PropertyName = p.PropertyName, Value = p.Value, ValueType = p.ValueType }).ToList(),
        Children = (c.Children ?? []).Select(Preview).ToList(),
    };

    /// <summary>
    /// Builds one editor message. The page has a single content component whose Html holds the text
    /// in a paragraph. The theme sets one --primary-color. The header and footer come from the
    /// pages feed. When selected is true, the root is also the SelectedComponent.
    /// </summary>
    private async Task<PreviewComponentModel> EditorModel(string text, string color, bool selected)
    {
        // The Html value includes its own surrounding double quotes, so the text "Primera versión"
        // gives the value \"<p>Primera versión</p>\", quotes and all.
        var root = new ComponentPreview
        {
            Id = "pv-text", ParentId = "pv-root", Type = "TelvoFen.Components.PartialViews.Content.ContentComponent", IsVisible = true, Children = [],
            Properties = [new ComponentPropertyValueDto { PropertyName = "Html", Value = "\"<p>" + text + "</p>\"", ValueType = "System.String" }],
        };
        // Both header and footer are fetched from the app's own pages feed, so the header-main and
        // footer-main checks below look at real parts rebuilt by the preview.
        var pages = Get<IPagesFeed>();
        return new PreviewComponentModel
        {
            CurrentPage = new Page { Id = "page-preview", Name = "Preview", RootComponent = root },
            ComponentsConfiguration = new ComponentsConfiguration { IsOnline = true },
            User = new User { Name = "Editora", IsAuthenticated = true },
            SelectedTheme = new SelectedTheme { Values = [new ThemeValue("--primary-color", color)] },
            SelectedComponent = selected ? root : null,
            HeaderComponent = Preview(await pages.GetHeader()),
            FooterComponent = Preview(await pages.GetFooter()),
            Template = new Template { Id = "tpl-preview" },
        };
    }

    [Fact]
    public async Task The_preview_rebuilds_header_page_footer_and_theme_from_what_the_editor_sends()
    {
        // The preview route must be rendered first so that a PreviewPage instance exists to
        // receive the editor's models.
        var app = await RenderAppAsync("/Preview/Home");
        var preview = app.FindComponent<PreviewPage>();

        var first = await EditorModel("Primera versión", "#aa2200", selected: false);
        // Render changes component state, so it runs through InvokeAsync on the renderer's
        // dispatcher. The first call passes true and the second passes false.
        await app.InvokeAsync(() => preview.Instance.Render(first, true));
        app.WaitForAssertion(() =>
        {
            Assert.Contains("Primera versión", app.Markup);
            // The header and the footer must each appear exactly once in the whole app markup.
            Assert.Single(app.FindAll("[data-id=header-main]"));
            Assert.Single(app.FindAll("[data-id=footer-main]"));
            // The theme value is written into the #pwa-styles element as a CSS declaration with a
            // trailing semicolon.
            Assert.Contains("--primary-color: #aa2200;", app.Find("#pwa-styles").TextContent);
        }, TimeSpan.FromSeconds(20));

        // This message changes both the text and the color and also selects the root. The checks
        // below therefore show that the earlier page and theme were replaced, not kept alongside.
        var second = await EditorModel("Segunda versión", "#0044cc", selected: true);
        await app.InvokeAsync(() => preview.Instance.Render(second, false));
        app.WaitForAssertion(() =>
        {
            Assert.Contains("Segunda versión", app.Markup);
            Assert.DoesNotContain("Primera versión", app.Markup);
            Assert.Contains("--primary-color: #0044cc;", app.Find("#pwa-styles").TextContent);
        }, TimeSpan.FromSeconds(20));
    }

    [Fact]
    public async Task Clearing_the_storage_wipes_it_signs_out_and_reloads_at_the_return_address()
    {
        // The StoreSession cookie is asserted present after sign-in, so its absence at the end
        // shows that the clearing removed it.
        await SignInAsync();
        Assert.NotNull(Cookies.GetCookies(Api.BaseAddress)["StoreSession"]);

        // The returnUrl query value names where the app goes once the storage is cleared.
        var app = await RenderAppAsync("/storage/clear?returnUrl=/Contact");

        var navigation = (BunitNavigationManager)Get<NavigationManager>();
        // The return is a full reload: the history entry ends in /Contact and has ForceLoad set.
        app.WaitForAssertion(() => Assert.Contains(navigation.History, h => h.Uri.EndsWith("/Contact") && h.Options.ForceLoad), TimeSpan.FromSeconds(20));
        // The browser-side wipe is a JS call, verified from bUnit's record of JSInterop
        // invocations.
        JSInterop.VerifyInvoke("pwaStorage.clearAll");
        Assert.Null(Cookies.GetCookies(Api.BaseAddress)["StoreSession"]);
    }

    [Fact]
    public async Task The_culture_selector_switches_to_english_and_the_texts_follow()
    {
        // The culture is saved and set to es-MX so the first lookup comes back in Spanish. The
        // finally block restores it even when an assertion fails.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("es-MX");
        try
        {
            var app = await RenderAppAsync("/Contact");
            Assert.Equal("Contáctanos", Get<ILocalizationService>().GetString("ContactUs"));

            await app.InvokeAsync(() => app.Find(".culture-selector select").Change("en-US"));

            // The chosen culture is stored in local storage under BlazorCulture and applied
            // through a forced reload, not at once.
            Assert.Equal("en-US", Browser.LocalStorage["BlazorCulture"]);
            var navigation = (BunitNavigationManager)Get<NavigationManager>();
            Assert.Contains(navigation.History, h => h.Options.ForceLoad);
            // The reload: the start runs again and reads the chosen culture.
            await app.InvokeAsync(() => Get<IStartup>().LoadedCompleted());
            Assert.Equal("Contact us", Get<ILocalizationService>().GetString("ContactUs"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public async Task The_update_checker_offers_a_newer_version_and_installs_it()
    {
        var app = await RenderAppAsync("/Contact");
        // A plain client to the API's base address, used to raise the server's version directly.
        var client = new HttpClient { BaseAddress = Api.BaseAddress };
        // The first check keeps the server's version as the one installed.
        var storage = Get<ILocalStorageService>();
        // The VersionApp key is read synchronously so the read can sit inside WaitForAssertion. It
        // stays null until the checker has stored a version.
        int? Installed() => storage.GetItemAsync<int?>("VersionApp").GetAwaiter().GetResult();
        app.WaitForAssertion(() => Assert.NotNull(Installed()), TimeSpan.FromSeconds(10));
        var current = Installed();
        // No offer yet, because the installed version is the server's own.
        Assert.DoesNotContain("Hay una nueva versión disponible", app.Markup);

        // The version endpoint raises the version and returns the new number as text in Value. For
        // example, an installed 7 makes the server answer 8.
        var bumped = await (await client.PostAsync("stub/manifest/version", null)).Content.ReadFromJsonAsync<HttpResult>();
        Assert.Equal(current + 1, int.Parse(bumped.Value));
        // OnUpdateAvailable is called directly on the checker instead of waiting for it to be
        // triggered.
        await app.InvokeAsync(() => app.FindComponent<UpdateChecker>().Instance.OnUpdateAvailable());
        app.WaitForAssertion(() => Assert.Contains("Hay una nueva versión disponible", app.Markup));

        await app.InvokeAsync(() => app.FindAll("button").Single(b => b.TextContent == "Actualizar").Click());

        var navigation = (BunitNavigationManager)Get<NavigationManager>();
        app.WaitForAssertion(() => Assert.Contains(navigation.History, h => h.Options.ForceLoad), TimeSpan.FromSeconds(15));
        // After installing, the stored version is the raised one. The storage got
        // pwaStorage.basicClear, not the clearAll used by the storage page.
        Assert.Equal(current + 1, Installed());
        JSInterop.VerifyInvoke("pwaStorage.basicClear");
    }

    [Fact]
    public async Task The_footer_bar_sticky_items_install_offer_and_the_phone_header_buttons_work()
    {
        var app = await RenderAppAsync("/Contact");
        // The footer bar's four tab links, in this exact order.
        Assert.Equal(new[] { "/", "/wishlist", "/account", "/Cart" }, app.FindAll(".btn-group a.mc-tab-item").Select(a => a.GetAttribute("href")));
        Assert.Contains(app.FindAll("ul.sticky-icons a"), a => a.GetAttribute("href") == "/Cart");

        // InstallAvailable makes the prompt appear. Its button calls installPrompt.prompt, and the
        // prompt is then gone.
        await app.InvokeAsync(() => app.FindComponent<InstallPrompt>().Instance.InstallAvailable());
        await app.InvokeAsync(() => app.Find(".install-prompt button").Click());
        JSInterop.VerifyInvoke("installPrompt.prompt");
        Assert.Empty(app.FindAll(".install-prompt"));

        // A phone's window: the header takes its app design, with a back button once there is history and a share button.
        JSInterop.Setup<bool?>("hasHistory").SetResult(true);
        // WindowResize exists on the concrete DeviceInfo, hence the cast. A 390 × 844 window
        // brings up the header's .min-nav-bar.
        await app.InvokeAsync(() => ((TelvoFen.Utils.Device.Util.DeviceInfo)Get<IDeviceInfo>()).WindowResize(390, 844));
        app.WaitForElement(".min-nav-bar", TimeSpan.FromSeconds(10));
        // With hasHistory now answering true, a navigation follows so the header renders again and
        // shows the back arrow.
        Get<NavigationManager>().NavigateTo("/Contact?desde=telefono");
        app.WaitForElement(".min-nav-bar .ph-arrow-left-bold", TimeSpan.FromSeconds(10));
        await app.InvokeAsync(() => app.Find(".min-nav-bar .ph-arrow-left-bold").Click());
        JSInterop.VerifyInvoke("JsgGoBack");
        await app.InvokeAsync(() => app.Find(".min-nav-bar .ph-share-network-bold").Click());
        // The share button passes the current URI as the first argument of shareLink.
        Assert.Equal(Get<NavigationManager>().Uri, JSInterop.VerifyInvoke("shareLink").Arguments[0]);

        // The bar's Menú opens the header's side menu with the catalog's categories.
        await app.InvokeAsync(() => app.FindAll("button.mc-tab-item").Single(b => b.TextContent.Contains("Menú")).Click());
        // The side menu counts as open when its inline style sets --left-position to 0px. Its
        // categories must appear in exactly this order.
        app.WaitForAssertion(() =>
        {
            Assert.Contains("--left-position:0px", app.Find("aside.lateral-menu").GetAttribute("style"));
            Assert.Equal(["Café", "Desayuno", "Despensa", "Accesorios"], app.FindAll("aside.lateral-menu .menu-category-description").Select(c => c.TextContent));
        }, TimeSpan.FromSeconds(20));
    }
}
