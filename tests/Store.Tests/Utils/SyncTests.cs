/*
 * Runs ISync.Get with each SourceType over one menu request. Each test checks where the answer
 * came from through DataSourceType, which requests the fake server saw, and what ended in storage
 * under MenuMain. Saves and background refreshes finish after Get returns, so the tests wait with
 * Eventually.True, or a fixed 300 ms delay when proving that something did not happen. Offline, no
 * request is made, and the api path yields a null Result.
 */
using Store.Tests.Fakes;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;

namespace Store.Tests.Utils;

[Collection("Sync")] // Sync keeps its running requests in a static, non-thread-safe dictionary
public class SyncTests : IDisposable
{
    private readonly TestStore _store = new();
    private readonly ISync _sync;
    /// <summary>
    /// Holds each DataResult callback the Sync raises; the api-only test expects exactly one, and
    /// the very object Get returned.
    /// </summary>
    private readonly List<DataResult<HttpResult>> _reported = new();

    public SyncTests()
    {
        _sync = _store.Get<ISync>();
        // GET and POST answer differently so that the result shows which verb was used.
        _store.Server.On("GET api/Menu/ByName", _ => FakeHttpHandler.Json(new HttpResult { Data = "server" }))
                     .On("POST api/Menu/ByName", _ => FakeHttpHandler.Json(new HttpResult { Data = "posted" }));
    }

    public void Dispose() => _store.Dispose();

    /// <summary>
    /// Every model shares the Uri and the storage key; only the source, the verb and optional hooks
    /// differ between tests.
    /// </summary>
    private DataModel<HttpResult> Model(SourceType source, RequestTypes request = RequestTypes.Get) => new()
    {
        Uri = "api/Menu/ByName/Main/biz1/es",
        LocalStorageName = "MenuMain",
        SourceType = source,
        RequestType = request,
        PostContentParameters = new { Name = "Main" },
        DataResult = r => _reported.Add(r)
    };

    /// <summary>
    /// Returns null when nothing is stored or the stored value is not an HttpResult.
    /// </summary>
    private string Stored() => (_store.Storage.Items.GetValueOrDefault("MenuMain") as HttpResult)?.Data;

    [Theory]
    [InlineData(RequestTypes.Get, "GET", "server")]
    [InlineData(RequestTypes.Post, "POST", "posted")]
    public async Task Api_only_asks_the_server_with_the_declared_verb_and_stores_nothing(RequestTypes request, string verb, string answer)
    {
        // The stored "local" value proves that api-only neither reads nor overwrites storage.
        _store.Storage.Items["MenuMain"] = new HttpResult { Data = "local" };

        var result = await _sync.Get(Model(SourceType.ApiRequest, request));
        // The fixed wait gives a background save time to happen before the test checks that none
        // did.
        await Task.Delay(300);

        Assert.Equal((DataSourceTypes.Api, answer), (result.DataSourceType, result.Result.Data));
        Assert.Equal(verb, Assert.Single(_store.Server.Requests).Method);
        Assert.Same(result, Assert.Single(_reported));
        Assert.Equal("local", Stored());
    }

    [Fact]
    public async Task Api_then_local_returns_the_server_answer_and_keeps_it_locally()
    {
        // The save happens after Get returns, hence the wait before reading storage.
        var result = await _sync.Get(Model(SourceType.ApiRequestAndSaveLocal));

        Assert.Equal((DataSourceTypes.Api, "server"), (result.DataSourceType, result.Result.Data));
        await Eventually.True(() => Stored() == "server");
        Assert.Equal("server", Stored());
    }

    [Fact]
    public async Task Local_only_reads_local_storage_and_never_the_server()
    {
        _store.Storage.Items["MenuMain"] = new HttpResult { Data = "local" };

        var result = await _sync.Get(Model(SourceType.OnlyLocal));

        Assert.Equal((DataSourceTypes.Local, "local"), (result.DataSourceType, result.Result.Data));
        Assert.Empty(_store.Server.Requests);
    }

