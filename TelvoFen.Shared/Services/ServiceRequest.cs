/*
 * Sends HTTP requests on a shared HttpClient after stamping it with business, user, language and
 * public-key headers, plus a bearer token when asked. GET calls go through
 * CacheStrategyService.RetrieveFromCacheOrFetch, whose callback either returns the cached value or
 * performs the request and reports whether it succeeded; POST and upload calls always go to the
 * network. The token is read from local storage and checked against api/Token/Validate, and it is
 * replaced from api/Token when it is missing or rejected. The headers are written to the client's
 * DefaultRequestHeaders, so they apply to every request made through that client until the next
 * call resets them.
 */
using Microsoft.AspNetCore.Components;
using TelvoFen.Shared.Contanst;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace TelvoFen.Shared.Services
{
    public class ServiceRequest : IServiceRequest
    {
        public IBusinessSettings _businessSettings;
        public HttpClient _client;
        public ILocalStorageService _localStorageService;
        public NavigationManager _navigationManager;
        public CacheStrategyService _cacheStrategyService;
        public IInfoUser _infoUser;

        public ServiceRequest(HttpClient httpClient,
            CacheStrategyService cacheStrategyService,
            ILocalStorageService localStorageService,
            NavigationManager navigationManager,
            IBusinessSettings businessSettings,
            IInfoUser infoUser)
        {
            _client = httpClient;
            _localStorageService = localStorageService;
            _navigationManager = navigationManager;
            _businessSettings = businessSettings;
            _infoUser = infoUser;
            _cacheStrategyService = cacheStrategyService;
        }

        /// <summary>
        /// The uri is the cache key; the callback returns the response text together with
        /// IsSuccessStatusCode, and the final cast expects the cache service to hand back a string.
        /// </summary>
        public async Task<string> GetStringAsync(string uri, CancellationToken? cancellationToken = null, bool validateSecurityToken = false, CacheStrategy cacheStrategy = CacheStrategy.NoCache, TimeSpan? cacheDuration = null)
        {
            return (string)await _cacheStrategyService.RetrieveFromCacheOrFetch(uri, default, cacheStrategy, cacheDuration,
                                 async data =>
                                 {
                                     // A cache hit is returned as successful without touching
                                     // headers or the network.
                                     if (data.isFromCache) return (data.value, true);

                                     await SetDefaultHeader(validateSecurityToken);

                                     var request = new HttpRequestMessage(HttpMethod.Get, uri);

                                     var response = await _client.SendAsync(request, cancellationToken ?? CancellationToken.None);

                                     var res = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                                     return (res, response.IsSuccessStatusCode);
                                 });
        }

        public async Task<T> GetAsync<T>(string uri, CancellationToken? cancellationToken = null, bool validateSecurityToken = false, CacheStrategy cacheStrategy = CacheStrategy.NoCache, TimeSpan? cacheDuration = null)
        {
            return (T)await _cacheStrategyService.RetrieveFromCacheOrFetch(uri, default, cacheStrategy, cacheDuration,
                                 async data =>
                                 {
                                     if (data.isFromCache) return (data.value, true);

                                     await SetDefaultHeader(validateSecurityToken);

                                     var request = new HttpRequestMessage(HttpMethod.Get, uri);

                                     var response = await _client.SendAsync(request, cancellationToken ?? CancellationToken.None).ConfigureAwait(false);

                                     // The body is read as JSON into T whatever the status code,
                                     // so an error response whose body does not fit T throws here.
                                     var res = await response.Content.ReadFromJsonAsync<T>().ConfigureAwait(false);

                                     return (res, response.IsSuccessStatusCode);
                                 });
        }

        public async Task<T> PostAsJsonAsync<T>(string uri, object data, CancellationToken? cancellationToken = null, bool validateSecurityToken = false, CacheStrategy cacheStrategy = CacheStrategy.NoCache, TimeSpan? cacheDuration = null)
        {
            await SetDefaultHeader(validateSecurityToken);

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = GetContent(data) };

            // The response status is not checked; the body is deserialized into T as is.
            return await (await _client.SendAsync(request, cancellationToken ?? CancellationToken.None).ConfigureAwait(false)).Content.ReadFromJsonAsync<T>(cancellationToken ?? CancellationToken.None).ConfigureAwait(false);
        }

        public async Task<string> PostAsJsonStringAsync(string url, object? data, CancellationToken? cancellationToken = null, bool validateSecurityToken = false, CacheStrategy cacheStrategy = CacheStrategy.NoCache, TimeSpan? cacheDuration = null)
        {
            await SetDefaultHeader(validateSecurityToken);

            // A null payload sends the POST with no body.
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url) { Content = data != null ? GetContent(data) : null };

            var response = await _client.SendAsync(request, cancellationToken ?? CancellationToken.None).ConfigureAwait(false);

            return await response.Content.ReadAsStringAsync(cancellationToken ?? CancellationToken.None).ConfigureAwait(false);
        }

        async Task SetDefaultHeader(bool validateSecurityToken = false)
        {
            // Cleared first so a token set by an earlier call is not sent when this request does
            // not ask for one.
            _client.DefaultRequestHeaders.Authorization = null;
            AddHeader("BusinessId", _businessSettings.BusinessId);
            AddHeader("UserId", _infoUser.Id);
            AddHeader("Language", _businessSettings.Language);
            AddHeader("PublicKey", _businessSettings.PublicKey);
            // HasFeature's result is sent as the text "True" or "False".
            AddHeader("AccessByRoles", _businessSettings.HasFeature("AccessByRoles").ToString());

            // The token is attached only when the user is authenticated and the caller asked for
            // validation; both operands are bools, so & gives the same result as &&.
            if (_infoUser.IsAuthenticated & validateSecurityToken)
            {
                await AddTokenHeader();
            }
        }

        public void AddHeader(string key, string value)
        {
            try
            {
                // Removing before adding keeps one value per header across repeated calls; if Add
                // rejects the value, the exception is logged and the header stays removed.
                _client.DefaultRequestHeaders.Remove(key);
                _client.DefaultRequestHeaders.Add(key, value);
            }
            catch (Exception ex)
            {
                Console.WriteLine("ERROR AddHeader: " + ex.ToString()); ;
            }
        }
        async Task AddTokenHeader()
        {
            var token = await GetToken();
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        async Task<string> GetToken()
        {
            // The stored token is reused only if it is non-blank and the server confirms it;
            // otherwise a fresh one is fetched.
            var token = await _localStorageService.GetItemAsync<string>("Token", false, false).ConfigureAwait(false);

            if (!string.IsNullOrEmpty(token?.Trim()) && await ValidExpiryToken(token))
            {
                return token;
            }

            token = await _client.GetStringAsync("api/Token").ConfigureAwait(false);
            // Saving is started without being awaited, so the new token is returned before storage
            // is updated.
            _localStorageService.SetItem<string>("Token", token, false, false).RunAsync();

            return token;
        }

        async Task<bool> ValidExpiryToken(string token)
        {
            try
            {
                try
                {
                    // Validation sends the candidate token as the bearer header; AddTokenHeader
                    // then overwrites it with whatever GetToken returns.
                    _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    bool? response = await _client.GetFromJsonAsync<bool?>("api/Token/Validate").ConfigureAwait(false);
                    // A null reply, an error status or any exception counts as expired, which
                    // makes GetToken fetch a new token.
                    return response ?? false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("ERROR ValidToken " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Serializes with the shared SerializerOption.Default and sends the result as UTF-8
        /// application/json.
        /// </summary>
        StringContent GetContent(object data) => new StringContent(JsonSerializer.Serialize(data, SerializerOption.Default), Encoding.UTF8, "application/json");

        public async Task<HttpResponseMessage> UploadFile(string uri, Microsoft.AspNetCore.Components.Forms.IBrowserFile file, CancellationToken? cancellationToken = null, bool validateSecurityToken = false)
        {
            await SetDefaultHeader(validateSecurityToken);

            // The 52428800-byte limit is 50 MiB; a larger file fails when its stream is read.
            var content = new MultipartFormDataContent
            {
                {
                    new StreamContent(file.OpenReadStream(maxAllowedSize: 52428800)),
                    "file",
                    file.Name
                }
            };

            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = content };

            // The request, and with it the multipart content, is disposed when the method returns;
            // the caller owns the returned response.
            return await _client.SendAsync(request, cancellationToken ?? CancellationToken.None).ConfigureAwait(false);
        }
    }
}
