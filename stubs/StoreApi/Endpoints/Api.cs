// Stands in for the store backend's request plumbing: who is calling, request bodies, route values, common answers.
using System.Globalization;
using System.Text.Json;
using Microsoft.AspNetCore.Http.Json;
using Microsoft.Extensions.Options;
using TelvoFen.Shared.DTO;

namespace StoreApi.Endpoints;

public static class Api
{
    public const string SessionCookie = "StoreSession";

    /// <summary>Maps a route for GET, POST and PUT: the client's verb depends on how its request-type enum is settled.</summary>
    public static RouteHandlerBuilder MapAny(this IEndpointRouteBuilder app, string pattern, Delegate handler) =>
        app.MapMethods(pattern, ["GET", "POST", "PUT"], handler);

    /// <summary>A route value, or null when the client sent an empty or placeholder segment.</summary>
    public static string Clean(string value) =>
        string.IsNullOrWhiteSpace(value) || value is "_" or "null" or "undefined" ? null : value;

    public static decimal Number(string value) =>
        decimal.TryParse(Clean(value)?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out var n) ? n : 0;

    public static int Int(string value, int fallback = 0) => int.TryParse(Clean(value), out var n) ? n : fallback;

    public static async Task<T> Body<T>(this HttpContext context)
    {
        if (context.Request.ContentLength == 0 || !(context.Request.ContentType?.Contains("json", StringComparison.OrdinalIgnoreCase) ?? false))
        {
            return default;
        }

        try
        {
            var options = context.RequestServices.GetRequiredService<IOptions<JsonOptions>>().Value.SerializerOptions;
            return await JsonSerializer.DeserializeAsync<T>(context.Request.Body, options);
        }
        catch (JsonException)
        {
            return default;
        }
    }

    /// <summary>
    /// The caller's account id: the signed-in session cookie first, then a valid bearer token, then the UserId header
    /// the client sends on every call ("Anonimo" when signed out).
    /// </summary>
    public static string UserId(this HttpContext context, Store store)
    {
        if (context.Request.Cookies.TryGetValue(SessionCookie, out var session) && store.Sessions.TryGetValue(session, out var sessionUser))
        {
            return sessionUser;
        }

        var authorization = context.Request.Headers.Authorization.ToString();
        if (authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && store.TokenUser(authorization[7..].Trim()) is string tokenUser)
        {
            return tokenUser;
        }

        return Clean(context.Request.Headers["UserId"].ToString()) ?? "Anonimo";
    }

    public static Account Account(this HttpContext context, Store store, string userId = null) =>
        store.FindAccount(Clean(userId) ?? context.UserId(store));

    public static string BusinessId(this HttpContext context, string fromRoute = null) =>
        Clean(fromRoute) ?? Clean(context.Request.Headers["BusinessId"].ToString());

    public static string Language(this HttpContext context, string fromRoute = null) =>
        Clean(fromRoute) ?? Clean(context.Request.Headers["Language"].ToString()) ?? "es";

    public static void StartSession(this HttpContext context, Store store, Account account)
    {
        var session = Store.NewCode(40);
        store.Sessions[session] = account.Id;
        context.Response.Cookies.Append(SessionCookie, session, new CookieOptions { HttpOnly = true, SameSite = SameSiteMode.Lax, Path = "/", IsEssential = true, Expires = DateTimeOffset.UtcNow.AddDays(30) });
    }

    public static void EndSession(this HttpContext context, Store store)
    {
        if (context.Request.Cookies.TryGetValue(SessionCookie, out var session))
        {
            store.Sessions.Remove(session);
        }

        context.Response.Cookies.Delete(SessionCookie);
    }

    public static HttpResult Done(string data = "SUCCESS", string value = null) => new() { Success = true, Data = data, Value = value };

    public static HttpResult Failed(string message) => new() { Success = false, Data = message };

    public static IEnumerable<T> Page<T>(this IEnumerable<T> items, int pageSize, int pageIndex) =>
        pageSize <= 0 ? items : items.Skip(Math.Max(0, pageIndex - 1) * pageSize).Take(pageSize);
}