    [Fact]
    public async Task Local_first_answers_from_storage_then_refreshes_it_from_the_server_in_the_background()
    {
        _store.Storage.Items["MenuMain"] = new HttpResult { Data = "local" };
        var refreshed = new List<string>();
        var model = Model(SourceType.FirstLocalStorageAfterApi);
        // AsyncSuccess receives the result of the background refresh.
        model.AsyncSuccess = r => refreshed.Add(r.Data);

        var result = await _sync.Get(model);

        Assert.Equal((DataSourceTypes.Local, "local"), (result.DataSourceType, result.Result.Data));
        // Storage gets the server value and the hook fires exactly once.
        await Eventually.True(() => Stored() == "server" && refreshed.Count == 1);
        Assert.Equal("server", Stored());
        Assert.Equal(new[] { "server" }, refreshed);
    }

    [Theory]
    [InlineData(SourceType.FirstLocalStorageAfterApi)]
    [InlineData(SourceType.OnlyLocalStorageIfExist)]
    public async Task Local_first_with_nothing_stored_asks_the_server_and_keeps_the_answer(SourceType source)
    {
        // With nothing stored, both local-first sources fall back to the server and save its
        // answer.
        var result = await _sync.Get(Model(source));

        Assert.Equal((DataSourceTypes.Api, "server"), (result.DataSourceType, result.Result.Data));
        await Eventually.True(() => Stored() == "server");
        Assert.Equal("server", Stored());
    }

    [Fact]
    public async Task Local_if_it_exists_answers_from_storage_without_a_background_refresh()
    {
        _store.Storage.Items["MenuMain"] = new HttpResult { Data = "local" };

        var result = await _sync.Get(Model(SourceType.OnlyLocalStorageIfExist));
        // The wait gives a background refresh time to appear; none may.
        await Task.Delay(300);

        Assert.Equal((DataSourceTypes.Local, "local"), (result.DataSourceType, result.Result.Data));
        Assert.Empty(_store.Server.Requests);
    }

    [Fact]
    public async Task Local_first_goes_to_the_server_when_the_stored_value_is_judged_stale()
    {
        _store.Storage.Items["MenuMain"] = new HttpResult { Data = "local" };
        var model = Model(SourceType.OnlyLocalStorageIfExist);
        // ValidateForGetApi returning true makes Get go to the server despite the stored value.
        model.ValidateForGetApi = stored => Task.FromResult(stored.Data == "local");

        var result = await _sync.Get(model);

        Assert.Equal((DataSourceTypes.Api, "server"), (result.DataSourceType, result.Result.Data));
    }

    [Fact]
    public async Task Offline_a_stored_value_judged_stale_is_answered_and_kept()
    {
        _store.Storage.Items["MenuMain"] = new HttpResult { Data = "local" };
        var model = Model(SourceType.OnlyLocalStorageIfExist);
        model.ValidateForGetApi = stored => Task.FromResult(stored.Data == "local");
        // Offline, the stale stored value is still returned, and storage keeps it.
        await _store.SetOnline(false);

        var result = await _sync.Get(model);
        await Task.Delay(300);

        Assert.Equal((DataSourceTypes.Local, "local"), (result.DataSourceType, result.Result.Data));
        Assert.Equal("local", Stored());
    }

    [Fact]
    public async Task A_background_refresh_that_the_save_condition_refuses_leaves_the_stored_value()
    {
        _store.Storage.Items["MenuMain"] = new HttpResult { Data = "local" };
        var model = Model(SourceType.FirstLocalStorageAfterApi);
        // The offline refresh yields null, which this predicate refuses to save.
        model.SaveConditionalPredicate = fresh => fresh != null;
        await _store.SetOnline(false); // the refresh yields nothing

        await _sync.Get(model);
        await Task.Delay(300);

        Assert.Equal("local", Stored());
    }

    [Theory]
    [InlineData(SourceType.ApiRequest)]
    [InlineData(SourceType.ApiRequestAndSaveLocal)]
    [InlineData(SourceType.FirstLocalStorageAfterApi)]
    public async Task Offline_the_server_is_not_asked_and_the_api_yields_no_value(SourceType source)
    {
        await _store.SetOnline(false);

        var result = await _sync.Get(Model(source));

        // Offline, the api path reports Api as the source with a null Result.
        Assert.Equal((DataSourceTypes.Api, null), (result.DataSourceType, result.Result));
        Assert.Empty(_store.Server.Requests);
    }
}
