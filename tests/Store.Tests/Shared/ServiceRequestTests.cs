/*
 * Builds a ServiceRequest over an HttpClient whose handler is FakeHttpHandler. FakeLocalStorage
 * holds the token, the business settings are fixed, and InfoUser is signed in. The tests check the
 * headers each call carries, when a bearer token is validated, fetched and stored, how caching
 * treats gets and posts, and how bodies are serialized. xUnit builds a new instance per test, so
 * fakes and recorded requests never carry over.
 */
using System.Net;
using Store.Tests.Fakes;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.Cart;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;

namespace Store.Tests.Shared;

public class ServiceRequestTests
{
    private readonly FakeHttpHandler _server = new();
    private readonly FakeLocalStorage _storage = new();
    private readonly InfoUser _user = new();
    private readonly ServiceRequest _request;

    public ServiceRequestTests()
    {
        // Services lists AccessByRoles, and every call is expected to carry it as an AccessByRoles
        // header with the value True.
        var settings = new BusinessSettings { BusinessId = "biz1", Language = "es", PublicKey = "pk1", Services = "Wallet,AccessByRoles" };
        _user.LoadUser(new UserAccountDTO { IsAuthenticated = true, Id = "u1", Email = "ana@example.com" });
        var client = new HttpClient(_server) { BaseAddress = new Uri("http://127.0.0.1:5080/") };
        _request = new ServiceRequest(client, new CacheStrategyService(), _storage, null, settings, _user);

        // The token route answers plain text. Because routes match deeper paths, it would also
        // answer api/Token/Validate unless a test sets that route.
        _server.On("GET api/Orders", _ => FakeHttpHandler.Json(new HttpResult { Success = true }))
               .On("POST api/Orders", _ => FakeHttpHandler.Json(new HttpResult { Success = true }))
               .On("GET api/Token", _ => FakeHttpHandler.Text("new-token"));
    }

    private RecordedRequest OrdersCall() => Assert.Single(_server.To("GET api/Orders"));

    /// <summary>
    /// Counts by exact path, so validations under api/Token/Validate are left out.
    /// </summary>
    private int TokenFetches() => _server.Requests.Count(r => r.Path == "api/Token");

    [Fact]
    public async Task Every_call_carries_the_business_user_language_key_and_roles_headers_and_no_token_unasked()
    {
        await _request.GetAsync<HttpResult>("api/Orders");

        var sent = OrdersCall();
        Assert.Equal(("biz1", "u1", "es", "pk1", "True"),
            (sent.Header("BusinessId"), sent.Header("UserId"), sent.Header("Language"), sent.Header("PublicKey"), sent.Header("AccessByRoles")));
        // Without validateSecurityToken no token is looked up, fetched or attached.
        Assert.Null(sent.Header("Authorization"));
        Assert.Empty(_server.To("GET api/Token"));
    }

    [Fact]
    public async Task A_stored_token_the_server_accepts_is_sent_as_bearer_without_asking_for_a_new_one()
    {
        _storage.Items["Token"] = "stored-token";
        _server.On("GET api/Token/Validate", _ => FakeHttpHandler.Json(true));

        await _request.GetAsync<HttpResult>("api/Orders", validateSecurityToken: true);

        // The stored token goes to the validate endpoint as a bearer header, and after a true
        // answer the same token is attached to the real call.
        Assert.Equal("Bearer stored-token", Assert.Single(_server.To("GET api/Token/Validate")).Header("Authorization"));
        Assert.Equal("Bearer stored-token", OrdersCall().Header("Authorization"));
        Assert.Equal(0, TokenFetches());
    }

    [Theory]
    [InlineData(null, null)]                              // no token stored: not even validated
    [InlineData("old-token", HttpStatusCode.OK)]          // the server says it is no longer valid (false)
    [InlineData("old-token", HttpStatusCode.Unauthorized)] // the validation itself is refused
    public async Task A_missing_or_refused_token_is_replaced_from_the_token_endpoint_used_and_kept(string stored, HttpStatusCode? validation)
    {
        if (stored != null) _storage.Items["Token"] = stored;
        // The validate route answers false. In the Unauthorized case the refusal comes from the
        // status code as well.
        _server.On("GET api/Token/Validate", _ => FakeHttpHandler.Json(false, validation ?? HttpStatusCode.OK));

        await _request.GetAsync<HttpResult>("api/Orders", validateSecurityToken: true);

        // With no stored token the validation step is skipped, so the only token traffic is the
        // single fetch.
        Assert.Equal(stored == null ? 0 : 1, _server.To("GET api/Token/Validate").Count);
        Assert.Equal(1, TokenFetches());
        Assert.Equal("Bearer new-token", OrdersCall().Header("Authorization"));
        // The new token is written to storage in the background, so the test polls for up to five
        // seconds before asserting.
        await Eventually.True(() => _storage.Items.TryGetValue("Token", out var t) && (string)t == "new-token");
        Assert.Equal("new-token", _storage.Items["Token"]);
    }

    [Fact]
    public async Task An_anonymous_user_gets_no_token_even_when_the_call_asks_for_one()
    {
        _user.IsAuthenticated = false;

        await _request.PostAsJsonAsync<HttpResult>("api/Orders", new { }, validateSecurityToken: true);

        Assert.Null(Assert.Single(_server.To("POST api/Orders")).Header("Authorization"));
        Assert.Empty(_server.To("GET api/Token"));
    }

    [Fact]
    public async Task A_get_with_a_time_based_cache_reaches_the_server_once_while_posts_always_do()
    {
        // Over two rounds the second GET is served from the cache, while the POST reaches the
        // server both times despite the same cache settings.
        for (var i = 0; i < 2; i++)
        {
            await _request.GetAsync<HttpResult>("api/Orders", cacheStrategy: CacheStrategy.TimeBasedCache, cacheDuration: TimeSpan.FromMinutes(1));
            await _request.PostAsJsonAsync<HttpResult>("api/Orders", new { }, cacheStrategy: CacheStrategy.TimeBasedCache, cacheDuration: TimeSpan.FromMinutes(1));
        }

        Assert.Single(_server.To("GET api/Orders"));
        Assert.Equal(2, _server.To("POST api/Orders").Count);
    }

    [Fact]
    public async Task Posted_bodies_keep_the_property_names_as_declared()
    {
        await _request.PostAsJsonAsync<HttpResult>("api/Orders", new UpdateCartItemDTO { GroupItemId = "g1", Quantity = 2 });

        // Property names must keep their declared casing, such as GroupItemId, rather than being
        // turned into camel case.
        Assert.Contains("\"GroupItemId\":\"g1\"", Assert.Single(_server.To("POST api/Orders")).Body);
    }
}
