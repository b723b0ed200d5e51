/*
 * Drives the rendered store app through the address book and the checkout's address step as the
 * demo customer, checking both the rendered markup and the stored address book read back through
 * IAddressBookFeed. Each test signs in, renders a route, acts through DOM events and then waits,
 * because the pages update asynchronously. The helpers poll for the same reason. ListShows also
 * renders the AddressBook component again itself, since that page sets its list off the renderer's
 * thread. The last test stores an address through the feed before rendering, so the checkout page
 * lists it.
 */
using AngleSharp.Dom;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;

namespace Store.Tests.App;

/// <summary>The address book (/addressbook, /Addressbook/upsert) and the checkout's address choice (/checkout/address), signed in as the demo customer.</summary>
public class AddressBookTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    /// <summary>
    /// This is the one upper bound for every WaitForElement and WaitForAssertion here and for
    /// ListShows' polling loop.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    public AddressBookTests(StoreAppFixture api) : base(api) { }

    [Fact]
    public async Task An_address_is_added_from_a_place_on_the_map_then_edited_and_deleted_in_the_address_book()
    {
        await SignInAsync();
        var app = await RenderAppAsync("/Addressbook/upsert");

        // The map: a place found by the search box puts the pin there.
        var search = app.WaitForElement("input.search-location", Wait);
        search.Input("parque 93");
        search.KeyPress(new KeyboardEventArgs { Key = "Enter" });
        // The first prediction entry that is not the clear entry is the place, and clicking it
        // fills the search box with its full name.
        app.WaitForElement(".google-prediction-wrap li:not(.clear-predictions)", Wait).Click();
        app.WaitForAssertion(() => Assert.Equal("Parque de la 93, Bogotá, Colombia", search.GetAttribute("value")), Wait);
        // The place's detail arrives: the pin moves there (the map's JS is told), and the form takes the place.
        await Fakes.Eventually.True(() => PinMovedTo(4.6766m), 10000);
        // The condition is asserted again so that the test fails at this point if the marker call
        // never arrived within the wait.
        Assert.True(PinMovedTo(4.6766m));
        await Task.Delay(200);
        Button(app, "Continuar").Click();

        // The form: name, the route's country, department and city.
        var form = app.WaitForElement("form", Wait);
        // Index 1 holds the address text taken from the chosen place, and index 0 is the name
        // typed next.
        Assert.Equal("Parque de la 93, Bogotá, Colombia", form.QuerySelectorAll("input.mc-input")[1].GetAttribute("value"));
        form.QuerySelectorAll("input.mc-input")[0].Change("Oficina");
        // The selects are, in order, country, department, city and type. Each lower select's
        // options appear only after the one above changes, so the test waits for the wanted option
        // before choosing it.
        Select(app, 0).Change("Colombia");
        app.WaitForAssertion(() => Assert.Contains(Select(app, 1).QuerySelectorAll("option"), o => o.TextContent == "Cundinamarca"), Wait);
        Select(app, 1).Change("Cundinamarca");
        app.WaitForAssertion(() => Assert.Contains(Select(app, 2).QuerySelectorAll("option"), o => o.TextContent == "Bogotá"), Wait);
        Select(app, 2).Change("Bogotá");
        Select(app, 3).Change("Trabajo");
        On(app, () => app.Find("form").Submit());

        // The saved entry is read from the feed and polled until it is present. If Eventually runs
        // out of tries it returns null, and the next line then fails.
        var added = await Eventually(async () => (await Get<IAddressBookFeed>().GetAddressBook()).SingleOrDefault(a => a.AddressName == "Oficina"));
        // The tuple compares the city, the type and both coordinates in one assertion, and the
        // coordinates are those of the chosen place.
        Assert.Equal(("Bogotá", "Trabajo", 4.6766m, -74.0483m), (added.TownCity, added.AddresstypeType, added.Latitude, added.Longitude));
        app.WaitForAssertion(() => Assert.EndsWith("/Addressbook", Get<NavigationManager>().Uri), Wait);
        ListShows(app, names => names.Contains("Oficina"));

        // Edit: the option menu's second entry opens the form with the saved address.
        Options(app, "Oficina").QuerySelectorAll("li")[1].Click();
        app.WaitForAssertion(() => Assert.EndsWith("/Addressbook/upsert/" + added.AddressId, Get<NavigationManager>().Uri), Wait);
        Button(app, "Continuar").Click();
        // The first form input is the name, filled from the saved address.
        app.WaitForAssertion(() => Assert.Equal("Oficina", app.Find("form input.mc-input").GetAttribute("value")), Wait);
        On(app, () => app.Find("form input.mc-input").Change("Oficina norte"));
        On(app, () => app.Find("form").Submit());
        // Intersect keeps the list's order, so this requires Casa and then Oficina norte, with no
        // plain Oficina. For example, [Casa, Oficina norte] passes, while [Casa, Oficina] yields
        // [Casa] and fails.
        ListShows(app, names => names.Intersect(["Casa", "Oficina", "Oficina norte"]).SequenceEqual(["Casa", "Oficina norte"]));

        // Delete, once confirmed.
        Options(app, "Oficina norte").QuerySelectorAll("li")[0].Click();
        app.WaitForElement(".address-delete-content button", Wait).Click();
        // The `is var book` pattern always matches. The lambda yields the book only once no entry
        // has the deleted id, and otherwise yields null, so Eventually keeps polling.
        Assert.NotNull(await Eventually(async () => (await Get<IAddressBookFeed>().GetAddressBook()) is var book && book.All(a => a.AddressId != added.AddressId) ? book : null));
        // The page reloads its list after the loading dialog closes, off the renderer's thread here: open it again.
        Get<NavigationManager>().NavigateTo("/myaccount");
        Get<NavigationManager>().NavigateTo("/addressbook");
        ListShows(app, names => !names.Contains("Oficina norte") && names.Contains("Casa"));
    }

    [Fact]
    public async Task The_checkout_takes_the_address_picked_when_its_city_has_a_delivery_route()
    {
        await SignInAsync();
        var app = await RenderAppAsync("/checkout/address");
        app.WaitForAssertion(() => Assert.Contains("Casa", Names(app)), Wait);

        On(app, () => app.FindAll(".address-description").Single(e => e.QuerySelector(".address-name").TextContent == "Casa").Click());
        app.WaitForElement(".address-item-selected", Wait);
        // The outline button confirms the selected address for the checkout.
        On(app, () => app.Find("button.mc-btn-outline").Click());

        app.WaitForAssertion(() => Assert.EndsWith("/checkout", Get<NavigationManager>().Uri), Wait);
        Assert.Equal(("Casa", "Bogotá"), (Get<ICheckoutData>().Address.AddressName, Get<ICheckoutData>().Address.TownCity));
    }

    [Fact]
    public async Task An_address_in_a_city_without_a_delivery_route_is_not_taken_for_the_checkout()
    {
        await SignInAsync();
        var feed = Get<IAddressBookFeed>();
        // This stores a Cartagena address straight through the feed, alongside the seeded Casa in
        // Bogotá.
        var saved = await feed.Upsert(new TelvoFen.Shared.DTO.UserAddressDTO
        {
            AddressName = "Playa", Address = "Calle del Arsenal 10", Country = "Colombia", Department = "Bolívar", City = "Cartagena",
            AddressType = "Otro", Latitude = 10.42m, Longitude = -75.55m,
        });
        Assert.True(saved.Success);
        var playa = (await feed.GetAddressBook()).Single(a => a.AddressName == "Playa");
        // The feed refuses Playa's route and accepts Casa's, which is the contrast the checkout
        // page is then tested against.
        Assert.False(await feed.ValidateRoute(playa));
        Assert.True(await feed.ValidateRoute((await feed.GetAddressBook()).Single(a => a.AddressName == "Casa")));

        var app = await RenderAppAsync("/checkout/address");
        app.WaitForAssertion(() => Assert.Contains("Playa", Names(app)), Wait);
        On(app, () => app.FindAll(".address-description").Single(e => e.QuerySelector(".address-name").TextContent == "Playa").Click());
        app.WaitForElement(".address-item-selected", Wait);
        On(app, () => app.Find("button.mc-btn-outline").Click());

        // After the refused choice, the checkout data keeps no address and the app stays on the
        // address step.
        app.WaitForAssertion(() => Assert.Null(Get<ICheckoutData>().Address), Wait);
        Assert.EndsWith("/checkout/address", Get<NavigationManager>().Uri);
    }

    /// <summary>
    /// Argument 1 of each recorded call is compared as the latitude. Any call so far counts, not
    /// only the latest one.
    /// </summary>
    private bool PinMovedTo(decimal latitude) =>
        JSInterop.Invocations["mapAddress.setInteractiveMarkerLatLng"].Any(i => i.Arguments[1] is decimal l && l == latitude);

    private static IElement Button(IRenderedComponent<WebApp.App> app, string text)
    {
        IElement button = null;
        // Single throws until exactly one button has that trimmed text, so the assertion retries.
        // The closure captures the match.
        app.WaitForAssertion(() => button = app.FindAll("button").Single(b => b.TextContent.Trim() == text), Wait);
        return button;
    }

    /// <summary>
    /// The form's selects are queried again on each call, so the index refers to the current
    /// markup.
    /// </summary>
    private static IElement Select(IRenderedComponent<WebApp.App> app, int index) => app.FindAll("form select")[index];

    /// <summary>
    /// Waits until the address book's list meets the condition. The page sets its list from a background thread and
    /// calls StateHasChanged there, which the browser's one thread allows; here the page is rendered again on the
    /// renderer's thread to show it.
    /// </summary>
    private static void ListShows(IRenderedComponent<WebApp.App> app, Func<string[], bool> condition)
    {
        var until = DateTime.UtcNow + Wait;
        while (!condition(Names(app)) && DateTime.UtcNow < until)
        {
            Thread.Sleep(100);
            // If the page is not rendered, nothing is rendered again and the loop only sleeps
            // until the deadline.
            app.FindComponents<SharedUI.Pages.Address.AddressBook>().FirstOrDefault()?.Render(_ => { });
        }
        // The failure message lists the names actually shown.
        Assert.True(condition(Names(app)), "the address book shows " + string.Join(", ", Names(app)));
    }

    private static string[] Names(IRenderedComponent<WebApp.App> app) =>
        app.FindAll(".mc-list-item-wrap .address-name").Select(e => e.TextContent).ToArray();

    /// <summary>Opens the option menu (delete, update) of the address with that name.</summary>
    private static IElement Options(IRenderedComponent<WebApp.App> app, string name)
    {
        // Single throws if no row, or more than one row, has that name.
        On(app, () => app.FindAll(".mc-list-item-wrap").Single(e => e.QuerySelector(".address-name").TextContent == name).QuerySelector(".address-item-settings").Click());
        return app.WaitForElement(".popup-options", Wait);
    }

    private static async Task<T> Eventually<T>(Func<Task<T>> read) where T : class
    {
        // The loop makes 100 reads with 100 ms between them, about ten seconds plus read time. It
        // returns the first non-null value, or null once the tries are spent.
        for (var i = 0; i < 100; i++)
        {
            if (await read() is T value)
                return value;
            await Task.Delay(100);
        }
        return null;
    }
}
