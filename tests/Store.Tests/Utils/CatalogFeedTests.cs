/*
 * Resolves the catalog feed from the shared container and casts it to CatalogFeed to reach its
 * timer. One test checks that a build run while offline is retried, and posted to the server, once
 * the network returns. The other checks that the isCatalog flag of a category-tree request ends up
 * in the request path.
 */
using Store.Tests.Fakes;
using TelvoFen.Shared.Feed;
using TelvoFen.Utils.Data.Feed;

namespace Store.Tests.Utils;

/// <summary>CatalogFeed's build of the whole catalog and its category-tree requests, against a fake backend.</summary>
[Collection("Sync")]
public class CatalogFeedTests : IDisposable
{
    private readonly TestStore _store = new();
    private readonly CatalogFeed _catalog;

    public CatalogFeedTests() => _catalog = (CatalogFeed)_store.Get<ICatalogFeed>();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_build_that_failed_offline_is_run_again_when_the_network_is_back()
    {
        var builds = 0;
        // Each property-changed event counts as a finished build attempt; the first one happens
        // while offline.
        _catalog.OnPropertyChanged += (_, _) => builds++;
        await _store.SetOnline(false);
        // The network is reported offline before the interval is shortened, so the first build
        // runs offline within the test's wait.
        _catalog.CatalogTimer.Interval = 50; // the build waits 10 s after the start

        await Eventually.True(() => builds > 0);
        await _store.SetOnline(true);

        // After the network status flips back to online, the build is run again and posts
        // AllProducts.
        await Eventually.True(() => _store.Server.To("POST api/Catalog/AllProducts").Count > 0);
        Assert.NotEmpty(_store.Server.To("POST api/Catalog/AllProducts"));
    }

    [Fact]
    public async Task A_category_tree_asked_for_outside_the_catalog_says_so_to_the_server()
    {
        await _catalog.GetCategoryTreesAsync("Catalog", "CAFE", false, isCatalog: false);

        // The path carries business id, language, the passed name and False for isCatalog; the
        // "CAFE" argument does not appear in it.
        Assert.Single(_store.Server.To("GET api/Catalog/Categories/Tree/biz1/es/Catalog/False"));
    }
}
