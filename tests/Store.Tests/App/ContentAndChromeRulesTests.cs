using System.Net.Http.Json;
using SharedUI.Shared.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;

namespace Store.Tests.App;

/// <summary>The rules under the content and chrome jobs: the update checker's version comparison, the culture choice, the page lookup by name.</summary>
public class ContentAndChromeRulesTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    public ContentAndChromeRulesTests(StoreAppFixture api) : base(api) { }

    [Theory]
    [InlineData(null, false)]   // first run: the server's version becomes the installed one, nothing offered
    [InlineData(0, false)]      // the same version
    [InlineData(-1, true)]      // the server's is newer
    [InlineData(1, false)]      // the installed one is newer
    public async Task The_update_is_offered_only_when_the_servers_version_is_above_the_installed_one(int? installedOffset, bool offered)
    {
        await StartAsync();
        var server = int.Parse((await new HttpClient { BaseAddress = Api.BaseAddress }.GetFromJsonAsync<HttpResult>("api/Manifest/Version")).Value);
        var storage = Get<ILocalStorageService>();
        if (installedOffset.HasValue)
            await storage.SetItem<int?>("VersionApp", server + installedOffset.Value);

        var page = Render<AppCascades>(p => p
            .Add(c => c.User, (TelvoFen.Components.Models.User.IUser)Get<IInfoUser>())
            .Add<UpdateChecker>(c => c.ChildContent, _ => { }));

        // The check has run once the installed version is known (a first run stores the server's).
        page.WaitForAssertion(() => Assert.NotNull(storage.GetItemAsync<int?>("VersionApp").GetAwaiter().GetResult()));
        if (offered)
            page.WaitForAssertion(() => Assert.Contains("Hay una nueva versión disponible", page.Markup), TimeSpan.FromSeconds(10));
        else
        {
            await Task.Delay(1500);
            Assert.DoesNotContain("Hay una nueva versión disponible", page.Markup);
        }
        Assert.Equal(installedOffset.HasValue ? server + installedOffset : server, await storage.GetItemAsync<int?>("VersionApp"));
    }

    [Theory]
    [InlineData("en-US", "en", "Contact us")]
    [InlineData("en", "en", "Contact us")]
    [InlineData("es-MX", "es", "Contáctanos")]
    [InlineData("fr-FR", "es", "Contáctanos")]
    [InlineData(null, "es", "Contáctanos")]
    public async Task The_stored_culture_chooses_the_language_of_the_texts(string culture, string language, string contactUs)
    {
        if (culture != null)
            Browser.LocalStorage["BlazorCulture"] = culture;

        await StartAsync();

        Assert.Equal(language, Get<IBusinessSettings>().Language);
        Assert.Equal(contactUs, Get<ILocalizationService>().GetString("ContactUs"));
    }

    [Fact]
    public async Task A_page_is_found_by_its_exact_name_only()
    {
        await StartAsync();
        var pages = Get<IPagesFeed>();

        Assert.Equal("/Page/Nosotros", (await pages.GetPageByName("Nosotros"))?.Url);
        Assert.True((await pages.GetPageByName("Home"))?.IsHome);
        Assert.Null(await pages.GetPageByName("nosotros"));
        Assert.Null(await pages.GetPageByName("NoExiste"));
    }
}
